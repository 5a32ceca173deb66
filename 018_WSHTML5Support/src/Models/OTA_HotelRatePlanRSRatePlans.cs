/*
 * Wraps the rate plans returned for a request; starts null.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelRatePlanRSRatePlans
    {
        public HotelRatePlanType[] RatePlan { get; set; }
    }
}
