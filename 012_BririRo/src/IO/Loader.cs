using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using BririRo.Mapping;
using BririRo.Dialects;
using System.Collections;
using System.Runtime.Remoting;

namespace BririRo.IO
{
	/// <summary>
	/// Loads objects of one mapped type: builds SQL from the type's definition, fills values,
	/// references and to-many collections, and registers results in the session store.
	/// </summary>
	public class Loader
	{
		private Type _type;
		private List<string> _sats = new List<string> ();

		protected ObjectDefinition _definition;
		public ObjectDefinition Definition {
			get {
				return _definition;
			}
		}
		
		public Loader (Type typ)
		{
			_type = typ;
		}
		
		/// <summary>
		/// Rebuilds the per-table select list from scratch, one statement per map in definition
		/// order.
		/// </summary>
		public virtual void Build ()
		{
			_sats.Clear ();
			_definition = ObjectDefinition.GetDef (_type);
			foreach (ObjectMap map in _definition.Maps) {
				_sats.Add ("SELECT * FROM " + map.DataTable);
			}
		}

		/// <summary>
		/// Column index to member map, matched by field name against the first map only; columns
		/// that match neither a value member nor a reference are left out.
		/// </summary>
		public static Dictionary<int, MemberBaseValueMap> GetMembersFromRecord<T> (IDataRecord rec)
		{
			ObjectDefinition def = ObjectDefinition.Def<T> ();
			Dictionary<int, MemberBaseValueMap> mems = null;

			mems = new Dictionary<int, MemberBaseValueMap> ();
			for (int n = 0; n < rec.FieldCount; n++) {
				string fieldName = rec.GetName (n);
				MemberBaseValueMap mm = def.Maps [0].Members.GetMapByField (fieldName);
				if (mm != null) { 
					mems.Add (n, mm);
				} else {
					MemberRefMap refm = def.Maps [0].References.FirstOrDefault (x => x.FieldName == fieldName);
					if (refm != null) 
						mems.Add (n, refm);
				}
			}
			
			return mems;
		}

		/// <summary>
		/// Returns null rather than an empty list when the reader has no rows; a null context is
		/// replaced by a fresh one.
		/// </summary>
		public static IList<T> LoadFromReader<T> (DataAccessContext context, IDataReader reader, Func<T, IDataReader, DataAccessContext, bool> onload) where T : new()
		{
			if (context == null)
				context = new DataAccessContext ();

			ObjectDefinition def = ObjectDefinition.Def<T> ();
			List<T> list = new List<T> ();

			Dictionary<int, MemberBaseValueMap> mems = null;

			while (reader.Read ()) {
				// The column mapping is built once from the first row and reused, since every row
				// of one reader has the same columns.
				if (mems == null) {
					mems = GetMembersFromRecord <T>(reader);
				}
				T obj = GetFromRecord<T> (context, reader, mems);
				if (onload != null)
					onload (obj, reader, context);
				list.Add (obj);
			}
			if (list.Count > 0)
				return list;
			else
				return null;
		}

		public static T[] LoadFromReader<T> (DataAccessContext context, IDataReader reader) where T : new()
		{
			return LoadFromReader<T> (context, reader, false);
		}

		/// <summary>
		/// With complete set, to-many collections are filled only after all rows are read, so the
		/// reader is no longer in use while child queries run.
		/// </summary>
		public static T[] LoadFromReader<T> (DataAccessContext context, IDataReader reader, bool complete) where T : new()
		{
			ObjectDefinition def = ObjectDefinition.Def<T> ();
			List<T> list = new List<T> ();

			Dictionary<int, MemberBaseValueMap> mems = null;

			while (reader.Read ()) {
				if (mems == null) {
					mems = GetMembersFromRecord <T>(reader);
				}
				T obj = GetFromRecord<T> (context, reader, mems);
				list.Add (obj);
			}
			
			// Here context must not be null, because its session supplies the loader.
			if (complete) {
				Loader l = context.Session.Factory.GetLoader (typeof(T));
				foreach (T obj in list)
					l.CompleteLoad (context.Session, obj);
			}
			
			if (list.Count > 0)
				return list.ToArray ();
			else
				return null;
		}
		
		public static void LoadFromRecord<T> (DataAccessContext context, IDataRecord record, T obj)
		{
			ObjectDefinition def = ObjectDefinition.Def<T> ();
			LoadToObject (context, record, obj, def.Maps [0]);
		}

		public static T GetFromRecord<T> (DataAccessContext context, IDataRecord record, Dictionary<int, MemberBaseValueMap> mems) where T : new()
		{
			if (context == null)
				context = new DataAccessContext ();
			T obj = new T ();
			foreach (KeyValuePair<int, MemberBaseValueMap> kmem in mems) {
				// Each mapped column fills one field (count 1), at the ordinal the column was
				// found at.
				kmem.Value.SetDBValues (context, obj, record, kmem.Key, 1);
			}
			return obj;
		}
		
