/*
 * Keeps database-backed objects in memory keyed by their Guid Id, and loads, saves and deletes
 * them through the BririRo Session it is given. LoadByProperty fills the collection from one
 * column filter and remembers that filter. SaveAll then deletes rows that match the filter but are
 * no longer held, before saving every held object. Get serves cached items first and falls back to
 * the Session, passing each loaded object through the AfterLoad hook before caching it. The
 * InhDataSource members let outside code look up, replace or add items by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using BririRo;
using BririRo.IO;
using BririRo.Support;
using BririRo.Dialects;
using BririRo.Mapping;

namespace WebBusiness
{
    /// <summary>
    /// Is an System.Collections.ObjectModel.KeyedCollection based on BririRo.
    /// </summary>
    public class BaseCollection<T> : KeyedCollection<Guid, T>, InhDataSource where T : BaseObject, new()
    {
        /// <summary>
        /// Remembered filter used by SaveAll to delete rows no longer in memory; LoadByProperty
        /// records the property and value it loads by.
        /// </summary>
        private string _lastProperty = null;
        private object _lastFilter = null;

        public Session Session { get; set; }

        [NonSerialized]
        private object _linkValue;

        #region object and collection builders
        //builders
        public BaseCollection(Session session) { Session = session; }
        /// <summary>
        /// Reading Id assigns a fresh Guid to a new object, so adding an object to the collection
        /// also gives it its key.
        /// </summary>
        protected override Guid GetKeyForItem(T item) { return item.Id; }

        public virtual T GetObject(Guid key) { return (T)Session.GetObject(typeof(T), key); }
        public virtual void SaveObject(T obj) { Session.SaveObject(typeof(T), obj); }

        public void LoadAll()
        {
            Loader loader = Session.Factory.GetLoader(typeof(T));
            loader.Load(Session, this, null);
        }

        /// <summary>
        /// Returns true when the SELECT 1 yields any value, meaning at least one row matches the
        /// filter built from the parameters.
        /// </summary>
        public bool DBExists(string table, ParameterCollection parcol)
        {
            string prevSql = "SELECT 1 FROM " + table + " WHERE " + parcol.GetParFilter(false);
            return (Session.GetValue(prevSql, parcol) != null);
        }

        public bool DBExists(T obj)
        {
            ObjectDefinition def = ObjectDefinition.Def<T>();
            // The key column comes from the first mapping's first key member; Delete and
            // DeleteNotIn use the same lookup.
            MemberKey mk = def.Maps[0].Key;

            object res = Session.GetValue("SELECT 1 FROM " + mk[0].Owner.DataTable + " WHERE " + mk[0].FieldName + "=:FLDID", ParameterCollection.Set("FLDID", GuidConvert.ToDBValue(obj.Id)));
            return (res != null);
        }

        protected virtual int LoadByProperty(string property, object value)
        {
            // Clearing first matters because KeyedCollection.Add throws on a duplicate key, which
            // reloading the same rows would otherwise cause.
            Clear();
            _lastFilter = value;
            _lastProperty = property;
            int cant = 0;
            using (Session.DoOpen())
            {
                SQLStatement sttm = new SQLStatement();
                int rind = sttm.AddResult(ObjectDefinition.Def<T>());
                sttm.AddValueFilter(rind, property, value);
                Loader loader = Session.Factory.GetLoader(typeof(T));
                object[][] results = loader.LoadFrom(Session, sttm);
                if (results != null)
                {
                    foreach (var values in results)
                    {
                        // Each result row holds the mapped object in slot 0, since only one result
                        // was added to the statement.
                        Add((T)values[0]);
                        ++cant;
                    }
                }
            }
            return cant;
        }

        public int Delete(Guid id)
        {
            ObjectDefinition def = ObjectDefinition.Def<T>();
            MemberKey mk = def.Maps[0].Key;
            // The row is deleted before the in-memory item is removed; Remove on an id that is not
            // held just returns false.
            int res = Session.Delete(mk[0].Owner.DataTable, ParameterCollection.Set(mk[0].FieldName, GuidConvert.ToDBValue(id)));
            Remove(id);
            return res;
        }

        /// <param name="value">The data base value must be of the correct type</param>
        /// <returns>quantity of deletes objects.</returns>
        public int DeleteNotIn(string property, object value)
        {
            ObjectDefinition def = ObjectDefinition.Def<T>();
            MemberValueMap mv = def.GetMember(property);
            object dbValue = mv.Convert.ToDB(value);

            // With nothing held, every row matching the filter is deleted; otherwise only matching
            // rows whose key is not among the held Ids are deleted. Example: three rows are loaded
            // for one HotelChannelId and one is removed in memory, so one row is deleted.
            if (Count == 0) return Session.Delete(mv.Owner.DataTable, ParameterCollection.Set(mv.FieldName, dbValue));
            else
            {
                object[] keys = new object[Count];
                for (int ind = 0; ind < Count; ind++)
                {
                    keys[ind] = GuidConvert.ToDBValue(this[ind].Id);
                }
                return Session.DeleteNotIn(def.Maps[0].DataTable, def.Maps[0].Key[0].FieldName, keys, mv.FieldName, dbValue);
            }
        }
        #endregion

        public virtual void SaveAll()
        {
            // Deletion runs only after a LoadByProperty; a collection filled by LoadAll, Get or
            // SetObject only saves.
            if (!string.IsNullOrEmpty(_lastProperty))
                DeleteNotIn(_lastProperty, _lastFilter);
            foreach (T obj in this)
            {
                SaveObject(obj);
            }
        }

        #region get methods
        protected virtual void AfterLoad(T obj) { }
        //common method to user get with the collection.
        public T Get(Guid key) { T item; if (TryGetValue(key, out item)) return item; item = GetObject(key); return PostLoad(item); }

        protected T PostLoad(T obj)
        {
            if (obj != null)
            {
                AfterLoad(obj);
                Add(obj);
            }
            return obj;
        }
        #endregion

        #region from parent object (pattern to manage relative collections outside parent class)
        public bool TryGetValue(Guid key, out T value)
        {
            // Dictionary stays null until an item is added, so an empty collection reports not
            // found instead of throwing.
            if (Dictionary != null)
                return Dictionary.TryGetValue(key, out value);

            value = null;
            return false;
        }

        #endregion

        #region InhDataSource implementation
        object InhDataSource.GetByKey(object key)
        {
            T obj; TryGetValue((Guid)key, out obj);
            return obj;
        }

        void InhDataSource.SetObject(object value)
        {
            T retailer = (T)value;
            if (Dictionary != null && Dictionary.ContainsKey(retailer.Id))
            {
                // Replaces the held item at its current index, so the order is kept instead of
                // removing and re-adding the item.
                base[base.IndexOf(base[retailer.Id])] = retailer;
                return;
            }
            Add(retailer);
        }

        object InhDataSource.LinkValue { get { return _linkValue; } set { _linkValue = value; } }
        #endregion
    }
}
