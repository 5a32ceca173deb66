namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqUserHotel : WSRequestBase {

        private RqAllotmentPlan[] allotmentsPlansField;

        private string invokeUserField;

        private string invokePasswordField;

        private bool activeField;

        private string userNameField;

        private string hotelCodeField;

        private string entityCodeField;

        private string priceRateCodeField;

        private string packageCodeField;

        private string marketOriginCodeField;

        private string marketSegmentCodeField;

        private System.Nullable<int> taxSchemaCodeField;

        private bool taxIncludedField;

        private bool fixTaxIncludedField;

        private bool checkNightsField;

        private bool overAllotmentField;

        private bool overBookingField;

        private System.Nullable<decimal> overBookingPercentField;

        private string almeVoCreateUserField;

        private string almeVoCancelUserField;

        private string childPriceField;

        private System.Nullable<long> guaranteeCodeField;

        private System.Nullable<long> cancelationCodeField;

        private string availabilityTypeField;

        private string fixReservationPriceTypeField;

        private string defaultPriceWhenOffShoreConfigurationField;

        private string fixPriceHotelWhenOffShoreField;

        private string fixPriceOffShoreWhenOffShoreField;

        private string paymentSectionCodeField;

        private string paymentTypeCodeField;

        private bool neverConfirmReservationField;

        private bool maxPersonsAdviseField;

        private bool minPersonsCountField;

        private string documentTypeField;

        private int depositDateToPaidField;

        private decimal depositValueField;

        private string depositTypeField;

        private bool depositPaidField;

        private bool checkUserInCancelationField;

        private bool checkUserInConsultField;

        private bool checkUserInUpdateField;

        private string updatePermissionsField;

        private string updateStatePermissionsField;

        private System.Nullable<long> groupTypeCodeField;

        private string countryCodeTypeField;

        private string reservationCountryCodeField;

        private string middlemanCountryCodeField;

        private bool checkReservationAvailabilityField;

        private bool checkOperatorPrepaidField;

        private bool checkReservationPriceField;

        private bool checkReservationPriceHotelWhenOffShoreField;

        private bool checkReservationPriceOffShoreWhenOffShoreField;

        private string invoiceInstructionField;

        private System.Nullable<int> nHExternalChannelField;

        private string nHExternalChannelIdentifierField;

        private string nHApplicationSourceField;

        private bool checkDuplicateReservationsField;

        private bool allowNHCheckDuplicateReservationsField;

        private bool unAssignRoomField;

        private bool updateOnAssignedRoomPermissionField;

        private System.Nullable<long> specialsCodeField;

        private System.Nullable<long> invoiceAnnulReasonField;

        private System.Nullable<long> movementAnnulReasonField;

        private bool receiptOnAdvancedDepositField;

        private string availabilityTypeOfCalculationField;

        private string additionalServiceField;

        private string additionalSectionField;

        private string additionalRatePlanField;

        private string additionalAccountTypeField;

        private bool additionalDailyField;

        private string invalidCheckPriceActionHotelWhenOffShoreField;

        private string invalidCheckPriceActionOffShoreWhenOffShoreField;

        private string invalidCheckPriceActionField;

        private bool groupReservationAsGroupField;

        private string movementAccountTypeField;

        private string movementPointOfSaleField;

        private string movementServiceField;

        private string movementSectionField;

        private System.Nullable<long> paymentAnnulReasonField;

        [System.Xml.Serialization.XmlArrayItemAttribute("AllotmentPlan")]
        public RqAllotmentPlan[] AllotmentsPlans {
            get {
                return this.allotmentsPlansField;
            }
            set {
                this.allotmentsPlansField = value;
            }
        }
        
        public string InvokeUser {
            get {
                return this.invokeUserField;
            }
            set {
                this.invokeUserField = value;
            }
        }
        
        public string InvokePassword {
            get {
                return this.invokePasswordField;
            }
            set {
                this.invokePasswordField = value;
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
        
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }

        public string HotelCode {
            get {
                return this.hotelCodeField;
            }
            set {
                this.hotelCodeField = value;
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
        public System.Nullable<int> TaxSchemaCode {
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
        public System.Nullable<decimal> OverBookingPercent {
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
        public System.Nullable<long> GuaranteeCode {
            get {
                return this.guaranteeCodeField;
            }
            set {
                this.guaranteeCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> CancelationCode {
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
        
        public string FixReservationPriceType {
            get {
                return this.fixReservationPriceTypeField;
            }
            set {
                this.fixReservationPriceTypeField = value;
            }
        }
        
        public string DefaultPriceWhenOffShoreConfiguration {
            get {
                return this.defaultPriceWhenOffShoreConfigurationField;
            }
            set {
                this.defaultPriceWhenOffShoreConfigurationField = value;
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
        
        public string PaymentSectionCode {
            get {
                return this.paymentSectionCodeField;
            }
            set {
                this.paymentSectionCodeField = value;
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
        
        public string DepositType {
            get {
                return this.depositTypeField;
            }
            set {
                this.depositTypeField = value;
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
        
        public bool CheckUserInCancelation {
            get {
                return this.checkUserInCancelationField;
            }
            set {
                this.checkUserInCancelationField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> GroupTypeCode {
            get {
                return this.groupTypeCodeField;
            }
            set {
                this.groupTypeCodeField = value;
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
        
        public bool CheckReservationAvailability {
            get {
                return this.checkReservationAvailabilityField;
            }
            set {
                this.checkReservationAvailabilityField = value;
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
        
        public bool CheckReservationPrice {
            get {
                return this.checkReservationPriceField;
            }
            set {
                this.checkReservationPriceField = value;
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
        
        public string InvoiceInstruction {
            get {
                return this.invoiceInstructionField;
            }
            set {
                this.invoiceInstructionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> NHExternalChannel {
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

        public bool CheckDuplicateReservations {
            get {
                return this.checkDuplicateReservationsField;
            }
            set {
                this.checkDuplicateReservationsField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> SpecialsCode {
            get {
                return this.specialsCodeField;
            }
            set {
                this.specialsCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> InvoiceAnnulReason {
            get {
                return this.invoiceAnnulReasonField;
            }
            set {
                this.invoiceAnnulReasonField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> MovementAnnulReason {
            get {
                return this.movementAnnulReasonField;
            }
            set {
                this.movementAnnulReasonField = value;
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
        
        public string AvailabilityTypeOfCalculation {
            get {
                return this.availabilityTypeOfCalculationField;
            }
            set {
                this.availabilityTypeOfCalculationField = value;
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
        
        public string InvalidCheckPriceAction {
            get {
                return this.invalidCheckPriceActionField;
            }
            set {
                this.invalidCheckPriceActionField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> PaymentAnnulReason {
            get {
                return this.paymentAnnulReasonField;
            }
            set {
                this.paymentAnnulReasonField = value;
            }
        }
    }
}
