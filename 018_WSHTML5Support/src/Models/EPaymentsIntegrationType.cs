/*
 * Integration kinds numbered 0 to 2; None is 0, the default of an unset field.
 */
namespace WSHTML5Support.Models
{
    public enum EPaymentsIntegrationType
    {
        None,
        AsAdvancedDeposit,
        AsInvoiceAdvancedDeposit
    }
}
