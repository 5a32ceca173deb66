using System.Xml.Serialization;

namespace ExpediaMessages2015.BR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [XmlRoot(Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01", IsNullable = false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingRetrievalRS
    {

        private object[] itemsField;

        [System.Xml.Serialization.XmlElementAttribute("Bookings", typeof(BookingRetrievalRSBookings))]
        [System.Xml.Serialization.XmlElementAttribute("Error", typeof(BookingRetrievalRSError))]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }
}
