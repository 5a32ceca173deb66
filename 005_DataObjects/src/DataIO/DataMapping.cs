using System;
using System.Collections.Generic;
using System.Xml;

namespace DataObjects.DataIO
{
    /// <summary>
    /// The mapping of every data item to the tables of each application, read from XML:
    /// &lt;mapping&gt; holds &lt;application type installationfield installationdefault/&gt;
    /// elements and &lt;data name&gt; elements, each with one &lt;definition application table
    /// [origin] [global]&gt; per application holding its &lt;key&gt;, &lt;field&gt;, &lt;child&gt;
    /// and &lt;component&gt; elements.
    /// </summary>
    public class DataMapping
    {
        private Dictionary<string, MapApplication> _applications = new Dictionary<string, MapApplication>();
        private Dictionary<string, DataMappingItem> _items = new Dictionary<string, DataMappingItem>();

        /// <summary>
        /// Applications are read first, so a definition finds its installation field whatever the
        /// order of the elements.
        /// </summary>
        public DataMapping(XmlNode root)
        {
            foreach (XmlNode node in root.SelectNodes("application"))
            {
                MapApplication app = new MapApplication(node);
                _applications.Add(app.Type, app);
            }
            foreach (XmlNode node in root.SelectNodes("data"))
            {
                DataMappingItem item = new DataMappingItem(this, node);
                _items.Add(item.Name, item);
            }
        }

        public DataMappingItem this[string name]
        {
            get { return _items[name]; }
        }

        public MapApplication GetApplication(string appType)
        {
            MapApplication app;
            _applications.TryGetValue(appType, out app);
            return app;
        }

        /// <summary>
        /// The definition of the application that reads or writes the given table, or null.
        /// </summary>
        public LocalDefinition FindByDBTable(string appType, string table)
        {
            foreach (DataMappingItem item in _items.Values)
            {
                LocalDefinition ldef = item[appType];
                if (ldef != null && string.Equals(ldef.TableName, table, StringComparison.OrdinalIgnoreCase))
                    return ldef;
            }
            return null;
        }
    }
}
