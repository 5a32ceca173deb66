namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoPricePaxType {
        
        private long pricePaxTypeCodeField;
        
        private string pricePaxTypeDescriptionField;
        
        /// <remarks/>
        public long PricePaxTypeCode {
            get {
                return this.pricePaxTypeCodeField;
            }
            set {
                this.pricePaxTypeCodeField = value;
            }
        }
        
        /// <remarks/>
        public string PricePaxTypeDescription {
            get {
                return this.pricePaxTypeDescriptionField;
            }
            set {
                this.pricePaxTypeDescriptionField = value;
            }
        }
    }
}
