/*
 * Holds customer and company parts, a string ProfileType1, and ShareAllMarketInd, which defaults
 * to Item0 (0) with its Specified flag false.
 */
namespace WSHTML5Support.Models
{
    public partial class ProfileType
    {
        public CustomerType Customer { get; set; }

        public CompanyInfoType CompanyInfo { get; set; }

        public string ProfileType1 { get; set; }

        public YesNoType ShareAllMarketInd { get; set; }

        public bool ShareAllMarketIndSpecified { get; set; }
    }
}
