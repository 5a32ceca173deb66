/*
 * Three restriction kinds numbered 0 to 2; Master is the default.
 */
namespace WSHTML5Support.Models
{
    public enum OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction
    {
        Master,
        Arrival,
        Departure
    }
}
