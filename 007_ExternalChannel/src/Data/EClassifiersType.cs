namespace ExternalChannel.Data
{
    /// <summary>
    /// Kind of PMS classifier exported to channels (twnh_cexd.cexd_type). The first eleven keep
    /// the back office's numbers.
    /// </summary>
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
        SpecialRequests = 11,
        Allotments = 12,
        Packages = 13,
        PaymentsTypes = 14,
        ServiceSupplements = 15,
        Attentions = 16,
        VirtualAvailabilityProjections = 17,
        Agencies = 18,
        ReservationGeneralServices = 19,
        FixedTaxes = 20
    }
}
