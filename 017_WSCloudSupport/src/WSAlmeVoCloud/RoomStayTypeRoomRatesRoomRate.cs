namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class RoomStayTypeRoomRatesRoomRate
    {
        [System.Xml.Serialization.XmlArrayItemAttribute("Rate", IsNullable = false)]
        public ArrayOfRateTypeRateRate[] Rates { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RoomTypeCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RatePlanCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NumberOfUnits { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RatePlanID { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime EffectiveDate { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EffectiveDateSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime ExpireDate { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpireDateSpecified { get; set; }
    }
}
