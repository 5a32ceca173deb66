namespace ExternalChannel.Data
{
    /// <summary>
    /// Kind of a back office administrator; twnh_admn.admn_type holds its character.
    /// </summary>
    public enum EAdministratorType
    {
        Group = '0',
        Hotel = '1'
    }
}
