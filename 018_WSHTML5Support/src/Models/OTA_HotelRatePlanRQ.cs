/*
 * Wraps one or more rate plan requests; RatePlans starts null.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelRatePlanRQ
    {
        public OTA_HotelRatePlanRQRatePlan[] RatePlans { get; set; }
    }
}
