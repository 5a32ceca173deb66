namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates {
        
        private ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate[] restrictionStatusCandidateField;
        
        private bool sendAllRestrictionsField;
        
        private bool sendAllRestrictionsSpecifiedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RestrictionStatusCandidate")]
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate[] RestrictionStatusCandidate {
            get {
                return this.restrictionStatusCandidateField;
            }
            set {
                this.restrictionStatusCandidateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SendAllRestrictions {
            get {
                return this.sendAllRestrictionsField;
            }
            set {
                this.sendAllRestrictionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SendAllRestrictionsSpecified {
            get {
                return this.sendAllRestrictionsSpecifiedField;
            }
            set {
                this.sendAllRestrictionsSpecifiedField = value;
            }
        }
    }
}
