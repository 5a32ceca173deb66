namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseLoyaltyInformation))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class LoyaltyInformation {
        
        private long cardTypeCodeField;
        
        private string cardNumberField;
        
        private string nameField;
        
        private string surnameField;
        
        private string secondSurnameField;
        
        public long CardTypeCode {
            get {
                return this.cardTypeCodeField;
            }
            set {
                this.cardTypeCodeField = value;
            }
        }
        
        public string CardNumber {
            get {
                return this.cardNumberField;
            }
            set {
                this.cardNumberField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Surname {
            get {
                return this.surnameField;
            }
            set {
                this.surnameField = value;
            }
        }
        
        public string SecondSurname {
            get {
                return this.secondSurnameField;
            }
            set {
                this.secondSurnameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseLoyaltyInformation : LoyaltyInformation {
        
        private string cardTypeDescriptionField;
        
        public string CardTypeDescription {
            get {
                return this.cardTypeDescriptionField;
            }
            set {
                this.cardTypeDescriptionField = value;
            }
        }
    }
}
