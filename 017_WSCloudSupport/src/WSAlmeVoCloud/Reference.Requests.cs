namespace WSCloudSupport.WSAlmeVoCloud {
    using ExternalChannelsCommon;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public class RoomTypesBookingRequest : BaseRequest {
        
        private string roomTypeIdField;
        
        private System.Nullable<int> adultsField;
        
        private System.Nullable<int> childrenField;
        
        public string RoomTypeId {
            get {
                return this.roomTypeIdField;
            }
            set {
                this.roomTypeIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> Adults {
            get {
                return this.adultsField;
            }
            set {
                this.adultsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> Children {
            get {
                return this.childrenField;
            }
            set {
                this.childrenField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public class ExternalChannelNotificationRequest : BaseRequest {
        
        private ExternalChannelNotificationData[] notificationDataField;
        
        public ExternalChannelNotificationData[] NotificationData {
            get {
                return this.notificationDataField;
            }
            set {
                this.notificationDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public class ClientsRequest : BaseRequest {
        
        private System.Nullable<System.DateTime> lastModificationField;
        
        private int pageNumberField;
        
        private int rowPerPageField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastModification {
            get {
                return this.lastModificationField;
            }
            set {
                this.lastModificationField = value;
            }
        }
        
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        public int RowPerPage {
            get {
                return this.rowPerPageField;
            }
            set {
                this.rowPerPageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public class EntitiesRequest : BaseRequest {
        
        private System.Nullable<System.DateTime> lastModificationField;
        
        private int pageNumberField;
        
        private int rowPerPageField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastModification {
            get {
                return this.lastModificationField;
            }
            set {
                this.lastModificationField = value;
            }
        }
        
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        public int RowPerPage {
            get {
                return this.rowPerPageField;
            }
            set {
                this.rowPerPageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public class BookingChannelRequest : BaseRequest {
        
        private System.Nullable<System.Guid> bookingChannelIdField;
        
        private System.Nullable<System.Guid> hotelChannelIdField;
        
        private string bookingServiceDescriptionField;
        
        private System.Nullable<BookingServiceType> bookingServiceTypeField;
        
        private string channelUserField;
        
        private string channelPasswordField;
        
        private string channelHotelCodeField;
        
        private string channelHotelNameField;
        
        private string emailConfirmationField;
        
        private bool inactiveField;
        
        private bool subcanalField;
        
        private string entityIdField;
        
        private string agencyIdField;
        
        private string contractIdField;
        
        private string priceRateDescField;
        
        private string segmentIdField;
        
        private string originIdField;
        
        private string userCreationField;
        
        private string userCancellationField;
        
        private string departamentPaymentField;
        
        private string reservationPaymentIdField;
        
        private System.Nullable<DailyAccountType> reservationPaymentFolderField;
        
        private string departamentAdditionalField;
        
        private string serviceAdditionalField;
        
        private bool isDailyField;
        
        private bool userCreationCancellationField;
        
        private bool overallotmentField;
        
        private System.Nullable<decimal> overbookingPercentField;
        
        private bool availabilityField;
        
        private bool allowoverbookingField;
        
        private bool neverConfirmReservationField;
        
        private bool maxPersonsRoomField;
        
        private string warrantyTypeIdField;
        
        private string cancellationReasonIdField;
        
        private string paymentCancellationReasonIdField;
        
        private string taxSchemaIdField;
        
        private System.Nullable<DepositInfoType> depositTypeField;
        
        private System.Nullable<decimal> depositValueField;
        
        private bool checkPriceField;
        
        private InvoiceInstructionType invoiceInstructionField;
        
        private bool importReservationsField;
        
        private bool exportPricesField;
        
        private ExternalChannelExportMode exportModeField;
        
        private bool exportRestrictionsField;
        
        private bool exportClassifiersField;
        
        private System.Nullable<int> exportDaysCountField;
        
        private bool allowCustomReservationEntityField;
        
        private string loginField;
        
        private string reservationGroupTypeIdField;
        
        private string clientTypeIdField;
        
        private System.Nullable<DailyAccountType> accountTypeField;
        
        private bool fixPriceField;
        
        private System.Nullable<CheckPriceActionType> checkPriceActionField;
        
        private long childPriceTypeField;
        
        private short[] pensionModebyBookingField;
        
        private System.Nullable<AdditionalEntryType> mealTypeAdditionalField;
        
        private long useReservationMarketSegmentField;
        
        private long useReservationMarketOriginField;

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
        
        private System.Nullable<EActionWhenModifyWithoutInsert> actionWhenModifyWithoutInsertField;
        
        private System.Nullable<bool> creditCardMapingDefaultIfNoExistField;
        
        private System.Nullable<bool> roomRateMapingDefaultIfNoExistField;
        
        private System.Nullable<bool> roomRateMapingGeneralIfNoExistField;
        
        private System.Nullable<EConfirmationState> reservationConfirmationStateField;
        
        private System.Nullable<EAttentionMappingType> attentionMappingTypeField;
        
        private string reservationDefaultAttentionCodeField;
        
        private System.Nullable<EBookingGroupIntegrationType> groupIntegrationTypeField;
        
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
        
        private string[] serviceSupplementsField;
        
        private System.Nullable<EBookingGuestEmailIntegrationType> emailIntegrationTypeField;
        
        private System.Nullable<EActionWhenPMSDataValidationError> actionWhenPMSDataValidationErrorField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> BookingChannelId {
            get {
                return this.bookingChannelIdField;
            }
            set {
                this.bookingChannelIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> HotelChannelId {
            get {
                return this.hotelChannelIdField;
            }
            set {
                this.hotelChannelIdField = value;
            }
        }
        
        public string BookingServiceDescription {
            get {
                return this.bookingServiceDescriptionField;
            }
            set {
                this.bookingServiceDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<BookingServiceType> BookingServiceType {
            get {
                return this.bookingServiceTypeField;
            }
            set {
                this.bookingServiceTypeField = value;
            }
        }
        
        public string ChannelUser {
            get {
                return this.channelUserField;
            }
            set {
                this.channelUserField = value;
            }
        }
        
        public string ChannelPassword {
            get {
                return this.channelPasswordField;
            }
            set {
                this.channelPasswordField = value;
            }
        }
        
        public string ChannelHotelCode {
            get {
                return this.channelHotelCodeField;
            }
            set {
                this.channelHotelCodeField = value;
            }
        }
        
        public string ChannelHotelName {
            get {
                return this.channelHotelNameField;
            }
            set {
                this.channelHotelNameField = value;
            }
        }
        
        public string EmailConfirmation {
            get {
                return this.emailConfirmationField;
            }
            set {
                this.emailConfirmationField = value;
            }
        }
        
        public bool Inactive {
            get {
                return this.inactiveField;
            }
            set {
                this.inactiveField = value;
            }
        }
        
        public bool Subcanal {
            get {
                return this.subcanalField;
            }
            set {
                this.subcanalField = value;
            }
        }
        
        public string EntityId {
            get {
                return this.entityIdField;
            }
            set {
                this.entityIdField = value;
            }
        }
        
        public string AgencyId {
            get {
                return this.agencyIdField;
            }
            set {
                this.agencyIdField = value;
            }
        }
        
        public string ContractId {
            get {
                return this.contractIdField;
            }
            set {
                this.contractIdField = value;
            }
        }
        
        public string PriceRateDesc {
            get {
                return this.priceRateDescField;
            }
            set {
                this.priceRateDescField = value;
            }
        }
        
        public string SegmentId {
            get {
                return this.segmentIdField;
            }
            set {
                this.segmentIdField = value;
            }
        }
        
        public string OriginId {
            get {
                return this.originIdField;
            }
            set {
                this.originIdField = value;
            }
        }
        
        public string UserCreation {
            get {
                return this.userCreationField;
            }
            set {
                this.userCreationField = value;
            }
        }
        
        public string UserCancellation {
            get {
                return this.userCancellationField;
            }
            set {
                this.userCancellationField = value;
            }
        }
        
        public string DepartamentPayment {
            get {
                return this.departamentPaymentField;
            }
            set {
                this.departamentPaymentField = value;
            }
        }
        
        public string ReservationPaymentId {
            get {
                return this.reservationPaymentIdField;
            }
            set {
                this.reservationPaymentIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<DailyAccountType> ReservationPaymentFolder {
            get {
                return this.reservationPaymentFolderField;
            }
            set {
                this.reservationPaymentFolderField = value;
            }
        }
        
        public string DepartamentAdditional {
            get {
                return this.departamentAdditionalField;
            }
            set {
                this.departamentAdditionalField = value;
            }
        }
        
        public string ServiceAdditional {
            get {
                return this.serviceAdditionalField;
            }
            set {
                this.serviceAdditionalField = value;
            }
        }
        
        public bool IsDaily {
            get {
                return this.isDailyField;
            }
            set {
                this.isDailyField = value;
            }
        }
        
        public bool UserCreationCancellation {
            get {
                return this.userCreationCancellationField;
            }
            set {
                this.userCreationCancellationField = value;
            }
        }
        
        public bool Overallotment {
            get {
                return this.overallotmentField;
            }
            set {
                this.overallotmentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> OverbookingPercent {
            get {
                return this.overbookingPercentField;
            }
            set {
                this.overbookingPercentField = value;
            }
        }
        
        public bool Availability {
            get {
                return this.availabilityField;
            }
            set {
                this.availabilityField = value;
            }
        }
        
        public bool Allowoverbooking {
            get {
                return this.allowoverbookingField;
            }
            set {
                this.allowoverbookingField = value;
            }
        }
        
        public bool NeverConfirmReservation {
            get {
                return this.neverConfirmReservationField;
            }
            set {
                this.neverConfirmReservationField = value;
            }
        }
        
        public bool MaxPersonsRoom {
            get {
                return this.maxPersonsRoomField;
            }
            set {
                this.maxPersonsRoomField = value;
            }
        }
        
        public string WarrantyTypeId {
            get {
                return this.warrantyTypeIdField;
            }
            set {
                this.warrantyTypeIdField = value;
            }
        }
        
        public string CancellationReasonId {
            get {
                return this.cancellationReasonIdField;
            }
            set {
                this.cancellationReasonIdField = value;
            }
        }
        
        public string PaymentCancellationReasonId {
            get {
                return this.paymentCancellationReasonIdField;
            }
            set {
                this.paymentCancellationReasonIdField = value;
            }
        }
        
        public string TaxSchemaId {
            get {
                return this.taxSchemaIdField;
            }
            set {
                this.taxSchemaIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<DepositInfoType> DepositType {
            get {
                return this.depositTypeField;
            }
            set {
                this.depositTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> DepositValue {
            get {
                return this.depositValueField;
            }
            set {
                this.depositValueField = value;
            }
        }
        
        public bool CheckPrice {
            get {
                return this.checkPriceField;
            }
            set {
                this.checkPriceField = value;
            }
        }
        
        public InvoiceInstructionType InvoiceInstruction {
            get {
                return this.invoiceInstructionField;
            }
            set {
                this.invoiceInstructionField = value;
            }
        }
        
        public bool ImportReservations {
            get {
                return this.importReservationsField;
            }
            set {
                this.importReservationsField = value;
            }
        }
        
        public bool ExportPrices {
            get {
                return this.exportPricesField;
            }
            set {
                this.exportPricesField = value;
            }
        }
        
        public ExternalChannelExportMode ExportMode {
            get {
                return this.exportModeField;
            }
            set {
                this.exportModeField = value;
            }
        }
        
        public bool ExportRestrictions {
            get {
                return this.exportRestrictionsField;
            }
            set {
                this.exportRestrictionsField = value;
            }
        }
        
        public bool ExportClassifiers {
            get {
                return this.exportClassifiersField;
            }
            set {
                this.exportClassifiersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ExportDaysCount {
            get {
                return this.exportDaysCountField;
            }
            set {
                this.exportDaysCountField = value;
            }
        }
        
        public bool AllowCustomReservationEntity {
            get {
                return this.allowCustomReservationEntityField;
            }
            set {
                this.allowCustomReservationEntityField = value;
            }
        }
        
        public string Login {
            get {
                return this.loginField;
            }
            set {
                this.loginField = value;
            }
        }
        
        public string ReservationGroupTypeId {
            get {
                return this.reservationGroupTypeIdField;
            }
            set {
                this.reservationGroupTypeIdField = value;
            }
        }
        
        public string ClientTypeId {
            get {
                return this.clientTypeIdField;
            }
            set {
                this.clientTypeIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<DailyAccountType> AccountType {
            get {
                return this.accountTypeField;
            }
            set {
                this.accountTypeField = value;
            }
        }

        public bool FixPrice {
            get {
                return this.fixPriceField;
            }
            set {
                this.fixPriceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CheckPriceActionType> CheckPriceAction {
            get {
                return this.checkPriceActionField;
            }
            set {
                this.checkPriceActionField = value;
            }
        }
        
        public long ChildPriceType {
            get {
                return this.childPriceTypeField;
            }
            set {
                this.childPriceTypeField = value;
            }
        }
        
        public short[] PensionModebyBooking {
            get {
                return this.pensionModebyBookingField;
            }
            set {
                this.pensionModebyBookingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<AdditionalEntryType> MealTypeAdditional {
            get {
                return this.mealTypeAdditionalField;
            }
            set {
                this.mealTypeAdditionalField = value;
            }
        }
        
        public long UseReservationMarketSegment {
            get {
                return this.useReservationMarketSegmentField;
            }
            set {
                this.useReservationMarketSegmentField = value;
            }
        }
        
        public long UseReservationMarketOrigin {
            get {
                return this.useReservationMarketOriginField;
            }
            set {
                this.useReservationMarketOriginField = value;
            }
        }

        public string AllotmentId {
            get {
                return this.allotmentIdField;
            }
            set {
                this.allotmentIdField = value;
            }
        }

        public bool ApplyTaxGuest {
            get {
                return this.applyTaxGuestField;
            }
            set {
                this.applyTaxGuestField = value;
            }
        }

        public bool AmountAfterTax {
            get {
                return this.amountAfterTaxField;
            }
            set {
                this.amountAfterTaxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<BookingVoucherType> BookingVoucherType {
            get {
                return this.bookingVoucherTypeField;
            }
            set {
                this.bookingVoucherTypeField = value;
            }
        }
        
        public string ReservationCountry {
            get {
                return this.reservationCountryField;
            }
            set {
                this.reservationCountryField = value;
            }
        }
        
        public string GuestCountry {
            get {
                return this.guestCountryField;
            }
            set {
                this.guestCountryField = value;
            }
        }
        
        public string EntityCountry {
            get {
                return this.entityCountryField;
            }
            set {
                this.entityCountryField = value;
            }
        }
        
        public string AgencyCountry {
            get {
                return this.agencyCountryField;
            }
            set {
                this.agencyCountryField = value;
            }
        }
        
        public EBookingTravelAgencyIntegrationType TravelAgencyIntegrationMode {
            get {
                return this.travelAgencyIntegrationModeField;
            }
            set {
                this.travelAgencyIntegrationModeField = value;
            }
        }
        
        public EBookingCompanyIntegrationType EntityIntegrationMode {
            get {
                return this.entityIntegrationModeField;
            }
            set {
                this.entityIntegrationModeField = value;
            }
        }
        
        public EActionWhenPriceError ActionWhenPriceReservationError {
            get {
                return this.actionWhenPriceReservationErrorField;
            }
            set {
                this.actionWhenPriceReservationErrorField = value;
            }
        }
        
        public EActionWhenTotalPriceError ActionWhenReservationTotalPriceError {
            get {
                return this.actionWhenReservationTotalPriceErrorField;
            }
            set {
                this.actionWhenReservationTotalPriceErrorField = value;
            }
        }
        
        public EBookingChannelPaymentsIntegrationType PaymentsIntegrationType {
            get {
                return this.paymentsIntegrationTypeField;
            }
            set {
                this.paymentsIntegrationTypeField = value;
            }
        }
        
        public bool ReservationSyncPush {
            get {
                return this.reservationSyncPushField;
            }
            set {
                this.reservationSyncPushField = value;
            }
        }
        
        public bool ReservationAsyncPush {
            get {
                return this.reservationAsyncPushField;
            }
            set {
                this.reservationAsyncPushField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EActionWhenModifyWithoutInsert> ActionWhenModifyWithoutInsert {
            get {
                return this.actionWhenModifyWithoutInsertField;
            }
            set {
                this.actionWhenModifyWithoutInsertField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> CreditCardMapingDefaultIfNoExist {
            get {
                return this.creditCardMapingDefaultIfNoExistField;
            }
            set {
                this.creditCardMapingDefaultIfNoExistField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RoomRateMapingDefaultIfNoExist {
            get {
                return this.roomRateMapingDefaultIfNoExistField;
            }
            set {
                this.roomRateMapingDefaultIfNoExistField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RoomRateMapingGeneralIfNoExist {
            get {
                return this.roomRateMapingGeneralIfNoExistField;
            }
            set {
                this.roomRateMapingGeneralIfNoExistField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EConfirmationState> ReservationConfirmationState {
            get {
                return this.reservationConfirmationStateField;
            }
            set {
                this.reservationConfirmationStateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EAttentionMappingType> AttentionMappingType {
            get {
                return this.attentionMappingTypeField;
            }
            set {
                this.attentionMappingTypeField = value;
            }
        }
        
        public string ReservationDefaultAttentionCode {
            get {
                return this.reservationDefaultAttentionCodeField;
            }
            set {
                this.reservationDefaultAttentionCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EBookingGroupIntegrationType> GroupIntegrationType {
            get {
                return this.groupIntegrationTypeField;
            }
            set {
                this.groupIntegrationTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AllowChangeOccupiedRoomTypeWithAssignedRoom {
            get {
                return this.allowChangeOccupiedRoomTypeWithAssignedRoomField;
            }
            set {
                this.allowChangeOccupiedRoomTypeWithAssignedRoomField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AllowPMSOccupiedRoomTypeModification {
            get {
                return this.allowPMSOccupiedRoomTypeModificationField;
            }
            set {
                this.allowPMSOccupiedRoomTypeModificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> UnassignRoomBookingChannel {
            get {
                return this.unassignRoomBookingChannelField;
            }
            set {
                this.unassignRoomBookingChannelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AllowPMSReservedRoomTypeModification {
            get {
                return this.allowPMSReservedRoomTypeModificationField;
            }
            set {
                this.allowPMSReservedRoomTypeModificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AssignRoomInCheckIn {
            get {
                return this.assignRoomInCheckInField;
            }
            set {
                this.assignRoomInCheckInField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ActivationDate {
            get {
                return this.activationDateField;
            }
            set {
                this.activationDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ESynchronizationType> SyncType {
            get {
                return this.syncTypeField;
            }
            set {
                this.syncTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EExpediaExportLOSType> ExpediaExportLOSType {
            get {
                return this.expediaExportLOSTypeField;
            }
            set {
                this.expediaExportLOSTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EExpediaExportPriceType> ExportPriceType {
            get {
                return this.exportPriceTypeField;
            }
            set {
                this.exportPriceTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EFastbookingExportType> FastbookingExportType {
            get {
                return this.fastbookingExportTypeField;
            }
            set {
                this.fastbookingExportTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EUseAdditionals> UseAdditionals {
            get {
                return this.useAdditionalsField;
            }
            set {
                this.useAdditionalsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EOriginMappingType> OriginMappingType {
            get {
                return this.originMappingTypeField;
            }
            set {
                this.originMappingTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ESegmentMappingType> SegmentMappingType {
            get {
                return this.segmentMappingTypeField;
            }
            set {
                this.segmentMappingTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EActionWhenNoPricesInformed> ActionWhenNoPricesInformed {
            get {
                return this.actionWhenNoPricesInformedField;
            }
            set {
                this.actionWhenNoPricesInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EActionWhenInvalidTaxInformed> ActionWhenInvalidTaxInformed {
            get {
                return this.actionWhenInvalidTaxInformedField;
            }
            set {
                this.actionWhenInvalidTaxInformedField = value;
            }
        }
        
        public string[] ServiceSupplements {
            get {
                return this.serviceSupplementsField;
            }
            set {
                this.serviceSupplementsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EBookingGuestEmailIntegrationType> EmailIntegrationType {
            get {
                return this.emailIntegrationTypeField;
            }
            set {
                this.emailIntegrationTypeField = value;
            }
        }
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BookingAvailabilityRequest))]
    public class BaseBookingRequest : BaseRequest {
        
        private string channelField;
        
        private string subChannelField;
        
        public string Channel {
            get {
                return this.channelField;
            }
            set {
                this.channelField = value;
            }
        }
        
        public string SubChannel {
            get {
                return this.subChannelField;
            }
            set {
                this.subChannelField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public class BookingAvailabilityRequest : BaseBookingRequest {
        
        private System.DateTime arrivalDateField;
        
        private System.DateTime departureDateField;
        
        private string roomTypeField;
        
        private short adultsField;
        
        private short childrenField;
        
        public System.DateTime ArrivalDate {
            get {
                return this.arrivalDateField;
            }
            set {
                this.arrivalDateField = value;
            }
        }
        
        public System.DateTime DepartureDate {
            get {
                return this.departureDateField;
            }
            set {
                this.departureDateField = value;
            }
        }
        
        public string RoomType {
            get {
                return this.roomTypeField;
            }
            set {
                this.roomTypeField = value;
            }
        }
        
        public short Adults {
            get {
                return this.adultsField;
            }
            set {
                this.adultsField = value;
            }
        }
        
        public short Children {
            get {
                return this.childrenField;
            }
            set {
                this.childrenField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public class NomenclatureRequest : BaseRequest {
        
        private NomenclatureID[] nomenclaturesField;
        
        private NomenclatureFilter[] nomenclatureFiltersField;
        
        public NomenclatureID[] Nomenclatures {
            get {
                return this.nomenclaturesField;
            }
            set {
                this.nomenclaturesField = value;
            }
        }
        
        public NomenclatureFilter[] NomenclatureFilters {
            get {
                return this.nomenclatureFiltersField;
            }
            set {
                this.nomenclatureFiltersField = value;
            }
        }
    }
}
