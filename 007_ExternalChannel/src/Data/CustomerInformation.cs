/*
 * Carries one guest's personal, contact and identity-document data as serializable property bags.
 * CustomerInformation points to a DocumentInformation and can hold further CustomerInformation
 * entries for related travelers, so the data forms a tree.
 */
using System;
using System.Collections.Generic;

namespace ExternalChannel.Data
{
	[Serializable]
    public class DocumentInformation
	{
		/// <summary>
		/// Channel and NH values sit side by side here and below, so a code as received and its
		/// mapped counterpart travel together in one object.
		/// </summary>
		public string NHDocumentType { get; set; }
		public string ChannelDocumentType { get; set; }
		public string DocumentNumber { get; set; }
		public string ChannelEmissionCountryCode { get; set; }
		public string NEmissionCountryCode { get; set; }
		public string EmissionLocal { get; set; }
		public DateTime? EmissionDate { get; set; }
		public DateTime? ValidationDate { get; set; }
	}
	
	[Serializable]
    public class CustomerInformation
    {
		public DocumentInformation Document { get; set; }
		public DateTime? BirthDate { get; set; }
		public string GuestRPH { get; set; }
		public string Comments { get; set; }
		public string LoyaltyInformation { get; set; }
		public bool PrimaryIndicator { get; set; }
		public string GuestName { get; set; }
		public string GuestLastName { get; set; }
		public eGender Gender { get; set; }
		public string Telephone { get; set; }
		public string Fax { get; set; }
		public string CellPhone { get; set; }
		public string Email { get; set; }
		public string Address { get; set; }
		public string Location { get; set; }
		public string PostalCode { get; set; }
		public string State { get; set; }
		public string Company { get; set; }
		public string ChannelNamePrefix { get; set; }
		public string NhNamePrefix { get; set; }
		public string ChannelCountryCode { get; set; }
		public string NhCountryCode { get; set; }
		public string ChannelNationalityCountryCode { get; set; }
		public string NhNationalityCountryCode { get; set; }

        /// <summary>
        /// Each entry is itself a CustomerInformation, so related travelers can nest to any depth;
        /// the list stays null until a caller assigns one.
        /// </summary>
        public List<CustomerInformation> RelatedTravelerAsGuestsList { get; set; }
    }
}
