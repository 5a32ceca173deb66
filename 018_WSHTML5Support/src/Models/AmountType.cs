/*
 * Wraps a single TotalType as the Total of an amount.
 */
namespace WSHTML5Support.Models
{
    public partial class AmountType
    {
        public TotalType Total { get; set; }
    }
}
