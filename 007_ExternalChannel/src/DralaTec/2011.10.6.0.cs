using System;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace ExternalChannel.DralaTec
{

[Serializable]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(RqPaymentDetail))]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class RqPaymentCancelation
{
    private long movementCodeField;

    private DateTime movementRegistryDateField;

    private string paymentReferenceField;

    private decimal paymentValueField;

    private string identifierField;

    private long? annulResasonCodeField;

    private string paymentTerminalInformationField;

    private string movementPosCodeField;

    private long? paymentInstallmentField;

    public long MovementCode
    {
        get
        {
            return this.movementCodeField;
        }
        set
        {
            this.movementCodeField = value;
        }
    }

    public DateTime MovementRegistryDate
    {
        get
        {
            return this.movementRegistryDateField;
        }
        set
        {
            this.movementRegistryDateField = value;
        }
    }

    public string PaymentReference
    {
        get
        {
            return this.paymentReferenceField;
        }
        set
        {
            this.paymentReferenceField = value;
        }
    }

    public decimal PaymentValue
    {
        get
        {
            return this.paymentValueField;
        }
        set
        {
            this.paymentValueField = value;
        }
    }

    public string Identifier
    {
        get
        {
            return this.identifierField;
        }
        set
        {
            this.identifierField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public long? AnnulResasonCode
    {
        get
        {
            return this.annulResasonCodeField;
        }
        set
        {
            this.annulResasonCodeField = value;
        }
    }

    public string PaymentTerminalInformation
    {
        get
        {
            return this.paymentTerminalInformationField;
        }
        set
        {
            this.paymentTerminalInformationField = value;
        }
    }

    public string MovementPosCode
    {
        get
        {
            return this.movementPosCodeField;
        }
        set
        {
            this.movementPosCodeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public long? PaymentInstallment
    {
        get
        {
            return this.paymentInstallmentField;
        }
        set
        {
            this.paymentInstallmentField = value;
        }
    }
} ;

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class RqPaymentDetail : RqPaymentCancelation
{
    private string operationField;

    private string paymentSectionCodeField;

    private string paymentTypeCodeField;

    private string accountTypeField;

    private RqReceiptInformation receiptInformationField;

    private string creditCardTypeField;

    private string creditCardNameField;

    private string creditCardNumberField;

    private int? expiredMonthField;

    private int? expiredYearField;

    public string Operation
    {
        get
        {
            return this.operationField;
        }
        set
        {
            this.operationField = value;
        }
    }

    public string PaymentSectionCode
    {
        get
        {
            return this.paymentSectionCodeField;
        }
        set
        {
            this.paymentSectionCodeField = value;
        }
    }

    public string PaymentTypeCode
    {
        get
        {
            return this.paymentTypeCodeField;
        }
        set
        {
            this.paymentTypeCodeField = value;
        }
    }

    public string AccountType
    {
        get
        {
            return this.accountTypeField;
        }
        set
        {
            this.accountTypeField = value;
        }
    }

    public RqReceiptInformation ReceiptInformation
    {
        get
        {
            return this.receiptInformationField;
        }
        set
        {
            this.receiptInformationField = value;
        }
    }

    public string CreditCardType
    {
        get
        {
            return this.creditCardTypeField;
        }
        set
        {
            this.creditCardTypeField = value;
        }
    }

    public string CreditCardName
    {
        get
        {
            return this.creditCardNameField;
        }
        set
        {
            this.creditCardNameField = value;
        }
    }

    public string CreditCardNumber
    {
        get
        {
            return this.creditCardNumberField;
        }
        set
        {
            this.creditCardNumberField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public int? ExpiredMonth
    {
        get
        {
            return this.expiredMonthField;
        }
        set
        {
            this.expiredMonthField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public int? ExpiredYear
    {
        get
        {
            return this.expiredYearField;
        }
        set
        {
            this.expiredYearField = value;
        }
    }
} ;

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class RqReceiptInformation
{
    private string nameField;

    private string addressField;

    private string fiscalCodeField;

    private string descriptionField;

    public string Name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }

    public string Address
    {
        get
        {
            return this.addressField;
        }
        set
        {
            this.addressField = value;
        }
    }

    public string FiscalCode
    {
        get
        {
            return this.fiscalCodeField;
        }
        set
        {
            this.fiscalCodeField = value;
        }
    }

    public string Description
    {
        get
        {
            return this.descriptionField;
        }
        set
        {
            this.descriptionField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(RqGroupCancelation))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(RqIndividualCancelation))]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class RqBaseCancelation
{
    private string hotelCodeField;

    private string almeVoUserField;

    public string HotelCode
    {
        get
        {
            return this.hotelCodeField;
        }
        set
        {
            this.hotelCodeField = value;
        }
    }

    public string AlmeVoUser
    {
        get
        {
            return this.almeVoUserField;
        }
        set
        {
            this.almeVoUserField = value;
        }
    }
}

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class RqGroupCancelation : RqBaseCancelation
{
    private string groupNameField;

    private RqReservationCancelation[] reservationCancelationListField;

    private RqPaymentCancelation[] paymentListField;

    public string GroupName
    {
        get
        {
            return this.groupNameField;
        }
        set
        {
            this.groupNameField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("ReservationCancelation")]
    public RqReservationCancelation[] ReservationCancelationList
    {
        get
        {
            return this.reservationCancelationListField;
        }
        set
        {
            this.reservationCancelationListField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("Payment")]
    public RqPaymentCancelation[] PaymentList
    {
        get
        {
            return this.paymentListField;
        }
        set
        {
            this.paymentListField = value;
        }
    }
}

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class RqIndividualCancelation : RqBaseCancelation
{
    private RqReservationCancelation reservationCancelationField;

    public RqReservationCancelation ReservationCancelation
    {
        get
        {
            return this.reservationCancelationField;
        }
        set
        {
            this.reservationCancelationField = value;
        }
    }
}

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class ReservationIntegrationWarning
{
    private string textField;

    private string commentField;

    public string Text
    {
        get
        {
            return this.textField;
        }
        set
        {
            this.textField = value;
        }
    }

    public string Comment
    {
        get
        {
            return this.commentField;
        }
        set
        {
            this.commentField = value;
        }
    }
}

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class RqDayPriceByGuestType
{
    private decimal priceDayField;

    private int paxNumberField;

    private string pricePaxTypeCodeField;

    private DateTime dateField;

    public decimal PriceDay
    {
        get
        {
            return this.priceDayField;
        }
        set
        {
            this.priceDayField = value;
        }
    }

    public int PaxNumber
    {
        get
        {
            return this.paxNumberField;
        }
        set
        {
            this.paxNumberField = value;
        }
    }

    public string PricePaxTypeCode
    {
        get
        {
            return this.pricePaxTypeCodeField;
        }
        set
        {
            this.pricePaxTypeCodeField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public DateTime Date
    {
        get
        {
            return this.dateField;
        }
        set
        {
            this.dateField = value;
        }
    }
}

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class RqDayPrice
{
    private decimal priceDayField;

    private System.DateTime dateField;

    public decimal PriceDay
    {
        get
        {
            return this.priceDayField;
        }
        set
        {
            this.priceDayField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public System.DateTime Date
    {
        get
        {
            return this.dateField;
        }
        set
        {
            this.dateField = value;
        }
    }
}

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class RqCompanyMiddleman
{
    private string nHEntityCodeField;

    private string codeField;

    private string nameField;

    private string phoneNumberField;

    private string emailField;

    private string fiscalNumberField;

    private string addressField;

    private string cityField;

    private string countryCodeField;

    private string postalCodeField;

    public string NHEntityCode
    {
        get
        {
            return this.nHEntityCodeField;
        }
        set
        {
            this.nHEntityCodeField = value;
        }
    }

    public string Code
    {
        get
        {
            return this.codeField;
        }
        set
        {
            this.codeField = value;
        }
    }

    public string Name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }

    public string PhoneNumber
    {
        get
        {
            return this.phoneNumberField;
        }
        set
        {
            this.phoneNumberField = value;
        }
    }

    public string Email
    {
        get
        {
            return this.emailField;
        }
        set
        {
            this.emailField = value;
        }
    }

    public string FiscalNumber
    {
        get
        {
            return this.fiscalNumberField;
        }
        set
        {
            this.fiscalNumberField = value;
        }
    }

    public string Address
    {
        get
        {
            return this.addressField;
        }
        set
        {
            this.addressField = value;
        }
    }

    public string City
    {
        get
        {
            return this.cityField;
        }
        set
        {
            this.cityField = value;
        }
    }

    public string CountryCode
    {
        get
        {
            return this.countryCodeField;
        }
        set
        {
            this.countryCodeField = value;
        }
    }

    public string PostalCode
    {
        get
        {
            return this.postalCodeField;
        }
        set
        {
            this.postalCodeField = value;
        }
    }
}

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class GeneralServiceIncluded
{
    private string identifierField;

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Identifier
    {
        get
        {
            return this.identifierField;
        }
        set
        {
            this.identifierField = value;
        }
    }
}

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class FixedTaxIncluded
{
    private string identifierField;

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Identifier
    {
        get
        {
            return this.identifierField;
        }
        set
        {
            this.identifierField = value;
        }
    }
}

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class RqRoomReservation
{
    private int? taxSchemaField;

    private bool? cityTaxIncludedField;

    private bool? taxIncludedField;

    private bool? fixTaxIncludedField;

    private FixedTaxIncluded[] specificFixTaxIncludedField;

    private bool? generalServicesIncludedField;

    private GeneralServiceIncluded[] specificGeneralServicesIncludedField;

    private int adultsField;

    private int childsField;

    private int? babiesField;

    private int[] agesField;

    private DateTime? checkInField;

    private DateTime? checkOutField;

    private string marketSegmentCodeField;

    private string marketOriginCodeField;

    private string entityCodeField;

    private string entityOfferField;

    private string operatorCodeField;

    private string packageCodeField;

    private string priceRateCodeField;

    private string ratePlanField;

    private string roomTypeField;

    private string roomTypeOccupedField;

    private decimal? totalPriceField;

    private string currencyCodeField;

    private string availableField;

    private string voucherField;

    private string referenceField;

    private string commentsField;

    private string depositTypeField;

    private decimal? depositValueField;

    private bool depositPaidField;

    private DateTime? deadLineDateField;

    private DateTime? depositDateToPaidField;

    private string propertyManagementTypeCodeField;

    private string externalReservationCodeField;

    private int? externalChannelCodeField;

    private string externalChannelIdentifierField;

    private string invoiceInstructionField;

    private long? arrivalFlightCodeField;

    private long? departureFlightCodeField;

    private string confirmationStateField;

    private ReservationContact contactField;

    private Contact vendorField;

    private Contact internalVendorField;

    private RqCompanyMiddleman companyMiddlemanField;

    private ClientInformationData[] guestListField;

    private string roomRequirementCode1Field;

    private string roomRequirementCode2Field;

    private string roomRequirementCode3Field;

    private ComplexRatePlan[] complexRatePlanListField;

    private RqDayPrice[] dailyPricesField;

    private RqDayPriceByGuestType[] dailyPricesByGuestTypeField;

    private AdditionalService[] additionalServiceListField;

    private ReservationIntegrationWarning[] reservationIntegrationWarningListField;

    private long? specialsCodeField;

    private long? guaranteeCodeField;

    private long? movementCodeField;

    private DateTime? movementRegistryDateField;

    private RqPaymentDetail[] paymentListField;

    private string reservationCodeField;

    private long? reseCodeField;

    private int? reseYearField;

    private int? adultsFreeField;

    private int? childsFreeField;

    private bool? allowPreCheckInField;

    private string[] incrementalCommentsField;

    private bool? checkReservationPriceField;

    private string fixReservationPriceField;

    private string invalidCheckPriceActionField;

    private string operationField;

    private long? cancelationTypeField;

    private int orderField;

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public int? TaxSchema
    {
        get
        {
            return this.taxSchemaField;
        }
        set
        {
            this.taxSchemaField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public bool? CityTaxIncluded
    {
        get
        {
            return this.cityTaxIncludedField;
        }
        set
        {
            this.cityTaxIncludedField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public bool? TaxIncluded
    {
        get
        {
            return this.taxIncludedField;
        }
        set
        {
            this.taxIncludedField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public bool? FixTaxIncluded
    {
        get
        {
            return this.fixTaxIncludedField;
        }
        set
        {
            this.fixTaxIncludedField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("FixedTax")]
    public FixedTaxIncluded[] SpecificFixTaxIncluded
    {
        get
        {
            return this.specificFixTaxIncludedField;
        }
        set
        {
            this.specificFixTaxIncludedField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public bool? GeneralServicesIncluded
    {
        get
        {
            return this.generalServicesIncludedField;
        }
        set
        {
            this.generalServicesIncludedField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("GeneralService")]
    public GeneralServiceIncluded[] SpecificGeneralServicesIncluded
    {
        get
        {
            return this.specificGeneralServicesIncludedField;
        }
        set
        {
            this.specificGeneralServicesIncludedField = value;
        }
    }

    public int Adults
    {
        get
        {
            return this.adultsField;
        }
        set
        {
            this.adultsField = value;
        }
    }

    public int Childs
    {
        get
        {
            return this.childsField;
        }
        set
        {
            this.childsField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public int? Babies
    {
        get
        {
            return this.babiesField;
        }
        set
        {
            this.babiesField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("Age", IsNullable = false)]
    public int[] Ages
    {
        get
        {
            return this.agesField;
        }
        set
        {
            this.agesField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public DateTime? CheckIn
    {
        get
        {
            return this.checkInField;
        }
        set
        {
            this.checkInField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public DateTime? CheckOut
    {
        get
        {
            return this.checkOutField;
        }
        set
        {
            this.checkOutField = value;
        }
    }

    public string MarketSegmentCode
    {
        get
        {
            return this.marketSegmentCodeField;
        }
        set
        {
            this.marketSegmentCodeField = value;
        }
    }

    public string MarketOriginCode
    {
        get
        {
            return this.marketOriginCodeField;
        }
        set
        {
            this.marketOriginCodeField = value;
        }
    }

    public string EntityCode
    {
        get
        {
            return this.entityCodeField;
        }
        set
        {
            this.entityCodeField = value;
        }
    }

    public string EntityOffer
    {
        get
        {
            return this.entityOfferField;
        }
        set
        {
            this.entityOfferField = value;
        }
    }

    public string OperatorCode
    {
        get
        {
            return this.operatorCodeField;
        }
        set
        {
            this.operatorCodeField = value;
        }
    }

    public string PackageCode
    {
        get
        {
            return this.packageCodeField;
        }
        set
        {
            this.packageCodeField = value;
        }
    }

    public string PriceRateCode
    {
        get
        {
            return this.priceRateCodeField;
        }
        set
        {
            this.priceRateCodeField = value;
        }
    }

    public string RatePlan
    {
        get
        {
            return this.ratePlanField;
        }
        set
        {
            this.ratePlanField = value;
        }
    }

    public string RoomType
    {
        get
        {
            return this.roomTypeField;
        }
        set
        {
            this.roomTypeField = value;
        }
    }

    public string RoomTypeOccuped
    {
        get
        {
            return this.roomTypeOccupedField;
        }
        set
        {
            this.roomTypeOccupedField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public decimal? TotalPrice
    {
        get
        {
            return this.totalPriceField;
        }
        set
        {
            this.totalPriceField = value;
        }
    }

    public string CurrencyCode
    {
        get
        {
            return this.currencyCodeField;
        }
        set
        {
            this.currencyCodeField = value;
        }
    }

    public string Available
    {
        get
        {
            return this.availableField;
        }
        set
        {
            this.availableField = value;
        }
    }

    public string Voucher
    {
        get
        {
            return this.voucherField;
        }
        set
        {
            this.voucherField = value;
        }
    }

    public string Reference
    {
        get
        {
            return this.referenceField;
        }
        set
        {
            this.referenceField = value;
        }
    }

    public string Comments
    {
        get
        {
            return this.commentsField;
        }
        set
        {
            this.commentsField = value;
        }
    }

    public string DepositType
    {
        get
        {
            return this.depositTypeField;
        }
        set
        {
            this.depositTypeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public decimal? DepositValue
    {
        get
        {
            return this.depositValueField;
        }
        set
        {
            this.depositValueField = value;
        }
    }

    public bool DepositPaid
    {
        get
        {
            return this.depositPaidField;
        }
        set
        {
            this.depositPaidField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public DateTime? DeadLineDate
    {
        get
        {
            return this.deadLineDateField;
        }
        set
        {
            this.deadLineDateField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public DateTime? DepositDateToPaid
    {
        get
        {
            return this.depositDateToPaidField;
        }
        set
        {
            this.depositDateToPaidField = value;
        }
    }

    public string PropertyManagementTypeCode
    {
        get
        {
            return this.propertyManagementTypeCodeField;
        }
        set
        {
            this.propertyManagementTypeCodeField = value;
        }
    }

    public string ExternalReservationCode
    {
        get
        {
            return this.externalReservationCodeField;
        }
        set
        {
            this.externalReservationCodeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public int? ExternalChannelCode
    {
        get
        {
            return this.externalChannelCodeField;
        }
        set
        {
            this.externalChannelCodeField = value;
        }
    }

    public string ExternalChannelIdentifier
    {
        get
        {
            return this.externalChannelIdentifierField;
        }
        set
        {
            this.externalChannelIdentifierField = value;
        }
    }

    public string InvoiceInstruction
    {
        get
        {
            return this.invoiceInstructionField;
        }
        set
        {
            this.invoiceInstructionField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public long? ArrivalFlightCode
    {
        get
        {
            return this.arrivalFlightCodeField;
        }
        set
        {
            this.arrivalFlightCodeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public long? DepartureFlightCode
    {
        get
        {
            return this.departureFlightCodeField;
        }
        set
        {
            this.departureFlightCodeField = value;
        }
    }

    public string ConfirmationState
    {
        get
        {
            return this.confirmationStateField;
        }
        set
        {
            this.confirmationStateField = value;
        }
    }

    public ReservationContact Contact
    {
        get
        {
            return this.contactField;
        }
        set
        {
            this.contactField = value;
        }
    }

    public Contact Vendor
    {
        get
        {
            return this.vendorField;
        }
        set
        {
            this.vendorField = value;
        }
    }

    public Contact InternalVendor
    {
        get
        {
            return this.internalVendorField;
        }
        set
        {
            this.internalVendorField = value;
        }
    }

    public RqCompanyMiddleman CompanyMiddleman
    {
        get
        {
            return this.companyMiddlemanField;
        }
        set
        {
            this.companyMiddlemanField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("ClientInformation")]
    public ClientInformationData[] GuestList
    {
        get
        {
            return this.guestListField;
        }
        set
        {
            this.guestListField = value;
        }
    }

    public string RoomRequirementCode1
    {
        get
        {
            return this.roomRequirementCode1Field;
        }
        set
        {
            this.roomRequirementCode1Field = value;
        }
    }

    public string RoomRequirementCode2
    {
        get
        {
            return this.roomRequirementCode2Field;
        }
        set
        {
            this.roomRequirementCode2Field = value;
        }
    }

    public string RoomRequirementCode3
    {
        get
        {
            return this.roomRequirementCode3Field;
        }
        set
        {
            this.roomRequirementCode3Field = value;
        }
    }

    public ComplexRatePlan[] ComplexRatePlanList
    {
        get
        {
            return this.complexRatePlanListField;
        }
        set
        {
            this.complexRatePlanListField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("DayPrice")]
    public RqDayPrice[] DailyPrices
    {
        get
        {
            return this.dailyPricesField;
        }
        set
        {
            this.dailyPricesField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("DayPriceByGuestType")]
    public RqDayPriceByGuestType[] DailyPricesByGuestType
    {
        get
        {
            return this.dailyPricesByGuestTypeField;
        }
        set
        {
            this.dailyPricesByGuestTypeField = value;
        }
    }

    public AdditionalService[] AdditionalServiceList
    {
        get
        {
            return this.additionalServiceListField;
        }
        set
        {
            this.additionalServiceListField = value;
        }
    }

    public ReservationIntegrationWarning[] ReservationIntegrationWarningList
    {
        get
        {
            return this.reservationIntegrationWarningListField;
        }
        set
        {
            this.reservationIntegrationWarningListField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public long? SpecialsCode
    {
        get
        {
            return this.specialsCodeField;
        }
        set
        {
            this.specialsCodeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public long? GuaranteeCode
    {
        get
        {
            return this.guaranteeCodeField;
        }
        set
        {
            this.guaranteeCodeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public long? MovementCode
    {
        get
        {
            return this.movementCodeField;
        }
        set
        {
            this.movementCodeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public DateTime? MovementRegistryDate
    {
        get
        {
            return this.movementRegistryDateField;
        }
        set
        {
            this.movementRegistryDateField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("Payment")]
    public RqPaymentDetail[] PaymentList
    {
        get
        {
            return this.paymentListField;
        }
        set
        {
            this.paymentListField = value;
        }
    }

    public string ReservationCode
    {
        get
        {
            return this.reservationCodeField;
        }
        set
        {
            this.reservationCodeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public long? ReseCode
    {
        get
        {
            return this.reseCodeField;
        }
        set
        {
            this.reseCodeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public int? ReseYear
    {
        get
        {
            return this.reseYearField;
        }
        set
        {
            this.reseYearField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public int? AdultsFree
    {
        get
        {
            return this.adultsFreeField;
        }
        set
        {
            this.adultsFreeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public int? ChildsFree
    {
        get
        {
            return this.childsFreeField;
        }
        set
        {
            this.childsFreeField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public bool? AllowPreCheckIn
    {
        get
        {
            return this.allowPreCheckInField;
        }
        set
        {
            this.allowPreCheckInField = value;
        }
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("Comment")]
    public string[] IncrementalComments
    {
        get
        {
            return this.incrementalCommentsField;
        }
        set
        {
            this.incrementalCommentsField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public bool? CheckReservationPrice
    {
        get
        {
            return this.checkReservationPriceField;
        }
        set
        {
            this.checkReservationPriceField = value;
        }
    }

    public string FixReservationPrice
    {
        get
        {
            return this.fixReservationPriceField;
        }
        set
        {
            this.fixReservationPriceField = value;
        }
    }

    public string InvalidCheckPriceAction
    {
        get
        {
            return this.invalidCheckPriceActionField;
        }
        set
        {
            this.invalidCheckPriceActionField = value;
        }
    }

    public string Operation
    {
        get
        {
            return this.operationField;
        }
        set
        {
            this.operationField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public long? CancelationType
    {
        get
        {
            return this.cancelationTypeField;
        }
        set
        {
            this.cancelationTypeField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public int Order
    {
        get
        {
            return this.orderField;
        }
        set
        {
            this.orderField = value;
        }
    }
}

[Serializable]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(Contact))]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class ReservationContact
{
    private string nameField;

    private string phoneField;

    private string faxField;

    private string emailField;

    public string Name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }

    public string Phone
    {
        get
        {
            return this.phoneField;
        }
        set
        {
            this.phoneField = value;
        }
    }

    public string Fax
    {
        get
        {
            return this.faxField;
        }
        set
        {
            this.faxField = value;
        }
    }

    public string Email
    {
        get
        {
            return this.emailField;
        }
        set
        {
            this.emailField = value;
        }
    }
}

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
public class Contact : ReservationContact
{
    private int? contactCodeField;

    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public int? ContactCode
    {
        get
        {
            return this.contactCodeField;
        }
        set
        {
            this.contactCodeField = value;
        }
    }
}
}
