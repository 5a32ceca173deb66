namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class AvailRequestType {
        
        private bool returnAvailabilityDetailsField;
        
        private bool returnAvailabilityDetailsSpecifiedField;
        
        private bool includeDayUseField;
        
        private bool includeDayUseSpecifiedField;
        
        private bool includeSalesStatesField;
        
        private bool includeSalesStatesSpecifiedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ReturnAvailabilityDetails {
            get {
                return this.returnAvailabilityDetailsField;
            }
            set {
                this.returnAvailabilityDetailsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReturnAvailabilityDetailsSpecified {
            get {
                return this.returnAvailabilityDetailsSpecifiedField;
            }
            set {
                this.returnAvailabilityDetailsSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IncludeDayUse {
            get {
                return this.includeDayUseField;
            }
            set {
                this.includeDayUseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeDayUseSpecified {
            get {
                return this.includeDayUseSpecifiedField;
            }
            set {
                this.includeDayUseSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IncludeSalesStates {
            get {
                return this.includeSalesStatesField;
            }
            set {
                this.includeSalesStatesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeSalesStatesSpecified {
            get {
                return this.includeSalesStatesSpecifiedField;
            }
            set {
                this.includeSalesStatesSpecifiedField = value;
            }
        }
    }
}
