namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseEntity {
        
        private string entityCodeField;
        
        private string entityDescriptionField;
        
        private System.DateTime lastDateUpdateField;
        
        private DtoEntity comercialInformationField;
        
        private DtoOperator[] operatorsField;
        
        /// <remarks/>
        public string EntityCode {
            get {
                return this.entityCodeField;
            }
            set {
                this.entityCodeField = value;
            }
        }
        
        /// <remarks/>
        public string EntityDescription {
            get {
                return this.entityDescriptionField;
            }
            set {
                this.entityDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime LastDateUpdate {
            get {
                return this.lastDateUpdateField;
            }
            set {
                this.lastDateUpdateField = value;
            }
        }
        
        /// <remarks/>
        public DtoEntity ComercialInformation {
            get {
                return this.comercialInformationField;
            }
            set {
                this.comercialInformationField = value;
            }
        }
        
        /// <remarks/>
        public DtoOperator[] Operators {
            get {
                return this.operatorsField;
            }
            set {
                this.operatorsField = value;
            }
        }
    }
}
