/*
 * Holds the settings for one hotel's link to one external booking channel, as a settable object
 * derived from BaseObject. It covers identifiers, endpoints and credentials, export and import
 * switches, reservation-handling policies, timeouts and lists of PMS values. Nothing here
 * validates or links values, and only ShowSegmentMappings and ShowSourceMappings compute a result.
 * Enum settings read through an explicit backing field start at that field's initializer.
 * Auto-properties start at their type's default: false, zero, the enum's zero value, Guid.Empty,
 * or null for strings, lists, dictionaries and nullable types, so callers must check reference
 * members before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExternalChannelsCommon;
using GalreNex;

namespace WebBusiness.Objects
{
	public class HotelChannel : BaseObject
	{

        /// <summary>
        /// These two defaults are UseChannelValuesOnly. Because of that, ShowSegmentMappings and
        /// ShowSourceMappings both return false on a new instance until UseMarketSegment or
        /// UseMarketOrigin is changed.
        /// </summary>
        protected EUseReservationOrigin _useReservationMarketSegment = EUseReservationOrigin.UseChannelValuesOnly;
        protected EUseReservationOrigin _useReservationMarketOrigin = EUseReservationOrigin.UseChannelValuesOnly;
        protected EActionWhenPriceError _actionWhenChannelReservationPriceError = EActionWhenPriceError.Confirm;
        protected EActionWhenTotalPriceError _actionWhenChannelReservationTotalPriceError = EActionWhenTotalPriceError.Confirm;
        /// <summary>
        /// This field is public, as are several other backing fields below. Code can therefore
        /// write the field directly or go through its property; both touch the same storage, so a
        /// change made one way is seen the other way.
        /// </summary>
        public  EActionWhenInvalidTaxInformed _actionWhenInvalidTaxInformed = EActionWhenInvalidTaxInformed.Confirm;
        public  EActionWhenNoPricesInformed _actionWhenNoPricesInformed = EActionWhenNoPricesInformed.Confirm;
        public  EUseReservationTaxInformation _useReservationTaxInformation = EUseReservationTaxInformation.UseComputedValues;
        public  EActionWhenInvalidEntity _actionWhenInvalidEntity = EActionWhenInvalidEntity.Confirm;
        public  EUseRoomRateMappings _useRoomRateMappings = EUseRoomRateMappings.UseDefaultValues;
        /// <summary>
        /// ReviewExpressType is stored separately from the ReviewExpress auto-property. Setting one
        /// does not change the other.
        /// </summary>
        protected EReviewExpressType _reviewExpressType = EReviewExpressType.NoPrice;
        protected EBookingVoucherType _bookingVoucherType = EBookingVoucherType.None;
        public EBookingPMSReferenceType _bookingPMSReferenceType = EBookingPMSReferenceType.Set;  
        protected EAttentionMappingType _attentionMappingType = EAttentionMappingType.None;
        protected ESegmentMappingType _segmentMappingType = ESegmentMappingType.Mapping;
        protected EOriginMappingType _originMappingType = EOriginMappingType.Mapping;
        protected EBookingOfferIntegrationType _bookingOfferIntegrationType = EBookingOfferIntegrationType.None;
        protected EBookingTravelAgencyIntegrationType _travelAgencyIntegrationType = EBookingTravelAgencyIntegrationType.None;
        protected EActionWhenModifyWithoutInsert _actionWhenModifyWithoutInsert = EActionWhenModifyWithoutInsert.Cancel;
        public  EBookingGuestDocumentIntegrationType _guestDocumentIntegrationType = EBookingGuestDocumentIntegrationType.None;
        public  EBookingCreditCardIntegrationType _creditCardIntegrationType = EBookingCreditCardIntegrationType.InsertAlways;
        public EBookingGuestEmailIntegrationType _emailIntegrationType = EBookingGuestEmailIntegrationType.OnlyGuestBookingChannelEmail;
        public EActionWhenPMSDataValidationError _actionWhenPMSDataValidationError = EActionWhenPMSDataValidationError.UseGenericValues;
        protected EBookingCompanyIntegrationType _representativeCorporationIntegrationType = EBookingCompanyIntegrationType.None;
        protected EBookingCompanyIntegrationType _companyIntegrationType = EBookingCompanyIntegrationType.None;
        protected EBookingGroupIntegrationType _groupIntegrationType = EBookingGroupIntegrationType.None;
        protected EUseAdditionals _useAdditionals = EUseAdditionals.UseBookingChannelAdditionalInformation;
        public EUseOccupancyBreakdown _useOccupancyBreakdown = EUseOccupancyBreakdown.None;
        /// <summary>
        /// This is the backing field of UseOccupancyBreakdownZeroAsPaxFree. It is kept apart from
        /// _useOccupancyBreakdown and defaults to false whatever breakdown mode is chosen.
        /// </summary>
        public bool _useOccupancyBreakdownZeroAsPaxFree = false;
        public EUsePaymentInformationInComments _usePaymentInformationInComments = EUsePaymentInformationInComments.NoInfo;
        public EUseCancelReasonInformationInComments _useCancelReasonInformationInComments = EUseCancelReasonInformationInComments.NoInfo;
        protected EBookingChannelPaymentsIntegrationType _paymentsIntegrationType = EBookingChannelPaymentsIntegrationType.None;
        public ESynchronizationType _syncType = ESynchronizationType.PMS;
        public EClassifierLevel _classifierLevel = EClassifierLevel.LvlNone;
        public EFastbookingExportType _availabilityExportType = EFastbookingExportType.AvailabilityOnly;
        public EParityRateChannelType _parityRateChannelType = EParityRateChannelType.UserChannel;
        public EExpediaExportPriceType _exportPriceType = EExpediaExportPriceType.LOS;
        public EExpediaExportLOSType _exportLOSType = EExpediaExportLOSType.Differential;
        public  EUseReservationTaxInformation _useReservationFixedTaxInformation = EUseReservationTaxInformation.UseComputedValues;
        protected EUseReservationTaxInformation _useReservationOtherServicesInformation = EUseReservationTaxInformation.UseComputedValues;
        /// <summary>
        /// This private field is the only storage for ReservationOtherServices, so that property
        /// starts at None. ReservationTaxes, ReservationFixedTaxes and ReservationTuristicTaxes are
        /// auto-properties and start at the enum's zero value instead.
        /// </summary>
        private EHotelChannelTaxesType _reservationOtherServicesInformation = EHotelChannelTaxesType.None;
        public EUseReservationTaxInformation _useReservationTuristicTaxInformation = EUseReservationTaxInformation.UseComputedValues;

        protected EDefaultPriceWhenOffShore _defaultPriceWhenOffShore = EDefaultPriceWhenOffShore.OffShore;

		/// <summary>
		/// HotelId is a non-nullable Guid, so an unassigned instance reports Guid.Empty rather than
		/// null. BookingChannelId and BookingChannelParentId, by contrast, are nullable.
		/// </summary>
		public Guid HotelId { get; set; }

        public EChannelType ChannelType { get; set; }

        /// <summary>
        /// Endpoints, users, passwords and codes are plain strings that stay null until assigned.
        /// No format or presence check is made here.
        /// </summary>
        public string ExternalEndPoint { get; set; }

        public string ExternalTwoWayEndPoint { get; set; }

        public string ChannelHotelPassword { get; set; }

		public string ChannelHotelUser { get; set; }

		public string ChannelHotelCode { get; set; }

        public string APIProfileCommunicationUser { get; set; }

        public string APIProfileCommunicationPassword { get; set; }

        public string APIProfileChannelHotelCode { get; set; }

        public string APIProfileChannelHotelChainCode { get; set; }
        public string EmailConfirmation { get; set; }

		/// <summary>
		/// A new instance has Active set to false, as do the three reservation transfer flags
		/// below. Those flags are independent, so any combination of them, including all or none,
		/// can be stored.
		/// </summary>
		public bool Active { get; set; }

		public bool ReservationPull { get; set; }

		public bool ReservationSyncPush { get; set; }

		public bool ReservationAsyncPush { get; set; }

		public string DateFormat { get; set; }

		/// <summary>
		/// Neither count has a lower or upper bound enforced here. A negative value or zero is
		/// stored as given.
		/// </summary>
		public int ExportDaysCount { get; set; }

		public int DaysToReservationImport { get; set; }

		public bool MakePMSCopyWhenExport { get; set; }

		public string ExportRestrictions { get; set; }

		public string ChannelHotelName { get; set; }

		public bool ExportPrices { get; set; }

		public bool ExportClassifiers { get; set; }

		public string CommunicationLanguage { get; set; }

		public string HotelChannelDescription { get; set; }

        public Guid? BookingChannelId { get; set; }

        public Guid? BookingChannelParentId { get; set; }

        /// <summary>
        /// Each of these export flags is an independent bool that starts false. Setting one has no
        /// effect on the related flags.
        /// </summary>
        public bool ChangeAvailabilityExportPrice { get; set; }

        public bool ChangeAvailabilityExportRestrictions { get; set; }

        public bool ChangePricesExportAvailabilty { get; set; }

        public string HotelChannelRelationShortID { get; set; }

        public bool ChangePricesExportRestrictions { get; set; }

        public bool ChangeRestrictionsExportPrices { get; set; }
        public bool ChangeRestrictionsExportAvailability { get; set; }

		public EExportAvailabilityType ExportAvailability { get; set; }

		public string ChannelHotelChainCode { get; set; }

		public string ChannelHotelChainName { get; set; }

		/// <summary>
		/// This returns true only when all three conditions hold. With the defaults
		/// (UseChannelValuesOnly and Mapping) it returns false. Setting UseMarketSegment to any
		/// value other than UseChannelValuesOnly or OnlyMessageData makes it true, because
		/// SegmentMappingType already defaults to Mapping. Setting SegmentMappingType to None turns
		/// it back to false.
		/// </summary>
		public bool ShowSegmentMappings
		{
			get
			{
				return UseMarketSegment != EUseReservationOrigin.UseChannelValuesOnly &&
					UseMarketSegment != EUseReservationOrigin.OnlyMessageData &&
					SegmentMappingType != ESegmentMappingType.None;
			}
		}

		/// <summary>
		/// This follows the same rule as ShowSegmentMappings, applied to UseMarketOrigin and
		/// OriginMappingType. Since OriginMappingType defaults to Mapping, changing UseMarketOrigin
		/// alone away from the two excluded values is enough to make it true.
		/// </summary>
		public bool ShowSourceMappings
		{
			get
			{
				return UseMarketOrigin != EUseReservationOrigin.UseChannelValuesOnly &&
					UseMarketOrigin != EUseReservationOrigin.OnlyMessageData &&
					OriginMappingType != EOriginMappingType.None;
			}
		}

		/// <summary>
		/// This value is read by ShowSegmentMappings, so changing it can flip that getter. The
		/// setter stores the value without any check.
		/// </summary>
		public EUseReservationOrigin UseMarketSegment
		{
			get
			{
				return _useReservationMarketSegment;
			}

			set
			{
				_useReservationMarketSegment = value;
			}
		}

		/// <summary>
		/// This value is read by ShowSourceMappings, in the same way that UseMarketSegment feeds
		/// ShowSegmentMappings.
		/// </summary>
		public EUseReservationOrigin UseMarketOrigin
		{
			get
			{
				return _useReservationMarketOrigin;
			}

			set
			{
				_useReservationMarketOrigin = value;
			}
		}

		public EActionWhenPriceError ActionWhenChannelReservationPriceError
		{
			get
			{
				return _actionWhenChannelReservationPriceError;
			}

			set
			{
				_actionWhenChannelReservationPriceError = value;
			}
		}

        public EActionWhenTotalPriceError ActionWhenChannelReservationTotalPriceError
		{
			get
			{
				return _actionWhenChannelReservationTotalPriceError;
			}

			set
			{
				_actionWhenChannelReservationTotalPriceError = value;
			}
		}

        public EActionWhenInvalidTaxInformed ActionWhenInvalidTaxInformed
        {
			get
			{
				return _actionWhenInvalidTaxInformed;
			}

			set
			{
				_actionWhenInvalidTaxInformed = value;
			}
		}

        public EActionWhenNoPricesInformed ActionWhenNoPricesInformed
		{
			get
			{
				return _actionWhenNoPricesInformed;
			}

			set
			{
				_actionWhenNoPricesInformed = value;
			}
		}

        public EUseReservationTaxInformation UseReservationTaxInformation
		{
			get
			{
				return _useReservationTaxInformation;
			}

			set
			{
				_useReservationTaxInformation = value;
			}
		}

		public EActionWhenInvalidEntity ActionWhenInvalidEntity
		{
			get
			{
				return _actionWhenInvalidEntity;
			}

			set
			{
				_actionWhenInvalidEntity = value;
			}
		}

		public EUseRoomRateMappings UseRoomRateMappings
		{
			get
			{
				return _useRoomRateMappings;
			}

			set
			{
				_useRoomRateMappings = value;
			}
		}

		public bool ReviewExpress { get; set; }

		public EReviewExpressType ReviewExpressType
		{
			get
			{
				return _reviewExpressType;
			}

			set
			{
				_reviewExpressType = value;
			}
		}

		public EBookingVoucherType BookingVoucherType
		{
			get
			{
				return _bookingVoucherType;
			}

			set
			{
				_bookingVoucherType = value;
			}
		}

        public EBookingPMSReferenceType BookingPMSReferenceType
        {
			get
			{
				return _bookingPMSReferenceType;
			}

			set
			{
				_bookingPMSReferenceType = value;
			}
		}

		public EAttentionMappingType AttentionMappingType
		{
			get
			{
				return _attentionMappingType;
			}

			set
			{
				_attentionMappingType = value;
			}
		}

		/// <summary>
		/// The default here is Mapping, not None, so on its own it does not hide segment mappings.
		/// Only None or the two excluded UseMarketSegment values make ShowSegmentMappings false.
		/// </summary>
		public ESegmentMappingType SegmentMappingType
		{
			get
			{
				return _segmentMappingType;
			}

			set
			{
				_segmentMappingType = value;
			}
		}

		public EOriginMappingType OriginMappingType
		{
			get
			{
				return _originMappingType;
			}

			set
			{
				_originMappingType = value;
			}
		}

		public EBookingOfferIntegrationType BookingOfferIntegrationType
		{
			get
			{
				return _bookingOfferIntegrationType;
			}

			set
			{
				_bookingOfferIntegrationType = value;
			}
		}

		public EBookingTravelAgencyIntegrationType TravelAgencyIntegrationType
		{
			get
			{
				return _travelAgencyIntegrationType;
			}

			set
			{
				_travelAgencyIntegrationType = value;
			}
		}

		public EActionWhenModifyWithoutInsert ActionWhenModifyWithoutInsert
		{
			get
			{
				return _actionWhenModifyWithoutInsert;
			}

			set
			{
				_actionWhenModifyWithoutInsert = value;
			}
		}

		public EBookingGuestDocumentIntegrationType GuestDocumentIntegrationType
		{
			get
			{
				return _guestDocumentIntegrationType;
			}

			set
			{
				_guestDocumentIntegrationType = value;
			}
		}

		public EBookingCreditCardIntegrationType CreditCardIntegrationType
		{
			get
			{
				return _creditCardIntegrationType;
			}

			set
			{
				_creditCardIntegrationType = value;
			}
		}

		/// <summary>
		/// The default comes from the field initializer, OnlyGuestBookingChannelEmail. Reading this
		/// property before any assignment returns that value, not the enum's zero value.
		/// </summary>
		public EBookingGuestEmailIntegrationType EmailIntegrationType
		{
			get
			{
				return _emailIntegrationType;
			}

			set
			{
				_emailIntegrationType = value;
			}
		}

		public EActionWhenPMSDataValidationError ActionWhenPMSDataValidationError
		{
			get
			{
				return _actionWhenPMSDataValidationError;
			}

			set
			{
				_actionWhenPMSDataValidationError = value;
			}
		}

		public string DefaultGuestDocumentType { get; set; }

		public string DefaultGuestDocumentNumber { get; set; }

		public bool IncludeDayUseOnAvailability { get; set; }

		public bool IncludeSalesStatesOnAvailability { get; set; }

		public bool CreditCardMapingDefaultIfNoExist { get; set; }

		public bool RoomRateMapingDefaultIfNoExist { get; set; }

		public bool RoomRateMapingGeneralIfNoExist { get; set; }

		public EBookingCompanyIntegrationType RepresentativeCorporationIntegrationType
		{
			get
			{
                return _representativeCorporationIntegrationType;
			}

			set
			{
				_representativeCorporationIntegrationType = value;
			}
		}

		public EBookingCompanyIntegrationType CompanyIntegrationType
		{
			get
			{
				return _companyIntegrationType;
			}

			set
			{
				_companyIntegrationType = value;
			}
		}

		public EBookingGroupIntegrationType GroupIntegrationType
		{
			get
			{
				return _groupIntegrationType;
			}

			set
			{
				_groupIntegrationType = value;
			}
		}

		public EUseAdditionals UseAdditionals
		{
			get
			{
				return _useAdditionals;
			}

			set
			{
				_useAdditionals = value;
			}
		}

		public EUseOccupancyBreakdown UseOccupancyBreakdown
		{
			get
			{
				return _useOccupancyBreakdown;
			}

			set
			{
				_useOccupancyBreakdown = value;
			}
		}

		public bool UseOccupancyBreakdownZeroAsPaxFree
		{
			get
			{
				return _useOccupancyBreakdownZeroAsPaxFree;
			}

			set
			{
				_useOccupancyBreakdownZeroAsPaxFree = value;
			}
		}

		public string EntityApiUrl { get; set; }

		public string EntityApiUser { get; set; }

		public string EntityApiPassword { get; set; }

		public string EntityApiHotelCode { get; set; }

		public EUsePaymentInformationInComments UsePaymentInformationInComments
		{
			get
			{
				return _usePaymentInformationInComments;
			}

			set
			{
				_usePaymentInformationInComments = value;
			}
		}

		public EUseCancelReasonInformationInComments UseCancelReasonInformationInComments
		{
			get
			{
				return _useCancelReasonInformationInComments;
			}

			set
			{
				_useCancelReasonInformationInComments = value;
			}
		}

		/// <summary>
		/// This is an auto-property, so it starts at the enum's zero value. Unlike the properties
		/// above, it does not read or write any declared field.
		/// </summary>
		public EBookingChannelPaymentsIntegrationType PaymentsIntegrationType { get; set; }

		public string DefaultPMSPaymentCode { get; set; }

		public string DefaultPMSPaymentName { get; set; }

		public string DefaultPMSPaymentSectionCode { get; set; }

		public string DefaultPMSPaymentAnnulCodeStr { get; set; }

		public string DefaultPMSPaymentAnnulName { get; set; }

		/// <summary>
		/// The account type is nullable, so null and every enum value can be told apart. The code
		/// and name strings around it are not checked against it.
		/// </summary>
		public EAccountType? DefaultPMSPaymentAccountType { get; set; }

		public string DefaultPMSPaymentSectionName { get; set; }

		public ETwoWayVersion TwoWayVersion { get; set; }

		public ESynchronizationType SyncType
		{
			get
			{
				return _syncType;
			}

			set
			{
				_syncType = value;
			}
		}

		public EClassifierLevel ClassifierLevel
		{
			get
			{
				return _classifierLevel;
			}

			set
			{
				_classifierLevel = value;
			}
		}

		public EFastbookingExportType AvailabilityExportType
		{
			get
			{
				return _availabilityExportType;
			}

			set
			{
				_availabilityExportType = value;
			}
		}

		public EParityRateChannelType ParityRateChannelType
		{
			get
			{
				return _parityRateChannelType;
			}

			set
			{
				_parityRateChannelType = value;
			}
		}

		public ETwoWayMessageVersion TwoWayMessageVersion { get; set; }

		public DateTime? ActivationDate { get; set; }

		/// <summary>
		/// This reads and writes _exportPriceType, whose default is LOS. The next property reads
		/// _exportLOSType, whose default is Differential.
		/// </summary>
		public EExpediaExportPriceType ExpediaExportPriceType
		{
			get
			{
				return _exportPriceType;
			}

			set
			{
				_exportPriceType = value;
			}
		}

		public EExpediaExportLOSType ExpediaExportLOSType
		{
			get
			{
				return _exportLOSType;
			}

			set
			{
				_exportLOSType = value;
			}
		}

		public string PriceRateCode { get; set; }

		public string PackageCode { get; set; }

		public string MarketOriginCode { get; set; }

		public string MarketOriginName { get; set; }

		public string MarketSegmentCode { get; set; }

		public string MarketSegmentName { get; set; }

		/// <summary>
		/// The numeric code and its string form are stored separately. Assigning one never fills or
		/// updates the other, so callers must keep them consistent.
		/// </summary>
		public int? TaxSchemaCode { get; set; }

		public string TaxSchemaCodeStr { get; set; }

		public bool CheckNights { get; set; }

		public bool OverAllotment { get; set; }

		public bool OverBooking { get; set; }

		/// <summary>
		/// The percentage is nullable and unbounded here. Nothing ties it to OverBooking being
		/// true.
		/// </summary>
		public decimal? OverBookingPercent { get; set; }

		public string AlmeVoCreateUser { get; set; }

		public string AlmeVoCancelUser { get; set; }

		public string ChildPrice { get; set; }

		public EHotelChannelTaxesType ReservationTaxes { get; set; }

		public EUseReservationTaxInformation UseReservationFixedTaxInformation
		{
			get
			{
				return _useReservationFixedTaxInformation;
			}

			set
			{
				_useReservationFixedTaxInformation = value;
			}
		}

		public EHotelChannelTaxesType ReservationFixedTaxes { get; set; }

		/// <summary>
		/// This list and the other List&lt;string&gt; properties start null, not empty. Callers
		/// must create them before adding and check for null before enumerating.
		/// </summary>
		public List<string> ReservationSpecificFixedTaxes { get; set; }

		public EUseReservationTaxInformation UseReservationOtherServicesInformation
		{
			get
			{
				return _useReservationOtherServicesInformation;
			}

			set
			{
				_useReservationOtherServicesInformation = value;
			}
		}

		/// <summary>
		/// Unlike the tax-type properties next to it, this one is backed by the private field
		/// above. That field gives it a starting value of None.
		/// </summary>
		public EHotelChannelTaxesType ReservationOtherServices
		{
			get
			{
				return _reservationOtherServicesInformation;
			}

			set
			{
				_reservationOtherServicesInformation = value;
			}
		}

		public List<string> ReservationSpecificOtherServices { get; set; }

		public EHotelChannelTaxesType ReservationTuristicTaxes { get; set; }

		public EUseReservationTaxInformation UseReservationTuristicTaxInformation
		{
			get
			{
				return _useReservationTuristicTaxInformation;
			}

			set
			{
				_useReservationTuristicTaxInformation = value;
			}
		}

		/// <summary>
		/// Like TaxSchemaCode, the numeric code and its string twin are independent. The same holds
		/// for CancelationCode and CancelationCodeStr below.
		/// </summary>
		public long? GuaranteeCode { get; set; }

		public string GuaranteeCodeStr { get; set; }

		public long? CancelationCode { get; set; }

		public string CancelationCodeStr { get; set; }

		public string AvailabilityType { get; set; }

		/// <summary>
		/// FixReservationPriceType is nullable, so it can report that no value was set. The two
		/// off-shore variants are not nullable and default to the enum's zero value.
		/// </summary>
		public EFixPriceType? FixReservationPriceType { get; set; }

		public EFixPriceType FixPriceHotelWhenOffShore { get; set; }

		public EFixPriceType FixPriceOffShoreWhenOffShore { get; set; }

		/// <summary>
		/// Que oficina seleccionar por defecto cuando los datos no se pueden interpretar por ver ninguna como válida
		/// </summary>
		public EDefaultPriceWhenOffShore DefaultPriceWhenOffShore
		{
			get
			{
				return _defaultPriceWhenOffShore;
			}

			set
			{
				_defaultPriceWhenOffShore = value;
			}
		}

		public EConfirmationState ReservationConfirmationState { get; set; }

		public bool MultipleReservationAsGroup { get; set; }

		public bool FillReservationGuests { get; set; }

		public bool NeverConfirmReservation { get; set; }

		public bool MaxPersonsAdvise { get; set; }

		public bool MinPersonsCount { get; set; }

		/// <summary>
		/// The deposit settings are stored without cross-checks. The day count and amount accept
		/// zero or negative values, and DepositType is free text.
		/// </summary>
		public int DepositDateToPaid { get; set; }

		public decimal DepositValue { get; set; }

		public string DepositType { get; set; }

		public bool DepositPaid { get; set; }

		public bool CheckDuplicateReservations { get; set; }

		public bool AllowNHCheckDuplicateReservations { get; set; }

		public bool CheckUserInCancelation { get; set; }

		public bool CheckUserInConsult { get; set; }

		public bool CheckUserInUpdate { get; set; }

		public string UpdatePermissions { get; set; }

		public string UpdateStatePermissions { get; set; }

		public bool UpdateOnAssignedRoomPermission { get; set; }

		/// <summary>
		/// Three settings share the ERemoveAssignedRoomMode type but are stored separately. Each
		/// starts at that enum's zero value.
		/// </summary>
		public ERemoveAssignedRoomMode UnAssignRoom { get; set; }

		public ERemoveAssignedRoomMode AllowChangeOccupiedRoomTypeWithAssignedRoom { get; set; }

		public ERemoveAssignedRoomMode UnassignRoomBookingChannel { get; set; }

		public bool AllowPMSOccupiedRoomTypeModification { get; set; }

		public bool AllowPMSReservedRoomTypeModification { get; set; }

		public bool AssignRoomInCheckIn { get; set; }

		public long? GroupTypeCode { get; set; }

		public string CountryCodeType { get; set; }

		public bool CheckReservationAvailability { get; set; }

		/// <summary>
		/// Each of these actions is paired by name with a CheckReservationPrice flag below. Nothing
		/// here links an action to its flag, and both are set independently.
		/// </summary>
		public EPMSInvalidCheckPriceAction InvalidCheckPriceAction { get; set; }

		public EPMSInvalidCheckPriceAction InvalidCheckPriceActionHotelWhenOffShore { get; set; }

		public EPMSInvalidCheckPriceAction InvalidCheckPriceActionOffShoreWhenOffShore { get; set; }

		public bool CheckReservationPrice { get; set; }

		public bool CheckReservationPriceHotelWhenOffShore { get; set; }

		public bool CheckReservationPriceOffShoreWhenOffShore { get; set; }

		public string InvoiceInstruction { get; set; }

		public int? NHExternalChannel { get; set; }

		public int? NHExternalChannelIdentifier { get; set; }

		public long? SpecialsCode { get; set; }

		public string ReservationDefaultAttentionCode { get; set; }

		public string ReservationDefaultAttentionName { get; set; }

		public bool ReceiptOnAdvancedDeposit { get; set; }

		/// <summary>
		/// Like the other List&lt;string&gt; members, this one is null until a list is assigned.
		/// </summary>
		public List<string> RatePlanList { get; set; }

		public string DefaultReservationCountryCode { get; set; }

		public string DefaultMiddlemanCountryCode { get; set; }

		public string DefaultGuestCountryCode { get; set; }

		public string DefaultAgencyCountryCode { get; set; }

		public string AdditionalService { get; set; }

		public string AdditionalSection { get; set; }

		public string AdditionalRatePlan { get; set; }

		public string AdditionalAccountType { get; set; }

		public bool AdditionalDaily { get; set; }

		public List<string> ReservationIncludedSuplements { get; set; }

		/// <summary>
		/// The dictionary starts null and the property hands out this same instance, so changes
		/// made through the getter's result are kept. Being a dictionary, it holds at most one URL
		/// per EUrlType key.
		/// </summary>
		private Dictionary<EUrlType, string> _specificUrls = null;
		public Dictionary<EUrlType, string> SpecificUrls
		{
			get
			{
				return _specificUrls;
			}

			set
			{
				_specificUrls = value;
			}
		}

		/// <summary>
		/// These limits and timeouts are nullable. Null stays distinct from zero, so consumers can
		/// tell an unset value from an explicit 0. Units and ranges are not defined here.
		/// </summary>
		public int? LogExportDays { get; set; }

		public int? MaxAvailElementCount { get; set; }

		public int? AvailabilityMaxPeriodDaysCount { get; set; }

		public int? AvailabilityTimeOut { get; set; }

		public int? RestrictionsTimeOut { get; set; }

		public int? RestrictionsMaxPeriodDaysCount { get; set; }

		public int? RestrictionsMaxElementCount { get; set; }

		public int? MaxPriceElementCount { get; set; }

		public int? PriceMaxPeriodDaysCount { get; set; }

		public int? PriceTimeOut { get; set; }

		public int? ClassifiersTimeOut { get; set; }

		public int? MappingTimeOut { get; set; }

		public int? ConfirmMappingsTimeout { get; set; }

		public int? PullReservationsTimeOut { get; set; }

		public int? PullRetrieveReservationsCount { get; set; }

		public int? TimeOutConfirmationReservations { get; set; }

		public int? TimeoutGetServices { get; set; }

		public int? TimeoutAskRoomRate { get; set; }

		public int? AskExternalClassifiersTimeOut { get; set; }

		/// <summary>
		/// Both fill prices are nullable decimals with no range check. Null is kept apart from
		/// zero.
		/// </summary>
		public decimal? FillAdultPrice { get; set; }

		public decimal? FillChildPrice { get; set; }


		/// <summary>
		/// These two counts are nullable and unbounded, like the timeouts above.
		/// </summary>
		public int? ExportExternalAsyncQuantity { get; set; }
		public int? ExportCommunicationRetry { get; set; }

        #region PMSValues

		/// <summary>
		/// The PMS lists are untyped IEnumerable values that start null. Their item type is not
		/// fixed here, so consumers must cast each element. They are never filled or cleared by
		/// this class.
		/// </summary>
		public IEnumerable PMSEntityList { get; set; }

		public IEnumerable PMSAgencyList { get; set; }

		public IEnumerable PMSTaxSchemaList { get; set; }

		public IEnumerable PMSGroupTypeList { get; set; }

		public IEnumerable PMSGuaranteeList { get; set; }

		public IEnumerable PMSSpecialsList { get; set; }

		public IEnumerable PMSUsersList { get; set; }

		public IEnumerable PMSMarketOriginsList { get; set; }

		public IEnumerable PMSMarketSegmentsList { get; set; }

		public IEnumerable PMSCancelationTypeList { get; set; }

		public IEnumerable PMSSectionsList { get; set; }

		public IEnumerable PMSExternalOriginList { get; set; }

		public IEnumerable PMSServicesList { get; set; }

		public IEnumerable PMSCountriesList { get; set; }

		public IEnumerable PMSPaymentsList { get; set; }

		public IEnumerable PMSMovementCancelationList { get; set; }

		public IEnumerable PMSServiceSupplementsList { get; set; }

		public IEnumerable PMSFixedTaxesList { get; set; }

		public IEnumerable PMSOtherServicesList { get; set; }

		public IEnumerable PMSGuestDocumentTypesList { get; set; }

		public IEnumerable PMSEntityFilterCriteria1List { get; set; }

		public IEnumerable PMSEntityFilterCriteria2List { get; set; }

		public IEnumerable PMSEntityFilterCriteria3List { get; set; }

		public IEnumerable PMSEntityFilterCriteria4List { get; set; }

		public IEnumerable PMSEntityFilterCategoryList { get; set; }

		public IEnumerable PMSEntityFilterTypeList { get; set; }

		public IEnumerable PMSEntityFilterExternalOriginList { get; set; }

        #endregion
		/// <summary>
		/// The four titles are free strings, matched by name to the four filter-criteria lists
		/// above. Nothing here checks that a title and its list are set together.
		/// </summary>
		public string EntityFilterCriteria1Title { get; set; }

		public string EntityFilterCriteria2Title { get; set; }

		public string EntityFilterCriteria3Title { get; set; }

		public string EntityFilterCriteria4Title { get; set; }

		/// <summary>
		/// Both enum settings are auto-properties, so each starts at its enum's zero value.
		/// </summary>
		public ESpecificPaymentMappingType SpecificPaymentMappingType { get; set; }

		public EUsePaymentReference PaymentReference { get; set; }

		/// <summary>
		/// Like the other timeouts, these two are nullable, so null is distinct from zero.
		/// </summary>
		public int? PlanningSynchronizationTimeOut { get; set; }

		public int? TimeoutGetReservationsSummary { get; set; }

		public EGroupReferenceIntegration GroupReferenceIntegration { get; set; }

        public string CallerID { get; set; }

		/// <summary>
		/// This value is nullable and unbounded. Null is distinct from zero, and a negative number
		/// is stored as given.
		/// </summary>
		public int? DeleteReservationsFromThePastDays { get; set; }
	}
}
