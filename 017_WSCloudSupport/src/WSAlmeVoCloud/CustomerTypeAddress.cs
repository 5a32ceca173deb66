namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class CustomerTypeAddress
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AddressLine")]
        public string[] AddressLine { get; set; }

        public string CityName { get; set; }

        public string PostalCode { get; set; }

        public StateProvType StateProv { get; set; }

        public CountryNameType CountryName { get; set; }
    }
}
