namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "https://AlmeVo/Web/Services/")]
    public partial class TPAMappingRoomRateMappings
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RoomRateRPH { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string OperatorCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string OperatorName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PriceRateCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PriceRateName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AllotmentCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AllotmentName { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PMSRatePlans RatePlanCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RoomTypeCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RoomTypeName { get; set; }
    }
}
