/*
 * Defines how a member's value moves between objects and database columns. MemberValueMap converts
 * one field through a DataConvert and falls back to a default when conversion yields null.
 * MemberCompoundMap spans every field of another ObjectMap. MemberRefMap stores a referenced
 * object as that object's key fields and rebuilds it on load, through a proxy or the context's
 * Session. Multi-field methods take an index into a value array or record, plus a count of fields.
 */
using System;
using System.Reflection;

namespace BririRo.Mapping
{
	public abstract class MemberBaseValueMap : MemberMap
	{
		public abstract String[] GetFields();
		public abstract int FieldCount {get;}

		public MemberBaseValueMap(ObjectMap owner, MemberInfo info, int index) : base(owner, info, index) { }
		
		/// <summary>
		/// index is the first position of this member's fields in value, and cant is how many
		/// fields there are.
		/// </summary>
		public abstract void SetDBValues(DataAccessContext context, object obj, object[] value, int index, int cant);
		public abstract void SetDBValues(DataAccessContext context, object obj, System.Data.IDataRecord value, int index, int cant);
		
		public abstract void GetDBValues(DataAccessContext context, object obj, object[] returnValues, int index, int cant);

		public abstract object LoadValue(DataAccessContext context, System.Data.IDataRecord record);
	}

	public class MemberValueMap : MemberBaseValueMap
	{
		protected String[] _fieldName;
		protected DataConvert _convert;
		protected object _defaultValue;

		public override bool Equals(object obj)
		{
			MemberValueMap other = obj as MemberValueMap;
			return (other != null && other._member.MemberInfo.Equals(this._member.MemberInfo) && other._fieldName == this._fieldName);
		}

		public override int GetHashCode()
		{
			return (FieldName + Info.Name).GetHashCode();
		}

		public MemberValueMap(ObjectMap owner, MemberInfo info, string fieldName, int index) : this(owner, info, fieldName, index, null, null) { }

		public MemberValueMap(ObjectMap owner, MemberInfo info, string fieldName, int index, DataConvert convert, object defaultValue)			
			: base(owner, info, index)
		{
			_fieldName = new string[] { fieldName };
			// Without an explicit converter, one is chosen by the member's value type.
			_convert = convert ?? GetDataConvert();
			_defaultValue = defaultValue;
		}

		public DataConvert Convert
		{
			get { return _convert; }
		}

		public object DefaultValue
		{
			get { return _defaultValue; }
		}

		protected virtual DataConvert GetDataConvert()
		{
			return DataConvert.Get(ValueType);
		}

		/// <summary>
		/// True when the owner's key lists this member's first field.
		/// </summary>
		public bool IsKey { get { return Owner.Key.ContainsField(FieldName); } }
		public string FieldName
		{
			get { return _fieldName[0]; }
		}

		public virtual void SetDBValue(DataAccessContext context, object obj, object value)
		{
			// LogInfo is static, so this records the last field set across all maps.
			LogInfo = "SET " + FieldName;
			// Converters return null for DBNull, so a database null becomes DefaultValue, which is
			// itself null unless one was given.
			SetValue(context, obj, _convert.FromDB(value) ?? DefaultValue);
		}

		public virtual object GetDBValue(DataAccessContext context, object obj)
		{
			return _convert.ToDB(GetValue(context, obj));
		}

		public override string[] GetFields()
		{
			return _fieldName;
		}

		public override void SetDBValues(DataAccessContext context, object obj, object[] value, int index, int cant)
		{
			SetDBValue(context, obj, value[index]);
		}

		public override void SetDBValues(DataAccessContext context, object obj, System.Data.IDataRecord value, int index, int cant)
		{
			// The record overload ignores cant and reads the single column at index.
			SetValue(context, obj, _convert.FromRecord(value, index) ?? DefaultValue);
		}

		public override void GetDBValues(DataAccessContext context, object obj, object[] returnValues, int index, int cant)
		{
			returnValues[index] = GetDBValue(context, obj);
		}

		public override int FieldCount
		{
			get { return _fieldName.Length; }
		}

		public override object LoadValue(DataAccessContext context, System.Data.IDataRecord record)
		{
			// Reads the column by name rather than by position.
			return _convert.FromDB(record[_fieldName[0]]) ?? DefaultValue;
		}
	}

	public class MemberCompoundMap : MemberValueMap
	{
		private ObjectMap _comMap;

		public MemberCompoundMap(ObjectMap owner, MemberInfo info, int index, ObjectMap compound)
			: base(owner, info, "", index)
		{
			_comMap = compound;
			// Replaces the empty field passed to the base with all field names of the compound
			// map, so FieldCount and GetFields follow it and FieldName returns its first field.
			_fieldName = _comMap.GetAllFieldNames();
		}
	}

