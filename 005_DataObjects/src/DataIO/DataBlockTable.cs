using System.Collections.Generic;
using System.Data;
using System.IO;

namespace DataObjects.DataIO
{
    /// <summary>
    /// The records of one data item in a block, read from the database or from another
    /// application's block, and written for another application.
    /// </summary>
    public class DataBlockTable : IEnumerable<DataRecord>
    {
        private DataBlock _block;
        private LocalDefinition _definition;
        private List<DataRecord> _records = new List<DataRecord>();
        private int _streamOffset = 0;

        public DataBlock Block { get { return _block; } }
        public LocalDefinition Definition { get { return _definition; } }
        public int Count { get { return _records.Count; } }
        public DataRecord this[int index] { get { return _records[index]; } }

        public DataBlockTable(DataBlock block, LocalDefinition definition)
        {
            _block = block;
            _definition = definition;
        }

        /// <summary>
        /// The field that holds the installation code, or null when the table has none.
        /// </summary>
        public MapFieldDef InstallationField
        {
            get
            {
                MapFieldDef field = null;
                MapApplication app = Block.Mapping.GetApplication(Definition.ApplicationType);
                if (app != null && !string.IsNullOrEmpty(app.InstallationField))
                    Definition.Fields.TryGetValue(app.InstallationField, out field);
                return field;
            }
        }

        internal void Add(DataRecord record)
        {
            _records.Add(record);
        }

        /// <summary>
        /// Reads the rows of the query into new records; with full, the child records of each one
        /// are read too, down the whole tree.
        /// </summary>
        public DataRecord[] LoadFromQuery(CNewSession session, string query, ParameterCollection parcol, bool full)
        {
            List<DataRecord> loaded = new List<DataRecord>();
            foreach (IDataRecord row in session.BrowseData(query, parcol))
                loaded.Add(ReadRecord(row, null));
            if (full)
                foreach (DataRecord record in loaded)
                    LoadChilds(session, record);
            return loaded.ToArray();
        }

        private DataRecord ReadRecord(IDataRecord row, DataRecord parent)
        {
            DataRecord record = new DataRecord(this, parent);
            foreach (MapFieldDef field in Definition.Fields)
                record.SetLoaded(field.FieldName, row.GetValue(row.GetOrdinal(field.FieldName)));
            return record;
        }

        private void LoadChilds(CNewSession session, DataRecord record)
        {
            foreach (MapChildDependence depen in Definition.Childs)
            {
                ParameterCollection parcol = new ParameterCollection();
                for (int i = 0; i < depen.ReferenceFields.Length; i++)
                    parcol.Add(Definition.Keys[i].FieldName, record[Definition.Keys[i].FieldName]);
                DataBlockTable childTable = Block[depen.DataName];
                List<DataRecord> childs = new List<DataRecord>();
                foreach (IDataRecord row in session.BrowseData(depen.SelectFromParent, parcol))
                    childs.Add(childTable.ReadRecord(row, record));
                foreach (DataRecord child in childs)
                    childTable.LoadChilds(session, child);
            }
        }

        /// <summary>
        /// Writes the data name (with writeName), the destination names of the corresponding
        /// fields and every record's values for them. A table that the destination application
        /// does not map writes no fields and no records.
        /// </summary>
        public void SaveToStream(BinaryWriter writer, string destApp, bool writeName)
        {
            CorrespondenceItem[] items = Definition.GetCorrespondence(destApp) ?? new CorrespondenceItem[0];
            if (writeName)
                writer.Write(Definition.ParentItem.Name);
            writer.Write(items.Length);
            foreach (CorrespondenceItem item in items)
                writer.Write(item.Destination.FieldName);
            writer.Write(items.Length > 0 ? _records.Count : 0);
            if (items.Length > 0)
                foreach (DataRecord record in _records)
                    foreach (CorrespondenceItem item in items)
                        item.Origin.SaveTo(writer, record[item.Origin.FieldName]);
        }

        /// <summary>
        /// Reads records written by SaveToStream; they are dirty, so saving the block stores them.
        /// In a table that is not global the installation field takes this block's installation
        /// code.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            _streamOffset = _records.Count;
            MapFieldDef[] fields = new MapFieldDef[reader.ReadInt32()];
            for (int i = 0; i < fields.Length; i++)
                fields[i] = Definition.Fields[reader.ReadString()];
            MapFieldDef instField = fields.Length > 0 && !Definition.Global ? InstallationField : null;
            for (int count = reader.ReadInt32(); count-- > 0; )
            {
                DataRecord record = new DataRecord(this, null);
                foreach (MapFieldDef field in fields)
                    record[field.FieldName] = field.LoadFrom(reader);
                if (instField != null)
                    record[instField.FieldName] = Block.InstallationCode;
            }
        }

        /// <summary>
        /// Writes the data name and, for each record with a parent, its position with the parent's
        /// data name and position.
        /// </summary>
        public void SaveReferences(BinaryWriter writer)
        {
            writer.Write(Definition.ParentItem.Name);
            List<DataRecord> withParent = _records.FindAll(r => r.Parent != null);
            writer.Write(withParent.Count);
            foreach (DataRecord record in withParent)
            {
                writer.Write(_records.IndexOf(record));
                writer.Write(record.Parent.Table.Definition.ParentItem.Name);
                writer.Write(record.Parent.Table._records.IndexOf(record.Parent));
            }
        }

        /// <summary>
        /// Links the records read by LoadFromStream to their parents; a parent that was not read is
        /// skipped.
        /// </summary>
        public void LoadReferences(BinaryReader reader)
        {
            for (int count = reader.ReadInt32(); count-- > 0; )
            {
                int index = reader.ReadInt32() + _streamOffset;
                DataBlockTable parentTable = Block[reader.ReadString()];
                int parentIndex = reader.ReadInt32() + parentTable._streamOffset;
                if (index < Count && parentIndex < parentTable.Count)
                    _records[index].SetParent(parentTable[parentIndex]);
            }
        }

        public IEnumerator<DataRecord> GetEnumerator()
        {
            return _records.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _records.GetEnumerator();
        }
    }
}
