/*
 * Items is object[], so consumers must test each element's type.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelRatePlanRS
    {
        public object[] Items { get; set; }
    }
}
