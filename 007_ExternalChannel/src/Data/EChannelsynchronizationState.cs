namespace ExternalChannel.Data
{
    /// <summary>
    /// State of a planning synchronization (twnh_exsy.exsy_stat); the numbers of the export
    /// request states.
    /// </summary>
    public enum EChannelsynchronizationState
    {
        Pending = EExportRequestStatus.Pending,
        Exported = EExportRequestStatus.Exported,
        Fail = EExportRequestStatus.Fail,
        Cancel = EExportRequestStatus.Cancel,
        NotConfigured = EExportRequestStatus.NotConfigured
    }
}
