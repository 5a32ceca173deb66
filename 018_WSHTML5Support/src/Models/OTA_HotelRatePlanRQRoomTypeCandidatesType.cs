/*
 * Wraps an array of room type candidates that starts null.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelRatePlanRQRoomTypeCandidatesType
    {
        public OTA_HotelRatePlanRQRoomTypeCandidatesTypeRoomTypeCandidate[] RoomTypeCandidate { get; set; }
    }
}
