namespace ExternalChannel.Data
{
    /// <summary>
    /// A guest's gender.
    /// </summary>
    public enum eGender
    {
        None,
        Male,
        Female,
        Undefined
    }
}
