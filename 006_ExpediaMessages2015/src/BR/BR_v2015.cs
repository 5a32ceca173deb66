using System.Xml.Serialization;

namespace ExpediaMessages2015.BR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum BookingRetrievalRQParamSetStatusValue
    {

        pending,

        retrieved,

        confirmed,

        expired,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum BookingRetrievalRSBookingsBookingStatus
    {

        pending,

        retrieved,

        confirmed,

        expired,
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BR/2014/01")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum BookingRetrievalRSBookingsBookingType
    {

        Book,

        Modify,

        Cancel,

        HotelReservation,

        HotelCancellation,

        HotelBookingShare,
    }
}
