/*
 * Company details kept as arrays, so one company can carry several names, addresses, phones and
 * emails.
 */
namespace WSHTML5Support.Models
{
    public partial class CompanyInfoType
    {
        public CompanyNameType[] CompanyName { get; set; }

        public CompanyInfoTypeAddressInfo[] AddressInfo { get; set; }

        public CompanyInfoTypeTelephoneInfo[] TelephoneInfo { get; set; }

        public CompanyInfoTypeEmail[] Email { get; set; }
    }
}
