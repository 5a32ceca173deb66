namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoAllotment {
        
        private string allotmentCodeField;
        
        private string allotmentDescriptionField;
        
        /// <remarks/>
        public string AllotmentCode {
            get {
                return this.allotmentCodeField;
            }
            set {
                this.allotmentCodeField = value;
            }
        }
        
        /// <remarks/>
        public string AllotmentDescription {
            get {
                return this.allotmentDescriptionField;
            }
            set {
                this.allotmentDescriptionField = value;
            }
        }
    }
}
