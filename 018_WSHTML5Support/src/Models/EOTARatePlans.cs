/*
 * Explicit, non-consecutive numbers; these exact values are what Json.NET writes.
 */
namespace WSHTML5Support.Models
{
    public enum EOTARatePlans
    {
        AllInclusive = 1,
        BedBreakfast = 3,
        FullBoard = 10,
        HalfBoard = 12,
        RoomOnly = 14
    }
}
