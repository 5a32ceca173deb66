namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class CustomerType
    {
        [System.Xml.Serialization.XmlElementAttribute("PersonName")]
        public PersonNameType[] PersonName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Telephone")]
        public CustomerTypeTelephone[] Telephone { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Email")]
        public CustomerTypeEmail[] Email { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Address")]
        public CustomerTypeAddress[] Address { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public CustomerTypeGender Gender { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GenderSpecified { get; set; }
    }
}
