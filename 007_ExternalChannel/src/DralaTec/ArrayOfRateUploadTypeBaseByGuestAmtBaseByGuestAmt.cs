namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ArrayOfRateUploadTypeBaseByGuestAmtBaseByGuestAmt {
        
        private TPA_ExtensionsType tPA_ExtensionsField;
        
        private string numberOfGuestsField;
        
        private string ageQualifyingCodeField;
        
        private string typeField;
        
        private string decimalPlacesField;
        
        private decimal amountBeforeTaxField;
        
        private decimal amountAfterTaxField;
        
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
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string NumberOfGuests {
            get {
                return this.numberOfGuestsField;
            }
            set {
                this.numberOfGuestsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AgeQualifyingCode {
            get {
                return this.ageQualifyingCodeField;
            }
            set {
                this.ageQualifyingCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string DecimalPlaces {
            get {
                return this.decimalPlacesField;
            }
            set {
                this.decimalPlacesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal AmountBeforeTax {
            get {
                return this.amountBeforeTaxField;
            }
            set {
                this.amountBeforeTaxField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal AmountAfterTax {
            get {
                return this.amountAfterTaxField;
            }
            set {
                this.amountAfterTaxField = value;
            }
        }
    }
}
