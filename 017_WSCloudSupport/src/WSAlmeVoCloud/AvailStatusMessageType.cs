namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class AvailStatusMessageType
    {
        public StatusApplicationControlType StatusApplicationControl { get; set; }

        public LengthsOfStayType LengthsOfStay { get; set; }

        public AvailStatusMessageTypeRestrictionStatus RestrictionStatus { get; set; }

        public UniqueID_Type UniqueID { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string BookingLimit { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AvailStatusMessageTypeBookingLimitMessageType BookingLimitMessageType { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BookingLimitMessageTypeSpecified { get; set; }
    }
}
