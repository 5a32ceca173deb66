using System;

namespace ExternalChannel.Data
{
	/// <summary>
	/// Who a channel payment is to be invoiced to.
	/// </summary>
	[Serializable]
    public class PaymentInvoiceInformation
    {
		public string Name { get; set; }
		public string FiscalNumber { get; set; }
		public string Address { get; set; }
		public string City { get; set; }
		public string PostalCode { get; set; }
		public string State { get; set; }
		public string Country { get; set; }
		public string Email { get; set; }
    }
}
