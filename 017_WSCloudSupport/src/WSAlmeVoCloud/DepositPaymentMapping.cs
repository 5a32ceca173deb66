namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "https://AlmeVo/Web/Services/")]
    public partial class DepositPaymentMapping
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EPaymentsIntegrationType PaymentIntegrationType { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentIntegrationTypeSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EPaymentOperationType PaymentOperationType { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaymentOperationTypeSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.Guid PaymentIdentifier { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PaymentSectionCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PaymentTypeCode { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PaymentReference { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PaymentInstallment { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PaymentTransactionIdentifier { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PaymentAuthorizationIdentifier { get; set; }
    }
}
