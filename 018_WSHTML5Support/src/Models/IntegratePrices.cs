/*
 * Boxes one IntegratePricesType; Value defaults to UseChannelPrices, the zero member.
 */
namespace WSHTML5Support.Models
{
    public partial class IntegratePrices
    {
        public IntegratePricesType Value { get; set; }
    }
}
