/*
 * Wraps the length-of-stay candidates for one availability request; the array starts null.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates
    {
        public OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate[] LengthOfStayCandidate { get; set; }
    }
}
