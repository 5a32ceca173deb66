using System.Xml.Serialization;

namespace ExpediaMessages2015.BR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingRetrievalRSBookingsBookingPrimaryGuest
    {

        private BookingRetrievalRSBookingsBookingPrimaryGuestName nameField;

        private BookingRetrievalRSBookingsBookingPrimaryGuestPhone phoneField;

        public BookingRetrievalRSBookingsBookingPrimaryGuestName Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public BookingRetrievalRSBookingsBookingPrimaryGuestPhone Phone
        {
            get
            {
                return this.phoneField;
            }
            set
            {
                this.phoneField = value;
            }
        }
    }
}
