namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class TaxesType {
        
        private decimal amountField;
        
        private bool taxInclusiveField;
        
        private bool taxInclusiveSpecifiedField;
        
        private bool fixedTaxInclusiveField;
        
        private bool fixedTaxInclusiveSpecifiedField;
        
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool TaxInclusive {
            get {
                return this.taxInclusiveField;
            }
            set {
                this.taxInclusiveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TaxInclusiveSpecified {
            get {
                return this.taxInclusiveSpecifiedField;
            }
            set {
                this.taxInclusiveSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool FixedTaxInclusive {
            get {
                return this.fixedTaxInclusiveField;
            }
            set {
                this.fixedTaxInclusiveField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FixedTaxInclusiveSpecified {
            get {
                return this.fixedTaxInclusiveSpecifiedField;
            }
            set {
                this.fixedTaxInclusiveSpecifiedField = value;
            }
        }
    }
}
