namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    using ExternalChannelsCommon;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqUpdateChannelData))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqUpdateChannelDataBase : WSRequestForHotel {
        
        private EChannelType channelTypeField;
        
        private string hotelChannelIdField;
        
        private bool activeField;
        
        private int exportDaysCountField;
        
        private ETwoWayVersion twoWayVersionField;
        
        private bool importReservationsField;
        
        private EExportAvailabilityType exportAvailabilityField;
        
        private bool exportRestrictionsField;
        
        private bool exportPricesField;
        
        private bool useOffshorePricesWhenApplyField;
        
        private bool exportClassifiersField;
        
        private bool changeAvailabilityExportPriceField;
        
        private bool changeAvailabilityExportRestrictionsField;
        
        private bool changePricesExportAvailabiltyField;
        
        private bool changePricesExportRestrictionsField;
        
        private bool changeRestrictionsExportPricesField;
        
        private bool changeRestrictionsExportAvailabilityField;
        
        private string priceRateCodeField;
        
        private string packageCodeField;
        
        private string allotmentCodeField;
        
        private string entityCodeField;
        
        private bool includeDayUseOnAvailabilityField;
        
        public EChannelType ChannelType {
            get {
                return this.channelTypeField;
            }
            set {
                this.channelTypeField = value;
            }
        }
        
        public string HotelChannelId {
            get {
                return this.hotelChannelIdField;
            }
            set {
                this.hotelChannelIdField = value;
            }
        }
        
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        public int ExportDaysCount {
            get {
                return this.exportDaysCountField;
            }
            set {
                this.exportDaysCountField = value;
            }
        }
        
        public ETwoWayVersion TwoWayVersion {
            get {
                return this.twoWayVersionField;
            }
            set {
                this.twoWayVersionField = value;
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
        
        public EExportAvailabilityType ExportAvailability {
            get {
                return this.exportAvailabilityField;
            }
            set {
                this.exportAvailabilityField = value;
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
        
        public bool ExportPrices {
            get {
                return this.exportPricesField;
            }
            set {
                this.exportPricesField = value;
            }
        }
        
        public bool UseOffshorePricesWhenApply {
            get {
                return this.useOffshorePricesWhenApplyField;
            }
            set {
                this.useOffshorePricesWhenApplyField = value;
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
        
        public bool ChangeAvailabilityExportPrice {
            get {
                return this.changeAvailabilityExportPriceField;
            }
            set {
                this.changeAvailabilityExportPriceField = value;
            }
        }
        
        public bool ChangeAvailabilityExportRestrictions {
            get {
                return this.changeAvailabilityExportRestrictionsField;
            }
            set {
                this.changeAvailabilityExportRestrictionsField = value;
            }
        }
        
        public bool ChangePricesExportAvailabilty {
            get {
                return this.changePricesExportAvailabiltyField;
            }
            set {
                this.changePricesExportAvailabiltyField = value;
            }
        }
        
        public bool ChangePricesExportRestrictions {
            get {
                return this.changePricesExportRestrictionsField;
            }
            set {
                this.changePricesExportRestrictionsField = value;
            }
        }
        
        public bool ChangeRestrictionsExportPrices {
            get {
                return this.changeRestrictionsExportPricesField;
            }
            set {
                this.changeRestrictionsExportPricesField = value;
            }
        }
        
        public bool ChangeRestrictionsExportAvailability {
            get {
                return this.changeRestrictionsExportAvailabilityField;
            }
            set {
                this.changeRestrictionsExportAvailabilityField = value;
            }
        }
        
        public string PriceRateCode {
            get {
                return this.priceRateCodeField;
            }
            set {
                this.priceRateCodeField = value;
            }
        }
        
        public string PackageCode {
            get {
                return this.packageCodeField;
            }
            set {
                this.packageCodeField = value;
            }
        }
        
        public string AllotmentCode {
            get {
                return this.allotmentCodeField;
            }
            set {
                this.allotmentCodeField = value;
            }
        }
        
        public string EntityCode {
            get {
                return this.entityCodeField;
            }
            set {
                this.entityCodeField = value;
            }
        }
        
        public bool IncludeDayUseOnAvailability {
            get {
                return this.includeDayUseOnAvailabilityField;
            }
            set {
                this.includeDayUseOnAvailabilityField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindEntities))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqFindEntitiesBase : WSRequestForHotel {
        
        private RqOperatorInformation operatorsInformationField;
        
        private RqEntityCodeInformation codeInformationField;
        
        private RqCategoryInformation categoryInformationField;
        
        private RqTypeInformation typeInformationField;
        
        private RqChannelLinkInformation channelLinkInformationField;
        
        private System.Nullable<bool> activeField;
        
        private System.Nullable<bool> entityField;
        
        private System.Nullable<bool> addressField;
        
        private RqCriteriaInformation criteriaInformationField;
        
        private RqUseTypeInformation useTypeInformationField;
        
        private RqEntityDatesInformation dateInformationField;
        
        public RqOperatorInformation OperatorsInformation {
            get {
                return this.operatorsInformationField;
            }
            set {
                this.operatorsInformationField = value;
            }
        }
        
        public RqEntityCodeInformation CodeInformation {
            get {
                return this.codeInformationField;
            }
            set {
                this.codeInformationField = value;
            }
        }
        
        public RqCategoryInformation CategoryInformation {
            get {
                return this.categoryInformationField;
            }
            set {
                this.categoryInformationField = value;
            }
        }
        
        public RqTypeInformation TypeInformation {
            get {
                return this.typeInformationField;
            }
            set {
                this.typeInformationField = value;
            }
        }

        public RqChannelLinkInformation ChannelLinkInformation
        {
            get
            {
                return this.channelLinkInformationField;
            }
            set
            {
                this.channelLinkInformationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Entity {
            get {
                return this.entityField;
            }
            set {
                this.entityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        public RqCriteriaInformation CriteriaInformation {
            get {
                return this.criteriaInformationField;
            }
            set {
                this.criteriaInformationField = value;
            }
        }
        
        public RqUseTypeInformation UseTypeInformation {
            get {
                return this.useTypeInformationField;
            }
            set {
                this.useTypeInformationField = value;
            }
        }
        
        public RqEntityDatesInformation DateInformation {
            get {
                return this.dateInformationField;
            }
            set {
                this.dateInformationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqHotelsCompleteData : WSRequestForHotel {
        
        private string usernameField;
        
        private string passwordField;
        
        private string entityCodeField;
        
        private string uHEntityCodeField;
        
        private string uHPackageCodeField;
        
        private string uHPriceRateCodeField;
        
        private string creditCardValidationField;
        
        private string blockCodeField;
        
        private EWSDataType[] requestDataField;
        
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        public string EntityCode {
            get {
                return this.entityCodeField;
            }
            set {
                this.entityCodeField = value;
            }
        }
        
        public string UHEntityCode {
            get {
                return this.uHEntityCodeField;
            }
            set {
                this.uHEntityCodeField = value;
            }
        }
        
        public string UHPackageCode {
            get {
                return this.uHPackageCodeField;
            }
            set {
                this.uHPackageCodeField = value;
            }
        }
        
        public string UHPriceRateCode {
            get {
                return this.uHPriceRateCodeField;
            }
            set {
                this.uHPriceRateCodeField = value;
            }
        }
        
        public string CreditCardValidation {
            get {
                return this.creditCardValidationField;
            }
            set {
                this.creditCardValidationField = value;
            }
        }
        
        public string BlockCode {
            get {
                return this.blockCodeField;
            }
            set {
                this.blockCodeField = value;
            }
        }
        
        public EWSDataType[] RequestData {
            get {
                return this.requestDataField;
            }
            set {
                this.requestDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindMovements))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqFindMovementsBase : WSRequestForHotel {
        
        private RqMovementCreditCardInformation creditCardInformationField;
        
        private RqMovementReservationInformation reservationInformationField;
        
        private RqNoResidenceAccountInformation noResidenceAccountInformationField;
        
        private RqMovementStateInformation stateInformationField;
        
        private RqMovementDatesInformation dateInformationField;
        
        private RqMovementInformation movementInformationField;
        
        private RqInvoiceInformationInformation invoiceInformationField;
        
        public RqMovementCreditCardInformation CreditCardInformation {
            get {
                return this.creditCardInformationField;
            }
            set {
                this.creditCardInformationField = value;
            }
        }
        
        public RqMovementReservationInformation ReservationInformation {
            get {
                return this.reservationInformationField;
            }
            set {
                this.reservationInformationField = value;
            }
        }
        
        public RqNoResidenceAccountInformation NoResidenceAccountInformation {
            get {
                return this.noResidenceAccountInformationField;
            }
            set {
                this.noResidenceAccountInformationField = value;
            }
        }
        
        public RqMovementStateInformation StateInformation {
            get {
                return this.stateInformationField;
            }
            set {
                this.stateInformationField = value;
            }
        }
        
        public RqMovementDatesInformation DateInformation {
            get {
                return this.dateInformationField;
            }
            set {
                this.dateInformationField = value;
            }
        }
        
        public RqMovementInformation MovementInformation {
            get {
                return this.movementInformationField;
            }
            set {
                this.movementInformationField = value;
            }
        }
        
        public RqInvoiceInformationInformation InvoiceInformation {
            get {
                return this.invoiceInformationField;
            }
            set {
                this.invoiceInformationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindReservationAdvanced))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqFindReservationAdvancedBase : WSRequestForHotel {
        
        private ReservationsReturnInformation returnInformationField;
        
        private ReservationFilterCriteria[] filterCriteriasField;
        
        public ReservationsReturnInformation ReturnInformation {
            get {
                return this.returnInformationField;
            }
            set {
                this.returnInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("FilterCriteria")]
        public ReservationFilterCriteria[] FilterCriterias {
            get {
                return this.filterCriteriasField;
            }
            set {
                this.filterCriteriasField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindReservation))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqFindReservationBase : WSRequestForHotel {
        
        private RqVoucherInformation voucherInformationField;
        
        private RqCodeInformation codeInformationField;
        
        private RqRoomInformation roomInformationField;
        
        private RqStateInformation stateInformationField;
        
        private RqConfirmInformation confirmInformationField;
        
        private RqGroupFindInformation groupInformationField;
        
        private RqDatesInformation dateInformationField;
        
        private RqGuestInformation guestInformationField;
        
        private RqShowComments showCommentsField;
        
        private RqInsertView insertViewInformationField;
        
        public RqVoucherInformation VoucherInformation {
            get {
                return this.voucherInformationField;
            }
            set {
                this.voucherInformationField = value;
            }
        }
        
        public RqCodeInformation CodeInformation {
            get {
                return this.codeInformationField;
            }
            set {
                this.codeInformationField = value;
            }
        }
        
        public RqRoomInformation RoomInformation {
            get {
                return this.roomInformationField;
            }
            set {
                this.roomInformationField = value;
            }
        }
        
        public RqStateInformation StateInformation {
            get {
                return this.stateInformationField;
            }
            set {
                this.stateInformationField = value;
            }
        }
        
        public RqConfirmInformation ConfirmInformation {
            get {
                return this.confirmInformationField;
            }
            set {
                this.confirmInformationField = value;
            }
        }
        
        public RqGroupFindInformation GroupInformation {
            get {
                return this.groupInformationField;
            }
            set {
                this.groupInformationField = value;
            }
        }
        
        public RqDatesInformation DateInformation {
            get {
                return this.dateInformationField;
            }
            set {
                this.dateInformationField = value;
            }
        }
        
        public RqGuestInformation GuestInformation {
            get {
                return this.guestInformationField;
            }
            set {
                this.guestInformationField = value;
            }
        }
        
        public RqShowComments ShowComments {
            get {
                return this.showCommentsField;
            }
            set {
                this.showCommentsField = value;
            }
        }
        
        public RqInsertView InsertViewInformation {
            get {
                return this.insertViewInformationField;
            }
            set {
                this.insertViewInformationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindRooms))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqFindRoomsBase : WSRequestForHotel {
        
        private System.Nullable<bool> activeField;
        
        private CompareStrInformation roomCodeField;
        
        private RqLocalizationInformation localizationInformationField;
        
        private RqAvailabilityInformation availabilityInformationField;
        
        private System.Nullable<int> allowedPersonsQuantityField;
        
        private string[] roomTypeInformationField;
        
        private string[] characteristicsField;
        
        private RqRoomStatusInformation roomStatusInformationField;
        
        private RqNearInformation nearInformationField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        public CompareStrInformation RoomCode {
            get {
                return this.roomCodeField;
            }
            set {
                this.roomCodeField = value;
            }
        }
        
        public RqLocalizationInformation LocalizationInformation {
            get {
                return this.localizationInformationField;
            }
            set {
                this.localizationInformationField = value;
            }
        }
        
        public RqAvailabilityInformation AvailabilityInformation {
            get {
                return this.availabilityInformationField;
            }
            set {
                this.availabilityInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> AllowedPersonsQuantity {
            get {
                return this.allowedPersonsQuantityField;
            }
            set {
                this.allowedPersonsQuantityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("RoomType")]
        public string[] RoomTypeInformation {
            get {
                return this.roomTypeInformationField;
            }
            set {
                this.roomTypeInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Characteristic")]
        public string[] Characteristics {
            get {
                return this.characteristicsField;
            }
            set {
                this.characteristicsField = value;
            }
        }
        
        public RqRoomStatusInformation RoomStatusInformation {
            get {
                return this.roomStatusInformationField;
            }
            set {
                this.roomStatusInformationField = value;
            }
        }
        
        public RqNearInformation NearInformation {
            get {
                return this.nearInformationField;
            }
            set {
                this.nearInformationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindClients))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqFindClientsBase : WSRequestForHotel {
        
        private System.Nullable<bool> activeField;
        
        private FindClientsCodeInformation codeInformationField;
        
        private FindLoyaltyInformation loyaltyInformationField;
        
        private FindDocumentInformation documentInformationField;
        
        private FindClientPersonalInformation personalInformationField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        public FindClientsCodeInformation CodeInformation {
            get {
                return this.codeInformationField;
            }
            set {
                this.codeInformationField = value;
            }
        }
        
        public FindLoyaltyInformation LoyaltyInformation {
            get {
                return this.loyaltyInformationField;
            }
            set {
                this.loyaltyInformationField = value;
            }
        }
        
        public FindDocumentInformation DocumentInformation {
            get {
                return this.documentInformationField;
            }
            set {
                this.documentInformationField = value;
            }
        }
        
        public FindClientPersonalInformation PersonalInformation {
            get {
                return this.personalInformationField;
            }
            set {
                this.personalInformationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqRoomsAvailabilityServer))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqRoomsAvailability : WSRequestForHotel {
        
        private System.DateTime checkInField;
        
        private System.DateTime checkOutField;
        
        private string entityCodeField;
        
        private string packageCodeField;
        
        private string packageTypeCodeField;
        
        private string priceRateCodeField;
        
        private string operatorCodeField;
        
        private string roomTypeField;
        
        private string ratePlanField;
        
        private string propertyManagementTypeCodeField;
        
        private bool justAvailableField;
        
        private string currencyField;
        
        private System.Nullable<int> taxSchemaField;
        
        private RqRoom[] roomsField;
        
        public System.DateTime CheckIn {
            get {
                return this.checkInField;
            }
            set {
                this.checkInField = value;
            }
        }
        
        public System.DateTime CheckOut {
            get {
                return this.checkOutField;
            }
            set {
                this.checkOutField = value;
            }
        }
        
        public string EntityCode {
            get {
                return this.entityCodeField;
            }
            set {
                this.entityCodeField = value;
            }
        }
        
        public string PackageCode {
            get {
                return this.packageCodeField;
            }
            set {
                this.packageCodeField = value;
            }
        }
        
        public string PackageTypeCode {
            get {
                return this.packageTypeCodeField;
            }
            set {
                this.packageTypeCodeField = value;
            }
        }
        
        public string PriceRateCode {
            get {
                return this.priceRateCodeField;
            }
            set {
                this.priceRateCodeField = value;
            }
        }
        
        public string OperatorCode {
            get {
                return this.operatorCodeField;
            }
            set {
                this.operatorCodeField = value;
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
        
        public string RatePlan {
            get {
                return this.ratePlanField;
            }
            set {
                this.ratePlanField = value;
            }
        }
        
        public string PropertyManagementTypeCode {
            get {
                return this.propertyManagementTypeCodeField;
            }
            set {
                this.propertyManagementTypeCodeField = value;
            }
        }
        
        public bool JustAvailable {
            get {
                return this.justAvailableField;
            }
            set {
                this.justAvailableField = value;
            }
        }
        
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> TaxSchema {
            get {
                return this.taxSchemaField;
            }
            set {
                this.taxSchemaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Room")]
        public RqRoom[] Rooms {
            get {
                return this.roomsField;
            }
            set {
                this.roomsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseAdditionalServiceOp {
        
        private System.Nullable<EManageOperationType> operationField;
        
        private ResponseAdditionalService additionalServiceInformationField;
        
        private string orderField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EManageOperationType> Operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
            }
        }
        
        public ResponseAdditionalService AdditionalServiceInformation {
            get {
                return this.additionalServiceInformationField;
            }
            set {
                this.additionalServiceInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Order {
            get {
                return this.orderField;
            }
            set {
                this.orderField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseUpsell {
        
        private System.Nullable<EManageOperationType> operationField;
        
        private ServiceUpsell upsellInformationField;
        
        private string orderField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EManageOperationType> Operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
            }
        }
        
        public ServiceUpsell UpsellInformation {
            get {
                return this.upsellInformationField;
            }
            set {
                this.upsellInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Order {
            get {
                return this.orderField;
            }
            set {
                this.orderField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseUpgrade {
        
        private System.Nullable<EManageOperationType> operationField;
        
        private ServiceUpgrade[] upgradeInformationsField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EManageOperationType> Operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("UpgradeInformation")]
        public ServiceUpgrade[] UpgradeInformations {
            get {
                return this.upgradeInformationsField;
            }
            set {
                this.upgradeInformationsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseIndividualChangeReservation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseChangeReservationError))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ReservationChangeBase {
        
        private string hotelCodeField;
        
        private string hotelNameField;
        
        private string reservationCodeField;
        
        private System.Nullable<long> reseCodeField;
        
        private System.Nullable<int> reseYearField;
        
        private string orderField;
        
        public string HotelCode {
            get {
                return this.hotelCodeField;
            }
            set {
                this.hotelCodeField = value;
            }
        }
        
        public string HotelName {
            get {
                return this.hotelNameField;
            }
            set {
                this.hotelNameField = value;
            }
        }
        
        public string ReservationCode {
            get {
                return this.reservationCodeField;
            }
            set {
                this.reservationCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> ReseCode {
            get {
                return this.reseCodeField;
            }
            set {
                this.reseCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ReseYear {
            get {
                return this.reseYearField;
            }
            set {
                this.reseYearField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Order {
            get {
                return this.orderField;
            }
            set {
                this.orderField = value;
            }
        }
    }
}
