/*
 * Names one room type for an availability request by code.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidate
    {
        public string RoomTypeCode { get; set; }
    }
}
