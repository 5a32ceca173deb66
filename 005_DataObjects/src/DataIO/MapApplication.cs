using System.Xml;

namespace DataObjects.DataIO
{
    /// <summary>
    /// One application of a data mapping: its type name and the installation field that separates
    /// the data of each installation, with the installation code used by default.
    /// </summary>
    public class MapApplication
    {
        private string _type;
        private string _installationField;
        private decimal _installationFieldDefault;
        public string Type { get { return _type; } }
        public string InstallationField { get { return _installationField; } }
        public decimal InstallationFieldDefault { get { return _installationFieldDefault; } }

        public MapApplication(XmlNode node)
        {
            _type = Utility.GetValue(node, "type");
            _installationField = Utility.GetValue(node, "installationfield");
            _installationFieldDefault = decimal.Parse(Utility.GetValue(node, "installationdefault", "0"), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
