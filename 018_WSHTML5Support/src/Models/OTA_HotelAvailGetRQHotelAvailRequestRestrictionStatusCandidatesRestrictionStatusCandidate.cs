/*
 * One restriction kind to report; Restriction defaults to Master (0), so only RestrictionSpecified
 * can mark Master as chosen.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate
    {
        public OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction Restriction { get; set; }

        public bool RestrictionSpecified { get; set; }
    }
}
