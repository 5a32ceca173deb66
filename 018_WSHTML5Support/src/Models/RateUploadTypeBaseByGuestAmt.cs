/*
 * Base amounts before and after tax for a guest count; NumberOfGuests and DecimalPlaces are
 * strings that callers parse, and nothing links the two amounts.
 */
namespace WSHTML5Support.Models
{
    public partial class RateUploadTypeBaseByGuestAmt
    {
        public string AgeQualifyingCode { get; set; }

        public string NumberOfGuests { get; set; }

        public decimal AmountBeforeTax { get; set; }

        public decimal AmountAfterTax { get; set; }

        public string DecimalPlaces { get; set; }

        public string Type { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
