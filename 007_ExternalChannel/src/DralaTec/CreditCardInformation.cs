namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseCreditCardInformation))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class CreditCardInformation {
        
        private string creditCardTypeField;
        
        private string creditCardNumberField;
        
        private System.Nullable<System.DateTime> creditCardExpiringDateField;
        
        public string CreditCardType {
            get {
                return this.creditCardTypeField;
            }
            set {
                this.creditCardTypeField = value;
            }
        }
        
        public string CreditCardNumber {
            get {
                return this.creditCardNumberField;
            }
            set {
                this.creditCardNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> CreditCardExpiringDate {
            get {
                return this.creditCardExpiringDateField;
            }
            set {
                this.creditCardExpiringDateField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseCreditCardInformation : CreditCardInformation {
        
        private string creditCardTypeDescriptionField;
        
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
