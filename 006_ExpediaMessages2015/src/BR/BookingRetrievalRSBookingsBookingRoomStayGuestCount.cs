using System.Xml.Serialization;

namespace ExpediaMessages2015.BR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingRetrievalRSBookingsBookingRoomStayGuestCount
    {

        private BookingRetrievalRSBookingsBookingRoomStayGuestCountChild[] childField;

        private int adultField;

        private int child1Field;

        private bool child1FieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute("Child")]
        public BookingRetrievalRSBookingsBookingRoomStayGuestCountChild[] Child
        {
            get
            {
                return this.childField;
            }
            set
            {
                this.childField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int adult
        {
            get
            {
                return this.adultField;
            }
            set
            {
                this.adultField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int child
        {
            get
            {
                return this.child1Field;
            }
            set
            {
                this.child1Field = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool childSpecified
        {
            get
            {
                return this.child1FieldSpecified;
            }
            set
            {
                this.child1FieldSpecified = value;
            }
        }
    }
}
