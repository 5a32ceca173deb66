/*
 * Watches folders for new fixed-width text files and loads each line into database tables. An XML
 * ImportRecord description supplies both the field layout, through XmlSchema.GetFields, and the
 * column mapping, through XmlSchema.GetDataAccess, and FileImporter ties the two to a
 * FileSystemWatcher. For each created file it reads all lines inside one transaction, cuts each
 * line into fields, parses and saves them, writes bad lines to a side file and finally deletes the
 * source. Every import of one importer shares its session and DataAccess object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Xml;
using DataObjects.DataIO;
using DataObjects;


namespace DataObjects.DataIO
{
    public class FileImporter
    {
        FileSystemWatcher m_watcher;
        CNewSession m_session;
        DataAccess m_daac;
        FixedSizeField[] m_fields;
        /// <summary>
        /// Used as the number of read attempts, one second apart, so a file that is still being
        /// written gets about five minutes.
        /// </summary>
        const int c_RetrySeconds = 300;
        /// <summary>
        /// Each desc entry is split on commas into the XML description path, the folder to watch
        /// and the filter, as in "rec.xml,in,*.txt". A failing entry, such as one with fewer than
        /// three parts, an unreadable file or bad XML, is logged and skipped, so the result can be
        /// shorter than desc or empty.
        /// </summary>
        public static FileImporter[] LoadImporters(CNewSession sess, string[] desc)
        {
            List<FileImporter> lstf = new List<FileImporter>();
            foreach (string key in desc)
            {
                string[] vals = key.Split(',');
                try
                {
                    string xml = File.ReadAllText(vals[0]);
                    FileImporter fi = new FileImporter(sess, xml, vals[1], vals[2]);
                    lstf.Add(fi);
                }
                catch 
                {
                    AppLog.CurrentLog.SaveToLog("FileImporter.LoadImporters", "Can not load importer with:\n" + key);
                }
            }
            return lstf.ToArray();

        }
        public CNewSession Session { get { return m_session; } set { m_session = value; } }
        /// <summary>
        /// Both schema readers walk the same ImportRecord children in document order, which is how
        /// slot i of m_daac.Values lines up with m_fields[i]. Because BeginInit defers
        /// EnableRaisingEvents until EndInit, watching starts only after the Created handler is
        /// attached.
        /// </summary>
        public FileImporter(CNewSession sess, string xml, string path, string filter)
        {
            m_session = sess;
            m_daac = XmlSchema.GetDataAccess(xml, sess);
            m_fields = XmlSchema.GetFields(xml);

            m_watcher = new FileSystemWatcher(path, filter);
            m_watcher.BeginInit();
            m_watcher.EnableRaisingEvents = true;
            m_watcher.Created += new FileSystemEventHandler(m_watcher_Created);
            m_watcher.EndInit();
        }

     
        void m_watcher_Created(object sender, FileSystemEventArgs e)
        {
            int inserted = 0;
            int errors = 0;
            using (m_session.DoOpen())
            {
                m_session.BeginTransaction();
                try
                {
                    string[] lines = null;
                    int retriesLeft = c_RetrySeconds;
                    Exception exc = null;
                    // An IOException usually means another process still holds the file, so the
                    // loop waits a second and tries again. Because of the post-decrement, the
                    // attempt that leaves retriesLeft at 0 is the last one, and its exception is
                    // kept for the log. Other exception types are not caught here and go to the
                    // outer rollback.
                    while (retriesLeft-- > 0)
                    {
                        try
                        {
                            lines = File.ReadAllLines(e.FullPath, Encoding.Default);
                            break;
                        }
                        catch (IOException exe)
                        {
                            if (retriesLeft == 0)
                            {
                                exc = exe;
                                break;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(1000);
                            }
                        }                        
                    }

                    AppLog.CurrentLog.SaveToLog("FileImporter.m_watcher_Created",e.FullPath +
                        (retriesLeft == c_RetrySeconds ? string.Empty : " " + retriesLeft.ToString() + " - retries")
                        );
                    // When every attempt fails, the method returns inside the using block without
                    // Commit or Rollback and before the delete below, so the file stays in the
                    // folder.
                    if (lines == null)
                    {
                        AppLog.CurrentLog.SaveToLog("FileImporter.m_watcher_Created",exc);
                        return;
                    }

                    foreach (string line in lines)
                    {
                        try
                        {
                            if (line.Trim() != string.Empty)
                            {
                                int pos = 0;
                                // Fields take Size characters each, from left to right. With sizes
                                // 5 and 8, field 0 reads columns 0–4 and field 1 reads columns
                                // 5–12. A line shorter than the total width makes Substring throw,
                                // and that line is rejected.
                                for (int i = 0; i < m_fields.Length; i++)
                                {
                                    m_daac.Values[i] = m_fields[i].Parse(line.Substring(pos, m_fields[i].Size));
                                    pos += m_fields[i].Size;
                                }
                                // If Save fails, the catch below rejects only this row, and the
                                // transaction goes on with the rest of the file.
                                m_daac.Save();
                                inserted++;
                            }
                        }
                        catch (Exception eee)
                        {
                            string rejectionMsg = string.Empty;
                            if (eee as NoNullAllowedException != null) rejectionMsg = (eee as NoNullAllowedException).Message + " can't be null";
                            else
                                rejectionMsg = eee.Message;
                            errors++;
                            // The source name plus ".REJECTED" collects each bad line, after its
                            // message.
                            File.AppendAllText(e.FullPath + ".REJECTED", rejectionMsg
                                + " " + line + "\n\r", Encoding.Default);
                        }
                    }
                    m_session.Commit();
                    AppLog.CurrentLog.SaveToLog("FileImporter.Importing from " + e.FullPath, string.Format("{0} imported , {1} with error",
                        inserted, errors));
                }
                catch (Exception ee)
                {
                    m_session.Rollback();
                    AppLog.CurrentLog.SaveToLog("FileImporter.m_watcher_Created - saving",ee);
                }
            }
            // The delete runs after a commit and after a rollback alike; a failed delete is only
            // logged.
            try
            {
                File.Delete(e.FullPath);
            }
            catch (Exception eee)
            {
                AppLog.CurrentLog.SaveToLog("FileImporter.m_watcher_Created - deleting", eee);
            }
        }


    }
    public class FixedSizeField
    {
        private string m_name;
        private int m_size;
        private int m_prec;
        private string m_type;
        private bool m_opt;
        public string Name { get { return m_name; } }
        public string TypeName { get { return m_type; } }
        public int Size { get { return m_size; } }
        public int Precision { get { return m_prec; } }
        public bool Optional { get { return m_opt; } }
        public FixedSizeField(string name, string typ, int siz, int prec, bool opt)
        {
            m_name = name;
            m_type = typ;
            m_size = siz;
            m_prec = prec;
            m_opt = opt;
        }
        /// <summary>
        /// Splits val at Size minus Precision. The leading part is trimmed; the trailing decimal
        /// part is kept as it is. For Size 8, Precision 2 and "  123 45", this gives "123" and
        /// "45", which parse to 123.45 through the current culture's decimal separator. Only a
        /// blank field with Precision 0 ends up empty and becomes DBNull, or a
        /// NoNullAllowedException carrying the field name.
        /// </summary>
        public object Parse(string val)
        {
            string beforeDecimal = val.Substring(0, m_size - m_prec).Trim();
            string decimalPart = val.Substring(m_size - m_prec);
            val = beforeDecimal + decimalPart;
            if (val == string.Empty)
            {
                if (Optional) return DBNull.Value;
                else
                    throw new NoNullAllowedException(m_name);
            }
            switch (m_type)
            {
                case "System.Decimal":
                    return decimal.Parse(beforeDecimal
                        + 
                        (decimalPart == string.Empty ? string.Empty : System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + decimalPart));
                // Strings return only the trimmed leading part, so any precision characters are
                // dropped.
                case "System.String":
                    return beforeDecimal;
               
                default:
                    throw new NotSupportedException(m_type);

            }
        }

    }
    public class XmlSchema
    {
        /// <summary>
        /// Name, FieldType and Size are required on every child. Precision defaults to 0, and
        /// Optional defaults to false and accepts only "true" or "false".
        /// </summary>
        public static FixedSizeField[] GetFields(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            List<FixedSizeField> lf = new List<FixedSizeField>();

            foreach (XmlNode fld in doc["ImportRecord"].ChildNodes)
            {
                string name = fld.Attributes["Name"].Value;
                string ftype = fld.Attributes["FieldType"].Value;
                int siz = int.Parse(fld.Attributes["Size"].Value);
                int prec = 0;
                bool opt = false  ;
                XmlAttribute atr = fld.Attributes["Precision"];
                if (atr != null) prec = int.Parse(atr.Value);
                atr = fld.Attributes["Optional"];
                if (atr != null) opt = bool.Parse(atr.Value);
                lf.Add(new FixedSizeField(name, ftype, siz, prec, opt));
            }
            return lf.ToArray();
        }

        /// <summary>
        /// DBField and DBTable are comma lists paired by position, so one record field can feed
        /// several tables. For DBField "ID,CUST_ID", DBTable "CUSTOMER,ORDERS" and KeyInTable
        /// "CUSTOMER", the field maps to key column ID in CUSTOMER and to plain column CUST_ID in
        /// ORDERS.
        /// </summary>
        public static DataAccess GetDataAccess(string xml, CNewSession sess)
        {
            DataAccess da = new DataAccess(sess);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            foreach (XmlNode fld in doc["ImportRecord"].ChildNodes)
            {
                string name = fld.Attributes["Name"].Value;
                string[] field = fld.Attributes["DBField"].Value.Split(',');
                string[] table = fld.Attributes["DBTable"].Value.Split(',');
                string[] srcKeys = null;
                XmlAttribute atr = fld.Attributes["KeyInTable"];
                if (atr != null)
                    srcKeys = atr.Value.Split(',');
                for (int i = 0; i < field.Length; i++)
                {
                    bool isKey = srcKeys != null && Array.IndexOf(srcKeys, table[i]) >= 0;
                    da[table[i]].Add(name, field[i], isKey);
                }
            }

            return da;

        }

    }
}
