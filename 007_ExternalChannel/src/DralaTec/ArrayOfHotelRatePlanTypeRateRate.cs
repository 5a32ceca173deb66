namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfHotelRatePlanTypeRateRate {
        
        private ArrayOfRateUploadTypeBaseByGuestAmtBaseByGuestAmt[] baseByGuestAmtsField;
        
        private ArrayOfRateUploadTypeAdditionalGuestAmountAdditionalGuestAmount[] additionalGuestAmountsField;
        
        private TPA_ExtensionsType tPA_ExtensionsField;
        
        private string invCodeField;
        
        private string currencyCodeField;
        
        private bool monField;
        
        private bool monSpecifiedField;
        
        private bool tueField;
        
        private bool tueSpecifiedField;
        
        private bool wedsField;
        
        private bool wedsSpecifiedField;
        
        private bool thurField;
        
        private bool thurSpecifiedField;
        
        private bool friField;
        
        private bool friSpecifiedField;
        
        private bool satField;
        
        private bool satSpecifiedField;
        
        private bool sunField;
        
        private bool sunSpecifiedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("BaseByGuestAmt", IsNullable=false)]
        public ArrayOfRateUploadTypeBaseByGuestAmtBaseByGuestAmt[] BaseByGuestAmts {
            get {
                return this.baseByGuestAmtsField;
            }
            set {
                this.baseByGuestAmtsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("AdditionalGuestAmount", IsNullable=false)]
        public ArrayOfRateUploadTypeAdditionalGuestAmountAdditionalGuestAmount[] AdditionalGuestAmounts {
            get {
                return this.additionalGuestAmountsField;
            }
            set {
                this.additionalGuestAmountsField = value;
            }
        }
        
        /// <remarks/>
        public TPA_ExtensionsType TPA_Extensions {
            get {
                return this.tPA_ExtensionsField;
            }
            set {
                this.tPA_ExtensionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string InvCode {
            get {
                return this.invCodeField;
            }
            set {
                this.invCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CurrencyCode {
            get {
                return this.currencyCodeField;
            }
            set {
                this.currencyCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Mon {
            get {
                return this.monField;
            }
            set {
                this.monField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MonSpecified {
            get {
                return this.monSpecifiedField;
            }
            set {
                this.monSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Tue {
            get {
                return this.tueField;
            }
            set {
                this.tueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TueSpecified {
            get {
                return this.tueSpecifiedField;
            }
            set {
                this.tueSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Weds {
            get {
                return this.wedsField;
            }
            set {
                this.wedsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WedsSpecified {
            get {
                return this.wedsSpecifiedField;
            }
            set {
                this.wedsSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Thur {
            get {
                return this.thurField;
            }
            set {
                this.thurField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ThurSpecified {
            get {
                return this.thurSpecifiedField;
            }
            set {
                this.thurSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Fri {
            get {
                return this.friField;
            }
            set {
                this.friField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FriSpecified {
            get {
                return this.friSpecifiedField;
            }
            set {
                this.friSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Sat {
            get {
                return this.satField;
            }
            set {
                this.satField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SatSpecified {
            get {
                return this.satSpecifiedField;
            }
            set {
                this.satSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Sun {
            get {
                return this.sunField;
            }
            set {
                this.sunField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SunSpecified {
            get {
                return this.sunSpecifiedField;
            }
            set {
                this.sunSpecifiedField = value;
            }
        }
    }
}
