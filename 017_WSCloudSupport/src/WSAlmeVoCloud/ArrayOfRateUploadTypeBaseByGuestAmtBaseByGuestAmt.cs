namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfRateUploadTypeBaseByGuestAmtBaseByGuestAmt
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AgeQualifyingCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NumberOfGuests { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal AmountBeforeTax { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal AmountAfterTax { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DecimalPlaces { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Type { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
