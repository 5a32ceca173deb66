// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
namespace AlmeVo.DataAnnotations
{
    /// <summary>
    /// Result codes of the PMS services; a failed call ends its status text with one of them.
    /// </summary>
    public enum ResultValue
    {
        OK = 0,
        UNEXPECTED_ERROR = 1,
        RULE_FIELD = 2,
        CREDIT_CARD_FAILS = 3,
        PAYPAL_FAILS = 4,
        ALMEVO_MANAGER_IS_NOT_RUNNING = 5
    }
}
