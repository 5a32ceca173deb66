namespace ExternalChannel.DralaTec {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseCompleteData))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class CompleteData {

        private DtoUserHotel userHotelField;

        private DtoReservationDefault reservationDefaultField;

        private DtoGeneralInformation generalInformationField;

        private DtoKioskInformation kioskInformationField;

        private DtoEntity[] entitysListField;

        private DtoEntityRestriction[] entityRestrictionListField;

        private DtoSection[] sectionsListField;

        private DtoPaymentType[] paymentTypesListField;

        private DtoCountry[] countrysListField;

        private DtoRegion[] regionsListField;

        private DtoCreditCardType[] creditCardTypesListField;

        private DtoTaxSchema[] taxSchemasListField;

        private DtoSpecial[] specialsListField;

        private DtoGuaranteeType[] guaranteeTypesListField;

        private DtoCancelationType[] cancelationTypesListField;

        private DtoPackageType[] packageTypesListField;

        private DtoMarketOrigin[] marketOriginsListField;

        private DtoMarketSegment[] marketSegmentsListField;

        private DtoRoomType[] roomTypesListField;

        private DtoPropertyManagement[] propertyManagementTypesListField;

        private RoomRequirement[] roomRequirementsListField;

        private DtoFlight[] flightListField;

        private DtoRatePlan[] ratePlansListField;

        private DtoNHUser[] usersListField;

        private DtoGroupType[] groupTypesListField;

        private DtoEntityCategory[] entityCategoriesListField;

        private DtoEntityCriteria[] entitySelectionCriterias1ListField;

        private DtoEntityCriteria[] entitySelectionCriterias2ListField;

        private DtoEntityCriteria[] entitySelectionCriterias3ListField;

        private DtoEntityCriteria[] entitySelectionCriterias4ListField;

        private DtoEntityType[] entityTypesListField;

        private DtoExternalOrigin[] externalOriginListField;

        private DtoAllotment[] allotmentsListField;

        private DtoVirtualAvailabilityProjection[] virtualAvailabilityProyectionsListField;

        private DtoPricePaxType[] pricePaxTypesListField;

        private DtoPriceRate[] priceRatesListField;

        private DtoPackage[] packagesListField;

        private DtoCurrency[] currencysListField;

        private DtoMultiHotel[] multiHotelsListField;

        private DtoCancelationType[] movementCancelationTypesListField;

        private DtoTitle[] titlesListField;

        private DtoUseDataConsentType[] useDataConsentTypesListField;

        private DtoBorderPoint[] borderPointsListField;

        private DtoDocumentType[] documentTypesListField;

        private DtoClientType[] clientTypesListField;

        private DtoLanguage[] languagesListField;

        private DtoGeneralService[] generalServicesListField;

        private DtoFixedTax[] fixedTaxesListField;

        public DtoUserHotel UserHotel {
            get {
                return this.userHotelField;
            }
            set {
                this.userHotelField = value;
            }
        }

        public DtoReservationDefault ReservationDefault {
            get {
                return this.reservationDefaultField;
            }
            set {
                this.reservationDefaultField = value;
            }
        }

        public DtoGeneralInformation GeneralInformation {
            get {
                return this.generalInformationField;
            }
            set {
                this.generalInformationField = value;
            }
        }

        public DtoKioskInformation KioskInformation {
            get {
                return this.kioskInformationField;
            }
            set {
                this.kioskInformationField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Entity")]
        public DtoEntity[] EntitysList {
            get {
                return this.entitysListField;
            }
            set {
                this.entitysListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("EntityRestriction")]
        public DtoEntityRestriction[] EntityRestrictionList {
            get {
                return this.entityRestrictionListField;
            }
            set {
                this.entityRestrictionListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Section")]
        public DtoSection[] SectionsList {
            get {
                return this.sectionsListField;
            }
            set {
                this.sectionsListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("PaymentType")]
        public DtoPaymentType[] PaymentTypesList {
            get {
                return this.paymentTypesListField;
            }
            set {
                this.paymentTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Country")]
        public DtoCountry[] CountrysList {
            get {
                return this.countrysListField;
            }
            set {
                this.countrysListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Region")]
        public DtoRegion[] RegionsList {
            get {
                return this.regionsListField;
            }
            set {
                this.regionsListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("CreditCardType")]
        public DtoCreditCardType[] CreditCardTypesList {
            get {
                return this.creditCardTypesListField;
            }
            set {
                this.creditCardTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("TaxSchema")]
        public DtoTaxSchema[] TaxSchemasList {
            get {
                return this.taxSchemasListField;
            }
            set {
                this.taxSchemasListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Special")]
        public DtoSpecial[] SpecialsList {
            get {
                return this.specialsListField;
            }
            set {
                this.specialsListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("GuaranteeType")]
        public DtoGuaranteeType[] GuaranteeTypesList {
            get {
                return this.guaranteeTypesListField;
            }
            set {
                this.guaranteeTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("CancelationType")]
        public DtoCancelationType[] CancelationTypesList {
            get {
                return this.cancelationTypesListField;
            }
            set {
                this.cancelationTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("PackageType")]
        public DtoPackageType[] PackageTypesList {
            get {
                return this.packageTypesListField;
            }
            set {
                this.packageTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("MarketOrigin")]
        public DtoMarketOrigin[] MarketOriginsList {
            get {
                return this.marketOriginsListField;
            }
            set {
                this.marketOriginsListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("MarketSegment")]
        public DtoMarketSegment[] MarketSegmentsList {
            get {
                return this.marketSegmentsListField;
            }
            set {
                this.marketSegmentsListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("RoomType")]
        public DtoRoomType[] RoomTypesList {
            get {
                return this.roomTypesListField;
            }
            set {
                this.roomTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("PropertyManagementType")]
        public DtoPropertyManagement[] PropertyManagementTypesList {
            get {
                return this.propertyManagementTypesListField;
            }
            set {
                this.propertyManagementTypesListField = value;
            }
        }

        public RoomRequirement[] RoomRequirementsList {
            get {
                return this.roomRequirementsListField;
            }
            set {
                this.roomRequirementsListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Flight")]
        public DtoFlight[] FlightList {
            get {
                return this.flightListField;
            }
            set {
                this.flightListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("RatePlan")]
        public DtoRatePlan[] RatePlansList {
            get {
                return this.ratePlansListField;
            }
            set {
                this.ratePlansListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("User")]
        public DtoNHUser[] UsersList {
            get {
                return this.usersListField;
            }
            set {
                this.usersListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("GroupType")]
        public DtoGroupType[] GroupTypesList {
            get {
                return this.groupTypesListField;
            }
            set {
                this.groupTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("EntityCategory")]
        public DtoEntityCategory[] EntityCategoriesList {
            get {
                return this.entityCategoriesListField;
            }
            set {
                this.entityCategoriesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("EntitySelectionCriteria")]
        public DtoEntityCriteria[] EntitySelectionCriterias1List {
            get {
                return this.entitySelectionCriterias1ListField;
            }
            set {
                this.entitySelectionCriterias1ListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("EntitySelectionCriteria")]
        public DtoEntityCriteria[] EntitySelectionCriterias2List {
            get {
                return this.entitySelectionCriterias2ListField;
            }
            set {
                this.entitySelectionCriterias2ListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("EntitySelectionCriteria")]
        public DtoEntityCriteria[] EntitySelectionCriterias3List {
            get {
                return this.entitySelectionCriterias3ListField;
            }
            set {
                this.entitySelectionCriterias3ListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("EntitySelectionCriteria")]
        public DtoEntityCriteria[] EntitySelectionCriterias4List {
            get {
                return this.entitySelectionCriterias4ListField;
            }
            set {
                this.entitySelectionCriterias4ListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("EntityType")]
        public DtoEntityType[] EntityTypesList {
            get {
                return this.entityTypesListField;
            }
            set {
                this.entityTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("ExternalOrigin")]
        public DtoExternalOrigin[] ExternalOriginList {
            get {
                return this.externalOriginListField;
            }
            set {
                this.externalOriginListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Allotment")]
        public DtoAllotment[] AllotmentsList {
            get {
                return this.allotmentsListField;
            }
            set {
                this.allotmentsListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("VirtualAvailabilityProyection")]
        public DtoVirtualAvailabilityProjection[] VirtualAvailabilityProyectionsList {
            get {
                return this.virtualAvailabilityProyectionsListField;
            }
            set {
                this.virtualAvailabilityProyectionsListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("PricePaxType")]
        public DtoPricePaxType[] PricePaxTypesList {
            get {
                return this.pricePaxTypesListField;
            }
            set {
                this.pricePaxTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("PriceRate")]
        public DtoPriceRate[] PriceRatesList {
            get {
                return this.priceRatesListField;
            }
            set {
                this.priceRatesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Package")]
        public DtoPackage[] PackagesList {
            get {
                return this.packagesListField;
            }
            set {
                this.packagesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Currency")]
        public DtoCurrency[] CurrencysList {
            get {
                return this.currencysListField;
            }
            set {
                this.currencysListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("MultiHotel")]
        public DtoMultiHotel[] MultiHotelsList {
            get {
                return this.multiHotelsListField;
            }
            set {
                this.multiHotelsListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("MovementCancelationType")]
        public DtoCancelationType[] MovementCancelationTypesList {
            get {
                return this.movementCancelationTypesListField;
            }
            set {
                this.movementCancelationTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Title")]
        public DtoTitle[] TitlesList {
            get {
                return this.titlesListField;
            }
            set {
                this.titlesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("UseDataConsentType")]
        public DtoUseDataConsentType[] UseDataConsentTypesList {
            get {
                return this.useDataConsentTypesListField;
            }
            set {
                this.useDataConsentTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("BorderPoint")]
        public DtoBorderPoint[] BorderPointsList {
            get {
                return this.borderPointsListField;
            }
            set {
                this.borderPointsListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("DocumentType")]
        public DtoDocumentType[] DocumentTypesList {
            get {
                return this.documentTypesListField;
            }
            set {
                this.documentTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("ClientType")]
        public DtoClientType[] ClientTypesList {
            get {
                return this.clientTypesListField;
            }
            set {
                this.clientTypesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Language")]
        public DtoLanguage[] LanguagesList {
            get {
                return this.languagesListField;
            }
            set {
                this.languagesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("GeneralService")]
        public DtoGeneralService[] GeneralServicesList {
            get {
                return this.generalServicesListField;
            }
            set {
                this.generalServicesListField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("FixedTax")]
        public DtoFixedTax[] FixedTaxesList {
            get {
                return this.fixedTaxesListField;
            }
            set {
                this.fixedTaxesListField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class DtoUserHotel : DtoHotel {

        private string entityCodeField;

        private string priceRateCodeField;

        private string packageCodeField;

        private string marketOriginCodeField;

        private string marketSegmentCodeField;

        private int? taxSchemaCodeField;

        private bool taxIncludedField;

        private bool fixTaxIncludedField;

        private bool checkNightsField;

        private bool checkUserInCancelationField;

        private bool checkUserInUpdateField;

        private string updatePermissionsField;

        private string updateStatePermissionsField;

        private bool checkUserInConsultField;

        private bool checkReservationAvailabilityField;

        private bool checkReservationPriceField;

        private bool checkOperatorPrepaidField;

        private bool checkReservationPriceHotelWhenOffShoreField;

        private bool checkReservationPriceOffShoreWhenOffShoreField;

        private bool overAllotmentField;

        private bool overBookingField;

        private decimal? overBookingPercentField;

        private string almeVoCreateUserField;

        private string almeVoCancelUserField;

        private string childPriceField;

        private long? guaranteeCodeField;

        private long? specialsCodeField;

        private long? invoiceAnnulReasonField;

        private long? movementAnnulReasonField;

        private string additionalServiceField;

        private string additionalSectionField;

        private string additionalRatePlanField;

        private string additionalAccountTypeField;

        private bool additionalDailyField;

        private string movementAccountTypeField;

        private string movementPointOfSaleField;

        private string movementServiceField;

        private string movementSectionField;

        private string invalidCheckPriceActionField;

        private string invalidCheckPriceActionHotelWhenOffShoreField;

        private string invalidCheckPriceActionOffShoreWhenOffShoreField;

        private string availabilityTypeOfCalculationField;

        private bool groupReservationAsGroupField;

        private bool receiptOnAdvancedDepositField;

        private long? groupTypeCodeField;

        private long? cancelationCodeField;

        private string availabilityTypeField;

        private string invoiceInstructionField;

        private int? nHExternalChannelField;

        private string nHExternalChannelIdentifierField;

        private string nHApplicationSourceField;

        private bool allowNHCheckDuplicateReservationsField;

        private bool checkDuplicateReservationsField;

        private bool unAssignRoomField;

        private bool updateOnAssignedRoomPermissionField;

        private string fixReservationPriceTypeField;

        private string defaultPriceWhenOffShoreField;

        private string fixPriceHotelWhenOffShoreField;

        private string fixPriceOffShoreWhenOffShoreField;

        private string countryCodeTypeField;

        private string reservationCountryCodeField;

        private string middlemanCountryCodeField;

        private string paymentSectionCodeField;

        private long? paymentAnnulReasonField;

        private string paymentTypeCodeField;

        private bool neverConfirmReservationField;

        private bool maxPersonsAdviseField;

        private bool minPersonsCountField;

        private string documentTypeField;

        private string depositTypeField;

        private int depositDateToPaidField;

        private decimal depositValueField;

        private bool depositPaidField;

        private DtoRatePlan[] ratePlanListField;

        public string EntityCode {
            get {
                return this.entityCodeField;
            }
            set {
                this.entityCodeField = value;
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

        public string MarketOriginCode {
            get {
                return this.marketOriginCodeField;
            }
            set {
                this.marketOriginCodeField = value;
            }
        }

        public string MarketSegmentCode {
            get {
                return this.marketSegmentCodeField;
            }
            set {
                this.marketSegmentCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? TaxSchemaCode {
            get {
                return this.taxSchemaCodeField;
            }
            set {
                this.taxSchemaCodeField = value;
            }
        }

        public bool TaxIncluded {
            get {
                return this.taxIncludedField;
            }
            set {
                this.taxIncludedField = value;
            }
        }

        public bool FixTaxIncluded {
            get {
                return this.fixTaxIncludedField;
            }
            set {
                this.fixTaxIncludedField = value;
            }
        }

        public bool CheckNights {
            get {
                return this.checkNightsField;
            }
            set {
                this.checkNightsField = value;
            }
        }

        public bool CheckUserInCancelation {
            get {
                return this.checkUserInCancelationField;
            }
            set {
                this.checkUserInCancelationField = value;
            }
        }

        public bool CheckUserInUpdate {
            get {
                return this.checkUserInUpdateField;
            }
            set {
                this.checkUserInUpdateField = value;
            }
        }

        public string UpdatePermissions {
            get {
                return this.updatePermissionsField;
            }
            set {
                this.updatePermissionsField = value;
            }
        }

        public string UpdateStatePermissions {
            get {
                return this.updateStatePermissionsField;
            }
            set {
                this.updateStatePermissionsField = value;
            }
        }

        public bool CheckUserInConsult {
            get {
                return this.checkUserInConsultField;
            }
            set {
                this.checkUserInConsultField = value;
            }
        }

        public bool CheckReservationAvailability {
            get {
                return this.checkReservationAvailabilityField;
            }
            set {
                this.checkReservationAvailabilityField = value;
            }
        }

        public bool CheckReservationPrice {
            get {
                return this.checkReservationPriceField;
            }
            set {
                this.checkReservationPriceField = value;
            }
        }

        public bool CheckOperatorPrepaid {
            get {
                return this.checkOperatorPrepaidField;
            }
            set {
                this.checkOperatorPrepaidField = value;
            }
        }

        public bool CheckReservationPriceHotelWhenOffShore {
            get {
                return this.checkReservationPriceHotelWhenOffShoreField;
            }
            set {
                this.checkReservationPriceHotelWhenOffShoreField = value;
            }
        }

        public bool CheckReservationPriceOffShoreWhenOffShore {
            get {
                return this.checkReservationPriceOffShoreWhenOffShoreField;
            }
            set {
                this.checkReservationPriceOffShoreWhenOffShoreField = value;
            }
        }

        public bool OverAllotment {
            get {
                return this.overAllotmentField;
            }
            set {
                this.overAllotmentField = value;
            }
        }

        public bool OverBooking {
            get {
                return this.overBookingField;
            }
            set {
                this.overBookingField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public decimal? OverBookingPercent {
            get {
                return this.overBookingPercentField;
            }
            set {
                this.overBookingPercentField = value;
            }
        }

        public string AlmeVoCreateUser {
            get {
                return this.almeVoCreateUserField;
            }
            set {
                this.almeVoCreateUserField = value;
            }
        }

        public string AlmeVoCancelUser {
            get {
                return this.almeVoCancelUserField;
            }
            set {
                this.almeVoCancelUserField = value;
            }
        }

        public string ChildPrice {
            get {
                return this.childPriceField;
            }
            set {
                this.childPriceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public long? GuaranteeCode {
            get {
                return this.guaranteeCodeField;
            }
            set {
                this.guaranteeCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public long? SpecialsCode {
            get {
                return this.specialsCodeField;
            }
            set {
                this.specialsCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public long? InvoiceAnnulReason {
            get {
                return this.invoiceAnnulReasonField;
            }
            set {
                this.invoiceAnnulReasonField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public long? MovementAnnulReason {
            get {
                return this.movementAnnulReasonField;
            }
            set {
                this.movementAnnulReasonField = value;
            }
        }

        public string AdditionalService {
            get {
                return this.additionalServiceField;
            }
            set {
                this.additionalServiceField = value;
            }
        }

        public string AdditionalSection {
            get {
                return this.additionalSectionField;
            }
            set {
                this.additionalSectionField = value;
            }
        }

        public string AdditionalRatePlan {
            get {
                return this.additionalRatePlanField;
            }
            set {
                this.additionalRatePlanField = value;
            }
        }

        public string AdditionalAccountType {
            get {
                return this.additionalAccountTypeField;
            }
            set {
                this.additionalAccountTypeField = value;
            }
        }

        public bool AdditionalDaily {
            get {
                return this.additionalDailyField;
            }
            set {
                this.additionalDailyField = value;
            }
        }

        public string MovementAccountType {
            get {
                return this.movementAccountTypeField;
            }
            set {
                this.movementAccountTypeField = value;
            }
        }

        public string MovementPointOfSale {
            get {
                return this.movementPointOfSaleField;
            }
            set {
                this.movementPointOfSaleField = value;
            }
        }

        public string MovementService {
            get {
                return this.movementServiceField;
            }
            set {
                this.movementServiceField = value;
            }
        }

        public string MovementSection {
            get {
                return this.movementSectionField;
            }
            set {
                this.movementSectionField = value;
            }
        }

        public string InvalidCheckPriceAction {
            get {
                return this.invalidCheckPriceActionField;
            }
            set {
                this.invalidCheckPriceActionField = value;
            }
        }

        public string InvalidCheckPriceActionHotelWhenOffShore {
            get {
                return this.invalidCheckPriceActionHotelWhenOffShoreField;
            }
            set {
                this.invalidCheckPriceActionHotelWhenOffShoreField = value;
            }
        }

        public string InvalidCheckPriceActionOffShoreWhenOffShore {
            get {
                return this.invalidCheckPriceActionOffShoreWhenOffShoreField;
            }
            set {
                this.invalidCheckPriceActionOffShoreWhenOffShoreField = value;
            }
        }

        public string AvailabilityTypeOfCalculation {
            get {
                return this.availabilityTypeOfCalculationField;
            }
            set {
                this.availabilityTypeOfCalculationField = value;
            }
        }

        public bool GroupReservationAsGroup {
            get {
                return this.groupReservationAsGroupField;
            }
            set {
                this.groupReservationAsGroupField = value;
            }
        }

        public bool ReceiptOnAdvancedDeposit {
            get {
                return this.receiptOnAdvancedDepositField;
            }
            set {
                this.receiptOnAdvancedDepositField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public long? GroupTypeCode {
            get {
                return this.groupTypeCodeField;
            }
            set {
                this.groupTypeCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public long? CancelationCode {
            get {
                return this.cancelationCodeField;
            }
            set {
                this.cancelationCodeField = value;
            }
        }

        public string AvailabilityType {
            get {
                return this.availabilityTypeField;
            }
            set {
                this.availabilityTypeField = value;
            }
        }

        public string InvoiceInstruction {
            get {
                return this.invoiceInstructionField;
            }
            set {
                this.invoiceInstructionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? NHExternalChannel {
            get {
                return this.nHExternalChannelField;
            }
            set {
                this.nHExternalChannelField = value;
            }
        }

        public string NHExternalChannelIdentifier {
            get {
                return this.nHExternalChannelIdentifierField;
            }
            set {
                this.nHExternalChannelIdentifierField = value;
            }
        }

        public string NHApplicationSource {
            get {
                return this.nHApplicationSourceField;
            }
            set {
                this.nHApplicationSourceField = value;
            }
        }

        public bool AllowNHCheckDuplicateReservations {
            get {
                return this.allowNHCheckDuplicateReservationsField;
            }
            set {
                this.allowNHCheckDuplicateReservationsField = value;
            }
        }

        public bool CheckDuplicateReservations {
            get {
                return this.checkDuplicateReservationsField;
            }
            set {
                this.checkDuplicateReservationsField = value;
            }
        }

        public bool UnAssignRoom {
            get {
                return this.unAssignRoomField;
            }
            set {
                this.unAssignRoomField = value;
            }
        }

        public bool UpdateOnAssignedRoomPermission {
            get {
                return this.updateOnAssignedRoomPermissionField;
            }
            set {
                this.updateOnAssignedRoomPermissionField = value;
            }
        }

        public string FixReservationPriceType {
            get {
                return this.fixReservationPriceTypeField;
            }
            set {
                this.fixReservationPriceTypeField = value;
            }
        }

        public string DefaultPriceWhenOffShore {
            get {
                return this.defaultPriceWhenOffShoreField;
            }
            set {
                this.defaultPriceWhenOffShoreField = value;
            }
        }

        public string FixPriceHotelWhenOffShore {
            get {
                return this.fixPriceHotelWhenOffShoreField;
            }
            set {
                this.fixPriceHotelWhenOffShoreField = value;
            }
        }

        public string FixPriceOffShoreWhenOffShore {
            get {
                return this.fixPriceOffShoreWhenOffShoreField;
            }
            set {
                this.fixPriceOffShoreWhenOffShoreField = value;
            }
        }

        public string CountryCodeType {
            get {
                return this.countryCodeTypeField;
            }
            set {
                this.countryCodeTypeField = value;
            }
        }

        public string ReservationCountryCode {
            get {
                return this.reservationCountryCodeField;
            }
            set {
                this.reservationCountryCodeField = value;
            }
        }

        public string MiddlemanCountryCode {
            get {
                return this.middlemanCountryCodeField;
            }
            set {
                this.middlemanCountryCodeField = value;
            }
        }

        public string PaymentSectionCode {
            get {
                return this.paymentSectionCodeField;
            }
            set {
                this.paymentSectionCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public long? PaymentAnnulReason {
            get {
                return this.paymentAnnulReasonField;
            }
            set {
                this.paymentAnnulReasonField = value;
            }
        }

        public string PaymentTypeCode {
            get {
                return this.paymentTypeCodeField;
            }
            set {
                this.paymentTypeCodeField = value;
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

        public bool MaxPersonsAdvise {
            get {
                return this.maxPersonsAdviseField;
            }
            set {
                this.maxPersonsAdviseField = value;
            }
        }

        public bool MinPersonsCount {
            get {
                return this.minPersonsCountField;
            }
            set {
                this.minPersonsCountField = value;
            }
        }

        public string DocumentType {
            get {
                return this.documentTypeField;
            }
            set {
                this.documentTypeField = value;
            }
        }

        public string DepositType {
            get {
                return this.depositTypeField;
            }
            set {
                this.depositTypeField = value;
            }
        }

        public int DepositDateToPaid {
            get {
                return this.depositDateToPaidField;
            }
            set {
                this.depositDateToPaidField = value;
            }
        }

        public decimal DepositValue {
            get {
                return this.depositValueField;
            }
            set {
                this.depositValueField = value;
            }
        }

        public bool DepositPaid {
            get {
                return this.depositPaidField;
            }
            set {
                this.depositPaidField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("RatePlan")]
        public DtoRatePlan[] RatePlanList {
            get {
                return this.ratePlanListField;
            }
            set {
                this.ratePlanListField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoomType))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class DtoRoomType {

        private string roomTypeCodeField;

        private string roomTypeDescriptionField;

        private int? minPersonsCountField;

        private int? minPersonsCountWebField;

        private int? maxPersonsCountField;

        private int? basePersonsCountField;

        private int? maxPersonsAdviseField;

        public string RoomTypeCode {
            get {
                return this.roomTypeCodeField;
            }
            set {
                this.roomTypeCodeField = value;
            }
        }

        public string RoomTypeDescription {
            get {
                return this.roomTypeDescriptionField;
            }
            set {
                this.roomTypeDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? MinPersonsCount {
            get {
                return this.minPersonsCountField;
            }
            set {
                this.minPersonsCountField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? MinPersonsCountWeb {
            get {
                return this.minPersonsCountWebField;
            }
            set {
                this.minPersonsCountWebField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? MaxPersonsCount {
            get {
                return this.maxPersonsCountField;
            }
            set {
                this.maxPersonsCountField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? BasePersonsCount {
            get {
                return this.basePersonsCountField;
            }
            set {
                this.basePersonsCountField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? MaxPersonsAdvise {
            get {
                return this.maxPersonsAdviseField;
            }
            set {
                this.maxPersonsAdviseField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RoomType : DtoRoomType {

        private string hotelCodeField;

        private string hotelNameField;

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
    }

}
