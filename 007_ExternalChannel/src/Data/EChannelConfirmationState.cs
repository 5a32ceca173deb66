namespace ExternalChannel.Data
{
    /// <summary>
    /// State of a channel's notification (twnh_exco.exco_stat).
    /// </summary>
    public enum EChannelConfirmationState
    {
        Pending = 0,
        Processed = 1
    }
}
