namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class AdditionalService {
        
        private string serviceCodeField;
        
        private string secctionCodeField;
        
        private string typeField;
        
        private System.DateTime dateField;
        
        private int quantityField;
        
        private int daysCountField;
        
        private bool dailyField;
        
        private System.Nullable<decimal> fixedPriceField;
        
        private string accountTypeField;
        
        private string commentsField;
        
        /// <remarks/>
        public string ServiceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }
        
        /// <remarks/>
        public string SecctionCode {
            get {
                return this.secctionCodeField;
            }
            set {
                this.secctionCodeField = value;
            }
        }
        
        /// <remarks/>
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        public int Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        /// <remarks/>
        public int DaysCount {
            get {
                return this.daysCountField;
            }
            set {
                this.daysCountField = value;
            }
        }
        
        /// <remarks/>
        public bool Daily {
            get {
                return this.dailyField;
            }
            set {
                this.dailyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> FixedPrice {
            get {
                return this.fixedPriceField;
            }
            set {
                this.fixedPriceField = value;
            }
        }
        
        /// <remarks/>
        public string AccountType {
            get {
                return this.accountTypeField;
            }
            set {
                this.accountTypeField = value;
            }
        }
        
        /// <remarks/>
        public string Comments {
            get {
                return this.commentsField;
            }
            set {
                this.commentsField = value;
            }
        }
    }
}
