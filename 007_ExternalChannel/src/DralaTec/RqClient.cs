namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqClient : ClientBaseInformation {

        private string operationField;

        private long[] preferencesField;

        private string[] segmentsField;

        private LoyaltyInformation[] loyaltyListField;

        private CreditCardInformation creditCardInformationField;

        private ClientResidenceInformation residenceInformationField;

        private ClientDocumentInformation documentInformationField;

        private ClientEntity entityInformationField;

        private int orderField;
        
        public string Operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Preference", IsNullable=false)]
        public long[] Preferences {
            get {
                return this.preferencesField;
            }
            set {
                this.preferencesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Segment")]
        public string[] Segments {
            get {
                return this.segmentsField;
            }
            set {
                this.segmentsField = value;
            }
        }
        
        public LoyaltyInformation[] LoyaltyList {
            get {
                return this.loyaltyListField;
            }
            set {
                this.loyaltyListField = value;
            }
        }
        
        public CreditCardInformation CreditCardInformation {
            get {
                return this.creditCardInformationField;
            }
            set {
                this.creditCardInformationField = value;
            }
        }
        
        public ClientResidenceInformation ResidenceInformation {
            get {
                return this.residenceInformationField;
            }
            set {
                this.residenceInformationField = value;
            }
        }
        
        public ClientDocumentInformation DocumentInformation {
            get {
                return this.documentInformationField;
            }
            set {
                this.documentInformationField = value;
            }
        }
        
        public ClientEntity EntityInformation {
            get {
                return this.entityInformationField;
            }
            set {
                this.entityInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Order {
            get {
                return this.orderField;
            }
            set {
                this.orderField = value;
            }
        }
    }
}
