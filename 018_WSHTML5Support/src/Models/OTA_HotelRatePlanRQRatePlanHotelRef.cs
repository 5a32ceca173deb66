/*
 * Names the hotel for a rate plan request by code.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelRatePlanRQRatePlanHotelRef
    {
        public string HotelCode { get; set; }
    }
}
