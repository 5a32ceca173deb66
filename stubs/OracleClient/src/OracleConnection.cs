// Stand-in for System.Data.OracleClient.OracleConnection (framework assembly): opens the local
// PostgreSQL instead of an Oracle server. The Oracle connection string keeps its form:
// Data Source names the database, User ID and Password the role (both folded to lower case, as
// Oracle names are case-blind). The host comes from the setting "OracleStandIn" (appSettings key,
// else the environment variable ORACLE_STANDIN), an Npgsql connection string that may also name
// Port or Database; without it: Host=127.0.0.1;Port=5432.
using System.Configuration;
using System.Data.Common;
using Npgsql;

namespace System.Data.OracleClient
{
    public sealed class OracleConnection : DbConnection
    {
        string _connectionString = string.Empty;
        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();
        internal OracleTransaction Transaction;

        public OracleConnection() { }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value ?? string.Empty;
                Inner.ConnectionString = ToNpgsql(_connectionString);
            }
        }

        static string _setting;
        static bool _settingRead;

        internal static string ToNpgsql(string oracle)
        {
            OracleConnectionStringBuilder ora = new OracleConnectionStringBuilder(oracle);
            // Read once: under Mono the first SOAP client proxy built in a domain with a config
            // file of its own (mono-service) turns ConfigurationManager to the host's config.
            if (!_settingRead)
            {
                try { _setting = ConfigurationManager.AppSettings["OracleStandIn"]; } catch (ConfigurationErrorsException) { }
                _settingRead = true;
            }
            string setting = _setting;
            if (string.IsNullOrEmpty(setting)) setting = Environment.GetEnvironmentVariable("ORACLE_STANDIN");
            NpgsqlConnectionStringBuilder pg = new NpgsqlConnectionStringBuilder(string.IsNullOrEmpty(setting) ? "Host=127.0.0.1;Port=5432" : setting);
            if (string.IsNullOrEmpty(pg.Database)) pg.Database = ora.DataSource.ToLowerInvariant();
            if (string.IsNullOrEmpty(pg.Username)) pg.Username = ora.UserID.ToLowerInvariant();
            if (string.IsNullOrEmpty(pg.Password)) pg.Password = ora.Password;
            pg.Pooling = ora.Pooling;
            return pg.ConnectionString;
        }

        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return new OracleConnectionStringBuilder(_connectionString).DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State == ConnectionState.Open ? ConnectionState.Open : Inner.State; } }

        public override void Open()
        {
            try { Inner.Open(); }
            catch (Exception ex) when (!(ex is InvalidOperationException)) { throw OracleException.From(ex); }
        }

        public override void Close()
        {
            Transaction = null;
            Inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            try { Inner.ChangeDatabase(databaseName); }
            catch (NpgsqlException ex) { throw OracleException.From(ex); }
        }

        public new OracleTransaction BeginTransaction()
        {
            return (OracleTransaction)BeginDbTransaction(IsolationLevel.ReadCommitted);
        }

        public new OracleTransaction BeginTransaction(IsolationLevel il)
        {
            return (OracleTransaction)BeginDbTransaction(il);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            try { Transaction = new OracleTransaction(this, Inner.BeginTransaction(isolationLevel)); }
            catch (Exception ex) when (OracleException.Of(ex, this)) { throw OracleException.From(ex); }
            return Transaction;
        }

        public new OracleCommand CreateCommand()
        {
            return new OracleCommand(string.Empty, this);
        }

        protected override DbCommand CreateDbCommand() { return CreateCommand(); }

        public static void ClearAllPools() { NpgsqlConnection.ClearAllPools(); }

        public static void ClearPool(OracleConnection connection) { NpgsqlConnection.ClearPool(connection.Inner); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
