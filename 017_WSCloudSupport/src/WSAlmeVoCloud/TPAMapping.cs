namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "https://AlmeVo/Web/Services/")]
    public partial class TPAMapping
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AgencyMapping", typeof(AgencyMapping))]
        [System.Xml.Serialization.XmlElementAttribute("EntityMapping", typeof(EntityMapping))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardMapping", typeof(CreditCardMapping))]
        [System.Xml.Serialization.XmlElementAttribute("CurrencyMapping", typeof(CurrencyMapping))]
        [System.Xml.Serialization.XmlElementAttribute("ServiceMapping", typeof(ServiceMapping))]
        [System.Xml.Serialization.XmlElementAttribute("DepositPaymentMapping", typeof(DepositPaymentMapping))]
        [System.Xml.Serialization.XmlElementAttribute("RoomRateMappings", typeof(TPAMappingRoomRateMappings))]
        [System.Xml.Serialization.XmlElementAttribute("PMSStatusApplication", typeof(TPAMappingPMSStatusApplication))]
        [System.Xml.Serialization.XmlElementAttribute("RatePlanCandidateMapping", typeof(TPAMappingRatePlanCandidateMapping))]
        public object[] Items { get; set; }
    }
}
