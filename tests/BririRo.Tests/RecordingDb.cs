/*
 * Test doubles that let OraDataFactory build its Oracle statements with no database behind it.
 * RecordingOraFactory hands out one shared RecordingConnection. Commands made from that connection
 * require it to be open, copy their parameter names and values into Values, and append themselves
 * to Executed. Transactions only write BEGIN, COMMIT or ROLLBACK into the same Log that Open and
 * Close write to. Each ExecuteReader call is answered with the next DataTable a test has queued in
 * Results beforehand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BririRo;
using EvroRia;

namespace BririRo.Tests
{
    /// <summary>
    /// The Oracle factory with its connection swapped for a RecordingConnection: statements are
    /// built by the factory as usual, then recorded instead of sent. Oracle's own parameter binding
    /// and reader need OracleCommand, so parameters are bound through ParameterCollection.
    /// </summary>
    class RecordingOraFactory : OraDataFactory
    {
        /// <summary>
        /// The same connection is returned for every connection string, so every session from this
        /// factory shares one Executed, Log and Results.
        /// </summary>
        public readonly RecordingConnection Db = new RecordingConnection();
        public override IDbConnection Connection(string connectionString) { return Db; }
        /// <summary>
        /// Hands back the given reader as it is, so the DataTable reader from RecordingCommand
        /// reaches the mapping code directly.
        /// </summary>
        public override IDataReader Reader(IDataReader reader) { return reader; }
        public override void FillParamData(IDbCommand cmd, ParameterCollection parameters, bool excludeNull)
        {
            // Passes this factory and the caller's excludeNull on to ParameterCollection, which
            // creates and adds the parameters on the command.
            parameters.FillParamData(cmd, excludeNull, this);
        }
    }

    /// <summary>
    /// Runs nothing: keeps each executed command and each commit or rollback in Log, and answers
    /// readers with the tables queued in Results.
    /// </summary>
    class RecordingConnection : IDbConnection
    {
        public readonly List<RecordingCommand> Executed = new List<RecordingCommand>();
        public readonly List<string> Log = new List<string>();
        public readonly Queue<DataTable> Results = new Queue<DataTable>();
        /// <summary>
        /// Starts closed. Close logs CLOSE only when the connection was open, so closing twice
        /// leaves one entry.
        /// </summary>
        ConnectionState _state = ConnectionState.Closed;

        public string ConnectionString { get; set; }
        public int ConnectionTimeout { get { return 0; } }
        public string Database { get { return "rec"; } }
        public ConnectionState State { get { return _state; } }
        public void Open() { _state = ConnectionState.Open; Log.Add("OPEN"); }
        public void Close() { if (_state == ConnectionState.Open) Log.Add("CLOSE"); _state = ConnectionState.Closed; }
        public void ChangeDatabase(string databaseName) { }
        public IDbCommand CreateCommand() { return new RecordingCommand(this); }
        /// <summary>
        /// Each begin logs BEGIN at once. The requested isolation level is ignored, and every
        /// transaction reports ReadCommitted.
        /// </summary>
        public IDbTransaction BeginTransaction() { return new RecordingTransaction(this); }
        public IDbTransaction BeginTransaction(IsolationLevel il) { return new RecordingTransaction(this); }
        public void Dispose() { }

        class RecordingTransaction : IDbTransaction
        {
            RecordingConnection _conn;
            public RecordingTransaction(RecordingConnection conn) { _conn = conn; _conn.Log.Add("BEGIN"); }
            public IDbConnection Connection { get { return _conn; } }
            public IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }
            /// <summary>
            /// Commit and Rollback only log and change no state. Dispose does nothing, so a
            /// transaction disposed without either leaves no COMMIT or ROLLBACK in the log.
            /// </summary>
            public void Commit() { _conn.Log.Add("COMMIT"); }
            public void Rollback() { _conn.Log.Add("ROLLBACK"); }
            public void Dispose() { }
        }
    }

    class RecordingCommand : IDbCommand
    {
        readonly RecordingConnection _conn;
        readonly ParameterList _pars = new ParameterList();
        public RecordingCommand(RecordingConnection conn) { _conn = conn; }

        public string CommandText { get; set; }
        public int CommandTimeout { get; set; }
        public CommandType CommandType { get; set; }
        /// <summary>
        /// The setter ignores its value, so a command always stays on the connection that created
        /// it.
        /// </summary>
        public IDbConnection Connection { get { return _conn; } set { } }
        public IDataParameterCollection Parameters { get { return _pars; } }
        public IDbTransaction Transaction { get; set; }
        public UpdateRowSource UpdatedRowSource { get; set; }
        /// <summary>
        /// Filled on each run, keyed by parameter name. A later run overwrites earlier values under
        /// the same name.
        /// </summary>
        public Dictionary<string, object> Values = new Dictionary<string, object>();

        void Run()
        {
            // Throws unless the connection is open, so a test fails if a statement runs before the
            // session opens the connection.
            if (_conn.State != ConnectionState.Open) throw new InvalidOperationException("connection closed");
            foreach (IDataParameter p in _pars) Values[p.ParameterName] = p.Value;
            // The command object itself is added, so running it twice gives two entries that refer
            // to the same object.
            _conn.Executed.Add(this);
        }
        public int ExecuteNonQuery() { Run(); return 1; }
        /// <summary>
        /// Takes the next queued table, and Queue.Dequeue throws InvalidOperationException when
        /// none is left.
        /// </summary>
        public IDataReader ExecuteReader() { Run(); return _conn.Results.Dequeue().CreateDataReader(); }
        /// <summary>
        /// The behavior argument is ignored.
        /// </summary>
        public IDataReader ExecuteReader(CommandBehavior behavior) { return ExecuteReader(); }
        /// <summary>
        /// Any code path that uses ExecuteScalar fails here.
        /// </summary>
        public object ExecuteScalar() { throw new NotSupportedException(); }
        public IDbDataParameter CreateParameter() { return new RecordingParameter(); }
        public void Cancel() { }
        public void Prepare() { }
        public void Dispose() { }

        /// <summary>
        /// Name lookups match the first parameter with that exact ParameterName. An unknown name
        /// gives index -1, so the indexer and RemoveAt then throw ArgumentOutOfRangeException.
        /// </summary>
        class ParameterList : List<object>, IDataParameterCollection
        {
            public object this[string name] { get { return this[IndexOf(name)]; } set { this[IndexOf(name)] = value; } }
            public bool Contains(string name) { return IndexOf(name) != -1; }
            public int IndexOf(string name) { return FindIndex(p => ((IDataParameter)p).ParameterName == name); }
            public void RemoveAt(string name) { RemoveAt(IndexOf(name)); }
        }

        class RecordingParameter : IDbDataParameter
        {
            public DbType DbType { get; set; }
            public ParameterDirection Direction { get; set; }
            /// <summary>
            /// Always reports nullable, whatever value is set.
            /// </summary>
            public bool IsNullable { get { return true; } }
            public string ParameterName { get; set; }
            public string SourceColumn { get; set; }
            public DataRowVersion SourceVersion { get; set; }
            public object Value { get; set; }
            public byte Precision { get; set; }
            public byte Scale { get; set; }
            public int Size { get; set; }
        }
    }
}
