/*
 * Keeps each value in a list for positional lookup and enumeration, and in a dictionary for keyed
 * lookup. Only subclasses can fill or empty it, through AddItem and Clear, and both methods update
 * both collections so Count, the positional indexer and the enumerator agree with the keyed view.
 */
using System.Collections.Generic;

namespace DataObjects
{
    /// <summary>
    /// This is classic combination of IList and IDictionary    
    /// </summary>
    public class IndexedDictionary<TKey, TValue> : IEnumerable<TValue>
    {
        private Dictionary<TKey, TValue> _dic = new Dictionary<TKey, TValue>();
        private List<TValue> _lst = new List<TValue>();

        protected void Clear()
        {
            _dic.Clear();
            _lst.Clear();
        }
        protected void AddItem(TKey key, TValue value)
        {
            _lst.Add(value);
            _dic.Add(key, value);
        }
        public int Count { get { return _lst.Count; } }        
        public TValue this[TKey key]
        {
            get
            {                
                // A missing key throws KeyNotFoundException, so probe with TryGetValue.
                return _dic[key];
            }
        }
        /// <summary>
        /// When TKey is int, an int argument binds to this positional indexer rather than the key
        /// indexer.
        /// </summary>
        public TValue this[int index]
        {
            get
            {
                return _lst[index];
            }
        }

        public bool ContainsKey(TKey key)
        {
            return _dic.ContainsKey(key);
        }
        public bool TryGetValue(TKey key, out TValue value)
        {
            return _dic.TryGetValue(key, out value);
        }

        public IEnumerator<TValue> GetEnumerator()
        {            
            return _lst.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _lst.GetEnumerator();
        }
    }
}
