// Stand-in for System.Data.OracleClient.OracleConnectionStringBuilder (framework assembly):
// reads the Oracle form "Data Source=...;User ID=...;Password=..." ("Server" is taken as a
// synonym of "Data Source", as the framework's builder does).
using System.Data.Common;

namespace System.Data.OracleClient
{
    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OracleConnectionStringBuilder() { }

        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string DataSource
        {
            get { return Get("Data Source") ?? Get("Server") ?? string.Empty; }
            set { Remove("Server"); this["Data Source"] = value; }
        }

        public string UserID
        {
            get { return Get("User ID") ?? string.Empty; }
            set { this["User ID"] = value; }
        }

        public string Password
        {
            get { return Get("Password") ?? string.Empty; }
            set { this["Password"] = value; }
        }

        public bool Pooling
        {
            get { string v = Get("Pooling"); return v == null || bool.Parse(v); }
            set { this["Pooling"] = value; }
        }

        string Get(string key)
        {
            object v;
            return TryGetValue(key, out v) ? Convert.ToString(v) : null;
        }
    }
}
