/*
 * Start and End dates; nothing checks their order.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelRatePlanRQRatePlanDateRange
    {
        public System.DateTime Start { get; set; }

        public System.DateTime End { get; set; }
    }
}
