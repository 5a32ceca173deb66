/*
 * One requested length-of-stay kind, MinLOS or MaxLOS, plus an arrival-date-based flag; each value
 * has its own Specified bool that nothing here sets.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
    {
        public OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType MinMaxMessageType { get; set; }

        public bool MinMaxMessageTypeSpecified { get; set; }

        public bool ArrivalDateBased { get; set; }

        public bool ArrivalDateBasedSpecified { get; set; }
    }
}
