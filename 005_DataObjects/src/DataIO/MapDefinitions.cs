/*
 * Describes mapped data fields and the links between mapping definitions. Each field definition
 * writes, reads and hashes a value using a one-byte type tag. It picks its type handlers from the
 * first value or tag it sees and keeps them for every later value. Field, child and component
 * collections are keyed by name. Child and component references look up another LocalDefinition
 * through the parent item's mapping and the application type, then build SQL select and join text
 * from both definitions' table names and key fields.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Text;

namespace DataObjects.DataIO
{
    /// <summary>
    /// One mapped column: the name it is exposed as, the column it comes from, its position, and
    /// the type handlers used for transaction serialization.
    /// </summary>
    public class MapFieldDef
    {
        private string _fieldName;
        private string _localFieldName;
        /// <summary>
        /// Position within its collection, taken from the collection's Count when the field was
        /// added.
        /// </summary>
        private int _index;
        private LocalDefinition _localDef;
        private bool _isKey = false;
        private bool _canUpdate = true;
        /// <summary>
        /// The three handlers are always assigned together, so a non-null DoSaveTo means the
        /// field's value type is already fixed.
        /// </summary>
        private DelSaveTo DoSaveTo = null;
        private DelLoadFrom DoLoadFrom = null;
        private DelAddToHash DoAddToHash = null;
        public string FieldName { get { return _fieldName; } }
        public string LocalFieldName { get { return _localFieldName; } }
        public int Index { get { return _index; } }
        public LocalDefinition LocalDef { get { return _localDef; } }
        /// <summary>
        /// Only code in this assembly can mark a field as a key.
        /// </summary>
        public bool IsKey
        {
            get
            {
                return _isKey;
            }
            internal set
            {
                _isKey = value;
            }
        }
        public bool CanUpdate { get { return _canUpdate; } }
        /// <summary>
        /// The source column name equals the field name, so GetSQLField returns the bare name, and
        /// the field stays updatable.
        /// </summary>
        public MapFieldDef(LocalDefinition localDef, string fieldName, int index)
        {
            _localDef = localDef;
            _fieldName = fieldName;
            _index = index;
            _localFieldName = fieldName;
        }
        /// <summary>
        /// Reads the "name" attribute and the "local" attribute, which defaults to name. Any
        /// "canupdate" value other than a case-insensitive "true" makes the field read-only; a
        /// missing attribute counts as "true".
        /// </summary>
        public MapFieldDef(LocalDefinition localDef, XmlNode node, int index)
        {
            _localDef = localDef;
            _index = index;
            _fieldName = Utility.GetValue(node, "name");
            _localFieldName = Utility.GetValue(node, "local", _fieldName);
            _canUpdate = Utility.GetValue(node, "canupdate", "true").ToLower() == "true";
        }
        /// <summary>
        /// For example, FieldName "Total" with LocalFieldName "TOT_AMT" gives "TOT_AMT AS Total",
        /// which aliases the source column back to the mapped name.
        /// </summary>
        public string GetSQLField()
        {
            if (FieldName == LocalFieldName) return FieldName;
            return LocalFieldName + " AS " + FieldName;
        }
        #region Transaction serialization helpers
        /// <summary>
        /// Each SaveTo variant writes its EMapDataType tag byte before the payload. The LoadFrom
        /// variants read only the payload, because LoadFrom has already consumed the tag.
        /// </summary>
        private static void DecimalSaveTo(BinaryWriter writer, object value)
        {
            writer.Write((byte)EMapDataType.Number);
            writer.Write((decimal)value);
        }
        private static object DecimalLoadFrom(BinaryReader reader)
        {
            return reader.ReadDecimal();
        }
        private static void DecimalAddToHash(HashValue hash, object value)
        {
            hash.AddDecimal((decimal)value);
        }
        /// <summary>
        /// Only Ticks are stored, so a loaded DateTime has Kind Unspecified whatever Kind it was
        /// saved with.
        /// </summary>
        private static void DateTimeSaveTo(BinaryWriter writer, object value)
        {
            writer.Write((byte)EMapDataType.DateTime);
            writer.Write(((DateTime)value).Ticks);
        }
        private static object DateTimeLoadFrom(BinaryReader reader)
        {
            long ticks = reader.ReadInt64();
            return new DateTime(ticks);
        }
        private static void DateTimeAddToHash(HashValue hash, object value)
        {
            hash.AddDateTime((DateTime)value);
        }
        /// <summary>
        /// BinaryWriter writes the string with a length prefix, which ReadString uses to know how
        /// many bytes to read back.
        /// </summary>
        private static void StringSaveTo(BinaryWriter writer, object value)
        {
            writer.Write((byte)EMapDataType.String);
            writer.Write((string)value);
        }
        private static object StringLoadFrom(BinaryReader reader)
        {
            return reader.ReadString();
        }
        private static void StringAddToHash(HashValue hash, object value)
        {
            hash.AddString((string)value);
        }
        /// <summary>
        /// Writes an Int32 length and then the raw bytes; BufferLoadFrom reads that length to know
        /// how many bytes follow.
        /// </summary>
        private static void BufferSaveTo(BinaryWriter writer, object value)
        {
            writer.Write((byte)EMapDataType.Buffer);
            writer.Write(((byte[])value).Length);
            writer.Write((byte[])value);
        }
        private static object BufferLoadFrom(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            return reader.ReadBytes(length);
        }
        /// <summary>
        /// Byte arrays are hashed through their Base64 text, which reuses the string hashing path.
        /// </summary>
        private static void BufferAddToHash(HashValue hash, object value)
        {
            hash.AddString(Convert.ToBase64String((byte[])value));
        }
        /// <summary>
        /// Runs under a lock on this instance and binds only if nothing is bound yet, so concurrent
        /// first calls agree on one type. Only decimal, DateTime, string and byte[] are accepted; a
        /// boxed int, for example, is not decimal and throws NotSupportedException.
        /// </summary>
        private void SetupValueType(object value)
        {
            lock (this)
            {
                if (DoSaveTo == null)
                {
                    if (value is decimal)
                    {
                        DoSaveTo = DecimalSaveTo;
                        DoLoadFrom = DecimalLoadFrom;
                        DoAddToHash = DecimalAddToHash;
                    }
                    else
                    if (value is DateTime)
                    {
                        DoSaveTo = DateTimeSaveTo;
                        DoLoadFrom = DateTimeLoadFrom;
                        DoAddToHash = DateTimeAddToHash;
                    }
                    else
                    if (value is string)
                    {
                        DoSaveTo = StringSaveTo;
                        DoLoadFrom = StringLoadFrom;
                        DoAddToHash = StringAddToHash;
                    }
                    else
                    if (value is byte[])
                    {
                        DoSaveTo = BufferSaveTo;
                        DoLoadFrom = BufferLoadFrom;
                        DoAddToHash = BufferAddToHash;
                    }
                    else
                        throw new NotSupportedException(string.Format("Type {0} not supported in data mapping", value.GetType()));
                }
            }
        }
        /// <summary>
        /// Null and DBNull write only the NullData tag with no payload and leave the handlers
        /// unbound.
        /// </summary>
        public void SaveTo(BinaryWriter writer, object value)
        {
            if (value == null || value == DBNull.Value)
                writer.Write((byte)EMapDataType.NullData);
            else
            {
                // The first non-null value saved fixes the handlers for all later values of this
                // field.
                if (DoSaveTo == null)
                    SetupValueType(value);
                DoSaveTo(writer, value);
            }
        }
        public object LoadFrom(BinaryReader reader)
        {
            // The tag is read first; a NullData tag returns DBNull.Value rather than null.
            EMapDataType type = (EMapDataType)reader.ReadByte();
            if (type == EMapDataType.NullData)
                return DBNull.Value;
            // The null check is repeated inside the lock so a thread that waited does not rebind.
            // This path binds from the stored tag, so a field that is read before it is written
            // takes on the type found in the stream.
            if (DoLoadFrom == null)
            {
                lock (this)
                {
                    if (DoLoadFrom == null)
                    {
                        switch (type)
                        {
                            case EMapDataType.Number:
                                DoSaveTo = DecimalSaveTo;
                                DoLoadFrom = DecimalLoadFrom;
                                DoAddToHash = DecimalAddToHash;
                                break;
                            case EMapDataType.DateTime:
                                DoSaveTo = DateTimeSaveTo;
                                DoLoadFrom = DateTimeLoadFrom;
                                DoAddToHash = DateTimeAddToHash;
                                break;
                            case EMapDataType.String:
                                DoSaveTo = StringSaveTo;
                                DoLoadFrom = StringLoadFrom;
                                DoAddToHash = StringAddToHash;
                                break;
                            case EMapDataType.Buffer:
                                DoSaveTo = BufferSaveTo;
                                DoLoadFrom = BufferLoadFrom;
                                DoAddToHash = BufferAddToHash;
                                break;
                        }
                    }
                }
            }
            // The bound handler reads only the payload that follows the tag.
            return DoLoadFrom(reader);
        }
        /// <summary>
        /// Null and DBNull add nothing to the hash and do not bind a type.
        /// </summary>
        public void AddToHash(HashValue hash, object value)
        {
            if (value == null || value == DBNull.Value)
                return;
            if (DoAddToHash == null)
                SetupValueType(value);
            DoAddToHash(hash, value);
        }
        #endregion
        private delegate void DelSaveTo(BinaryWriter writer, object value);
        private delegate object DelLoadFrom(BinaryReader reader);
        private delegate void DelAddToHash(HashValue hash, object value);
    }
    /// <summary>
    /// Fields keyed by FieldName. Each new field's Index equals the count before it was added, so
    /// indexes follow insertion order starting at zero.
    /// </summary>
    public class MapFieldDefCollection : IndexedDictionary<string, MapFieldDef>
    {
        LocalDefinition _local;
        public MapFieldDefCollection(LocalDefinition local)
        {
            _local = local;
        }
        internal MapFieldDef AddField(XmlNode node)
        {
            MapFieldDef def = new MapFieldDef(_local, node, Count);
            AddItem(def.FieldName, def);
            return def;
        }
        /// <summary>
        /// Returns the existing definition when one is found under the given text. Otherwise it
        /// adds a new one whose name is trimmed, and that trimmed name is also its key.
        /// </summary>
        internal MapFieldDef AddField(string field)
        {
            MapFieldDef def = null;
            if (!TryGetValue(field, out def))
            {
                def = new MapFieldDef(_local, field.Trim(), Count);
                AddItem(def.FieldName, def);
            }
            return def;
        }
    }
    /// <summary>
    /// Links a child definition to the definition named DataName. ReferenceFields[i] is paired with
    /// LocalDef.Keys[i] by position, so both lists must line up in order and count.
    /// </summary>
    public class MapChildDependence : IMapReference
    {
        LocalDefinition _localDef;
        LocalDefinition _referDef = null;
        private string _dataName;
        private string[] _fields;
        private string _selectFromParent = null;
        private string _joinSentence = null;
        public LocalDefinition LocalDef { get { return _localDef; } }
        /// <summary>
        /// Resolved on first access through the parent item's mapping, selected by DataName and
        /// then ApplicationType, and cached after that.
        /// </summary>
        public LocalDefinition ReferenceDef
        {
            get
            {
                return _referDef != null
                    ? _referDef
                    : (_referDef = _localDef.ParentItem.Mapping[DataName][_localDef.ApplicationType]);
            }
        }
        public string[] ReferenceFields { get { return _fields; } }
        public string DataName { get { return _dataName; } }
        /// <summary>
        /// Example: ReferenceFields {"ORDER_ID"} and local key "ID" give "SELECT
        /// &lt;TextFieldsList&gt; FROM &lt;DataOrigin&gt; WHERE ORDER_ID=:ID". The parameter takes
        /// the local key's name. The text is cached once built.
        /// </summary>
        public string SelectFromParent
        {
            get
            {
                if (string.IsNullOrEmpty(_selectFromParent))
                {
                    lock (this)
                    {
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < ReferenceFields.Length; i++)
                        {
                            if (i > 0)
                                sb.Append(" AND ");
                            sb.Append(ReferenceFields[i]).Append("=:").Append(LocalDef.Keys[i].FieldName);
                        }
                        _selectFromParent =
                            "SELECT " + ReferenceDef.TextFieldsList
                            + " FROM " + ReferenceDef.DataOrigin
                            + " WHERE " + sb.ToString();
                    }
                }
                return _selectFromParent;
            }
        }
        /// <summary>
        /// Example: local table LINES, reference table ORDERS, field "ORDER_ID" and key "ID" give
        /// "ORDERS.ORDER_ID=LINES.ID". Pairs are joined with AND.
        /// </summary>
        public string JoinSentence
        {
            get
            {
                if (string.IsNullOrEmpty(_joinSentence))
                {
                    lock (this)
                    {
                        StringBuilder sb = new StringBuilder();
                        string prefix = LocalDef.TableName + ".";
                        string prefixParent = ReferenceDef.TableName + ".";
                        for (int i = 0; i < ReferenceFields.Length; i++)
                        {
                            if (i > 0)
                                sb.Append(" AND ");
                            sb.Append(prefixParent).Append(ReferenceFields[i])
                                .Append("=")
                                .Append(prefix).Append(LocalDef.Keys[i].FieldName);
                        }
                        _joinSentence = sb.ToString();
                    }
                }
                return _joinSentence;
            }
        }
        /// <summary>
        /// Splits the "reference" attribute on commas, trimming only the whole string, so spaces
        /// after commas stay inside names. A non-empty instalationField comes first: "INST" with
        /// "ORDER_ID" gives {"INST","ORDER_ID"}.
        /// </summary>
        public MapChildDependence(XmlNode node, LocalDefinition localDef, string instalationField)
        {
            _localDef = localDef;
            _dataName = Utility.GetValue(node, "name");
            _fields = ((string.IsNullOrEmpty(instalationField) ? string.Empty : (instalationField + ",")) + Utility.GetValue(node, "reference").Trim()).Split(',');
        }
    }
    /// <summary>
    /// Child dependences keyed by DataName.
    /// </summary>
    public class MapChildDependenceCollection : IndexedDictionary<string, MapChildDependence>
    {
        LocalDefinition _local;
        public MapChildDependenceCollection(LocalDefinition local)
        {
            _local = local;
        }
        internal void AddChild(MapChildDependence child)
        {
            AddItem(child.DataName, child);
        }
        internal MapChildDependence AddChild(XmlNode node, string instalationField)
        {
            MapChildDependence def = new MapChildDependence(node, _local, instalationField);
            AddChild(def);
            return def;
        }
    }
    /// <summary>
    /// A component stored alongside the local definition. It is joined on same-named key fields of
    /// LocalDef in both tables, and those fields share the table when the table names match.
    /// </summary>
    public class MapComponentReference : IMapReference
    {
        private LocalDefinition _localDef;
        private LocalDefinition _referDef = null;
        private string _dataName;
        private string _joinSentence = null;
        private bool _optional;
        public LocalDefinition LocalDef { get { return _localDef; } }
        public LocalDefinition ReferenceDef
        {
            get
            {
                return _referDef != null
                    ? _referDef
                    : (_referDef = _localDef.ParentItem.Mapping[DataName][_localDef.ApplicationType]);
            }
        }
        public string DataName { get { return _dataName; } }
        /// <summary>
        /// True when both definitions share a table name. It is also true when LocalDef has no
        /// keys, since that too leaves the join text empty.
        /// </summary>
        public bool SameTable { get { return JoinSentence == string.Empty; } }
        public bool Optional { get { return _optional; } }
        /// <summary>
        /// Null marks "not computed", so an empty result stays cached. Example: local ORDER_EXT,
        /// reference ORDERS, key "ID" give "ORDERS.ID=ORDER_EXT.ID".
        /// </summary>
        public string JoinSentence
        {
            get
            {
                if (_joinSentence == null)
                {
                    lock (this)
                    {
                        if (LocalDef.TableName != ReferenceDef.TableName)
                        {
                            StringBuilder sb = new StringBuilder();
                            string prefix = LocalDef.TableName + ".";
                            string prefixParent = ReferenceDef.TableName + ".";
                            foreach (MapFieldDef key in LocalDef.Keys)
                            {
                                if (sb.Length > 0)
                                    sb.Append(" AND ");
                                sb.Append(prefixParent).Append(key.FieldName)
                                    .Append("=")
                                    .Append(prefix).Append(key.FieldName);
                            }
                            _joinSentence = sb.ToString();
                        }
                        else
                            _joinSentence = string.Empty;
                    }
                }
                return _joinSentence;
            }
        }
        public MapComponentReference(XmlNode node, LocalDefinition localDef)
        {
            _localDef = localDef;
            _dataName = Utility.GetValue(node, "name");
            _optional = Utility.GetNamedValue(node, "optional");
        }
    }
    /// <summary>
    /// Component references keyed by DataName.
    /// </summary>
    public class MapComponentReferenceCollection : IndexedDictionary<string, MapComponentReference>
    {
        LocalDefinition _local;
        /// <summary>
        /// A nullable flag: null until ContainsLocal is first evaluated.
        /// </summary>
        bool? _containsLocal;
        public MapComponentReferenceCollection(LocalDefinition local)
        {
            _local = local;
            _containsLocal = null;
        }
        internal void AddChild(MapComponentReference child)
        {
            AddItem(child.DataName, child);
        }
        internal MapComponentReference AddChild(XmlNode node, string instalationField)
        {
            MapComponentReference def = new MapComponentReference(node, _local);
            AddChild(def);
            return def;
        }
        /// <summary>
        /// True if any referenced definition is not Global, and false for an empty collection. The
        /// result is computed once, so references added later do not change it.
        /// </summary>
        public bool ContainsLocal
        {
            get
            {
                // Process once and define "cache"
                if (!_containsLocal.HasValue)
                {
                    // Starts as false so that a loop that finds no local reference leaves a
                    // definite answer.
                    _containsLocal = false;
                    foreach (MapComponentReference map in this)
                    {
                        if (!map.ReferenceDef.Global)
                        {
                            _containsLocal = true;
                            break;
                        }
                    }
                }
                return _containsLocal.Value;
            }
        }
    }
    /// <summary>
    /// Pairs a source field with the field its value maps to; only code in this assembly creates
    /// these pairs.
    /// </summary>
    public class CorrespondenceItem
    {
        public readonly MapFieldDef Origin;
        public readonly MapFieldDef Destination;
        internal CorrespondenceItem(MapFieldDef origin, MapFieldDef destination)
        {
            Origin = origin;
            Destination = destination;
        }
    }
}
