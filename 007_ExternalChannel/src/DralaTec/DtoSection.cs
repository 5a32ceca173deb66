namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoSection {
        
        private string sectionCodeField;
        
        private string sectionDescriptionField;
        
        private DtoService[] servicesField;
        
        /// <remarks/>
        public string SectionCode {
            get {
                return this.sectionCodeField;
            }
            set {
                this.sectionCodeField = value;
            }
        }
        
        /// <remarks/>
        public string SectionDescription {
            get {
                return this.sectionDescriptionField;
            }
            set {
                this.sectionDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public DtoService[] Services {
            get {
                return this.servicesField;
            }
            set {
                this.servicesField = value;
            }
        }
    }
}
