using System;
using System.Collections.Generic;
using System.Data;
using BririRo.Dialects;
using BririRo.IO;
using BririRo.Mapping;

namespace BririRo
{
    /// <summary>
    /// One connection opened through a DbFactory: counted opens, one transaction at a time, the
    /// store of loaded objects and the reads, writes and object loads that go through it.
    /// </summary>
    public class Session
    {
        private DbFactory _factory;
        private string _connectionString;
        private IDbConnection _connection;
        private IDbTransaction _transaction;
        private int _openCount = 0;
        private int _tranCount = 0;
        private bool _rollbackOnly = false;
        private readonly object _openLock = new object();
        private DataAccessContext _context;
        private ObjectStore _store = new ObjectStore();
        private DataProxyCollection _proxies = new DataProxyCollection();

        public Session(DbFactory factory, string connectionString)
        {
            _factory = factory;
            _connectionString = connectionString;
        }

        public DbFactory Factory
        {
            get { return _factory; }
        }

        /// <summary>
        /// Created by the factory on first use; it is opened only by Open or DoOpen.
        /// </summary>
        public IDbConnection Connection
        {
            get { return _connection ?? (_connection = _factory.Connection(_connectionString)); }
        }

        public DataAccessContext DataContext
        {
            get { return _context ?? (_context = new DataAccessContext() { Session = this }); }
        }

        /// <summary>
        /// Objects loaded through this session, keyed by their MemberKeyValue.
        /// </summary>
        public ObjectStore Store
        {
            get { return _store; }
        }

        /// <summary>
        /// When set, references are not loaded eagerly; the store is used instead.
        /// </summary>
        public bool UseLazyLoading { get; set; }

        #region Open and close

        /// <summary>
        /// The first Open opens the connection; later ones only count, and each must be matched by
        /// one Close.
        /// </summary>
        public void Open()
        {
            lock (_openLock)
            {
                if (_openCount == 0 && Connection.State != ConnectionState.Open)
                    Connection.Open();
                _openCount++;
            }
        }

        /// <summary>
        /// The last Close closes the connection.
        /// </summary>
        public void Close()
        {
            lock (_openLock)
            {
                if (_openCount > 0) _openCount--;
                if (_openCount == 0 && _connection != null)
                    _connection.Close();
            }
        }

        /// <summary>
        /// Holds one Open until disposed: using (session.DoOpen()) { ... }.
        /// </summary>
        public IDisposable DoOpen()
        {
            Open();
            return new OpenHolder(this);
        }

        private class OpenHolder : IDisposable
        {
            private Session _session;

            public OpenHolder(Session session)
            {
                _session = session;
            }

            public void Dispose()
            {
                if (_session != null) _session.Close();
                _session = null;
            }
        }

        #endregion

        #region Transactions

        /// <summary>
        /// Starts a transaction, or joins the one already open: using (var t = session.DoTransaction())
        /// { ...; t.Commit(); }. Disposed without Commit it rolls back.
        /// </summary>
        public LocalTransaction DoTransaction()
        {
            return new LocalTransaction(this);
        }

        /// <summary>
        /// Only the outermost transaction really commits; a rollback at any level makes the
        /// outermost end roll back.
        /// </summary>
        public class LocalTransaction : IDisposable
        {
            private Session _session;
            private bool _done = false;

            internal LocalTransaction(Session session)
            {
                _session = session;
                _session.BeginTransaction();
            }

            public void Commit()
            {
                if (_done) return;
                _done = true;
                _session.EndTransaction(false);
            }

            public void Rollback()
            {
                if (_done) return;
                _done = true;
                _session.EndTransaction(true);
            }

            public void Dispose()
            {
                Rollback();
            }
        }

        private void BeginTransaction()
        {
            lock (_openLock)
            {
                if (_transaction != null)
                {
                    _tranCount++;
                    return;
                }
                // The transaction holds one open level until it ends.
                Open();
                _transaction = Connection.BeginTransaction();
                _tranCount = 1;
                _rollbackOnly = false;
            }
        }

