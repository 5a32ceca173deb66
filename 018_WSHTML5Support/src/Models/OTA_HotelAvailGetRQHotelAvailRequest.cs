/*
 * Describes one availability query: which hotel, room types and rate plans, over which dates, and
 * which stay-length and restriction data to include.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRQHotelAvailRequest
    {
        public string HotelAvailRequestIdentifier { get; set; }
        public OTA_HotelAvailGetRQHotelAvailRequestHotelRef HotelRef { get; set; }
        public OTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidate[] RoomTypeCandidates { get; set; }
        public RatePlanCandidatesTypeRatePlanCandidate[] RatePlanCandidates { get; set; }
        public bool SendBookingLimit { get; set; }
        /// <summary>
        /// Separate from SendBookingLimit; nothing links the two, so set both together.
        /// </summary>
        public bool SendBookingLimitSpecified { get; set; }
        public OTA_HotelAvailGetRQHotelAvailRequestBookingLimitMessageType BookingLimitMessageType { get; set; }
        /// <summary>
        /// SetLimit (0) is the sole named member, so only this flag tells a chosen type from the
        /// default.
        /// </summary>
        public bool BookingLimitMessageTypeSpecified { get; set; }
        public OTA_HotelAvailGetRQHotelAvailRequestDateRange DateRange { get; set; }

        public OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates LengthsOfStayCandidates { get; set; }

        public OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates RestrictionStatusCandidates { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
