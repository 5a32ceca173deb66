namespace ExternalChannel.Data
{
    /// <summary>
    /// Where a Review Express reservation comes from (tare_type).
    /// </summary>
    public enum EReviewExpressReservationType
    {
        PMS = 1,
        IBE = 2
    }
}
