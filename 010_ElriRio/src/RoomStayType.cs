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
    public class RoomStayType
    {
        private RoomTypeType[] roomTypesField;
        private RatePlanType[] ratePlansField;
        private RoomStayTypeRoomRates roomRatesField;
        private GuestCountType guestCountsField;
        private GuaranteeType[] guaranteeField;
        private TotalType totalField;
        private ServiceRPHsTypeServiceRPH[] serviceRPHsField;
        private CommentTypeComment[] commentsField;
        private SpecialRequestTypeSpecialRequest[] specialRequestsField;
        private ResGuestRPHsTypeResGuestRPH[] resGuestRPHsField;

        /// <remarks/>
        [XmlArrayItemAttribute("RoomType", IsNullable = false)]
        public RoomTypeType[] RoomTypes
        {
            get
            {
                return this.roomTypesField;
            }
            set
            {
                this.roomTypesField = value;
            }
        }

        /// <remarks/>
        [XmlArrayItemAttribute("RatePlan", IsNullable = false)]
        public RatePlanType[] RatePlans
        {
            get
            {
                return this.ratePlansField;
            }
            set
            {
                this.ratePlansField = value;
            }
        }

        /// <remarks/>
        public RoomStayTypeRoomRates RoomRates
        {
            get
            {
                return this.roomRatesField;
            }
            set
            {
                this.roomRatesField = value;
            }
        }

        /// <remarks/>
        public GuestCountType GuestCounts
        {
            get
            {
                return this.guestCountsField;
            }
            set
            {
                this.guestCountsField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute("Guarantee")]
        public GuaranteeType[] Guarantee
        {
            get
            {
                return this.guaranteeField;
            }
            set
            {
                this.guaranteeField = value;
            }
        }

        /// <remarks/>
        public TotalType Total
        {
            get
            {
                return this.totalField;
            }
            set
            {
                this.totalField = value;
            }
        }

        /// <remarks/>
        [XmlArrayItemAttribute("ServiceRPH", IsNullable = false)]
        public ServiceRPHsTypeServiceRPH[] ServiceRPHs
        {
            get
            {
                return this.serviceRPHsField;
            }
            set
            {
                this.serviceRPHsField = value;
            }
        }

        /// <remarks/>
        [XmlArrayItemAttribute("Comment", IsNullable = false)]
        public CommentTypeComment[] Comments
        {
            get
            {
                return this.commentsField;
            }
            set
            {
                this.commentsField = value;
            }
        }

        /// <remarks/>
        [XmlArrayItemAttribute("SpecialRequest", IsNullable = false)]
        public SpecialRequestTypeSpecialRequest[] SpecialRequests
        {
            get
            {
                return this.specialRequestsField;
            }
            set
            {
                this.specialRequestsField = value;
            }
        }

        /// <remarks/>
        [XmlArrayItemAttribute("ResGuestRPH", IsNullable = false)]
        public ResGuestRPHsTypeResGuestRPH[] ResGuestRPHs
        {
            get
            {
                return this.resGuestRPHsField;
            }
            set
            {
                this.resGuestRPHsField = value;
            }
        }
    }
}
