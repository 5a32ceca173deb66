namespace WSCloudSupport.WSAlmeVoCloud {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskReservationInvoiceLine {
        
        private System.DateTime dateField;
        
        private DocumentDetail typeField;
        
        private string descriptionField;
        
        private decimal valueField;
        
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public DocumentDetail Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public decimal Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskReservationInvoice {
        
        private System.DateTime creationDateField;
        
        private System.Guid invoiceIdField;
        
        private string invoiceSerialField;
        
        private KioskReservationInvoiceLine[] linesField;
        
        private KioskReservationInvoiceTaxLine[] taxesField;
        
        private decimal totalGrossField;
        
        private decimal totalNetField;
        
        private decimal cityTaxField;
        
        public System.DateTime CreationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
            }
        }
        
        public System.Guid InvoiceId {
            get {
                return this.invoiceIdField;
            }
            set {
                this.invoiceIdField = value;
            }
        }
        
        public string InvoiceSerial {
            get {
                return this.invoiceSerialField;
            }
            set {
                this.invoiceSerialField = value;
            }
        }
        
        public KioskReservationInvoiceLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
        
        public KioskReservationInvoiceTaxLine[] Taxes {
            get {
                return this.taxesField;
            }
            set {
                this.taxesField = value;
            }
        }
        
        public decimal TotalGross {
            get {
                return this.totalGrossField;
            }
            set {
                this.totalGrossField = value;
            }
        }
        
        public decimal TotalNet {
            get {
                return this.totalNetField;
            }
            set {
                this.totalNetField = value;
            }
        }
        
        public decimal CityTax {
            get {
                return this.cityTaxField;
            }
            set {
                this.cityTaxField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskReservationUpsellItem {
        
        private System.Guid upsellItemIdField;
        
        private string nameField;
        
        private string abbreviationField;
        
        private string descriptionField;
        
        private System.Nullable<System.Guid> serviceByDepartmentIdField;
        
        private decimal priceField;
        
        private System.Nullable<decimal> priceChildField;
        
        private System.Nullable<decimal> priceInfantField;
        
        private string priceOptionField;
        
        private string imageIdField;
        
        private string imageField;
        
        public System.Guid UpsellItemId {
            get {
                return this.upsellItemIdField;
            }
            set {
                this.upsellItemIdField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Abbreviation {
            get {
                return this.abbreviationField;
            }
            set {
                this.abbreviationField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> ServiceByDepartmentId {
            get {
                return this.serviceByDepartmentIdField;
            }
            set {
                this.serviceByDepartmentIdField = value;
            }
        }
        
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PriceChild {
            get {
                return this.priceChildField;
            }
            set {
                this.priceChildField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PriceInfant {
            get {
                return this.priceInfantField;
            }
            set {
                this.priceInfantField = value;
            }
        }
        
        public string PriceOption {
            get {
                return this.priceOptionField;
            }
            set {
                this.priceOptionField = value;
            }
        }
        
        public string ImageId {
            get {
                return this.imageIdField;
            }
            set {
                this.imageIdField = value;
            }
        }
        
        public string Image {
            get {
                return this.imageField;
            }
            set {
                this.imageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskReservationAccountLineInfo {
        
        private System.Guid identifierField;
        
        private EntrieType typeField;
        
        private System.DateTime dateField;
        
        private string descriptionField;
        
        private string departmentField;
        
        private decimal valueField;
        
        private short categoryIdField;
        
        private string categoryDescriptionField;
        
        private bool priceRateChargeField;
        
        public System.Guid Identifier {
            get {
                return this.identifierField;
            }
            set {
                this.identifierField = value;
            }
        }
        
        public EntrieType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string Department {
            get {
                return this.departmentField;
            }
            set {
                this.departmentField = value;
            }
        }
        
        public decimal Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        public short CategoryId {
            get {
                return this.categoryIdField;
            }
            set {
                this.categoryIdField = value;
            }
        }
        
        public string CategoryDescription {
            get {
                return this.categoryDescriptionField;
            }
            set {
                this.categoryDescriptionField = value;
            }
        }
        
        public bool PriceRateCharge {
            get {
                return this.priceRateChargeField;
            }
            set {
                this.priceRateChargeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskReservationAccountInfo {
        
        private KioskReservationAccountLineInfo[] movementsField;
        
        private decimal totalCreditsField;
        
        private decimal totalDebitsField;
        
        private decimal pendingValueField;
        
        public KioskReservationAccountLineInfo[] Movements {
            get {
                return this.movementsField;
            }
            set {
                this.movementsField = value;
            }
        }
        
        public decimal TotalCredits {
            get {
                return this.totalCreditsField;
            }
            set {
                this.totalCreditsField = value;
            }
        }
        
        public decimal TotalDebits {
            get {
                return this.totalDebitsField;
            }
            set {
                this.totalDebitsField = value;
            }
        }
        
        public decimal PendingValue {
            get {
                return this.pendingValueField;
            }
            set {
                this.pendingValueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskRoomInfo {
        
        private System.Guid roomIdField;
        
        private System.Guid roomTypeIdField;
        
        private string roomTypeDescriptionField;
        
        private string roomNameField;
        
        private RoomStatus statusField;
        
        public System.Guid RoomId {
            get {
                return this.roomIdField;
            }
            set {
                this.roomIdField = value;
            }
        }
        
        public System.Guid RoomTypeId {
            get {
                return this.roomTypeIdField;
            }
            set {
                this.roomTypeIdField = value;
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
        
        public string RoomName {
            get {
                return this.roomNameField;
            }
            set {
                this.roomNameField = value;
            }
        }
        
        public RoomStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskReservationAddress {
        
        private string address1Field;
        
        private string address2Field;
        
        private string locationField;
        
        private string cityField;
        
        private string postalCodeField;
        
        private string countryField;
        
        public string Address1 {
            get {
                return this.address1Field;
            }
            set {
                this.address1Field = value;
            }
        }
        
        public string Address2 {
            get {
                return this.address2Field;
            }
            set {
                this.address2Field = value;
            }
        }
        
        public string Location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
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
        
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskReservationGuest {
        
        private System.Guid guestIdField;
        
        private string firstNameField;
        
        private string lastNameField;
        
        private string telephoneField;
        
        private string emailField;
        
        private string nationalityField;
        
        private System.Nullable<System.DateTime> birthdayField;
        
        private System.Nullable<GenderType> genderField;
        
        private KioskReservationAddress addressField;
        
        private bool holderField;
        
        private string passportNumberField;
        
        private string passportCountryField;
        
        private System.Nullable<System.DateTime> passportIssueField;
        
        private System.Nullable<System.DateTime> passportExpirationField;
        
        private string identityNumberField;
        
        private string identityCountryField;
        
        private System.Nullable<System.DateTime> identityIssueField;
        
        private System.Nullable<System.DateTime> identityExpirationField;
        
        private string licenseNumberField;
        
        private string licenseCountryField;
        
        private System.Nullable<System.DateTime> licenseIssueField;
        
        private System.Nullable<System.DateTime> licenseExpirationField;
        
        private string fiscalNumberField;
        
        private string guestDocumentImageField;
        
        private string guestAgeField;
        
        private KioskReservationGuestCompany companyField;
        
        public System.Guid GuestId {
            get {
                return this.guestIdField;
            }
            set {
                this.guestIdField = value;
            }
        }
        
        public string FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }
        
        public string LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
            }
        }
        
        public string Telephone {
            get {
                return this.telephoneField;
            }
            set {
                this.telephoneField = value;
            }
        }
        
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public string Nationality {
            get {
                return this.nationalityField;
            }
            set {
                this.nationalityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Birthday {
            get {
                return this.birthdayField;
            }
            set {
                this.birthdayField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<GenderType> Gender {
            get {
                return this.genderField;
            }
            set {
                this.genderField = value;
            }
        }
        
        public KioskReservationAddress Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        public bool Holder {
            get {
                return this.holderField;
            }
            set {
                this.holderField = value;
            }
        }
        
        public string PassportNumber {
            get {
                return this.passportNumberField;
            }
            set {
                this.passportNumberField = value;
            }
        }
        
        public string PassportCountry {
            get {
                return this.passportCountryField;
            }
            set {
                this.passportCountryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PassportIssue {
            get {
                return this.passportIssueField;
            }
            set {
                this.passportIssueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PassportExpiration {
            get {
                return this.passportExpirationField;
            }
            set {
                this.passportExpirationField = value;
            }
        }
        
        public string IdentityNumber {
            get {
                return this.identityNumberField;
            }
            set {
                this.identityNumberField = value;
            }
        }
        
        public string IdentityCountry {
            get {
                return this.identityCountryField;
            }
            set {
                this.identityCountryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> IdentityIssue {
            get {
                return this.identityIssueField;
            }
            set {
                this.identityIssueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> IdentityExpiration {
            get {
                return this.identityExpirationField;
            }
            set {
                this.identityExpirationField = value;
            }
        }
        
        public string LicenseNumber {
            get {
                return this.licenseNumberField;
            }
            set {
                this.licenseNumberField = value;
            }
        }
        
        public string LicenseCountry {
            get {
                return this.licenseCountryField;
            }
            set {
                this.licenseCountryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LicenseIssue {
            get {
                return this.licenseIssueField;
            }
            set {
                this.licenseIssueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LicenseExpiration {
            get {
                return this.licenseExpirationField;
            }
            set {
                this.licenseExpirationField = value;
            }
        }
        
        public string FiscalNumber {
            get {
                return this.fiscalNumberField;
            }
            set {
                this.fiscalNumberField = value;
            }
        }
        
        public string GuestDocumentImage {
            get {
                return this.guestDocumentImageField;
            }
            set {
                this.guestDocumentImageField = value;
            }
        }
        
        public string GuestAge {
            get {
                return this.guestAgeField;
            }
            set {
                this.guestAgeField = value;
            }
        }
        
        public KioskReservationGuestCompany Company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskReservationPriceInfo {
        
        private System.DateTime dateField;
        
        private decimal priceField;
        
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskRoomTypePriceInfo {
        
        private System.Nullable<short> pensionModeField;
        
        private string pensionModeDescriptionField;
        
        private System.Nullable<System.Guid> priceRateIdField;
        
        private string priceRateDescriptionField;
        
        private KioskRoomTypeInfo roomTypeField;
        
        private KioskReservationPriceInfo[] pricesField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<short> PensionMode {
            get {
                return this.pensionModeField;
            }
            set {
                this.pensionModeField = value;
            }
        }
        
        public string PensionModeDescription {
            get {
                return this.pensionModeDescriptionField;
            }
            set {
                this.pensionModeDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> PriceRateId {
            get {
                return this.priceRateIdField;
            }
            set {
                this.priceRateIdField = value;
            }
        }
        
        public string PriceRateDescription {
            get {
                return this.priceRateDescriptionField;
            }
            set {
                this.priceRateDescriptionField = value;
            }
        }
        
        public KioskRoomTypeInfo RoomType {
            get {
                return this.roomTypeField;
            }
            set {
                this.roomTypeField = value;
            }
        }
        
        public KioskReservationPriceInfo[] Prices {
            get {
                return this.pricesField;
            }
            set {
                this.pricesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoomTypesBookingInfo))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskRoomTypeInfo {
        
        private System.Guid roomTypeIdField;
        
        private string roomTypeAbreviationField;
        
        private string roomTypeDescriptionField;
        
        private string roomTypeCommentsField;
        
        private short minPersonsField;
        
        private short maxPersonsField;
        
        private string imageIdField;
        
        private string imageField;
        
        public System.Guid RoomTypeId {
            get {
                return this.roomTypeIdField;
            }
            set {
                this.roomTypeIdField = value;
            }
        }
        
        public string RoomTypeAbreviation {
            get {
                return this.roomTypeAbreviationField;
            }
            set {
                this.roomTypeAbreviationField = value;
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
        
        public string RoomTypeComments {
            get {
                return this.roomTypeCommentsField;
            }
            set {
                this.roomTypeCommentsField = value;
            }
        }
        
        public short MinPersons {
            get {
                return this.minPersonsField;
            }
            set {
                this.minPersonsField = value;
            }
        }
        
        public short MaxPersons {
            get {
                return this.maxPersonsField;
            }
            set {
                this.maxPersonsField = value;
            }
        }
        
        public string ImageId {
            get {
                return this.imageIdField;
            }
            set {
                this.imageIdField = value;
            }
        }
        
        public string Image {
            get {
                return this.imageField;
            }
            set {
                this.imageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class RoomTypesBookingInfo : KioskRoomTypeInfo {
        
        private short basePersonsField;
        
        private short validatePersonsField;
        
        private bool activeField;
        
        private string keyField;
        
        public short BasePersons {
            get {
                return this.basePersonsField;
            }
            set {
                this.basePersonsField = value;
            }
        }
        
        public short ValidatePersons {
            get {
                return this.validatePersonsField;
            }
            set {
                this.validatePersonsField = value;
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
        
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskReservationDetail {
        
        private string reservationNameField;
        
        private ReservationState statusField;
        
        private System.DateTime arrivalField;
        
        private System.DateTime departureField;
        
        private int paxsField;
        
        private string sPaxsField;
        
        private bool hideRateField;
        
        private System.Guid reservationIdField;
        
        private KioskRoomTypeInfo reservedRoomTypeField;
        
        private KioskRoomTypeInfo occupedRoomTypeField;
        
        private KioskRoomTypePriceInfo[] pricesField;
        
        private KioskReservationGuest[] guestsField;
        
        private KioskRoomInfo roomField;
        
        private KioskReservationAccountInfo accountField;
        
        private KioskReservationUpsellItem[] upsellItemsField;
        
        private KioskReservationUpsellItem[] usedUpsellItemsField;
        
        private KioskReservationInvoice[] invoicesField;
        
        private CheckInAuthorize checkInAuthorizationField;
        
        private bool noRoomsAvailableField;
        
        public string ReservationName {
            get {
                return this.reservationNameField;
            }
            set {
                this.reservationNameField = value;
            }
        }
        
        public ReservationState Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public System.DateTime Arrival {
            get {
                return this.arrivalField;
            }
            set {
                this.arrivalField = value;
            }
        }
        
        public System.DateTime Departure {
            get {
                return this.departureField;
            }
            set {
                this.departureField = value;
            }
        }
        
        public int Paxs {
            get {
                return this.paxsField;
            }
            set {
                this.paxsField = value;
            }
        }
        
        public string sPaxs {
            get {
                return this.sPaxsField;
            }
            set {
                this.sPaxsField = value;
            }
        }
        
        public bool HideRate {
            get {
                return this.hideRateField;
            }
            set {
                this.hideRateField = value;
            }
        }
        
        public System.Guid ReservationId {
            get {
                return this.reservationIdField;
            }
            set {
                this.reservationIdField = value;
            }
        }
        
        public KioskRoomTypeInfo ReservedRoomType {
            get {
                return this.reservedRoomTypeField;
            }
            set {
                this.reservedRoomTypeField = value;
            }
        }
        
        public KioskRoomTypeInfo OccupedRoomType {
            get {
                return this.occupedRoomTypeField;
            }
            set {
                this.occupedRoomTypeField = value;
            }
        }
        
        public KioskRoomTypePriceInfo[] Prices {
            get {
                return this.pricesField;
            }
            set {
                this.pricesField = value;
            }
        }
        
        public KioskReservationGuest[] Guests {
            get {
                return this.guestsField;
            }
            set {
                this.guestsField = value;
            }
        }
        
        public KioskRoomInfo Room {
            get {
                return this.roomField;
            }
            set {
                this.roomField = value;
            }
        }
        
        public KioskReservationAccountInfo Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        public KioskReservationUpsellItem[] UpsellItems {
            get {
                return this.upsellItemsField;
            }
            set {
                this.upsellItemsField = value;
            }
        }
        
        public KioskReservationUpsellItem[] UsedUpsellItems {
            get {
                return this.usedUpsellItemsField;
            }
            set {
                this.usedUpsellItemsField = value;
            }
        }
        
        public KioskReservationInvoice[] Invoices {
            get {
                return this.invoicesField;
            }
            set {
                this.invoicesField = value;
            }
        }
        
        public CheckInAuthorize CheckInAuthorization {
            get {
                return this.checkInAuthorizationField;
            }
            set {
                this.checkInAuthorizationField = value;
            }
        }
        
        public bool NoRoomsAvailable {
            get {
                return this.noRoomsAvailableField;
            }
            set {
                this.noRoomsAvailableField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class KioskReservationInfo {
        
        private string reservationGroupNameField;
        
        private string reservationNameField;
        
        private System.Guid reservationIdField;
        
        private ReservationState statusField;
        
        private string holderNameField;
        
        private System.DateTime arrivalDateField;
        
        private System.DateTime departureDateField;
        
        private int paxsField;
        
        private string reservedRoomTypeField;
        
        public string ReservationGroupName {
            get {
                return this.reservationGroupNameField;
            }
            set {
                this.reservationGroupNameField = value;
            }
        }
        
        public string ReservationName {
            get {
                return this.reservationNameField;
            }
            set {
                this.reservationNameField = value;
            }
        }
        
        public System.Guid ReservationId {
            get {
                return this.reservationIdField;
            }
            set {
                this.reservationIdField = value;
            }
        }
        
        public ReservationState Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string HolderName {
            get {
                return this.holderNameField;
            }
            set {
                this.holderNameField = value;
            }
        }
        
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
        
        public int Paxs {
            get {
                return this.paxsField;
            }
            set {
                this.paxsField = value;
            }
        }
        
        public string ReservedRoomType {
            get {
                return this.reservedRoomTypeField;
            }
            set {
                this.reservedRoomTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseContract))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WebExpressDetailInfoContract))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WebExpressDetailInfoItemContract))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WebExpressDailyInfoContract))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public abstract partial class BaseObject {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WebExpressDetailInfoContract))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WebExpressDetailInfoItemContract))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WebExpressDailyInfoContract))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class BaseContract : BaseObject {
        
        private System.DateTime lastModifiedField;
        
        private object idField;
        
        public System.DateTime LastModified {
            get {
                return this.lastModifiedField;
            }
            set {
                this.lastModifiedField = value;
            }
        }
        
        public object Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://AlmeVo/Web/Services/")]
    public partial class WebExpressDetailInfoContract : BaseContract {
        
        private string urlField;
        
        private System.DateTime fromField;
        
        private System.DateTime toField;
        
        private System.Guid rateIdField;
        
        private short adultsField;
        
        private short childsField;
        
        private string rateDescriptionField;
        
        private string currencyField;
        
        private string currencySymbolField;
        
        private ShowPriceType displayPriceTypeField;
        
        private WebExpressDetailInfoItemContract[] itemsField;
        
        public string Url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
            }
        }
        
        public System.DateTime From {
            get {
                return this.fromField;
            }
            set {
                this.fromField = value;
            }
        }
        
        public System.DateTime To {
            get {
                return this.toField;
            }
            set {
                this.toField = value;
            }
        }
        
        public System.Guid RateId {
            get {
                return this.rateIdField;
            }
            set {
                this.rateIdField = value;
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
        
        public short Childs {
            get {
                return this.childsField;
            }
            set {
                this.childsField = value;
            }
        }
        
        public string RateDescription {
            get {
                return this.rateDescriptionField;
            }
            set {
                this.rateDescriptionField = value;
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
        
        public string CurrencySymbol {
            get {
                return this.currencySymbolField;
            }
            set {
                this.currencySymbolField = value;
            }
        }
        
        public ShowPriceType DisplayPriceType {
            get {
                return this.displayPriceTypeField;
            }
            set {
                this.displayPriceTypeField = value;
            }
        }
        
        public WebExpressDetailInfoItemContract[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
}
