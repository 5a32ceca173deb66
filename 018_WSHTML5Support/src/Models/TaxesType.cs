/*
 * Tax amount plus two inclusion flags, each paired with a Specified bool; Amount is a decimal
 * defaulting to 0.
 */
namespace WSHTML5Support.Models
{
    public partial class TaxesType
    {
        public bool TaxInclusive { get; set; }

        public bool TaxInclusiveSpecified { get; set; }

        public bool FixedTaxInclusive { get; set; }

        public bool FixedTaxInclusiveSpecified { get; set; }

        public decimal Amount { get; set; }
    }
}
