using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace ExternalChannel.DralaTec {
    /// <summary>
    /// Tarifa Compleja
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class ComplexRatePlan {
        
        private System.DateTime initDateField;
        
        private System.DateTime endDateField;
        
        private int adultsField;
        
        private int childsField;
        
        private int babiesField;
        
        private string ratePlanField;
        
        private string ratePlanDescriptionField;
        
        private string ratePlanReservedField;
        
        private string ratePlanReservedDescriptionField;
        
        private System.Nullable<int> adultsFreeField;
        
        private System.Nullable<int> childsFreeField;

        public System.DateTime InitDate {
            get => this.initDateField;
            set => this.initDateField = value;
        }

        public System.DateTime EndDate {
            get => this.endDateField;
            set => this.endDateField = value;
        }

        public int Adults {
            get => this.adultsField;
            set => this.adultsField = value;
        }

        public int Childs {
            get => this.childsField;
            set => this.childsField = value;
        }

        public int Babies {
            get => this.babiesField;
            set => this.babiesField = value;
        }

        public string RatePlan {
            get => this.ratePlanField;
            set => this.ratePlanField = value;
        }

        public string RatePlanDescription {
            get => this.ratePlanDescriptionField;
            set => this.ratePlanDescriptionField = value;
        }

        public string RatePlanReserved {
            get => this.ratePlanReservedField;
            set => this.ratePlanReservedField = value;
        }

        public string RatePlanReservedDescription {
            get => this.ratePlanReservedDescriptionField;
            set => this.ratePlanReservedDescriptionField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> AdultsFree {
            get => this.adultsFreeField;
            set => this.adultsFreeField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ChildsFree {
            get => this.childsFreeField;
            set => this.childsFreeField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqPaymentInformation {
        
        private string creditCardTypeField;
        
        private string creditCardNameField;
        
        private string creditCardNumberField;
        
        private System.Nullable<int> expiredMonthField;
        
        private System.Nullable<int> expiredYearField;
        
        private string paymentReferenceField;
        
        private string paymentTerminalInformationField;
        
        private string movementPosCodeField;
        
        private string paymentSectionCodeField;
        
        private string paymentTypeCodeField;
        
        private RqReceiptInformation receiptInformationField;

        public string CreditCardType {
            get => this.creditCardTypeField;
            set => this.creditCardTypeField = value;
        }

        public string CreditCardName {
            get => this.creditCardNameField;
            set => this.creditCardNameField = value;
        }

        public string CreditCardNumber {
            get => this.creditCardNumberField;
            set => this.creditCardNumberField = value;
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ExpiredMonth {
            get => this.expiredMonthField;
            set => this.expiredMonthField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ExpiredYear {
            get => this.expiredYearField;
            set => this.expiredYearField = value;
        }

        public string PaymentReference {
            get => this.paymentReferenceField;
            set => this.paymentReferenceField = value;
        }

        public string PaymentTerminalInformation {
            get => this.paymentTerminalInformationField;
            set => this.paymentTerminalInformationField = value;
        }

        public string MovementPosCode {
            get => this.movementPosCodeField;
            set => this.movementPosCodeField = value;
        }

        public string PaymentSectionCode {
            get => this.paymentSectionCodeField;
            set => this.paymentSectionCodeField = value;
        }

        public string PaymentTypeCode {
            get => this.paymentTypeCodeField;
            set => this.paymentTypeCodeField = value;
        }

        public RqReceiptInformation ReceiptInformation {
            get => this.receiptInformationField;
            set => this.receiptInformationField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqGroupReservation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqIndividualReservation))]
    public class RqBaseReservation {
        
        private string almeVoUserField;
        
        private string hotelCodeField;
        
        private string marketSegmentCodeField;
        
        private string marketOriginCodeField;
        
        private System.Nullable<System.DateTime> creationDateField;
        
        private ClientInformationData clientInformationField;
        
        private RqPaymentInformation paymentInformationField;
        
        private string commentsField;
        
        private string operationField;
        
        private int orderField;

        public string AlmeVoUser {
            get => this.almeVoUserField;
            set => this.almeVoUserField = value;
        }

        public string HotelCode {
            get => this.hotelCodeField;
            set => this.hotelCodeField = value;
        }

        public string MarketSegmentCode {
            get => this.marketSegmentCodeField;
            set => this.marketSegmentCodeField = value;
        }

        public string MarketOriginCode {
            get => this.marketOriginCodeField;
            set => this.marketOriginCodeField = value;
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> CreationDate {
            get => this.creationDateField;
            set => this.creationDateField = value;
        }

        public ClientInformationData ClientInformation {
            get => this.clientInformationField;
            set => this.clientInformationField = value;
        }

        public RqPaymentInformation PaymentInformation {
            get => this.paymentInformationField;
            set => this.paymentInformationField = value;
        }

        public string Comments {
            get => this.commentsField;
            set => this.commentsField = value;
        }

        public string Operation {
            get => this.operationField;
            set => this.operationField = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Order {
            get => this.orderField;
            set => this.orderField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqGroupReservation : RqBaseReservation {
        
        private string insertAsGroupField;
        
        private System.Nullable<long> groupCodeField;
        
        private System.Nullable<long> groupTypeCodeField;
        
        private string groupNameField;
        
        private string groupExternalReferenceField;
        
        private RqRoomReservation[] roomsReservationListField;
        
        private AdditionalService[] additionalServiceListField;
        
        private RqPaymentDetail[] paymentListField;

        public string InsertAsGroup {
            get => this.insertAsGroupField;
            set => this.insertAsGroupField = value;
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> GroupCode {
            get => this.groupCodeField;
            set => this.groupCodeField = value;
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> GroupTypeCode {
            get => this.groupTypeCodeField;
            set => this.groupTypeCodeField = value;
        }

        public string GroupName {
            get => this.groupNameField;
            set => this.groupNameField = value;
        }

        public string GroupExternalReference {
            get => this.groupExternalReferenceField;
            set => this.groupExternalReferenceField = value;
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("RoomReservation")]
        public RqRoomReservation[] RoomsReservationList {
            get => this.roomsReservationListField;
            set => this.roomsReservationListField = value;
        }

        public AdditionalService[] AdditionalServiceList {
            get => this.additionalServiceListField;
            set => this.additionalServiceListField = value;
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Payment")]
        public RqPaymentDetail[] PaymentList {
            get => this.paymentListField;
            set => this.paymentListField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqIndividualReservation : RqBaseReservation {
        
        private RqRoomReservation roomReservationField;

        public RqRoomReservation RoomReservation {
            get => this.roomReservationField;
            set => this.roomReservationField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqChannelServiceMapping {
        
        private string sectionCodeField;
        
        private string serviceCodeField;

        public string SectionCode {
            get => this.sectionCodeField;
            set => this.sectionCodeField = value;
        }

        public string ServiceCode {
            get => this.serviceCodeField;
            set => this.serviceCodeField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqChannelMapping {
        
        private string entityCodeField;
        
        private string operatorCodeField;
        
        private string priceRateCodeField;
        
        private string roomTypeCodeField;
        
        private string allotmentCodeField;
        
        private string virtualAvailabilityProjectionCodeField;

        private string packageCodeField;
        
        private PMSRatePlans ratePlanCodeField;
        
        private bool exportAvailabilityField;
        
        private bool exportRestrictionsField;
        
        private bool exportPricesField;

        public string EntityCode {
            get => this.entityCodeField;
            set => this.entityCodeField = value;
        }

        public string OperatorCode {
            get => this.operatorCodeField;
            set => this.operatorCodeField = value;
        }

        public string PriceRateCode {
            get => this.priceRateCodeField;
            set => this.priceRateCodeField = value;
        }

        public string RoomTypeCode {
            get => this.roomTypeCodeField;
            set => this.roomTypeCodeField = value;
        }

        public string AllotmentCode {
            get => this.allotmentCodeField;
            set => this.allotmentCodeField = value;
        }

        public string VirtualAvailabilityProjectionCode {
            get => this.virtualAvailabilityProjectionCodeField;
            set => this.virtualAvailabilityProjectionCodeField = value;
        }

        public string PackageCode {
            get => this.packageCodeField;
            set => this.packageCodeField = value;
        }

        public PMSRatePlans RatePlanCode {
            get => this.ratePlanCodeField;
            set => this.ratePlanCodeField = value;
        }
        
        public bool ExportAvailability {
            get => this.exportAvailabilityField;
            set => this.exportAvailabilityField = value;
        }
        
        public bool ExportRestrictions {
            get => this.exportRestrictionsField;
            set => this.exportRestrictionsField = value;
        }
        
        public bool ExportPrices {
            get => this.exportPricesField;
            set => this.exportPricesField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DeadLineDateFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CreationDateFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DepartureDateFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ArrivalDateFilter))]
    public class CompareDateInformation {
        
        private string compareOperatorField;
        
        private System.DateTime date1Field;
        
        private System.Nullable<System.DateTime> date2Field;

        public string CompareOperator {
            get => this.compareOperatorField;
            set => this.compareOperatorField = value;
        }

        public System.DateTime Date1 {
            get => this.date1Field;
            set => this.date1Field = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date2 {
            get => this.date2Field;
            set => this.date2Field = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqUseTypeInformation {
        
        private bool directionField;
        
        private bool entityField;
        
        private bool representativeField;
        
        private bool offShoreField;

        public bool Direction {
            get => this.directionField;
            set => this.directionField = value;
        }

        public bool Entity {
            get => this.entityField;
            set => this.entityField = value;
        }

        public bool Representative {
            get => this.representativeField;
            set => this.representativeField = value;
        }

        public bool OffShore {
            get => this.offShoreField;
            set => this.offShoreField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqCriteriaInformation {
        
        private System.Nullable<bool> anyCriteria1Field;
        
        private string[] criteria1Field;
        
        private System.Nullable<bool> anyCriteria2Field;
        
        private string[] criteria2Field;
        
        private System.Nullable<bool> anyCriteria3Field;
        
        private string[] criteria3Field;
        
        private System.Nullable<bool> anyCriteria4Field;
        
        private string[] criteria4Field;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AnyCriteria1 {
            get => this.anyCriteria1Field;
            set => this.anyCriteria1Field = value;
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Criteria")]
        public string[] Criteria1 {
            get => this.criteria1Field;
            set => this.criteria1Field = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AnyCriteria2 {
            get => this.anyCriteria2Field;
            set => this.anyCriteria2Field = value;
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Criteria")]
        public string[] Criteria2 {
            get => this.criteria2Field;
            set => this.criteria2Field = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AnyCriteria3 {
            get => this.anyCriteria3Field;
            set => this.anyCriteria3Field = value;
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Criteria")]
        public string[] Criteria3 {
            get => this.criteria3Field;
            set => this.criteria3Field = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AnyCriteria4 {
            get => this.anyCriteria4Field;
            set => this.anyCriteria4Field = value;
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Criteria")]
        public string[] Criteria4 {
            get => this.criteria4Field;
            set => this.criteria4Field = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqChannelLinkInformation {
        
        private System.Nullable<bool> anyChannelLinkField;
        
        private string[] channelLinksField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AnyChannelLink {
            get => this.anyChannelLinkField;
            set => this.anyChannelLinkField = value;
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ChannelLink")]
        public string[] ChannelLinks {
            get => this.channelLinksField;
            set => this.channelLinksField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqTypeInformation {
        
        private System.Nullable<bool> anyTypeField;
        
        private string[] typesField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AnyType {
            get => this.anyTypeField;
            set => this.anyTypeField = value;
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Type")]
        public string[] Types {
            get => this.typesField;
            set => this.typesField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqCategoryInformation {
        
        private System.Nullable<bool> anyCategoryField;
        
        private string[] categoriesField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AnyCategory {
            get => this.anyCategoryField;
            set => this.anyCategoryField = value;
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Category")]
        public string[] Categories {
            get => this.categoriesField;
            set => this.categoriesField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqEntityCodeInformation {
        
        private string entityCodeField;
        
        private string externalCodeField;

        public string EntityCode {
            get => this.entityCodeField;
            set => this.entityCodeField = value;
        }

        public string ExternalCode {
            get => this.externalCodeField;
            set => this.externalCodeField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqOperatorInformation {
        
        private bool operatorDataField;
        
        private System.Nullable<bool> stopSaleField;
        
        private System.Nullable<bool> activeField;
        
        private System.Nullable<bool> rateOffShoreField;
        
        private System.Nullable<bool> rateCopyField;
        
        private System.Nullable<bool> packageOffShoreField;
        
        private System.Nullable<bool> packageCopyField;
        
        private System.Nullable<bool> hasOperatorsField;

        public bool OperatorData {
            get => this.operatorDataField;
            set => this.operatorDataField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> StopSale {
            get => this.stopSaleField;
            set => this.stopSaleField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Active {
            get => this.activeField;
            set => this.activeField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RateOffShore {
            get => this.rateOffShoreField;
            set => this.rateOffShoreField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RateCopy {
            get => this.rateCopyField;
            set => this.rateCopyField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> PackageOffShore {
            get => this.packageOffShoreField;
            set => this.packageOffShoreField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> PackageCopy {
            get => this.packageCopyField;
            set => this.packageCopyField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasOperators {
            get => this.hasOperatorsField;
            set => this.hasOperatorsField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqInvoiceInformationInformation {
        
        private System.Nullable<EInvoiceInformation> toInvoiceInformationField;
        
        private System.Nullable<bool> invoicedField;
        
        private System.Nullable<long> invoiceNumberField;
        
        private string invoiceSerialField;
        
        private System.Nullable<bool> externalInvoicedField;
        
        private System.Nullable<long> externalInvoiceNumberField;
        
        private string externalInvoiceSerialField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EInvoiceInformation> ToInvoiceInformation {
            get => this.toInvoiceInformationField;
            set => this.toInvoiceInformationField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Invoiced {
            get => this.invoicedField;
            set => this.invoicedField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> InvoiceNumber {
            get => this.invoiceNumberField;
            set => this.invoiceNumberField = value;
        }

        public string InvoiceSerial {
            get => this.invoiceSerialField;
            set => this.invoiceSerialField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ExternalInvoiced {
            get => this.externalInvoicedField;
            set => this.externalInvoicedField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> ExternalInvoiceNumber {
            get => this.externalInvoiceNumberField;
            set => this.externalInvoiceNumberField = value;
        }

        public string ExternalInvoiceSerial {
            get => this.externalInvoiceSerialField;
            set => this.externalInvoiceSerialField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqMovementInformation {
        
        private System.Nullable<long> movementCodeField;
        
        private System.Nullable<System.DateTime> movementRegistryDateField;
        
        private CompareStrInformation movementIdentifierField;
        
        private CompareStrInformation documentReferenceField;
        
        private System.Nullable<System.Guid> movementIDField;
        
        private System.Nullable<EMovementType> movementTypeField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> MovementCode {
            get => this.movementCodeField;
            set => this.movementCodeField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> MovementRegistryDate {
            get => this.movementRegistryDateField;
            set => this.movementRegistryDateField = value;
        }

        public CompareStrInformation MovementIdentifier {
            get => this.movementIdentifierField;
            set => this.movementIdentifierField = value;
        }

        public CompareStrInformation DocumentReference {
            get => this.documentReferenceField;
            set => this.documentReferenceField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> MovementID {
            get => this.movementIDField;
            set => this.movementIDField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EMovementType> MovementType {
            get => this.movementTypeField;
            set => this.movementTypeField = value;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TitularNameFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoomCodeFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalChannelIdentifierFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalReservationCodeFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EntityCodeFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VoucherFilter))]
    public class CompareStrInformation {
        
        private string compareStrOperatorField;
        
        private string valueField;
        
        private System.Nullable<bool> matchCaseField;

        public string CompareStrOperator {
            get => this.compareStrOperatorField;
            set => this.compareStrOperatorField = value;
        }

        public string Value {
            get => this.valueField;
            set => this.valueField = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> MatchCase {
            get => this.matchCaseField;
            set => this.matchCaseField = value;
        }
    }
}
