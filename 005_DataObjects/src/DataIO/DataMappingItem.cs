using System.Collections.Generic;
using System.Xml;

namespace DataObjects.DataIO
{
    /// <summary>
    /// One data item of a mapping with its definition for each application.
    /// </summary>
    public class DataMappingItem
    {
        private DataMapping _mapping;
        private string _name;
        private Dictionary<string, LocalDefinition> _definitions = new Dictionary<string, LocalDefinition>();
        public string Name { get { return _name; } }
        public DataMapping Mapping { get { return _mapping; } }

        public DataMappingItem(DataMapping mapping, XmlNode node)
        {
            _mapping = mapping;
            _name = Utility.GetValue(node, "name");
            foreach (XmlNode def in node.SelectNodes("definition"))
            {
                LocalDefinition ldef = new LocalDefinition(this, def);
                _definitions.Add(ldef.ApplicationType, ldef);
            }
        }

        /// <summary>
        /// The definition for the application, or null when the item is not mapped for it.
        /// </summary>
        public LocalDefinition this[string appType]
        {
            get
            {
                LocalDefinition ldef;
                _definitions.TryGetValue(appType, out ldef);
                return ldef;
            }
        }
    }
}
