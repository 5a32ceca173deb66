namespace BririRo
{
    /// <summary>
    /// Detail level of an AppLog entry; an entry is written only when its level is not above the
    /// log's, and None writes nothing.
    /// </summary>
    public enum ELogDetail
    {
        None = 0,
        Simple = 1,
        Verbose = 2,
    }
}
