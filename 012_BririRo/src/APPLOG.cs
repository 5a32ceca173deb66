/*
 * Writes log messages to a binary file as records, filtering them by detail level and folding
 * consecutive identical messages into one line with a repeat count. SaveToLog builds each line
 * under a lock on the instance and hands it to DirectSave. DirectSave adds date, time and count
 * prefixes and appends the record. Once the file has grown past its limit, DirectSave renames it
 * to a dated archive and starts a new file with a machine and runtime header. A thread-pool
 * CleanUp pass then deletes old or excess archives. ReportDuration logs elapsed time on dispose,
 * and Flush writes the held line.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

namespace BririRo
{
    /// <summary>
    /// Summary description for AppLog.
    /// </summary>
    public class AppLog : IEnumerable
    {
        public AppLog(String nam)
        {
            m_path = nam;
        }

        /// <summary>
        /// Falls back from the entry assembly's location to its simple name, and then to a fixed
        /// name, whenever a lookup throws; the extension becomes DEBUG or LOG.
        /// </summary>
        public AppLog(bool debug)
        {
            string nam;
            try
            {
                nam = Assembly.GetEntryAssembly().Location;
            }
            catch
            {
                try
                {
                    nam = Assembly.GetEntryAssembly().GetName().Name;
                }
                catch
                {
                    nam = "NH_global_log";
                }
            }
            if (debug)
                m_path = System.IO.Path.ChangeExtension(nam, "DEBUG");
            else
                m_path = System.IO.Path.ChangeExtension(nam, "LOG");
        }

        private static AppLog m_curLog;
        /// <summary>
        /// AppLog heredado del proceso
        /// </summary>
        public static AppLog CurrentLog
        {
            get
            {
                // Created on first access and kept for the process; DebugLog does the same with
                // the DEBUG file.
                return m_curLog ?? (m_curLog = new AppLog(false));
            }
        }

        static AppLog m_debugLog;
        /// <summary>
        /// Log propio para cuando estamos en debug
        /// </summary>
        public static AppLog DebugLog
        {
            get
            {
                return m_debugLog ?? (m_debugLog = new AppLog(true));
            }
        }

        /// <summary>
        /// SaveToLog drops messages whose level compares greater than this, and drops everything
        /// when this is None.
        /// </summary>
        private ELogDetail _detail = ELogDetail.Verbose;
        public ELogDetail Detail
        {
            get
            {
                return _detail;
            }
            set
            {
                _detail = value;
            }
        }

        private String m_path = String.Empty;
        public String Path
        {
            set
            {
                m_path = value;
            }
            get
            {
                return m_path;
            }
        }

        /// <summary>
        /// Bit 1 enables the date prefix and bit 2 the time prefix, so the start value 3 enables
        /// both.
        /// </summary>
        private int m_usarFlag = 3;
        private void SetFlag(int val)
        {
            m_usarFlag |= val;
        }
        private void ClearFlag(int val)
        {
            m_usarFlag &= ~val;
        }
        private bool GetFlag(int val)
        {
            return (m_usarFlag & val) == val;
        }
        private const int SetUsarFecha = 1;
        public bool UsarFecha
        {
            get
            {
                return GetFlag(SetUsarFecha);
            }
            set
            {
                if (value)
                    SetFlag(SetUsarFecha);
                else
                    ClearFlag(SetUsarFecha);
            }
        }
        private const int SetUsarHora = 2;
        public bool UsarHora
        {
            get
            {
                return GetFlag(SetUsarHora);
            }
            set
            {
                if (value)
                    SetFlag(SetUsarHora);
                else
                    ClearFlag(SetUsarHora);
            }
        }

        /// <summary>
        /// Static and per thread, so it is shared by every AppLog on the calling thread; SaveToLog
        /// adds it to that thread's next message and then empties it.
        /// </summary>
        [ThreadStatic]
        private static string m_helpString;

        public string HelpString
        {
            set
            {
                m_helpString = value;
                return;
            }
            get
            {
                return m_helpString;
            }
        }
        //Dejamos el ultimo string
        private String m_lastString = String.Empty;
        /// <summary>
        /// Number of times m_lastString has arrived again since it was last written.
        /// </summary>
        private int m_cntStr = 0;

        public event EvClearLog OnClearLog;

        /// <summary>
        /// Truncates the file under the write lock; the held last line and its repeat count are
        /// kept as they were.
        /// </summary>
        public void ClearLog()
        {
            lock (this)
            {
                StreamWriter _w = new StreamWriter(m_path, false);
                _w.Write("");
                _w.Flush();
                _w.Close();
                if (OnClearLog != null)
                    OnClearLog();
            }
        }

        /// <summary>
        /// Records the start time. Disposing it, as at the end of a using block, logs the elapsed
        /// TimeSpan at Verbose level as argument {0} of the format text.
        /// </summary>
        class InternalTimeCheck : IDisposable
        {
            public readonly AppLog Log;
            public readonly string Origin;
            public readonly string FormatedText;

            DateTime _init;
            public InternalTimeCheck(AppLog log, string orig, string fmtText)
            {
                Log = log;
                Origin = orig;
                FormatedText = fmtText;
                _init = DateTime.Now;
            }
            public void Dispose()
            {                
                Log.SaveToLog(Origin, string.Format(FormatedText,DateTime.Now.Subtract(_init)));
            }
        }

        public IDisposable ReportDuration(String orig)
        {
            return ReportDuration(orig, null);
        }
        public IDisposable ReportDuration(String orig,string fmtText)
        {
            // The default prints minutes, seconds and ten-thousandths, so 1.5 seconds gives 00 01
            // 5000.
            return new InternalTimeCheck(this, orig,fmtText ?? "{0:mm\\ ss\\ ffff}");
        }

        public void SaveToLog(String orig, Exception ex)
        {
            SaveToLog(ELogDetail.Simple, orig, ex);
        }

        /// <summary>
        /// A null exception logs a fixed note; otherwise the line holds the message, any inner
        /// message and the stack trace.
        /// </summary>
        public void SaveToLog(ELogDetail detail, String orig, Exception ex)
        {
            if (Detail == ELogDetail.None || detail > Detail)
                return;

            if (ex != null)
                if (ex.InnerException != null)
                    SaveToLog(detail, orig, ex.Message + " | " + ex.InnerException.Message +
                                              "\n" + ex.StackTrace);
                else
                    SaveToLog(detail, orig, ex.Message + "\n" + ex.StackTrace);
            else
                SaveToLog(detail, orig, "No error reported");
        }

        public void SaveToLog(String orig, String msg)
        {
            SaveToLog(ELogDetail.Verbose, orig, msg);
        }

        public void SaveToLog(ELogDetail detail, String orig, String msg)
        {
            if (Detail == ELogDetail.None || detail > Detail)
                return;

            lock (this)
            {
                if (m_helpString == null)
                    m_helpString = string.Empty;
                // The line is .*. then the origin in square brackets, any help text in angle
                // brackets, and the message.
                StringBuilder str = new StringBuilder();

                str.Append(".*.");
                str.Append("[");
                str.Append(orig);
                str.Append("]");

                if (m_helpString != string.Empty)
                {
                    str.Append("<");
                    str.Append(m_helpString);
                    str.Append(">");
                    m_helpString = String.Empty;
                }
                str.Append(msg);

                String dat = str.ToString();
                // A line equal to the last is only counted. For A, A, A, B: the first A is written
                // and the count reaches 2. B then writes A again prefixed 2 time(s), then writes
                // B.
                if (dat == m_lastString)
                {
                    ++m_cntStr;
                    return;
                }
                //estaba repetido
                if (m_cntStr > 0)
                    DirectSave();
                //Nuevo string
                m_lastString = dat;
                DirectSave(); 
            }
        }

        /// <summary>
        /// Limpia y vacia el log en curso salvandolo con:
        /// time2day ReportName.REPORT.(millis).LOG
        /// </summary>
        public void BackupLog()
        {
            // Any failure, such as there being no file to rename, is ignored.
            lock (this)
            {
                try
                {
                    using (FileStream ff = DoBackup())
                    {
                        ff.Flush();
                        ff.Close();
                    }
                }
                catch
                {
                }
            }
        }

        private FileStream DoBackup()
        {
            DateTime dt = DateTime.Now;
            // The archive name is the path with ".BAKLOG", eight digits for the day, the ticks
            // since midnight and ".LOG" in place of the extension. CleanUp reads exactly the eight
            // characters after ".BAKLOG" as the day, so both must keep this layout.
            File.Move(m_path, System.IO.Path.ChangeExtension(m_path,
                "BAKLOG" + dt.ToString("yyyyMMdd") +
                (dt.Ticks - dt.Date.Ticks) + ".LOG"));

            // The caller must close the returned stream; the header is written first so the new
            // file starts with it.
            FileStream _f = new FileStream(m_path, FileMode.Append,
                FileAccess.Write, FileShare.Read);
            SaveStatistics(_f);
            return _f;
        }

        private void SaveStatistics(FileStream fs)
        {
            try
            {
                int minth, maxth;
                // Gets the pool's maximum worker and completion-port threads; if any value fails,
                // the whole header is skipped.
                ThreadPool.GetMaxThreads(out minth, out maxth);
                WriteToStream(string.Format("{0}\nOS : {1}\nMachine name : {2}\nUser domain name : {3}\nUser name : {4}\n.NET Framework version : {5}\nProcessors : {6}\nCurrent directory : {7}\nMax threads in pool : {8}\nMax IO Threads in pool : {9}", 
    Assembly.GetEntryAssembly().FullName,
Environment.OSVersion,
Environment.MachineName,
Environment.UserDomainName,
Environment.UserName,
Environment.Version,
Environment.ProcessorCount,
Environment.CurrentDirectory,minth,maxth),fs);
            }
            catch
            {
            }
        }

        private void WriteToStream(string str, Stream s)
        {
            // A record is the BinaryWriter string, a 7-bit length then UTF-8 bytes, followed by an
            // 8-byte count of those bytes. For abc that is 4 bytes, then the value 4, 12 bytes in
            // all. The writer is not disposed, so the stream stays open.
            long szInit = s.Position;
            BinaryWriter bw = new BinaryWriter(s);
            bw.Write(str);
            long szDif = s.Position - szInit;
            bw.Write(szDif);
        }        

        /// <summary>
        /// The size is checked before writing, so a file can exceed 2,097,152 bytes by one record
        /// before it is rotated.
        /// </summary>
        private long m_logMaxSize = 2 * 1024 * 1024;
        int m_logKeepDays = 7; // 1 week

        /// <summary>
        /// CleanUp trims archives once their total reaches this many bytes.
        /// </summary>
        long m_logFilesMaxSize = 100 * 1024 * 1024;
        public long LogFilesMaxSize
        {
            set
            {
                m_logFilesMaxSize = value;
            }
            get
            {
                return m_logFilesMaxSize;
            }
        }

        private  void DirectSave()
        {
            DateTime cur = DateTime.Now;
            String hr = String.Empty;
            String fe = String.Empty;
            String cn = String.Empty;

            if (UsarHora) hr = String.Format("[{0}]", cur.ToString("T"));
            if (UsarFecha) fe = String.Format("[{0}]", cur.ToString("d"));
            // The count goes ahead of the repeated line and is then reset.
            if (m_cntStr > 0)
            {
                cn = String.Format("{0} time(s)\n\r", m_cntStr);
                m_cntStr = 0;
            }
            String dat = (fe + hr + cn + m_lastString);


            // Built in memory first so the record is appended to the file in one write.
            MemoryStream bigStr = new MemoryStream();
            WriteToStream(dat, bigStr);            

            try
            {
                FileStream fs = new FileStream(m_path, FileMode.Append,
                    FileAccess.Write,
                    FileShare.Read);

                // Rotation: the oversized file is closed, archived by DoBackup and replaced by a
                // fresh stream that already holds the header.
                if (fs.Length > m_logMaxSize)
                {
                    fs.Close();
                    //Procedemos :(
                    try
                    {
                        fs = DoBackup();
                        // Only the caller that moves the flag from 0 to 1 queues CleanUp, so at
                        // most one pass runs at a time.
                        if (Interlocked.CompareExchange(ref _cleanupRunning, 1, 0) == 0)
                            ThreadPool.QueueUserWorkItem(CleanUp);
                    }
                    catch
                    {                        
                        // If rotation fails, the line is lost and OnNewLogLine is not raised.
                        return;
                    }
                }
                try
                {
                    if (fs.Length == 0)
                        SaveStatistics(fs);

                    bigStr.WriteTo(fs);
                    fs.Flush();
                }
                catch
                {
                }
                fs.Close();
            }
            catch
            {
                //no pasa nada
            }

            // Raised with the prefixed text even when the file write failed.
            if (OnNewLogLine != null)
                OnNewLogLine(dat);
        }


        int _cleanupRunning = 0;
        private void CleanUp(object st)
        {
            try
            {
                string dir = System.IO.Path.GetDirectoryName(m_path);
                if (dir == null) dir = String.Empty;

                // Matches every archive in the directory, including archives of other logs kept
                // there.
                string[] files = Directory.GetFiles(dir, "*.BAKLOG*");

                DateTime now = DateTime.Now;

                SortedList<string, FileInfo> retainedFile = new SortedList<string, FileInfo>();

                long totSize = 0;

                foreach (string it in files)
                {
                    FileInfo fi = new FileInfo(it);

                    int p = it.IndexOf(".BAKLOG");
                    p += 7;
                    // The eight characters after .BAKLOG are the day. A name that does not parse
                    // throws, and because the catch is outside the loop, that ends the whole pass.
                    string del = it.Substring(p, 8);
                    DateTime bkup = DateTime.ParseExact(del, "yyyyMMdd", null);
                    TimeSpan span = now.Date.Subtract(bkup);

                    int days = (int)(span.TotalDays);
                    // Days are counted between calendar dates, so a seven-day-old archive is kept
                    // and an eight-day-old one is deleted.
                    if (days > m_logKeepDays)
                    {
                        //This file is way to old
                        fi.Delete();
                        continue;
                    }

                    totSize += fi.Length;
                    retainedFile.Add(it, fi);
                }

                //Keep only up to m_logFilesMaxSize
                if (totSize >= m_logFilesMaxSize)
                {
                    // The list is ordered by path, so deletion starts from the name that sorts
                    // first and stops as soon as the total falls under the limit.
                    for (int ix = 0; ix < retainedFile.Count; ++ix)
                    {
                        // The day is fixed-width but the ticks are not padded. So within one day,
                        // 36000000000 (one hour past midnight) sorts before 900000000 (90
                        // seconds).
                        FileInfo fi = retainedFile[retainedFile.Keys[ix]];
                        totSize -= fi.Length;
                        fi.Delete();

                        if (totSize < m_logFilesMaxSize)
                        {
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even after an error, so a later rotation can queue the next pass.
                Interlocked.Exchange(ref _cleanupRunning, 0);
            }
        }

        /// <summary>
        /// Starts at -1, and ResetPos restores that value.
        /// </summary>
        internal long m_curPos = -1;

        public long CurPos
        {
            get
            {
                return m_curPos;
            }
        }

        public void ResetPos()
        {
            m_curPos = -1;
        }

        public IEnumerator GetEnumerator()
        {
            LogEnumerator _le = new LogEnumerator(this);
            return _le;
        }

        public event EvNewLogLine OnNewLogLine;
        //Llamar antes de cerrar la SP!
        public void Flush()
        {
            lock (this)
            {
                // Writes the held line again, with any repeat count, then empties it so the next
                // line is not taken as a repeat.
                if (!String.IsNullOrEmpty(m_lastString))
                    DirectSave();

                m_lastString = String.Empty;
            }
        }
    }
}
