namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ResGuestType
    {
        [System.Xml.Serialization.XmlArrayItemAttribute("ProfileInfo", IsNullable = false)]
        public ArrayOfProfilesTypeProfileInfoProfileInfo[] Profiles { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ResGuestRPH { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool PrimaryIndicator { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrimaryIndicatorSpecified { get; set; }
    }
}
