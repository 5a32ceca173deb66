/*
 * Keeps values by key, each entry carrying an EStoreItemStatus, in a KeyedCollection that indexes
 * StoreItem objects by their Key. Set stores a value and marks the entry Dirty, SetStaus changes
 * an entry's status, and the indexer maps onto Get and Set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BririRo
{
    public class ObjectStore
    {

        private class StoreItem
        {
            public object Value;
            public object Key;
            public EStoreItemStatus Status;

            /// <summary>
            /// New entries start Ready with a null Value.
            /// </summary>
            public StoreItem(object key)
            {
                Key = key;
                Status = EStoreItemStatus.Ready;
            }
        }

        private class StoreItemsCollection : KeyedCollection<object, StoreItem>
        {
            protected override object GetKeyForItem(StoreItem item)
            {
                return item.Key;
            }

            public StoreItem Get(object key, bool forceCreate)
            {
                StoreItem item = null;

                // KeyedCollection creates its lookup Dictionary on the first Add, so it is null
                // only while the collection has never held an item. The null check covers that
                // state.
                if (this.Dictionary == null || !this.Dictionary.TryGetValue(key, out item))
                {
                    item = new StoreItem(key);
                    this.Add(item);
                }

                return item;
            }
        }

        // FIELDS
        private Dictionary<object, object> _store;
        private StoreItemsCollection _items;

        // FUNCTIONS
        public ObjectStore()
        {
            _store = new Dictionary<object, object>();
            _items = new StoreItemsCollection();
        }

        public object Get(object key)
        {
            object value = null;

            StoreItem item = _items.Get(key, false);
            if (item != null) value = item.Value;

            return value;
        }

        public void Set(object key, object value)
        {
            StoreItem item = _items.Get(key, true);
            item.Value = value;
            // Every Set marks the entry Dirty, even when the value is unchanged.
            item.Status = EStoreItemStatus.Dirty;
        }

        public void SetStaus(object key, EStoreItemStatus status)
        {
            StoreItem item = _items.Get(key, false);
            item.Status = status;
        }


        public object this[object key]
        {
            get { return Get(key); }
            set { Set(key, value); }
        }

        public void Remove(object key)
        {
            // KeyedCollection.Remove returns false for an unknown key, so removing a missing key
            // changes nothing.
            _items.Remove(key);
        }

        public void Clear()
        {
            _items.Clear();
        }
    }

}
