/*
 * One rate plan: meals included, a code, an ID and RatePlanType1, all kept as strings except the
 * meals part.
 */
namespace WSHTML5Support.Models
{
    public partial class RatePlanType
    {
        public RatePlanTypeMealsIncluded MealsIncluded { get; set; }

        public string RatePlanCode { get; set; }

        public string RatePlanID { get; set; }

        public string RatePlanType1 { get; set; }
    }
}
