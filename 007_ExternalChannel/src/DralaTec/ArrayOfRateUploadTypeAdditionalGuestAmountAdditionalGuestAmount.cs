namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ArrayOfRateUploadTypeAdditionalGuestAmountAdditionalGuestAmount {
        
        private TaxesType taxesField;
        
        private TPA_ExtensionsType tPA_ExtensionsField;
        
        private string ageQualifyingCodeField;
        
        private string decimalPlacesField;
        
        private decimal amountField;
        
        /// <remarks/>
        public TaxesType Taxes {
            get {
                return this.taxesField;
            }
            set {
                this.taxesField = value;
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
        public string AgeQualifyingCode {
            get {
                return this.ageQualifyingCodeField;
            }
            set {
                this.ageQualifyingCodeField = value;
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
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
    }
}
