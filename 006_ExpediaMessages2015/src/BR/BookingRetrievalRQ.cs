using System.Xml.Serialization;

namespace ExpediaMessages2015.BR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [XmlRoot(Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01", IsNullable = false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingRetrievalRQ
    {

        private BookingRetrievalRQAuthentication authenticationField;

        private BookingRetrievalRQHotel hotelField;

        public BookingRetrievalRQAuthentication Authentication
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

        public BookingRetrievalRQHotel Hotel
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
    }
}
