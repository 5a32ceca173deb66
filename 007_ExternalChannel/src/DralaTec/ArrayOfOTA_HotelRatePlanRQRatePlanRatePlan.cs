namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan {
        
        private ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanDateRange dateRangeField;
        
        private ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate[] ratePlanCandidatesField;
        
        private ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanHotelRef hotelRefField;
        
        private TPA_ExtensionsType tPA_ExtensionsField;
        
        private string hotelRatePlanRequestIdentifierField;
        
        /// <remarks/>
        public ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanDateRange DateRange {
            get {
                return this.dateRangeField;
            }
            set {
                this.dateRangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("RatePlanCandidate", IsNullable=false)]
        public ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate[] RatePlanCandidates {
            get {
                return this.ratePlanCandidatesField;
            }
            set {
                this.ratePlanCandidatesField = value;
            }
        }
        
        /// <remarks/>
        public ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanHotelRef HotelRef {
            get {
                return this.hotelRefField;
            }
            set {
                this.hotelRefField = value;
            }
        }
        
        /// <remarks/>
        public TPA_ExtensionsType TPA_Extensions {
            get {
                return this.tPA_ExtensionsField;
            }
            set {
                this.tPA_ExtensionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string HotelRatePlanRequestIdentifier {
            get {
                return this.hotelRatePlanRequestIdentifierField;
            }
            set {
                this.hotelRatePlanRequestIdentifierField = value;
            }
        }
    }
}
