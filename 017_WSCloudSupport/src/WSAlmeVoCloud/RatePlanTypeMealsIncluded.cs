namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class RatePlanTypeMealsIncluded
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool MealPlanIndicator { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MealPlanIndicatorSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string[] MealPlanCodes { get; set; }
    }
}
