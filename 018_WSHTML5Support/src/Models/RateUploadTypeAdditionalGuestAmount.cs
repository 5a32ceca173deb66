/*
 * An extra-guest charge: age code string, decimal amount, taxes and extensions; Amount defaults to
 * 0.
 */
namespace WSHTML5Support.Models
{
    public partial class RateUploadTypeAdditionalGuestAmount
    {
        public string AgeQualifyingCode { get; set; }

        public decimal Amount { get; set; }

        public TaxesType Taxes { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
