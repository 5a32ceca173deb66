namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoCancelationType {
        
        private long cancelationTypeCodeField;
        
        private string cancelationTypeDescriptionField;
        
        /// <remarks/>
        public long CancelationTypeCode {
            get {
                return this.cancelationTypeCodeField;
            }
            set {
                this.cancelationTypeCodeField = value;
            }
        }
        
        /// <remarks/>
        public string CancelationTypeDescription {
            get {
                return this.cancelationTypeDescriptionField;
            }
            set {
                this.cancelationTypeDescriptionField = value;
            }
        }
    }
}
