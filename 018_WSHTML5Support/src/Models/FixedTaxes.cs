/*
 * A fixed tax amount, written only when AmountSpecified is true.
 */
namespace WSHTML5Support.Models
{
    public partial class FixedTaxes
    {
        public decimal Amount { get; set; }

        public bool AmountSpecified { get; set; }
    }
}
