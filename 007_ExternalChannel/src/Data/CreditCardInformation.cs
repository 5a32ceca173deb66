/*
 * Holds one payment card's details as plain settable properties, keeping the channel's card code
 * beside the Nh card code and name.
 */
using System;

namespace ExternalChannel.Data
{
	[Serializable]
    public class CreditCardInformation
    {
		public string ChannelCreditCardCode { get; set; }
		public string CreditCardNumber { get; set; }
		public string CreditCardName { get; set; }
		public string CreditCardCvc { get; set; }
		/// <summary>
		/// Nullable, so an expiration date that was not supplied stays null rather than becoming
		/// DateTime.MinValue.
		/// </summary>
		public DateTime? CreditCardExpirationDate { get; set; }
		public string CreditCardDCIssueNumber { get; set; }
		public DateTime? CreditCardDCStartDate { get; set; }
		public string NhCreditCardCode { get; set; }
		public string NhCreditCardName { get; set; }
    }
}
