namespace ExternalChannel.Data
{
    /// <summary>
    /// State of a Review Express request (tare_state).
    /// </summary>
    public enum EReviewExpressStatus
    {
        Pending = 0,
        Send = 1,
        Fail = 2,
        Inactive = 3
    }
}
