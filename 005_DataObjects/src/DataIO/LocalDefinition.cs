using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace DataObjects.DataIO
{
    /// <summary>
    /// How one application stores a data item: its table, the fields with their local column
    /// names, the keys, the child items and the components.
    /// </summary>
    public class LocalDefinition
    {
        private DataMappingItem _parentItem;
        private string _applicationType;
        private string _tableName;
        private string _dataOrigin;
        private bool _global;
        private bool _localIsKey;
        private MapFieldDefCollection _fields;
        private MapFieldDef[] _keys;
        private MapChildDependenceCollection _childs;
        private MapComponentReferenceCollection _components;
        private string _textFieldsList = null;
        private string _commandMerge = null;

        public DataMappingItem ParentItem { get { return _parentItem; } }
        public string ApplicationType { get { return _applicationType; } }
        public string TableName { get { return _tableName; } }
        /// <summary>
        /// What the data is selected from: the "origin" attribute, or the table.
        /// </summary>
        public string DataOrigin { get { return _dataOrigin; } }
        /// <summary>
        /// A global table holds the same data for every installation.
        /// </summary>
        public bool Global { get { return _global; } }
        /// <summary>
        /// True when the installation field is part of the key.
        /// </summary>
        public bool LocalIsKey { get { return _localIsKey; } }
        public MapFieldDefCollection Fields { get { return _fields; } }
        public MapFieldDef[] Keys { get { return _keys; } }
        public MapChildDependenceCollection Childs { get { return _childs; } }
        public MapComponentReferenceCollection Components { get { return _components; } }

        /// <summary>
        /// A table that is not global gets its application's installation field as first key, so
        /// child references, which also start with it, pair with the keys in order.
        /// </summary>
        public LocalDefinition(DataMappingItem parentItem, XmlNode node)
        {
            _parentItem = parentItem;
            _applicationType = Utility.GetValue(node, "application");
            _tableName = Utility.GetValue(node, "table");
            _dataOrigin = Utility.GetValue(node, "origin", _tableName);
            _global = Utility.GetNamedValue(node, "global");
            _fields = new MapFieldDefCollection(this);
            _childs = new MapChildDependenceCollection(this);
            _components = new MapComponentReferenceCollection(this);

            string instField = null;
            MapApplication app = parentItem.Mapping.GetApplication(_applicationType);
            if (!_global && app != null && !string.IsNullOrEmpty(app.InstallationField))
            {
                instField = app.InstallationField;
                _fields.AddField(instField).IsKey = true;
                _localIsKey = true;
            }
            foreach (XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "key":
                        _fields.AddField(child).IsKey = true;
                        break;
                    case "field":
                        _fields.AddField(child);
                        break;
                    case "child":
                        _childs.AddChild(child, instField);
                        break;
                    case "component":
                        _components.AddChild(child, instField);
                        break;
                }
            }
            List<MapFieldDef> keys = new List<MapFieldDef>();
            foreach (MapFieldDef field in _fields)
                if (field.IsKey)
                    keys.Add(field);
            _keys = keys.ToArray();
        }

        /// <summary>
        /// The select list, each column under its mapped name, for example "HOTE_CODE AS CODE".
        /// </summary>
        public string TextFieldsList
        {
            get
            {
                if (_textFieldsList == null)
                {
                    List<string> list = new List<string>();
                    foreach (MapFieldDef field in _fields)
                        list.Add(field.GetSQLField());
                    _textFieldsList = string.Join(",", list.ToArray());
                }
                return _textFieldsList;
            }
        }

        /// <summary>
        /// The statement that saves one record: a MERGE on the keys that updates the fields that
        /// can be updated and inserts all of them, or an INSERT when there are no keys. Parameters
        /// carry the mapped names. The non-key fields of components kept in the same table are
        /// saved with it.
        /// </summary>
        public string CommandMerge
        {
            get
            {
                if (_commandMerge == null)
                {
                    List<MapFieldDef> fields = new List<MapFieldDef>(_fields);
                    List<string> names = new List<string>();
                    foreach (MapFieldDef field in _fields)
                        names.Add(field.FieldName);
                    foreach (MapComponentReference comp in _components)
                        if (comp.SameTable)
                            foreach (MapFieldDef field in comp.ReferenceDef.Fields)
                                if (!field.IsKey && !names.Contains(field.FieldName))
                                {
                                    fields.Add(field);
                                    names.Add(field.FieldName);
                                }
                    List<string> on = new List<string>();
                    List<string> set = new List<string>();
                    List<string> cols = new List<string>();
                    List<string> vals = new List<string>();
                    foreach (MapFieldDef field in fields)
                    {
                        if (field.IsKey)
                            on.Add(field.LocalFieldName + "=:" + field.FieldName);
                        else if (field.CanUpdate)
                            set.Add(field.LocalFieldName + "=:" + field.FieldName);
                        cols.Add(field.LocalFieldName);
                        vals.Add(":" + field.FieldName);
                    }
                    StringBuilder sb = new StringBuilder();
                    if (on.Count == 0)
                        sb.AppendFormat("INSERT INTO {0}\n({1})\nVALUES\n({2})", TableName, string.Join(",", cols.ToArray()), string.Join(",", vals.ToArray()));
                    else
                    {
                        sb.AppendFormat("MERGE INTO {0} USING DUAL ON ({1})", TableName, string.Join(" AND ", on.ToArray()));
                        if (set.Count > 0)
                            sb.AppendFormat("\n WHEN MATCHED THEN UPDATE SET {0}", string.Join(",", set.ToArray()));
                        sb.AppendFormat("\n WHEN NOT MATCHED THEN INSERT\n({0})\nVALUES\n({1})", string.Join(",", cols.ToArray()), string.Join(",", vals.ToArray()));
                    }
                    _commandMerge = sb.ToString();
                }
                return _commandMerge;
            }
        }

        /// <summary>
        /// The condition for the given parameters, joined with AND: a parameter named after a
        /// mapped field compares that field's local column, any other compares the column of its
        /// own name.
        /// </summary>
        public string GetParametersUse(ParameterCollection parcol)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Parameter par in parcol)
            {
                MapFieldDef field;
                string column = _fields.TryGetValue(par.Name, out field) ? field.LocalFieldName : par.Name;
                if (sb.Length > 0)
                    sb.Append(" AND ");
                sb.Append(column).Append("=:").Append(par.Name);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Pairs each field with the field of the same mapped name in the destination
        /// application's definition; null when the item is not mapped there.
        /// </summary>
        public CorrespondenceItem[] GetCorrespondence(string destApp)
        {
            LocalDefinition dest = _parentItem[destApp];
            if (dest == null)
                return null;
            List<CorrespondenceItem> items = new List<CorrespondenceItem>();
            foreach (MapFieldDef field in _fields)
            {
                MapFieldDef destField;
                if (dest.Fields.TryGetValue(field.FieldName, out destField))
                    items.Add(new CorrespondenceItem(field, destField));
            }
            return items.ToArray();
        }
    }
}
