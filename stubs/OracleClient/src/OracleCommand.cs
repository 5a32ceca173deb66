// Stand-in for System.Data.OracleClient.OracleCommand (framework assembly): the statement is
// rewritten by OracleSql and run on PostgreSQL through Npgsql. Inside a transaction each
// statement runs under a savepoint, so a failed statement is undone alone and the transaction
// goes on, as with Oracle (PostgreSQL would otherwise abort the whole transaction). Result rows
// are read at once, so that another statement may run on the connection while a reader is open,
// as Oracle allows.
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Npgsql;

namespace System.Data.OracleClient
{
    public sealed class OracleCommand : DbCommand
    {
        OracleConnection _connection;
        OracleTransaction _transaction;
        readonly OracleParameterCollection _parameters = new OracleParameterCollection();

        public OracleCommand() { }

        public OracleCommand(string commandText) { CommandText = commandText; }

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            _connection = connection;
        }

        public override string CommandText { get; set; } = string.Empty;
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new OracleConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (OracleConnection)value; }
        }

        public new OracleTransaction Transaction
        {
            get { return _transaction; }
            set { _transaction = value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set { _transaction = (OracleTransaction)value; }
        }

        public new OracleParameterCollection Parameters { get { return _parameters; } }
        protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }

        public new OracleParameter CreateParameter() { return new OracleParameter(); }
        protected override DbParameter CreateDbParameter() { return CreateParameter(); }

        public override void Cancel() { }
        public override void Prepare() { }

        public override int ExecuteNonQuery()
        {
            return Run(cmd => cmd.ExecuteNonQuery());
        }

        public override object ExecuteScalar()
        {
            using (OracleDataReader r = ExecuteReader(CommandBehavior.SingleRow))
                return r.Read() ? r.GetValue(0) : null;
        }

        public new OracleDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new OracleDataReader ExecuteReader(CommandBehavior behavior)
        {
            OracleDataReader res = Run(cmd =>
            {
                using (NpgsqlDataReader r = cmd.ExecuteReader(behavior & ~CommandBehavior.CloseConnection))
                    return new OracleDataReader(r, (behavior & CommandBehavior.SingleRow) != 0);
            });
            if ((behavior & CommandBehavior.CloseConnection) != 0) _connection.Close();
            return res;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        NpgsqlCommand Build()
        {
            if (_connection == null)
                throw new InvalidOperationException("Connection property has not been initialized.");
            NpgsqlCommand cmd = new NpgsqlCommand();
            cmd.Connection = _connection.Inner;
            cmd.CommandTimeout = CommandTimeout;
            if (CommandType == CommandType.StoredProcedure)
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = CommandText;
                foreach (OracleParameter p in _parameters) cmd.Parameters.Add(p.ToNpgsql(OracleParameterCollection.Bare(p.ParameterName)));
                return cmd;
            }
            List<string> binds;
            cmd.CommandText = OracleSql.Translate(CommandText, out binds);
            Dictionary<string, string> mergeTypes = MergeColumnTypes(cmd.CommandText);
            for (int i = 0; i < binds.Count; i++)
            {
                int k = _parameters.IndexOf(binds[i]);
                if (k < 0) throw new OracleException(1008, "not all variables bound (:" + binds[i] + ")", null);
                NpgsqlParameter p = _parameters[k].ToNpgsql("p" + i);
                string type;
                if (p.Value is DBNull && mergeTypes != null && mergeTypes.TryGetValue(binds[i].ToLowerInvariant(), out type)) p = new NpgsqlParameter(p.ParameterName, DBNull.Value) { DataTypeName = type };
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        /// <summary>
        /// MERGE INTO t USING (SELECT :COL AS COL ... FROM DUAL): PostgreSQL types a NULL there as
        /// text, which a uuid, number or date column of t does not take (Oracle's NULL fits any
        /// column). So a NULL bind of a MERGE goes with the type of t's column of its name (the
        /// project's merges name each bind after its column; a timestamp column by its short name,
        /// the one Npgsql knows). Null for any other statement.
        /// </summary>
        Dictionary<string, string> MergeColumnTypes(string text)
        {
            Match m = Regex.Match(text, @"^\s*MERGE\s+INTO\s+(\w+)", RegexOptions.IgnoreCase);
            if (!m.Success) return null;
            Dictionary<string, string> res = new Dictionary<string, string>();
            using (NpgsqlCommand c = new NpgsqlCommand("SELECT column_name, CASE WHEN data_type LIKE 'timestamp%' THEN udt_name ELSE data_type END FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = @t", _connection.Inner))
            {
                c.Parameters.AddWithValue("t", m.Groups[1].Value.ToLowerInvariant());
                using (NpgsqlDataReader r = c.ExecuteReader())
                    while (r.Read()) res[r.GetString(0)] = r.GetString(1);
            }
            return res;
        }

        T Run<T>(Func<NpgsqlCommand, T> action)
        {
            bool savepoint = _connection != null && _connection.Transaction != null;
            try
            {
                using (NpgsqlCommand cmd = Build())
                {
                    if (savepoint) Plain("SAVEPOINT ora_stmt");
                    try
                    {
                        T res = action(cmd);
                        if (savepoint) Plain("RELEASE SAVEPOINT ora_stmt");
                        return res;
                    }
                    // a connection PostgreSQL dropped has no savepoint left to go back to
                    catch (PostgresException) when (savepoint && _connection.Inner.FullState != ConnectionState.Broken)
                    {
                        Plain("ROLLBACK TO SAVEPOINT ora_stmt; RELEASE SAVEPOINT ora_stmt");
                        throw;
                    }
                }
            }
            catch (Exception ex) when (OracleException.Of(ex, _connection))
            {
                throw OracleException.From(ex);
            }
        }

        void Plain(string sql)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, _connection.Inner))
                cmd.ExecuteNonQuery();
        }
    }
}
