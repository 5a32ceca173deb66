/*
 * Items is typed object[], so each element's runtime type must be checked before use.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRS
    {
        public object[] Items { get; set; }
    }
}
