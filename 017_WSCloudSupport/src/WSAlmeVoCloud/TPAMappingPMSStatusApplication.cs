namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "https://AlmeVo/Web/Services/")]
    public partial class TPAMappingPMSStatusApplication
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EntityCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AgencyCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string OperatorCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AllotmentCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PackageCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PMSRatePlans MealPlanCode { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MealPlanCodeSpecified { get; set; }
    }
}
