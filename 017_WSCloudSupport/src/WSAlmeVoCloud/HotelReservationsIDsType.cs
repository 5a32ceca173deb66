namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class HotelReservationsIDsType
    {
        [System.Xml.Serialization.XmlElementAttribute("HotelReservationID")]
        public HotelReservationsIDsTypeHotelReservationID[] HotelReservationID { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public TransactionActionType ResStatus { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResStatusSpecified { get; set; }
    }
}
