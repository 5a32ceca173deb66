namespace ExternalChannel.Data
{
    /// <summary>
    /// What an export line does with the channel's value.
    /// </summary>
    public enum EExportElementAction
    {
        Insert,
        Update,
        Delete,
        Mantain
    }
}
