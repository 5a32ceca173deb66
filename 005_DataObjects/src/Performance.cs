/*
 * Measures wall-clock time from construction to Dispose and writes it to the application log as
 * whole milliseconds, tagged "Perf-" plus the message, so wrapping code in a using block times it.
 */
using System;

namespace DataObjects
{
    public class Performance : IDisposable
    {
        private string m_msg;
        private DateTime m_mark;

        public Performance(string msg)
        {
            m_msg = msg;
            m_mark = DateTime.Now;
        }
        public static Performance Check(string msg)
        {
            return new Performance(msg);
        }
        #region IDisposable Members

        public void Dispose()
        {
            TimeSpan ts = DateTime.Now.Subtract(m_mark);
            AppLog.CurrentLog.SaveToLog("Perf-" + m_msg + "-", ((long)ts.TotalMilliseconds).ToString());
        }

        #endregion
    }
}
