/*
 * Wraps the Oracle DBMS_ALERT package for one alert name on a CNewSession. The constructor builds
 * a reusable WAITONE stored-procedure command and then registers the session for the alert.
 * Callers may set TimeOut, call DoWait and then read Message, and the same command and parameters
 * serve every wait until Dispose.
 */
using System;
using System.Data.OracleClient;
using System.Data;

namespace DataObjects
{
    public class CNewAlert : IDisposable
    {
      
        private CNewSession m_sess = null;
        private string m_alert = string.Empty;
        private OracleCommand m_cmdWait;      

        public CNewAlert(CNewSession sess, string alert)
        {
            m_sess = sess;
            m_alert = alert;
            // CreateWait must run first, because TimeOut, Message and DoWait all dereference
            // m_cmdWait.
            CreateWait();
            Register();
        }
        public void Register()
        {
            // A null name becomes empty, and single quotes are doubled so the name stays one SQL
            // string literal.
            m_sess.ExecuteProc("dbms_alert.REGISTER('" + (m_alert ?? string.Empty).Replace("'", "''") + "')");
        }

        public void CreateWait() 
        {
            m_cmdWait = m_sess.GetCommand();
            m_cmdWait.CommandType = CommandType.StoredProcedure;
            m_cmdWait.CommandText = "dbms_alert.WAITONE";
            m_cmdWait.Parameters.AddWithValue("NAME", m_alert);
            m_cmdWait.Parameters.Add("MESSAGE", OracleType.VarChar, 200).Direction = ParameterDirection.Output;
            m_cmdWait.Parameters.Add("STATUS", OracleType.Int32).Direction = ParameterDirection.Output;
            // Until TimeOut is set, each wait lasts at most 30 seconds.
            m_cmdWait.Parameters.AddWithValue("TIMEOUT", Convert.ToInt32(30));  
        }
        public int TimeOut
        { 
           set { m_cmdWait.Parameters["TIMEOUT"].Value = value; } 
        }
        public string Message 
        { 
            get { return m_cmdWait.Parameters["MESSAGE"].Value as string; } 
        }
        public int DoWait() 
        {
            m_cmdWait.ExecuteNonQuery();
            object val = m_cmdWait.Parameters["STATUS"].Value;
            // Returns WAITONE's STATUS output; in DBMS_ALERT, 0 means the alert arrived and 1
            // means the timeout expired.
            return (int)val;
        }

        public void Dispose() 
        {
           m_cmdWait.Dispose();
        }
    }
}
