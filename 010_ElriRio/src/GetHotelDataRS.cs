namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://webservices.lantedor.com")]
    [XmlRootAttribute(Namespace = "http://webservices.lantedor.com", IsNullable = false)]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public class GetHotelDataRS
    {
        private HotelData hotelField;
        private RoomData[] roomsField;

        /// <remarks/>
        public HotelData hotel
        {
            get
            {
                return this.hotelField;
            }
            set
            {
                this.hotelField = value;
            }
        }

        /// <remarks/>
        [XmlArrayItemAttribute("room", IsNullable = false)]
        public RoomData[] rooms
        {
            get
            {
                return this.roomsField;
            }
            set
            {
                this.roomsField = value;
            }
        }
    }
}
