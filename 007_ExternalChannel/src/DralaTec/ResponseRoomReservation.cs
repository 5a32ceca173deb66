namespace ExternalChannel.DralaTec
{
	using System.CodeDom.Compiler;
	using System.Xml.Serialization;
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseFindRoomReservation))]
	public partial class ResponseRoomReservation {
		
		private string reservationCodeField;
		
		private long reseCodeField;
		
		private int reseYearField;
		
		private string roomCodeField;
		
		private RoomInformation roomInformationField;
		
		private int adultsField;
		
		private int childsField;
		
		private int babiesField;
		
		private System.DateTime checkInField;
		
		private System.DateTime checkOutField;
		
		private System.Nullable<System.DateTime> deadLineDateField;
		
		private System.DateTime creationDateField;
		
		private System.DateTime registerDateField;
		
		private string entityCodeField;
		
		private string entityDescriptionField;
		
		private string operatorCodeField;
		
		private string operatorDescriptionField;
		
		private string packageCodeField;
		
		private string packageDescriptionField;
		
		private string priceRateCodeField;
		
		private string priceRateDescriptionField;
		
		private string ratePlanCodeField;
		
		private string ratePlanDescriptionField;
		
		private string currencyCodeField;
		
		private string currencyDescriptionField;
		
		private System.Nullable<long> arrivalFlightCodeField;
		
		private System.Nullable<long> departureFlightCodeField;
		
		private string roomTypeCodeField;
		
		private string roomTypeOccupedCodeField;
		
		private bool complexRatePlanOcupationField;
		
		private string roomTypeDescriptionField;
		
		private string roomTypeOccupedDescriptionField;
		
		private string allotmentCodeField;
		
		private string allotmentDescriptionField;
		
		private string propertyManagementTypeCodeField;
		
		private string propertyManagementTypeDescriptionField;
		
		private System.Nullable<decimal> totalPriceField;
		
		private ReservationDayPrice[] dailyPricesField;
		
		private string reservationStateField;
		
		private EReservationCheckInOnlineState checkInOnlineStateField;
		
		private string confirmationStateField;
		
		private string voucherField;
		
		private Payment[] paymentsField;
		
		private ResponseInvoiceDetail[] invoiceDetailsField;
		
		private UpgradeItem[] allowedUpgradesField;
		
		private UpsellItem[] allowedUpsellsField;
		
		private ResponsePendingMovement[] pendingMovementsField;
		
		private ResponseBaseMovementDetails[] accountDetailsField;
		
		private Guest[] guestsField;
		
		private RoomRequirement[] roomRequirementsField;
		
		private System.Nullable<decimal> paymentValueField;
		
		private System.Nullable<decimal> paymentBaseValueField;
		
		private System.Nullable<System.DateTime> paymentToDateField;
		
		private bool paymentPaidField;
		
		private System.Nullable<decimal> paymentPaidValueField;
		
		private System.Nullable<decimal> paymentBasePaidValueField;
		
		private string marketOriginCodeField;
		
		private string marketOriginDescriptionField;
		
		private string marketSegmentCodeField;
		
		private string marketSegmentDescriptionField;
		
		private string almeVoUserCodeField;
		
		private string externalReservationCodeField;
		
		private System.Nullable<int> externalChannelCodeField;
		
		private string externalChannelIdentifierField;
		
		private System.Nullable<long> specialsCodeField;
		
		private ResponseAdditionalService[] additionalServicesField;
		
		private ServiceUpgrade[] upgradesField;
		
		private ServiceUpsell[] upsellsField;
		
		private ComplexRatePlan[] complexRatePlanOccupationListField;
		
		private ReservationContact contactField;
		
		private Contact vendorField;
		
		private Contact internalVendorField;
		
		private string entityOfferField;
		
		private System.Nullable<int> adultsFreeField;
		
		private System.Nullable<int> childsFreeField;
		
		private ReservationComments commentsField;
		
		private long guaranteeCodeField;
		
		private string guaranteeDescriptionField;
		
		private GroupInformation groupInformationField;
		
		private int taxSchemaField;
		
		private string taxSchemaDescriptionField;
		
		private int orderField;
		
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
		public long ReseCode {
			get {
				return this.reseCodeField;
			}
			set {
				this.reseCodeField = value;
			}
		}
		
		/// <remarks/>
		public int ReseYear {
			get {
				return this.reseYearField;
			}
			set {
				this.reseYearField = value;
			}
		}
		
		/// <remarks/>
		public string RoomCode {
			get {
				return this.roomCodeField;
			}
			set {
				this.roomCodeField = value;
			}
		}
		
		/// <remarks/>
		public RoomInformation RoomInformation {
			get {
				return this.roomInformationField;
			}
			set {
				this.roomInformationField = value;
			}
		}
		
		/// <remarks/>
		public int Adults {
			get {
				return this.adultsField;
			}
			set {
				this.adultsField = value;
			}
		}
		
		/// <remarks/>
		public int Childs {
			get {
				return this.childsField;
			}
			set {
				this.childsField = value;
			}
		}
		
		/// <remarks/>
		public int Babies {
			get {
				return this.babiesField;
			}
			set {
				this.babiesField = value;
			}
		}
		
		/// <remarks/>
		public System.DateTime CheckIn {
			get {
				return this.checkInField;
			}
			set {
				this.checkInField = value;
			}
		}
		
		/// <remarks/>
		public System.DateTime CheckOut {
			get {
				return this.checkOutField;
			}
			set {
				this.checkOutField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<System.DateTime> DeadLineDate {
			get {
				return this.deadLineDateField;
			}
			set {
				this.deadLineDateField = value;
			}
		}
		
		/// <remarks/>
		public System.DateTime CreationDate {
			get {
				return this.creationDateField;
			}
			set {
				this.creationDateField = value;
			}
		}
		
		/// <remarks/>
		public System.DateTime RegisterDate {
			get {
				return this.registerDateField;
			}
			set {
				this.registerDateField = value;
			}
		}
		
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
		public string EntityDescription {
			get {
				return this.entityDescriptionField;
			}
			set {
				this.entityDescriptionField = value;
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
		public string OperatorDescription {
			get {
				return this.operatorDescriptionField;
			}
			set {
				this.operatorDescriptionField = value;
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
		public string PackageDescription {
			get {
				return this.packageDescriptionField;
			}
			set {
				this.packageDescriptionField = value;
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
		public string PriceRateDescription {
			get {
				return this.priceRateDescriptionField;
			}
			set {
				this.priceRateDescriptionField = value;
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
		public string RatePlanDescription {
			get {
				return this.ratePlanDescriptionField;
			}
			set {
				this.ratePlanDescriptionField = value;
			}
		}
		
		/// <remarks/>
		public string CurrencyCode {
			get {
				return this.currencyCodeField;
			}
			set {
				this.currencyCodeField = value;
			}
		}
		
		/// <remarks/>
		public string CurrencyDescription {
			get {
				return this.currencyDescriptionField;
			}
			set {
				this.currencyDescriptionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<long> ArrivalFlightCode {
			get {
				return this.arrivalFlightCodeField;
			}
			set {
				this.arrivalFlightCodeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<long> DepartureFlightCode {
			get {
				return this.departureFlightCodeField;
			}
			set {
				this.departureFlightCodeField = value;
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
		public string RoomTypeOccupedCode {
			get {
				return this.roomTypeOccupedCodeField;
			}
			set {
				this.roomTypeOccupedCodeField = value;
			}
		}
		
		/// <remarks/>
		public bool ComplexRatePlanOcupation {
			get {
				return this.complexRatePlanOcupationField;
			}
			set {
				this.complexRatePlanOcupationField = value;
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
		public string RoomTypeOccupedDescription {
			get {
				return this.roomTypeOccupedDescriptionField;
			}
			set {
				this.roomTypeOccupedDescriptionField = value;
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
		public string AllotmentDescription {
			get {
				return this.allotmentDescriptionField;
			}
			set {
				this.allotmentDescriptionField = value;
			}
		}
		
		/// <remarks/>
		public string PropertyManagementTypeCode {
			get {
				return this.propertyManagementTypeCodeField;
			}
			set {
				this.propertyManagementTypeCodeField = value;
			}
		}
		
		/// <remarks/>
		public string PropertyManagementTypeDescription {
			get {
				return this.propertyManagementTypeDescriptionField;
			}
			set {
				this.propertyManagementTypeDescriptionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<decimal> TotalPrice {
			get {
				return this.totalPriceField;
			}
			set {
				this.totalPriceField = value;
			}
		}
		
		/// <remarks/>
		public ReservationDayPrice[] DailyPrices {
			get {
				return this.dailyPricesField;
			}
			set {
				this.dailyPricesField = value;
			}
		}
		
		/// <remarks/>
		public string ReservationState {
			get {
				return this.reservationStateField;
			}
			set {
				this.reservationStateField = value;
			}
		}
		
		/// <remarks/>
		public EReservationCheckInOnlineState CheckInOnlineState {
			get {
				return this.checkInOnlineStateField;
			}
			set {
				this.checkInOnlineStateField = value;
			}
		}
		
		/// <remarks/>
		public string ConfirmationState {
			get {
				return this.confirmationStateField;
			}
			set {
				this.confirmationStateField = value;
			}
		}
		
		/// <remarks/>
		public string Voucher {
			get {
				return this.voucherField;
			}
			set {
				this.voucherField = value;
			}
		}
		
		/// <remarks/>
		public Payment[] Payments {
			get {
				return this.paymentsField;
			}
			set {
				this.paymentsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("InvoiceDetail")]
		public ResponseInvoiceDetail[] InvoiceDetails {
			get {
				return this.invoiceDetailsField;
			}
			set {
				this.invoiceDetailsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("AllowedUpgrade")]
		public UpgradeItem[] AllowedUpgrades {
			get {
				return this.allowedUpgradesField;
			}
			set {
				this.allowedUpgradesField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("AllowedUpsell")]
		public UpsellItem[] AllowedUpsells {
			get {
				return this.allowedUpsellsField;
			}
			set {
				this.allowedUpsellsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("PendingMovement")]
		public ResponsePendingMovement[] PendingMovements {
			get {
				return this.pendingMovementsField;
			}
			set {
				this.pendingMovementsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Movement")]
		public ResponseBaseMovementDetails[] AccountDetails {
			get {
				return this.accountDetailsField;
			}
			set {
				this.accountDetailsField = value;
			}
		}
		
		/// <remarks/>
		public Guest[] Guests {
			get {
				return this.guestsField;
			}
			set {
				this.guestsField = value;
			}
		}
		
		/// <remarks/>
		public RoomRequirement[] RoomRequirements {
			get {
				return this.roomRequirementsField;
			}
			set {
				this.roomRequirementsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<decimal> PaymentValue {
			get {
				return this.paymentValueField;
			}
			set {
				this.paymentValueField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<decimal> PaymentBaseValue {
			get {
				return this.paymentBaseValueField;
			}
			set {
				this.paymentBaseValueField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<System.DateTime> PaymentToDate {
			get {
				return this.paymentToDateField;
			}
			set {
				this.paymentToDateField = value;
			}
		}
		
		/// <remarks/>
		public bool PaymentPaid {
			get {
				return this.paymentPaidField;
			}
			set {
				this.paymentPaidField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<decimal> PaymentPaidValue {
			get {
				return this.paymentPaidValueField;
			}
			set {
				this.paymentPaidValueField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<decimal> PaymentBasePaidValue {
			get {
				return this.paymentBasePaidValueField;
			}
			set {
				this.paymentBasePaidValueField = value;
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
		public string MarketOriginDescription {
			get {
				return this.marketOriginDescriptionField;
			}
			set {
				this.marketOriginDescriptionField = value;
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
		public string MarketSegmentDescription {
			get {
				return this.marketSegmentDescriptionField;
			}
			set {
				this.marketSegmentDescriptionField = value;
			}
		}
		
		/// <remarks/>
		public string AlmeVoUserCode {
			get {
				return this.almeVoUserCodeField;
			}
			set {
				this.almeVoUserCodeField = value;
			}
		}
		
		/// <remarks/>
		public string ExternalReservationCode {
			get {
				return this.externalReservationCodeField;
			}
			set {
				this.externalReservationCodeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<int> ExternalChannelCode {
			get {
				return this.externalChannelCodeField;
			}
			set {
				this.externalChannelCodeField = value;
			}
		}
		
		/// <remarks/>
		public string ExternalChannelIdentifier {
			get {
				return this.externalChannelIdentifierField;
			}
			set {
				this.externalChannelIdentifierField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<long> SpecialsCode {
			get {
				return this.specialsCodeField;
			}
			set {
				this.specialsCodeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("AdditionalService")]
		public ResponseAdditionalService[] AdditionalServices {
			get {
				return this.additionalServicesField;
			}
			set {
				this.additionalServicesField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Upgrade")]
		public ServiceUpgrade[] Upgrades {
			get {
				return this.upgradesField;
			}
			set {
				this.upgradesField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Upsell")]
		public ServiceUpsell[] Upsells {
			get {
				return this.upsellsField;
			}
			set {
				this.upsellsField = value;
			}
		}
		
		/// <remarks/>
		public ComplexRatePlan[] ComplexRatePlanOccupationList {
			get {
				return this.complexRatePlanOccupationListField;
			}
			set {
				this.complexRatePlanOccupationListField = value;
			}
		}
		
		/// <remarks/>
		public ReservationContact Contact {
			get {
				return this.contactField;
			}
			set {
				this.contactField = value;
			}
		}
		
		/// <remarks/>
		public Contact Vendor {
			get {
				return this.vendorField;
			}
			set {
				this.vendorField = value;
			}
		}
		
		/// <remarks/>
		public Contact InternalVendor {
			get {
				return this.internalVendorField;
			}
			set {
				this.internalVendorField = value;
			}
		}
		
		/// <remarks/>
		public string EntityOffer {
			get {
				return this.entityOfferField;
			}
			set {
				this.entityOfferField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<int> AdultsFree {
			get {
				return this.adultsFreeField;
			}
			set {
				this.adultsFreeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
		public System.Nullable<int> ChildsFree {
			get {
				return this.childsFreeField;
			}
			set {
				this.childsFreeField = value;
			}
		}
		
		/// <remarks/>
		public ReservationComments Comments {
			get {
				return this.commentsField;
			}
			set {
				this.commentsField = value;
			}
		}
		
		/// <remarks/>
		public long GuaranteeCode {
			get {
				return this.guaranteeCodeField;
			}
			set {
				this.guaranteeCodeField = value;
			}
		}
		
		/// <remarks/>
		public string GuaranteeDescription {
			get {
				return this.guaranteeDescriptionField;
			}
			set {
				this.guaranteeDescriptionField = value;
			}
		}
		
		/// <remarks/>
		public GroupInformation GroupInformation {
			get {
				return this.groupInformationField;
			}
			set {
				this.groupInformationField = value;
			}
		}
		
		/// <remarks/>
		public int TaxSchema {
			get {
				return this.taxSchemaField;
			}
			set {
				this.taxSchemaField = value;
			}
		}
		
		/// <remarks/>
		public string TaxSchemaDescription {
			get {
				return this.taxSchemaDescriptionField;
			}
			set {
				this.taxSchemaDescriptionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int Order {
			get {
				return this.orderField;
			}
			set {
				this.orderField = value;
			}
		}
	}
}
