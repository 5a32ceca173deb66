/*
 * Links a candidate RPH to operator, allotment and meal plan; MealPlanCode defaults to RoomOnly,
 * MealPlanCodeSpecified to false.
 */
namespace WSHTML5Support.Models
{
    public partial class TPAMappingRatePlanCandidateMapping
    {
        public string RatePlanCandidateRPH { get; set; }
        public string OperatorCode { get; set; }
        public string AllotmentCode { get; set; }
        public PMSRatePlans MealPlanCode { get; set; }
        public bool MealPlanCodeSpecified { get; set; }
    }
}
