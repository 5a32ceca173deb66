namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class PriceRequestType {
        
        private EDefaultPriceWhenOffShore defaultPriceWhenOffShoreField;
        
        private bool defaultPriceWhenOffShoreSpecifiedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EDefaultPriceWhenOffShore DefaultPriceWhenOffShore {
            get {
                return this.defaultPriceWhenOffShoreField;
            }
            set {
                this.defaultPriceWhenOffShoreField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultPriceWhenOffShoreSpecified {
            get {
                return this.defaultPriceWhenOffShoreSpecifiedField;
            }
            set {
                this.defaultPriceWhenOffShoreSpecifiedField = value;
            }
        }
    }
}
