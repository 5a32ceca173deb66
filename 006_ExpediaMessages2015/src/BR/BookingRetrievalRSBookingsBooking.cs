using System.Xml.Serialization;

namespace ExpediaMessages2015.BR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingRetrievalRSBookingsBooking
    {

        private BookingRetrievalRSBookingsBookingRoomStay roomStayField;

        private BookingRetrievalRSBookingsBookingPrimaryGuest primaryGuestField;

        private BookingRetrievalRSBookingsBookingRewardProgram[] rewardProgramField;

        private BookingRetrievalRSBookingsBookingSpecialRequest[] specialRequestField;

        private string idField;

        private BookingRetrievalRSBookingsBookingType typeField;

        private System.DateTime createDateTimeField;

        private string sourceField;

        public BookingRetrievalRSBookingsBookingRoomStay RoomStay
        {
            get
            {
                return this.roomStayField;
            }
            set
            {
                this.roomStayField = value;
            }
        }

        public BookingRetrievalRSBookingsBookingPrimaryGuest PrimaryGuest
        {
            get
            {
                return this.primaryGuestField;
            }
            set
            {
                this.primaryGuestField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("RewardProgram")]
        public BookingRetrievalRSBookingsBookingRewardProgram[] RewardProgram
        {
            get
            {
                return this.rewardProgramField;
            }
            set
            {
                this.rewardProgramField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("SpecialRequest")]
        public BookingRetrievalRSBookingsBookingSpecialRequest[] SpecialRequest
        {
            get
            {
                return this.specialRequestField;
            }
            set
            {
                this.specialRequestField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public BookingRetrievalRSBookingsBookingType type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime createDateTime
        {
            get
            {
                return this.createDateTimeField;
            }
            set
            {
                this.createDateTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string source
        {
            get
            {
                return this.sourceField;
            }
            set
            {
                this.sourceField = value;
            }
        }
    }
}
