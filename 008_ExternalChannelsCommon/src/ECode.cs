namespace ExternalChannelsCommon
{
    /// <summary>
    /// Where a channel call failed: nowhere, reaching the channel, in the channel's answer, or
    /// elsewhere.
    /// </summary>
    public enum ECode
    {
        None = 0,
        ChannelComunication,
        ChannelResponse,
        UnexpectedError
    }
}
