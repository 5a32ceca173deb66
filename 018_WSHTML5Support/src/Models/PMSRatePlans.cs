namespace WSHTML5Support.Models
{
    /// <summary>
    /// Five meal plans numbered 0 to 4; RoomOnly is the default.
    /// </summary>
    public enum PMSRatePlans
    {
        RoomOnly,
        BedBreakfast,
        HalfBoard,
        FullBoard,
        AllInclusive
    }
}
