namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class TPAMapping {
        
        private object[] itemsField;
        
        private string iDField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("EntityMapping", typeof(EntityMapping))]
        [System.Xml.Serialization.XmlElementAttribute("PMSStatusApplication", typeof(TPAMappingPMSStatusApplication))]
        [System.Xml.Serialization.XmlElementAttribute("RatePlanCandidateMapping", typeof(TPAMappingRatePlanCandidateMapping))]
        [System.Xml.Serialization.XmlElementAttribute("ServiceMapping", typeof(ServiceMapping))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
            }
        }
    }
}