		public static void LoadToObject (DataAccessContext context, IDataRecord record, object obj, ObjectMap map)
		{
			if (context == null)
				context = new DataAccessContext ();
			foreach (MemberValueMap mem in map.BrowseMembers()) {
				int ord = -1;
				try {
					ord = record.GetOrdinal (mem.FieldName);
				} catch (IndexOutOfRangeException) {
					ord = -1;
				}
				if (ord < 0)
					continue;
				mem.SetDBValues (context, obj, record, ord, 1);
			}
		}
		
		public static void CompleteReferences (Session session, object obj, bool loadReferences)
		{
			ObjectDefinition def = ObjectDefinition.GetDef (obj.GetType ());
			foreach (ObjectMap map in def.Maps)
				CompleteReferences (session, obj, map, loadReferences);
		}
		
		/// <summary>
		/// Only references holding a transparent proxy are resolved; a plain object or null is left
		/// as it is.
		/// </summary>
		public static void CompleteReferences (Session session, object obj, ObjectMap map, bool loadReferences)
										
		{
			if (map.References.Count > 0) {
				// Para cada referencia dentro de map
				foreach (MemberRefMap r in map.References) {
					// Obtenemos la referencia en el objeto
					object refv = r.GetValue (session.DataContext, obj);
					// Si es un proxy, seria una referencia creada por BririRo, sino no debe cargarse aqui
					// ya que puede venir de mapeos proxy
					if (refv != null && RemotingServices.IsTransparentProxy (refv)) {
						// se obtiene el valor de la clave foranea dentro de la referencia
						object key = r.ReferenceMap.GetValue (session.DataContext, refv);
						// Buscar la propia referencia en la sesion
						object o = null;
						// Eager loading fetches the referenced object through the session;
						// otherwise only an object already in the store replaces the proxy, and
						// the proxy stays in place when none is found.
						if (loadReferences && !session.UseLazyLoading) {
							o = session.GetObject (r.Reference, key);
							r.SetValue (session.DataContext, obj, o);
						} else {
							o = session.Store.Get (key);
							if (o != null)
								r.SetValue (session.DataContext, obj, o);
						}
					}
				}
			}
		}
		
		#region SQldata loading
		
		/// <summary>
		/// Fields are read in sequence: each member uses FieldCount columns starting where the
		/// previous one stopped, e.g. members of 1 and 2 fields starting at 3 read columns 3 and
		/// 4-5.
		/// </summary>
		private static object ReadLineFrom (Session session, IDataRecord rec, IEnumerable<MemberBaseValueMap> maps, int idxIni)
		{
			object o = null;
			int idx = idxIni;
			foreach (MemberBaseValueMap dmem in maps) {
				if (o == null) {
					o = dmem.Owner.Owner.New ();
				}
				dmem.SetDBValues (session.DataContext, o, rec, idx, dmem.FieldCount);
				idx += dmem.FieldCount;
			}
			return o;
		}

		protected static object[][] ReadFrom (Session session, SQLStatement sql)
		{
			List<object[]> records = new List<object[]> ();
			SQLStatement.SourceItem[] src = sql.GetDefArray ();
			MemberValueMap[] mems = sql.GetMembersArray ();
			
			using (session.DoOpen ()) {
				using (IDbCommand c = session.CreateCommand (sql.ToString ())) {
					session.Factory.FillParamData (c, sql.Parameters, false);
					foreach (IDataRecord rec in session.BrowseData (c)) {
						object[] lineobjs = new object[src.Length];
						for (int n = 0; n < src.Length; n++) {
							SQLStatement.SourceItem smem = src [n];
							// A null key column leaves that slot of the row null, so callers must
							// expect null entries in each row array.
							if (smem.KeyIndex != -1) {
								// When a KeyIndex is defined, that means when that field is null, the entire object must be ignored
								if (rec.IsDBNull (smem.KeyIndex)) {
									continue;
								} 
							}
							object obj = smem.ObDef.New ();
							for (int x = smem.Start; x < smem.Start + smem.Length; x++) {
								// Columns are looked up by generated result name for member
								// position x+1, not by position, so the order of the select list
								// does not matter.
								int ord = rec.GetOrdinal (SQLStatement.ResultItemName (x + 1, 0));
								mems [x].SetDBValues (session.DataContext, obj, rec, ord, mems [x].FieldCount);
							}
							lineobjs [n] = obj;
						}
						records.Add (lineobjs);
					}
				}
			}
			
			// No rows gives null, not an empty array.
			if (records.Count == 0)
				return null;
			else
				return records.ToArray ();
		}

		protected void ReadCollection (Session session, object obj, MemberRefManyMap colDef)
		{
			Loader l = session.Factory.GetLoader (colDef.Child);
			SQLStatement sql = new SQLStatement ();

			ReadFrom (session, sql);
		}
		
