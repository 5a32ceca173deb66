namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ArrayOfRoomStaysTypeRoomStayRoomStay
    {
        [System.Xml.Serialization.XmlArrayItemAttribute("RoomType", IsNullable = false)]
        public RoomTypeType[] RoomTypes { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("RatePlan", IsNullable = false)]
        public RatePlanType[] RatePlans { get; set; }

        public RoomStayTypeRoomRates RoomRates { get; set; }

        public GuestCountType GuestCounts { get; set; }

        public DateTimeSpanType TimeSpan { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Guarantee")]
        public GuaranteeType[] Guarantee { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("GuaranteePayment", IsNullable = false)]
        public ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment[] DepositPayments { get; set; }

        public TotalType Total { get; set; }

        public RoomStayTypeBasicPropertyInfo BasicPropertyInfo { get; set; }

        public ResGuestRPHsType ResGuestRPHs { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("Comment", IsNullable = false)]
        public ArrayOfCommentTypeCommentComment[] Comments { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("SpecialRequest", IsNullable = false)]
        public ArrayOfSpecialRequestTypeSpecialRequestSpecialRequest[] SpecialRequests { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("ServiceRPH", IsNullable = false)]
        public ArrayOfServiceRPHsTypeServiceRPHServiceRPH[] ServiceRPHs { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
