/*
 * Describes one rate plan query: an identifier, the hotel, candidate rate plans and a date range,
 * plus extensions. Candidates reuse the same type as availability requests.
 */
namespace WSHTML5Support.Models
{
    public partial class OTA_HotelRatePlanRQRatePlan
    {
        public string HotelRatePlanRequestIdentifier { get; set; }
        public OTA_HotelRatePlanRQRatePlanHotelRef HotelRef { get; set; }
        public RatePlanCandidatesTypeRatePlanCandidate[] RatePlanCandidates { get; set; }
        public OTA_HotelRatePlanRQRatePlanDateRange DateRange { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
