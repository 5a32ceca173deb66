/*
 * Enumerations shared by the external booking-channel code for configuration choices and message
 * states: what to do on invalid data, how booking details are integrated, and which channel, URL
 * or operation is meant. Most take implicit values from 0 in declaration order, so the first
 * member is what an unset field holds; a few start from a char literal or an explicit number, and
 * EChannelType is marked for XML serialization in the OpenTravel namespace.
 */
namespace ExternalChannelsCommon
{
    /// <summary>
    /// Same members as EPMSInvalidCheckPriceAction, but the two are distinct types that convert
    /// only by an explicit cast of the number.
    /// </summary>
    public enum CheckPriceActionType { RefuseReservation, FixManualPrice }

    /// <summary>
    /// A char literal sets the base, so Master is 49 ('1') and the rest count up: Extra1 is '2'
    /// through CentralBill '9', then Conference is 58 (':') and later members continue past the
    /// digits.
    /// </summary>
    public enum EAccountType { Master = '1', Extra1, Extra2, Extra3, Extra4, Extra5, Debit, Credit, CentralBill, Conference, House, None, Alojamiento, PensionCompleta, SoloAlojamiento, AlojamientoConDesayuno, MediaPension }

    /// <summary>
    /// NotifyError is 0, so an unset field of this or any other EActionWhen enum holds NotifyError.
    /// </summary>
    public enum EActionWhenInvalidEntity { NotifyError, UseMappingInformation, Confirm }

    public enum EActionWhenInvalidTaxInformed { NotifyError, UseDefinedDefinitions, Confirm, AdjustPrices }

    public enum EActionWhenModifyWithoutInsert { NotifyError, InsertAsNew, Cancel }

    public enum EActionWhenNoPricesInformed { NotifyError, AllowWithoutPrices, Confirm }

    public enum EActionWhenPMSDataValidationError { NotifyError, IntegrateWithWarnings, UseGenericValues }

    public enum EActionWhenPriceError { NotifyError, DistributeDifference, Confirm }

    public enum EActionWhenTotalPriceError { NotifyError, RoomStaysTotal, ReservationGeneralTotal, Confirm, Send_Reservation_With_Invalid_Total }

    public enum EAgencyFilterType { ChannelType, Category, Type }

    public enum EAttentionMappingType { None, ChannelRoomType }

    public enum EBookingChannelPaymentsIntegrationType { None, AsAdvancedDeposit, AsInvoiceAdvancedDeposit }

    public enum EBookingCompanyIntegrationType { None, AsComments, AsEntity, AsMiddlemanCompany }

    public enum EBookingCreditCardIntegrationType { None, AsComments, AsCreditCard, InsertAlways }

    public enum EBookingGroupIntegrationType { None, AsComments, AsGroup }

    public enum EBookingGuestDocumentIntegrationType { None, AsComments, OnGuest }

    public enum EBookingGuestEmailIntegrationType { None, AsEmail, OnlyGuestBookingChannelEmail, RESERVATION_HOLDER }

    public enum EBookingOfferIntegrationType { None, PromoCode }

    /// <summary>
    /// Names shared with EBookingVoucherType match in number up to OriginalCodeAndPromotion (3),
    /// then diverge: ItineraryCode is 5 here, so a numeric cast into EBookingVoucherType yields
    /// Unknown.
    /// </summary>
    public enum EBookingPMSReferenceType { None, OriginalCode, PromoCode, OriginalCodeAndPromotion, ChannelCode, ItineraryCode, Set }

    public enum EBookingTravelAgencyIntegrationType { None, AsComments, AsTravelAgency, UseMiddlemanCompany }

    public enum EBookingVoucherType { None, OriginalCode, PromoCode, OriginalCodeAndPromotion, ItineraryCode, Unknown, ReservationID }

    public enum ECategoryFilterType { Any, Company, Agency }

