namespace ExternalChannel.Data
{
    /// <summary>
    /// State of a channel reservation kept in the database (rese_stat).
    /// </summary>
    public enum EReseStatus
    {
        PENDING = 0,
        PROCESSED = 1,
        ERROR = 2
    }
}
