/*
 * Wraps Oracle DBMS_PIPE calls through a CNewSession. CreatePipe builds a PL/SQL call from Name,
 * MaxSize and Private. SendToPipe packs each value as text and then sends, and ReadFromPipe
 * receives one message and unpacks one item per requested DbType. Sending and reading each reopen
 * the session first and close it in finally, so the pack/send and receive/unpack steps share one
 * open connection.
 */
using System;
using System.Data.OracleClient;
using System.Data;

namespace DataObjects
{
    public class CNewPipe : IDisposable
    {
        private CNewSession m_sess = null;
        private string m_pipeName = string.Empty;
        private bool m_priv = false;
        /// <summary>
        /// Pipe size, in bytes, passed to CREATE_PIPE.
        /// </summary>
        private int m_maxSize = 8192;

        public CNewPipe(CNewSession sess)
        {
            m_sess = sess;
        }
        
        public string Name
        {
            get {
                return m_pipeName;
            }
            set
            {
                // Name and Private are written under the instance lock, but reads are not locked;
                // set Private after Name.
                lock (this)
                {
                    m_pipeName = value;
                    m_priv = false;
                }
            }
        }
        
        public bool Private
        {
            get {
                return m_priv;
            }
            set
            {
                lock (this)
                {
                    // The Name setter resets this to public.
                    m_priv = value;
                }
            }
        }

        public int MaxSize
        {
            get
            {
                return m_maxSize;
            }
            set
            {
                m_maxSize = value;
            }
        }

        public int CreatePipe() 
        {
            // For example, Name a'b with defaults yields dbms_pipe.CREATE_PIPE('a''b',8192,FALSE);
            // a null name becomes ''.
            return m_sess.ExecuteProc("dbms_pipe.CREATE_PIPE('" + (m_pipeName ?? string.Empty).Replace("'", "''") + "'," + m_maxSize.ToString() + "," + m_priv.ToString().ToUpper() + ")");
        }
        public int SendToPipe(string pipeName, params object[] vals)
        {
            // The packed message lives in the database session, so packing and sending must use
            // the same open connection.
            m_sess.ReOpen();
            try
            {
                using (OracleCommand cmd = m_sess.GetCommand("DBMS_PIPE.PACK_MESSAGE"))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("ITEM", OracleType.VarChar);
                    
                    foreach(object o in vals) 
                    { 
                        // Every value is sent as its ToString text, so a null element throws
                        // NullReferenceException.
                        cmd.Parameters[0].Value = o.ToString();
                        cmd.ExecuteNonQuery();
                    }

                    cmd.CommandType = CommandType.Text;
                    // SEND_MESSAGE is a function, so it is called through a query; the NUMBER
                    // comes back as decimal, and 0 means sent.
                    cmd.CommandText = "SELECT SYS.DBMS_PIPE.SEND_MESSAGE(:PIPENAME) FROM DUAL";
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("PIPENAME",pipeName);

                    decimal val = (decimal)cmd.ExecuteScalar();                                        
                    return Convert.ToInt32(val);                    
                }
            }
            finally
            {
                m_sess.Close();                
            }
        }
        public object[] ReadFromPipe(string pipeName, params DbType[] types)
        {
            // A timeout of 0 returns at once when no message is waiting.
            return ReadFromPipe(pipeName, 0, types);
        }
        public object[] ReadFromPipe(string pipeName, int timeout, params DbType[] types) 
        {
            m_sess.ReOpen();
            try
            {
                using (OracleCommand cmd = m_sess.GetCommand("DBMS_PIPE.RECEIVE_MESSAGE"))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("return", OracleType.Int32);
                    // The return-value parameter sits at index 0, so Parameters[0] receives
                    // RECEIVE_MESSAGE's status.
                    cmd.Parameters[0].Direction = ParameterDirection.ReturnValue;
                    cmd.Parameters[0].OracleType = OracleType.Int32;

                    cmd.Parameters.AddWithValue("PIPENAME",pipeName);
                    cmd.Parameters.AddWithValue("TIMEOUT",timeout);

                    cmd.ExecuteNonQuery();
                    int res = (int)cmd.Parameters[0].Value;
                    // Any status other than 0, such as a timeout, yields null.
                    if (res == 0)
                    {
                        cmd.Parameters.Clear();
                        cmd.CommandText = "DBMS_PIPE.UNPACK_MESSAGE";
                        cmd.Parameters.Add("ITEM", OracleType.VarChar);
                        cmd.Parameters[0].Direction = ParameterDirection.Output;

                        object[] ret = new object[types.Length];

                        for (int i = 0; i < types.Length; i++)
                        {
                            cmd.Parameters[0].DbType = types[i];
                            // String items get a 200-character output buffer; every other type
                            // uses size 0.
                            if (types[i] == DbType.AnsiString)
                                cmd.Parameters[0].Size = (int)200;
                            else
                                cmd.Parameters[0].Size = 0;

                            cmd.ExecuteNonQuery();
                            // The result holds one value per requested type, in the order they
                            // were unpacked.
                            ret[i] = cmd.Parameters[0].Value;
                        }
                        return ret;
                    }
                    else return null;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and turned into null, the same result as no message;
                // SendToPipe has no such catch, so its errors propagate.
                AppLog.CurrentLog.SaveToLog("CNewPipe.ReadFromPipe", e);
                return null;
            }
            finally
            {
                m_sess.Close();
            }
        }

        public void Dispose() { }
    }
}
