namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest
    {
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestDateRange DateRange { get; set; }

        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestHotelRef HotelRef { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("RoomTypeCandidate", IsNullable = false)]
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidateRoomTypeCandidate[] RoomTypeCandidates { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("RatePlanCandidate", IsNullable = false)]
        public ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate[] RatePlanCandidates { get; set; }

        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates LengthsOfStayCandidates { get; set; }

        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates RestrictionStatusCandidates { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string HotelAvailRequestIdentifier { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SendBookingLimit { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SendBookingLimitSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestBookingLimitMessageType BookingLimitMessageType { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BookingLimitMessageTypeSpecified { get; set; }
    }
}
