namespace BririRo
{
    /// <summary>
    /// Resolves a configuration name to a connection string and the factory that opens it;
    /// registered with DbFactory.RegisterConfigProvider and asked in turn by DbFactory.NewSession.
    /// </summary>
    public interface IDbConfigProvider
    {
        /// <summary>
        /// Null when the name is not one of this provider's.
        /// </summary>
        string GetConnectionString(string configName);

        IDbFactory GetFactory();
    }
}
