using System.Xml.Serialization;

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RatePlanTypeRate
    {

        private object[] itemsField;

        private string currencyField;

        [System.Xml.Serialization.XmlElementAttribute("PerDay", typeof(RatePlanTypeRatePerDay))]
        [System.Xml.Serialization.XmlElementAttribute("PerOccupancy", typeof(RatePlanTypeRatePerOccupancy))]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string currency
        {
            get
            {
                return this.currencyField;
            }
            set
            {
                this.currencyField = value;
            }
        }
    }
}
