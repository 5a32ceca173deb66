namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05", IsNullable = false)]
    public partial class OTA_HotelResNotifRQ
    {
        public HotelReservationsType HotelReservations { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EchoToken { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime TimeStamp { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal Version { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public TransactionActionType ResStatus { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResStatusSpecified { get; set; }
    }
}
