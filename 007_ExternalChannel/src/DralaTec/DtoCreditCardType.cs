namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoCreditCardType {
        
        private string creditCardTypeCodeField;
        
        private string creditCardTypeDescriptionField;
        
        /// <remarks/>
        public string CreditCardTypeCode {
            get {
                return this.creditCardTypeCodeField;
            }
            set {
                this.creditCardTypeCodeField = value;
            }
        }
        
        /// <remarks/>
        public string CreditCardTypeDescription {
            get {
                return this.creditCardTypeDescriptionField;
            }
            set {
                this.creditCardTypeDescriptionField = value;
            }
        }
    }
}
