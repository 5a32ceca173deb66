/*
 * Writes an application log file as a sequence of binary records, each a date and time prefix plus
 * one entry. Consecutive identical entries are written once and then counted, and the count is
 * written the next time a different entry arrives or the log is flushed. Every write goes through
 * DirectSave under a lock on the instance. That write renames the file to a dated backup once it
 * grows past a size limit and starts the new file with a block of system statistics. It also
 * queues one background cleanup that deletes old or excess backups. Alerts are separate files
 * placed in the log's directory.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;

namespace DataObjects {
    /// <summary>
    /// One instance owns one log path. Its public writers lock on the instance, so several threads
    /// can share CurrentLog.
    /// </summary>
    public class AppLog: IEnumerable {
        #region Flags
        /// <summary>
        /// Bit flags held in m_usarFlag: bit 1 adds the date prefix and bit 2 adds the time prefix.
        /// Both are set by default.
        /// </summary>
        const int SetUsarFecha = 0x1;
        const int SetUsarHora = 0x2;
        private void SetFlag(int val) { m_usarFlag |= val; }
        private bool GetFlag(int val) { return (m_usarFlag & val) == val ; }
        #endregion
        /// <summary>
        /// Shared default logs, each created on first access to CurrentLog or DebugLog.
        /// </summary>
        static AppLog m_curLog;
        static AppLog m_debugLog;
        public AppLog(String nam) {
            _path = nam;
        }
        /// <summary>
        /// Takes the path from the entry assembly's location and swaps its extension for DEBUG or
        /// LOG. If that throws, for example because there is no entry assembly, it falls back to
        /// the assembly name and then to a fixed name in the current directory.
        /// </summary>
        public AppLog(bool debug) {
            String fn;
            try { fn = Assembly.GetEntryAssembly().Location; } catch {
                try { fn = Assembly.GetEntryAssembly().GetName().Name; } catch {
                    fn = "NH_global_log";
                }
            }
            if (debug)
                Path = System.IO.Path.ChangeExtension(fn, "DEBUG");
            else
                Path = System.IO.Path.ChangeExtension(fn, "LOG");
        }
        public static AppLog CurrentLog {
            get { return m_curLog ?? (m_curLog = new AppLog(false)); }
        }
        public static AppLog DebugLog {
            get { return m_debugLog ?? (m_debugLog = new AppLog(true)); }
        }

        public String Path {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// Entries whose level is greater than this are dropped. NoLog drops everything.
        /// </summary>
        ELogDetail _detail = ELogDetail.Verbose;
        String _path = String.Empty;
        String _alertPath = String.Empty;
        String mPathNewLog = String.Empty;
        int m_usarFlag = SetUsarFecha | SetUsarHora;

        /// <summary>
        /// m_lastString holds the last entry already written, and m_cntStr counts how many
        /// identical entries have arrived since without being written.
        /// </summary>
        String m_lastString = String.Empty;
        int m_cntStr = 0;
        /// <summary>
        /// Set to 1 while a CleanUp is queued or running, so rotations that happen during that time
        /// don't queue a second one.
        /// </summary>
        int _cleanupRunning = 0;
        /// <summary>
        /// Rotation happens above 2 MiB (2,097,152 bytes). Backups older than 7 days are deleted,
        /// and the remaining backups are trimmed to under 100 MiB in total.
        /// </summary>
        long m_logMaxSize = 2 * 1024 * 1024;
        int m_logKeepDays = 7;
        long m_logFilesMaxSize = 100 * 1024 * 1024;
        /// <summary>
        /// Defaults to the log file's directory, computed on first use and then kept.
        /// </summary>
        public String AlertPath {
            get {
                if (string.IsNullOrEmpty(_alertPath))
                    _alertPath = System.IO.Path.GetDirectoryName(Path);
                return _alertPath;
            }
        }
        public bool UsarFecha { get { return GetFlag(SetUsarFecha); } set { if (value) SetFlag(SetUsarFecha); else m_usarFlag &= ~SetUsarFecha; } }
        public bool UsarHora { get { return GetFlag(SetUsarHora); } set { if (value) SetFlag(SetUsarHora); else m_usarFlag &= ~SetUsarHora; } }

        /// <summary>
        /// The value is per thread and static, so it is shared by every AppLog instance on that
        /// thread. The next SaveToLog on the thread adds it in angle brackets and then empties it.
        /// </summary>
        [ThreadStatic]
        static String m_helpString;
        public String HelpString { get { return m_helpString; } set { m_helpString = value; } }

        public ELogDetail Detail { get { return _detail; } set { _detail = value; } }

        public event EvClearLog OnClearLog;
        /// <summary>
        /// Truncates the file to zero length and raises OnClearLog while still holding the lock.
        /// The held last entry is not reset.
        /// </summary>
        public void ClearLog() {
            lock (this) {
                System.IO.StreamWriter sw = new System.IO.StreamWriter(Path, false);
                sw.Write("");
                sw.Flush(); sw.Close();

                if (OnClearLog != null) OnClearLog();
            }
        }

        public event EvNewLogLine OnNewLogLine;

        /// <summary>
        /// Records the start time when it is created. Dispose logs the elapsed TimeSpan through the
        /// format text at the Verbose level.
        /// </summary>
        private class InternalTimeCheck : IDisposable {
            public readonly AppLog Log;
            public readonly String Origin;
            public readonly String FormatedText;
            private DateTime _init;
            public InternalTimeCheck(AppLog log, string orig, string fmtText) {
                Log = log;
                Origin = orig;
                FormatedText = fmtText;
                _init = DateTime.Now;
            }
            public void Dispose() {
                Log.SaveToLog(Origin, String.Format(FormatedText, DateTime.Now.Subtract(_init)));
            }
        }
        public IDisposable ReportDuration(String orig) {
            return ReportDuration(orig, null);
        }
        /// <summary>
        /// The default format gives minutes, seconds and fractional ticks. An elapsed time of 1 min
        /// 2.5 s is logged as "01 02 5000". Use the result in a using block so the entry is written
        /// when the block ends.
        /// </summary>
        public IDisposable ReportDuration(String orig, String fmtText) {
            return new InternalTimeCheck(this, orig, fmtText ?? "{0:mm\\ ss\\ ffff}");
        }

        public void SaveStatistics(){
            // Writes the system block; the held last entry, already in the file, follows it only
            // with a pending repeat count.
            lock (this) {
                if (m_cntStr > 0) DirectSave(ELogShowInfo.Statistics);
                else try { using (FileStream fs = new FileStream(Path, FileMode.Append, FileAccess.Write, FileShare.Read)) SaveStatistics(fs); } catch { }
            }
        }
        public void SaveToLog(String orig, Exception ex, bool sendAlert) { SaveToLog(ELogDetail.Simple, orig, ex, sendAlert); }
        public void SaveToLog(String orig, Exception ex) { SaveToLog(ELogDetail.Simple, orig, ex, false); }
        public void SaveToLog(ELogDetail detail, String orig, Exception ex) { SaveToLog(detail, orig, ex, false); }
        public void SaveToLog(ELogDetail detail, String orig, Exception ex, bool sendAlert) {
            // NoLog turns logging off. Otherwise an entry is dropped when its level is greater
            // than Detail.
            if (this.Detail == ELogDetail.NoLog || detail > this.Detail) return;
            // A null exception is logged as "No error reported" without passing sendAlert on, so
            // that case never writes an alert file.
            if (ex != null) {
                StringBuilder sb = new StringBuilder();
                ExtractText(sb, ex);
                SaveToLog(detail, orig, sb.ToString(), sendAlert);
            } else SaveToLog(detail, orig, "No error reported");
        }
        /// <summary>
        /// Recurses down the InnerException chain, adding a header, message and stack trace for
        /// each level. For CNewSessionException it also adds the command text and the masked
        /// connection string.
        /// </summary>
        private void ExtractText(StringBuilder sb, Exception ex) {
            if (ex != null) {
                sb.AppendLine("------------------" + ex.GetType().ToString());
                sb.AppendLine(ex.Message);
                if (ex is CNewSessionException) {
                    sb.AppendLine(((CNewSessionException)ex).CommandText)
                      .AppendLine(HidePassword(((CNewSessionException)ex).ConnectionString));
                }
                sb.AppendLine("------------------Stack Trace");
                sb.AppendLine(ex.StackTrace);
                if(ex.InnerException != null) ExtractText(sb, ex.InnerException);
            }
        }
        /// <summary>
        /// Rebuilds the string with any Password or Pwd value replaced by asterisks;
        /// DbConnectionStringBuilder matches those keys case-insensitively. If the string can't be
        /// parsed, a fixed placeholder is returned instead of the original.
        /// </summary>
        private static String HidePassword(String connStr) {
            if (string.IsNullOrEmpty(connStr)) return connStr;
            try {
                var csb = new System.Data.Common.DbConnectionStringBuilder();
                csb.ConnectionString = connStr;
                foreach (var key in new[] { "Password", "Pwd" })
                    if (csb.ContainsKey(key)) csb[key] = "*****";
                return csb.ConnectionString;
            } catch { return "(connection string hidden)"; }
        }

        public void SaveToLog(String orig, String msg, bool sendAlert) { SaveToLog(ELogDetail.Verbose, orig, msg, sendAlert); }
        public void SaveToLog(String orig, String msg) { SaveToLog(ELogDetail.Verbose, orig, msg, false); }
        public void SaveToLog(ELogDetail detail, String orig, String msg) { SaveToLog(detail, orig, msg, false); }
        /// <summary>
        /// Builds the entry as ".*.[orig]&lt;help&gt;msg", leaving out the angle brackets when
        /// there is no help string, and compares it with the previous entry.
        /// </summary>
        public void SaveToLog(ELogDetail detail, String orig, String msg, bool sendAlert) {
            if (this.Detail == ELogDetail.NoLog || detail > this.Detail) return;
            String alert = null;
            lock (this) {
                if (m_helpString == null) m_helpString = String.Empty;
                StringBuilder sb = new StringBuilder();
                sb.Append(".*.");
                sb.Append("["); sb.Append(orig); sb.Append("]");
                if (m_helpString != String.Empty) {
                    sb.Append("<"); sb.Append(m_helpString); sb.Append(">");
                    m_helpString = String.Empty;
                }
                sb.Append(msg);
                alert = sb.ToString();
                // A repeat only increments the count and never raises an alert. For example,
                // logging "x", "x", "x", "y" writes x, then "2 time(s)" followed by x, then y.
                if (alert == m_lastString) {
                    m_cntStr++;
                    sendAlert = false;
                } else {
                    if (m_cntStr > 0) DirectSave(ELogShowInfo.Normal);
                    m_lastString = alert;
                    DirectSave(ELogShowInfo.Normal);
                }
            }

            // The alert is written after the lock is released, and its text has no date or time
            // prefix.
            if (sendAlert && !String.IsNullOrEmpty(alert)) Alert(alert);
        }
        /// <summary>
        /// Each alert goes to its own file named "A", then the current ticks as 16 hex digits, then
        /// ".alert". Failures are ignored.
        /// </summary>
        public void Alert(String text) {
            try {
                var name = System.IO.Path.Combine(AlertPath, "A" + DateTime.Now.Ticks.ToString("X16") + ".alert");
                File.WriteAllText(name, text);
            } catch { }
        }
        public void StackTrace(String text) {
            SaveToLog("TRACE - " + text, Environment.StackTrace);
        }
        public void BackupLog() {
            lock (this) {
                try {
                    System.IO.FileStream fs = DoBackup();
                    fs.Flush(); fs.Close();
                } catch { }
            }
        }
        /// <summary>
        /// Renames the log to the base name plus ".BAKLOG", the date as yyyyMMdd, the ticks since
        /// midnight and the original extension. At 14:30 "app.LOG" becomes
        /// "app.BAKLOG&lt;yyyyMMdd&gt;522000000000.LOG". It then opens a fresh file at the same
        /// path and writes statistics to it first. The caller must close the returned stream.
        /// </summary>
        private System.IO.FileStream DoBackup() {
            System.IO.FileStream fs;
            DateTime dt = DateTime.Now;
            System.IO.File.Move(Path, System.IO.Path.ChangeExtension(Path, null) + ".BAKLOG" + dt.ToString("yyyyMMdd") + (dt.Ticks - dt.Date.Ticks).ToString() + System.IO.Path.GetExtension(Path));
            fs = new System.IO.FileStream(Path, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read);
            SaveStatistics(fs);
            return fs;
        }
        private void SaveStatistics(System.IO.FileStream fs) {
            try {
                int a, b;
                ThreadPool.GetMaxThreads(out a, out b);
                WriteToStream(string.Format(
                    "{0}\nOS : {1}\nMachine name : {2}\nUser domain name : {3}\nUser name : {4}\n" +
                    ".NET Framework version : {5}\nProcessors : {6}\nCurrent directory : {7}\n" +
                    "Max threads in pool : {8}\nMax IO Threads in pool : {9}",
                    Assembly.GetEntryAssembly().FullName,
                    Environment.OSVersion, Environment.MachineName,
                    Environment.UserDomainName, Environment.UserName,
                    Environment.Version, Environment.ProcessorCount, Environment.CurrentDirectory,
                    a, b
                ), fs);
            } catch { }
        }
        /// <summary>
        /// Record format: BinaryWriter writes a 7-bit encoded length followed by the UTF-8 bytes,
        /// then the byte count of that part as an 8-byte long. For "abc" that is 4 bytes followed
        /// by the long 4, 12 bytes in all.
        /// </summary>
        private void WriteToStream(string str, System.IO.Stream s){
            long lng = s.Position;
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(s);
            bw.Write(str);
            long lng_2 = s.Position - lng;
            bw.Write(lng_2);
        }

        /// <summary>
        /// Writes m_lastString, preceded by its pending repeat count, and resets the count. Callers
        /// hold the lock. The record is built in memory first so it is appended in one write.
        /// </summary>
        private void DirectSave(ELogShowInfo showInfo) {
            DateTime dt = DateTime.Now;
            String hora = String.Empty;
            String data = String.Empty;

            String txt = String.Empty;
            if (UsarHora) hora = String.Format("[{0}]", dt.ToString("T"));
            if (UsarFecha) data = String.Format("[{0}]", dt.ToString("d"));
            if (m_cntStr > 0) {
                txt = String.Format("{0} time(s)\n\r", m_cntStr);
                m_cntStr = 0;
            }

            String msg = data + hora + txt + m_lastString;
            MemoryStream ms = new MemoryStream();
            WriteToStream(msg, ms);

            try {
                FileStream fs = new FileStream(Path, FileMode.Append, FileAccess.Write, FileShare.Read);
                // The size check uses the file length before this record is added, so a file can
                // end somewhat over the limit. If the backup fails, the method returns without
                // writing and without raising OnNewLogLine.
                if (fs.Length > m_logMaxSize) {
                    fs.Close();
                    try {
                        fs = DoBackup();
                        // Only the caller that changes the guard from 0 to 1 queues the cleanup.
                        // CleanUp sets it back to 0 in its finally block.
                        if (Interlocked.CompareExchange(ref _cleanupRunning, 1, 0) == 0)
                            ThreadPool.QueueUserWorkItem(CleanUp);
                    } catch { return; }
                }
                try {
                    // A new or empty file always begins with the statistics block. Statistics mode
                    // also writes it in front of this record.
                    if (fs.Length == 0 || showInfo == ELogShowInfo.Statistics) SaveStatistics(fs);
                    ms.WriteTo(fs);
                    fs.Flush();
                } catch { }
                fs.Close();
            } catch { }

            // Raised with the formatted text even when a write error was swallowed above.
            if (OnNewLogLine != null) OnNewLogLine(msg);
        }

        /// <summary>
        /// Runs on a pool thread and scans every *.BAKLOG* file in the log's directory. A file
        /// whose name lacks a valid date after ".BAKLOG" throws, which ends the whole pass.
        /// </summary>
        private void CleanUp(object st) {
            try {
                String path = System.IO.Path.GetDirectoryName(Path);
                if (path == null) path = string.Empty;

                string[] fs = System.IO.Directory.GetFiles(path, "*.BAKLOG*");
                DateTime dt = DateTime.Now;
                SortedList<String, FileInfo> fl = new SortedList<string, FileInfo>();
                Int64 totSize = 0;
                foreach (string fil in fs) {
                    FileInfo finfo = new FileInfo(fil);
                    int pos = fil.IndexOf(".BAKLOG");
                    pos += 7;
                    String ss = fil.Substring(pos, 8);
                    // Reads the 8 characters right after ".BAKLOG", which DoBackup fills with
                    // yyyyMMdd.
                    DateTime dt2 = DateTime.ParseExact(ss, "yyyyMMdd", null);
                    TimeSpan ts = dt.Date.Subtract(dt2);
                    int diaFecha = (int)ts.TotalDays;
                    // Age is counted in whole calendar days, so with the default of 7 a backup 8
                    // days old is deleted and one 7 days old is kept.
                    if (diaFecha > m_logKeepDays) finfo.Delete();
                    else {
                        totSize += finfo.Length;
                        fl.Add(fil, finfo);
                    }
                }
                // Deletes from the start of the sorted name list, oldest first, until the total is below the limit.
                if (totSize >= m_logFilesMaxSize) {
                    for (int i = 0; i < fl.Count; i++) {
                        FileInfo finfo = fl.Values[i];
                        totSize -= finfo.Length;
                        finfo.Delete();
                        if (totSize < m_logFilesMaxSize) break;
                    }
                }
            } catch { } finally {
                Interlocked.Exchange(ref _cleanupRunning, 0);
            }
        }
        public long LogFilesMaxSize { get { return m_logFilesMaxSize; } set { m_logFilesMaxSize = value; } }

        /// <summary>
        /// Stays at -1 until changed elsewhere in the assembly, and ResetPos sets it back to -1.
        /// </summary>
        internal long m_curPos = -1;
        public long CurPos {
            get { return m_curPos; }
        }
        public void ResetPos() {
            m_curPos = -1;
        }
        public System.Collections.IEnumerator GetEnumerator() {
            LogEnumerator le = new LogEnumerator(this);
            return le;
        }
        /// <summary>
        /// Writes the held entry with any pending count, then empties m_lastString so that the next
        /// entry, even an identical one, is written rather than counted.
        /// </summary>
        public void Flush() {
            lock (this) {
                if (!string.IsNullOrEmpty(m_lastString)) DirectSave(ELogShowInfo.Normal);
                m_lastString = string.Empty;
            }
        }

    }
}
