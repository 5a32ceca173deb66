namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class StatusApplicationControlType
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime Start { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime End { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string InvCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RatePlanCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Mon { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MonSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Tue { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TueSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Weds { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WedsSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Thur { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ThurSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Fri { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FriSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Sat { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SatSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Sun { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SunSpecified { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
