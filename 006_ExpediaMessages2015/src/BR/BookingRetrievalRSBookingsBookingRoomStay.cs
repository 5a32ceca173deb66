using System.Xml.Serialization;

namespace ExpediaMessages2015.BR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingRetrievalRSBookingsBookingRoomStay
    {

        private BookingRetrievalRSBookingsBookingRoomStayStayDate stayDateField;

        private BookingRetrievalRSBookingsBookingRoomStayGuestCount guestCountField;

        private BookingRetrievalRSBookingsBookingRoomStayPerDayRates perDayRatesField;

        private BookingRetrievalRSBookingsBookingRoomStayTotal totalField;

        private BookingRetrievalRSBookingsBookingRoomStayPaymentCard paymentCardField;

        private string roomTypeIDField;

        private string ratePlanIDField;

        public BookingRetrievalRSBookingsBookingRoomStayStayDate StayDate
        {
            get
            {
                return this.stayDateField;
            }
            set
            {
                this.stayDateField = value;
            }
        }

        public BookingRetrievalRSBookingsBookingRoomStayGuestCount GuestCount
        {
            get
            {
                return this.guestCountField;
            }
            set
            {
                this.guestCountField = value;
            }
        }

        public BookingRetrievalRSBookingsBookingRoomStayPerDayRates PerDayRates
        {
            get
            {
                return this.perDayRatesField;
            }
            set
            {
                this.perDayRatesField = value;
            }
        }

        public BookingRetrievalRSBookingsBookingRoomStayTotal Total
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

        public BookingRetrievalRSBookingsBookingRoomStayPaymentCard PaymentCard
        {
            get
            {
                return this.paymentCardField;
            }
            set
            {
                this.paymentCardField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string roomTypeID
        {
            get
            {
                return this.roomTypeIDField;
            }
            set
            {
                this.roomTypeIDField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ratePlanID
        {
            get
            {
                return this.ratePlanIDField;
            }
            set
            {
                this.ratePlanIDField = value;
            }
        }
    }
}
