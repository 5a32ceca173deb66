namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class GuaranteeType
    {
        [System.Xml.Serialization.XmlArrayItemAttribute("GuaranteeAccepted", IsNullable = false)]
        public ArrayOfGuaranteeTypeGuaranteeAcceptedGuaranteeAccepted[] GuaranteesAccepted { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("GuaranteeDescription")]
        public ParagraphType[] GuaranteeDescription { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string GuaranteeCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("GuaranteeType")]
        public GuaranteeTypeGuaranteeType GuaranteeType1 { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GuaranteeType1Specified { get; set; }
    }
}
