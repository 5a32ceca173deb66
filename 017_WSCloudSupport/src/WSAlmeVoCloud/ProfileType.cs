namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ProfileType
    {
        public CustomerType Customer { get; set; }

        public CompanyInfoType CompanyInfo { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("ProfileType")]
        public string ProfileType1 { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public YesNoType ShareAllMarketInd { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShareAllMarketIndSpecified { get; set; }
    }
}
