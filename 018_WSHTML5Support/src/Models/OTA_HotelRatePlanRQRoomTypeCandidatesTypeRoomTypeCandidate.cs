/*
 * Names one room type by a plain code string.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelRatePlanRQRoomTypeCandidatesTypeRoomTypeCandidate
    {
        public string RoomTypeCode { get; set; }
    }
}
