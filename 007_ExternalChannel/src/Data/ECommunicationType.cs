namespace ExternalChannel.Data
{
    /// <summary>
    /// Which communication with a channel failed (twnh_chce).
    /// </summary>
    public enum ECommunicationType
    {
        Reservation = 0,
        Export = 1,
        Mappings = 2
    }
}
