namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseClientEntity))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ClientEntity {
        
        private string professionField;
        
        private string entityCodeField;
        
        public string Profession {
            get {
                return this.professionField;
            }
            set {
                this.professionField = value;
            }
        }
        
        public string EntityCode {
            get {
                return this.entityCodeField;
            }
            set {
                this.entityCodeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseClientEntity : ClientEntity {
        
        private string entityDescriptionField;
        
        public string EntityDescription {
            get {
                return this.entityDescriptionField;
            }
            set {
                this.entityDescriptionField = value;
            }
        }
    }
}
