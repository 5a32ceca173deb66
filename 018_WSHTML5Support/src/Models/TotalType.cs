/*
 * After- and before-tax decimals with Specified flags, plus currency and a string DecimalPlaces;
 * amounts default to 0.
 */
namespace WSHTML5Support.Models
{
    public partial class TotalType
    {
        public decimal AmountAfterTax { get; set; }

        public bool AmountAfterTaxSpecified { get; set; }

        public decimal AmountBeforeTax { get; set; }

        public bool AmountBeforeTaxSpecified { get; set; }

        public string CurrencyCode { get; set; }

        public string DecimalPlaces { get; set; }
    }
}
