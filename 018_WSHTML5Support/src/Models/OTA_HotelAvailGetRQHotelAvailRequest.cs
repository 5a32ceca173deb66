namespace WSHTML5Support.Models
{
    public partial class OTA_HotelAvailGetRQHotelAvailRequest
    {
        public OTA_HotelAvailGetRQHotelAvailRequestDateRange DateRange { get; set; }

        public OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates LengthsOfStayCandidates { get; set; }

        public OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates RestrictionStatusCandidates { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
