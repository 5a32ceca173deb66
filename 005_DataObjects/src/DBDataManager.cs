/*
 * Maps Oracle rows to in-memory objects and writes them back with generated SQL. BlockObject holds
 * a result set as a list of column names plus one value array per row. It is filled from a data
 * reader, and it turns its used columns into INSERT, UPDATE, MERGE and DELETE text with named
 * parameters. Insert and Merge bind each row through SetParams, run the command, and close the
 * session afterwards. BagObject keeps per-object values in a lazily created dictionary, and
 * NewDataSet keeps typed objects in a string-keyed sorted list. The attribute classes carry table,
 * key and field names for the type mapping.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OracleClient;
using System.Collections.Generic;
using System.Text;

namespace DataObjects
{
    /// <summary>
    /// Reopens the given session with a timeout when constructed and closes it on Dispose, so a
    /// using block brackets the session's open period. Dispose nulls the reference, so a second
    /// call does nothing.
    /// </summary>
    internal class SessionHelper:IDisposable
    {
        private CNewSession m_session;

        public SessionHelper(CNewSession sess, int timeout)
        {
            m_session = sess;
            m_session.ReOpen(timeout);
        }

        #region IDisposable Members
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            if (m_session != null)
            {
                m_session.Close();
                m_session = null;
            }
        }
        #endregion
    }

    [Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class MappingFieldAttribute : Attribute
    {
        private string m_fldName;
        private bool _noUpdate;
        public MappingFieldAttribute(string fldName)
        {
            m_fldName = fldName;
        }

        public string FieldName
        {
            get { return m_fldName; }
        }
        public bool NoUpdate
        {
            get { return _noUpdate; }
            // Settable only as a named argument in attribute usage, since the constructor takes
            // only the field name.
            set { _noUpdate = value; }
        }
    }
    [Serializable, AttributeUsage(AttributeTargets.Class)]
    public class MappingTableAttribute : Attribute
    {
        private string m_tblName;
        private string m_pKey;

        public MappingTableAttribute(string tblName, string pKey)
        {
            m_tblName = tblName;
            m_pKey = pKey;
        }

        public string TableName
        {
            get { return m_tblName; }
        }
        public string PrimaryKey
        {
            get { return m_pKey; }
        }
    }
    [Serializable]
    public abstract class BagObject : IBagObject
    {
        private EBagObjectState m_bagState = EBagObjectState.New;
        /// <summary>
        /// Created on first access through Bag, so an object that never touches its bag allocates
        /// nothing.
        /// </summary>
        private Dictionary<string, object> m_bag;
        #region IBagObject Members

        public IDictionary<string, object> Bag
        {
            get
            {
                if (m_bag == null) m_bag = new Dictionary<string, object>();
                return m_bag;
            }
        }

        public virtual string HotelField
        {
            get { return String.Empty; }
        }

        public string TableName
        {
            get
            {
                // Falls back to an empty string when the runtime type has no mapping.
                CNewSession.TypeMapping mapping = CNewSession.TypeMapping.GetMapping(GetType());
                if (mapping != null) return mapping.MainTable;
                return String.Empty;
            }
        }

        public virtual void BeforeSave(CNewSession session, IDbCommand cmd, bool inserting)
        {
        }

        public EBagObjectState BagState
        {
            get { return m_bagState; }
            set { m_bagState = value; }
        }

        public void CopyFull(IBagObject main)
        {
            // Copies every key of the source, adding keys this bag did not have before.
            foreach (string s in main.Bag.Keys)
            {
                Bag[s] = main.Bag[s];
            }
        }

        public void CopyFrom(IBagObject main)
        {
            // Snapshots the keys first, because assigning through the indexer while enumerating
            // Keys would invalidate the enumerator. Only keys already present here are refreshed;
            // extra keys in the source are ignored.
            String[] myStr = new String[Bag.Keys.Count];
            Bag.Keys.CopyTo(myStr, 0);
            foreach (String s in myStr)
            {
                if (main.Bag.ContainsKey(s)) Bag[s] = main.Bag[s];
            }
        }

        public bool IsNull(string field)
        {
            object o;
            // A missing key counts as null, the same as a stored null or DBNull.
            if (Bag.TryGetValue(field, out o))
                return (o == null || o == DBNull.Value);
            return true;
        }

        public virtual void AfterSave(CNewSession session, IDbCommand cmd, bool inserting)
        {
        }

        #endregion
    }
    [Serializable]
    public class BlockObjectTransport
    {
        private BlockObject _update;
        private BlockObject _delete;

        public BlockObject Update { get { return _update; } }
        public BlockObject Delete { get { return _delete; } }

        public BlockObjectTransport()
        {}

        public BlockObjectTransport(BlockObject upd, BlockObject del)
        {
            _update = upd;
            _delete = del;
        }
    }
    /// <summary>
    /// Stores a table as column names in _fields and one object array per row in _values, with row
    /// values in column order. Binary serialization goes through ToStream and FromStream, so only
    /// the table, exclude list, UsePapo flag, fields and values survive; LastProcessed and the
    /// abort flag do not.
    /// </summary>
    [Serializable]
    public class BlockObject : INamedDataProvider,System.Runtime.Serialization.ISerializable
    {
    	  private List<string> _fields;
    	  private List<object[]> _values;

    	  private void WriteObject(System.IO.BinaryWriter bw, object value)
    	  {
    	  	  // Each value is written as a one-byte type tag followed by its payload, and
    	  	  // ReadObject must read the tags in the same order. Types are matched exactly, so an
    	  	  // Int32 or Double goes to the BinaryFormatter branch.
    	  	  if (value!=null)
    	  	  {
    	  	  	  Type t=value.GetType();
    	  	  	  if (t==typeof(String))
    	  	  	  {
    	  	  	  	  bw.Write((Byte)EBlockValueType.String);
    	  	  	  	  bw.Write((String)value);
    	  	  	  }
    	  	  	  else if (t==typeof(Decimal))
    	  	  	  {
    	  	  	   	  bw.Write((Byte)EBlockValueType.Decimal);
    	  	  	  	  bw.Write((Decimal)value);
    	  	  	  }
    	  	  	  else if (t==typeof(DateTime))
    	  	  	  {
    	  	  	  	  bw.Write((Byte)EBlockValueType.DateTime);
    	  	  	  	  // Only ticks are stored, so DateTimeKind comes back as Unspecified on read.
    	  	  	  	  bw.Write(((DateTime)value).Ticks);
    	  	  	  }
    	  	  	  else if (t==typeof(Byte[]))
    	  	  	  {
    	  	  	  	  bw.Write((Byte)EBlockValueType.ByteArray);
    	  	  	  	  // The length prefix lets ReadObject know how many bytes to take.
    	  	  	  	  bw.Write(((Byte[])value).Length);
    	  	  	  	  bw.Write((Byte[])value);
    	  	  	  }
    	  	  	  else 
    	  	  	  {
    	  	  	  	  bw.Write((Byte)EBlockValueType.Any);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf=new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bf.Serialize(bw.BaseStream,value);
    	  	  	  }
    	  	  }else
    	  	  	  bw.Write((Byte)EBlockValueType.Null);
    	  }

    	  private object ReadObject(System.IO.BinaryReader br)
    	  {
    	  	 EBlockValueType t=(EBlockValueType)br.ReadByte();
    	  	 switch (t)
    	  	 {
    	  	 	case EBlockValueType.String:
    	  	 		return br.ReadString();
    	  	 	case EBlockValueType.Decimal:
    	  	 	   return br.ReadDecimal();
    	  	 	case EBlockValueType.DateTime:
    	  	 	  	return new DateTime(br.ReadInt64());
    	  	 	case EBlockValueType.ByteArray:
    	  	 		int l=br.ReadInt32();
    	  	 		return br.ReadBytes(l);
    	  	   case EBlockValueType.Null:
    	  	 		return null;
    	  	   case EBlockValueType.Any:
     	  	 		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf=new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
     	  	 	   return bf.Deserialize(br.BaseStream);	  	 	 	
    	  	 	default:
    	  	 	 	throw new NotSupportedException("Data type not supported");
    	  	 }
    	  }
    	
    	  public void ToStream(System.IO.Stream stream)
    	  {
    	  	  using (System.IO.BinaryWriter bw=new System.IO.BinaryWriter(stream))
    	  	  {
    	  	  	  // Null table or exclude strings are written as empty strings, so they read back
    	  	  	  // as empty, not null.
    	  	  	  bw.Write((String)(_table ?? String.Empty));
    	  	  	  bw.Write((String)(_exclude ?? String.Empty));
    	  	  	  bw.Write((Boolean)_usePapo);
    	  	  	  if (_fields!=null)
    	  	  	  {
    	  	  	  	  bw.Write((Int32)_fields.Count);
    	  	  	  	  foreach (string s in _fields)
    	  	  	  	  {
    	  	  	  	  	  bw.Write(s);
    	  	  	  	  }
    	  	  	  	  bw.Write((Int32)_values.Count);
    	  	  	  	  foreach (object[] arr in _values)
    	  	  	  	  {
    	  	  	  	  	  if (arr!=null)
    	  	  	  	  	  {
    	  	  	  	  	  	  // A null row is written with length 0. FromStream turns any
    	  	  	  	  	  	  // zero-length row into null, so an empty array also reads back as
    	  	  	  	  	  	  // null.
    	  	  	  	  	  	  bw.Write((Int32)arr.Length);
    	  	  	  	  	  	  for (int i=0;i<arr.Length;i++)
    	  	  	  	  	  	  {
    	  	  	  	  	  	  	WriteObject(bw,arr[i]);
    	  	  	  	  	  	  }
     	  	  	  	  	  }else
     	  	  	  	  	  	  bw.Write((Int32)0);	
    	  	  	  	  }
    	  	  	  }else
    	  	  	  	  bw.Write((Int32)0);
    	  	  }
    	  }
    	    	
    	  public void FromStream(System.IO.Stream stream)
    	  {
    	  	 // Disposing the reader also closes the underlying stream.
    	  	 using (System.IO.BinaryReader br=new System.IO.BinaryReader(stream))
    	  	 {
    	  	 	    _table=br.ReadString();
    	  	 	    _exclude=br.ReadString();
    	  	 	    _usePapo=br.ReadBoolean();
    	  	 	    int nf=br.ReadInt32();
    	  	 	    
    	  	 	    // With nf of 0, _fields and _values are not assigned at all.
    	  	 	    if (nf>0)
    	  	 	    {
    	  	 	    	_fields=new List<string>();
    	  	 	    	_values=new List<object[]>();
    	  	 	    	for (int i=0;i<nf;i++)
    	  	 	    	{
    	  	 	    		string s=br.ReadString();
    	  	 	    		_fields.Add(s);
    	  	 	    	}
    	  	 	    	int nr=br.ReadInt32();
    	  	 	    	while (nr>0)
    	  	 	    	{
    	  	 	    		int vals=br.ReadInt32();
    	  	 	    		object[] val=vals>0 ? new object[vals]: null;
    	  	 	    		for (int c=0;c<vals;c++)
    	  	 	    		{
    	  	 	    			val[c]=ReadObject(br);
    	  	 	    		}
    	  	 	    		_values.Add(val);
    	  	 	    		nr--;
    	  	 	    	}
    	  	 	 	 }
    	  	 }
    	  }
    	
    	private bool _usePapo = false;
    	[NonSerialized]
    	private int _lastProcessed = 0;
    	
    	public int LastProcessed
    	{
    		get { return _lastProcessed; }
    		set { _lastProcessed = value; }
    	}
    	
    	/// <summary>
    	/// Checked at the top of each loop pass in Fill, Insert and Merge. Each of those resets it
    	/// to false on entry, so Abort only has an effect while one of them is running.
    	/// </summary>
    	[NonSerialized]
    	private bool _abortProcessing = false;
    	public void Abort()
    	{
    		_abortProcessing = true;
    	}
    	
    	private void CreateExcluded()
    	{
    		if (_excList==null)
    		{
    			// Splits on commas without trimming, so "A,B" gives A and B, but "A, B" gives "
    			// B", which will not match field B.
    			if (_exclude==null) _excList=new List<String>();
    			else _excList = new List<string>(_exclude.Split(','));
    		}
    	}
    	
        [NonSerialized]
        private List<string> _excList;

      	public bool IsExcluded(string fname)
    	{
    		CreateExcluded();
    		return _excList.Contains(fname);
    	}

    	public string Exclude
    	{
    		get { return _exclude; }
    		// Clears the cached list so the next lookup splits the new value.
    		set { _exclude=value; _excList=null; }
    	}
    	
    	public bool UsePapo
    	{
    		get { return _usePapo; }
    		set {_usePapo=value; }
    	}
    	
    	private string _table;
    	public string Table
    	{
    		get { return _table; }
    		set { _table=value; }
    	}

       private string _exclude;
        
    	public List<object[]> Values
    	{
    		get { return _values; }
    		set { _values=value; }
    	}

    	public List<string> Fields
    	{
    		get { return _fields; }
    		set { _fields=value; }
    	}

    	public bool IsEmpty
    	{
    		get { return _values==null || _values.Count==0; }
    	}
    	
    	public BlockObject()
    	{
    	}
    	
    	public int Fill(IDataReader rea)
    	{
    		return Fill(rea,-1);
    	}
    	
       /// <summary>
       /// Reads rows into this block and returns how many were added. Rows is a limit when
       /// positive; -1 or 0 reads to the end. For example, with rows=2 the count drops to 1 after
       /// the first row and to 0 after the second, which stops the loop and returns 2. The reader
       /// is always closed, even on error or abort.
       /// </summary>
       public int Fill (IDataReader rea,int rows)
    	{
    		_abortProcessing = false;
    		// Starts at -1 and is incremented per row, so _lastProcessed+1 is the row count, and 0
    		// when the reader is empty.
    		_lastProcessed=-1;
    		try
    		{
    		IDataRecord rec = CNewSession.GetSafeRecord(rea);
    		while (rea.Read())
    		{
 			 if (_abortProcessing)
 			 	{
    				break;
    			}    		
    			_lastProcessed++;
    			// Column names are taken only when no fields exist yet. A block that already has
    			// fields reads the first _fields.Count columns by position, whatever the reader's
    			// names are.
    			if (_fields==null)
    			{
    				_fields=new List<string>();
    				_values=new List<object[]>();
    				for (int i=0;i<rec.FieldCount;i++)
    				{
    					_fields.Add(rec.GetName(i));
    				}
    			}
    			
    			object[] arr = new object[_fields.Count];
    			for (int i = 0; i < arr.Length; i++)
    			{
    				arr[i] = rec.GetValue(i);
    				// Throws NullReferenceException if the record returns null instead of DBNull
    				// for a column.
    				if (arr[i].GetType() == typeof(DateTime))
    				{
    					DateTime dt = (DateTime)arr[i];
    					// Rebuilds dates with Unspecified kind, matching what the stream format
    					// preserves.
    					arr[i] = new DateTime(dt.Ticks,DateTimeKind.Unspecified);
    				}
    			}
    			_values.Add(arr);
    			if (rows>0)
    			{
    				rows--;
    				if (rows==0)
  			 	{
    					break;
    				}
    			}
    		}
    		}
   		finally
   		{
   			rea.Close();
   		}
    		return _lastProcessed+1;
    	}
               
    	
    	/// <summary>
    	/// Builds a row in this block's column order by looking up each name in obj. Names obj
    	/// lacks become DBNull. This block must already have Fields.
    	/// </summary>
    	public void AddFrom(BlockObject obj, int row)
    	{
    		object[] p = new object[_fields.Count];
    		for (int i = 0; i < _fields.Count; i++)
    		{
    			p[i] = obj.GetValue(row, _fields[i]);
    		}
    		if (_values == null) _values = new List<object[]>();
    		_values.Add(p);
    	}
    	
    	/// <summary>
    	/// An unknown field name yields DBNull instead of an error; a row index out of range still
    	/// throws.
    	/// </summary>
    	public object GetValue(int row,string field)
    	{
    		int i=_fields.IndexOf(field);
    		if (i>=0) return _values[row][i];
    		else return DBNull.Value;
    	}
    	
    	/// <summary>
    	/// Returns the first row whose leading value.Length columns equal value, with null and
    	/// DBNull treated as equal. For example, {1,"A"} matches a row {1,"A",x}. An empty value
    	/// array never sets flag, so it returns -1.
    	/// </summary>
    	public int IndexOf(object[] value)
    	{
    		for (int i = 0; i < _values.Count; i++)
    			{
    				bool flag = false;
    				object[] c = _values[i];
    				for (int j = 0; j < value.Length; j++)
    				{
    					flag = (value[j] ?? DBNull.Value).Equals(c[j] ?? DBNull.Value);
    					if (!flag) break;
    				}
    				if (flag) return i;
    			}
    		return -1;
    	}
		
       public bool Insert(CNewSession sess,bool propagateError)
    	{
    		return Insert(sess,String.Empty,propagateError);
    	}


    	/// <summary>
    	/// Executes one INSERT per row and returns true when every row ran. With propagateError
    	/// false, the first failing row returns false and earlier rows stay executed. An empty
    	/// table name selects Table.
    	/// </summary>
    	public bool Insert(CNewSession sess,String table, bool propagateError)
    	{
    		_abortProcessing = false;
			if (_values == null) return false;

			// The command is built before ReOpen, and the finally block closes the session whether
			// the rows succeed, fail or are aborted.
			OracleCommand cmd = sess.GetCommand(GetInsertCommand(table));
			sess.ReOpen();
			try
			{
				for (int f = 0; f < _values.Count; f++)
				{
					if (_abortProcessing)
 					{
    						break;
    					}					_lastProcessed = f;
					// preserve is false, so parameters are rebuilt for each row.
					SetParams(cmd, f, false);
					if (propagateError) cmd.ExecuteNonQuery();
					else
					{
						try
						{
							cmd.ExecuteNonQuery();
						}
						catch
						{
							return false;
						}
					}
				}
				return true;
			}
			finally
			{
				sess.Close();
			}
    	}
    	
       public int Merge(CNewSession sess, params String[] keys)
    	{
    		return Merge(sess,String.Empty,keys);
    	}


    	public int Merge(CNewSession sess,String table,params String[] keys)
    	{
                // This overload lets exceptions propagate.
                return Merge (sess,table,true,false,keys);
    	}

      /// <summary>
      /// Runs the MERGE for each row and returns the sum of affected-row counts. When errors are
      /// not propagated, a failing row is logged with its key values, such as "ID=5", and
      /// processing either stops with the count so far or continues, depending on continueOnError.
      /// </summary>
      public int Merge(CNewSession sess, String table, bool propageteError,bool continueOnError,params String[] keys)
    	{

    		_abortProcessing = false;
			if (_values == null) return 0;

			int nr = 0;
			IDbCommand cmd = sess.GetDbCommand(GetMergeCommand(table, keys));
			sess.ReOpen();
			try
			{
				for (int f = 0; f < _values.Count; f++)
				{
					if (_abortProcessing)
 					{
    						break;
    					}
    					_lastProcessed=f;
					SetParams(cmd, f, false);
					if (propageteError) nr += cmd.ExecuteNonQuery();
					else
					{
						try
						{
							nr += cmd.ExecuteNonQuery();
						}
						catch(Exception exc1)
						{
							List<string> lst = new List<string>();
							foreach (string s in keys)
							{
								lst.Add(string.Format("{0}={1}", s, GetValue(f, s)));
							}
							AppLog.CurrentLog.SaveToLog("Error BlockObject.Merge " + Table + string.Join(",", lst.ToArray()), exc1);
							if (!continueOnError)
								return nr;
						}
					}
				}
				return nr;
			}
			finally
			{
				sess.Close();
			}

    	}
    	
    	public void SetParams(IDbCommand dbCmd,int row,bool preserve)
    	{
    		SetParams(dbCmd,row,preserve,null);
    	}
    	
    	public void SetParams(IDbCommand dbCmd,int row, bool preserve, ParameterCollection extras)
    	{
    		// Only OracleCommand is supported; any other command type throws InvalidCastException
    		// here.
    		OracleCommand cmd=(OracleCommand)dbCmd;
    		// With preserve true, existing parameters of the same name are overwritten and others
    		// are kept, so repeated calls on one command only refresh values.
    		if (!preserve) cmd.Parameters.Clear();
    		for (int i=0;i<Fields.Count;i++)
    		{
                // PAPO_CODI is bound only when UsePapo is set, matching the column lists from
                // GetUsedFields.
                if (!_usePapo && Fields[i] == "PAPO_CODI") continue;
    			if (IsExcluded(Fields[i])) continue;
    			if (cmd.Parameters.Contains(Fields[i])) cmd.Parameters[Fields[i]].Value=Values[row][i] ?? DBNull.Value;
    			else cmd.Parameters.AddWithValue(Fields[i],Values[row][i] ?? DBNull.Value);
    		}
    		// Extra parameters are added after the row values.
    		if (extras!=null) extras.FillParams(cmd,false);
    	}

       /// <summary>
       /// Lists the column names that the SQL builders use: all fields minus PAPO_CODI (unless
       /// UsePapo) and minus excluded names. List.Remove drops only the first occurrence of each
       /// name.
       /// </summary>
       public String[] GetUsedFields()
   		{
   			List<String> l = new List<string>(Fields);
   			if (!_usePapo) l.Remove("PAPO_CODI");
   			CreateExcluded();
   			foreach (string s in _excList) l.Remove(s);
   			return l.ToArray();
      	}
      	
       public string GetInsertCommand()
    	{
    		return GetInsertCommand(String.Empty);
    	}

       /// <summary>
       /// Joins names into an equality filter. For example, ID and CODE give "ID=:ID AND
       /// CODE=:CODE", and an empty list gives an empty string.
       /// </summary>
       public static String PrepareFilter(IEnumerable<String> lst)
    	{
    		StringBuilder sb=new StringBuilder();
    		foreach (string s in lst)
    		{
    			if (sb.Length>0) sb.Append(" AND ");
    			sb.Append(s).Append("=:").Append(s);
    		}
    		return sb.ToString();
    	}
    	
    	/// <summary>
    	/// Example: with used fields ID, NAME and AGE and key ID, this gives "UPDATE T SET
    	/// NAME=:NAME,AGE=:AGE WHERE ID=:ID". The WHERE clause comes from the keys as passed, even
    	/// those not in the used fields.
    	/// </summary>
    	public String GetUpdateCommand(String table,params String[] keys)
    	{
    		if (table==String.Empty) table=Table;
    		String[] fields=GetUsedFields();
    		String res="UPDATE "+table +" SET ";
    		List<String> lstKey=new List<string>(keys);
    		bool f=true;
    		foreach (string s in fields)
    		{
    			if (lstKey.Contains(s)) continue;
    			if (!f) res+=",";
    			else f=false;
    			res=res+s+"=:"+s;
    		}
    		if (lstKey.Count>0)
    		{
    			res+=" WHERE ";
    			f=true;
    			res+=PrepareFilter(lstKey);
    		}
    		return res;
    	}
    	
    	/// <summary>
    	/// Keys become the ON condition and the other used fields become the SET list; every used
    	/// field is inserted. With fields ID and NAME and key ID, this gives ON (ID=:ID), UPDATE
    	/// SET NAME=:NAME, and INSERT (ID,NAME) VALUES (:ID,:NAME). A key missing from the used
    	/// fields does not appear in the ON clause.
    	/// </summary>
    	public String GetMergeCommand(String table,params String[] keys)
    	{
    		StringBuilder sf=new StringBuilder();
    		StringBuilder sp=new StringBuilder();
    		StringBuilder su = new StringBuilder();
    		StringBuilder sn=new StringBuilder();
    		
    		if (table==String.Empty) table=Table;
    		String [] fields=GetUsedFields();
    		List<String> lstKey=new List<string>(keys);
    		foreach (String fld in fields)
    		{
    			if (sf.Length>0) 
    			{
    				sf.Append(",");
    				sp.Append(",");
    			}
    			sf.Append(fld);
    			sp.Append(":").Append(fld);
    			StringBuilder sw;
    			String sx;
    			if (lstKey.Contains(fld))
    			{
    				sw=sn;
    				sx=" AND ";
    			}	else
    			{
    				sw=su;
    				sx=",";
    			}
    			if (sw.Length > 0) sw.Append(sx);
    			sw.Append(fld).Append("=:").Append(fld);
    		}
    		// When every used field is a key there is nothing to update, so the MATCHED branch is
    		// left out.
    		if (su.Length > 0)
    			return String.Format("MERGE INTO {0} USING DUAL ON ({1})\n WHEN MATCHED THEN UPDATE SET {2}\n WHEN NOT MATCHED THEN INSERT ({3}) VALUES ({4})", table, sn, su, sf, sp);
    		else
    			return String.Format("MERGE INTO {0} USING DUAL ON ({1})\nWHEN NOT MATCHED THEN INSERT ({2}) VALUES ({3})", table, sn, sf, sp);
    	}
       
    	/// <summary>
    	/// Filters on every used field, so a row is deleted only where all its bound values match.
    	/// </summary>
    	public String GetDeleteCommand(String table)
    	{
    		if (table==String.Empty) table=Table;
    		String[] fields=GetUsedFields();
    		return "DELETE "+table+(fields.Length!=0 ? " WHERE "+PrepareFilter(fields): String.Empty);
    	}
    	
     	/// <summary>
     	/// Extra column names go before the used fields, so extra X with fields A and B gives
     	/// "INSERT INTO T (X,A,B) VALUES (:X,:A,:B)". Values for the extra columns must be bound
     	/// separately, for example through the extras collection of SetParams.
     	/// </summary>
     	public String GetInsertCommand(String table,params String[] extra)
    	{
    		if (table==String.Empty) table=Table;
    		String[] fields=GetUsedFields();
    		return "INSERT INTO "+table +" ("+(extra!=null && extra.Length>0 ? String.Join(",",extra)+"," : String.Empty) + String.Join(",",fields) +") VALUES (:"+ (extra!=null && extra.Length>0 ? String.Join(",:",extra)+",:" : String.Empty) + String.Join(",:",fields)+")";
    	}

       #region INamedDataProvider Members

        object[] INamedDataProvider.GetKey()
        {
            return null;
        }

        object INamedDataProvider.this[string name]
        {
            // Reads from the row at LastProcessed. That is the current row inside Insert or Merge,
            // and the last row read after Fill.
            get { return GetValue(LastProcessed, name); }
            set { throw new NotSupportedException(); }
        }

        #endregion
        #region ISerializable Members

        /// <summary>
        /// Restores state from the single byte array stored under "B" by GetObjectData.
        /// </summary>
        protected BlockObject (System.Runtime.Serialization.SerializationInfo info,System.Runtime.Serialization.StreamingContext context)
        {
           Byte[] buf=(Byte[])info.GetValue("B",typeof(Byte[]));
           if (buf!=null)
           {
           	    using (System.IO.MemoryStream m=new System.IO.MemoryStream(buf))
           	    {
           	    	FromStream(m);
           	    }
           }
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            using (System.IO.MemoryStream m=new System.IO.MemoryStream()) 
            {
            	ToStream(m);
            	// ToArray still works after ToStream has closed the MemoryStream.
            	Byte[] buf=m.ToArray();
            	info.AddValue("B",buf);
            }
        }

        #endregion
    }
    /// <summary>
    /// Keeps objects of T in a list sorted by string key, so ToArray and FirstValue follow key
    /// order. The type mapping for T is looked up once per instance.
    /// </summary>
    public class NewDataSet<T> : SortedList<string, T> where T : new()
    {
        private CNewSession.TypeMapping m_map;

        #region Constructor
        public NewDataSet()
        {
            m_map = CNewSession.TypeMapping.GetMapping(typeof(T));
        }
        #endregion


        #region public methods


        public T[] ToArray()
        {
            T[] a = new T[Values.Count];
            if (a.Length > 0) Values.CopyTo(a, 0);
            return a;
        }

        public T FirstValue
        {
            get
            {
                // An empty set yields default(T), not an exception.
                if (Count == 0) return default(T);
                return Values[0];
            }

        }

       private T _lastData;

       public T LastReadData
       {
           get { return _lastData; }
           internal set { _lastData = value; }
       }


       /// <summary>
       /// Builds the lookup key by wrapping each value in pipes. For example, Find(5,"A") looks up
       /// "|5|A|", and a null value adds nothing between its pipes. Returns default(T) when no
       /// entry has that exact key.
       /// </summary>
       public T Find(params  object[] kfields)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append('|');
            foreach (object o in kfields)
            {
                sb.Append(o).Append('|');
            }
            string s = sb.ToString();
            T res;
            this.TryGetValue(s, out res);
            return res;
        }

        /// <summary>
        /// The entry is stored under the key string returned by the session's insert, replacing any
        /// entry already under that key.
        /// </summary>
        public void InsertData(CNewSession sess, T obj, bool generateKey)
        {
               string s = sess.InsertData<T>(obj, generateKey);
               this[s] = obj;
        }

        public void ReadData(CNewSession sess,  params  object[] pars)
        {
            sess.LoadData<T>(this, false, pars);
        }

        public void LoadData(CNewSession sess, ParameterCollection parcol, int numrec)
        {
            LoadData(sess, parcol, numrec,false);
        }

        public void LoadData(CNewSession sess, ParameterCollection parcol, int numrec, bool lockRow)
        {
            // Forwards to the session's loader with an empty string argument, letting it fill this
            // set with up to numrec rows.
            sess.LoadData<T>(this, parcol, String.Empty, numrec,lockRow);
        }

        #endregion

   
    }
    
}
