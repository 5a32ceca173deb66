using System;

namespace ExternalChannel.DralaTec
{
    #pragma warning disable 1591

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class ResponseReceipt
    {
        
        private long receiptCodeField;
        
        private string receiptSerieField;

        private string nameField;
        
        private string addressField;
        
        private string fiscalCodeField;
        
        private string descriptionField;

        private decimal valueField;
        
        private string currencyCodeField;

        private string currencyDescriptionField;

        public long ReceiptCode
        {
            get
            {
                return this.receiptCodeField;
            }
            set
            {
                this.receiptCodeField = value;
            }
        }

        public string ReceiptSerie
        {
            get
            {
                return this.receiptSerieField;
            }
            set
            {
                this.receiptSerieField = value;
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

        public decimal Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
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

        public string CurrencyDescription
        {
            get
            {
                return this.currencyDescriptionField;
            }
            set
            {
                this.currencyDescriptionField = value;
            }
        }
    }

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class ResponseInvoiceDetail
    {

        private System.DateTime creationDateField;

        private long? invoiceNumberField;

        private string invoiceSerialField;

        private string invoiceNameField;

        private string invoiceAddressField;

        private string invoiceEmailField;

        private string invoiceFiscalNumberField;

        private string invoiceCountryCodeField;

        private decimal? valueBeforeTaxField;

        private decimal? valueAfterTaxField;

        private ResponseInvoiceLine[] invoiceLinesField;

        private ResponseInvoiceTaxLine[] invoiceTaxLinesField;

        public System.DateTime CreationDate
        {
            get
            {
                return this.creationDateField;
            }
            set
            {
                this.creationDateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public long? InvoiceNumber
        {
            get
            {
                return this.invoiceNumberField;
            }
            set
            {
                this.invoiceNumberField = value;
            }
        }

        public string InvoiceSerial
        {
            get
            {
                return this.invoiceSerialField;
            }
            set
            {
                this.invoiceSerialField = value;
            }
        }

        public string InvoiceName
        {
            get
            {
                return this.invoiceNameField;
            }
            set
            {
                this.invoiceNameField = value;
            }
        }

        public string InvoiceAddress
        {
            get
            {
                return this.invoiceAddressField;
            }
            set
            {
                this.invoiceAddressField = value;
            }
        }

        public string InvoiceEmail
        {
            get
            {
                return this.invoiceEmailField;
            }
            set
            {
                this.invoiceEmailField = value;
            }
        }

        public string InvoiceFiscalNumber
        {
            get
            {
                return this.invoiceFiscalNumberField;
            }
            set
            {
                this.invoiceFiscalNumberField = value;
            }
        }

        public string InvoiceCountryCode
        {
            get
            {
                return this.invoiceCountryCodeField;
            }
            set
            {
                this.invoiceCountryCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? ValueBeforeTax
        {
            get
            {
                return this.valueBeforeTaxField;
            }
            set
            {
                this.valueBeforeTaxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? ValueAfterTax
        {
            get
            {
                return this.valueAfterTaxField;
            }
            set
            {
                this.valueAfterTaxField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("InvoiceLine")]
        public ResponseInvoiceLine[] InvoiceLines
        {
            get
            {
                return this.invoiceLinesField;
            }
            set
            {
                this.invoiceLinesField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("InvoiceTaxLine")]
        public ResponseInvoiceTaxLine[] InvoiceTaxLines
        {
            get
            {
                return this.invoiceTaxLinesField;
            }
            set
            {
                this.invoiceTaxLinesField = value;
            }
        }
    }

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class ResponseInvoiceLine
    {

        private string descriptionField;

        private System.DateTime dateField;

        private EInvoiceType typeField;

        private decimal valueField;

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

        public EInvoiceType Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        public decimal Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class ResponseInvoiceTaxLine
    {

        private string descriptionField;

        private decimal valueField;

        private decimal taxPercentField;

        private decimal incidenceField;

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

        public decimal Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        public decimal TaxPercent
        {
            get
            {
                return this.taxPercentField;
            }
            set
            {
                this.taxPercentField = value;
            }
        }

        public decimal Incidence
        {
            get
            {
                return this.incidenceField;
            }
            set
            {
                this.incidenceField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseExternalCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseMovement))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseFindMovement))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseBaseMovement))]
    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class ResponseBaseMovementDetails
    {

        private string accountCodeField;

        private EAccountType? accountTypeField;

        private string sectionCodeField;

        private string sectionDescriptionField;

        private string serviceCodeField;

        private string serviceDescriptionField;

        private string paymentTerminalInformationField;

        private string documentReferenceField;

        private string currencyCodeField;

        private string currencyDescriptionField;

        private string baseCurrencyCodeField;

        private string baseCurrencyDescriptionField;

        private decimal? valueField;

        private decimal? valueOnBaseCurrencyField;

        private long movementCodeField;

        private System.DateTime movementRegistryDateField;

        private System.Guid movementIDField;

        private string movementIdentierField;

        private EMovementType movementTypeField;

        private bool earlyDepositField;

        private bool canceledField;

        private bool correctedField;

        private long? guestCodeField;

        private string noResidenceAccountField;

        private string paymentCodeField;

        private string paymentDescriptionField;

        private string creditCardTypeField;

        private string movementPosCodeField;

        private string extensionField;

        private string movementDescriptionField;

        private string movementOriginField;

        private System.DateTime dateValueField;

        private System.DateTime workDateField;

        private decimal? creditCardCommissionRateField;

        private decimal? exchangeRateField;

        private EInvoiceInformation? toInvoiceInformationField;

        private long? invoiceNumberField;

        private string invoiceSerialField;

        private long? externalInvoiceNumberField;

        private string externalInvoiceSerialField;

        public string AccountCode
        {
            get
            {
                return this.accountCodeField;
            }
            set
            {
                this.accountCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public EAccountType? AccountType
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

        public string SectionCode
        {
            get
            {
                return this.sectionCodeField;
            }
            set
            {
                this.sectionCodeField = value;
            }
        }

        public string SectionDescription
        {
            get
            {
                return this.sectionDescriptionField;
            }
            set
            {
                this.sectionDescriptionField = value;
            }
        }

        public string ServiceCode
        {
            get
            {
                return this.serviceCodeField;
            }
            set
            {
                this.serviceCodeField = value;
            }
        }

        public string ServiceDescription
        {
            get
            {
                return this.serviceDescriptionField;
            }
            set
            {
                this.serviceDescriptionField = value;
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

        public string DocumentReference
        {
            get
            {
                return this.documentReferenceField;
            }
            set
            {
                this.documentReferenceField = value;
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

        public string CurrencyDescription
        {
            get
            {
                return this.currencyDescriptionField;
            }
            set
            {
                this.currencyDescriptionField = value;
            }
        }

        public string BaseCurrencyCode
        {
            get
            {
                return this.baseCurrencyCodeField;
            }
            set
            {
                this.baseCurrencyCodeField = value;
            }
        }

        public string BaseCurrencyDescription
        {
            get
            {
                return this.baseCurrencyDescriptionField;
            }
            set
            {
                this.baseCurrencyDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? ValueOnBaseCurrency
        {
            get
            {
                return this.valueOnBaseCurrencyField;
            }
            set
            {
                this.valueOnBaseCurrencyField = value;
            }
        }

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

        public System.DateTime MovementRegistryDate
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

        public System.Guid MovementID
        {
            get
            {
                return this.movementIDField;
            }
            set
            {
                this.movementIDField = value;
            }
        }

        public string MovementIdentier
        {
            get
            {
                return this.movementIdentierField;
            }
            set
            {
                this.movementIdentierField = value;
            }
        }

        public EMovementType MovementType
        {
            get
            {
                return this.movementTypeField;
            }
            set
            {
                this.movementTypeField = value;
            }
        }

        public bool EarlyDeposit
        {
            get
            {
                return this.earlyDepositField;
            }
            set
            {
                this.earlyDepositField = value;
            }
        }

        public bool Canceled
        {
            get
            {
                return this.canceledField;
            }
            set
            {
                this.canceledField = value;
            }
        }

        public bool Corrected
        {
            get
            {
                return this.correctedField;
            }
            set
            {
                this.correctedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public long? GuestCode
        {
            get
            {
                return this.guestCodeField;
            }
            set
            {
                this.guestCodeField = value;
            }
        }

        public string NoResidenceAccount
        {
            get
            {
                return this.noResidenceAccountField;
            }
            set
            {
                this.noResidenceAccountField = value;
            }
        }

        public string PaymentCode
        {
            get
            {
                return this.paymentCodeField;
            }
            set
            {
                this.paymentCodeField = value;
            }
        }

        public string PaymentDescription
        {
            get
            {
                return this.paymentDescriptionField;
            }
            set
            {
                this.paymentDescriptionField = value;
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

        public string Extension
        {
            get
            {
                return this.extensionField;
            }
            set
            {
                this.extensionField = value;
            }
        }

        public string MovementDescription
        {
            get
            {
                return this.movementDescriptionField;
            }
            set
            {
                this.movementDescriptionField = value;
            }
        }

        public string MovementOrigin
        {
            get
            {
                return this.movementOriginField;
            }
            set
            {
                this.movementOriginField = value;
            }
        }

        public System.DateTime DateValue
        {
            get
            {
                return this.dateValueField;
            }
            set
            {
                this.dateValueField = value;
            }
        }

        public System.DateTime WorkDate
        {
            get
            {
                return this.workDateField;
            }
            set
            {
                this.workDateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? CreditCardCommissionRate
        {
            get
            {
                return this.creditCardCommissionRateField;
            }
            set
            {
                this.creditCardCommissionRateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? ExchangeRate
        {
            get
            {
                return this.exchangeRateField;
            }
            set
            {
                this.exchangeRateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public EInvoiceInformation? ToInvoiceInformation
        {
            get
            {
                return this.toInvoiceInformationField;
            }
            set
            {
                this.toInvoiceInformationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public long? InvoiceNumber
        {
            get
            {
                return this.invoiceNumberField;
            }
            set
            {
                this.invoiceNumberField = value;
            }
        }

        public string InvoiceSerial
        {
            get
            {
                return this.invoiceSerialField;
            }
            set
            {
                this.invoiceSerialField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public long? ExternalInvoiceNumber
        {
            get
            {
                return this.externalInvoiceNumberField;
            }
            set
            {
                this.externalInvoiceNumberField = value;
            }
        }

        public string ExternalInvoiceSerial
        {
            get
            {
                return this.externalInvoiceSerialField;
            }
            set
            {
                this.externalInvoiceSerialField = value;
            }
        }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseExternalCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseMovement))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseFindMovement))]
    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class ResponseBaseMovement : ResponseBaseMovementDetails
    {

        private string reservationCodeField;

        private long? reseCodeField;

        private int? reseYearField;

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
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseMovement))]
    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class ResponseExternalCharge : ResponseBaseMovement
    {

        private int orderField;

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

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class ResponseMovement : ResponseExternalCharge
    {

        private string operationField;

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
    }

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class ResponseFindMovement : ResponseBaseMovement
    {

        private string hotelCodeField;

        private string hotelNameField;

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

        public string HotelName
        {
            get
            {
                return this.hotelNameField;
            }
            set
            {
                this.hotelNameField = value;
            }
        }
    }

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class ResponsePendingMovement
    {

        private System.DateTime dateValueField;

        private EAccountType accountTypeField;

        private string sectionCodeField;

        private string sectionDescriptionField;

        private string serviceCodeField;

        private string serviceDescriptionField;

        private string commentsField;

        private string currencyCodeField;

        private string currencyDescriptionField;

        private decimal? valueBeforeTaxField;

        private decimal? exchangeRateField;

        private decimal? valueAfterTaxField;

        private string baseCurrencyCodeField;

        private string baseCurrencyDescriptionField;

        private decimal? valueBeforeTaxOnBaseCurrencyField;

        private decimal? valueAfterTaxOnBaseCurrencyField;

        private EInvoiceInformation toInvoiceInformationField;

        public System.DateTime DateValue
        {
            get
            {
                return this.dateValueField;
            }
            set
            {
                this.dateValueField = value;
            }
        }

        public EAccountType AccountType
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

        public string SectionCode
        {
            get
            {
                return this.sectionCodeField;
            }
            set
            {
                this.sectionCodeField = value;
            }
        }

        public string SectionDescription
        {
            get
            {
                return this.sectionDescriptionField;
            }
            set
            {
                this.sectionDescriptionField = value;
            }
        }

        public string ServiceCode
        {
            get
            {
                return this.serviceCodeField;
            }
            set
            {
                this.serviceCodeField = value;
            }
        }

        public string ServiceDescription
        {
            get
            {
                return this.serviceDescriptionField;
            }
            set
            {
                this.serviceDescriptionField = value;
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

        public string CurrencyDescription
        {
            get
            {
                return this.currencyDescriptionField;
            }
            set
            {
                this.currencyDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? ValueBeforeTax
        {
            get
            {
                return this.valueBeforeTaxField;
            }
            set
            {
                this.valueBeforeTaxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? ExchangeRate
        {
            get
            {
                return this.exchangeRateField;
            }
            set
            {
                this.exchangeRateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? ValueAfterTax
        {
            get
            {
                return this.valueAfterTaxField;
            }
            set
            {
                this.valueAfterTaxField = value;
            }
        }

        public string BaseCurrencyCode
        {
            get
            {
                return this.baseCurrencyCodeField;
            }
            set
            {
                this.baseCurrencyCodeField = value;
            }
        }

        public string BaseCurrencyDescription
        {
            get
            {
                return this.baseCurrencyDescriptionField;
            }
            set
            {
                this.baseCurrencyDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? ValueBeforeTaxOnBaseCurrency
        {
            get
            {
                return this.valueBeforeTaxOnBaseCurrencyField;
            }
            set
            {
                this.valueBeforeTaxOnBaseCurrencyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? ValueAfterTaxOnBaseCurrency
        {
            get
            {
                return this.valueAfterTaxOnBaseCurrencyField;
            }
            set
            {
                this.valueAfterTaxOnBaseCurrencyField = value;
            }
        }

        public EInvoiceInformation ToInvoiceInformation
        {
            get
            {
                return this.toInvoiceInformationField;
            }
            set
            {
                this.toInvoiceInformationField = value;
            }
        }
    }

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class UpsellItem
    {

        private System.Guid upsellItemIdField;

        private string nameField;

        private string descriptionField;

        private string sectionCodeField;

        private string serviceCodeField;

        private EAccountType accountTypeField;

        private decimal? fixedPriceField;

        private decimal? adultPriceField;

        private decimal? childPriceField;

        private decimal totalPriceField;

        private EServicePriceType priceTypeField;

        private EServiceReservationApply[] reservationApplyField;

        private EServiceGuestApply[] guestsApplyField;

        private bool applyOnCheckOutDayField;

        public System.Guid UpsellItemId
        {
            get
            {
                return this.upsellItemIdField;
            }
            set
            {
                this.upsellItemIdField = value;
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

        public string SectionCode
        {
            get
            {
                return this.sectionCodeField;
            }
            set
            {
                this.sectionCodeField = value;
            }
        }

        public string ServiceCode
        {
            get
            {
                return this.serviceCodeField;
            }
            set
            {
                this.serviceCodeField = value;
            }
        }

        public EAccountType AccountType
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

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? FixedPrice
        {
            get
            {
                return this.fixedPriceField;
            }
            set
            {
                this.fixedPriceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? AdultPrice
        {
            get
            {
                return this.adultPriceField;
            }
            set
            {
                this.adultPriceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public decimal? ChildPrice
        {
            get
            {
                return this.childPriceField;
            }
            set
            {
                this.childPriceField = value;
            }
        }

        public decimal TotalPrice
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

        public EServicePriceType PriceType
        {
            get
            {
                return this.priceTypeField;
            }
            set
            {
                this.priceTypeField = value;
            }
        }

        public EServiceReservationApply[] ReservationApply
        {
            get
            {
                return this.reservationApplyField;
            }
            set
            {
                this.reservationApplyField = value;
            }
        }

        public EServiceGuestApply[] GuestsApply
        {
            get
            {
                return this.guestsApplyField;
            }
            set
            {
                this.guestsApplyField = value;
            }
        }

        public bool ApplyOnCheckOutDay
        {
            get
            {
                return this.applyOnCheckOutDayField;
            }
            set
            {
                this.applyOnCheckOutDayField = value;
            }
        }
    }

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class UpgradePrice
    {

        private System.DateTime dateField;

        private decimal priceField;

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

        public decimal Price
        {
            get
            {
                return this.priceField;
            }
            set
            {
                this.priceField = value;
            }
        }
    }

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class UpgradeRoomType
    {

        private string roomTypeCodeField;

        private System.Guid upgradeIDField;

        private string roomTypeDescriptionField;

        public string RoomTypeCode
        {
            get
            {
                return this.roomTypeCodeField;
            }
            set
            {
                this.roomTypeCodeField = value;
            }
        }

        public System.Guid UpgradeID
        {
            get
            {
                return this.upgradeIDField;
            }
            set
            {
                this.upgradeIDField = value;
            }
        }

        public string RoomTypeDescription
        {
            get
            {
                return this.roomTypeDescriptionField;
            }
            set
            {
                this.roomTypeDescriptionField = value;
            }
        }
    }

    [SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.AlmeVo.com/")]
    public class UpgradeItem
    {

        private UpgradeRoomType roomTypeField;

        private UpgradePrice[] upgradePricesField;

        public UpgradeRoomType RoomType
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

        public UpgradePrice[] UpgradePrices
        {
            get
            {
                return this.upgradePricesField;
            }
            set
            {
                this.upgradePricesField = value;
            }
        }
    }
#pragma warning restore 1591
}
