using System.Xml.Serialization;

namespace ExpediaMessages2015.BR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingRetrievalRSBookingsBookingRoomStayPaymentCard
    {

        private BookingRetrievalRSBookingsBookingRoomStayPaymentCardCardHolder cardHolderField;

        private string cardCodeField;

        private string cardNumberField;

        private string seriesCodeField;

        private string expireDateField;

        public BookingRetrievalRSBookingsBookingRoomStayPaymentCardCardHolder CardHolder
        {
            get
            {
                return this.cardHolderField;
            }
            set
            {
                this.cardHolderField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string cardCode
        {
            get
            {
                return this.cardCodeField;
            }
            set
            {
                this.cardCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string cardNumber
        {
            get
            {
                return this.cardNumberField;
            }
            set
            {
                this.cardNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string seriesCode
        {
            get
            {
                return this.seriesCodeField;
            }
            set
            {
                this.seriesCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string expireDate
        {
            get
            {
                return this.expireDateField;
            }
            set
            {
                this.expireDateField = value;
            }
        }
    }
}
