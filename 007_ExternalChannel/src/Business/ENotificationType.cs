namespace ExternalChannel.Business
{
    /// <summary>
    /// Who a channel communication error mail is meant for: the hotel's client addresses, or only
    /// the internal copy address.
    /// </summary>
    public enum ENotificationType
    {
        ToClient,
        ToInternal
    }
}
