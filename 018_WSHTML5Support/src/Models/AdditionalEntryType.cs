/*
 * Meal entry codes 1 to 4, each reachable under two names.
 */
namespace WSHTML5Support.Models
{
    public enum AdditionalEntryType
    {
        Standard = 1,
        Breakfast = 2,
        Lunch = 3,
        Dinner = 4,
        /// <summary>
        /// These aliases share values, so RoomOnly and Standard both serialize as 1.
        /// </summary>
        RoomOnly = Standard,
        BedAndBreakfast = Breakfast,
        HalfBoard = Lunch,
        FullBoard = Dinner
    }
}
