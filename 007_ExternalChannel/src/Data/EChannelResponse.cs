namespace ExternalChannel.Data
{
    /// <summary>
    /// A channel's answer to an exported message (twnh_exco). The channels' acknowledgements are
    /// written as Success or Fail/Failure and read back as Confirmation or not, so each pair is one
    /// value.
    /// </summary>
    public enum EChannelResponse
    {
        Success = 0,
        Confirmation = Success,
        Fail = 2,
        Failure = Fail
    }
}
