namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates {
        
        private ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate[] lengthOfStayCandidateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LengthOfStayCandidate")]
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate[] LengthOfStayCandidate {
            get {
                return this.lengthOfStayCandidateField;
            }
            set {
                this.lengthOfStayCandidateField = value;
            }
        }
    }
}
