/*
 * Carries a single market segment code string with no validation.
 */
namespace WSHTML5Support.Models
{
    public partial class MarketSegment
    {
        public string MarketSegmentCode { get; set; }
    }
}
