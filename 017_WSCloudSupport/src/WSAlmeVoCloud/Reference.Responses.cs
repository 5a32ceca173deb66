#pragma warning disable 1591

namespace WSCloudSupport.WSAlmeVoCloud {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using ExternalChannelsCommon;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class ClientsResponse : BaseResponse {
        
        private ClientRecordResponse[] clientsField;
        
        private System.DateTime accessTimeField;
        
        /// <remarks/>
        public ClientRecordResponse[] Clients {
            get {
                return this.clientsField;
            }
            set {
                this.clientsField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime AccessTime {
            get {
                return this.accessTimeField;
            }
            set {
                this.accessTimeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class EntitiesResponse : BaseResponse {
        
        private EntityRecordResponse[] entitiesField;
        
        private System.DateTime accessTimeField;
        
        /// <remarks/>
        public EntityRecordResponse[] Entities {
            get {
                return this.entitiesField;
            }
            set {
                this.entitiesField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime AccessTime {
            get {
                return this.accessTimeField;
            }
            set {
                this.accessTimeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class HotelDataResponse : BaseResponse {
        
        private string nameField;
        
        private string abbreviationField;
        
        private string addressField;
        
        private string contactPersonField;
        
        private string phoneField;
        
        private string faxField;
        
        private string emailField;
        
        private string urlField;
        
        private string documentLanguageField;
        
        private EHotelTypeResponse typeField;
        
        private System.Nullable<System.Guid> hotelDistributorIdField;
        
        private System.Nullable<System.Guid> companyIdField;
        
        private string companyNameField;
        
        private string distribuidorNameField;
        
        private string countryIso2Field;
        
        private string countryIso3Field;
        
        private string currencyField;
        
        private string urlBookingChannelField;

        private string cityField;

        private string postalCodeField;

        private string addressCountryIso2Field;

        private string addressCountryIso3Field;

        private System.Nullable<decimal> longitudeField;

        private System.Nullable<decimal> latitudeField;

        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string Abbreviation {
            get {
                return this.abbreviationField;
            }
            set {
                this.abbreviationField = value;
            }
        }

        /// <remarks/>
        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }

        /// <remarks/>
        public string ContactPerson {
            get {
                return this.contactPersonField;
            }
            set {
                this.contactPersonField = value;
            }
        }

        /// <remarks/>
        public string Phone {
            get {
                return this.phoneField;
            }
            set {
                this.phoneField = value;
            }
        }

        /// <remarks/>
        public string Fax {
            get {
                return this.faxField;
            }
            set {
                this.faxField = value;
            }
        }

        /// <remarks/>
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }

        /// <remarks/>
        public string Url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
            }
        }

        /// <remarks/>
        public string DocumentLanguage {
            get {
                return this.documentLanguageField;
            }
            set {
                this.documentLanguageField = value;
            }
        }

        /// <remarks/>
        public EHotelTypeResponse Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> HotelDistributorId {
            get {
                return this.hotelDistributorIdField;
            }
            set {
                this.hotelDistributorIdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> CompanyId {
            get {
                return this.companyIdField;
            }
            set {
                this.companyIdField = value;
            }
        }

        /// <remarks/>
        public string CompanyName {
            get {
                return this.companyNameField;
            }
            set {
                this.companyNameField = value;
            }
        }

        /// <remarks/>
        public string DistribuidorName {
            get {
                return this.distribuidorNameField;
            }
            set {
                this.distribuidorNameField = value;
            }
        }

        /// <remarks/>
        public string CountryIso2 {
            get {
                return this.countryIso2Field;
            }
            set {
                this.countryIso2Field = value;
            }
        }

        /// <remarks/>
        public string CountryIso3 {
            get {
                return this.countryIso3Field;
            }
            set {
                this.countryIso3Field = value;
            }
        }

        /// <remarks/>
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }

        /// <remarks/>
        public string UrlBookingChannel {
            get {
                return this.urlBookingChannelField;
            }
            set {
                this.urlBookingChannelField = value;
            }
        }

        public string City {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }

        public string PostalCode {
            get {
                return this.postalCodeField;
            }
            set {
                this.postalCodeField = value;
            }
        }

        public string AddressCountryIso2 {
            get {
                return this.addressCountryIso2Field;
            }
            set {
                this.addressCountryIso2Field = value;
            }
        }

        public string AddressCountryIso3 {
            get {
                return this.addressCountryIso3Field;
            }
            set {
                this.addressCountryIso3Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> Longitude {
            get {
                return this.longitudeField;
            }
            set {
                this.longitudeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> Latitude {
            get {
                return this.latitudeField;
            }
            set {
                this.latitudeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class BookingChannelResponse : BaseResponse {
        
        private string bookingServiceDescriptionField;
        
        private System.Nullable<BookingServiceType> bookingServiceTypeField;
        
        private bool subcanalField;
        
        private bool isDailyField;
        
        private bool overallotmentField;
        
        private System.Nullable<decimal> overbookingPercentField;
        
        private bool allowoverbookingField;
        
        private bool maxPersonsRoomField;
        
        private string clientTypeIdField;
        
        private System.Nullable<DailyAccountType> accountTypeField;
        
        private bool checkPriceField;
        
        private System.Nullable<decimal> depositValueField;
        
        private System.Nullable<DepositInfoType> depositTypeField;
        
        private System.Nullable<System.Guid> bookingIdField;
        
        private System.Nullable<System.Guid> hotelChannelIdField;
        
        private string channelUserField;
        
        private string channelPasswordField;
        
        private string channelHotelCodeField;
        
        private string channelHotelNameField;
        
        private string emailConfirmationField;
        
        private bool inactiveField;
        
        private string priceRateField;
        
        private string segmentField;
        
        private string originField;
        
        private string userCreationField;
        
        private string userCancellationField;
        
        private string departamentPaymentField;
        
        private string paymentTypeField;
        
        private bool checkUserInCancelationField;
        
        private bool allowOverBookingField;
        
        private System.Nullable<decimal> overBookingPercentField;
        
        private bool checkReservationAvailabilityField;
        
        private bool neverConfirmReservationField;
        
        private bool maxPersonsAdviseField;
        
        private string warrantyField;
        
        private string cancellationReasonField;

        private string paymentCancellationReasonField;

        private System.Nullable<InvoiceInstructionType> invoiceInstructionField;

        private bool allowCustomReservationEntityField;

        private string taxSchemaField;

        private string clientTypeField;

        private bool fixPriceField;

        private System.Nullable<CheckPriceActionType> checkPriceActionField;

        private string serviceAdditionalField;

        private string departamentAdditionalField;

        private bool isDailyAdditionalField;

        private short[] ratePlansField;

        private bool availabilityField;

        private bool importReservationsField;

        private bool exportPricesField;

        private System.Nullable<ExternalChannelExportMode> exportModeField;

        private bool exportRestrictionsField;

        private bool exportClassifiersField;

        private System.Nullable<int> exportDaysCountField;

        private string entityIdField;

        private string agencyIdField;

        private string contractField;

        private System.Nullable<AdditionalEntryType> mealTypeAdditionalField;

        private long useReservationMarketSegmentField;

        private long useReservationMarketOriginField;

        private long childPriceTypeField;

        private string allotmentIdField;

        private bool applyTaxGuestField;

        private bool amountAfterTaxField;

        private System.Nullable<BookingVoucherType> bookingVoucherTypeField;

        private string reservationCountryField;

        private string guestCountryField;

        private string entityCountryField;

        private string agencyCountryField;

        private EBookingTravelAgencyIntegrationType travelAgencyIntegrationModeField;

        private EBookingCompanyIntegrationType entityIntegrationModeField;

        private EActionWhenPriceError actionWhenPriceReservationErrorField;

        private EActionWhenTotalPriceError actionWhenReservationTotalPriceErrorField;

        private EBookingChannelPaymentsIntegrationType paymentsIntegrationTypeField;

        private bool reservationSyncPushField;

        private bool reservationAsyncPushField;

        private EActionWhenModifyWithoutInsert actionWhenModifyWithoutInsertField;

        private bool creditCardMapingDefaultIfNoExistField;

        private bool roomRateMapingDefaultIfNoExistField;

        private bool roomRateMapingGeneralIfNoExistField;

        private EConfirmationState reservationConfirmationStateField;

        private EAttentionMappingType attentionMappingTypeField;

        private System.Nullable<System.Guid> reservationDefaultAttentionCodeField;

        private EBookingGroupIntegrationType groupIntegrationTypeField;

        private System.Nullable<bool> allowChangeOccupiedRoomTypeWithAssignedRoomField;

        private System.Nullable<bool> allowPMSOccupiedRoomTypeModificationField;

        private System.Nullable<bool> unassignRoomBookingChannelField;

        private System.Nullable<bool> allowPMSReservedRoomTypeModificationField;

        private System.Nullable<bool> assignRoomInCheckInField;

        private System.Nullable<System.DateTime> activationDateField;

        private System.Nullable<ESynchronizationType> syncTypeField;

        private System.Nullable<EExpediaExportLOSType> expediaExportLOSTypeField;

        private System.Nullable<EExpediaExportPriceType> exportPriceTypeField;

        private System.Nullable<EFastbookingExportType> fastbookingExportTypeField;

        private System.Nullable<EUseAdditionals> useAdditionalsField;

        private System.Nullable<EOriginMappingType> originMappingTypeField;

        private System.Nullable<ESegmentMappingType> segmentMappingTypeField;

        private System.Nullable<EActionWhenNoPricesInformed> actionWhenNoPricesInformedField;

        private System.Nullable<EActionWhenInvalidTaxInformed> actionWhenInvalidTaxInformedField;

        private System.Nullable<EBookingGuestEmailIntegrationType> emailIntegrationTypeField;

        private System.Nullable<EActionWhenPMSDataValidationError> actionWhenPMSDataValidationErrorField;

        /// <remarks/>
        public string BookingServiceDescription {
            get {
                return this.bookingServiceDescriptionField;
            }
            set {
                this.bookingServiceDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<BookingServiceType> BookingServiceType {
            get {
                return this.bookingServiceTypeField;
            }
            set {
                this.bookingServiceTypeField = value;
            }
        }
        
        /// <remarks/>
        public bool Subcanal {
            get {
                return this.subcanalField;
            }
            set {
                this.subcanalField = value;
            }
        }
        
        /// <remarks/>
        public bool IsDaily {
            get {
                return this.isDailyField;
            }
            set {
                this.isDailyField = value;
            }
        }
        
        /// <remarks/>
        public bool Overallotment {
            get {
                return this.overallotmentField;
            }
            set {
                this.overallotmentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> OverbookingPercent {
            get {
                return this.overbookingPercentField;
            }
            set {
                this.overbookingPercentField = value;
            }
        }
        
        /// <remarks/>
        public bool Allowoverbooking {
            get {
                return this.allowoverbookingField;
            }
            set {
                this.allowoverbookingField = value;
            }
        }
        
        /// <remarks/>
        public bool MaxPersonsRoom {
            get {
                return this.maxPersonsRoomField;
            }
            set {
                this.maxPersonsRoomField = value;
            }
        }
        
        /// <remarks/>
        public string ClientTypeId {
            get {
                return this.clientTypeIdField;
            }
            set {
                this.clientTypeIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<DailyAccountType> AccountType {
            get {
                return this.accountTypeField;
            }
            set {
                this.accountTypeField = value;
            }
        }
        
        /// <remarks/>
        public bool CheckPrice {
            get {
                return this.checkPriceField;
            }
            set {
                this.checkPriceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> DepositValue {
            get {
                return this.depositValueField;
            }
            set {
                this.depositValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<DepositInfoType> DepositType {
            get {
                return this.depositTypeField;
            }
            set {
                this.depositTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> BookingId {
            get {
                return this.bookingIdField;
            }
            set {
                this.bookingIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> HotelChannelId {
            get {
                return this.hotelChannelIdField;
            }
            set {
                this.hotelChannelIdField = value;
            }
        }
        
        /// <remarks/>
        public string ChannelUser {
            get {
                return this.channelUserField;
            }
            set {
                this.channelUserField = value;
            }
        }
        
        /// <remarks/>
        public string ChannelPassword {
            get {
                return this.channelPasswordField;
            }
            set {
                this.channelPasswordField = value;
            }
        }
        
        /// <remarks/>
        public string ChannelHotelCode {
            get {
                return this.channelHotelCodeField;
            }
            set {
                this.channelHotelCodeField = value;
            }
        }
        
        /// <remarks/>
        public string ChannelHotelName {
            get {
                return this.channelHotelNameField;
            }
            set {
                this.channelHotelNameField = value;
            }
        }

        /// <remarks/>
        public string EmailConfirmation {
            get {
                return this.emailConfirmationField;
            }
            set {
                this.emailConfirmationField = value;
            }
        }

        /// <remarks/>
        public bool Inactive {
            get {
                return this.inactiveField;
            }
            set {
                this.inactiveField = value;
            }
        }
        
        /// <remarks/>
        public string PriceRate {
            get {
                return this.priceRateField;
            }
            set {
                this.priceRateField = value;
            }
        }
        
        /// <remarks/>
        public string Segment {
            get {
                return this.segmentField;
            }
            set {
                this.segmentField = value;
            }
        }
        
        /// <remarks/>
        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }
        
        /// <remarks/>
        public string UserCreation {
            get {
                return this.userCreationField;
            }
            set {
                this.userCreationField = value;
            }
        }
        
        /// <remarks/>
        public string UserCancellation {
            get {
                return this.userCancellationField;
            }
            set {
                this.userCancellationField = value;
            }
        }
        
        /// <remarks/>
        public string DepartamentPayment {
            get {
                return this.departamentPaymentField;
            }
            set {
                this.departamentPaymentField = value;
            }
        }
        
        /// <remarks/>
        public string PaymentType {
            get {
                return this.paymentTypeField;
            }
            set {
                this.paymentTypeField = value;
            }
        }
        
        /// <remarks/>
        public bool CheckUserInCancelation {
            get {
                return this.checkUserInCancelationField;
            }
            set {
                this.checkUserInCancelationField = value;
            }
        }
        
        /// <remarks/>
        public bool AllowOverBooking {
            get {
                return this.allowOverBookingField;
            }
            set {
                this.allowOverBookingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> OverBookingPercent {
            get {
                return this.overBookingPercentField;
            }
            set {
                this.overBookingPercentField = value;
            }
        }
        
        /// <remarks/>
        public bool CheckReservationAvailability {
            get {
                return this.checkReservationAvailabilityField;
            }
            set {
                this.checkReservationAvailabilityField = value;
            }
        }
        
        /// <remarks/>
        public bool NeverConfirmReservation {
            get {
                return this.neverConfirmReservationField;
            }
            set {
                this.neverConfirmReservationField = value;
            }
        }
        
        /// <remarks/>
        public bool MaxPersonsAdvise {
            get {
                return this.maxPersonsAdviseField;
            }
            set {
                this.maxPersonsAdviseField = value;
            }
        }
        
        /// <remarks/>
        public string Warranty {
            get {
                return this.warrantyField;
            }
            set {
                this.warrantyField = value;
            }
        }
        
        /// <remarks/>
        public string CancellationReason {
            get {
                return this.cancellationReasonField;
            }
            set {
                this.cancellationReasonField = value;
            }
        }

        /// <remarks/>
        public string PaymentCancellationReason {
            get {
                return this.paymentCancellationReasonField;
            }
            set {
                this.paymentCancellationReasonField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<InvoiceInstructionType> InvoiceInstruction {
            get {
                return this.invoiceInstructionField;
            }
            set {
                this.invoiceInstructionField = value;
            }
        }

        /// <remarks/>
        public bool AllowCustomReservationEntity {
            get {
                return this.allowCustomReservationEntityField;
            }
            set {
                this.allowCustomReservationEntityField = value;
            }
        }

        /// <remarks/>
        public string TaxSchema {
            get {
                return this.taxSchemaField;
            }
            set {
                this.taxSchemaField = value;
            }
        }

        /// <remarks/>
        public string ClientType {
            get {
                return this.clientTypeField;
            }
            set {
                this.clientTypeField = value;
            }
        }

        /// <remarks/>
        public bool FixPrice {
            get {
                return this.fixPriceField;
            }
            set {
                this.fixPriceField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CheckPriceActionType> CheckPriceAction {
            get {
                return this.checkPriceActionField;
            }
            set {
                this.checkPriceActionField = value;
            }
        }

        /// <remarks/>
        public string ServiceAdditional {
            get {
                return this.serviceAdditionalField;
            }
            set {
                this.serviceAdditionalField = value;
            }
        }

        /// <remarks/>
        public string DepartamentAdditional {
            get {
                return this.departamentAdditionalField;
            }
            set {
                this.departamentAdditionalField = value;
            }
        }

        /// <remarks/>
        public bool IsDailyAdditional {
            get {
                return this.isDailyAdditionalField;
            }
            set {
                this.isDailyAdditionalField = value;
            }
        }

        /// <remarks/>
        public short[] RatePlans {
            get {
                return this.ratePlansField;
            }
            set {
                this.ratePlansField = value;
            }
        }

        /// <remarks/>
        public bool Availability {
            get {
                return this.availabilityField;
            }
            set {
                this.availabilityField = value;
            }
        }

        /// <remarks/>
        public bool ImportReservations {
            get {
                return this.importReservationsField;
            }
            set {
                this.importReservationsField = value;
            }
        }

        /// <remarks/>
        public bool ExportPrices {
            get {
                return this.exportPricesField;
            }
            set {
                this.exportPricesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ExternalChannelExportMode> ExportMode {
            get {
                return this.exportModeField;
            }
            set {
                this.exportModeField = value;
            }
        }

        /// <remarks/>
        public bool ExportRestrictions {
            get {
                return this.exportRestrictionsField;
            }
            set {
                this.exportRestrictionsField = value;
            }
        }

        /// <remarks/>
        public bool ExportClassifiers {
            get {
                return this.exportClassifiersField;
            }
            set {
                this.exportClassifiersField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ExportDaysCount {
            get {
                return this.exportDaysCountField;
            }
            set {
                this.exportDaysCountField = value;
            }
        }

        /// <remarks/>
        public string EntityId {
            get {
                return this.entityIdField;
            }
            set {
                this.entityIdField = value;
            }
        }

        /// <remarks/>
        public string AgencyId {
            get {
                return this.agencyIdField;
            }
            set {
                this.agencyIdField = value;
            }
        }

        /// <remarks/>
        public string Contract {
            get {
                return this.contractField;
            }
            set {
                this.contractField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<AdditionalEntryType> MealTypeAdditional {
            get {
                return this.mealTypeAdditionalField;
            }
            set {
                this.mealTypeAdditionalField = value;
            }
        }

        /// <remarks/>
        public long UseReservationMarketSegment {
            get {
                return this.useReservationMarketSegmentField;
            }
            set {
                this.useReservationMarketSegmentField = value;
            }
        }

        /// <remarks/>
        public long UseReservationMarketOrigin {
            get {
                return this.useReservationMarketOriginField;
            }
            set {
                this.useReservationMarketOriginField = value;
            }
        }

        /// <remarks/>
        public long ChildPriceType {
            get {
                return this.childPriceTypeField;
            }
            set {
                this.childPriceTypeField = value;
            }
        }

        /// <remarks/>
        public string AllotmentId {
            get {
                return this.allotmentIdField;
            }
            set {
                this.allotmentIdField = value;
            }
        }

        /// <remarks/>
        public bool ApplyTaxGuest {
            get {
                return this.applyTaxGuestField;
            }
            set {
                this.applyTaxGuestField = value;
            }
        }

        /// <remarks/>
        public bool AmountAfterTax {
            get {
                return this.amountAfterTaxField;
            }
            set {
                this.amountAfterTaxField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<BookingVoucherType> BookingVoucherType {
            get {
                return this.bookingVoucherTypeField;
            }
            set {
                this.bookingVoucherTypeField = value;
            }
        }

        /// <remarks/>
        public string ReservationCountry {
            get {
                return this.reservationCountryField;
            }
            set {
                this.reservationCountryField = value;
            }
        }
        
        /// <remarks/>
        public string GuestCountry {
            get {
                return this.guestCountryField;
            }
            set {
                this.guestCountryField = value;
            }
        }
        
        /// <remarks/>
        public string EntityCountry {
            get {
                return this.entityCountryField;
            }
            set {
                this.entityCountryField = value;
            }
        }
        
        /// <remarks/>
        public string AgencyCountry {
            get {
                return this.agencyCountryField;
            }
            set {
                this.agencyCountryField = value;
            }
        }
        
        /// <remarks/>
        public EBookingTravelAgencyIntegrationType TravelAgencyIntegrationMode {
            get {
                return this.travelAgencyIntegrationModeField;
            }
            set {
                this.travelAgencyIntegrationModeField = value;
            }
        }
        
        /// <remarks/>
        public EBookingCompanyIntegrationType EntityIntegrationMode {
            get {
                return this.entityIntegrationModeField;
            }
            set {
                this.entityIntegrationModeField = value;
            }
        }
        
        /// <remarks/>
        public EActionWhenPriceError ActionWhenPriceReservationError {
            get {
                return this.actionWhenPriceReservationErrorField;
            }
            set {
                this.actionWhenPriceReservationErrorField = value;
            }
        }
        
        /// <remarks/>
        public EActionWhenTotalPriceError ActionWhenReservationTotalPriceError {
            get {
                return this.actionWhenReservationTotalPriceErrorField;
            }
            set {
                this.actionWhenReservationTotalPriceErrorField = value;
            }
        }
        
        /// <remarks/>
        public EBookingChannelPaymentsIntegrationType PaymentsIntegrationType {
            get {
                return this.paymentsIntegrationTypeField;
            }
            set {
                this.paymentsIntegrationTypeField = value;
            }
        }

        /// <remarks/>
        public bool ReservationSyncPush {
            get {
                return this.reservationSyncPushField;
            }
            set {
                this.reservationSyncPushField = value;
            }
        }

        /// <remarks/>
        public bool ReservationAsyncPush {
            get {
                return this.reservationAsyncPushField;
            }
            set {
                this.reservationAsyncPushField = value;
            }
        }

        /// <remarks/>
        public EActionWhenModifyWithoutInsert ActionWhenModifyWithoutInsert {
            get {
                return this.actionWhenModifyWithoutInsertField;
            }
            set {
                this.actionWhenModifyWithoutInsertField = value;
            }
        }

        /// <remarks/>
        public bool CreditCardMapingDefaultIfNoExist {
            get {
                return this.creditCardMapingDefaultIfNoExistField;
            }
            set {
                this.creditCardMapingDefaultIfNoExistField = value;
            }
        }

        /// <remarks/>
        public bool RoomRateMapingDefaultIfNoExist {
            get {
                return this.roomRateMapingDefaultIfNoExistField;
            }
            set {
                this.roomRateMapingDefaultIfNoExistField = value;
            }
        }

        /// <remarks/>
        public bool RoomRateMapingGeneralIfNoExist {
            get {
                return this.roomRateMapingGeneralIfNoExistField;
            }
            set {
                this.roomRateMapingGeneralIfNoExistField = value;
            }
        }

        /// <remarks/>
        public EConfirmationState ReservationConfirmationState {
            get {
                return this.reservationConfirmationStateField;
            }
            set {
                this.reservationConfirmationStateField = value;
            }
        }

        /// <remarks/>
        public EAttentionMappingType AttentionMappingType {
            get {
                return this.attentionMappingTypeField;
            }
            set {
                this.attentionMappingTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> ReservationDefaultAttentionCode {
            get {
                return this.reservationDefaultAttentionCodeField;
            }
            set {
                this.reservationDefaultAttentionCodeField = value;
            }
        }

        /// <remarks/>
        public EBookingGroupIntegrationType GroupIntegrationType {
            get {
                return this.groupIntegrationTypeField;
            }
            set {
                this.groupIntegrationTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AllowChangeOccupiedRoomTypeWithAssignedRoom {
            get {
                return this.allowChangeOccupiedRoomTypeWithAssignedRoomField;
            }
            set {
                this.allowChangeOccupiedRoomTypeWithAssignedRoomField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AllowPMSOccupiedRoomTypeModification {
            get {
                return this.allowPMSOccupiedRoomTypeModificationField;
            }
            set {
                this.allowPMSOccupiedRoomTypeModificationField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> UnassignRoomBookingChannel {
            get {
                return this.unassignRoomBookingChannelField;
            }
            set {
                this.unassignRoomBookingChannelField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AllowPMSReservedRoomTypeModification {
            get {
                return this.allowPMSReservedRoomTypeModificationField;
            }
            set {
                this.allowPMSReservedRoomTypeModificationField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AssignRoomInCheckIn {
            get {
                return this.assignRoomInCheckInField;
            }
            set {
                this.assignRoomInCheckInField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ActivationDate {
            get {
                return this.activationDateField;
            }
            set {
                this.activationDateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ESynchronizationType> SyncType {
            get {
                return this.syncTypeField;
            }
            set {
                this.syncTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EExpediaExportLOSType> ExpediaExportLOSType {
            get {
                return this.expediaExportLOSTypeField;
            }
            set {
                this.expediaExportLOSTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EExpediaExportPriceType> ExportPriceType {
            get {
                return this.exportPriceTypeField;
            }
            set {
                this.exportPriceTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EFastbookingExportType> FastbookingExportType {
            get {
                return this.fastbookingExportTypeField;
            }
            set {
                this.fastbookingExportTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EUseAdditionals> UseAdditionals {
            get {
                return this.useAdditionalsField;
            }
            set {
                this.useAdditionalsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EOriginMappingType> OriginMappingType {
            get {
                return this.originMappingTypeField;
            }
            set {
                this.originMappingTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ESegmentMappingType> SegmentMappingType {
            get {
                return this.segmentMappingTypeField;
            }
            set {
                this.segmentMappingTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EActionWhenNoPricesInformed> ActionWhenNoPricesInformed {
            get {
                return this.actionWhenNoPricesInformedField;
            }
            set {
                this.actionWhenNoPricesInformedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EActionWhenInvalidTaxInformed> ActionWhenInvalidTaxInformed {
            get {
                return this.actionWhenInvalidTaxInformedField;
            }
            set {
                this.actionWhenInvalidTaxInformedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EBookingGuestEmailIntegrationType> EmailIntegrationType {
            get {
                return this.emailIntegrationTypeField;
            }
            set {
                this.emailIntegrationTypeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EActionWhenPMSDataValidationError> ActionWhenPMSDataValidationError {
            get {
                return this.actionWhenPMSDataValidationErrorField;
            }
            set {
                this.actionWhenPMSDataValidationErrorField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class BookingChannelManagementResponse : BaseResponse {
        
        private System.Guid bookingIdField;
        
        private System.Guid hotelChannelIdField;
        
        /// <remarks/>
        public System.Guid BookingId {
            get {
                return this.bookingIdField;
            }
            set {
                this.bookingIdField = value;
            }
        }
        
        /// <remarks/>
        public System.Guid HotelChannelId {
            get {
                return this.hotelChannelIdField;
            }
            set {
                this.hotelChannelIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class BookingAvailabilityResponse : BaseResponse {
        
        private bool isAvailableField;
        
        private string roomTypeDescriptionField;
        
        private AvailabilityByDateResponse[] availabilityByDateField;
        
        private RoomTypeAvailabilityResponse[] otherRoomTypesAvailabilityField;
        
        /// <remarks/>
        public bool IsAvailable {
            get {
                return this.isAvailableField;
            }
            set {
                this.isAvailableField = value;
            }
        }
        
        /// <remarks/>
        public string RoomTypeDescription {
            get {
                return this.roomTypeDescriptionField;
            }
            set {
                this.roomTypeDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public AvailabilityByDateResponse[] AvailabilityByDate {
            get {
                return this.availabilityByDateField;
            }
            set {
                this.availabilityByDateField = value;
            }
        }
        
        /// <remarks/>
        public RoomTypeAvailabilityResponse[] OtherRoomTypesAvailability {
            get {
                return this.otherRoomTypesAvailabilityField;
            }
            set {
                this.otherRoomTypesAvailabilityField = value;
            }
        }
    }
}

#pragma warning restore 1591
