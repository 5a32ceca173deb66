namespace ExternalChannel.Data
{
    /// <summary>
    /// PMS meal plan. A PMS meal plan code is its number plus one.
    /// </summary>
    public enum PMSRatePlans
    {
        RoomOnly = 0,
        BedBreakfast = 1,
        HalfBoard = 2,
        FullBoard = 3,
        AllInclusive = 4
    }
}
