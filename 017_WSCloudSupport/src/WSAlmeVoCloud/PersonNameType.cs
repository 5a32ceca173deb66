namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class PersonNameType
    {
        [System.Xml.Serialization.XmlElementAttribute("NamePrefix")]
        public string[] NamePrefix { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("GivenName")]
        public string[] GivenName { get; set; }

        public string Surname { get; set; }
    }
}
