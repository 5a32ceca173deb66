namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan
    {
        public ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanDateRange DateRange { get; set; }

        public ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanHotelRef HotelRef { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("RatePlanCandidate", IsNullable = false)]
        public ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate[] RatePlanCandidates { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string HotelRatePlanRequestIdentifier { get; set; }
    }
}
