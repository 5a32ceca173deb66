/*
 * Collects query parameters in insertion order, then either copies them onto an ADO.NET command or
 * turns them into a WHERE-style filter string. A dictionary gives lookup by name, while a parallel
 * list keeps the order used for enumeration, index access and output; AddParameter and Clear
 * change both together. Add returns the collection so calls can be chained, and the static Set
 * methods start a new chain. Filter clauses refer to each parameter by its name after a colon, and
 * FillParamData binds values under the same names.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using GalreNex;

namespace BririRo
{
    /// <summary>
    /// usage: BaseCommand.AddParameters(par.Add(name,val).Add(name,val));
    /// </summary>
    public class ParameterCollection : IEnumerable
    {
        /// <summary>
        /// Both containers must stay in step: each parameter goes into both, so Count taken from
        /// the dictionary matches the list behind the int indexer.
        /// </summary>
        Dictionary<string, Parameter> _pars = new Dictionary<string, Parameter>();
        List<Parameter> _lstPar = new List<Parameter>();
        public void Clear()
        {
            _pars.Clear();
            _lstPar.Clear();
        }

        protected Parameter AddParameter(string name, string field, EParaOper oper, object val)
        {
            Parameter par = new Parameter(name, field, oper, val);
            // Dictionary.Add throws ArgumentException on a repeated name before the list is
            // touched, so a duplicate leaves the collection unchanged.
            _pars.Add(name, par);
            _lstPar.Add(par);
            return par;
        }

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
            ParameterCollection list = new ParameterCollection();
            return list.Add(name, field, oper, val);
        }

        public static ParameterCollection Set(string[] fields, object[] values)
        {
            ParameterCollection list = new ParameterCollection();
            // The loop runs over fields, so values must hold at least as many entries; any extra
            // values are ignored.
            for (int i = 0; i < fields.Length; i++)
            {
                list.Add(fields[i], values[i]);
            }
            return list;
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
                // Reading an unknown name adds a new Equal parameter with a null value, so a plain
                // lookup can grow the collection.
                if (!_pars.TryGetValue(name, out par)) par = AddParameter(name, name, EParaOper.Equal, null);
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
        public IEnumerator GetEnumerator()
        {
            return _lstPar.GetEnumerator();
        }
        public void GetFrom(IDataRecord reader)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string key = reader.GetName(i);
                // Each column name in the record must already be a key here; an unknown column
                // throws KeyNotFoundException from the dictionary indexer.
                _pars[key].Value = reader[i];
            }
        }

        public static IDataParameter AddWithValue(IDbCommand cmd, Parameter par)
        {
            return AddWithValue(cmd, par.Name, par.Value);
        }

        public static IDataParameter AddWithValue(IDbCommand cmd, string name, object value)
        {
            IDataParameter param = cmd.CreateParameter();
            param.ParameterName = name;
            SetWithValue(param, value);
            cmd.Parameters.Add(param);
            return param;
        }
        public static IDataParameter SetWithValue(IDataParameter parameter, object value)
        {
            parameter.Value = value ?? DBNull.Value;
            // Null and DBNull keep the provider's default DbType; any other value gets a type
            // mapped from its runtime type.
            if (value == null || DBNull.Value.Equals(value)) return parameter;
            parameter.DbType = DataUtils.Translate(value.GetType());
            return parameter;
        }

        public void FillParamData(IDbCommand cmd)
        {
            FillParamData(cmd, false);
        }

        public void FillParamData(IDbCommand cmd,bool excludeNull)
        {
            FillParamData(cmd, excludeNull, null);
        }

        public void FillParamData(IDbCommand cmd, bool excludeNull, IDbFactory factory)
        {
            // This is checked once, before the loop. A command that started empty gets every
            // parameter added without a Contains lookup, while a command that already has
            // parameters reuses those with matching names and only replaces their value.
            bool parEmpty = cmd.Parameters.Count == 0;
            foreach (Parameter item in _lstPar)
            {
                // With excludeNull set, parameters holding null or DBNull are left off the command
                // entirely.
                if (item.IsNull & excludeNull) continue;
                object val = item.Value;
                IDataParameter par = null;
                if (parEmpty)
				{
					par = AddWithValue(cmd, item);
				} else {
                    if (cmd.Parameters.Contains(item.Name))
                    {
                        par = (IDataParameter)cmd.Parameters[item.Name];
                        par.Value = val;
                    } else
                    {
                        par = AddWithValue(cmd, item);
                    }
                }
                par.Direction = item.Direction;
				// An explicit DbType set on the Parameter overrides the one derived from the
				// value's type.
				if (item.HasType)
					par.DbType = item.DbType;
            }
        }

        public string GetParFilter(bool treatNull)
        {
            if (_lstPar.Count > 0)
            {
                StringBuilder strSql = new StringBuilder();
                foreach (Parameter item in _lstPar)
                {
                    // For example, with treatNull set, a null Equal on field A gives 'A IS NULL'
                    // and a null NotEqual gives 'A IS NOT NULL'; without treatNull, a null is
                    // written as 'A=:name' like any other value.
                    if (item.IsNull & treatNull && item.Operator != EParaOper.Equal && item.Operator != EParaOper.NotEqual)
                        continue;
                    if (strSql.Length > 0) strSql.Append(" AND ");
                    if (item.IsNull & treatNull)
                    {
                        // A null with LessThan or GreatThan adds no clause, not even the " AND ".
                        if (item.Operator == EParaOper.Equal || item.Operator == EParaOper.NotEqual)
                        {								
                            strSql.Append(item.FieldName).Append(" IS");								
                            if (item.Operator == EParaOper.NotEqual) strSql.Append(" NOT");
                            strSql.Append(" NULL");							
                        }
					} else {
						strSql.Append(item.FieldName);
						switch (item.Operator)
						{
							case EParaOper.NotEqual:
								strSql.Append("<>:");
								break;
							case EParaOper.Equal:
								strSql.Append("=:");
								break;
							case EParaOper.LessThan:
								strSql.Append("<:");
								break;
							case EParaOper.GreatThan:
								strSql.Append(">:");
								break;
						}
						// Clauses are joined with AND and refer to the value through a
						// colon-prefixed placeholder; for example, Add("id", "T.ID",
						// EParaOper.LessThan, 5) yields 'T.ID<:id'.
						strSql.Append(item.Name);
					}
                }
                return strSql.ToString();
            }
            else return string.Empty;
        }
    }
}
