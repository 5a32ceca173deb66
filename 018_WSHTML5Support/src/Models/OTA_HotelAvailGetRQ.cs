/*
 * Wraps one or more availability requests; the array starts null.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRQ
    {
        public OTA_HotelAvailGetRQHotelAvailRequest[] HotelAvailRequests { get; set; }
    }
}
