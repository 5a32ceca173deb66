// Stand-in for System.Data.OracleClient.OracleParameterCollection (framework assembly): parameters
// by name (case-insensitive, with or without the leading ':') or position.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.OracleClient
{
    public sealed class OracleParameterCollection : DbParameterCollection
    {
        readonly List<OracleParameter> _items = new List<OracleParameter>();

        public new OracleParameter this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        public new OracleParameter this[string name]
        {
            // For a name not in the list, IndexOf gives -1, so the list throws
            // ArgumentOutOfRangeException; the framework collection throws
            // IndexOutOfRangeException.
            get { return _items[IndexOf(name)]; }
            set { _items[IndexOf(name)] = value; }
        }

        public OracleParameter Add(OracleParameter value)
        {
            // Here a null or a parameter already held by another collection is added as it is,
            // while the framework's Add rejects both with an exception.
            _items.Add(value);
            return value;
        }

        public OracleParameter Add(string name, OracleType oracleType)
        {
            return Add(new OracleParameter(name, oracleType));
        }

        public OracleParameter Add(string name, OracleType oracleType, int size)
        {
            return Add(new OracleParameter(name, oracleType, size));
        }

        public OracleParameter AddWithValue(string parameterName, object value)
        {
            return Add(new OracleParameter(parameterName, value));
        }

        internal static string Bare(string name)
        {
            return name != null && name.StartsWith(":") ? name.Substring(1) : name;
        }

        public override int Add(object value)
        {
            _items.Add((OracleParameter)value);
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object v in values) Add(v);
        }

        public override void Clear() { _items.Clear(); }
        public override bool Contains(object value) { return _items.Contains((OracleParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)_items).CopyTo(array, index); }
        public override int Count { get { return _items.Count; } }
        public override IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
        public override int IndexOf(object value) { return _items.IndexOf((OracleParameter)value); }

        public override int IndexOf(string parameterName)
        {
            return _items.FindIndex(p => string.Equals(Bare(p.ParameterName), Bare(parameterName), StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) { _items.Insert(index, (OracleParameter)value); }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }
        public override void Remove(object value) { _items.Remove((OracleParameter)value); }
        public override void RemoveAt(int index) { _items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { _items.RemoveAt(IndexOf(parameterName)); }
        public override object SyncRoot { get { return ((ICollection)_items).SyncRoot; } }
        protected override DbParameter GetParameter(int index) { return _items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return this[parameterName]; }
        protected override void SetParameter(int index, DbParameter value) { _items[index] = (OracleParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { this[parameterName] = (OracleParameter)value; }
    }
}
