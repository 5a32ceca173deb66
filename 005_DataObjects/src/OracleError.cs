/*
 * Classifies Oracle error messages and turns constraint violations into readable text built from
 * resource format strings and key values. ProcessMessage reads the ORA- code from a message and
 * maps it to an EErrorKind. For every kind other than Other it also looks up the offending
 * constraint through OracleConstraint, which queries the Oracle dictionary views over a
 * CNewSession. UpdateDescriptions can then replace the per-table format strings from a named
 * resource set. ProcessData combines formats, key values and descriptions into the final message
 * and keeps its arguments, so the parameterless overload can repeat the last successful call.
 * OracleConstraint holds one constraint's owner, name, type, table, ordered column names and the
 * constraint it references.
 */
using System;
using System.Reflection;
using System.Data;
using System.Data.OracleClient;
using System.Resources;
using System.Text;

namespace DataObjects
{
    [Serializable]
    public class OracleError
    {
        /// <summary>
        /// Stays null when no constraint was found. The methods that read Constraint run inside
        /// try/catch blocks, so a null here leaves formats or the message unchanged instead of
        /// throwing out of them.
        /// </summary>
        OracleConstraint _const;
        EErrorKind _errorKind = EErrorKind.Other;
        string _msgTex;
        int _errCode;
        /// <summary>
        /// Key values and descriptions from the last successful ProcessData call. ProcessMessage
        /// clears them.
        /// </summary>
        object[] _lastKeyData = null;
        object[] _lastKeyRef = null;
        string _mainDesc = string.Empty;
        string _refDesc = string.Empty;
        /// <summary>
        /// Pipe-separated format: segment 0 takes a key descriptor as {0}, and segment 1 is used as
        /// plain text in the ChildExists message.
        /// </summary>
        string _fmtData = string.Empty;
        string _fmtRef = string.Empty;
        DateTime _errTime;

        #region Propiedades


        public OracleConstraint Constraint
        {
            get { return _const; }
        }
        public int ErrorCode
        {
            get { return _errCode; }
        }
        public string ErrorMessage
        {
            get { return _msgTex; }
        }
        public DateTime ErrorTime
        {
            get { return _errTime; }
        }

        public object[] KeyData
        {
            get { return _lastKeyData; }
            set { _lastKeyData = value; }
        }
        public object[] KeyRef
        {
            get { return _lastKeyRef; }
            set { _lastKeyRef = value; }
        }
        public string MainDescription
        {
            get { return _mainDesc; }
            set { _mainDesc = value; }
        }
        public string RefDescription
        {
            get { return _refDesc; }
            set { _refDesc = value; }
        }
        public string MainFormat
        {
            get { return _fmtData; }
            set { _fmtData = value; }
        }
        public string RefFormat
        {
            get { return _fmtRef; }
            set { _fmtRef = value; }
        }
        public EErrorKind ErrorKind
        {
            get { return _errorKind; }
        }
        #endregion Propiedades

