/*
 * Holds named query parameters in insertion order. It turns them into Oracle command parameters,
 * WHERE-clause fragments and INSERT or MERGE statements. Each Parameter is stored twice: once in a
 * dictionary keyed by Name for lookup, and once in a list whose order drives enumeration, filters
 * and binding. AddParameter and Clear keep the two in step. Collections are usually built with the
 * static Set and chained Add calls. They are then bound to an OracleCommand by FillParamData, or
 * rendered by GetParFilter and GetMergeCommand, whose ":Name" placeholders match the names
 * FillParamData binds.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace DataObjects
{
	public class ParameterCollection : IEnumerable
	{
        /// <summary>
        /// Each Parameter is copied with its own Clone. Value objects are assigned by reference,
        /// not duplicated.
        /// </summary>
        public ParameterCollection Clone()
        {
            ParameterCollection pars2 = new ParameterCollection();
            foreach (Parameter par in _lstPar)
            {
                pars2.AddParameter(par.Clone());
            }
            return pars2;
        }

        public void Clear()
        {
            _pars.Clear();
            _lstPar.Clear();
        }

		protected Parameter AddParameter(Parameter par)
		{
			// Dictionary.Add throws on a duplicate name before the list is touched, so the two
			// stores stay consistent.
			_pars.Add(par.Name,par);
            _lstPar.Add(par);
			return par;
		}
        protected Parameter AddParameter(string name, string field, EParaOper oper, object val)
        {
            Parameter p = new Parameter(name, field, oper, val);
            // Only string values get a type, and FillParamData maps that type to
            // OracleType.VarChar. Other values leave the type to the provider.
            if (val is string)
                p.DbType = DbType.String;
            return AddParameter(p);
        }
        /// <summary>
        /// Uses the name as the column name with Equal, and returns this so calls can be chained.
        /// </summary>
        public ParameterCollection Add(string name, object val)
        {
            AddParameter(name, name, EParaOper.Equal, val);
            return this;
        }
        public ParameterCollection Add(string name, string field, EParaOper oper, object val)
        {
            AddParameter(name, field, oper, val);
            return this;
        }
        public static ParameterCollection Set(string name, object val)
        {
            return Set(name, name, EParaOper.Equal, val);
        }
        public static ParameterCollection Set(string name, string field, EParaOper oper, object val)
        {
            ParameterCollection pars = new ParameterCollection();
            return pars.Add(name, field, oper, val);
        }
        /// <summary>
        /// Pairs fields and values by index, so values needs at least as many items as fields.
        /// </summary>
        public static ParameterCollection Set(string[] fields, object[] values)
        {
            ParameterCollection pars = new ParameterCollection();
            for (int i = 0; i < fields.Length; i++)
            {
                pars.Add(fields[i], values[i]);
            }
            return pars;
        }
        public bool ContainsKey(string key)
        {
            return _pars.ContainsKey(key);
        }
        public Parameter this[string name]
        {
            get
            {
                Parameter par;
                // Reading an unknown name adds a new null parameter, so a lookup can grow the
                // collection. Use ContainsKey to test without adding.
                if(!_pars.TryGetValue(name,out par))
                    par = AddParameter(name, name, EParaOper.Equal, null);
                return par;
            }
        }
        public Parameter this[int index]
        {
            get
            {
                return _lstPar[index];
            }
        }
        public int Count
        {
            get { return _pars.Count; }
        }
        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return _lstPar.GetEnumerator();
        }
        #endregion
        /// <summary>
        /// Every column of the record becomes a parameter through the name indexer, and unknown
        /// names are added.
        /// </summary>
        public void GetFrom(IDataRecord reader)
		{
			for(int i=0;i<reader.FieldCount;i++)
			{
				string name = reader.GetName(i);
				//obtiene el parámetro con ese nombre (crea uno nuevo si no lo encuentra)
				this[name].Value = reader[i];
			}
		}
		public void FillParams(IDbCommand cmd)
		{
			FillParamData((OracleCommand)cmd);
		}
        public void FillParams(IDbCommand cmd,bool excludeNull)
        {
            FillParamData((OracleCommand)cmd,excludeNull);
        }
        public void FillParams(IDbCommand cmd, bool excludeNull, bool keyOnly)
        {
            FillParamData((OracleCommand)cmd, excludeNull, keyOnly);
        }

		public void FillParamData(OracleCommand cmd)
        {
            FillParamData(cmd, false, false);
        }
        public void FillParamData(OracleCommand cmd, bool excludeNull)
        {
            FillParamData(cmd, excludeNull, false);
        }
		/// <summary>
		/// A command that starts with no parameters gets each new one appended. Otherwise a
		/// parameter of the same name is removed first, so rebinding a reused command replaces old
		/// values instead of duplicating them.
		/// </summary>
		public void FillParamData(OracleCommand cmd,bool excludeNull,bool keyOnly)
		{
            bool addToCmd = (cmd.Parameters.Count==0);

			foreach(Parameter par in _lstPar)
			{
				// & binds tighter than ||, so a parameter is skipped when it is null and
				// excludeNull is set, or when it is not a key and keyOnly is set.
				if(par.IsNull & excludeNull || !par.IsKey & keyOnly)
					continue;
				object val = par.Value;
				OracleParameter para = null;
					para = cmd.CreateParameter();
					para.ParameterName = par.Name;
				    para.Value = par.Value;
				    para.Direction = par.Direction;
					if(par.HasType)
					{
                        // Strings are bound as VarChar through OracleType, and other set types go
                        // through DbType.
                        if (par.DbType == DbType.String)
                            para.OracleType = OracleType.VarChar;
                        else
						    para.DbType = par.DbType;
					}
					// The size is applied only when one was set, since -1 means none.
					if(par.HasSize)
						para.Size = par.ParameterSize;

				if (!addToCmd)
				{
                    if (cmd.Parameters.Contains(par.Name)) cmd.Parameters.RemoveAt(par.Name);
				}
                cmd.Parameters.Add(para);
			}
		}
        /// <summary>
        /// Example: parameters A and B give "A IS NOT NULL AND B IS NOT NULL". It uses Name, not
        /// FieldName.
        /// </summary>
        public string GetNotNullFilter()
        {
            if(_lstPar.Count>0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (Parameter par in _lstPar)
                {
                    if(sb.Length>0) sb.Append(" AND ");
                    sb.Append(par.Name).Append(" IS NOT NULL");
                }
                return sb.ToString();
            }
            else return string.Empty;
        }
        /// <summary>
        /// Example with treatNull true: A=1 (Equal) and B null (Equal) give "A=:A AND B IS NULL".
        /// With treatNull false, B would give "B=:B" and be bound as DBNull.
        /// </summary>
        public string GetParFilter(bool treatNull,bool onlyKeys)
		{
            if (_lstPar.Count > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (Parameter par in _lstPar)
                {
                    if (onlyKeys && !par.IsKey)
                        continue;
                    // The skip happens before " AND " is appended, so an omitted term leaves no
                    // dangling connector.
                    if (par.IsNull & treatNull && par.Operator != EParaOper.Equal && par.Operator != EParaOper.NotEqual)
                        continue;
                    if (sb.Length > 0) sb.Append(" AND ");
                    // A null with another operator adds no term.
                    if (par.IsNull & treatNull)
                    {
                        if (par.Operator == EParaOper.Equal || par.Operator == EParaOper.NotEqual)
                        {
                            sb.Append(par.FieldName).Append(" IS");
                            if (par.Operator == EParaOper.NotEqual)
                                sb.Append(" NOT");
                            sb.Append(" NULL");
                        }
                    }
                    else
                    {
                        sb.Append(par.FieldName);
                        switch (par.Operator)
                        {
                            case EParaOper.NotEqual: sb.Append("<>:"); break;
                            case EParaOper.Equal: sb.Append("=:"); break;
                            case EParaOper.LessThan: sb.Append("<:"); break;
                            case EParaOper.GreatThan: sb.Append(">:"); break;
                            case EParaOper.LessOrEqual: sb.Append("<=:"); break;
                            case EParaOper.GreatOrEqual: sb.Append(">=:"); break;
                        }
                        sb.Append(par.Name);
                    }
                }
                return sb.ToString();
            }
            else
                return string.Empty;
		}
        public string GetParFilter(bool treatNull)
        {
            return GetParFilter(treatNull,false);
        }
        /// <summary>
        /// The ON filter uses key parameters only. With no keys a plain INSERT is built. Example:
        /// key ID and non-key NAME on table T give MERGE INTO T USING DUAL ON (ID=:ID), updating
        /// NAME=:NAME or inserting (ID,NAME) VALUES (:ID,:NAME).
        /// </summary>
        public string GetMergeCommand(string table)
        {
            string filter = GetParFilter(false, true);
            List<string> lstf= new List<string>();
            List<string> lstc = new List<string>();
            List<string> lstu = new List<string>();
            foreach (Parameter p in this)
            {
                // Insert columns use FieldName and their values Name, as the update does.
                lstf.Add(p.Name);
                lstc.Add(p.FieldName);
                if (!p.IsKey)
                lstu.Add(p.FieldName + "=:" + p.Name);
            }
            string[] fields= lstf.ToArray();
            string[] columns = lstc.ToArray();
            string ret = null;
            if(string.IsNullOrEmpty(filter))
                ret=string.Format("INSERT INTO {0}\n({1})\nVALUES\n(:{2})",table,string.Join(",",columns),string.Join(",:",fields));
            else
                ret = string.Format("MERGE INTO {0} USING DUAL ON ({1})\n WHEN MATCHED THEN UPDATE SET {2}\n WHEN NOT MATCHED THEN INSERT\n({3})\nVALUES\n(:{4})",
                table, filter, string.Join(",", lstu.ToArray()), string.Join(",", columns), string.Join(",:", fields));
            return ret;
        }

        /// <summary>
        /// Lookup by name. Always holds the same Parameter objects as _lstPar.
        /// </summary>
        private Dictionary<string, Parameter> _pars = new Dictionary<string, Parameter>();
        /// <summary>
        /// Insertion order, used by enumeration, filters, merge text and binding.
        /// </summary>
        private List<Parameter> _lstPar = new List<Parameter>();
    }
    /// <summary>
    /// One named value with its column, comparison operator and binding metadata. Name is the
    /// placeholder, and FieldName is the column used in filters.
    /// </summary>
    public class Parameter
    {
        #region Propiedades de Parameter
        public EKeyGenerated KeyGenerated { get; set; }
        /// <summary>
        /// Read by the keyOnly and onlyKeys options and by GetMergeCommand.
        /// </summary>
        public bool IsKey { get; set; }
        public string Name
        {
            get { return m_name; }
        }
        public string FieldName
        {
            get { return m_fieldName; }
        }
        /// <summary>
        /// Value of the parameter. 
        /// DBNull if null or not supplied.
        /// </summary>
        public object Value
        {
            get { return m_value??System.DBNull.Value; }
            // Assigning a value calls the HasType setter with true, which clears _dbType. After
            // any assignment HasType reads false and the provider infers the type.
            set { m_value = value; HasType = true; }
        }
        public EParaOper Operator
        {
            get { return m_oper; }
        }

        public ParameterDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }
        /// <summary>
        /// The getter unboxes _dbType, so reading it while HasType is false throws. Check HasType
        /// first.
        /// </summary>
        public DbType DbType 
        {
            get {return (DbType)_dbType;}
            set { _dbType = value; }
        }
        public bool HasType
        {
            get { return _dbType != null; }
            set { if (value) _dbType = null; }
        }
        public int ParameterSize
        {
            get { return _parSize; }
            set { _parSize = value; }
        }
        /// <summary>
        /// -1 is the sentinel for an unset size.
        /// </summary>
        public bool HasSize
        {
            get { return _parSize != -1; }
        }
        #endregion
        /// <summary>
        /// if value is null or not supplied
        /// </summary>
        public bool IsNull
        {
            get { return Value == System.DBNull.Value; }
            // Setting false has no effect. A value can be restored only through Value.
            set { if (value) m_value = System.DBNull.Value; }
        }

        ParameterDirection _direction = ParameterDirection.Input;
        /// <summary>
        /// Boxed so that null can mean no type was chosen.
        /// </summary>
        object _dbType = null;
        int _parSize = -1;

        public Parameter(string name, string fieldName, EParaOper oper, object val)
        {
            m_name = name;
            m_fieldName = fieldName;
            m_value = val;
            m_oper = oper;
        }
        public Parameter(string name, object val)
            : this(name, name, EParaOper.Equal, val )
        {
        }
        private Parameter()
        { }

        #region protected data members
        string m_name;
        string m_fieldName;
        object m_value;
        EParaOper m_oper;
        #endregion

        /// <summary>
        /// Uses the private constructor and copies name, column, value, operator, direction, type
        /// and size field by field.
        /// </summary>
        public Parameter Clone()
        {
            Parameter ret = new Parameter();
            ret.m_name = this.m_name;
            ret.m_fieldName = this.m_fieldName;
            ret.m_value = this.m_value;
            ret.m_oper = this.m_oper;
            ret._direction = this._direction;
            ret._dbType = this._dbType;
            ret._parSize = this._parSize;
            return ret;
        }
        public void ToBuffer(System.IO.BinaryWriter bw)
        {
        }
        public void FromBuffer(System.IO.BinaryReader br)
        {
        }
        /// <summary>
        /// DBNull prints as an empty string, so a null parameter renders as "Name=".
        /// </summary>
        public override string ToString()
        {
            return Name + "=" + Value.ToString();
        }
    }
}
