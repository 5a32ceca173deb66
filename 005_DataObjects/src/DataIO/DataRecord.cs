using System;
using System.Collections.Generic;

namespace DataObjects.DataIO
{
    /// <summary>
    /// One record of a block table, its values under the mapped field names, its parent record
    /// and its child records by data name. A value set through the indexer makes it dirty.
    /// </summary>
    public class DataRecord
    {
        private DataBlockTable _table;
        private DataRecord _parent;
        private Dictionary<string, object> _values = new Dictionary<string, object>();
        private Dictionary<string, List<DataRecord>> _childs = new Dictionary<string, List<DataRecord>>();
        private bool _isDirty;
        private bool _isUpdating;

        public DataBlockTable Table { get { return _table; } }
        public DataRecord Parent { get { return _parent; } }
        public Dictionary<string, List<DataRecord>> Childs { get { return _childs; } }
        public bool IsDirty { get { return _isDirty; } }
        public bool IsUpdating { get { return _isUpdating; } }

        /// <summary>
        /// The record is added to the table, and to the parent's childs when a parent is given.
        /// </summary>
        public DataRecord(DataBlockTable table, DataRecord parent)
        {
            _table = table;
            table.Add(this);
            if (parent != null)
                SetParent(parent);
        }

        /// <summary>
        /// A field is found by its mapped name or, failing that, by its local column name; a field
        /// with no value gives DBNull.
        /// </summary>
        public object this[string field]
        {
            get
            {
                object value;
                if (_values.TryGetValue(field, out value))
                    return value;
                if (_table.Definition != null)
                    foreach (MapFieldDef def in _table.Definition.Fields)
                        if (string.Equals(def.LocalFieldName, field, StringComparison.OrdinalIgnoreCase)
                            && _values.TryGetValue(def.FieldName, out value))
                            return value;
                return DBNull.Value;
            }
            set
            {
                _values[field] = value;
                _isDirty = true;
            }
        }

        internal void SetParent(DataRecord parent)
        {
            _parent = parent;
            List<DataRecord> lista;
            string name = _table.Definition.ParentItem.Name;
            if (!parent._childs.TryGetValue(name, out lista))
            {
                lista = new List<DataRecord>();
                parent._childs.Add(name, lista);
            }
            lista.Add(this);
        }

        /// <summary>
        /// Stores a value read from the database without making the record dirty.
        /// </summary>
        internal void SetLoaded(string field, object value)
        {
            _values[field] = value;
        }

        public void BeginUpdate()
        {
            _isUpdating = true;
        }

        public void AcceptChanges()
        {
            _isDirty = false;
            _isUpdating = false;
        }

        /// <summary>
        /// Gives each parameter the value of the field of its name.
        /// </summary>
        public void Populate(ParameterCollection parcol)
        {
            foreach (Parameter par in parcol)
                par.Value = this[par.Name];
        }
    }
}
