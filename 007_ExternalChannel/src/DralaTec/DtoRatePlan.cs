namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoRatePlan {
        
        private string ratePlanCodeField;
        
        private string ratePlanDescriptionField;
        
        /// <remarks/>
        public string RatePlanCode {
            get {
                return this.ratePlanCodeField;
            }
            set {
                this.ratePlanCodeField = value;
            }
        }
        
        /// <remarks/>
        public string RatePlanDescription {
            get {
                return this.ratePlanDescriptionField;
            }
            set {
                this.ratePlanDescriptionField = value;
            }
        }
    }
}
