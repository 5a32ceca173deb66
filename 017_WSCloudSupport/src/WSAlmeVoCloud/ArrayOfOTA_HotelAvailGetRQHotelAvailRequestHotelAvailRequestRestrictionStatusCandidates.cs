namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates
    {
        [System.Xml.Serialization.XmlElementAttribute("RestrictionStatusCandidate")]
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate[] RestrictionStatusCandidate { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool SendAllRestrictions { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SendAllRestrictionsSpecified { get; set; }
    }
}