	/// <summary>
	/// AnonymousType makes this an unnamed schema type; XmlSerializer writes and reads the members
	/// by name, e.g. Booking rather than 2. Values run 1 to 32 with none at 0, so
	/// default(EChannelType) matches no member.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    public enum EChannelType 
    {
        Expedia = 1,
        Booking = 2,
        SynXis = 3,
        BookAssist = 4,
        WebBooking = 5,
        EGDS = 6,
        GuestCentric = 7,
        Pegasus = 8,
        Cubilis = 9,
        TravelClick = 10,
        SiteMinder = 11,
        AvailPro = 12,
        TripAdvisor = 13,
        OneCloudBookingEngine = 14,
        RateGain = 15,
        LanteDor = 16,
        DBK = 17,
        EGDSInatel = 18,
        Idiso = 19,
        Omnibees = 20,      
        ParityRate = 21,      
        SweetInn = 22,
        Fastbooking = 23,
        Quaveren = 24,
        GenericOTA = 25,
        TravelClickGMS = 26,
        Airbnb = 27,
        SynxisHTNG = 28,
        Iberostar = 29,
        Rentalia = 30,
        Janhotel = 31,
        SynxisAgencyBooking = 32,
    }

    public enum EClassifierLevel { Chain, Hotel, LvlNone }

    public enum EConfirmationState { NotConfirmed, Confirmed, WaitingList }

    public enum EEntityFilterType { ChannelType, Category, Type, Criteria1, Criteria2, Criteria3, Criteria4 }

    public enum EExpediaExportLOSType { Arrival, StayThrough, Differential }

    public enum EExpediaExportPriceType { Occupancy, PerDay, PerGuest, LOS }

    public enum EExportAvailabilityType { None, Inventory, Availability }

    public enum EFastbookingExportType { RoomRateBasedAllotment, RoomBasedAllotment, AvailabilityOnly, None, FBExportHotelDescription, FastbookingOrHotelier }

    public enum EFixPriceType { PMSRatePrices, ManualPrice, FixPrice, VariableRate, FixMovements, RateDistribution, No }

    public enum EGroupReferenceIntegration { AsComment, AsReservationGroup }

    public enum EHotelChannelTaxesType { TaxesNotIncluded, TaxesIncluded, Specifics, ChannelSubchannelDefinition, None }

    /// <summary>
    /// Starts at '0' (48), so AlmeVoCloudPMS is '1' and AlmeVoHTML5 is '2'.
    /// </summary>
    public enum EHotelType { AlmeVoPMS = '0', AlmeVoCloudPMS, AlmeVoHTML5, ResidentialRooms, RoomsOnly }

    /// <summary>
    /// None is 48 ('0'), so Entity is '1' and BookingComTransaction '5'.
    /// </summary>
    public enum EInvoiceInstruction { None = '0', Entity, Client, IncludeSupplements, ExcludeSupplements, BookingComTransaction }

    public enum EMappingUsed { None, Specific, Default }

    public enum EOriginMappingType { None, ChannelOrigin, ChannelMarketOrigin, ChannelRoomType, ChannelRate, Mapping, ByPrimaryCode }

    public enum EPMSInvalidCheckPriceAction { RefuseReservation, FixManualPrice }

    public enum EPMSPaxType { Adult, Child, Baby }

    public enum EPMSPaymentOperationType { Insert, Modify, Cancel }

    public enum EParityRateChannelType { TwoWayDistribution, RoomCloud, UserChannel }

    public enum EPaymentType { NotInformed, BankAcct, Cash, Voucher, DirectBill, PaymentCard, Deposit }

    public enum ERatePriceType { PricePerRoom, PricePerPerson }

    /// <summary>
    /// Backed by long with values 0, 1 and 2; without a Flags attribute each mode is a single
    /// choice.
    /// </summary>
    public enum ERemoveAssignedRoomMode : long { Never = 0x00, Always = 0x1, OnlyIfUnblocked = 0x2 }

    public enum EReseIntegrationState { Integrated, Error }

    public enum EReseType { New, Modified, Cancelled, SHAREBOOKING, NoShow, Grouped }

    public enum EReviewExpressType { None, PMS, IBE, All, NoPrice }

    /// <summary>
    /// After None come three tiers (plain, Subchannel, General), each Specific, DefaultByRoomType,
    /// Default; values run 0 to 9.
    /// </summary>
    public enum ERoomRateMappingUsed { None, Specific, DefaultByRoomType, Default, SubchannelSpecific, SubchannelDefaultByRoomType, SubchannelDefault, GeneralSpecific, GeneralDefaultByRoomType, GeneralDefault}

