namespace ExternalChannel.Data
{
    /// <summary>
    /// A channel's answer to an exported message (twnh_exco).
    /// </summary>
    public enum EChannelResponse
    {
        Success = 0,
        Confirmation = 1,
        Fail = 2,
        Failure = 3
    }
}
