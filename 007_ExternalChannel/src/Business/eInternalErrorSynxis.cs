namespace ExternalChannel.Business
{
    /// <summary>
    /// Internal error codes of the SynXis import that GetInternalErrorMessage turns into text.
    /// </summary>
    public enum eInternalErrorSynxis
    {
        SHARE_WITH_RESERVATION = 1001,
        INVALID_DATES_FORMAT = 1002
    }
}
