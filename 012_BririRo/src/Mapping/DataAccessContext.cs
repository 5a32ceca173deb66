/*
 * Carries the Session and a cache of objects by key for one data access pass.
 */
using System.Collections.Generic;

namespace BririRo.Mapping
{
	public class DataAccessContext
	{
		private Dictionary<MemberKeyValue, object> _objs = null;

		public object GetObjectByKey(MemberKeyValue key)
		{
			object obj = null;
			if (_objs != null) _objs.TryGetValue(key, out obj);
			return obj;
		}
		public void SetObjectByKey(MemberKeyValue key, object value)
		{
			// The dictionary is created on the first store, so GetObjectByKey returns null until
			// then; storing an existing key overwrites its object.
			if (_objs == null) _objs = new Dictionary<MemberKeyValue, object>();
			_objs[key] = value;
		}

		public Session Session
		{
			get;
			set;
		} 
	}
}
