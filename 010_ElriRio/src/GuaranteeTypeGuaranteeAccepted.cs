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
    public class GuaranteeTypeGuaranteeAccepted : PaymentFormType
    {
        private bool defaultField;
        private bool defaultFieldSpecified;
        private bool noCardHolderInfoReqIndField;
        private bool noCardHolderInfoReqIndFieldSpecified;
        private bool nameReqIndField;
        private bool nameReqIndFieldSpecified;
        private bool addressReqIndField;
        private bool addressReqIndFieldSpecified;
        private bool phoneReqIndField;
        private bool phoneReqIndFieldSpecified;
        private bool interbankNbrReqIndField;
        private bool interbankNbrReqIndFieldSpecified;
        private bool bookingSourceAllowedIndField;
        private bool bookingSourceAllowedIndFieldSpecified;
        private bool corpDiscountNbrAllowedIndField;
        private bool corpDiscountNbrAllowedIndFieldSpecified;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool Default
        {
            get
            {
                return this.defaultField;
            }
            set
            {
                this.defaultField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool DefaultSpecified
        {
            get
            {
                return this.defaultFieldSpecified;
            }
            set
            {
                this.defaultFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool NoCardHolderInfoReqInd
        {
            get
            {
                return this.noCardHolderInfoReqIndField;
            }
            set
            {
                this.noCardHolderInfoReqIndField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool NoCardHolderInfoReqIndSpecified
        {
            get
            {
                return this.noCardHolderInfoReqIndFieldSpecified;
            }
            set
            {
                this.noCardHolderInfoReqIndFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool NameReqInd
        {
            get
            {
                return this.nameReqIndField;
            }
            set
            {
                this.nameReqIndField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool NameReqIndSpecified
        {
            get
            {
                return this.nameReqIndFieldSpecified;
            }
            set
            {
                this.nameReqIndFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool AddressReqInd
        {
            get
            {
                return this.addressReqIndField;
            }
            set
            {
                this.addressReqIndField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool AddressReqIndSpecified
        {
            get
            {
                return this.addressReqIndFieldSpecified;
            }
            set
            {
                this.addressReqIndFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool PhoneReqInd
        {
            get
            {
                return this.phoneReqIndField;
            }
            set
            {
                this.phoneReqIndField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool PhoneReqIndSpecified
        {
            get
            {
                return this.phoneReqIndFieldSpecified;
            }
            set
            {
                this.phoneReqIndFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool InterbankNbrReqInd
        {
            get
            {
                return this.interbankNbrReqIndField;
            }
            set
            {
                this.interbankNbrReqIndField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool InterbankNbrReqIndSpecified
        {
            get
            {
                return this.interbankNbrReqIndFieldSpecified;
            }
            set
            {
                this.interbankNbrReqIndFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool BookingSourceAllowedInd
        {
            get
            {
                return this.bookingSourceAllowedIndField;
            }
            set
            {
                this.bookingSourceAllowedIndField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool BookingSourceAllowedIndSpecified
        {
            get
            {
                return this.bookingSourceAllowedIndFieldSpecified;
            }
            set
            {
                this.bookingSourceAllowedIndFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool CorpDiscountNbrAllowedInd
        {
            get
            {
                return this.corpDiscountNbrAllowedIndField;
            }
            set
            {
                this.corpDiscountNbrAllowedIndField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool CorpDiscountNbrAllowedIndSpecified
        {
            get
            {
                return this.corpDiscountNbrAllowedIndFieldSpecified;
            }
            set
            {
                this.corpDiscountNbrAllowedIndFieldSpecified = value;
            }
        }
    }
}
