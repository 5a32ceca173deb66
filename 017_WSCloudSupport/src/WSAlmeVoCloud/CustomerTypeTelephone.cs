namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class CustomerTypeTelephone
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PhoneNumber { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PhoneTechType { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool FormattedInd { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FormattedIndSpecified { get; set; }
    }
}