        /// <summary>
        /// Resource names are "DAT_INFO_" plus the table name. When GetString finds no entry it
        /// returns null, and ?? then keeps the current format. Any exception, such as a missing
        /// resource set or a null Constraint, is swallowed and leaves both formats as they were.
        /// </summary>
        public void UpdateDescriptions(Assembly asmb, string resName)
        {
            try
            {
                ResourceManager rm = new ResourceManager(resName, asmb);
                MainFormat = rm.GetString("DAT_INFO_" + Constraint.Table) ?? MainFormat;
                if (Constraint.References != null)
                    RefFormat = rm.GetString("DAT_INFO_" + Constraint.References.Table) ?? RefFormat;
            }
            catch
            {
            }
        }
        public void UpdateDescriptions(string resName)
        {
            // The resources are looked up in the assembly that called this overload.
            UpdateDescriptions(Assembly.GetCallingAssembly(), resName);
        }
        public void ProcessMessage(string msg, CNewSession sess)
        {
            // Every field is reset first, so keys, descriptions and formats from an earlier error
            // cannot leak into this one.
            _errTime = DateTime.Now;
            _lastKeyData = _lastKeyRef = null;
            _mainDesc = _refDesc = _fmtData = _fmtRef = string.Empty;
            _const = null;
            _msgTex = msg;
            _errCode = -1;
            // Example: for "ORA-02291: integrity constraint (S.FK) violated", pos lands on "02291"
            // and pos2 on the colon, so the code is 2291. Without "ORA-", IndexOf gives -1 and pos
            // becomes 3, and when the parse fails the code stays -1.
            int pos = _msgTex.IndexOf("ORA-");
            pos += 4;
            int pos2 = _msgTex.IndexOf(':', pos + 1);
            // The kind stays NoError only when no code was parsed, because -1 matches neither
            // branch below.
            _errorKind = EErrorKind.NoError;
            try
            {
                _errCode = int.Parse(_msgTex.Substring(pos, pos2 - pos).Trim());
            }
            catch
            {
            }
            // Oracle reserves 20000 to 20999 for errors raised by application code with
            // RAISE_APPLICATION_ERROR. These get no constraint lookup.
            if (_errCode >= 20000 && _errCode <= 20999)
                _errorKind = EErrorKind.UserDefined;
            else if (_errCode >= 0)
            {
                switch (_errCode)
                {
                    case 2290:
                        _errorKind = EErrorKind.CheckViolated;
                        break;
                    case 2291:
                        _errorKind = EErrorKind.NoParent;
                        break;
                    case 2292:
                        _errorKind = EErrorKind.ChildExists;
                        break;
                    case 1:
                        _errorKind = EErrorKind.UniqueViolated;
                        break;
                    case 1400:
                        _errorKind = EErrorKind.NullNotAllowed;
                        break;
                    case 942:
                        _errorKind = EErrorKind.TableNotExists;
                        break;
                    // Each code in this group maps to the same DataRelated kind.
                    case 64:
                    case 65:
                    case 67:
                    case 73:
                    case 93:
                    case 94:
                    case 96:
                    case 100:
                    case 109:
                    case 110:
                    case 111:
                    case 112:
                    case 910:
                    case 911:
                    case 912:
                    case 960:
                    case 962:
                    case 964:
                    case 965:
                    case 972:
                    case 976:
                    case 1010:
                    case 1022:
                    case 1026:
                    case 1030:
                    case 1031:
                    case 1044:
                    case 1060:
                    case 1415:
                    case 1417:
                    case 1422:
                    case 1424:
                    case 1425:
                    case 1426:
                    case 1438:
                    case 1466:
                    case 1469:
                    case 1470:
                    case 1478:
                    case 1481:
                    case 1482:
                    case 1483:
                    case 1484:
                    case 1485:
                    case 1489:
                    case 1560:
                    case 1719:
                    case 1742:
                    case 1743:
                    case 1752:
                    case 1763:
                    case 1764:
                    case 1779:
                    case 1799:
                    case 1841:
                    case 1854:
                    case 1858:
                    case 1859:
                    case 1861:
                    case 1862:
                    case 1863:
                    case 1864:
                    case 1865:
                    case 1866:
                    case 1867:
                    case 1868:
                    case 1870:
                    case 1871:
                    case 1873:
                    case 1874:
                    case 1875:
                    case 1876:
                    case 1877:
                    case 1878:
                    case 1879:
                    case 1880:
                    case 1881:
                    case 1882:
                    case 1898:
                    case 2251:
                    case 2277:
                    case 2289:
                    case 2302:
                        _errorKind = EErrorKind.DataRelated;
                        break;
                    default:
                        _errorKind = EErrorKind.Other;
                        break;
                }
                // This runs database queries through sess. When the message has no parenthesised
                // constraint name, the lookup returns null.
                if (ErrorKind != EErrorKind.Other)
                    _const = OracleConstraint.GetConstraintFromError(sess, _msgTex);
            }
        }
        /// <summary>
        /// Example: key {10, "A"} with desc "Main" gives (10/A)"Main". A null key gives "(?)", and
        /// an empty desc adds no quotes. A null desc is not equal to string.Empty, so it adds an
        /// empty quoted pair.
        /// </summary>
        public static string GetDataDescriptor(object[] key, string desc)
        {
            if (key != null)
            {
                StringBuilder kdata = new StringBuilder();
                kdata.Append('(');
                for (int i = 0; i < key.Length; i++)
                {
                    if (i != 0)
                        kdata.Append('/');
                    kdata.Append(key[i]);
                }
                kdata.Append(')');
                if (desc != string.Empty)
                    kdata.Append("\"" + desc + "\"");
                return kdata.ToString();
            }
            else
                return "(?)";
        }
        public string ProcessData()
        {
            return ProcessData( _lastKeyData, _mainDesc, _lastKeyRef, _refDesc, _fmtData, _fmtRef);
        }
        /// <summary>
        /// On any failure, such as a null Constraint or a format with too few '|' segments for the
        /// chosen kind, the raw ErrorMessage is returned and the arguments are not saved.
        /// </summary>
        public string ProcessData(object[] key, string desc, object[] refKey, string refDesc, string formatData, string formatRef)
        {
            string msg = ErrorMessage;
            try
            {
                if (string.IsNullOrEmpty(formatData))
                    formatData = string.Format(Properties.Resources.DAT_INFO_DEFAULT, "{0}", Constraint.Table);
                string[] formatD = formatData.Split('|');
                if (string.IsNullOrEmpty(formatRef) && Constraint.References != null)
                    formatRef = string.Format(Properties.Resources.DAT_INFO_DEFAULT, "{0}", Constraint.References.Table);
                // The reference format stays null when the constraint references nothing. Only the
                // ChildExists and NoParent messages index it.
                string[] formatR = string.IsNullOrEmpty(formatRef) ? null : formatRef.Split('|');

                string mainKey = GetDataDescriptor(key, desc);
                string refKeyDesc = GetDataDescriptor(refKey, refDesc);

                // Kinds not listed here keep the original ErrorMessage as msg.
                switch (ErrorKind)
                {
                    case EErrorKind.ChildExists:
                        msg = string.Format(Properties.Resources.DEL_ERR_MESSAGE, string.Format(formatR[0], refKeyDesc), formatD[1]);
                        break;
                    case EErrorKind.NoParent:
                        msg = string.Format(Properties.Resources.UPD_ERR_MESSAGE, string.Format(formatD[0], mainKey), string.Format(formatR[0], refKeyDesc));
                        break;
                    case EErrorKind.UniqueViolated:
                        msg = string.Format(Properties.Resources.UNI_PK_ERR_MESSAGE, string.Format(formatD[0], mainKey));
                        break;
                    case EErrorKind.NullNotAllowed:
                        // The first column of the constraint names the field that received the
                        // null.
                        msg = string.Format(Properties.Resources.INS_NULL_ERR_MESSAGE, string.Format(formatD[0], mainKey), Constraint[0].ToString());
                        break;
                }
                // The arguments are saved only after the message built without an exception.
                // ProcessData() then replays the last good call.
                _lastKeyData = key;
                _lastKeyRef = refKey;
                _mainDesc = desc;
                _refDesc = refDesc;
                _fmtData = formatData;
                _fmtRef = formatRef;
            }
            catch
            {
            }
            return msg;
        }
    }
    /// <summary>
    /// One Oracle constraint, built only by the static lookup methods below. Each referenced
    /// constraint is loaded eagerly, so building one object may run several chained queries.
    /// </summary>
    [Serializable]
    public class OracleConstraint : System.Collections.Generic.IEnumerable<string>
    {
        string m_name;
        string m_owner;
        string m_table;
        System.Collections.Generic.List<string> m_fields = new System.Collections.Generic.List<string>();
        OralceConstraintType m_consType;
        OracleConstraint m_refer;

