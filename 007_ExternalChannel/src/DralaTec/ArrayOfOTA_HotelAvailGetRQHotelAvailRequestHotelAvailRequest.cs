namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest {
        
        private ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestDateRange dateRangeField;
        
        private ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestHotelRef hotelRefField;
        
        private ArrayOfOTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidateRoomTypeCandidate[] roomTypeCandidatesField;
        
        private ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate[] ratePlanCandidatesField;
        
        private ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates restrictionStatusCandidatesField;
        
        private ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthsOfStayCandidatesField;
        
        private TPA_ExtensionsType tPA_ExtensionsField;
        
        private string hotelAvailRequestIdentifierField;
        
        private bool sendBookingLimitField;
        
        private bool sendBookingLimitSpecifiedField;
        
        private ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestBookingLimitMessageType bookingLimitMessageTypeField;
        
        private bool bookingLimitMessageTypeSpecifiedField;
        
        /// <remarks/>
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestDateRange DateRange {
            get {
                return this.dateRangeField;
            }
            set {
                this.dateRangeField = value;
            }
        }
        
        /// <remarks/>
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestHotelRef HotelRef {
            get {
                return this.hotelRefField;
            }
            set {
                this.hotelRefField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("RoomTypeCandidate", IsNullable=false)]
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidateRoomTypeCandidate[] RoomTypeCandidates {
            get {
                return this.roomTypeCandidatesField;
            }
            set {
                this.roomTypeCandidatesField = value;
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
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates RestrictionStatusCandidates {
            get {
                return this.restrictionStatusCandidatesField;
            }
            set {
                this.restrictionStatusCandidatesField = value;
            }
        }
        
        /// <remarks/>
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates LengthsOfStayCandidates {
            get {
                return this.lengthsOfStayCandidatesField;
            }
            set {
                this.lengthsOfStayCandidatesField = value;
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
        public string HotelAvailRequestIdentifier {
            get {
                return this.hotelAvailRequestIdentifierField;
            }
            set {
                this.hotelAvailRequestIdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SendBookingLimit {
            get {
                return this.sendBookingLimitField;
            }
            set {
                this.sendBookingLimitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SendBookingLimitSpecified {
            get {
                return this.sendBookingLimitSpecifiedField;
            }
            set {
                this.sendBookingLimitSpecifiedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestBookingLimitMessageType BookingLimitMessageType {
            get {
                return this.bookingLimitMessageTypeField;
            }
            set {
                this.bookingLimitMessageTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BookingLimitMessageTypeSpecified {
            get {
                return this.bookingLimitMessageTypeSpecifiedField;
            }
            set {
                this.bookingLimitMessageTypeSpecifiedField = value;
            }
        }
    }
}
