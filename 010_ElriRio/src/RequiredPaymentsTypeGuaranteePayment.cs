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
    public class RequiredPaymentsTypeGuaranteePayment
    {
        private PaymentFormType[] acceptedPaymentsField;
        private RequiredPaymentsTypeGuaranteePaymentAmountPercent amountPercentField;

        /// <remarks/>
        [XmlArrayItemAttribute("AcceptedPayment", IsNullable = false)]
        public PaymentFormType[] AcceptedPayments
        {
            get
            {
                return this.acceptedPaymentsField;
            }
            set
            {
                this.acceptedPaymentsField = value;
            }
        }

        /// <remarks/>
        public RequiredPaymentsTypeGuaranteePaymentAmountPercent AmountPercent
        {
            get
            {
                return this.amountPercentField;
            }
            set
            {
                this.amountPercentField = value;
            }
        }
    }
}
