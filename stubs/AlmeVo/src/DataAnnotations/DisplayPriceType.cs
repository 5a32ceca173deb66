// Stand-in for the AlmeVo framework library (not available): a small working replacement with
// only what WSCloudSupport calls.
namespace AlmeVo.DataAnnotations
{
    public enum DisplayPriceType : short { PerStay = 0, PerNight = 1 }
}
