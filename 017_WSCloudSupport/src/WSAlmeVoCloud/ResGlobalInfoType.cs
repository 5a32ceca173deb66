namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class ResGlobalInfoType
    {
        [System.Xml.Serialization.XmlArrayItemAttribute("HotelReservationID", IsNullable = false)]
        public ArrayOfHotelReservationIDsTypeHotelReservationIDHotelReservationID[] HotelReservationIDs { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("Comment", IsNullable = false)]
        public ArrayOfCommentTypeCommentComment[] Comments { get; set; }

        public GuaranteeType Guarantee { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("GuaranteePayment", IsNullable = false)]
        public ArrayOfRequiredPaymentsTypeGuaranteePaymentGuaranteePayment[] DepositPayments { get; set; }

        [System.Xml.Serialization.XmlArrayItemAttribute("ProfileInfo", IsNullable = false)]
        public ArrayOfProfilesTypeProfileInfoProfileInfo[] Profiles { get; set; }

        public TotalType Total { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
