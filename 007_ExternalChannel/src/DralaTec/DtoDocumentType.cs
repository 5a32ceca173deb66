namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoDocumentType {
        
        private string documentTypeCodeField;
        
        private string documentTypeDescriptionField;
        
        /// <remarks/>
        public string DocumentTypeCode {
            get {
                return this.documentTypeCodeField;
            }
            set {
                this.documentTypeCodeField = value;
            }
        }
        
        /// <remarks/>
        public string DocumentTypeDescription {
            get {
                return this.documentTypeDescriptionField;
            }
            set {
                this.documentTypeDescriptionField = value;
            }
        }
    }
}
