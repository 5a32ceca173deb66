/*
 * Base mapping between one member of a mapped type and its owning ObjectMap, reading and writing
 * the member through a MemberAccesHelper built from its MemberInfo.
 */
using System;
using System.Reflection;
using BririRo.Support;

namespace BririRo.Mapping
{
	public class MemberMap
	{
		/// <summary>
		/// Static and shared by every map; MemberValueMap overwrites it with the field being set.
		/// </summary>
		public static string LogInfo = String.Empty;

		protected MemberAccesHelper _member;
		private ObjectMap _owner;
		private int _index;

		public ObjectMap Owner {
			get { return _owner; }
		}

		/// <summary>
		/// The context is accepted for the signature shared with subclasses but is not used here;
		/// the value is written as given.
		/// </summary>
		public void SetValue(DataAccessContext context, object obj, object value)
		{
			_member.SetValue(obj, value);
		}

		public object GetValue(DataAccessContext context, object obj)
		{
			return _member.GetValue(obj);
		}

		public Type ValueType
		{
			get { return _member.ValueType; }
		}

		public MemberInfo Info
		{
			get { return _member.MemberInfo; }
		}

		public int Index
		{
			get { return _index; }
		}

		public MemberMap(ObjectMap owner, MemberInfo info, int index)
		{
			_owner = owner;
			_member = MemberAccesHelper.GetAccessHelper(info);
			_index = index;
		}

		public override string ToString()
		{
			return Info.Name;
		}
	}
}
