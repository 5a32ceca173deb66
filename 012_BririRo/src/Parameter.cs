/*
 * Holds one named query parameter: its value, the field it is compared against, a comparison
 * operator, and an optional direction, database type and size that a command builder can apply.
 * Guid values are converted on the way in, and a missing value reads back as DBNull.
 */
using System;
using System.Data;
using BririRo.Mapping;

namespace BririRo
{
	public class Parameter
	{
		string m_name;
        string m_fieldName;
		object m_value;
        EParaOper m_oper;
        ParameterDirection _direction = ParameterDirection.Input;
        /// <summary>
        /// Null means no type was set, and HasType reports this; reading DbType while it is null
        /// throws, because the unboxing cast fails on null.
        /// </summary>
        object _dbType = null;
        /// <summary>
        /// The value -1 marks that no size was given, and HasSize tests for it.
        /// </summary>
        int _parSize = -1;

        public string Name
        {
			get { return m_name; }
		}
        public string FieldName
        {
            get { return m_fieldName;  }
        }

		public object Value
        {
			// A stored null is reported as DBNull, so IsNull is true whether null or DBNull was
			// stored.
			get { return m_value ?? DBNull.Value; }
			set { SetValue(value); }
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
        public DbType DbType
        {
            get { return (DbType)_dbType; }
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
        public bool HasSize
        {
            get { return _parSize != -1; }
        }
        public bool IsNull
        {
            get { return Value == DBNull.Value; }
            set { if (value) m_value = DBNull.Value; }
        }
		public Parameter(string name, string fieldName, EParaOper oper, object val)
        {
			m_name = name;
            m_fieldName = fieldName;
			SetValue(val);
            m_oper = oper;
        }

        /// <summary>
        /// Shortcut for the case where the field name equals the parameter name and the operator is
        /// Equal.
        /// </summary>
        public Parameter(string name, object val)
            : this(name, name, EParaOper.Equal, val)
        {
        }

        void SetValue(object val)
        {
            if (val != null)
            {
                if (val.GetType() == typeof(Guid))
                    m_value = GuidConvert.ToDBValue((Guid?)(Guid)val);
                else if (val.GetType() == typeof(Guid?))
                    m_value = GuidConvert.ToDBValue((Guid?)val);
                else
                    m_value = val;
            } else
                m_value = null;
        }

	}
	
}
