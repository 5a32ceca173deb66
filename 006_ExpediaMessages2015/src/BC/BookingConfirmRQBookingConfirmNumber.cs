using System.Xml.Serialization;

namespace ExpediaMessages2015.BC
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BC/2007/09")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingConfirmRQBookingConfirmNumber
    {

        private string bookingIDField;

        private BookingConfirmRQBookingConfirmNumberBookingType bookingTypeField;

        private string confirmNumberField;

        private System.DateTime confirmTimeField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bookingID
        {
            get
            {
                return this.bookingIDField;
            }
            set
            {
                this.bookingIDField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public BookingConfirmRQBookingConfirmNumberBookingType bookingType
        {
            get
            {
                return this.bookingTypeField;
            }
            set
            {
                this.bookingTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string confirmNumber
        {
            get
            {
                return this.confirmNumberField;
            }
            set
            {
                this.confirmNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime confirmTime
        {
            get
            {
                return this.confirmTimeField;
            }
            set
            {
                this.confirmTimeField = value;
            }
        }
    }
}
