/*
 * Wraps a Dictionary so that each member call runs under one private lock, which gives a
 * thread-safe IDictionary. Keys, Values and enumeration return copies taken under the lock, so
 * callers iterate a snapshot that later writes do not change. A check followed by a separate call
 * takes the lock twice and is not one atomic step. The store is a private Dictionary subclass
 * built by one of four constructors, one of them the serialization constructor. Serialization
 * callbacks pass straight to that store, and Clone produces a plain Dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;

namespace GalreNex
{
    /// <summary>
    /// Diccionario "Thread-Safe"
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    [Serializable]
    public class ThreadSafeDictionary<TKey, TValue>: IDictionary<TKey, TValue>, ISerializable, IDeserializationCallback, ICloneable
    {
        #region SecurityCriticalAttribute
        // Delegate all members to _dict.

        // _syncObject can be any object which dose not affect equalations.
        readonly Object _syncObject = new Object();
        /// <summary>
        /// Holds every entry; member calls reach it through Dict inside a lock, while the
        /// constructors and serialization members use it directly.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _dict;

        // All public members are synchronized but not in static methed.
        #region Propertys
        private IDictionary<TKey, TValue> Dict
        {
            // Typed as IDictionary so that Add, Contains, CopyTo and Remove on KeyValuePair reach
            // Dictionary's explicit ICollection implementations.
            get
            {
                return _dict;
            }
        }
        #endregion

        #region IDictionary<TKey,TValue> 成员


        /// <summary>
        /// The inner dictionary throws ArgumentException when the key already exists, whereas the
        /// indexer setter overwrites it.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock (_syncObject)
            {
                Dict.Add(key, value);
            }
        }

        public bool ContainsKey(TKey key)
        {
            lock (_syncObject)
            {
                return Dict.ContainsKey(key);
            }
        }

        public ICollection<TKey> Keys
        {
            get
            {
                lock (_syncObject)
                {
                    // Copies the keys into a new List while locked, so the result is a snapshot
                    // and editing it leaves the dictionary untouched.
                    return new List<TKey>(Dict.Keys);
                }

            }
        }

        public bool Remove(TKey key)
        {
            lock (_syncObject)
            {
                return Dict.Remove(key);
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_syncObject)
            {
                return Dict.TryGetValue(key, out value);
            }
        }

        public ICollection<TValue> Values
        {
            get
            {
                lock (_syncObject)
                {
                    return new List<TValue>(Dict.Values);
                }
            }
        }

        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key, and the setter inserts or
        /// replaces. TryGetValue checks and reads under a single lock.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                lock (_syncObject)
                {
                    return Dict[key];
                }
            }
            set
            {
                lock (_syncObject)
                {
                    Dict[key] = value;
                }
            }
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> 成员

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            lock (_syncObject)
            {
                Dict.Add(item);
            }
        }

        public void Clear()
        {
            lock (_syncObject)
            {
                Dict.Clear();
            }
        }

        /// <summary>
        /// Matches only when the key exists and its stored value equals item's value under the
        /// default value comparer.
        /// </summary>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            lock (_syncObject)
            {
                return Dict.Contains(item);
            }
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            lock (_syncObject)
            {
                Dict.CopyTo(array, arrayIndex);
            }
        }

        public int Count
        {
            get
            {
                lock (_syncObject)
                {
                    return Dict.Count;
                }
            }
        }

        /// <summary>
        /// The inner Dictionary reports false here.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                lock (_syncObject)
                {
                    return Dict.IsReadOnly;
                }
            }
        }

        /// <summary>
        /// Removes the entry only when both the key and the value match item.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (_syncObject)
            {
                return Dict.Remove(item);
            }
        }

        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> 成员

        /// <summary>
        /// Enumerates a List copy made under the lock, so iteration runs unlocked and does not fail
        /// when other threads change the dictionary in the meantime.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            lock (_syncObject)
            {
                return new List<KeyValuePair<TKey, TValue>>(Dict).GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_syncObject)
            {
                return new List<KeyValuePair<TKey, TValue>>(Dict).GetEnumerator();
            }
        }

        #endregion
        #endregion

        // ISerializable
        protected ThreadSafeDictionary(SerializationInfo info, StreamingContext context)
        {
            // This should not be used by normal soft. Since SerializationException is possible
            // to be throwed, so de-sync is harmless.
            _dict = new InternalDictionary<TKey, TValue>(info, context);
        }

        /// <summary>
        /// Presizes the inner dictionary; a negative capacity makes the base constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ThreadSafeDictionary(int capacity)
        {
            _dict = new InternalDictionary<TKey, TValue>(capacity);
        }

        /// <summary>
        /// Copies the entries of dict, so later changes to dict are not seen here; a null dict
        /// throws ArgumentNullException.
        /// </summary>
        public ThreadSafeDictionary(IDictionary<TKey, TValue> dict)
        {
            _dict = new InternalDictionary<TKey, TValue>(dict);
        }

        public ThreadSafeDictionary() 
        {
            _dict = new InternalDictionary<TKey, TValue>();
        }

        #region ISerializable Members

        /// <summary>
        /// Writes the inner dictionary's own serialization data, which the protected constructor
        /// reads back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            _dict.GetObjectData(info, context);
        }

        #endregion

        #region IDeserializationCallback Members

        /// <summary>
        /// Finishes rebuilding the inner dictionary, because Dictionary's serialization constructor
        /// leaves its entries unfilled until this callback runs.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            _dict.OnDeserialization(sender);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Exposes the base constructors, including Dictionary's protected serialization
        /// constructor, so the wrapper can build its store in each of the four ways.
        /// </summary>
        private class InternalDictionary<TKey1, TValue1> : Dictionary<TKey1, TValue1>
        {
            public InternalDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
            public InternalDictionary() { }
            public InternalDictionary(int capacity) : base(capacity) { }
            public InternalDictionary(IDictionary<TKey1, TValue1> dictionary) : base(dictionary) { }
        }

        /// <summary>
        /// Copies each entry under the lock into a new plain Dictionary, not into a
        /// ThreadSafeDictionary. Values that implement ICloneable are replaced by their Clone
        /// result cast to TValue, and other values are shared by reference. Keys are added as they
        /// are.
        /// </summary>
        public object Clone()
        {
            var newDictionary = new Dictionary<TKey, TValue>();
            lock (_syncObject)
            {
                foreach (var kvp in Dict)
                {
                    var valueCloneable = kvp.Value as ICloneable;
                    if (valueCloneable != null)
                        newDictionary.Add(kvp.Key, (TValue)valueCloneable.Clone());
                    else
                        newDictionary.Add(kvp.Key, kvp.Value);
                }
            }

            return newDictionary;
        }

        #endregion
    }
}
