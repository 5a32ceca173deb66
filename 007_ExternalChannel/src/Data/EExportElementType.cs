namespace ExternalChannel.Data
{
    /// <summary>
    /// Kind of an export line (twnh_exhh.exhh_type and the PMS export requests). The numbers are
    /// stored, and are those of the back office's export message types.
    /// </summary>
    public enum EExportElementType
    {
        Availability = 0,
        Prices = 1,
        Restrictions = 2,
        Master = 3,
        Arrival = 4,
        Departure = 5,
        StayThroughMinLOS = 6,
        StayThroughMaxLOS = 7,
        ArrivalMinLOS = 8,
        ArrivalMaxLOS = 9,
        DepartureMinLOS = 10,
        DepartureMaxLOS = 11,
        // The export classes (ExportPMSDataGeneral) name the availability line General.
        General = Availability
    }
}
