/*
 * Keyed collections of member maps, looked up by member name, with a variant for value maps that
 * can also search by field and checks key ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BririRo.Mapping
{
	public class MemberBaseCollection<TMember> : System.Collections.ObjectModel.KeyedCollection<string, TMember> where TMember : MemberMap
	{
		protected override string GetKeyForItem(TMember item)
		{
			return item.Info.Name;
		}

		/// <summary>
		/// Dictionary stays null until KeyedCollection builds its lookup table, so an empty
		/// collection reports not found instead of throwing.
		/// </summary>
		public bool TryGetValue(string key, out TMember value)
		{
			if (Dictionary != null) return Dictionary.TryGetValue(key, out value);
			else
			{
				value = default(TMember);
				return false;
			}
		}
	}

	public class MemberValueMapCollection : MemberBaseCollection<MemberValueMap>
	{
		private ObjectMap _objectMap;
		public ObjectMap ObjectMap { get { return _objectMap; } }
		public MemberValueMapCollection(ObjectMap map)
		{
			_objectMap = map;
		}

		/// <summary>
		/// Linear search; returns null when no map uses that field.
		/// </summary>
		public MemberValueMap GetMapByField(string field)
		{
			return this.Items.FirstOrDefault(x => x.FieldName == field);
		}
		protected override void SetItem(int index, MemberValueMap item)
		{
			// When an item is replaced at an index, a key member may only follow another key
			// member; for example, a key item at index 2 after a non-key item at 1 throws.
			if (item.IsKey && index > 0 && !Items[index - 1].IsKey)
				throw new ArgumentException("Invalid definition: Keys must be the first to be declared");
			base.SetItem(index, item);
		}
	}
	public class MemberRefManyMapCollection : MemberBaseCollection<MemberRefManyMap>{}
	public class MemberRefMapCollection : MemberBaseCollection<MemberRefMap> { }



}
