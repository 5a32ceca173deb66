namespace ExternalChannel.Data
{
    /// <summary>
    /// State of a classifier export detail (cexd_stat); the same numbers as EExportRequestStatus,
    /// which writes that column.
    /// </summary>
    public enum EExportDetailRequestStatus
    {
        Exported = EExportRequestStatus.Exported,
        Pending = EExportRequestStatus.Pending,
        Fail = EExportRequestStatus.Fail,
        Cancel = EExportRequestStatus.Cancel,
        NoValueAll = EExportRequestStatus.PendingAll,
        NoValue = EExportRequestStatus.NoValue,
        CancelOnInsert = EExportRequestStatus.CancelOnInsert,
        CancelByUser = EExportRequestStatus.CancelledByUser
    }
}
