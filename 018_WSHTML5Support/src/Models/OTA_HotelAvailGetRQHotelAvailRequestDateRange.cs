/*
 * Start and End dates with no check that Start precedes End.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRQHotelAvailRequestDateRange
    {
        public System.DateTime Start { get; set; }

        public System.DateTime End { get; set; }
    }
}
