namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate {
        
        private bool arrivalDateBasedField;
        
        private bool arrivalDateBasedSpecifiedField;
        
        private ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType minMaxMessageTypeField;
        
        private bool minMaxMessageTypeSpecifiedField;
        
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
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType MinMaxMessageType {
            get {
                return this.minMaxMessageTypeField;
            }
            set {
                this.minMaxMessageTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinMaxMessageTypeSpecified {
            get {
                return this.minMaxMessageTypeSpecifiedField;
            }
            set {
                this.minMaxMessageTypeSpecifiedField = value;
            }
        }
    }
}
