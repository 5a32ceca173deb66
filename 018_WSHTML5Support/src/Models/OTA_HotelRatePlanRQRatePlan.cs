namespace WSHTML5Support.Models
{
    public partial class OTA_HotelRatePlanRQRatePlan
    {
        public OTA_HotelRatePlanRQRatePlanDateRange DateRange { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
