/*
 * Has one member, SetLimit, with value 0, which is also the default.
 */
namespace WSHTML5Support.Models
{
    public enum OTA_HotelAvailGetRQHotelAvailRequestBookingLimitMessageType
    {
        SetLimit
    }
}
