/*
 * Declares the enumerations for classifier kinds, export states, export message states and types,
 * guest types, database kind, restriction values and sort direction. Most members carry explicit
 * codes, so reordering members leaves their numeric values unchanged.
 */
namespace WebBusiness.Objects
{
    public enum EClassifiersType
    {
        Entities = 1,
        RoomTypes = 2,
        Segments = 3,
        Origins = 4,
        Sections = 5,
        Currencies = 6,
        CreditCardType = 7,
        Guaranties = 8,
        GuestTitles = 9,
        PriceRates = 10,
        SpecialRequests = 11
    }

    public enum EDefaultPriceWhenOffShore
    {
        Hotel = 0x30,
        OffShore = 0x31
    }

    public enum EExportClassifiersState
    {
        Cancel = 0x12,
        CancelledByUser = 0x19,
        Exported = 7,
        Fail = 0x11,
        None = 6,
        NotConfigured = 0x13,
        Pending = 8,
        PendingAll = 20
    }

    public enum EExportMessageState
    {
        Fail = 1,
        Send = 2,
        Success = 0
    }

    public enum EExportMessageType
    {
        Arrival = 4,
        ArrivalMaxLOS = 9,
        ArrivalMinLOS = 8,
        Availability = 0,
        Departure = 5,
        DepartureMaxLOS = 11,
        DepartureMinLOS = 10,
        Master = 3,
        MaxLOS = 7,
        MinLOS = 6,
        Prices = 1,
        Restrictions = 2
    }

    /// <summary>
    /// No explicit values are given, so Adult is 0 and Child is 1; inserting a member before Child
    /// would shift Child's value.
    /// </summary>
    public enum EGuestType
    {
        Adult,
        Child
    }

    public enum EHotelWindowsDatabaseType
    {
        Mirror = 1,
        Real = 0
    }

    public enum ERestrictionValue
    {
        Close = 1,
        Open = 0
    }

    /// <summary>
    /// Backed by long rather than the default int, so casts to and from this type use 64-bit
    /// values.
    /// </summary>
    public enum QuerySortDirection : long
    {
        Ascending = 0L,
        Descending = 1L
    }
}
