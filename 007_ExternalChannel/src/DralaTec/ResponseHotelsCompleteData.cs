namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseHotelsCompleteData : WSResponseServer {
        
        private ResponseCompleteData[] hotelsSuccessfullyField;
        
        private ResponseHotelError[] hotelsErrorField;
        
        /// <remarks/>
        public ResponseCompleteData[] HotelsSuccessfully {
            get {
                return this.hotelsSuccessfullyField;
            }
            set {
                this.hotelsSuccessfullyField = value;
            }
        }
        
        /// <remarks/>
        public ResponseHotelError[] HotelsError {
            get {
                return this.hotelsErrorField;
            }
            set {
                this.hotelsErrorField = value;
            }
        }
    }
}
