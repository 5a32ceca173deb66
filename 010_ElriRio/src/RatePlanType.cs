namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public class RatePlanType
    {
        private RatePlanTypeMealsIncluded mealsIncludedField;
        private string ratePlanCodeField;
        private string ratePlanNameField;
        private string ratePlanIDField;

        /// <remarks/>
        public RatePlanTypeMealsIncluded MealsIncluded
        {
            get
            {
                return this.mealsIncludedField;
            }
            set
            {
                this.mealsIncludedField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string RatePlanCode
        {
            get
            {
                return this.ratePlanCodeField;
            }
            set
            {
                this.ratePlanCodeField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string RatePlanName
        {
            get
            {
                return this.ratePlanNameField;
            }
            set
            {
                this.ratePlanNameField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string RatePlanID
        {
            get
            {
                return this.ratePlanIDField;
            }
            set
            {
                this.ratePlanIDField = value;
            }
        }
    }
}
