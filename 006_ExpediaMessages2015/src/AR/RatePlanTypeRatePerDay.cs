using System.Xml.Serialization;

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RatePlanTypeRatePerDay
    {

        private decimal rateField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal rate
        {
            get
            {
                return this.rateField;
            }
            set
            {
                this.rateField = value;
            }
        }
    }
}
