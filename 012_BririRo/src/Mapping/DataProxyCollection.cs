/*
 * Keeps pending DataProxy instances indexed by the key of the object each one stands for.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BririRo.Mapping
{
	public class DataProxyCollection : KeyedCollection<MemberKeyValue, DataProxy>
	{
		protected override MemberKeyValue GetKeyForItem (DataProxy item)
		{
			return item.ObjectKey;
		}

		/// <summary>
		/// Hands the loaded object to the matching proxy and drops that proxy, so later lookups for
		/// the key find none.
		/// </summary>
		public void Update (MemberKeyValue key, object obj)
		{
			// The collection creates Dictionary only when an item is added, so an empty collection
			// reports no match.
			if (Dictionary != null) {
				DataProxy p;
				if (Dictionary.TryGetValue (key, out p)) {
					p.RealObject = (MarshalByRefObject)obj;
					base.Remove (p);
				}
			}
		}

		public bool TryGetValue (MemberKeyValue key, out DataProxy proxy)
		{
			if (Dictionary != null) {
				return Dictionary.TryGetValue (key, out proxy);		
			} else {
				proxy = null;
				return false;
			}
		}
	}
}
