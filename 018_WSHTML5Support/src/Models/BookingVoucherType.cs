/*
 * Voucher kinds: None 0, OriginalCode 1, PromoCode 2, Both 3.
 */
namespace WSHTML5Support.Models
{
    public enum BookingVoucherType { None, OriginalCode, PromoCode, Both }
}
