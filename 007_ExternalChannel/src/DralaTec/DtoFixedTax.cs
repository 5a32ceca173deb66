namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoFixedTax {
        
        private string fixedTaxIdentifierField;
        
        private string fixedTaxDescriptionField;
        
        /// <remarks/>
        public string FixedTaxIdentifier {
            get {
                return this.fixedTaxIdentifierField;
            }
            set {
                this.fixedTaxIdentifierField = value;
            }
        }
        
        /// <remarks/>
        public string FixedTaxDescription {
            get {
                return this.fixedTaxDescriptionField;
            }
            set {
                this.fixedTaxDescriptionField = value;
            }
        }
    }
}
