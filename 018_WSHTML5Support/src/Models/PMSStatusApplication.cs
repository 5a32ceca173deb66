/*
 * Bundles entity, agency, operator, allotment and package codes with a meal plan; MealPlanCode
 * defaults to RoomOnly (0), and MealPlanCodeSpecified starts false.
 */
namespace WSHTML5Support.Models
{
    public partial class PMSStatusApplication
    {
        public string EntityCode { get; set; }

        public string AgencyCode { get; set; }

        public string OperatorCode { get; set; }

        public string AllotmentCode { get; set; }

        public string PackageCode { get; set; }

        public PMSRatePlans MealPlanCode { get; set; }

        public bool MealPlanCodeSpecified { get; set; }
    }
}