		public void CompleteLoad (Session session, object obj)
		{
			// Obtenemos todas las referencias to many
			IEnumerable<MemberRefManyMap> refsm = from map in _definition.Maps
                   from mref in map.ReferenceToMany
                   select mref;
                   
			foreach (MemberRefManyMap r in refsm) {
				// Obtenemos cada Coleccion, si está inicializada, la se utiliza, sino, se crea la lista para 
				// llenarla				
				IList list = r.GetValue (session.DataContext, obj) as IList;
				bool newlist = false;
				if (list == null) {
					list = Activator.CreateInstance (r.ValueType) as IList;
					newlist = list != null;
				}
				if (list != null) {
					// Obtenemos el cargador de la lista de objectos miembros de la coleccion
					Loader ld = session.Factory.GetLoader (r.Child);
					ld.Load (session, list, obj);
					// Si no se dejo inicializada, estonces se inicializa ahora
					if (newlist)
						r.SetValue (session.DataContext, obj, list);
				}
			}
		}

		public void Load (Session session, IList list, object parent)
		{
			// Obtener el sql de busqueda corresponiente al objeto
			SQLStatement sql = new SQLStatement ();
			// LA primera da la definicion del objeto
			int res = sql.AddResult (_definition);
			// Buscamos el primer sqlmap con padre
			foreach (ObjectMap map in _definition.Maps) {
				// Only the first map with a parent adds a filter, matching the key values of the
				// parent object column by column.
				if (map.Parent != null && parent != null) {
					MemberKeyValue key = (MemberKeyValue)map.Parent.Key.GetValue (session.DataContext, parent);
					// Al sql le pasamos los valores comparadores en la columna 1 & 2
					for (int n = 0; n < map.Parent.Key.Count; n++) {
						sql.AddValueFilter (res, map.Parent.Key [n], key.Values [n]);
					}
					break;
				}
			}
			
			object[][] objs = ReadFrom (session, sql);
			
			if (objs != null) {
				
				foreach (object[] t in objs) {
					// El 0 es del primer resultado de Sqlstatement, si ese es null, 
					// se descarta, ya que por algun motivo especial, el propio sqlstatememt 
					// lo considero null
					if (t[0] != null) {
						// Each child is completed before it is added, which recursively loads its
						// own children and stores it in the session.
						CompleteLoadFull (session, t[0], false);
						list.Add (t [0]);
					}
				}
			}
		}

		/// <summary>
		/// Completes the load of an Object, by setting all references not filled in the initial load and saving 
		/// the object and its references into teh Session object store (if not already there).
		/// </summary>
		/// <param name="session">
		/// Session where the object will be stored into, if not already there.
		/// </param>
		/// <param name="obj">
		/// Object to complete and save into session object store.
		/// </param>
		public void CompleteLoadFull (Session session, object obj, bool loadReferences)
		{
			ObjectDefinition def = ObjectDefinition.GetDef (obj.GetType ());
			object key = def.GetKey (session.DataContext,obj);
			// Waiting proxies for this key are pointed at the real object before the object enters
			// the store, so later lookups and proxy calls see the same instance.
			session.UpdateProxy ((MemberKeyValue)key, obj);
			session.Store [key] = obj;
			
			foreach (ObjectMap map in def.Maps)
				CompleteReferences (session, obj, map, loadReferences);
				
			CompleteLoad (session, obj);
		}
		#endregion
		
		public object[][] LoadFrom (Session session, SQLStatement sql)
		{
			// Open and Close are paired in try/finally so a nested call only adjusts the open
			// count of an outer connection.
			session.Open (); // New connection or increase the count of the already opened in the upper context of transaction!
			try {
				object [][] objs = ReadFrom (session, sql);

				if (objs != null) {
					foreach (object[] rec in objs) {
						// Only the first object of each row is completed; other result slots are
						// left as read.
						if (rec [0] != null)
							CompleteLoadFull (session, rec [0], true);
					}
					return objs;
				}
				return null;
			} finally {
				session.Close ();
			}
		}

		public object Load (Session session, object key)
		{
			SQLStatement sql = new SQLStatement ();
			int res = sql.AddResult (_definition);
			if (key != null) {
				MemberKeyValue mkkey = key as MemberKeyValue;
				
				
				// A compound key takes its values from a MemberKeyValue or an object array, one
				// filter per key column in key order; a null key adds no filter and loads every
				// row.
				if (_definition.Maps [0].Key.Count > 1) {
					object[] v = null;
					if (mkkey != null)
						v = mkkey.Values;
					else
						v = (object[])key;
					for (int n = 0; n < v.Length; n++) {
						sql.AddValueFilter (res, _definition.Maps [0].Key [n], v [n]);
					}		
				} else {
					if (mkkey != null)
						sql.AddValueFilter (res, _definition.Maps [0].Key [0], mkkey.Values [0]);
					else
						sql.AddValueFilter (res, _definition.Maps [0].Key [0], key);
				}
			}
			
			object[][] objs = LoadFrom (session, sql);
			
			// Only the first row's object is returned even if more rows match.
			if (objs != null)
				return objs [0] [0];
			else
				return null;

		}

	}
}
