/*
 * Wraps one Oracle connection in a Component that loads credentials directly, from a connection
 * string, from the registry or through an ODBC DSN, and counts nested opens and closes. When
 * IsThreadSafe is set, a per-session mutex keeps other threads out while one thread holds the
 * session. Most query helpers call ReOpen or hold a DoOpen scope before running and Close
 * afterwards, so the connection stays open only while the outermost caller holds it;
 * BeginTransaction takes one of those open levels and the outermost Commit or Rollback returns it.
 * Errors are either wrapped into CNewSessionException by OnError or recorded in LastErrorMessage,
 * depending on the method. TypeMapping builds and caches attribute-driven maps from classes to a
 * table and its columns; LoadData, InsertData, UpdateData and Exist build their SQL from those
 * maps, and PrivateRecord wraps readers so that oversized Oracle numbers can still be read as
 * decimals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using System.Text;
using System.Threading;

namespace DataObjects
{
	#region Definicion de las clases para hacer mapeo
		
    /// <summary>
    /// Subclasses customise the session through the virtual hooks NewSession, InitSession,
    /// DecodePassword, LoadSessionData, Open and UpdateErrorObject.
    /// </summary>
    public class CNewSession : Component
    {
        #region Defs
        /// <summary>
        /// Culture names chosen by position: GetCultureIndex returns positions in this array and
        /// SetCulture reads from it.
        /// </summary>
        protected static string[] global_idioma = { "es-ES", "en-US", "pt-PT", "fr-FR", "it-IT", "ca-ES", "de-DE", "lv-LV", "ru-RU", "lt-LT" };
        /// <summary>
        /// -1 means no language has been chosen; SetCulture then keeps the current culture and
        /// GlobalIdioma reports 0.
        /// </summary>
        protected static int g_idioma = -1;
        protected static string g_realIdioma;
        static public void SetCulture()
        {
            // Only indices 0 to 7 pick an entry from global_idioma. Any other value, including the
            // default -1, takes the name of the thread's current culture, which is then reapplied
            // as both culture and UI culture.
            if (g_idioma < 0 || g_idioma > 7)
                g_realIdioma = CultureInfo.CurrentCulture.Name;
            else g_realIdioma = global_idioma[g_idioma];
            Thread.CurrentThread.CurrentCulture = new CultureInfo(g_realIdioma);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(g_realIdioma);
        }
        static public int GetCultureIndex(string culture)
        {
            // Accepts only a two-letter language or a five-character culture name and returns the
            // first entry that starts with it, ignoring case: "PT" gives 2, "en-us" gives 1,
            // "en-GB" gives -1, and "english" gives -1 because of its length.
            if (culture.Length != 2 && culture.Length != 5) return -1;
            for (int i = 0; i < global_idioma.Length; i++)
            {
                if (global_idioma[i].StartsWith(culture,StringComparison.InvariantCultureIgnoreCase)) return i;
            }
            return -1;
        }
        static public int GlobalIdioma
        {
            get { return g_idioma == -1 ? 0 : g_idioma; }
        }
        #endregion

        #region Members
        private IContainer components = null;
        /// <summary>
        /// The single connection this session opens and closes; its ConnectionString is rebuilt
        /// when credentials are loaded or Pooled changes while the credentials are complete.
        /// </summary>
        private OracleConnection m_Connection;

        protected string _dataSource = null;
        protected string _dataUser = null;
        protected string _dataPassword = null;
        protected string _odbDSN = string.Empty;

        /// <summary>
        /// Written by the methods that swallow exceptions (GetValue, LockTable, TestConnection,
        /// SafeUpdate, GetDataLine and the GetData and LoadData helpers), and also by ProcessOdbc
        /// and BrowseData.
        /// </summary>
        protected string _lastErrMsg = String.Empty;
        protected string _lastQuery = String.Empty;
        /// <summary>
        /// Acquired by ReOpen and released by every Close when IsThreadSafe is true. A Mutex counts
        /// repeated acquisitions by its owning thread, so each nested ReOpen on one thread needs
        /// its own matching Close.
        /// </summary>
        protected Mutex _connEvent = new Mutex();


        /// <summary>
        /// When false, ReOpen and Close skip the mutex entirely.
        /// </summary>
        private bool _isThreadSafe = true;
        private bool _pooled = true;

        /// <summary>
        /// Static, so every session in the process shares one pipeline instance.
        /// </summary>
        private static ProcessPipeline _pipeline = new ProcessPipeline(5);
        protected static ProcessPipeline Pipeline { get { return _pipeline; } }

        /// <summary>
        /// Returns what Pipeline.Enter gives for this session's DataSource; the caller owns the
        /// returned IDisposable.
        /// </summary>
        public IDisposable EnterPipeline()
        {
            return Pipeline.Enter(DataSource);
        }

        /// <summary>
        /// Commands registered through DoOnCommand; SetTransaction rebinds each of them when a
        /// transaction starts or ends.
        /// </summary>
        protected ArrayList m_cmdList = new ArrayList();

        /// <summary>
        /// Cached V$SESSION values. They are loaded on first access and cleared by EraseSession
        /// whenever the connection is opened or force-closed.
        /// </summary>
        private string _dbTerminal = null;
        private string _dbProcess = null;
        private string _dbSession = null;

        #endregion


        #region Constructores
        /// <summary>
        /// Adding the session to the container means that disposing the container disposes this
        /// session and force-closes its connection.
        /// </summary>
        public CNewSession(IContainer container)
        {
            ///
            /// Necesario para soporte del Diseñador de componentes
            ///
            container.Add(this);
            InitializeComponent();
            // Initializer runs the InitSession hook before the connection string is built, so a
            // subclass can fill in the credentials there.
            Initializer();
        }

        public CNewSession()
        {
            ///
            /// Necesario para soporte del Diseñador de componentes
            ///
            InitializeComponent();
            Initializer();
        }

        /// <summary>
        /// With noInit true, no connection object is created and Initializer does not run, so
        /// m_Connection stays null. NewSession passes false, which creates the connection but still
        /// skips Initializer.
        /// </summary>
        public CNewSession(bool noInit)
        {
            if (!noInit)
                InitializeComponent();
        }
        #endregion

        #region codigo auto-generado
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The forced close drops any transaction reference, resets the open count and
                // releases the mutex before the container's components are disposed.
                Close(true);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            m_Connection = new OracleConnection();
        }
        #endregion
        #region Operadores



        public bool IsThreadSafe
        {
            get { return _isThreadSafe; }
            set { _isThreadSafe = value; }
        }

        public string LastQuery { get { return _lastQuery; } }


        /// <summary>
        /// True only when data source, user and password are all non-empty. The ODBC path sets
        /// _dataSource to null on failure, which turns this false.
        /// </summary>
        public bool IsValid { get { return !string.IsNullOrEmpty(_dataSource) && !string.IsNullOrEmpty(_dataUser) && !string.IsNullOrEmpty(_dataPassword); } }


        public bool Pooled
        {
            get { return _pooled; }
            // Changing Pooled rewrites the connection string only when IsValid holds; with
            // incomplete credentials the new value applies the next time a connection string is
            // built.
            set { _pooled = value;if (IsValid) m_Connection.ConnectionString = ConnectionString; }

        }

        static public string GetConnectionString(string dataSource, string user, string pass, bool pooled)
        {
            // Example: ("ORCL", "u", "pw", false) gives "Server=ORCL;User
            // ID=u;Password=pw;Pooling=false;Persist Security Info=true"; with pooled true the
            // Pooling part is left out.
            return "Server=" + dataSource
                                + ";User ID=" + user
                                + ";Password=" + pass + (pooled ? "" : ";Pooling=false") + ";Persist Security Info=true";
        }
        public string DataUser
        {
            get { return _dataUser; }
        }
        public string DataPassword
        {
            get { return _dataPassword; }
        }
        public string DataSource
        {
            get { return _dataSource; }
        }

        public string OdbcDSN
        {
            get { return _odbDSN; }
        }

        /// <summary>
        /// The same string with an empty password, used in log entries and error texts.
        /// </summary>
        public string LogConnString { get { return GetConnectionString(_dataSource, _dataUser, string.Empty, Pooled); } }

        [Browsable(false)]
        public string ConnectionString
        {
            get { return GetConnectionString(_dataSource, _dataUser, _dataPassword, Pooled); }
        }

        public string OdbcConnectionString
        {
            // Example: user u, DSN D and password pw give "PWD=pw;UID=u;DSN=D".
            get { return "PWD=" + _dataPassword + ";UID=" + _dataUser + ";DSN=" + _odbDSN; }
        }

        /// <summary>
        /// Factory used by CloneSession. The default builds a session that has a connection object
        /// but has not run Initializer.
        /// </summary>
        protected virtual CNewSession NewSession() { return new CNewSession(false); }

        /// <summary>
        /// Copies only the four credential fields and rebuilds the connection string. Pooled,
        /// IsThreadSafe, the open state and the transaction keep the new instance's defaults.
        /// </summary>
        public virtual CNewSession CloneSession()
        {
            CNewSession s = NewSession();
            s._dataSource = this._dataSource;
            s._dataUser = this._dataUser;
            s._dataPassword = this._dataPassword;
            s._odbDSN = this._odbDSN;
            s.m_Connection.ConnectionString = s.ConnectionString;
            return s;
        }
        public string LastErrorMessage
        {
            get { return _lastErrMsg; }
            // Null is stored as an empty string. GetDataLine writes the field directly and can
            // still leave it null.
            internal set { _lastErrMsg = value ?? string.Empty; }
        }

        /// <summary>
        /// Treats the current _dataSource as an ODBC DSN name: it is moved to _odbDSN, a test
        /// connection is opened, and the server name reported by the driver replaces _dataSource.
        /// On failure the error is logged and stored, and _dataSource becomes null so IsValid turns
        /// false.
        /// </summary>
        protected void ProcessOdbc()
        {
            using (System.Data.Odbc.OdbcConnection odbConn = new System.Data.Odbc.OdbcConnection())
            {
                _odbDSN = _dataSource;
                odbConn.ConnectionString = OdbcConnectionString;
                try
                {
                    odbConn.Open();
                    _dataSource = odbConn.DataSource;
                    odbConn.Close();
                }
                catch (Exception ex)
                {
                    AppLog.CurrentLog.SaveToLog(ELogDetail.Debug, "Error testing odbc connection = UID=" + _dataUser + ";DSN=" + _odbDSN, ex);
                    _lastErrMsg = ex.Message;
                    _dataSource = null;
                }
            }
        }

        public bool LoadDirect(string connStr)
        {
            // Parses the string for data source, user and password, but gives the connection the
            // original string unchanged, so pooling options written in it win over Pooled. The
            // result reports whether all three parts were present.
            OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(connStr);
            _dataSource = builder.DataSource;
            _dataUser = builder.UserID;
            _dataPassword = builder.Password;
            m_Connection.ConnectionString = connStr;
            return IsValid;
        }

        /// <summary>
        /// Stores the credentials, resolves the ODBC DSN when asked, and sets the connection string
        /// only when the resulting values are complete; otherwise the previous connection string is
        /// kept.
        /// </summary>
        public bool LoadDirect(string ds, string usr, string pwd, bool isOdbc)
        {
            _dataSource = ds;
            _dataUser = usr;
            _dataPassword = pwd;

            if (isOdbc)
            {
                ProcessOdbc();
            }
            if (IsValid)
                m_Connection.ConnectionString = ConnectionString;
            return IsValid;
        }

        public bool ConfigureFrom(CNewSession origin)
        {
            // Copies only the credentials and never as ODBC, because when origin used ODBC its
            // DataSource already holds the resolved server name.
            return LoadDirect(origin.DataSource, origin.DataUser, origin.DataPassword, false);
        }

        public bool Configure(IConfDBConnection conf)
        {
            // Maps Service, User, Password and IsOdbc of the configuration onto LoadDirect.
            return LoadDirect(conf.Service, conf.User, conf.Password, conf.IsOdbc);
        }


        public bool LoadFromReg(string key, string kDS, string kUsr, string kPwd, bool isOdbc)
        {
            // Reads the three values from HKEY_LOCAL_MACHINE under key; if the key is missing, the
            // previous credentials stay. The values are cast to string, so a non-string registry
            // value throws, and the password passes through DecodePassword. Unlike LoadDirect,
            // this method does not update the connection string.
            using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key))
            {
                if (regKey != null)
                {
                    _dataSource = (string)regKey.GetValue(kDS);
                    _dataUser = (string)regKey.GetValue(kUsr);
                    _dataPassword = DecodePassword((string)regKey.GetValue(kPwd));
                }
                if (isOdbc)
                {
                    ProcessOdbc();
                }
                return IsValid;
            }
        }
        /// <summary>
        /// Identity by default; subclasses can override it to transform the password read from the
        /// registry.
        /// </summary>
        protected virtual string DecodePassword(string pwd) { return pwd; }

        public void Initializer()
        {
            // Called by both designer constructors after InitializeComponent; the connection
            // string is set only when InitSession returns true.
            if (InitSession())
            {
                m_Connection.ConnectionString = ConnectionString;
            }
        }

        protected virtual bool InitSession() { return true; }



        private void OnError(Exception ex, IDbCommand command)
        {
            // Always throws, wrapping the exception together with the failing command, so
            // statements that follow its calls in catch blocks are never reached.
            throw new CNewSessionException(ex, command);
        }

        protected internal virtual void DoOnCommand(IDbCommand cmd, bool add)
        {
            // Keeps m_cmdList free of duplicates: add true registers cmd and add false removes it,
            // and both ignore a command that is already in the requested state.
            if (add)
            {
                if (!m_cmdList.Contains(cmd)) m_cmdList.Add(cmd);
            }
            else
            {
                if (m_cmdList.Contains(cmd)) m_cmdList.Remove(cmd);
            }
        }

        public OracleConnection Connection
        {
            get { return m_Connection; }
        }

        public bool IsOpen
        {
            get
            {
                // Any state other than Closed, such as Open or Connecting, counts as open.
                if (m_Connection != null) return m_Connection.State != ConnectionState.Closed;
                return false;
            }
        }

        public static bool IsDbDesconnect(string exMsg)
        {
            try
            {
                // Finds the first "ORA-" and parses the five characters after it, so "ORA-03113:
                // ..." gives 3113. If fewer than five characters follow or they are not digits,
                // the exception is swallowed and false is returned, as it is when no code is
                // present.
                int i = exMsg.IndexOf("ORA-");
                if (i != -1)
                {
                    string str = exMsg.Substring(i + 4, 5);
                    int err = int.Parse(str);
                    return IsDbDesconnect(err);
                }
            }
            catch { }
            return false;
        }
        public static bool IsDbError(Exception ex)
        {
            return ex is OracleException;
        }

        public static bool IsDbDesconnect(Exception ex)
        {
            // Only OracleException carries a code; any other exception type is reported as not a
            // disconnection.
            OracleException oraEx = ex as OracleException;
            if (oraEx != null)
                return IsDbDesconnect(oraEx.Code);
            return false;
        }
        public static bool IsDbDesconnect(int code)
        {
            // Returns true only for the codes listed below. The number is the ORA code without
            // prefix or leading zeros, as produced by the string overload.
            switch (code)
            {
                case 1000://Maximo numero de cursores abiertos
                case 1012://No connectado
                case 1033://La base de datos se esta inicializando
                case 1034://La base de datos no esta disponible
                case 3113://Fin de archivo del canal de comunicaciones
                case 3114://No hay conexion con la base de datos
                case 3135://Perdida la conexion al intentar leer o escribir
                case 12170://El tiempo de espera de la conexion ha expirado
                case 12500://Un escucha no ha podido iniciar un procesador dedicado
                case 12514://El proceso de escucha indicado no conoce el servicio solicitado
                case 12518://El proceso de escucha no pudo enviar la conexion al procesador designado
                case 12528://El escucha llama al servicio especificado de destino pero no hay nada registrado para el servicio.
                case 12537://Se ha cerrado la conexion
                case 12541://No existe ningun escucha en el host indicado
                case 12560://Error en el adaptador de protocolo
                case 12571://No hay escuchas
                case 27101://La base de datos no esta disponible
                    return true;
            }
            return false;
        }

        public static void ClearPool()
        {
            // Clears every Oracle pool in the process, which affects all sessions, not just this
            // one.
            OracleConnection.ClearAllPools();
        }

        public void ClearThisPool()
        {
            // Force-closes first so that this session's connection is back in its pool before that
            // pool is cleared.
            Close(true);

            OracleConnection.ClearPool(m_Connection);
        }

        public OracleUser GetSchemaDefinition(string name)
        {
            // Registers seven administrative grants on an OracleUser built for name and returns
            // it.
            OracleUser user = new OracleUser(name, this);
            user.AddAdminGrant("CONNECT");
            user.AddAdminGrant("EXP_FULL_DATABASE");
            user.AddAdminGrant("IMP_FULL_DATABASE");
            user.AddAdminGrant("RESOURCE");
            user.AddAdminGrant("UNLIMITED TABLESPACE");
            user.AddAdminGrant("ALTER ANY TABLE");
            user.AddAdminGrant("DELETE ANY TABLE");
            return user;
        }

        /// <summary>
        /// Lazy: V$SESSION is queried only while the cached value is null, and all three properties
        /// trigger the same load.
        /// </summary>
        public string DbTerminal { get { if (_dbTerminal == null) LoadSessionData(); return _dbTerminal; } }
        public string DbProcess { get { if (_dbProcess == null) LoadSessionData(); return _dbProcess; } }
        public string DbSession { get { if (_dbSession == null) LoadSessionData(); return _dbSession; } }

        protected virtual void LoadSessionData()
        {
            // Throws unless the connection is open, so the caller must already hold an open level
            // through ReOpen or DoOpen before reading DbTerminal, DbProcess or DbSession.
            if (m_Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection is not open");

            // Selects the row whose AUDSID equals this connection's session id. If no row comes
            // back, the fields stay null and the next access queries again.
            foreach (IDataRecord rec in this.BrowseData("SELECT TERMINAL,PROCESS,AUDSID FROM V$SESSION WHERE AUDSID = TO_CHAR(USERENV('SESSIONID'))"))
            {
                _dbTerminal = (string)rec["TERMINAL"];
                _dbProcess = (string)rec["PROCESS"];
                _dbSession = Convert.ToString(rec["AUDSID"]);
            }
        }

        /// <summary>
        /// Called on every Open and forced Close so that cached session values never outlive a
        /// reconnect.
        /// </summary>
        protected void EraseSession()
        {
            _dbTerminal = null;
            _dbProcess = null;
            _dbSession = null;
        }

        /// <summary>
        /// Nesting depth of open requests: the connection is physically opened when the count is 0
        /// and closed when a Close brings it back to 0.
        /// </summary>
        int _open_cnt = 0;
        /// <summary>
        /// Guards the counter and the connection state. ReOpen holds it while calling Open, which
        /// locks it again on the same thread; Monitor allows that.
        /// </summary>
        private object _openCloseFlag = new object();

        public void ReOpen()
        {
            // Waits without any time limit for the session mutex.
            ReOpen(-1);
        }

        public void ReOpen(int timeout)
        {
            // Waits for the mutex first, with the timeout in milliseconds and -1 meaning no limit,
            // and throws on timeout. This keeps other threads out from ReOpen until the matching
            // Close.
            if (IsThreadSafe && !_connEvent.WaitOne(timeout, false))
                throw new Exception("Concurrency error on - " + LogConnString);

            lock (_openCloseFlag)
            {
                // Only the outermost call opens: Open resets the count to 0 and the increment
                // below makes it 1. Example: ReOpen, ReOpen, Close, Close moves the count 1, 2, 1,
                // 0, and the last call closes the connection.
                if (_open_cnt == 0)
                {
                    try
                    {
                        Open();
                    }
                    catch
                    {
                        // On a failed open, the mutex taken above is released and the count is not
                        // raised, so this attempt needs no Close.
                        if (IsThreadSafe)
                            _connEvent.ReleaseMutex();
                        throw;
                    }
                }
                _open_cnt++;
            }
        }

        protected virtual void Open()
        {
            lock (_openCloseFlag)
            {
                // Open always starts from a zero count and a closed connection, so calling it
                // directly bypasses both the nesting counter and the mutex.
                _open_cnt = 0;
                if (m_Connection.State != ConnectionState.Closed)
                    m_Connection.Close();

                AppLog.CurrentLog.SaveToLog(ELogDetail.Debug, "To open database", LogConnString);
                try
                {
                    EraseSession();
                    m_Connection.Open();
                }
                catch (OracleException e)
                {
                    // On ORA-12519, all pools are cleared, the thread sleeps one second and the
                    // open is retried once; a second failure propagates to the caller.
                    if (e.Code == 12519)
                    {
                        OracleConnection.ClearAllPools();
                        Thread.Sleep(1000);
                        AppLog.CurrentLog.SaveToLog("Pool cleared for error in connection", LogConnString);
                       
                        m_Connection.Open();
                    }
                    else throw;
                }
                AppLog.CurrentLog.SaveToLog(ELogDetail.Debug, "database opened", LogConnString);
            }
        }

        public void Close(bool forced)
        {
            Close(forced, false);
        }

        int m_tranSavePoint = -1;
        /// <summary>
        /// forced false decrements the count and closes only when it reaches 0; forced true closes
        /// regardless. trans is true only when a transaction ends through SetTransaction.
        /// </summary>
        protected void Close(bool forced, bool trans)
        {
            lock (_openCloseFlag)
            {
                if (!forced)
                {
                    if (_open_cnt > 0) _open_cnt--;
                    // An ordinary Close that drops below the savepoint also releases the level
                    // BeginTransaction took. Example: ReOpen (1), BeginTransaction (2, savepoint
                    // 2), Close: 2 becomes 1, and since 1 < 2 it becomes 0 and the connection
                    // closes.
                    if (!trans && _open_cnt > 0 && _open_cnt < m_tranSavePoint) _open_cnt--;
                    forced = _open_cnt == 0;
                }

                if (forced)
                {
                    _open_cnt = 0;
                    // With a live transaction, this only clears m_tran and the Transaction of
                    // registered commands; neither Commit nor Rollback is called on it here.
                    if (InTransaction)
                    {
                        SetTransaction(null, false);
                        m_tranSavePoint = -1;
                    }
                    try
                    {
                        EraseSession();
                        m_Connection.Close();
                    }
                    catch { }
                }
                try
                {
                    // Released on every Close, forced or not. ReleaseMutex throws when this thread
                    // does not own the mutex, and that exception is swallowed.
                    if (IsThreadSafe)
                        _connEvent.ReleaseMutex();
                }
                catch { }
            }
        }

        public void Close()
        {
            // Ordinary close, balancing one ReOpen.
            Close(false, false);
        }




        public int ExecuteCommand(string cmdTxt)
        {
            return ExecuteCommand(cmdTxt, null);
        }

        public int ExecuteCommand(string cmdTxt, ParameterCollection parcol)
        {
            // Carriage returns become spaces, so CRLF line breaks reach the server as a space
            // followed by LF.
            cmdTxt = cmdTxt.Replace('\r', ' ');
            using (OracleCommand cmd = GetCommand(cmdTxt))
            {
                // Opened after the command is created; the Close in finally balances this ReOpen
                // whether execution succeeds or OnError throws.
                ReOpen();
                try
                {
                    // Parameters are filled inside the try, so fill errors are wrapped by OnError
                    // just like execution errors.
                    if (parcol != null) parcol.FillParamData(cmd);
                    return cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    OnError(ex, cmd);
                }
                finally { Close(); }
            }
            return 0;
        }

        /// <summary>
        /// Runs the stored procedure name through ExecuteProc with parcol; parcol must not be null
        /// because it is enumerated first.
        /// </summary>
        public int ExecuteProcByName(string name, ParameterCollection parcol)
        {
            StringBuilder sb = new StringBuilder();

            foreach (Parameter par in parcol)
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append(":").Append(par.Name);
            }

            return ExecuteProc(name, parcol);
        }

        public int ExecuteProc(string txt)
        {
            return ExecuteProc(txt, null);
        }

        public int ExecuteProc(string txt, ParameterCollection parcol)
        {
            using (OracleCommand cmd = GetCommand(txt))
            using (DoOpen())
            {
                // Runs as a stored procedure, with txt as the procedure name and parcol supplying
                // bound parameters. Returns what ExecuteNonQuery reports, and errors are rethrown
                // through OnError.
                cmd.CommandType = CommandType.StoredProcedure;
                if (parcol != null)
                    parcol.FillParamData(cmd, false);
                try
                {
                    return cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    OnError(ex, cmd);
                }
            }
            return 0;
        }
        #region Derivados de ExecuteCommand  
        /// <summary>
        /// Iterator: nothing runs until enumeration starts, and the ReOpen, any transaction and the
        /// final Close are tied to that enumeration. Each item is yielded before the command
        /// executes, so the caller can set parcol's values for that item, which are then filled
        /// into the command.
        /// </summary>
        public IEnumerable ExecuteMany(string cmdTxt, ParameterCollection parcol, IEnumerable data, bool transactional)
        {
            ReOpen();
            // Inside an outer transaction no own transaction is started, so the caller's Commit or
            // Rollback decides the outcome.
            if (InTransaction) transactional = false;
            try
            {
                if (transactional)
                    BeginTransaction();
                using (OracleCommand cmd = GetCommand(cmdTxt))
                {
                    IEnumerator items = data.GetEnumerator();
                    while (items.MoveNext())
                    {
                        yield return items.Current;
                        parcol.FillParamData(cmd);
                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            OnError(ex, cmd);
                        }
                    }
                }
                // Commit is reached only after every item has run. If enumeration is abandoned or
                // a command fails, the finally below rolls back the transaction started here.
                if (transactional)
                    Commit();
            }
            finally
            {
                if (transactional && InTransaction) Rollback();
                Close();
            }
        }

        public void ExecuteAlert(string alert, string message)
        {
            // Both arguments are embedded as literals with single quotes doubled, so a'b becomes
            // a''b; null becomes an empty literal.
            string cmdTxt = "dbms_alert.SIGNAL('" + (alert ?? string.Empty).Replace("'", "''") + "','" + (message ?? string.Empty).Replace("'", "''") + "')";
            ExecuteProc(cmdTxt);
        }

        public IDbCommand GetDbCommand()
        {
            return GetCommand();
        }

        public IDbCommand GetDbCommand(string cmdText)
        {
            return GetCommand(cmdText);
        }

        public OracleCommand GetCommand()
        {
            // The current transaction is bound only at creation. Commands made before
            // BeginTransaction get no transaction unless they are registered through DoOnCommand.
            OracleCommand cmd = m_Connection.CreateCommand();
            if (m_tran != null)
                cmd.Transaction = m_tran;
            return cmd;
        }

        public OracleCommand GetCommand(string cmdText)
        {
            OracleCommand cmd = GetCommand();
            cmd.CommandText = cmdText;
            return cmd;
        }

        /// <summary>
        /// Computes MAX(field)+1 over the rows matching paracol, or 1 when none match. If keyOnly
        /// is set and field is a key parameter, it is un-keyed while the filter and parameters are
        /// built and restored in finally.
        /// </summary>
        public decimal GetNextValue(string field, string table, ParameterCollection paracol, bool keyOnly)
        {
            bool isKey=false;
            try
            {
                if (keyOnly && paracol.ContainsKey(field))
                {
                    isKey = paracol[field].IsKey;
                    if (isKey)
                        paracol[field].IsKey = false;
                }

                string filter = paracol.GetParFilter(false, keyOnly);
                if (!string.IsNullOrEmpty(filter))
                    filter = " WHERE " + filter;
                string txt = string.Format("SELECT NVL(MAX({0}),0)+1 FROM {1} {2}",field,table,filter);
                OracleCommand cmd = GetCommand(txt);
                paracol.FillParamData(cmd, true, keyOnly);
                // GetValue returns null after an error, and unboxing null to decimal then throws
                // NullReferenceException; LastErrorMessage holds the database error.
                return (decimal)GetValue(cmd);
            }
            finally
            {
                if (isKey)
                    paracol[field].IsKey = true;
            }

        }


        public decimal GetNextValue(string sequence)
        {
            // Reads sequence.NEXTVAL from DUAL, with the sequence name inserted as text.
            return (decimal)GetValue("SELECT " + sequence + ".NEXTVAL FROM DUAL");
        }

        public object GetValue(string cmdTxt)
        {
            using (OracleCommand cmd = GetCommand(cmdTxt))
            {
                return GetValue(cmd);
            }
        }


        public object GetValue(string cmdResult, string cmdOrigin, ParameterCollection paracol)
        {
            StringBuilder sb = new StringBuilder();
            // Builds "SELECT cmdResult FROM cmdOrigin", adding a WHERE from paracol when it has
            // entries; ExistsTable and ExistsField rely on the null returned when no row matches.
            sb.Append("SELECT ").Append(cmdResult).Append(" FROM ").Append(cmdOrigin);
            if (paracol != null && paracol.Count > 0)
            {
                sb.Append(" WHERE ").Append(paracol.GetParFilter(true));
            }

            using (OracleCommand cmd = GetCommand(sb.ToString()))
            {
                if (paracol != null && paracol.Count > 0)
                    paracol.FillParamData(cmd,true);
                return GetValue(cmd);
            }
        }

        public object GetValue(string cmdTxt, ParameterCollection parcol)
        {
            using (OracleCommand cmd = GetCommand(cmdTxt))
            {
                parcol.FillParamData(cmd);
                return GetValue(cmd);
            }
        }

        public object GetValue(OracleCommand cmd)
        {
            // Reads the first column of a single row: null when there is no row or on error
            // (message in LastErrorMessage), and DBNull.Value when the column is NULL. Exceptions
            // are never rethrown.
            object value = null;
            _lastErrMsg = string.Empty;
            ReOpen();
            try
            {
                using (OracleDataReader dr = cmd.ExecuteReader(CommandBehavior.SingleRow))
                {
                    if (dr.Read())
                        value = dr[0];
                    dr.Close();
                }
            }
            catch (Exception ex)
            {
                _lastErrMsg = ex.Message;
            }
            finally
            {
                Close();
            }
            return value;
        }
        #endregion

        public IEnumerable<IDataRecord> BrowseData(string qry)
        {
            return BrowseData(qry, null);
        }

        /// <summary>
        /// The command is created when enumeration starts and disposed when enumeration ends, so
        /// it stays alive while rows are read from the returned sequence.
        /// </summary>
        public IEnumerable<IDataRecord> BrowseData(string qry, ParameterCollection parcol)
        {
            using (OracleCommand cmd = GetCommand(qry))
            {
                if (parcol != null) 
                    parcol.FillParamData(cmd, true);
                foreach (IDataRecord rec in BrowseData(cmd))
                    yield return rec;
            }
        }

        /// <summary>
        /// CommandText of the enumeration in progress. It is set when enumeration starts and
        /// cleared only when enumeration runs to the end, so an abandoned enumeration leaves it
        /// set.
        /// </summary>
        public string LastBrowsedCommand { get; private set; }

        public IEnumerable<IDataRecord> BrowseData(IDbCommand cmd)
        {
            // The DoOpen scope and the reader live until enumeration ends or the enumerator is
            // disposed, so callers must finish or dispose it.
            using (DoOpen())
            {
                LastBrowsedCommand = cmd.CommandText;
                OracleDataReader reader = null;
                try
                {
                    // A DbException records the message, the log connection string and the command
                    // text, then OnError throws; other exception types propagate unchanged.
                    reader = (OracleDataReader)cmd.ExecuteReader();
                }
                catch (System.Data.Common.DbException e)
                {
                     _lastErrMsg = e.Message + "\n" + LogConnString + "\n" + cmd.CommandText;
                    OnError(e, cmd);
                }
                // One wrapper serves every row: each yielded record reads the reader's current
                // row, so values must be copied before advancing to the next row.
                PrivateRecord rea = new PrivateRecord(reader);
                try
                {
                    while (reader.Read())
                    {
                        yield return rea;
                    }
                }
                finally
                {
                    // Runs on completion, on exception and on early disposal of the enumerator.
                    reader.Close();
                    reader.Dispose();
                }
                LastBrowsedCommand = null;
            }
        }

        //Static util functions

        public static IDataRecord GetSafeRecord(IDataRecord rec)
        {

            // Wraps an OracleDataReader in PrivateRecord so its numeric reads use the precision
            // fallback; any other record is returned unchanged.
            if (rec is OracleDataReader)
                return new PrivateRecord((OracleDataReader)rec);
            return rec;
        }

        /// <summary>
        /// Read-only view over a live reader. GetData is not supported, and GetDecimal, GetValues
        /// and both indexers go through GetValue.
        /// </summary>
        class PrivateRecord : IDataRecord
        {
            OracleDataReader _reader;
            public PrivateRecord(OracleDataReader reader)
            {
                _reader = reader;
            }
            # region IDataRecord Members

            public int FieldCount
            {
                get { return _reader.FieldCount; }
            }

            public bool GetBoolean(int i)
            {
                return _reader.GetBoolean(i);
            }

            public byte GetByte(int i)
            {
                return _reader.GetByte(i);
            }

            public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
            {
                return _reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
            }

            public char GetChar(int i)
            {
                return _reader.GetChar(i);
            }

            public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
            {
                return _reader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
            }

            public IDataReader GetData(int i)
            {
                throw new NotSupportedException();
            }

            public string GetDataTypeName(int i)
            {
                return _reader.GetDataTypeName(i);
            }

            public DateTime GetDateTime(int i)
            {
                return _reader.GetDateTime(i);
            }

            public decimal GetDecimal(int i)
            {
                // Uses GetValue so that oversized numbers are truncated instead of throwing. A
                // NULL column gives DBNull, and the cast then throws InvalidCastException.
                return (decimal)GetValue(i);
            }

            public double GetDouble(int i)
            {
                return _reader.GetDouble(i);
            }

            public Type GetFieldType(int i)
            {
                return _reader.GetFieldType(i);
            }

            public float GetFloat(int i)
            {
                return _reader.GetFloat(i);
            }

            public Guid GetGuid(int i)
            {
                return _reader.GetGuid(i);
            }

            public short GetInt16(int i)
            {
                return _reader.GetInt16(i);
            }

            public int GetInt32(int i)
            {
                return _reader.GetInt32(i);
            }

            public long GetInt64(int i)
            {
                return _reader.GetInt64(i);
            }

            public string GetName(int i)
            {
                return _reader.GetName(i);
            }

            public int GetOrdinal(string name)
            {
                return _reader.GetOrdinal(name);
            }

            public string GetString(int i)
            {
                return _reader.GetString(i);
            }

            public object GetValue(int i)
            {
                object res;
                try
                {
                    res = _reader.GetValue(i);
                }
                catch (Exception )
                {
                    //Redondeo de precision
                    OracleNumber num = _reader.GetOracleNumber(i);
                    // When the plain read fails, the column is read as OracleNumber and truncated
                    // to 27 digits in all. l is the length of the integer part as text, so for
                    // 12345.678… l is 5 and 22 decimals are kept; a minus sign counts in l. Value
                    // then yields the truncated number as a decimal.
                    int l = OracleNumber.Truncate(num, 0).ToString().Length;
                    res = OracleNumber.Truncate(num, 27 - l).Value;
                }
                return res;
            }

            public int GetValues(object[] values)
            {
                // Fills at most values.Length entries, so a short array receives only the leading
                // columns; the number filled is returned.
                int l = Math.Min(values.Length, _reader.FieldCount);
                for (int i = 0; i < l; i++)
                {
                    values[i] = GetValue(i);
                }
                return l;
            }

            public bool IsDBNull(int i)
            {
                return _reader.IsDBNull(i);
            }

            public object this[string name]
            {
                // Name lookup goes through the reader's GetOrdinal, which throws for unknown
                // names.
                get { return GetValue(_reader.GetOrdinal(name)); }
            }

            public object this[int i]
            {
                get { return GetValue(i); }
            }
            #endregion
        }
        #endregion


        #region Clases para mapeo de objetos

        public static T Clone<T>(T origin) where T : new()
        {
            // Copies the mapped members into a new T through its TypeMapping. GetMapping returns
            // null for types without a MappingTableAttribute in their hierarchy, and the
            // CloneObject call then throws NullReferenceException.
            return (T)CloneObject((object)origin, typeof(T));
        }

        public static object CloneObject(object origin)
        {
            return CloneObject(origin, origin.GetType());
        }

        public static object CloneObject(object origin, Type type)
        {
            TypeMapping map = TypeMapping.GetMapping(type);
            return map.CloneObject(origin);
        }

        public void MergeInto(string table, ParameterCollection col)
        {
            // Runs the statement produced by col.GetMergeCommand(table), binding col's values.
            ExecuteCommand(col.GetMergeCommand(table), col);
        }

        /// <summary>
        /// Field names come from FieldName and bind names from Name: fields A and B named pa and pb
        /// give "INSERT INTO T (A,B) VALUES (:pa,:pb)".
        /// </summary>
        public int InsertInto(string table, ParameterCollection parcol)
        {
            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            foreach (Parameter par in parcol)
            {
                if (sbFields.Length > 0)
                {
                    sbFields.Append(",");
                    sbValues.Append(",");
                }
                sbFields.Append(par.FieldName);
                sbValues.Append(":").Append(par.Name);
            }
            return ExecuteCommand("INSERT INTO " + table + " (" + sbFields.ToString() + ") VALUES (" + sbValues.ToString() + ")", parcol);
        }
        #region Tipos

        /// <summary>
        /// Maps one database column to a field or property. Subclasses supply GetValue, SetValue
        /// and ReturnType, and the base class converts between database values and member values.
        /// </summary>
        public abstract class ColumnMapping
        {
            private int m_index;
            private string m_name;
            private bool m_isKey;
            /// <summary>
            /// Set only by the ValueType getter, so IsBoolean stays false until ValueType has been
            /// read once.
            /// </summary>
            private bool _isBoolean;
            private bool _noUpdate;
            private Type _valueType;
            public int Index { get { return m_index; } set { m_index = value; } }
            public string Name { get { return m_name; } set { m_name = value; } }
            public bool IsKey { get { return m_isKey; } set { m_isKey = value; } }
            public bool IsBoolean { get { return _isBoolean; } }
            public bool NoUpdate { get { return _noUpdate; } set { _noUpdate = value; } }

            /// <summary>
            /// Lazy and cached; Nullable&lt;T&gt; is unwrapped, so int? gives int and bool? gives
            /// bool.
            /// </summary>
            public Type ValueType
            {
                get
                {
                    if (_valueType == null)
                    {
                        _valueType = ReturnType;
                        if (_valueType.Name == "Nullable`1")
                        {
                            _valueType = Nullable.GetUnderlyingType(_valueType);
                        }
                        _isBoolean = _valueType.Equals(typeof(bool));
                    }
                    return _valueType;
                }
            }
            public object GetDBValue(object obj)
            {
                // Null member values become DBNull.Value for binding.
                return GetValue(obj, DBNull.Value);
            }

            public void SetDBValue(object obj, object val)
            {
                // Enums arrive either as a one-character string whose character code is the enum
                // value ("A" gives 65) or as a number. Booleans are true for a string starting
                // with '1' or for the number 1. ValueType is read in the enum test before
                // IsBoolean, which initialises IsBoolean. An empty string throws
                // IndexOutOfRangeException.
                if (val == DBNull.Value)
                    SetValue(obj, null);
                else if (ValueType.IsEnum)
                {
                    string str = val as String;
                    if (str != null)
                        SetValue(obj, Enum.ToObject(ValueType, (ushort)str[0]));
                    else
                        SetValue(obj, Enum.ToObject(ValueType, Convert.ToInt32(val)));
                }
                else if (IsBoolean)
                {
                    string str = val as String;
                    if (str != null)
                        SetValue(obj, str[0] == '1');
                    else
                        SetValue(obj, (Convert.ToInt32(val) == 1));
                }
                else
                    SetValue(obj, val);
            }

            public object GetValue(object obj, object def)
            {
                object o = GetValue(obj);
                return o == null ? def : o;
            }

            public abstract object GetValue(object obj);
            public abstract void SetValue(object obj, object val);
            public abstract Type ReturnType { get; }
        }



        public class FieldColumnMapping : ColumnMapping
        {
            private FieldInfo m_fld;

            public FieldColumnMapping(FieldInfo fld)
            {
                m_fld = fld;
            }

            public override object GetValue(object obj)
            {
                return m_fld.GetValue(obj);
            }

            public override void SetValue(object obj, object val)
            {
                m_fld.SetValue(obj, val);
            }

            public override Type ReturnType { get { return m_fld.FieldType; } }
        }

        public class PropertyColumnMapping : ColumnMapping
        {
            private PropertyInfo m_prop;

            public PropertyColumnMapping(PropertyInfo prop)
            {
                m_prop = prop;
            }

            public override object GetValue(object obj)
            {
                return m_prop.GetValue(obj, null);
            }

            public override void SetValue(object obj, object val)
            {
                m_prop.SetValue(obj, val, null);
            }
            public override Type ReturnType { get { return m_prop.PropertyType; } }
        }

        /// <summary>
        /// Per-type description built once from MappingTableAttribute (table and primary key list)
        /// and MappingFieldAttribute (columns), with instances cached in g_mappings.
        /// </summary>
        public class TypeMapping
        {
            private ColumnMapping[] m_arrMappings;
            /// <summary>
            /// Maps each column name to its mapping, for the indexer, HasColumn, GetKey,
            /// FillBagObject and CloneObject; m_arrMappings keeps the order used for generated SQL.
            /// </summary>
            private Dictionary<string, ColumnMapping> m_dicMappings = new Dictionary<string, ColumnMapping>();
            private string[] m_key;
            /// <summary>
            /// Comma-separated column list, used as the SELECT list for non-bag types.
            /// </summary>
            private string m_colString;
            private static Dictionary<Type, TypeMapping> g_mappings = new Dictionary<Type, TypeMapping>();
            private Type m_type;
            private string m_table;
            private bool m_isBag;

            public bool IsBag { get { return m_isBag; } }
            public TypeMapping(Type typ)
            {
                m_type = typ;
            }

            public string MainTable { get { return m_table; } }

            public Type Type { get { return m_type; } }

            public ColumnMapping[] Columns { get { return m_arrMappings; } }

            public string ColumnsString { get { return m_colString; } }

            public ColumnMapping this[string name] { get { return m_dicMappings[name]; } }
            public string[] KeyFields { get { return m_key; } }

            /// <summary>
            /// A mapping counts as valid once a table name has been found.
            /// </summary>
            public bool Valid { get { return m_table != null; } }

            public bool HasColumn(string colName)
            {
                return m_dicMappings.ContainsKey(colName);
            }
            public object CloneObject(object origin)
            {
                // Creates a new instance through its parameterless constructor and assigns each
                // mapped member value as it is, without deep copying; bag types then copy their
                // bag with CopyFull.
                object res = Activator.CreateInstance(Type);
                foreach (ColumnMapping cm in m_dicMappings.Values)
                {
                    cm.SetValue(res, cm.GetValue(origin));
                }
                if (IsBag)
                {
                    ((IBagObject)res).CopyFull((IBagObject)origin);
                }
                return res;
            }
            public object GetObject(IDataRecord rea)
            {
                object res = Activator.CreateInstance(Type);
                FillObject(res, rea, 0);
                return res;
            }

            public string FillObject(object obj, IDataRecord rea, int index)
            {
                // Sets every mapped column from the record by name and returns the key string
                // "|k1|k2|" built from the raw values. A mapped column missing from the record
                // makes GetOrdinal throw.
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < m_arrMappings.Length; i++)
                {
                    int k = rea.GetOrdinal(m_arrMappings[i].Name);
                    object val = rea.GetValue(k);
                    m_arrMappings[i].SetDBValue(obj, val);
                    if (m_arrMappings[i].IsKey)
                    {
                        sb.Append('|').Append(val);
                    }
                }

                return sb.Append('|').ToString();
            }
            public void FillParams(object obj, ParameterCollection parcol, bool keyOnly)
            {
                // Writes member values into the parcol entries named after columns, either all of
                // them or only keys. Enums are written as the one-character string of their
                // numeric value (65 gives "A"), which is the reverse of SetDBValue.
                foreach (ColumnMapping cm in m_arrMappings)
                {
                    if (!keyOnly || cm.IsKey)
                    {
                        Parameter par = parcol[cm.Name];
                        object value = cm.GetValue(obj);
                        if (value != null && cm.ValueType.IsEnum)
                        {
                            par.Value = ((char)(int)value).ToString();
                        }
                        else
                            par.Value = value;
                        par.IsKey = cm.IsKey;
                    }
                }
            }

            public string FillBagObject(IBagObject bobj, IDataRecord rea)
            {
                // Mapped columns go through SetDBValue, and every other column lands in the bag
                // under its own name, with NULLs stored as DBNull.Value. The object is then marked
                // Modified and its key string returned.
                for (int i = 0; i < rea.FieldCount; i++)
                {
                    string name = rea.GetName(i);
                    object value = DBNull.Value;
                    if (!rea.IsDBNull(i))
                    {
                        value = rea.GetValue(i);
                    }

                    ColumnMapping cm;
                    if (m_dicMappings.TryGetValue(name, out cm))
                    {
                        cm.SetDBValue(bobj, value);

                    }
                    else
                        bobj.Bag[name] = value;
                }
                bobj.BagState = EBagObjectState.Modified;
                return GetKeyString(bobj);
            }

            private void ProcessAttributes(object[] attr, ColumnMapping cm, List<ColumnMapping> arr, StringBuilder sb)
            {
                // Each attribute registers the column under its FieldName, appends it to the
                // ordered list with its position as Index, marks it as a key when the name appears
                // in m_key, and extends the column string. A duplicate FieldName within one type
                // makes Dictionary.Add throw ArgumentException.
                foreach (MappingFieldAttribute ma in attr)
                {
                    m_dicMappings.Add(ma.FieldName, cm);
                    arr.Add(cm);
                    cm.Index = arr.Count - 1;
                    cm.Name = ma.FieldName;
                    cm.NoUpdate = ma.NoUpdate;
                    if (Array.IndexOf(m_key, ma.FieldName) != -1)
                        cm.IsKey = true;
                    if (sb.Length > 0)
                        sb.Append(',');
                    sb.Append(ma.FieldName);
                }
            }

            public object[] GetKey(object val)
            {
                // Key values in m_key order, with null members given as DBNull.Value.
                object[] res = new object[m_key.Length];
                for (int i = 0; i < m_key.Length; i++)
                {
                    res[i] = m_dicMappings[m_key[i]].GetDBValue(val);
                }
                return res;
            }
            public string GetKeyString(object val)
            {
                // Keys in column order, each preceded by '|' and closed by a final '|': keys 7 and
                // "A" give "|7|A|", and a type without keys gives "|".
                StringBuilder sb = new StringBuilder();
                foreach (ColumnMapping cm in m_arrMappings)
                {
                    if (cm.IsKey) 
                        sb.Append('|').Append(cm.GetValue(val));
                }
                return sb.Append('|').ToString();
            }

            private static bool SetTable(Type typ, TypeMapping map)
            {
                // Walks from typ up through its base classes and uses the first class that
                // declares MappingTableAttribute itself. The primary key text is split on commas,
                // so "ID,LINE" gives two key fields. Returns false when no class up to Object has
                // the attribute.
                Type eTyp = typ;
                while (eTyp != typeof(Object))
                {
                    object[] att = eTyp.GetCustomAttributes(typeof(MappingTableAttribute), false);
                    if (att.Length == 0)
                        eTyp = eTyp.BaseType;
                    else
                    {
                        map.m_table = ((MappingTableAttribute)att[0]).TableName;
                        map.m_key = ((MappingTableAttribute)att[0]).PrimaryKey.Split(',');
                        return true;
                    }
                }
                return false;
            }

            public static TypeMapping GetMapping(Type typ)
            {
                TypeMapping _map;
                // Built under a lock on the cache so each type is mapped once; public fields are
                // processed before public properties. Types without a table attribute return null
                // and are not cached, so they are inspected again on every call.
                lock (g_mappings)
                {
                    if (!g_mappings.TryGetValue(typ, out _map))
                    {
                        StringBuilder sbColumns = new StringBuilder();
                        _map = new TypeMapping(typ);
                        // Detected by interface name, so any implemented interface named
                        // IBagObject qualifies.
                        _map.m_isBag = typ.GetInterface("IBagObject") != null;
                        if (!SetTable(typ, _map))
                            return null;
                        List<ColumnMapping> cols = new List<ColumnMapping>();
                        FieldInfo[] flds = typ.GetFields();
                        foreach (FieldInfo fld in flds)
                        {
                            object[] att = fld.GetCustomAttributes(typeof(MappingFieldAttribute), true);
                            if (att.Length != 0)
                            {
                                _map.ProcessAttributes(att, new FieldColumnMapping(fld), cols, sbColumns);
                            }
                        }


                        PropertyInfo[] props = typ.GetProperties();
                        foreach (PropertyInfo prop in props)
                        {
                            object[] att = prop.GetCustomAttributes(typeof(MappingFieldAttribute), true);
                            if (att.Length != 0)
                            {
                                _map.ProcessAttributes(att, new PropertyColumnMapping(prop), cols, sbColumns);
                            }
                        }
                        _map.m_arrMappings = cols.ToArray();
                        _map.m_colString = sbColumns.ToString();
                        g_mappings.Add(typ, _map);
                    }
                    return _map;
                }
            }
        }
        #endregion

        #endregion
        #region Operaciones de manejo de transacciones


        /// <summary>
        /// m_tran is the active transaction or null, and _tranCounter counts nested
        /// BeginTransaction calls.
        /// </summary>
        OracleTransaction m_tran = null;
        int _tranCounter = 0;

        [Browsable(false)]
        public OracleTransaction CurrentTransaction
        {
            get { return m_tran; }
        }

        private void SetTransaction(OracleTransaction tr)
        {
            SetTransaction(tr, false);
        }

        private void SetTransaction(OracleTransaction tr, bool andClose)
        {
            // Rebinds every registered command. With andClose, the level BeginTransaction took is
            // then released through Close with trans set, so the savepoint rule does not drop a
            // second level.
            m_tran = tr;
            foreach (OracleCommand cmd in m_cmdList)
            {
                cmd.Transaction = m_tran;
            }
            if (andClose)
                Close(false, true);
        }

        public void BeginTransaction()
        {
            // Nested calls only raise the counter. The outermost call opens a level with ReOpen,
            // records the open count as m_tranSavePoint and starts the Oracle transaction.
            if (InTransaction)
                _tranCounter++;
            else
            {
                ReOpen();
                m_tranSavePoint = _open_cnt;
                _tranCounter = 1;
                SetTransaction(m_Connection.BeginTransaction());
            }
        }

        [Browsable(false)]
        public bool InTransaction
        {
            get { return m_tran != null; }
        }

        public void Commit()
        {
            // Only the call that brings the counter to 0 commits. Example: BeginTransaction twice
            // (counter 2), Commit (1), Commit (0) commits and releases the transaction's open
            // level.
            if (m_tran != null)
            {
                _tranCounter--;
                if (_tranCounter == 0)
                {
                    m_tran.Commit();
                    m_tranSavePoint = -1;
                    SetTransaction(null, true);
                }
            }
        }
        public void Rollback()
        {
            // Only the outermost Rollback rolls back; an inner one merely decrements, so a later
            // outer Commit still commits the inner work.
            if (m_tran != null)
            {
                _tranCounter--;
                if (_tranCounter == 0)
                {
                    m_tran.Rollback();
                    m_tranSavePoint = -1;
                    SetTransaction(null, true);
                }
            }
        }
        #endregion
        #region Operaciones Misc

        public bool LockTable(string table)
        {
            return LockTable(table, false);
        }

        public bool LockTable(string table, bool nowait)
        {
            // Uses the current transaction but neither opens the connection nor touches the
            // counter. Errors, including a busy table with nowait, are stored in LastErrorMessage
            // and return false.
            using (OracleCommand cmd = GetCommand())
            {
                cmd.CommandText = "LOCK TABLE " + table + " IN EXCLUSIVE MODE" + (nowait ? " NOWAIT" : "");
                try
                {
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch (Exception ex)
                {
                    _lastErrMsg = ex.Message;
                    return false;
                }
            }
        }


        public bool TestConnection(bool deep)
        {
            _lastErrMsg = string.Empty;
            // Force-closes, opens directly and, when deep, runs SELECT 1 FROM DUAL through
            // GetValue, whose errors land in _lastErrMsg. Open leaves the count at 0, so
            // GetValue's ReOpen opens the connection a second time. Success means that no error
            // message was recorded.
            try
            {
                Close(true);
                Open();
                if (deep)
                    GetValue("SELECT 1 FROM DUAL");
                Close(true);
            }
            catch (Exception ex)
            {
                _lastErrMsg = ex.Message;
            }
            return string.IsNullOrEmpty(_lastErrMsg);
        }


        public bool TestConnection()
        {
            return TestConnection(false);
        }
        private void AddParam(IDbCommand cmd, string name, object obj)
        {
            IDbDataParameter param = cmd.CreateParameter();
            param.ParameterName = name;
            param.Value = obj;
            cmd.Parameters.Add(param);
        }


        public decimal SetMaxValue(string field, string table, System.Data.Common.DbDataAdapter da, DataRow row, decimal seed, params string[] para)
        {
            // Reads MAX(field) over the rows whose para columns equal the values in row; each name
            // in para is used both as the column and as the bind name.
            string txt = string.Format("SELECT NVL(MAX({0}),0) FROM {1}", field, table);
            IDbCommand cmd = GetCommand();
            if (para.Length != 0)
            {
                txt += " WHERE ";

                foreach (string p in para)
                {
                    if (cmd.Parameters.Count > 0) txt += " AND ";
                    txt += p + "=:" + p;
                    AddParam(cmd, p, row[p]);
                }
            }
            cmd.CommandText = txt;
            ReOpen();
            try
            {
                decimal nFolio = (decimal)cmd.ExecuteScalar();
                // The row gets seed when seed is positive, otherwise MAX+1; a detached row is
                // first added to its table so that the adapter can save it.
                if (seed > 0) row[field] = seed;
                else
                    row[field] = ++nFolio;
                if (row.RowState == DataRowState.Detached)
                    row.Table.Rows.Add(row);
                DataRow[] rows = new DataRow[] { row };
                int OracleConcurrencyTimeout=100000;
                // On ORA-00001 the value is raised by one and the update retried, up to 100000
                // times; other errors, and a spent counter, rethrow. Example: MAX 41 gives 42, and
                // if 42 is taken, 43 is tried. The number returned is the last candidate, which
                // stays the MAX that was read when seed was used and no retry happened.
                while (true)
                {
                try
                {
                    da.Update(rows);
                    break;
                }
                catch (OracleException e)
                {
                    if (e.Code == 1 && OracleConcurrencyTimeout > 0)
                    {
                        row[field] = ++nFolio;
                        OracleConcurrencyTimeout--;
                    }
                    else throw;
                }
                }
                return nFolio;
            }
            finally
            {
                Close();
            }
        }

        public int FillTable(string cmdTxt, DataTable tab)
        {
            // Uses Connection.CreateCommand rather than GetCommand, so the command is not bound to
            // a current transaction; columns absent from tab are ignored.
            using (IDbCommand cmd = Connection.CreateCommand())
            {
                cmd.CommandText = cmdTxt;
                return FillTable(cmd, tab, MissingSchemaAction.Ignore);
            }
        }

        public int FillTable(string cmdTxt, DataTable tab, MissingSchemaAction addSchema)
        {
            using (IDbCommand cmd = Connection.CreateCommand())
            {
                cmd.CommandText = cmdTxt;
                return FillTable(cmd, tab, addSchema);
            }
        }

        public int FillTable(IDbCommand cmd, DataTable tab, MissingSchemaAction addSchema)
        {
            // Column names map straight onto the table's columns, and addSchema decides what
            // happens to columns the table lacks. DbDataAdapter.Fill opens and closes a closed
            // connection by itself.
            using (OracleDataAdapter da = new OracleDataAdapter(cmd as OracleCommand))
            {
                da.MissingMappingAction = MissingMappingAction.Passthrough;
                da.MissingSchemaAction = addSchema;
                return da.Fill(tab);
            }
        }

        /// <summary>
        /// Characters FindFilter stops at: parentheses track depth, quotes mark literals, and W may
        /// start a WHERE.
        /// </summary>
        static char[] g_filtSepar = new char[] { '(', ')', 'W', 'w', '\'', '"' };
        /// <summary>
        /// Returns the index just after a top-level WHERE, skipping quoted text and parenthesised
        /// parts, or -1 when there is none. Example: in "SELECT A FROM T WHERE X=1" the W is at 16,
        /// the keyword spans 16 to 20 and 21 is returned; LoadData inserts at 22, giving "WHERE
        /// &lt;filter&gt; AND X=1".
        /// </summary>
        public static int FindFilter(string sqlTxt)
        {
            int p = 0;
            int i = 0;
            bool inSQuote = false;
            bool inDQuote = false;

            while (true)
            {
                if (inDQuote)
                    i = sqlTxt.IndexOf('"', i);
                else if (inSQuote)
                    i = sqlTxt.IndexOf('\'', i);
                else i = sqlTxt.IndexOfAny(g_filtSepar, i);
                if (i == -1)
                {
                    break;
                }
                char ch = sqlTxt[i++];

                switch (ch)
                {
                    case '\'':
                        inSQuote = !inSQuote;
                        break;
                    case '"':
                        inDQuote = !inDQuote;
                        break;
                    case '(':
                        p++;
                        break;
                    case ')':
                        p--;
                        break;
                    default:
                        if (p == 0)
                        {
                            // i now points just past the five letters. The word must be preceded
                            // and followed by whitespace or a control character and must equal
                            // WHERE ignoring case; otherwise i moves back and the scan continues
                            // after the W.
                            i += 4;
                            if (i < sqlTxt.Length)
                            {

                                // For a W at index 0, i is 5 and the character checked is the W
                                // itself, so a WHERE at the very start never matches.
                                char ch1 = i >= 6 ? sqlTxt[i - 6] : sqlTxt[i - 5];
                                if (char.IsControl(ch1) || char.IsSeparator(ch1))
                                {
                                    ch1 = sqlTxt[i];
                                    if (char.IsControl(ch1) || char.IsSeparator(ch1))
                                    {
                                        if (string.Compare("WHERE", sqlTxt.Substring(i - 5, 5), true) == 0)
                                            return i;
                                    }
                                }
                            }
                            else return -1;
                            i -= 4;
                        }
                        break;
                }
            }
            // Reached only when no further separator is found, at which point i is -1.
            return i;
        }

        /// <summary>
        /// Thread-static index hint for the next query LoadData generates on this thread; LoadData
        /// clears it in finally, so it applies to a single call.
        /// </summary>
        [ThreadStatic]
        static private string _useIndex;
        static public string UseIndex { get { return _useIndex; } set { _useIndex = value; } }

        private NewDataSet<T> LoadData<T>(NewDataSet<T> res, ParameterCollection parcol, TypeMapping map, string qryTxt, int numrec, bool lockRow) where T : new()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string filter = parcol != null ? parcol.GetParFilter(true) : string.Empty;
                string selTxt = qryTxt;
                // An empty qryTxt builds the query from the mapping: bags select every column of
                // the main table and other types the mapped list, with an optional INDEX hint.
                if (selTxt == string.Empty)
                {
                    sb.Append("SELECT ")
                        .Append(_useIndex != null ? "/*+ INDEX(" + map.MainTable + " " + _useIndex + ") */ " : string.Empty)
                        .Append(map.IsBag ? (map.MainTable + ".*") : map.ColumnsString)
                        .Append(" FROM ").Append(map.MainTable);
                    if (filter != string.Empty)
                        sb.Append(" WHERE ").Append(filter);
                    selTxt = sb.ToString();
                }
                else
                {
                    // A custom query gets the filter merged into its top-level WHERE, or appended
                    // as a new WHERE when none is found.
                    if (filter != string.Empty)
                    {
                        int indWhere = FindFilter(selTxt);
                        if (indWhere != -1)
                            selTxt = selTxt.Insert(indWhere + 1, filter + " AND ");
                        else selTxt += " WHERE " + filter;
                    }
                }
                // FOR UPDATE NOWAIT locks the selected rows and fails at once if another session
                // holds them.
                if (lockRow)
                    selTxt += " FOR UPDATE NOWAIT";
                if (res == null)
                    res = new NewDataSet<T>();
                res.LastReadData = default(T);
                foreach (IDataRecord rea in this.BrowseData(selTxt, parcol))
                {
                    T ot = new T();

                    string key;
                    if (map.IsBag)
                        key = map.FillBagObject((IBagObject)(object)ot, rea);
                    else
                        key = map.FillObject(ot, rea, 0);
                    // Each row is assigned to res under the key string from FillObject or
                    // FillBagObject. LastReadData ends as the last row read, or default(T) when
                    // none were read.
                    res[key] = ot;
                    res.LastReadData = ot;
                    // numrec counts down per row and the loop stops at 0, so 3 reads at most three
                    // rows, while 0 or any negative value reads them all.
                    if ((numrec = numrec - 1) == 0)
                        break;
                }

                return res;
            }
            finally
            {
                _useIndex = null;
            }
        }

        internal NewDataSet<T> LoadData<T>(NewDataSet<T> res, bool lockRow, object[] pars) where T : new()
        {
            TypeMapping map = TypeMapping.GetMapping(typeof(T));
            ParameterCollection parcol = new ParameterCollection();
            // pars are matched to KeyFields by position, so there must be no more of them than key
            // fields; with none, every row of the table is read.
            for (int i = 0; i < pars.Length; i++)
            {
                parcol.Add(map.KeyFields[i], pars[i]);
            }
            return LoadData<T>(res, parcol.Count == 0 ? null : parcol,
                    map, string.Empty, -1, lockRow);
        }

        public NewDataSet<T> ReadData<T>(params object[] pars) where T : new()
        {
            return LoadData<T>(null, false, pars);
        }

        public NewDataSet<T> LoadData<T>(NewDataSet<T> res, ParameterCollection parcol, string qryTxt, int numrec, bool lockRow) where T : new()
        {
            TypeMapping map = TypeMapping.GetMapping(typeof(T));
            return LoadData<T>(res, parcol, map, qryTxt, numrec, lockRow);
        }

        public NewDataSet<T> LoadData<T>(ParameterCollection parcol, int numrec) where T : new()
        {
            return LoadData<T>(null, parcol, string.Empty, numrec, false);
        }

        public NewDataSet<T> LoadData<T>(ParameterCollection parcol, int numrec, bool lockRow) where T : new()
        {
            return LoadData<T>(null, parcol, string.Empty, numrec, lockRow);
        }

        public NewDataSet<T> LoadData<T>(ParameterCollection parcol, string qryTxt, int numrec) where T : new()
        {
            return LoadData<T>(null, parcol, qryTxt, numrec, false);
        }

        public NewDataSet<T> LoadData<T>(ParameterCollection parcol, string qryTxt, int numrec, bool lockRow) where T : new()
        {
            return LoadData<T>(null, parcol, qryTxt, numrec, lockRow);
        }

        public string InsertDataObject(object obj, bool generateKey)
        {
            // Resolves the mapping from obj's run-time type; InsertData<T> uses the static type T
            // instead, which differs when obj is a derived type.
            TypeMapping map = TypeMapping.GetMapping(obj.GetType());
            return InsertData(obj, map, generateKey);
        }

        public string InsertData<T>(T obj, bool generateKey)
        {
            TypeMapping map = TypeMapping.GetMapping(typeof(T));
            return InsertData(obj, map, generateKey);
        }

        /// <summary>
        /// Inserts every mapped column plus any bag entries. With generateKey, the key column whose
        /// value is null gets MAX+1 among the rows sharing the other non-null key values, and a
        /// duplicate-key error retries with the next number. Returns obj's key string.
        /// </summary>
        private string InsertData(object obj, TypeMapping map, bool generateKey)
        {
            // _lastQuery tracks progress: "??" before any statement, the statement text while it
            // runs and "--" once it has succeeded, so after an exception it names the failing
            // statement.
            _lastQuery = "??";
            List<string> cols = new List<string>();
            ParameterCollection parcol = new ParameterCollection();
            ParameterCollection keypar = null;
            string keyField = null;
            if (generateKey) keypar = new ParameterCollection();
            foreach (ColumnMapping cm in map.Columns)
            {
                cols.Add(cm.Name);
                object val = cm.GetDBValue(obj);
                parcol.Add(cm.Name, val);
                if (cm.IsKey && generateKey)
                {
                    if (val != DBNull.Value)
                        keypar.Add(cm.Name, val);
                    else keyField = cm.Name;
                }
            }

            if (map.IsBag)
            {
                IBagObject bobj = (IBagObject)obj;
                foreach (KeyValuePair<string, object> p in bobj.Bag)
                {
                    cols.Add(p.Key);
                    parcol.Add(p.Key, p.Value);
                }
            }

            OracleCommand getId = null;
            if (generateKey)
            {
                getId = GetCommand();
                string txt = string.Format("SELECT NVL(MAX({0}),0)+1 FROM {1}",keyField,map.MainTable);
                if (keypar.Count > 0)
                {
                    txt += " WHERE " + keypar.GetParFilter(false);
                }
                getId.CommandText = txt;
                keypar.FillParamData(getId);
            }
            using (OracleCommand addObj = GetCommand())
            {
                string[] arr = cols.ToArray();
                // Columns and bind names are identical: A and B give "INSERT INTO T (A,B) VALUES
                // (:A,:B)".
                addObj.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES (:{2})",
                    map.MainTable, string.Join(",", arr), string.Join(",:", arr));
                parcol.FillParamData(addObj);
                using (DoOpen())
                {
                    decimal id;
                    id = 0;
                    int attem=10;
                    if (generateKey)
                    {
                        _lastQuery = getId.CommandText;
                        id = (decimal)getId.ExecuteScalar();
                        _lastQuery = "--";
                        addObj.Parameters[keyField].Value = id;
                    }

                    // At most 10 attempts. ORA-00001 with generateKey increments the id and
                    // retries until the tenth attempt, which rethrows. Example: MAX 41 gives 42;
                    // if 42 exists, 43 is tried next.
                    while (attem > 0)
                    {
                        try
                        {
                            // BeforeSave runs inside each attempt, so it is repeated on every
                            // retry.
                            if (map.IsBag)
                                ((IBagObject)obj).BeforeSave(this, addObj, true);
                            _lastQuery = addObj.CommandText;
                            addObj.ExecuteNonQuery();
                            _lastQuery =  "--";
                            if (generateKey)
                                map[keyField].SetValue(obj ,id);
                                
                            if (map.IsBag)
                                ((IBagObject)obj).AfterSave(this, addObj, true);
                            return map.GetKeyString(obj);
                        }
                        catch (OracleException e)
                        {
                            if (e.Code == 1 && generateKey!=false && attem!=1)
                            {
                                    id++;
                                    addObj.Parameters[keyField].Value = id;
                                    attem--;
                            }
                            else throw;
                        }
                    }
                }

            }
            return null;
        }


        public bool Exist<T>(T obj)
        {
            TypeMapping map = TypeMapping.GetMapping(typeof(T));
            return Exist(obj, map);
        }

        public bool ExistObject(object obj)
        {
            TypeMapping map = TypeMapping.GetMapping(obj.GetType());
            return Exist(obj, map);
        }

        private bool Exist(object obj, TypeMapping map)
        {
            // Runs SELECT 1 on the main table filtered by obj's key values; any returned value
            // means the row exists, and errors are rethrown through OnError.
            object[] key = map.GetKey(obj);
            string[] colKeys = map.KeyFields;
            ParameterCollection pfilter = ParameterCollection.Set(map.KeyFields, map.GetKey(obj));

            using (OracleCommand cmd = GetCommand())
            {
                cmd.CommandText = "SELECT 1 FROM " + map.MainTable + " WHERE " + pfilter.GetParFilter(true);
                pfilter.FillParamData(cmd, true);
                using (DoOpen())
                {
                    try
                    {
                        object val = cmd.ExecuteScalar();
                        return val != null && val != DBNull.Value;
                    }
                    catch (Exception ex)
                    {
                        OnError(ex, cmd);
                    }
                    return false;
                }
            }
        }

        public int UpdateData<T>(T obj)
        {
            TypeMapping map = TypeMapping.GetMapping(typeof(T));
            return UpdateData(obj, map);
        }

        public int UpdateDataObject(object obj)
        {
            TypeMapping map = TypeMapping.GetMapping(obj.GetType());
            return UpdateData(obj, map);
        }

        /// <summary>
        /// Key columns form the WHERE clause and every other mapped column is SET. Non-key columns
        /// marked NoUpdate are skipped. Bag entries are always SET. Returns the
        /// row count, so 0 means no matching row.
        /// </summary>
        private int UpdateData(object obj, TypeMapping map)
        {
            ParameterCollection pfilter = new ParameterCollection();
            ParameterCollection pcols = new ParameterCollection();
            List<string> scols = new List<string>();
            StringBuilder sbCmd = new StringBuilder();
            HashSet<string> addedCol = new HashSet<string>();
            foreach (ColumnMapping cm in map.Columns)
            {
                if (cm.NoUpdate && !cm.IsKey)
                {
                    continue;
                }
                object val = cm.GetDBValue(obj);
                if (cm.IsKey)
                {
                    pfilter.Add(cm.Name, val);
                }
                else
                {
                    scols.Add(cm.Name + "=:" + cm.Name);
                    pcols.Add(cm.Name, val);
                }
            }

            if (map.IsBag)
            {
                IBagObject bobj = (IBagObject)obj;
                foreach (KeyValuePair<string, object> p in bobj.Bag)
                {
                    scols.Add(p.Key + "=:" + p.Key);
                    pcols.Add(p.Key, p.Value);
                }
            }

            // With no non-key columns and an empty bag, the SET list is empty, the database
            // rejects the statement and OnError throws.
            sbCmd.Append(" UPDATE ").Append(map.MainTable).Append(" SET ").Append(string.Join(",", scols.ToArray()))
                 .Append(" WHERE ").Append(pfilter.GetParFilter(true));

            int res = 0;
            using (OracleCommand cmd = GetCommand())
            {
                cmd.CommandText = sbCmd.ToString();
                // SET values are bound first and the key filter values second.
                pcols.FillParamData(cmd);
                pfilter.FillParamData(cmd, true);
                using (DoOpen())
                {
                    try
                    {
                        res = cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        OnError(ex, cmd);
                    }
                }
            }
            return res;
        }



        public virtual void UpdateErrorObject(OracleError err)
        {

        }


        public string ProcessError(OracleError oerr, string errTable, object[] errKey, object[] errRef)
        {
            // Returns an empty string when the parsed error has no constraint; otherwise
            // OracleError.ProcessData builds the text from the key and reference values.
            string result = String.Empty;
            if (oerr.Constraint != null)
            {
                result = oerr.ProcessData(errKey,
                    String.Empty,
                    errRef,
                    String.Empty, String.Empty, String.Empty);
            }

            return result;
        }

        public string ProcessError(string errMsg, object errObj)
        {
            return ProcessError(errMsg, String.Empty, errObj);
        }



        public string ProcessError(string errMsg, string errTable, object errObj)
        {
            OracleError oerr;
            return PreProcessError(errMsg, errTable, errObj, out oerr);
        }

        public string PreProcessError(string errMsg, string errTable, object errObj, out OracleError oerr)
        {
            // Parses errMsg into oerr, then takes errObj's key from, in order, INamedDataProvider,
            // a mapped type, or a DataRow's primary key. Any other object returns errMsg
            // unchanged, with oerr null when the error kind is Other. Any exception, including one
            // from a null errObj, returns errMsg with oerr null.
            try
            {
                BagObject boj = errObj as BagObject;
                TypeMapping map = TypeMapping.GetMapping(errObj.GetType());
                DataRow row = null;
                INamedDataProvider named = null;
                object[] opk = null;
                object[] refVals = null;
              
                oerr = new OracleError();
                oerr.ProcessMessage(errMsg, this);
                if ((named = (errObj as INamedDataProvider)) != null)
                {
                    opk = named.GetKey();
                }
                else if (map != null && map.Valid)
                {
                    // An empty errTable falls back to the mapped main table.
                    if (errTable == String.Empty)
                        errTable = map.MainTable;
                    opk = map.GetKey(errObj);
                }
                else if ((row = errObj as DataRow) != null)
                {
                    if (errTable == String.Empty)
                        errTable = row.Table.TableName;
                    DataColumn[] cols = row.Table.PrimaryKey;
                    opk = new object[cols.Length];
                    int i=0;
                    // The lambda advances i, filling opk in primary-key column order.
                    Array.ForEach<DataColumn>(cols,col=>opk[i++]=row[col]);
                }
                else
                {

                    if (oerr.ErrorKind == EErrorKind.Other)
                        oerr = null;
                    return errMsg;
                }
                // For a referencing constraint on errTable itself, the values of the constraint's
                // columns are collected from the object, and missing columns become DBNull.Value.
                // A constraint on another table gets no reference values.
                if (oerr.Constraint != null && oerr.Constraint.References != null)
                {
                    if (oerr.Constraint.Table == errTable)
                    {
                        refVals = new object[oerr.Constraint.FieldCount];
                        if (named != null)
                        {
                            for (int i = 0; i < oerr.Constraint.FieldCount; i++)
                            {
                                refVals[i] = named[oerr.Constraint[i]];
                            }
                        }
                        else if (map != null && map.Valid)
                        {
                            for (int i = 0; i < oerr.Constraint.FieldCount; i++)
                            {
                                string fieldName = oerr.Constraint[i];
                                if (map.HasColumn(fieldName))
                                    refVals[i] = map[fieldName].GetDBValue(errObj);
                                else if (boj != null && boj.Bag.ContainsKey(fieldName))
                                    refVals[i] = boj.Bag[fieldName];
                                else refVals[i] = DBNull.Value;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < oerr.Constraint.FieldCount; i++)
                            {
                                string fieldName = oerr.Constraint[i];

                                refVals[i] = row.Table.Columns.Contains(fieldName) ? 
                                        row[fieldName] : DBNull.Value;
                            }
                        }
                        return ProcessError(oerr, errTable, opk, refVals);
                    }
                    return ProcessError(oerr, errTable, opk, null);
                }
                return ProcessError(oerr, errTable, opk, null);
            }
            catch
            {
                oerr = null;
                return errMsg;
            }
        }




        public string ProcessError(string errMsg, string errTable, object[] errKey)
        {
            // Variant with an explicit key: reference values are never supplied, and any parsing
            // error returns errMsg.
            try
            {
                OracleError err = new OracleError();
                err.ProcessMessage(errMsg, this);

                return ProcessError(err, errTable, errKey, null);
            }
            catch
            {
                return errMsg;
            }
        }

        #region Actualizacion segura

        /// <summary>
        /// Locks the first row matching fldsFilter with SELECT ROWID … FOR UPDATE NOWAIT, then
        /// updates only that row by ROWID. Returns the affected count, or 0 when nothing matched or
        /// on any error, whose message goes to LastErrorMessage. Without a filter, the first row of
        /// the whole table is chosen.
        /// </summary>
        public int SafeUpdate(string table, ParameterCollection fldsModify,
                                ParameterCollection fldsFilter, bool transactional)
        {

            LastErrorMessage = null;
            bool filter = (fldsFilter != null && fldsFilter.Count > 0);

            ReOpen();

            // Inside a caller's transaction no own transaction is used, so the row lock lasts
            // until the caller commits or rolls back.
            if (InTransaction)
                transactional = false;

            try
            {

                if (transactional)
                    BeginTransaction();

                try
                {
                    using (IDbCommand command = GetCommand())
                    {
                        command.CommandText = "SELECT ROWID AS RID FROM " + table + (filter ? " WHERE " + fldsFilter.GetParFilter(true) : "") +
                         " FOR UPDATE NOWAIT";




                        if (filter) fldsFilter.FillParamData((OracleCommand)command);
                        object rowid = command.ExecuteScalar();

                        if (rowid != null && rowid != DBNull.Value)
                        {
                            StringBuilder sb = new StringBuilder();

                            foreach (Parameter par in fldsModify)
                            {
                                if (sb.Length > 0) sb.Append(",");
                                sb.Append(par.FieldName).Append("=:").Append(par.FieldName);
                            }


                            command.CommandText = "UPDATE " + table + " SET " + sb.ToString() +
                            " WHERE ROWID=:RID";


                            // RID is added to the caller's fldsModify, so the collection still
                            // holds it after the call.
                            fldsModify.Add("RID", rowid);

                            // Cleared so that the filter values bound for the SELECT do not remain
                            // on the UPDATE.
                            command.Parameters.Clear();
                            fldsModify.FillParamData((OracleCommand)command, false);
                            int res = command.ExecuteNonQuery();

                            if (transactional)
                                Commit();

                            return res;


                        }
                    }
                }
                finally
                {
                    // After a successful Commit, InTransaction is false and nothing is undone;
                    // when no row matched or an error occurred, the own transaction is rolled
                    // back, which releases the lock.
                    if (transactional && InTransaction) Rollback();
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.Message;
            }
            finally
            {
                // Balances the ReOpen above.
                Close();
            }
            return 0;
        }
        #endregion


        #region Borrado 

        public int DeleteData(string table, ParameterCollection parcol)
        {
            string filter = parcol != null ? parcol.GetParFilter(true) : string.Empty;
            // Emits "DELETE table WHERE filter"; with a null or empty parcol there is no WHERE and
            // every row is deleted.
            string cmdTxt = "DELETE " + table + (filter != String.Empty ? " WHERE " + filter : String.Empty);
            return ExecuteCommand(cmdTxt, parcol);
        }



        #endregion

        #region Metodos para objetos genericos

        /// <summary>
        /// Mapped types are read through BrowseData, so their errors throw through OnError. Other
        /// types get properties matched by column name, resolved once from the first row, skipping
        /// missing properties and NULL values, and their errors are only recorded. Returns null
        /// when no rows were read.
        /// </summary>
        public Array LoadData(IDbCommand cmd, Type typ)
        {
            _lastErrMsg = string.Empty;
            ArrayList arr = new ArrayList();

            TypeMapping map = TypeMapping.GetMapping(typ);
            if (map != null)
            {
                foreach (IDataRecord rea in this.BrowseData(cmd))
                {
                    arr.Add(map.GetObject(rea));
                }
            }
            else
            {
                List<PropertyInfo> lProps = new List<PropertyInfo>();

                ReOpen();
                try
                {
                    using (IDataReader rea = cmd.ExecuteReader())
                    {
                        bool firstTime = true;
                        while (rea.Read())
                        {
                            object obj = Activator.CreateInstance(typ);

                            if (firstTime)
                            {
                                for (int i = 0; i < rea.FieldCount; i++)
                                {
                                    string n = rea.GetName(i);

                                    PropertyInfo prop = typ.GetProperty(n);
                                    lProps.Add(prop);
                                }

                                firstTime = false;
                            }

                            object[] oVals = new object[lProps.Count];
                            rea.GetValues(oVals);

                            for (int i = 0; i < oVals.Length; i++)
                            {
                                if (lProps[i] != null && oVals[i] != DBNull.Value)
                                    lProps[i].SetValue(obj, oVals[i], null);
                            }

                            arr.Add(obj);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _lastErrMsg = ex.Message;
                }
                finally
                {
                    Close();
                }
            }
            // ToArray(typ) builds an array whose element type is typ, so the generic overloads can
            // cast it to T[].
            if (arr.Count > 0)
                return arr.ToArray(typ);
            return null;
        }

        public Array LoadData(string cmdTxt, Type typ)
        {
            using (IDbCommand cmd = GetCommand(cmdTxt))
            {
                return LoadData(cmd, typ);
            }
        }

        public T[] LoadData<T>(string cmdTxt) where T : new()
        {
            Array res = LoadData(cmdTxt, typeof(T));
            if (res != null)
                return (T[])res;
            return null;
        }

        public T[] LoadData<T>(OracleCommand cmd) where T : new()
        {
            Array res = LoadData(cmd, typeof(T));
            if (res != null)
                return (T[])res;
            return null;
        }

        public Array GetData(OracleCommand cmd, Type typ)
        {
            // Sets the public fields named like the columns on every row, skipping NULLs and
            // unmatched names. Errors are recorded, not thrown, and unlike LoadData an empty array
            // is returned when nothing was read.
            _lastErrMsg = string.Empty;
            ArrayList arr = new ArrayList();
            ReOpen();
            try
            {
                using (OracleDataReader rea = cmd.ExecuteReader())
                {
                    while (rea.Read())
                    {
                        object obj = Activator.CreateInstance(typ);

                        for (int i = 0; i < rea.FieldCount; i++)
                        {
                            if (!rea.IsDBNull(i))
                            {
                                string n = rea.GetName(i);

                                FieldInfo fld = typ.GetField(n);
                                if (fld != null)
                                {
                                    fld.SetValue(obj, rea.GetValue(i));
                                }
                            }
                        }

                        arr.Add(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                _lastErrMsg = ex.Message;
            }
            finally
            {
                Close();
            }
            return arr.ToArray(typ);
        }

        public Array GetData(string cmdText, Type typ)
        {
            using (OracleCommand cmd = GetCommand(cmdText))
                return GetData(cmd, typ);
        }

        public Array GetData(string cmdText, Type typ, ParameterCollection parcol)
        {
            using (OracleCommand cmd = GetCommand(cmdText))
            {
                parcol.FillParams(cmd);
                return GetData(cmd, typ);
            }
        }

        public IDictionary GetDataLine(string cmdText)
        {
            // Reads only the first row, into a Hashtable from column name to value (DBNull for
            // NULL). Returns null when there is no row or on error; a duplicated column name makes
            // Add throw, which ends up as the error message. _lastErrMsg is reset to null here,
            // not to an empty string.
            _lastErrMsg = null;
            IDictionary res = null;
            OracleDataReader rea = null;
            ReOpen();
            try
            {
                using (OracleCommand cmd = GetCommand(cmdText))
                using (rea = cmd.ExecuteReader(CommandBehavior.SingleRow))
                {
                    if (rea.Read())
                    {
                        Hashtable tab = new Hashtable();
                        for (int i = 0; i < rea.FieldCount; i++)
                        {
                            tab.Add(rea.GetName(i), rea.GetValue(i));
                        }
                        res = tab;
                    }
                }
            }
            catch (Exception ex)
            {
                _lastErrMsg = ex.Message;
            }
            finally
            {
                if (rea != null && !rea.IsClosed)
                    rea.Close();
                Close();
            }
            return res;
        }

        #endregion

        public IDisposable DoOpen()
        {
            // Creates a SessionHelper for this session with timeout -1; the methods here hold it
            // in a using block around each database call.
            return new SessionHelper(this, -1);
        }

        public IDisposable DoOpen(int timeout)
        {
            return new SessionHelper(this, timeout);
        }

        /// <summary>
        /// Mirrors each letter within its case (a with z, b with y, A with Z), then reverses the
        /// whole string; other characters pass through unchanged. Example: "Ab1" mirrors to "Zy1"
        /// and reverses to "1yZ". Applying it twice restores the input, and null gives null.
        /// </summary>
        public static string AlmeVoDecodePassword(string pwd)
        {
            if (pwd == null)
                return null;
            int len = pwd.Length;
            string tmp = string.Copy(pwd);
            string mirrored = string.Empty;
            for (int i = 0; i < len; i++)
            {
                if (char.IsLower(pwd[i]))
                    mirrored += ((char)('a' + ('z' - tmp[i]))).ToString();
                else if (char.IsUpper(pwd[i]))
                    mirrored += ((char)('A' + ('Z' - tmp[i]))).ToString();
                else
                    mirrored += tmp[i].ToString();
            }
            tmp = string.Empty;
            for (int i = 0; i < len; i++)
            {
                tmp += mirrored[len - i - 1].ToString();
            }
            return tmp;
        }

        public bool ExistsTable(string table)
        {
            // True when USER_TABLES has a row with this exact TABLE_NAME; errors also give false,
            // because GetValue returns null.
            object val = GetValue("1", "USER_TABLES", ParameterCollection.Set("TABLE_NAME", table));
            return val != null;
        }

        public bool ExistsField(string table, string field)
        {
            // True when USER_TAB_COLUMNS has this exact table and column pair; as in ExistsTable,
            // an error reads as false.
            object val = GetValue("1", "USER_TAB_COLUMNS", ParameterCollection.Set("TABLE_NAME", table).Add("COLUMN_NAME", field));
            return val != null;
        }

        public void EnableRefTo(string table, bool enable)
        {
            // Enables or disables every foreign key in the user's schema that references a
            // constraint of table, whose name is embedded with quotes doubled. DBMS_SQL.PARSE runs
            // DDL at once, so no EXECUTE follows; a constraint that fails is skipped after its
            // cursor is closed.
            ExecuteCommand("DECLARE CURSOR CURCONS IS " +
                "    SELECT C1.TABLE_NAME,C1.CONSTRAINT_NAME " +
                "    FROM USER_CONSTRAINTS C1 JOIN USER_CONSTRAINTS C2 ON (C1.R_CONSTRAINT_NAME=C2.CONSTRAINT_NAME) " +
                "    WHERE C2.TABLE_NAME='" + (table ?? string.Empty).Replace("'", "''") + "'; " +
                "  ROWCONS CURCONS%ROWTYPE; " +
                "  CID INTEGER; " +
                "BEGIN " +
                "  FOR ROWCONS IN CURCONS LOOP " +
                "    BEGIN " +
                "      CID := DBMS_SQL.OPEN_CURSOR; " +
                "      DBMS_SQL.PARSE(CID,'ALTER TABLE '||ROWCONS.TABLE_NAME||' MODIFY CONSTRAINT '|| " +
                "                         ROWCONS.CONSTRAINT_NAME||' " + (enable ? "ENABLE" : "DISABLE") + "',DBMS_SQL.NATIVE); " +
                "      DBMS_SQL.CLOSE_CURSOR(CID); " +
                "    EXCEPTION " +
                "      WHEN OTHERS THEN " +
                "        DBMS_SQL.CLOSE_CURSOR(CID); " +
                "    END; " +
                "  END LOOP; " +
                "END; ");
        }

        public void EnableTrigger(string trigger, bool enable)
        {
            // The trigger name is inserted as text into ALTER TRIGGER and run through
            // ExecuteCommand.
            if (enable)
                ExecuteCommand("ALTER TRIGGER " + trigger + " ENABLE");
            else
                ExecuteCommand("ALTER TRIGGER " + trigger + " DISABLE");
        }

        #endregion
    }
	#endregion
}
