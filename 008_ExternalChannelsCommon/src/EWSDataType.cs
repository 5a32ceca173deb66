/*
 * Lists the kinds of PMS data that can be asked for, with None first so that an unset value of
 * this type means no kind; renaming a member changes the name that is sent.
 */
namespace ExternalChannelsCommon
{
    /// <summary>
    /// Kind of PMS data asked of the hotel's PMS web services; sent by name.
    /// </summary>
    public enum EWSDataType
    {
        /// <summary>
        /// None is 0 and each later member is one more than the one before, so Entities is 1 and
        /// Countries is 32.
        /// </summary>
        None,
        Entities,
        PriceRates,
        RoomTypes,
        Packages,
        VirtualAvailabilityProjections,
        Allotments,
        Currencies,
        GeneralServices,
        FixedTax,
        RatePlans,
        UserHotel,
        Specials,
        Sections,
        RoomRequirements,
        PaymentTypes,
        MarketSegments,
        MarketOrigins,
        GuaranteeTypes,
        CreditCardTypes,
        CancelationType,
        Users,
        TaxSchemas,
        Restrictions,
        Regions,
        RegimenesExp,
        PricePaxTypes,
        PackageTypes,
        MultiHotelsList,
        GroupTypes,
        ExternalOrigins,
        DocumentTypes,
        Countries
    }
}
