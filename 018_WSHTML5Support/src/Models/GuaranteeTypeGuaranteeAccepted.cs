/*
 * One accepted guarantee form as an untyped Item tagged with $type.
 */
namespace WSHTML5Support.Models
{
    public partial class GuaranteeTypeGuaranteeAccepted
    {
        public object Item { get; set; }
    }
}
