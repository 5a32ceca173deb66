namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class TotalType
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal AmountAfterTax { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountAfterTaxSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal AmountBeforeTax { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AmountBeforeTaxSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CurrencyCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DecimalPlaces { get; set; }
    }
}
