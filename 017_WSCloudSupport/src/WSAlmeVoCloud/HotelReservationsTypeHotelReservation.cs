namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class HotelReservationsTypeHotelReservation
    {
        [System.Xml.Serialization.XmlElementAttribute("UniqueID")]
        public UniqueID_Type[] UniqueID { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("RoomStay", IsNullable = false)]
        public ArrayOfRoomStaysTypeRoomStayRoomStay[] RoomStays { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("ResGuest", IsNullable = false)]
        public ResGuestType[] ResGuests { get; set; }

        public ServicesType Services { get; set; }

        public ResGlobalInfoType ResGlobalInfo { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool RoomStayReservation { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime CreateDateTime { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreateDateTimeSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CreatorID { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime LastModifyDateTime { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastModifyDateTimeSpecified { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LastModifierID { get; set; }
    }
}
