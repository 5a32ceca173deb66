/*
 * Decimal Amount with currency code; Amount defaults to 0 and AmountSpecified starts false.
 */
namespace WSHTML5Support.Models
{
    public partial class RequiredPaymentsTypeGuaranteePaymentAmountPercent
    {
        public decimal Amount { get; set; }

        public bool AmountSpecified { get; set; }

        public string CurrencyCode { get; set; }
    }
}
