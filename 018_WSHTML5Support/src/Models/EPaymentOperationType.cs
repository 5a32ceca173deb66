/*
 * Payment operations Insert, Modify and Cancel, numbered 0 to 2.
 */
namespace WSHTML5Support.Models
{
    public enum EPaymentOperationType
    {
        Insert,
        Modify,
        Cancel
    }
}
