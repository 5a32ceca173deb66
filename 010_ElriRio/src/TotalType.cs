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
    public class TotalType
    {
        private decimal amountBeforeTaxField;
        private bool amountBeforeTaxFieldSpecified;
        private decimal amountAfterTaxField;
        private bool amountAfterTaxFieldSpecified;
        private string currencyCodeField;
        private string decimalPlacesField;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public decimal AmountBeforeTax
        {
            get
            {
                return this.amountBeforeTaxField;
            }
            set
            {
                this.amountBeforeTaxField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool AmountBeforeTaxSpecified
        {
            get
            {
                return this.amountBeforeTaxFieldSpecified;
            }
            set
            {
                this.amountBeforeTaxFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public decimal AmountAfterTax
        {
            get
            {
                return this.amountAfterTaxField;
            }
            set
            {
                this.amountAfterTaxField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool AmountAfterTaxSpecified
        {
            get
            {
                return this.amountAfterTaxFieldSpecified;
            }
            set
            {
                this.amountAfterTaxFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string CurrencyCode
        {
            get
            {
                return this.currencyCodeField;
            }
            set
            {
                this.currencyCodeField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string DecimalPlaces
        {
            get
            {
                return this.decimalPlacesField;
            }
            set
            {
                this.decimalPlacesField = value;
            }
        }
    }
}
