namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class LengthsOfStayType {
        
        private LengthsOfStayTypeLengthOfStay[] lengthOfStayField;
        
        private bool arrivalDateBasedField;
        
        private bool arrivalDateBasedSpecifiedField;
        
        private bool departureDateBasedField;
        
        private bool departureDateBasedSpecifiedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LengthOfStay")]
        public LengthsOfStayTypeLengthOfStay[] LengthOfStay {
            get {
                return this.lengthOfStayField;
            }
            set {
                this.lengthOfStayField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ArrivalDateBased {
            get {
                return this.arrivalDateBasedField;
            }
            set {
                this.arrivalDateBasedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArrivalDateBasedSpecified {
            get {
                return this.arrivalDateBasedSpecifiedField;
            }
            set {
                this.arrivalDateBasedSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool DepartureDateBased {
            get {
                return this.departureDateBasedField;
            }
            set {
                this.departureDateBasedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DepartureDateBasedSpecified {
            get {
                return this.departureDateBasedSpecifiedField;
            }
            set {
                this.departureDateBasedSpecifiedField = value;
            }
        }
    }
}
