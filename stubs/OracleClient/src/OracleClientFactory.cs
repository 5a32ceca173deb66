// Stand-in for System.Data.OracleClient.OracleClientFactory (framework assembly).
using System.Data.Common;

namespace System.Data.OracleClient
{
    /// <summary>
    /// CreateCommandBuilder gives null in this stub, unlike the framework class, which returns an
    /// OracleCommandBuilder.
    /// </summary>
    public sealed class OracleClientFactory : DbProviderFactory
    {
        public static readonly OracleClientFactory Instance = new OracleClientFactory();

        OracleClientFactory() { }

        public override DbCommand CreateCommand() { return new OracleCommand(); }
        public override DbConnection CreateConnection() { return new OracleConnection(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new OracleConnectionStringBuilder(); }
        public override DbDataAdapter CreateDataAdapter() { return new OracleDataAdapter(); }
        public override DbParameter CreateParameter() { return new OracleParameter(); }
    }
}
