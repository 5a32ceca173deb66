namespace BririRo
{
    /// <summary>
    /// Change status of an ObjectStore entry: Ready when created, Dirty once a value is set.
    /// </summary>
    public enum EStoreItemStatus
    {
        Ready = 0,
        Dirty = 1,
    }
}
