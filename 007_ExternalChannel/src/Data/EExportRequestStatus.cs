namespace ExternalChannel.Data
{
    /// <summary>
    /// State of an export request or line (exhh_stat, cexp_stat, cexd_stat). The numbers are
    /// stored and named in the history queries of ManagePMSExportedData. NoValue, the state a new
    /// classifier request and its lines are written with (CWNHExportedClassifiers), is the None
    /// that ExportClassifiers picks up; the back office's EExportClassifiersState has no other
    /// state for a waiting request.
    /// </summary>
    public enum EExportRequestStatus
    {
        None = 6,
        Exported = 7,
        Pending = 8,
        Fail = 17,
        Cancel = 18,
        NotConfigured = 19,
        PendingAll = 20,
        SendToChannel = 21,
        NoValue = None,
        CancelOnInsert = 23,
        CancelledByUser = 25
    }
}
