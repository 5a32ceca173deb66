namespace ExternalChannel.Data
{
    /// <summary>
    /// State of an asynchronous reservation request (twnh_arrq.arrq_stat).
    /// </summary>
    public enum EAsyncReservationRequestState
    {
        Pending = 0,
        Proccessed = 1,
        Fail = 2,
        ResponseFail = 3,
        NotConfigured = 4,
        pendingPreNotification = 5
    }
}
