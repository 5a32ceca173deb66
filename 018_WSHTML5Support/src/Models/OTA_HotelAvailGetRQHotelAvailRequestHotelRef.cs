/*
 * Names the hotel for an availability request by its code string.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRQHotelAvailRequestHotelRef
    {
        public string HotelCode { get; set; }
    }
}
