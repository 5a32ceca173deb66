namespace ExternalChannel.Data
{
    /// <summary>
    /// Which guest an occupancy price is for.
    /// </summary>
    public enum EOcupancyType
    {
        Adult,
        Child,
        ExtraAdult,
        ExtraChild,
        RoomOccupancy
    }
}
