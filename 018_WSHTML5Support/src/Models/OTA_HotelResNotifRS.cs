/*
 * Items is object[]; element types must be checked at runtime.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelResNotifRS
    {
        public object[] Items { get; set; }
    }
}
