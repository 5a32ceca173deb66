using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace BririRo.Mapping
{
	/// <summary>
	/// The key members of one map, in the order they were declared; its values travel as a
	/// MemberKeyValue holding one value per member.
	/// </summary>
	public class MemberKey
	{
		private Type _type;
		private List<MemberValueMap> _members = new List<MemberValueMap>();
		private string[] _fields = null;

		public MemberKey(Type type)
		{
			_type = type;
		}

		public Type Type
		{
			get { return _type; }
		}

		public void Add(MemberValueMap member)
		{
			_members.Add(member);
			_fields = null;
		}

		public int Count
		{
			get { return _members.Count; }
		}

		public MemberValueMap this[int index]
		{
			get { return _members[index]; }
		}

		public IEnumerable<MemberValueMap> Members
		{
			get { return _members; }
		}

		/// <summary>
		/// Every column of every key member, members in order; a member spanning several columns
		/// gives all of them.
		/// </summary>
		public string[] Fields
		{
			get
			{
				if (_fields == null)
				{
					List<string> flds = new List<string>();
					foreach (MemberValueMap m in _members)
						flds.AddRange(m.GetFields());
					_fields = flds.ToArray();
				}
				return _fields;
			}
		}

		public string[] GetFields()
		{
			return Fields;
		}

		public bool ContainsField(string field)
		{
			return ByFieldName(field) != null;
		}

		/// <summary>
		/// The key member stored in that column, or null when no key member is.
		/// </summary>
		public MemberValueMap ByFieldName(string field)
		{
			foreach (MemberValueMap m in _members)
			{
				if (Array.IndexOf(m.GetFields(), field) != -1)
					return m;
			}
			return null;
		}

		/// <summary>
		/// Position of the key member whose property getter has this method name (such as
		/// "get_Id"), or -1; lets a proxy answer key reads without loading its object.
		/// </summary>
		public int IndexOfGetter(string methodName)
		{
			for (int i = 0; i < _members.Count; i++)
			{
				PropertyInfo pi = _members[i].Info as PropertyInfo;
				if (pi != null)
				{
					MethodInfo getter = pi.GetGetMethod(true);
					if (getter != null && getter.Name == methodName)
						return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The object's key as a MemberKeyValue of member values.
		/// </summary>
		public object GetValue(DataAccessContext context, object obj)
		{
			MemberKeyValue key = new MemberKeyValue(this);
			key.Values = new object[_members.Count];
			for (int i = 0; i < _members.Count; i++)
				key.Values[i] = _members[i].GetValue(context, obj);
			return key;
		}

		/// <summary>
		/// The object's key as a MemberKeyValue of database values.
		/// </summary>
		public object GetDBValue(DataAccessContext context, object obj)
		{
			MemberKeyValue key = new MemberKeyValue(this);
			key.Values = new object[_members.Count];
			for (int i = 0; i < _members.Count; i++)
				key.Values[i] = _members[i].GetDBValue(context, obj);
			return key;
		}

		/// <summary>
		/// Builds the key from database values starting at index, one value per key member.
		/// </summary>
		public MemberKeyValue GetKeyFromDB(object[] values, int index)
		{
			MemberKeyValue key = new MemberKeyValue(this);
			key.Values = new object[_members.Count];
			for (int i = 0; i < _members.Count; i++)
				key.Values[i] = _members[i].Convert.FromDB(values[index + i]);
			return key;
		}

		/// <summary>
		/// Builds the key from a record's columns starting at index, one column per key member.
		/// </summary>
		public MemberKeyValue GetKeyFromDB(IDataRecord record, int index)
		{
			MemberKeyValue key = new MemberKeyValue(this);
			key.Values = new object[_members.Count];
			for (int i = 0; i < _members.Count; i++)
				key.Values[i] = _members[i].Convert.FromRecord(record, index + i);
			return key;
		}
	}
}
