using System.Xml.Serialization;

namespace ExpediaMessages2015.BC
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BC/2007/09")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum BookingConfirmRQBookingConfirmNumberBookingType
    {

        Book,

        Modify,

        Cancel,

        HotelReservation,

        HotelCancellation,

        HotelBookingShare,
    }
}
