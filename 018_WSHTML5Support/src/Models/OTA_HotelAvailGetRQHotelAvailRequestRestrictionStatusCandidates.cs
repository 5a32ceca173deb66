/*
 * Lists restriction kinds to report, plus SendAllRestrictions, whose false default cannot be told
 * from an explicit false unless SendAllRestrictionsSpecified is set.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates
    {
        public OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate[] RestrictionStatusCandidate { get; set; }

        public bool SendAllRestrictions { get; set; }

        public bool SendAllRestrictionsSpecified { get; set; }
    }
}
