namespace ExternalChannel.Data
{
    /// <summary>
    /// State of a message sent to a channel (twnh_exmg.exmg_stat: 0 sent, 1 confirmed, 2 failed).
    /// </summary>
    public enum EChannelExportState
    {
        SendToChannel = 0,
        Confirmed = 1,
        Fail = 2
    }
}
