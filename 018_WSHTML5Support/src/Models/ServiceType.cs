/*
 * One service: prices, shared details, an RPH, inventory code, pricing basis, string quantity and
 * inclusive flag. ServicePricingType defaults to Per_night and Inclusive to false; their Specified
 * flags start false.
 */
namespace WSHTML5Support.Models
{
    public partial class ServiceType
    {
        public AmountType[] Price { get; set; }

        public ResCommonDetailType ServiceDetails { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }

        public string ServiceRPH { get; set; }

        public string ServiceInventoryCode { get; set; }

        public PricingType ServicePricingType { get; set; }

        public bool ServicePricingTypeSpecified { get; set; }

        public string Quantity { get; set; }

        public bool Inclusive { get; set; }

        public bool InclusiveSpecified { get; set; }
    }
}
