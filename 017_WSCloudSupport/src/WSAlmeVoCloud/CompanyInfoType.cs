namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class CompanyInfoType
    {
        [System.Xml.Serialization.XmlElementAttribute("CompanyName")]
        public CompanyNameType[] CompanyName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AddressInfo")]
        public CompanyInfoTypeAddressInfo[] AddressInfo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("TelephoneInfo")]
        public CompanyInfoTypeTelephoneInfo[] TelephoneInfo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Email")]
        public CompanyInfoTypeEmail[] Email { get; set; }
    }
}
