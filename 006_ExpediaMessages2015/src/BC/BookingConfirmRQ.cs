using System.Xml.Serialization;

namespace ExpediaMessages2015.BC
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BC/2007/09")]
    [XmlRoot(Namespace = "http://www.expediaconnect.com/EQC/BC/2007/09", IsNullable = false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingConfirmRQ
    {

        private BookingConfirmRQAuthentication authenticationField;

        private BookingConfirmRQHotel hotelField;

        private BookingConfirmRQBookingConfirmNumber[] bookingConfirmNumbersField;

        public BookingConfirmRQAuthentication Authentication
        {
            get
            {
                return this.authenticationField;
            }
            set
            {
                this.authenticationField = value;
            }
        }

        public BookingConfirmRQHotel Hotel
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

        [System.Xml.Serialization.XmlArrayItemAttribute("BookingConfirmNumber", IsNullable = false)]
        public BookingConfirmRQBookingConfirmNumber[] BookingConfirmNumbers
        {
            get
            {
                return this.bookingConfirmNumbersField;
            }
            set
            {
                this.bookingConfirmNumbersField = value;
            }
        }
    }
}
