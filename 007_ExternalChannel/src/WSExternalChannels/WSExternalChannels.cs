namespace ExternalChannel.WSExternalChannels {
    using ExternalChannelsCommon;
    using ExternalChannel.Data;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class HotelBookingItem : HotelBookingDetails {
        
        private BookingDetails[] bookingDetailsListField;
        
        /// <remarks/>
        public BookingDetails[] BookingDetailsList {
            get {
                return this.bookingDetailsListField;
            }
            set {
                this.bookingDetailsListField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class BookingCollectionRequest {
        
        private HotelBookingItem[] hotelBookingCollectionField;
        
        /// <remarks/>
        public HotelBookingItem[] HotelBookingCollection {
            get {
                return this.hotelBookingCollectionField;
            }
            set {
                this.hotelBookingCollectionField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqPMSData {
        
        private string entityCodeField;
        
        private string agencyCodeField;
        
        private string roomTypeCodeField;
        
        private string operatorCodeField;
        
        private string priceRateCodeField;
        
        private string packageCodeField;
        
        private string allotmentCodeField;
        
        private string virtualAvailabilityProjectionCodeField;
        
        private string ratePlanCodeField;

        private string sectionCodeField;

        private string serviceCodeField;

        /// <remarks/>
        public string EntityCode {
            get {
                return this.entityCodeField;
            }
            set {
                this.entityCodeField = value;
            }
        }
        
        /// <remarks/>
        public string AgencyCode {
            get {
                return this.agencyCodeField;
            }
            set {
                this.agencyCodeField = value;
            }
        }
        
        /// <remarks/>
        public string RoomTypeCode {
            get {
                return this.roomTypeCodeField;
            }
            set {
                this.roomTypeCodeField = value;
            }
        }
        
        /// <remarks/>
        public string OperatorCode {
            get {
                return this.operatorCodeField;
            }
            set {
                this.operatorCodeField = value;
            }
        }
        
        /// <remarks/>
        public string PriceRateCode {
            get {
                return this.priceRateCodeField;
            }
            set {
                this.priceRateCodeField = value;
            }
        }
        
        /// <remarks/>
        public string PackageCode {
            get {
                return this.packageCodeField;
            }
            set {
                this.packageCodeField = value;
            }
        }
        
        /// <remarks/>
        public string AllotmentCode {
            get {
                return this.allotmentCodeField;
            }
            set {
                this.allotmentCodeField = value;
            }
        }
        
        /// <remarks/>
        public string VirtualAvailabilityProjectionCode {
            get {
                return this.virtualAvailabilityProjectionCodeField;
            }
            set {
                this.virtualAvailabilityProjectionCodeField = value;
            }
        }
        
        /// <remarks/>
        public string RatePlanCode {
            get {
                return this.ratePlanCodeField;
            }
            set {
                this.ratePlanCodeField = value;
            }
        }

        /// <remarks/>
        public string SectionCode {
            get {
                return this.sectionCodeField;
            }
            set {
                this.sectionCodeField = value;
            }
        }

        /// <remarks/>
        public string ServiceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqPMSDataRequest {
        
        private EExportElementType pMSDataTypeField;
        
        private EExportRequestStatus pMSExportRequestStatusField;
        
        private RqPMSData[] pMSDataListField;
        
        /// <remarks/>
        public EExportElementType PMSDataType {
            get {
                return this.pMSDataTypeField;
            }
            set {
                this.pMSDataTypeField = value;
            }
        }
        
        /// <remarks/>
        public EExportRequestStatus PMSExportRequestStatus {
            get {
                return this.pMSExportRequestStatusField;
            }
            set {
                this.pMSExportRequestStatusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("PMSData")]
        public RqPMSData[] PMSDataList {
            get {
                return this.pMSDataListField;
            }
            set {
                this.pMSDataListField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqPMSChannelRequest {
        
        private System.Nullable<System.Guid> bookingChannelIdField;
        
        private System.Nullable<System.Guid> hotelChannelIdField;
        
        private string hotelChannelIdentifierField;
        
        private RqPMSDataRequest[] pMSDataRequestsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> BookingChannelId {
            get {
                return this.bookingChannelIdField;
            }
            set {
                this.bookingChannelIdField = value;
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
        public string HotelChannelIdentifier {
            get {
                return this.hotelChannelIdentifierField;
            }
            set {
                this.hotelChannelIdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("PMSDataRequest")]
        public RqPMSDataRequest[] PMSDataRequests {
            get {
                return this.pMSDataRequestsField;
            }
            set {
                this.pMSDataRequestsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqPMSReviewElement {
        
        private string reservationCodeField;
        
        private string reservationIdentifierField;
        
        private EReviewExpressAction actionField;

        private EReviewExpressReservationType reservationTypeField;

        private string guestEmailField;

        private System.DateTime stardDateField;

        private System.DateTime endDateField;

        private string countryField;

        private string languageField;

        /// <remarks/>
        public string ReservationCode {
            get {
                return this.reservationCodeField;
            }
            set {
                this.reservationCodeField = value;
            }
        }
        
        /// <remarks/>
        public string ReservationIdentifier {
            get {
                return this.reservationIdentifierField;
            }
            set {
                this.reservationIdentifierField = value;
            }
        }
        
        /// <remarks/>
        public EReviewExpressAction Action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
            }
        }

        /// <remarks/>
        public EReviewExpressReservationType ReservationType {
            get {
                return this.reservationTypeField;
            }
            set {
                this.reservationTypeField = value;
            }
        }

        /// <remarks/>
        public string GuestEmail {
            get {
                return this.guestEmailField;
            }
            set {
                this.guestEmailField = value;
            }
        }

        /// <remarks/>
        public System.DateTime StardDate {
            get {
                return this.stardDateField;
            }
            set {
                this.stardDateField = value;
            }
        }

        /// <remarks/>
        public System.DateTime EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }

        /// <remarks/>
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }

        /// <remarks/>
        public string Language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqPMSChannelReview {
        
        private System.Nullable<System.Guid> bookingChannelIdField;
        
        private System.Nullable<System.Guid> hotelChannelIdField;
        
        private string hotelChannelIdentifierField;
        
        private RqPMSReviewElement[] reviewElementsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> BookingChannelId {
            get {
                return this.bookingChannelIdField;
            }
            set {
                this.bookingChannelIdField = value;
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
        public string HotelChannelIdentifier {
            get {
                return this.hotelChannelIdentifierField;
            }
            set {
                this.hotelChannelIdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ReviewElement")]
        public RqPMSReviewElement[] ReviewElements {
            get {
                return this.reviewElementsField;
            }
            set {
                this.reviewElementsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class ChannelData {
        
        private System.Nullable<System.Guid> bookingChannelIdField;
        
        private System.Nullable<System.Guid> hotelChannelIdField;
        
        private string bookingChannelDescriptionField;
        
        private EChannelType channelTypeField;
        
        private bool activeField;
        
        private string channelUserField;
        
        private string channelPasswordField;
        
        private string channelHotelCodeField;
        
        private string channelHotelNameField;
        
        private string channelHotelChainNameField;
        
        private string channelHotelChainCodeField;
        
        private string emailConfirmationField;
        
        private string communicationLanguageField;
        
        private string dateFormatField;
        
        private System.Nullable<System.DateTime> activationDateField;
        
        private string urlBookingEngineField;
        
        private System.Nullable<System.Guid> bookingChannelParentIdField;
        
        private int exportDaysCountField;
        
        private bool importReservationsField;
        
        private bool reservationSyncPushField;
        
        private bool reservationAsyncPushField;
        
        private EExportAvailabilityType exportAvailabilityField;
        
        private bool exportPricesField;
        
        private bool exportRestrictionsField;
        
        private bool exportClassifiersField;
        
        private bool notifyReviewExpressField;
        
        private EReviewExpressType reviewExpressTypeField;
        
        private System.Nullable<ESynchronizationType> syncTypeField;
        
        private System.Nullable<EExpediaExportLOSType> exportLOSTypeField;
        
        private System.Nullable<EExpediaExportPriceType> exportPriceTypeField;

        private System.Nullable<EFastbookingExportType> fastbookingExportTypeField;
        private string countryField;
        
        private string entityField;
        
        private string entityDescriptionField;
        
        private string priceRateDefaultField;
        
        private string priceRateDefaultDescriptionField;
        
        private string allotmentDefaultField;
        
        private string allotmentDefaultDescriptionField;

        private string agencyDefaultField;

        private string agencyDefaultDescriptionField;

        private System.Nullable<bool> reservationDefaultAttentionSpecified1Field;
        
        private string reservationDefaultAttentionCodeField;
        
        private string reservationDefaultAttentionNameField;
        
        private System.Nullable<EBookingTravelAgencyIntegrationType> travelAgencyIntegrationTypeField;
        
        private System.Nullable<EBookingCompanyIntegrationType> companyIntegrationTypeField;
        
        private System.Nullable<EBookingGroupIntegrationType> groupIntegrationTypeField;
        
        private EBookingVoucherType bookingVoucherTypeField;
        
        private System.Nullable<EActionWhenModifyWithoutInsert> actionWhenModifyWithoutInsertField;
        
        private System.Nullable<bool> creditCardMapingDefaultIfNoExistField;
        
        private System.Nullable<bool> roomRateMapingDefaultIfNoExistField;
        
        private System.Nullable<bool> roomRateMapingGeneralIfNoExistField;
        
        private System.Nullable<EConfirmationState> reservationConfirmationStateField;
        
        private System.Nullable<EAttentionMappingType> attentionMappingTypeField;
        
        private System.Nullable<EUseAdditionals> useAdditionalsField;
        
        private System.Nullable<EBookingGuestEmailIntegrationType> emailIntegrationTypeField;
        
        private System.Nullable<EActionWhenPMSDataValidationError> actionWhenPMSDataValidationErrorField;
        
        private System.Nullable<EUseReservationOrigin> useReservationMarketSegmentField;
        
        private System.Nullable<EUseReservationOrigin> useReservationMarketOriginField;
        
        private System.Nullable<bool> marketSegmentSpecified1Field;
        
        private string marketSegmentCodeField;
        
        private string marketSegmentNameField;
        
        private System.Nullable<bool> marketOriginSpecified1Field;
        
        private string marketOriginCodeField;
        
        private string marketOriginNameField;
        
        private System.Nullable<ESegmentMappingType> segmentMappingTypeField;
        
        private System.Nullable<EOriginMappingType> originMappingTypeField;
        
        private bool reservationTaxesField;
        
        private bool reservationFixedTaxesField;
        
        private System.Nullable<EActionWhenPriceError> actionWhenPriceReservationErrorField;
        
        private System.Nullable<EActionWhenTotalPriceError> actionWhenReservationTotalPriceErrorField;
        
        private System.Nullable<EActionWhenInvalidTaxInformed> actionWhenInvalidTaxInformedField;
        
        private System.Nullable<EActionWhenNoPricesInformed> actionWhenNoPricesInformedField;
        
        private string[] reservationSupplementsField;
        
        private System.Nullable<EBookingChannelPaymentsIntegrationType> paymentsIntegrationTypeField;
        
        private string defaultPMSPaymentSectionCodeField;
        
        private string defaultPMSPaymentSectionDescriptionField;
        
        private string defaultPMSPaymentCodeField;
        
        private string defaultPMSPaymentDescriptionField;
        
        private string defaultPMSPaymentAnnulCodeField;
        
        private string defaultPMSPaymentAnnulNameField;
        
        private System.Nullable<EAccountType1> defaultPMSPaymentAccountTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> BookingChannelId {
            get {
                return this.bookingChannelIdField;
            }
            set {
                this.bookingChannelIdField = value;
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
        public string BookingChannelDescription {
            get {
                return this.bookingChannelDescriptionField;
            }
            set {
                this.bookingChannelDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public EChannelType ChannelType {
            get {
                return this.channelTypeField;
            }
            set {
                this.channelTypeField = value;
            }
        }
        
        /// <remarks/>
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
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
        public string ChannelHotelChainName {
            get {
                return this.channelHotelChainNameField;
            }
            set {
                this.channelHotelChainNameField = value;
            }
        }
        
        /// <remarks/>
        public string ChannelHotelChainCode {
            get {
                return this.channelHotelChainCodeField;
            }
            set {
                this.channelHotelChainCodeField = value;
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
        public string CommunicationLanguage {
            get {
                return this.communicationLanguageField;
            }
            set {
                this.communicationLanguageField = value;
            }
        }
        
        /// <remarks/>
        public string DateFormat {
            get {
                return this.dateFormatField;
            }
            set {
                this.dateFormatField = value;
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
        public string UrlBookingEngine {
            get {
                return this.urlBookingEngineField;
            }
            set {
                this.urlBookingEngineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> BookingChannelParentId {
            get {
                return this.bookingChannelParentIdField;
            }
            set {
                this.bookingChannelParentIdField = value;
            }
        }
        
        /// <remarks/>
        public int ExportDaysCount {
            get {
                return this.exportDaysCountField;
            }
            set {
                this.exportDaysCountField = value;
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
        public EExportAvailabilityType ExportAvailability {
            get {
                return this.exportAvailabilityField;
            }
            set {
                this.exportAvailabilityField = value;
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
        public bool NotifyReviewExpress {
            get {
                return this.notifyReviewExpressField;
            }
            set {
                this.notifyReviewExpressField = value;
            }
        }
        
        /// <remarks/>
        public EReviewExpressType ReviewExpressType {
            get {
                return this.reviewExpressTypeField;
            }
            set {
                this.reviewExpressTypeField = value;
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
        public System.Nullable<EExpediaExportLOSType> ExportLOSType {
            get {
                return this.exportLOSTypeField;
            }
            set {
                this.exportLOSTypeField = value;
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
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        /// <remarks/>
        public string Entity {
            get {
                return this.entityField;
            }
            set {
                this.entityField = value;
            }
        }
        
        /// <remarks/>
        public string EntityDescription {
            get {
                return this.entityDescriptionField;
            }
            set {
                this.entityDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string PriceRateDefault {
            get {
                return this.priceRateDefaultField;
            }
            set {
                this.priceRateDefaultField = value;
            }
        }
        
        /// <remarks/>
        public string PriceRateDefaultDescription {
            get {
                return this.priceRateDefaultDescriptionField;
            }
            set {
                this.priceRateDefaultDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string AllotmentDefault {
            get {
                return this.allotmentDefaultField;
            }
            set {
                this.allotmentDefaultField = value;
            }
        }
        
        /// <remarks/>
        public string AllotmentDefaultDescription {
            get {
                return this.allotmentDefaultDescriptionField;
            }
            set {
                this.allotmentDefaultDescriptionField = value;
            }
        }

        /// <remarks/>
        public string AgencyDefault {
            get {
                return this.agencyDefaultField;
            }
            set {
                this.agencyDefaultField = value;
            }
        }

        /// <remarks/>
        public string AgencyDefaultDescription {
            get {
                return this.agencyDefaultDescriptionField;
            }
            set {
                this.agencyDefaultDescriptionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReservationDefaultAttentionSpecified", IsNullable=true)]
        public System.Nullable<bool> ReservationDefaultAttentionSpecified1 {
            get {
                return this.reservationDefaultAttentionSpecified1Field;
            }
            set {
                this.reservationDefaultAttentionSpecified1Field = value;
            }
        }
        
        /// <remarks/>
        public string ReservationDefaultAttentionCode {
            get {
                return this.reservationDefaultAttentionCodeField;
            }
            set {
                this.reservationDefaultAttentionCodeField = value;
            }
        }
        
        /// <remarks/>
        public string ReservationDefaultAttentionName {
            get {
                return this.reservationDefaultAttentionNameField;
            }
            set {
                this.reservationDefaultAttentionNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EBookingTravelAgencyIntegrationType> TravelAgencyIntegrationType {
            get {
                return this.travelAgencyIntegrationTypeField;
            }
            set {
                this.travelAgencyIntegrationTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EBookingCompanyIntegrationType> CompanyIntegrationType {
            get {
                return this.companyIntegrationTypeField;
            }
            set {
                this.companyIntegrationTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EBookingGroupIntegrationType> GroupIntegrationType {
            get {
                return this.groupIntegrationTypeField;
            }
            set {
                this.groupIntegrationTypeField = value;
            }
        }
        
        /// <remarks/>
        public EBookingVoucherType BookingVoucherType {
            get {
                return this.bookingVoucherTypeField;
            }
            set {
                this.bookingVoucherTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EActionWhenModifyWithoutInsert> ActionWhenModifyWithoutInsert {
            get {
                return this.actionWhenModifyWithoutInsertField;
            }
            set {
                this.actionWhenModifyWithoutInsertField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> CreditCardMapingDefaultIfNoExist {
            get {
                return this.creditCardMapingDefaultIfNoExistField;
            }
            set {
                this.creditCardMapingDefaultIfNoExistField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RoomRateMapingDefaultIfNoExist {
            get {
                return this.roomRateMapingDefaultIfNoExistField;
            }
            set {
                this.roomRateMapingDefaultIfNoExistField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RoomRateMapingGeneralIfNoExist {
            get {
                return this.roomRateMapingGeneralIfNoExistField;
            }
            set {
                this.roomRateMapingGeneralIfNoExistField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EConfirmationState> ReservationConfirmationState {
            get {
                return this.reservationConfirmationStateField;
            }
            set {
                this.reservationConfirmationStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EAttentionMappingType> AttentionMappingType {
            get {
                return this.attentionMappingTypeField;
            }
            set {
                this.attentionMappingTypeField = value;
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EUseReservationOrigin> UseReservationMarketSegment {
            get {
                return this.useReservationMarketSegmentField;
            }
            set {
                this.useReservationMarketSegmentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EUseReservationOrigin> UseReservationMarketOrigin {
            get {
                return this.useReservationMarketOriginField;
            }
            set {
                this.useReservationMarketOriginField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MarketSegmentSpecified", IsNullable=true)]
        public System.Nullable<bool> MarketSegmentSpecified1 {
            get {
                return this.marketSegmentSpecified1Field;
            }
            set {
                this.marketSegmentSpecified1Field = value;
            }
        }
        
        /// <remarks/>
        public string MarketSegmentCode {
            get {
                return this.marketSegmentCodeField;
            }
            set {
                this.marketSegmentCodeField = value;
            }
        }
        
        /// <remarks/>
        public string MarketSegmentName {
            get {
                return this.marketSegmentNameField;
            }
            set {
                this.marketSegmentNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MarketOriginSpecified", IsNullable=true)]
        public System.Nullable<bool> MarketOriginSpecified1 {
            get {
                return this.marketOriginSpecified1Field;
            }
            set {
                this.marketOriginSpecified1Field = value;
            }
        }
        
        /// <remarks/>
        public string MarketOriginCode {
            get {
                return this.marketOriginCodeField;
            }
            set {
                this.marketOriginCodeField = value;
            }
        }
        
        /// <remarks/>
        public string MarketOriginName {
            get {
                return this.marketOriginNameField;
            }
            set {
                this.marketOriginNameField = value;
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
        public System.Nullable<EOriginMappingType> OriginMappingType {
            get {
                return this.originMappingTypeField;
            }
            set {
                this.originMappingTypeField = value;
            }
        }
        
        /// <remarks/>
        public bool ReservationTaxes {
            get {
                return this.reservationTaxesField;
            }
            set {
                this.reservationTaxesField = value;
            }
        }
        
        /// <remarks/>
        public bool ReservationFixedTaxes {
            get {
                return this.reservationFixedTaxesField;
            }
            set {
                this.reservationFixedTaxesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EActionWhenPriceError> ActionWhenPriceReservationError {
            get {
                return this.actionWhenPriceReservationErrorField;
            }
            set {
                this.actionWhenPriceReservationErrorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EActionWhenTotalPriceError> ActionWhenReservationTotalPriceError {
            get {
                return this.actionWhenReservationTotalPriceErrorField;
            }
            set {
                this.actionWhenReservationTotalPriceErrorField = value;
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
        public System.Nullable<EActionWhenNoPricesInformed> ActionWhenNoPricesInformed {
            get {
                return this.actionWhenNoPricesInformedField;
            }
            set {
                this.actionWhenNoPricesInformedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ReservationSupplement")]
        public string[] ReservationSupplements {
            get {
                return this.reservationSupplementsField;
            }
            set {
                this.reservationSupplementsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EBookingChannelPaymentsIntegrationType> PaymentsIntegrationType {
            get {
                return this.paymentsIntegrationTypeField;
            }
            set {
                this.paymentsIntegrationTypeField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultPMSPaymentSectionCode {
            get {
                return this.defaultPMSPaymentSectionCodeField;
            }
            set {
                this.defaultPMSPaymentSectionCodeField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultPMSPaymentSectionDescription {
            get {
                return this.defaultPMSPaymentSectionDescriptionField;
            }
            set {
                this.defaultPMSPaymentSectionDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultPMSPaymentCode {
            get {
                return this.defaultPMSPaymentCodeField;
            }
            set {
                this.defaultPMSPaymentCodeField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultPMSPaymentDescription {
            get {
                return this.defaultPMSPaymentDescriptionField;
            }
            set {
                this.defaultPMSPaymentDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultPMSPaymentAnnulCode {
            get {
                return this.defaultPMSPaymentAnnulCodeField;
            }
            set {
                this.defaultPMSPaymentAnnulCodeField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultPMSPaymentAnnulName {
            get {
                return this.defaultPMSPaymentAnnulNameField;
            }
            set {
                this.defaultPMSPaymentAnnulNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EAccountType1> DefaultPMSPaymentAccountType {
            get {
                return this.defaultPMSPaymentAccountTypeField;
            }
            set {
                this.defaultPMSPaymentAccountTypeField = value;
            }
        }
    }
}
