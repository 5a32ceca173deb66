namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "https://AlmeVo/Web/Services/")]
    public partial class ServiceMapping
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SectionCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SectionName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServiceCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServiceName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EAccountType AccountType { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AccountTypeSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AdditionalEntryType Type { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Daily { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DailySpecified { get; set; }
    }
}
