namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ServiceType
    {
        [System.Xml.Serialization.XmlElementAttribute("Price")]
        public AmountType[] Price { get; set; }

        public ResCommonDetailType ServiceDetails { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServiceRPH { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServiceInventoryCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PricingType ServicePricingType { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ServicePricingTypeSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Quantity { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Inclusive { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InclusiveSpecified { get; set; }
    }
}
