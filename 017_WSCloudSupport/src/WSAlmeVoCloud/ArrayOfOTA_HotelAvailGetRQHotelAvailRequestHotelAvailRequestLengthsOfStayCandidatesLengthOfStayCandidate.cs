namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType MinMaxMessageType { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinMaxMessageTypeSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ArrivalDateBased { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ArrivalDateBasedSpecified { get; set; }
    }
}
