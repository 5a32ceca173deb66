using System;

namespace ExternalChannel.Data
{
	/// <summary>
	/// A travel agency, company, group or representative corporation sent by the channel with a
	/// reservation; ChannelCountryCode is the channel's, NhCountryCode the PMS's.
	/// </summary>
	[Serializable]
    public class CompanyInformation
    {
		public string Code { get; set; }
		public string CodeContext { get; set; }
		public string PMSCode { get; set; }
		public string Name { get; set; }
		public string FiscalNumber { get; set; }
		public string Email { get; set; }
		public string Telephone { get; set; }
		public string Address { get; set; }
		public string Location { get; set; }
		public string City { get; set; }
		public string PostalCode { get; set; }
		public string State { get; set; }
		public string ChannelCountryCode { get; set; }
		public string NhCountryCode { get; set; }
    }
}
