/*
 * Keeps one ObjectDefinition per mapped type in a static registry, each holding ObjectMaps keyed
 * by table name, and offers a fluent builder for filling them. GetDef and Def look up or create
 * definitions under a lock. The indexer and AddMap create a table's map on first use and give it
 * the next position, so the first table mapped becomes Maps[0], whose key GetKey and referencing
 * maps rely on. ObjectMapHelper resolves each member from a lambda and forwards it to the matching
 * ObjectMap method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BririRo.Mapping
{
	public class ObjectDefinition
	{
		/// <summary>
		/// Shared by all threads; each access below locks on the dictionary itself.
		/// </summary>
		private static Dictionary<Type, ObjectDefinition> _defs = new Dictionary<Type, ObjectDefinition>();
		public static void ClearDefinitions()
		{
			lock (_defs)
			{
				_defs.Clear();
			}
		}

		public static ObjectDefinition GetDef(Type typ, bool forceCreate)
		{
			lock (_defs)
			{
				ObjectDefinition def;
				if (!_defs.TryGetValue(typ, out def))
				{
					// With forceCreate false, an unknown type returns null and nothing is
					// registered.
					if (forceCreate)
					{
						def = new ObjectDefinition(typ);
						_defs.Add(typ, def);
					}
				}				
				return def;
			}
		}
		public static ObjectDefinition GetDef(Type typ)
		{
			return GetDef(typ, true);
		}

		public static ObjectDefinition Def<T>()
		{
			return GetDef(typeof(T));
		}
		public static ObjectMapHelper<T> Def<T>(string table)
		{
			ObjectDefinition def = GetDef(typeof(T));
			// A null or empty table selects the first map; otherwise the named map is found or
			// created.
			if (string.IsNullOrEmpty(table))
				return new ObjectMapHelper<T>(def.Maps[0]);
			else
				return new ObjectMapHelper<T>(def[table]);
		}

		public static ObjectMapHelper<T> Map<T>()
		{
			// Builds a map with no definition and no table, and it is not added to the registry.
			ObjectMap map = new ObjectMap(null, typeof(T), null, 0);
			return new ObjectMapHelper<T>(map);
		}

		

		private Type _targetType;
		private ObjectMapCollection _maps = new ObjectMapCollection();

		public ObjectDefinition(Type type)
		{
			_targetType = type;
		}

		public MemberValueMap GetMember(string member)
		{
			MemberValueMap result = null;
			foreach (var map in _maps)
			{
				// Maps are searched in order and the first one declaring the member wins; result
				// stays null when none does.
				if (map.Members.TryGetValue(member, out result))
					break;
			}

			return result;
		}
		public ObjectMap this[string table]
		{
			get
			{
				ObjectMap found;
				if (!Maps.TryGetValue(table, out found))
				{
					// Maps.Count before the add equals the new map's position in Maps.
					found = new ObjectMap(this, TargetType, table, Maps.Count);
					Maps.Add(found);
				}
				return found;
			}
		}

		public ObjectMapCollection Maps //This doesn´t change
		{
			get { return _maps; }
		}

		public Type TargetType
		{
			get { return _targetType; }
		}

		public object New()
		{
			// Needs a parameterless constructor on the target type.
			return Activator.CreateInstance(TargetType);
		}


		public void AddMap(string table, string field, string member)
		{
			ObjectMap found;
			if (!Maps.TryGetValue(table, out found))
			{
				found = new ObjectMap(this, TargetType, table, Maps.Count);
				Maps.Add(found);
			}
			found.AddMap(field, member);
		}


		public object GetKey(DataAccessContext context, object value)
		{
			// Keys come from the first table's map.
			return Maps[0].Key.GetValue(context, value);
		}
	}

	public class ObjectMapHelper<T>
	{
		private ObjectMap _map;
		public ObjectMap Map { get { return _map; } }

		public ObjectMapHelper(ObjectMap map)
		{
			_map = map;
		}

		/// <summary>
		/// Each builder method returns the same helper so that calls can be chained.
		/// </summary>
		public ObjectMapHelper<T> SetParentAsKey()
		{
			_map.ParentIsKey = true;
			return this;
		}
		public ObjectMapHelper<T> AddKey(string field, System.Linq.Expressions.Expression<Func<T, object>> func)
		{
			// ExpressionUtils extracts the member from the lambda, and true marks it as part of
			// the key.
			System.Reflection.MemberInfo info = BririRo.Support.ExpressionUtils.GetMember(func);
			_map.AddMap(field, info, true);
			return this;
		}

		public ObjectMapHelper<T> Add<TResult>(string field, System.Linq.Expressions.Expression<Func<T, TResult>> func, DataConvert convert, TResult defaultValue)
		{
			System.Reflection.MemberInfo info = BririRo.Support.ExpressionUtils.GetMember<T,TResult>(func);
			_map.AddMap(field, info, false, convert, defaultValue);
			return this;
		}
		public ObjectMapHelper<T> Add(string field, System.Linq.Expressions.Expression<Func<T, object>> func, DataConvert convert)
		{
			System.Reflection.MemberInfo info = BririRo.Support.ExpressionUtils.GetMember(func);
			_map.AddMap(field, info, false, convert);
			return this;
		}
		public ObjectMapHelper<T> Add(string field, System.Linq.Expressions.Expression<Func<T, object>> func)
		{
			System.Reflection.MemberInfo info = BririRo.Support.ExpressionUtils.GetMember(func);
			_map.AddMap(field, info, false);
			return this;
		}

		public ObjectMapHelper<T> AddKey<C>(System.Linq.Expressions.Expression<Func<T, C>> func, ObjectMapHelper<C> map)
		{
			System.Reflection.MemberInfo info = BririRo.Support.ExpressionUtils.GetMember(func);
			// Maps a member whose fields come from another helper's ObjectMap, here as part of the
			// key.
			_map.AddMap(info, true, map.Map);
			return this;
		}
		public ObjectMapHelper<T> Add<C>(System.Linq.Expressions.Expression<Func<T, C>> func, ObjectMapHelper<C> map)
		{
			System.Reflection.MemberInfo info = BririRo.Support.ExpressionUtils.GetMember(func);
			_map.AddMap(info, false, map.Map);
			return this;
		}

		public ObjectMapHelper<T> Ref<Ch>(string field, System.Linq.Expressions.Expression<Func<T, Ch>> func)
		{
			return Ref(field, func, null, null);
		}

		public ObjectMapHelper<T> Ref<Ch>(string fields, System.Linq.Expressions.Expression<Func<T, Ch>> func, string refTable, string refFields)
		{
			System.Reflection.MemberInfo info = BririRo.Support.ExpressionUtils.GetMember(func);
			string[] split = null;
			// Reference field lists are comma-separated; a null or empty list leaves split null.
			if (!string.IsNullOrEmpty(refFields)) split = refFields.Split(',');
			_map.AddRef(info, typeof(Ch), fields, refTable, split);
			return this;
		}

		public ObjectMapHelper<T> RefToMany<Ch>(System.Linq.Expressions.Expression<Func<T, object>> func)
		{
			// Overloads pass null for the child table or fields they omit.
			return RefToMany<Ch>(func, null, null);
		}

		public ObjectMapHelper<T> RefToMany<Ch>(System.Linq.Expressions.Expression<Func<T, object>> func, string[] chField)
		{
			return RefToMany<Ch>(func, null, chField);
		}

		public ObjectMapHelper<T> RefToMany<Ch>(System.Linq.Expressions.Expression<Func<T, object>> func, string chTable, string[] chField)
		{
			System.Reflection.MemberInfo info = BririRo.Support.ExpressionUtils.GetMember(func);
			_map.AddRefToMany(info, typeof(Ch), chTable, chField);
			return this;
		}

	}

	public class ObjectMapCollection : System.Collections.ObjectModel.KeyedCollection<string, ObjectMap>
	{
		public bool TryGetValue(string key, out ObjectMap value)
		{
			// Same null check as MemberBaseCollection: no lookup table yet means not found.
			if (Dictionary != null) return Dictionary.TryGetValue(key, out value);
			else
			{
				value = null;
				return false;
			}
		}

		protected override string GetKeyForItem(ObjectMap item)
		{
			// Maps are keyed by their table name.
			return item.DataTable;
		}
	}

}