    /// <summary>
    /// Shares most names with EOriginMappingType but numbers them differently, e.g. ChannelOrigin
    /// is 2 here and 1 there, so values carry over between them only by name.
    /// </summary>
    public enum ESegmentMappingType { None, ChannelSegment, ChannelOrigin, ChannelRoomType, ChannelMarketOrigin, ChannelRate, Mapping, ByPrimaryCode }
    
    public enum EServiceOperation { PullReservation, AsyncReservation, Mappings, CheckChannelNotification, Export, ReviewExpress, MAPING_RESERVATION, EXPORT_RESERVATION, ASSIGN_ROOM_RESERVATION, CANCEL_RESERVATION, EXPORT_AVAILABILITY, UPDATE_ADVANCE_RESERVATION }

    public enum EServiceType { Channel, PMSPrimeExportNotif, General }

    /// <summary>
    /// Value 3 is skipped because ChannelPaymentInformation is set to 4, so casting 3 gives an
    /// unnamed value.
    /// </summary>
    public enum ESpecificPaymentMappingType { None, ChannelRoomType, ChannelRate, ChannelPaymentInformation = 4}

    public enum ESynchronizationType { SyncAtomic, SyncByGroup, PMS }

    public enum ETwoWayMessageVersion { Default, SellLimit, RoomCountSellLimit }

    public enum ETwoWayVersion { Manual, Automatic }

    /// <summary>
    /// Same members and values as ECategoryFilterType, yet a separate type.
    /// </summary>
    public enum ETypeFilterType { Any, Company, Agency }

    /// <summary>
    /// Values follow list position, SendClassifiers 0 to FixPasswordComunication 35, so inserting a
    /// member anywhere but the end renumbers every member after it.
    /// </summary>
    public enum EUrlType { SendClassifiers, AskMappings, ConfirmMappings, GetPullReservations, ConfirmNewReservationsPull, ConfirmModifyReservationsPull, ConfirmCancelReservationsPull
        , SendAvailability, SendPrices, AskExternalRoomRate, AskExternalChannels, SendRestrictions, ActionSendAvailability, ActionSendRestrictions, ActionSendPrices, ReplyAvailability, ReplyRestrictions
        , ReplyPrices, ActionReservationsConfirmation, ActionModifyConfirmation, ActionCancelationsConfirmation, CreateProfile, UpdateProfile, FindProfile, PlanningSynchronization
        , AskExternalHotels, GetCurrencies, GetCreditCards, GetReservationsSummary, ActionSendClassifiers, ActionConfirmMappings, ActionAskMappings, GetPullModifyReservation, GetServices
        , FixUserComunication, FixPasswordComunication}

    public enum EUseAdditionals { None, AsIncludedServices, UseBookingChannelAdditionalInformation }

    /// <summary>
    /// AsComments is 0 and so the default, here and in EUsePaymentInformationInComments.
    /// </summary>
    public enum EUseCancelReasonInformationInComments { AsComments, AsCancelationReason, NoInfo }

    public enum EUseOccupancyBreakdown { None, AsComments, FixPriceByPaxType }

    public enum EUsePaymentInformationInComments { AsComments, AsPaymentInformation, NoInfo }

    public enum EUsePaymentReference { AsChannelPaymentReference, AsSpecificPaymentInformation }

    /// <summary>
    /// Numbering starts at 3, so DefaultIfNotExist is 4 and ChannelByCode 12; 0 to 2 are unnamed
    /// and an unset field holds 0, not UseDefault.
    /// </summary>
    public enum EUseReservationOrigin { UseDefault = 3, DefaultIfNotExist, UseOriginal, PMSDefinitions, PMSDefinitionsIfNoExist, UseChannelValuesOnly, OnlyMessageData, DoNotUse, ChannelByAutomaticMapping, ChannelByCode }

    public enum EUseReservationTaxInformation { UseInformed, UseDefinedDefinitions, UseComputedValues }

    public enum EUseRoomRateMappings { AsDefined, ForceChannelCompanyRate, UseDefaultValues }

    public enum IntegratePricesType { UseChannelPrices, UsePMSRatePrices }

    public enum TaxesValueType { NotInformed, TaxesIncluded, TaxesNotIncluded, SpecificTaxesIncluded}
}
