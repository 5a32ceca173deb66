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
    public class ResGlobalInfoType
    {
        private CommentTypeComment[] commentsField;
        private GuaranteeType guaranteeField;
        private RequiredPaymentsTypeGuaranteePayment[] depositPaymentsField;
        private TotalType totalField;
        private HotelReservationIDsTypeHotelReservationID[] hotelReservationIDsField;
        private ProfilesTypeProfileInfo[] profilesField;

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
        public GuaranteeType Guarantee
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
        [XmlArrayItemAttribute("GuaranteePayment", IsNullable = false)]
        public RequiredPaymentsTypeGuaranteePayment[] DepositPayments
        {
            get
            {
                return this.depositPaymentsField;
            }
            set
            {
                this.depositPaymentsField = value;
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
        [XmlArrayItemAttribute("HotelReservationID", IsNullable = false)]
        public HotelReservationIDsTypeHotelReservationID[] HotelReservationIDs
        {
            get
            {
                return this.hotelReservationIDsField;
            }
            set
            {
                this.hotelReservationIDsField = value;
            }
        }

        /// <remarks/>
        [XmlArrayItemAttribute("ProfileInfo", IsNullable = false)]
        public ProfilesTypeProfileInfo[] Profiles
        {
            get
            {
                return this.profilesField;
            }
            set
            {
                this.profilesField = value;
            }
        }
    }
}
