namespace WNHCommon.Objects
{
    /// <summary>
    /// Which side's classifiers a Get*Data call reads: both, only the channel's or only the PMS's.
    /// </summary>
    public enum EDataType
    {
        All,
        Channel,
        PMS
    }
}
