/*
 * Keeps records loaded from the database, grouped into tables by mapping data name, and moves them
 * between applications. A table is created the first time the indexer asks for its name.
 * SaveToStream writes the destination app, the source app, the table count, then every table's
 * data followed by every table's references. LoadFromBuffer reads the destination app to Setup a
 * new block, then LoadFromStream reads the rest in that same order. Save sends every record
 * through one DataUpdater cascade, and TreatError turns a missing-parent database error into a
 * PendingData holding the parent key values for the destination application.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data.OracleClient;

namespace DataObjects.DataIO
{
    //Clase Bloque - Es donde se almacenan los datos a cargar de la BD
    public class DataBlock : IEnumerable<DataBlockTable>
    {
        private DataMapping _mapping;
        private string _appType;
        /// <summary>
        /// Stays 0 until Setup replaces it with the application's InstallationFieldDefault.
        /// </summary>
        private decimal _instCode = 0;
        private string _originalFrom;
        /// <summary>
        /// Keyed by mapping data name and null until Setup runs, so a block made with the
        /// parameterless constructor throws on IsEmpty, the indexer or the save methods until Setup
        /// has been called.
        /// </summary>
        private Dictionary<string, DataBlockTable> _tables;

        public string AppType { get { return _appType; } }
        public string OriginalFrom { get { return _originalFrom; } set { _originalFrom = value; } }
        public virtual decimal InstallationCode { get { return _instCode; } set { _instCode = value; } }
        public DataMapping Mapping { get { return _mapping; } }

        public DataBlock(DataMapping map, string appType)
        {
            Setup(map, appType);
        }
        //Constructor por omisión
        public DataBlock()
        { }

        public bool IsEmpty
        {
            get
            {
                // Counts records over all tables, so a block whose tables were created by the
                // indexer but hold no records is still empty.
                int total = 0;
                foreach (DataBlockTable table in _tables.Values)
                    total += table.Count;
                return total == 0;
            }
        }

        //Configura el bloque
        protected virtual void Setup(DataMapping map, string appType)
        {
            _mapping = map;
            _appType = appType;
            _tables = new Dictionary<string, DataBlockTable>();
            // Reads Mapping and AppType, so it has to come after the two assignments above.
            _instCode = Mapping.GetApplication(AppType).InstallationFieldDefault;
        }

        //Permite acceder a la tabla solicitada
        public DataBlockTable this[string name]
        {
            get
            {
                DataBlockTable table;
                // Reading a name through this indexer adds an empty table if none exists, and
                // SaveToStream will then write that table too.
                if (!_tables.TryGetValue(name, out table))
                {
                    // The table takes the definition that the mapping gives this data name for
                    // this block's AppType.
                    table = new DataBlockTable(this, Mapping[name][AppType]); 
                    _tables.Add(name, table);
                }
                return table;
            }
        }
        //Guarda en el buffer stream
        public void SaveToStream(BinaryWriter writer, string destApp)
        {
            // The destination app goes first because LoadFromBuffer reads it before
            // LoadFromStream, which starts at the source app.
            writer.Write(destApp);
            writer.Write(AppType); //Tipo de aplicación origen
            writer.Write(_tables.Count);
            foreach (DataBlockTable table in _tables.Values)
            {
                table.SaveToStream(writer, destApp, true);
            }
            // References are written in a second pass after all table data, and LoadFromStream
            // mirrors this with two loops over the same count. Each section has to begin with the
            // data name string that the reader takes before handing over to the table.
            foreach (DataBlockTable table in _tables.Values)
            {
                table.SaveReferences(writer);
            }
        }
        public void LoadFromStream(BinaryReader reader)
        {
            // The source app is kept in OriginalFrom, while AppType stays the destination that
            // LoadFromBuffer passed to Setup.
            _originalFrom = reader.ReadString(); //Tipo de aplicación origen
            int count = reader.ReadInt32();
            for (int i = count; i-- > 0; )
            {
                string dataName = reader.ReadString();
                // The indexer creates the table if needed, using this block's AppType definition
                // rather than the source app's.
                this[dataName].LoadFromStream(reader);
            }
            for (int i = count; i-- > 0; )
            {
                string dataName = reader.ReadString();
                this[dataName].LoadReferences(reader);
            }
        }

        public void Save(CNewSession session)
        {
            // One updater serves every record, so each definition's cached merge command is built
            // once per Save.
            DataUpdater du = new DataUpdater(session);
            foreach (DataBlockTable table in _tables.Values)
            {
                foreach (DataRecord record in table)
                {
                    du.UpdateCascade(record);
                }
            }
        }

        public static PendingData TreatError(DataUpdaterException error, string destApp)
        {
            // The origin app and the mapping both come from the failing record's table, so this
            // overload needs error.Record to be set.
            return TreatError(error.Error, error.Record, error.Record.Table.Definition.ApplicationType, destApp, error.Record.Table.Block.Mapping);
        }

        /// <summary>
        /// Returns null unless every argument is present, the error is NoParent, the referenced
        /// database table maps to a local definition of origApp, and that definition has a
        /// correspondence for destApp.
        /// </summary>
        public static PendingData TreatError(OracleError error, DataRecord record, string origApp, string destApp, DataMapping mapping)
        {
            PendingData ret = null;
            if (error != null && !string.IsNullOrEmpty(origApp) && !string.IsNullOrEmpty(destApp) && mapping != null)
            {
                LocalDefinition ldef = null;
                Dictionary<string, object> values = null;
                switch (error.ErrorKind)
                {
                    case EErrorKind.NoParent:
                        ldef = mapping.FindByDBTable(origApp, error.Constraint.References.Table);
                        if (ldef != null)
                        {
                            values = new Dictionary<string, object>();
                            // Values are keyed by the referenced parent column names. With a
                            // record they come from the record's own constraint fields, otherwise
                            // from error.KeyRef in constraint order. Example: a constraint on
                            // (A,B) referencing (X,Y) gives {X: record[A], Y: record[B]}.
                            if (record != null)
                                for (int i = 0; i < error.Constraint.FieldCount; i++)
                                    values.Add(error.Constraint.References[i], record[error.Constraint[i]]);
                            else
                                for (int i = 0; i < error.Constraint.FieldCount; i++)
                                    values.Add(error.Constraint.References[i], error.KeyRef[i]);
                        }
                        break;
                }
                if (ldef != null)
                {
                    CorrespondenceItem[] arrc = ldef.GetCorrespondence(destApp);
                    if (arrc != null)
                    {
                        // Only destination key fields whose origin field is in values are added,
                        // so a correspondence with no matching key still yields a PendingData
                        // holding just the name.
                        ret = new PendingData(ldef.ParentItem.Name);
                        foreach (CorrespondenceItem item in arrc)
                            if (item.Destination.IsKey)
                            {
                                object val;
                                if (values.TryGetValue(item.Origin.FieldName, out val))
                                    ret.AddValue(item.Destination.FieldName, val);
                            }
                    }
                }
            }
            return ret;
        }

        public byte[] SaveToBuffer(string destApp)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    SaveToStream(writer, destApp);
                    return stream.ToArray();
                }
            }
        }

        static public T LoadFromBuffer<T>(byte[] buffer, DataMapping mapping) where T : DataBlock, new()
        {
            T block = default(T);
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // This is the destination app written first by SaveToStream; it becomes the
                    // new block's AppType, so tables load under the destination's definitions.
                    string appType = reader.ReadString(); //Aplicación destino
                    block = new T(); //Block es el tipo que se quiere crear.
                    block.Setup(mapping, appType);
                    block.LoadFromStream(reader);
                }
            }
            return block;
        }

        public IEnumerator<DataBlockTable> GetEnumerator()
        {
            return _tables.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        { return _tables.Values.GetEnumerator(); }
    }

    [Serializable]
    public class PendingData : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Excluded from serialization, so a deserialized instance does not restore this hash.
        /// </summary>
        [NonSerialized]
        private HashValue _hashCode;
        private string _dataName;
        private Dictionary<string, object> _dataValues;
        public string Name { get { return _dataName; } }
        public object this[string key] { get { return _dataValues[key]; } }

        public void AddValue(string key, object value)
        {
            // Dictionary.Add throws on a duplicate key before the hash is touched, so a rejected
            // pair leaves the hash unchanged.
            _dataValues.Add(key, value);
            _hashCode.AddString(key);
            _hashCode.AddObject(value);
        }
        public PendingData(string name)
        {
            _dataName = name;
            _dataValues = new Dictionary<string, object>();
            _hashCode = HashValue.Create();
            _hashCode.AddString(_dataName);
        }

        public override int GetHashCode()
        {
            return _hashCode.Value;
        }

        /// <summary>
        /// Equal when the names match and every pair of obj is present here with a value whose
        /// Equals accepts it; the check walks obj's pairs and calls Equals on this instance's
        /// stored values.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            else if (((PendingData)obj)._dataName == _dataName)
            {
                foreach (KeyValuePair<string, object> item in (PendingData)obj)
                {
                    object val;
                    if (_dataValues.TryGetValue(item.Key, out val))
                    {
                        if (!val.Equals(item.Value))
                            return false;
                    }
                    else return false;
                }
                return true;
            }
            else
                return false;
        }

        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        { return _dataValues.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        { return _dataValues.GetEnumerator(); }
    }
}//DataObjects.DataIO
