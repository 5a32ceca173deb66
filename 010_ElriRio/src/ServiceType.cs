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
    public class ServiceType
    {
        private AmountType[] priceField;
        private ServiceTypeServiceDetails serviceDetailsField;
        private PricingType servicePricingTypeField;
        private bool servicePricingTypeFieldSpecified;
        private string serviceRPHField;
        private string iDField;
        private bool inclusiveField;
        private bool inclusiveFieldSpecified;
        private string quantityField;

        /// <remarks/>
        [XmlElementAttribute("Price")]
        public AmountType[] Price
        {
            get
            {
                return this.priceField;
            }
            set
            {
                this.priceField = value;
            }
        }

        /// <remarks/>
        public ServiceTypeServiceDetails ServiceDetails
        {
            get
            {
                return this.serviceDetailsField;
            }
            set
            {
                this.serviceDetailsField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public PricingType ServicePricingType
        {
            get
            {
                return this.servicePricingTypeField;
            }
            set
            {
                this.servicePricingTypeField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool ServicePricingTypeSpecified
        {
            get
            {
                return this.servicePricingTypeFieldSpecified;
            }
            set
            {
                this.servicePricingTypeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string ServiceRPH
        {
            get
            {
                return this.serviceRPHField;
            }
            set
            {
                this.serviceRPHField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string ID
        {
            get
            {
                return this.iDField;
            }
            set
            {
                this.iDField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public bool Inclusive
        {
            get
            {
                return this.inclusiveField;
            }
            set
            {
                this.inclusiveField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool InclusiveSpecified
        {
            get
            {
                return this.inclusiveFieldSpecified;
            }
            set
            {
                this.inclusiveFieldSpecified = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute(DataType = "positiveInteger")]
        public string Quantity
        {
            get
            {
                return this.quantityField;
            }
            set
            {
                this.quantityField = value;
            }
        }
    }
}
