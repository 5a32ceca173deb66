/*
 * Carries one cash indicator, which reads false until set.
 */
namespace WSHTML5Support.Models
{
    public partial class PaymentFormTypeCash
    {
        public bool CashIndicator { get; set; }
    }
}
