namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfRateTypeRateRate
    {
        public TotalType Total { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime EffectiveDate { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EffectiveDateSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime ExpireDate { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpireDateSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public TimeUnitType RateTimeUnit { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RateTimeUnitSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string UnitMultiplier { get; set; }
    }
}
