/*
 * Meal plan code strings plus an indicator bool, paired with its own Specified flag.
 */
namespace WSHTML5Support.Models
{
    public partial class RatePlanTypeMealsIncluded
    {
        public bool MealPlanIndicator { get; set; }

        public bool MealPlanIndicatorSpecified { get; set; }

        public string[] MealPlanCodes { get; set; }
    }
}
