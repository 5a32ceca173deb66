using System.Xml.Serialization;

namespace ExpediaMessages2015.BR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingRetrievalRSBookingsBookingRoomStayPerDayRatesPerDayRate
    {

        private System.DateTime stayDateField;

        private decimal baseRateField;

        private decimal extraPersonFeesField;

        private bool extraPersonFeesFieldSpecified;

        private decimal hotelServiceFeesField;

        private bool hotelServiceFeesFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "date")]
        public System.DateTime stayDate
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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal baseRate
        {
            get
            {
                return this.baseRateField;
            }
            set
            {
                this.baseRateField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal extraPersonFees
        {
            get
            {
                return this.extraPersonFeesField;
            }
            set
            {
                this.extraPersonFeesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool extraPersonFeesSpecified
        {
            get
            {
                return this.extraPersonFeesFieldSpecified;
            }
            set
            {
                this.extraPersonFeesFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal hotelServiceFees
        {
            get
            {
                return this.hotelServiceFeesField;
            }
            set
            {
                this.hotelServiceFeesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hotelServiceFeesSpecified
        {
            get
            {
                return this.hotelServiceFeesFieldSpecified;
            }
            set
            {
                this.hotelServiceFeesFieldSpecified = value;
            }
        }
    }
}
