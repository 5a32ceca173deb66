namespace ExternalChannel.Data
{
    /// <summary>
    /// PMS meal plan. Each value is the character of its PMS meal plan code ("1" room only to "5"
    /// all inclusive): the code is read as (char)value and stored values are cast back from it.
    /// </summary>
    public enum PMSRatePlans
    {
        RoomOnly = '1',
        BedBreakfast = '2',
        HalfBoard = '3',
        FullBoard = '4',
        AllInclusive = '5'
    }
}
