/*
 * A guarantee payment: accepted payment forms, an amount or percent part, and extensions, each
 * starting null.
 */
namespace WSHTML5Support.Models
{
    public partial class RequiredPaymentsTypeGuaranteePayment
    {
        public AcceptedPaymentsTypeAcceptedPayment[] AcceptedPayments { get; set; }

        public RequiredPaymentsTypeGuaranteePaymentAmountPercent AmountPercent { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