        private void EndTransaction(bool rollback)
        {
            lock (_openLock)
            {
                if (_transaction == null) return;
                if (rollback) _rollbackOnly = true;
                if (--_tranCount > 0) return;
                try
                {
                    if (_rollbackOnly)
                        _transaction.Rollback();
                    else
                        _transaction.Commit();
                }
                finally
                {
                    _transaction = null;
                    _rollbackOnly = false;
                    Close();
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// A command on this session's connection, in its transaction if one is open.
        /// </summary>
        public IDbCommand CreateCommand(string commandText)
        {
            IDbCommand cmd = Connection.CreateCommand();
            if (_transaction != null) cmd.Transaction = _transaction;
            cmd.CommandText = commandText;
            return cmd;
        }

        public int ExecuteCommand(string commandText)
        {
            return ExecuteCommand(commandText, null, false);
        }

        public int ExecuteCommand(string commandText, ParameterCollection parameters)
        {
            return ExecuteCommand(commandText, parameters, false);
        }

        private int ExecuteCommand(string commandText, ParameterCollection parameters, bool excludeNull)
        {
            using (DoOpen())
            using (IDbCommand cmd = CreateCommand(commandText))
            {
                if (parameters != null) Factory.FillParamData(cmd, parameters, excludeNull);
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The first column of the first row, or null when there is no row.
        /// </summary>
        public object GetValue(string commandText, ParameterCollection parameters)
        {
            using (DoOpen())
            using (IDbCommand cmd = CreateCommand(commandText))
            {
                if (parameters != null) Factory.FillParamData(cmd, parameters, false);
                using (IDataReader reader = Factory.Reader(cmd.ExecuteReader()))
                {
                    return reader.Read() ? reader.GetValue(0) : null;
                }
            }
        }

        public IEnumerable<IDataRecord> BrowseData(string commandText)
        {
            return BrowseData(commandText, null);
        }

        /// <summary>
        /// Runs when enumerated, holding the connection open until the enumeration ends; every
        /// row is the same reader, so its values must be read before moving on.
        /// </summary>
        public IEnumerable<IDataRecord> BrowseData(string commandText, ParameterCollection parameters)
        {
            using (DoOpen())
            using (IDbCommand cmd = CreateCommand(commandText))
            {
                if (parameters != null) Factory.FillParamData(cmd, parameters, false);
                foreach (IDataRecord rec in BrowseData(cmd))
                    yield return rec;
            }
        }

        /// <summary>
        /// Runs a command made by the caller (for example from Connection.CreateCommand()).
        /// </summary>
        public IEnumerable<IDataRecord> BrowseData(IDbCommand command)
        {
            using (DoOpen())
            {
                if (_transaction != null && command.Transaction == null) command.Transaction = _transaction;
                using (IDataReader reader = Factory.Reader(command.ExecuteReader()))
                {
                    while (reader.Read())
                        yield return reader;
                }
            }
        }

        /// <summary>
        /// Deletes the table's rows that match every parameter (a null value matches IS NULL).
        /// </summary>
        public int Delete(string table, ParameterCollection parameters)
        {
            string filter = Factory.GetParFilter(parameters, true);
            return ExecuteCommand("DELETE FROM " + table + (filter.Length > 0 ? " WHERE " + filter : string.Empty), parameters, true);
        }

        /// <summary>
        /// Deletes the table's rows whose field holds value and whose key is none of keys.
        /// </summary>
        public int DeleteNotIn(string table, string keyField, object[] keys, string field, object value)
        {
            ParameterCollection parameters = ParameterCollection.Set(field, value);
            for (int i = 0; i < keys.Length; i++)
                parameters.Add("NOTIN" + i.ToString(), keyField, EParaOper.NotEqual, keys[i]);
            return Delete(table, parameters);
        }

        #endregion

        #region Objects

        /// <summary>
        /// A new T filled from the record's columns that T's first map names.
        /// </summary>
        public T GetFromRecord<T>(IDataRecord record) where T : new()
        {
            return Loader.GetFromRecord<T>(DataContext, record, Loader.GetMembersFromRecord<T>(record));
        }

        /// <summary>
        /// Each row of the query as a new T, read when enumerated.
        /// </summary>
        public IEnumerable<T> Browse<T>(string commandText, ParameterCollection parameters) where T : new()
        {
            Dictionary<int, MemberBaseValueMap> mems = null;
            foreach (IDataRecord rec in BrowseData(commandText, parameters))
            {
                if (mems == null) mems = Loader.GetMembersFromRecord<T>(rec);
                yield return Loader.GetFromRecord<T>(DataContext, rec, mems);
            }
        }

        /// <summary>
        /// The object of that type and key: from the store when already loaded, else from the
        /// database (null when there is no such row). The key is a MemberKeyValue, an array of
        /// key values, or the single key value.
        /// </summary>
        public object GetObject(Type type, object key)
        {
            MemberKeyValue mkey = key as MemberKeyValue;
            if (mkey == null)
            {
                mkey = new MemberKeyValue(ObjectDefinition.GetDef(type).Maps[0].Key);
                mkey.Values = key as object[] ?? new object[] { key };
            }
            object obj = Store.Get(mkey);
            if (obj == null)
                obj = Factory.GetLoader(type).Load(this, mkey);
            return obj;
        }

        public T Get<T>(object key)
        {
            return (T)GetObject(typeof(T), key);
        }

        /// <summary>
        /// Writes obj to the tables of type's definition, inserting or updating each row.
        /// </summary>
        public void SaveObject(Type type, object obj)
        {
            Factory.GetUpdater(type).Update(this, obj, null);
        }

        /// <summary>
        /// Writes obj as a T: Save((Derived)obj) writes the derived definition's tables.
        /// </summary>
        public void Save<T>(T obj)
        {
            SaveObject(typeof(T), obj);
        }

        /// <summary>
        /// Points proxies still waiting for this key at the loaded object.
        /// </summary>
        public void UpdateProxy(MemberKeyValue key, object obj)
        {
            _proxies.Update(key, obj);
        }

        /// <summary>
        /// A query over T's mapping: session.Query&lt;T&gt;().Where(x =&gt; ...).
        /// </summary>
        public SQLQuery<T> Query<T>()
        {
            return new SQLQuery<T>(this);
        }

        #endregion
    }
}