        public string Name
        {
            get { return m_name; }
        }
        public string Owner
        {
            get { return m_owner; }
        }
        public string Table
        {
            get { return m_table; }
        }
        public int FieldCount
        {
            get { return m_fields.Count; }
        }
        public string this[int idx]
        {
            get { return m_fields[idx]; }
        }

        public OralceConstraintType ConstraintType
        {
            get { return m_consType; }
        }
        public OracleConstraint References
        {
            get { return m_refer; }
        }

        public string[] GetFields()
        {
            return m_fields.ToArray();
        }
        public static OracleConstraint GetConstraintFromError(CNewSession sess, string error)
        {
            // The text between the first '(' and the next ')' names the constraint. Two
            // dot-separated parts are read as OWNER.NAME. Three parts, as in ("S"."T"."C"), are
            // read as owner, table and column with the quotes removed. In the two-part case the
            // quotes are kept, and fewer than two parts give null.
            int pos = error.IndexOf('(');
            if (pos >= 0)
            {
                int pos2 = error.IndexOf(')', pos + 1);
                if (pos2 >= 0)
                {
                    string con = error.Substring(pos + 1, pos2 - pos - 1);
                    string[] arr = con.Split('.');
                    if (arr.Length < 2)
                        return null;
                    if (arr.Length < 3)
                        return OracleConstraint.GetConstraint(sess, con);
                    else
                        return OracleConstraint.GetConstraint(sess, arr[0].Replace("\"", ""), arr[1].Replace("\"", ""), arr[2].Replace("\"", ""));
                }
            }
            return null;
        }
        /// <summary>
        /// Record layout follows the ALL_CONSTRAINTS select: 0 owner, 1 name, 2 type, 3 table, 4
        /// referenced owner, 5 referenced constraint name.
        /// </summary>
        static OracleConstraint PopulateConstraint(CNewSession sess, IDataRecord rea)
        {
            OracleConstraint ret = null;
            ret = new OracleConstraint();
            ret.m_owner = (string)rea[0];
            ret.m_name = (string)rea[1];
            // The first character of CONSTRAINT_TYPE is cast by its character code to
            // OralceConstraintType.
            ret.m_consType = (OralceConstraintType)((string)rea[2])[0];
            ret.m_table = (string)rea[3];
            if (!rea.IsDBNull(4) && !rea.IsDBNull(5))
            {
                // A foreign key's target is fetched recursively, using the same OWNER.NAME form
                // that GetConstraint splits.
                ret.m_refer = OracleConstraint.GetConstraint(sess, (string)rea[4] + "." + (string)rea[5]);
            }
            else
                ret.m_refer = null;
            if (ret != null)
            {
                // ORDER BY POSITION keeps the column names in the order the constraint declares
                // them, which indexers and enumeration preserve.
                foreach (IDataRecord dr in sess.BrowseData("SELECT COLUMN_NAME FROM ALL_CONS_COLUMNS WHERE CONSTRAINT_NAME=:NAME AND OWNER=:OWNER ORDER BY POSITION ASC", ParameterCollection.Set("OWNER", ret.Owner).Add("NAME", ret.Name)))
                {
                    ret.m_fields.Add((string)dr[0]);
                }
            }
            return ret;
        }
        public static OracleConstraint GetConstraint(CNewSession sess, string constName)
        {
            string[] s = constName.Split('.');
            // constName must contain a dot, or s[1] throws. Only the first matching row is used,
            // and no row gives null.
            foreach (IDataRecord dr in sess.BrowseData("SELECT OWNER,CONSTRAINT_NAME,CONSTRAINT_TYPE,TABLE_NAME,R_OWNER,R_CONSTRAINT_NAME  FROM ALL_CONSTRAINTS WHERE CONSTRAINT_NAME=:NAME AND OWNER=:OWNER", ParameterCollection.Set("OWNER", s[0]).Add("NAME", s[1])))
            {
                return PopulateConstraint(sess, dr);
            }
            return null;
        }
        public static OracleConstraint GetPrimaryKey(CNewSession sess, string tablename)
        {
            // USER_CONSTRAINTS limits the search to the session user's own schema, and 'P' selects
            // the primary key. The table name is compared exactly as stored.
            foreach (IDataRecord dr in sess.BrowseData("SELECT OWNER,CONSTRAINT_NAME,CONSTRAINT_TYPE,TABLE_NAME,R_OWNER,R_CONSTRAINT_NAME  FROM USER_CONSTRAINTS WHERE TABLE_NAME=:TABLENAME AND CONSTRAINT_TYPE='P'",ParameterCollection.Set("TABLENAME",tablename)))
            {
				return PopulateConstraint(sess, dr);
			}
            return null;
        }
        public static OracleConstraint GetConstraint(CNewSession sess, string owner, string tablename, string columnname)
        {
            OracleConstraint ret = null;

            // Builds a constraint of type 'N' holding just this column, from its check
            // constraints. Each matching row overwrites ret, so the last row returned wins, and no
            // rows give null.
            foreach (IDataRecord dr in sess.BrowseData("SELECT ALL_CONS_COLUMNS.CONSTRAINT_NAME, SEARCH_CONDITION FROM ALL_CONS_COLUMNS, ALL_CONSTRAINTS WHERE ALL_CONS_COLUMNS.OWNER=:owner AND ALL_CONS_COLUMNS.TABLE_NAME=:tablename AND COLUMN_NAME=:columnname AND CONSTRAINT_TYPE = 'C' AND ALL_CONS_COLUMNS.CONSTRAINT_NAME = ALL_CONSTRAINTS.CONSTRAINT_NAME",
                ParameterCollection.Set("owner", owner).Add("tablename", tablename).Add("columnname", columnname)))
            {
                ret = new OracleConstraint();
                ret.m_owner = owner;
                ret.m_name = (string)dr[0];
                ret.m_consType = (OralceConstraintType)"N"[0];
                ret.m_table = tablename;
                ret.m_refer = null;
                ret.m_fields.Add(columnname);
            }
            return ret;
        }

        #region IEnumerable<string> Members

        /// <summary>
        /// Yields the column names in position order.
        /// </summary>
        public System.Collections.Generic.IEnumerator<string> GetEnumerator()
        {
            return m_fields.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_fields.GetEnumerator();
        }

        #endregion
    }
}
