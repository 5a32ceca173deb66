/*
 * Guarantee kinds, from GuaranteeRequired as 0 to PrePay as 5.
 */
namespace WSHTML5Support.Models
{
    public enum GuaranteeTypeGuaranteeType
    {
        GuaranteeRequired,
        None,
        CCDCVoucher,
        Profile,
        Deposit,
        PrePay
    }
}