	public class MemberRefMap : MemberValueMap
	{
		private Type _refDefinition;
		private MemberKey _refMap;
		private string _tableOnRef;
		private string[] _fieldOnRef;
		private bool _createProxy = false;

		public MemberRefMap(ObjectMap owner, MemberInfo info, string fieldName, Type reference, string tableOnRef, string[] fieldOnRef, int index)
			: base(owner, info, fieldName, index)
		{
			// localFields and refFields are parallel lists that pair each local column with a key
			// column of the referenced type.
			string[] localFields = fieldName.Split(',');
			string[] refFields = fieldOnRef;
			
			_refDefinition = reference;
			_tableOnRef = tableOnRef;
			
			
			_fieldOnRef = ReferenceMap.Fields;
			_fieldName = new string[_fieldOnRef.Length];
			// Reorders the local columns to follow the referenced key's field order. With fields
			// "C_SUB,C_ID", refFields SUB,ID and key ID,SUB, j is 1 and then 0, which gives
			// C_ID,C_SUB.
			for (int i = 0; i < _fieldOnRef.Length; i++)
			{
				int j = 0;
				for (; j < refFields.Length; j++)
				{
					if (refFields[j].Equals(_fieldOnRef[i]))
					{
						break;
					}
				}
				_fieldName[i] = localFields[j];
			}
			Type mbr = typeof(MarshalByRefObject);
			bool forceProxy = false;
			Type refBase = reference.BaseType;
			// Walks the base types from the direct parent upward; any MarshalByRefObject ancestor
			// makes references load as proxies.
			for (; refBase != null; refBase = refBase.BaseType)
			{
				forceProxy = refBase.Equals(mbr);
				if (forceProxy) break;
			}

			this._createProxy = forceProxy;
		}
		public Type Reference
		{
			get { return _refDefinition; }
		}
		public bool CreateProxy
		{
			get { return _createProxy; }
		}

		public MemberKey ReferenceMap
		{
			// Resolved lazily from the first map of the referenced type's definition, and that
			// definition is created if absent.
			get { return _refMap ?? (_refMap = ObjectDefinition.GetDef(Reference).Maps[0].Key); }
		}
		public string TableOnReference
		{
			get { return _tableOnRef; }
		}
		public string[] FieldOnReference
		{
			get { return _fieldOnRef; }
		}

		public override object GetDBValue(DataAccessContext context, object obj)
		{
			object val = GetValue(context, obj);
			if (val != null)
			{
				// Only the first key member's value is returned, matching the single-column
				// SetDBValue.
				return ReferenceMap[0].GetDBValue(context, val);
			}
			else return System.DBNull.Value;
		}

		public override void GetDBValues(DataAccessContext context, object obj, object[] returnValues, int index, int cant)
		{
			object val = GetValue(context, obj);
			if (val != null)
			{
				for (int i = 0; i < cant; i++)
				{
					// Each referenced key member fills one slot, starting at index.
					ReferenceMap[i].GetDBValues(context, val, returnValues, i + index, 1);
				}
			}
			else
			{
				for (int i = 0; i < cant; i++)
				{
					returnValues[i + index] = System.DBNull.Value;
				}
			}
		}

		private void CompleteReference(DataAccessContext context, object obj, MemberKeyValue keyObj)
		{
			// Proxies take priority and are built even without a session. Otherwise the Session
			// loads the object, and with neither available the member is left unchanged.
			if (CreateProxy)
			{
				object refObj = Proxies.GenerateProxy(Reference, keyObj, context != null ? context.Session : null);
				SetValue(context, obj, refObj);
			}
			else if (context != null && context.Session != null)
			{
				object refObj = context.Session.GetObject(Reference, keyObj);
				SetValue(context, obj, refObj);
			}
		}

		public override void SetDBValue(DataAccessContext context, object obj, object value)
		{
			if (value == System.DBNull.Value || value == null) SetValue(context, obj, null);
			else
			{
				// Wraps the single value in an array so the key can be built from position 0.
				MemberKeyValue keyObj = ReferenceMap.GetKeyFromDB(new object[] { value }, 0);
				CompleteReference(context, obj, keyObj);
			}
		}

		public override void SetDBValues(DataAccessContext context, object obj, System.Data.IDataRecord value, int index, int cant)
		{
			// Only the first column is tested for DBNull before the key is read from index onward.
			if (value.IsDBNull(index)) SetValue(context, obj, null);
			else
			{
				MemberKeyValue keyObj = ReferenceMap.GetKeyFromDB(value, index);
				CompleteReference(context, obj, keyObj);
			}
		}
		public override void SetDBValues(DataAccessContext context, object obj, object[] value, int index, int cant)
		{
			if (value[index] == System.DBNull.Value || value[index] == null) SetValue(context, obj, null);
			else
			{
				MemberKeyValue keyObj = ReferenceMap.GetKeyFromDB(value, index);
				CompleteReference(context, obj, keyObj);
			}
		}
	}
}
