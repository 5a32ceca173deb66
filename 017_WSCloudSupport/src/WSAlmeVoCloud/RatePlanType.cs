namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class RatePlanType
    {
        public RatePlanTypeMealsIncluded MealsIncluded { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RatePlanCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RatePlanID { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("RatePlanType")]
        public string RatePlanType1 { get; set; }
    }
}
