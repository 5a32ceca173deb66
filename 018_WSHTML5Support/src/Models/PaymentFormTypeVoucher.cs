/*
 * Identifies a voucher by a single series code string.
 */
namespace WSHTML5Support.Models
{
    public partial class PaymentFormTypeVoucher
    {
        public string SeriesCode { get; set; }
    }
}
