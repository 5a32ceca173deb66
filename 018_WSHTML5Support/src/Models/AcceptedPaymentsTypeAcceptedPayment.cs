/*
 * Holds one accepted payment as an untyped Item; HTML5 sends it with a $type name.
 */
namespace WSHTML5Support.Models
{
    public partial class AcceptedPaymentsTypeAcceptedPayment
    {
        public object Item { get; set; }
    }
}
