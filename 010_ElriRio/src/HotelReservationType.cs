namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public class HotelReservationType
    {
        private RoomStayType[] roomStaysField;
        private ServiceType[] servicesField;
        private ResGuestType[] resGuestsField;
        private ResGlobalInfoType resGlobalInfoField;
        private HotelResStatusType resStatusField;

        /// <remarks/>
        [XmlArrayItemAttribute("RoomStay", IsNullable = false)]
        public RoomStayType[] RoomStays
        {
            get
            {
                return this.roomStaysField;
            }
            set
            {
                this.roomStaysField = value;
            }
        }

        /// <remarks/>
        [XmlArrayItemAttribute("Service", IsNullable = false)]
        public ServiceType[] Services
        {
            get
            {
                return this.servicesField;
            }
            set
            {
                this.servicesField = value;
            }
        }

        /// <remarks/>
        [XmlArrayItemAttribute("ResGuest", IsNullable = false)]
        public ResGuestType[] ResGuests
        {
            get
            {
                return this.resGuestsField;
            }
            set
            {
                this.resGuestsField = value;
            }
        }

        /// <remarks/>
        public ResGlobalInfoType ResGlobalInfo
        {
            get
            {
                return this.resGlobalInfoField;
            }
            set
            {
                this.resGlobalInfoField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public HotelResStatusType ResStatus
        {
            get
            {
                return this.resStatusField;
            }
            set
            {
                this.resStatusField = value;
            }
        }
    }
}
