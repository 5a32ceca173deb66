namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public class RatePlanTypeMealsIncluded
    {
        private bool mealPlanIndicatorField;
        private bool mealPlanIndicatorFieldSpecified;
        private string[] mealPlanCodesField;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool MealPlanIndicator
        {
            get
            {
                return this.mealPlanIndicatorField;
            }
            set
            {
                this.mealPlanIndicatorField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool MealPlanIndicatorSpecified
        {
            get
            {
                return this.mealPlanIndicatorFieldSpecified;
            }
            set
            {
                this.mealPlanIndicatorFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string[] MealPlanCodes
        {
            get
            {
                return this.mealPlanCodesField;
            }
            set
            {
                this.mealPlanCodesField = value;
            }
        }
    }
}
