namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoGeneralService {
        
        private string generalServiceIdentifierField;
        
        private string generalServiceDescriptionField;
        
        /// <remarks/>
        public string GeneralServiceIdentifier {
            get {
                return this.generalServiceIdentifierField;
            }
            set {
                this.generalServiceIdentifierField = value;
            }
        }
        
        /// <remarks/>
        public string GeneralServiceDescription {
            get {
                return this.generalServiceDescriptionField;
            }
            set {
                this.generalServiceDescriptionField = value;
            }
        }
    }
}
