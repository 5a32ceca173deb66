namespace ExternalChannel.Data
{
    /// <summary>
    /// Action of a Review Express request (tare_action).
    /// </summary>
    public enum EReviewExpressAction
    {
        Insert = 0,
        Modify = 1,
        Delete = 2
    }
}
