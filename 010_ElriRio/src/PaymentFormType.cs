namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [XmlIncludeAttribute(typeof(GuaranteeTypeGuaranteeAccepted))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public class PaymentFormType
    {
        private object itemField;

        /// <remarks/>
        [XmlElementAttribute("BankAcct", typeof(BankAcctType))]
        [XmlElementAttribute("Cash", typeof(PaymentFormTypeCash))]
        [XmlElementAttribute("DirectBill", typeof(DirectBillType))]
        [XmlElementAttribute("PaymentCard", typeof(PaymentCardType))]
        [XmlElementAttribute("Voucher", typeof(PaymentFormTypeVoucher))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }
}
