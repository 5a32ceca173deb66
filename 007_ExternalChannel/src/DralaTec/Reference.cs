namespace ExternalChannel.DralaTec {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class ReturnReservationGuests {
        
        private bool clientDataField;
        
        private bool clientDataFieldSpecified;
        
        private bool useDataConsentField;
        
        private bool useDataConsentFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ClientData {
            get {
                return this.clientDataField;
            }
            set {
                this.clientDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ClientDataSpecified {
            get {
                return this.clientDataFieldSpecified;
            }
            set {
                this.clientDataFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool UseDataConsent {
            get {
                return this.useDataConsentField;
            }
            set {
                this.useDataConsentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UseDataConsentSpecified {
            get {
                return this.useDataConsentFieldSpecified;
            }
            set {
                this.useDataConsentFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqIndividualGenerateReservationPendingMovements))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqIndividualReservationPendingMovements))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqIndividualValidateCheckIn))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqIndividualValidateCheckOut))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqIndividualReservationOperationBase {
        
        private string hotelCodeField;
        
        private System.Nullable<bool> checkInvoiceInformationField;
        
        private System.Nullable<long> reseCodeField;
        
        private System.Nullable<int> reseYearField;
        
        private string reservationCodeField;
        
        private string orderField;
        
        public string HotelCode {
            get {
                return this.hotelCodeField;
            }
            set {
                this.hotelCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> CheckInvoiceInformation {
            get {
                return this.checkInvoiceInformationField;
            }
            set {
                this.checkInvoiceInformationField = value;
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
        
        public string ReservationCode {
            get {
                return this.reservationCodeField;
            }
            set {
                this.reservationCodeField = value;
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
    public class RqIndividualRegisterGuests {
        
        private string hotelCodeField;
        
        private string almeVoUserField;
        
        private System.Nullable<long> reseCodeField;
        
        private System.Nullable<int> reseYearField;
        
        private string reservationCodeField;
        
        private RqRegisterGuest[] guestListField;
        
        private string orderField;
        
        public string HotelCode {
            get {
                return this.hotelCodeField;
            }
            set {
                this.hotelCodeField = value;
            }
        }
        
        public string AlmeVoUser {
            get {
                return this.almeVoUserField;
            }
            set {
                this.almeVoUserField = value;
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
        
        public string ReservationCode {
            get {
                return this.reservationCodeField;
            }
            set {
                this.reservationCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("GuestInformation", IsNullable=false)]
        public RqRegisterGuest[] GuestList {
            get {
                return this.guestListField;
            }
            set {
                this.guestListField = value;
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
    public class RqRegisterGuest : RqBaseGuest {
        
        private System.Nullable<bool> firstNameInformedField;
        
        private System.Nullable<bool> lastNameInformedField;
        
        private System.Nullable<bool> checkInDateInformedField;
        
        private System.Nullable<System.DateTime> checkInDateField;
        
        private System.Nullable<bool> checkOutDateInformedField;
        
        private System.Nullable<System.DateTime> checkOutDateField;
        
        private System.Nullable<bool> entryDateInformedField;
        
        private System.Nullable<System.DateTime> entryDateField;
        
        private System.Nullable<bool> entryBorderCodeInformedField;
        
        private System.Nullable<long> entryBorderCodeField;
        
        private System.Nullable<bool> outDateInformedField;
        
        private System.Nullable<System.DateTime> outDateField;
        
        private System.Nullable<bool> outBorderCodeInformedField;
        
        private System.Nullable<long> outBorderCodeField;
        
        private System.Nullable<EGuestCategory> guestCategoryField;
        
        private System.Nullable<bool> titleCodeInformedField;
        
        private string titleCodeField;
        
        private System.Nullable<bool> countryInformedField;
        
        private System.Nullable<bool> bornLocalInformedField;
        
        private string bornLocalField;
        
        private System.Nullable<bool> birthdayDateInformedField;
        
        private System.Nullable<System.DateTime> birthdayDateField;
        
        private System.Nullable<bool> contactPhoneInformedField;
        
        private System.Nullable<bool> contactCellPhoneInformedField;
        
        private System.Nullable<bool> contactEMailInformedField;
        
        private System.Nullable<bool> ageInformedField;
        
        private System.Nullable<bool> clientIdentifierInformedField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FirstNameInformed {
            get {
                return this.firstNameInformedField;
            }
            set {
                this.firstNameInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> LastNameInformed {
            get {
                return this.lastNameInformedField;
            }
            set {
                this.lastNameInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> CheckInDateInformed {
            get {
                return this.checkInDateInformedField;
            }
            set {
                this.checkInDateInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> CheckInDate {
            get {
                return this.checkInDateField;
            }
            set {
                this.checkInDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> CheckOutDateInformed {
            get {
                return this.checkOutDateInformedField;
            }
            set {
                this.checkOutDateInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> CheckOutDate {
            get {
                return this.checkOutDateField;
            }
            set {
                this.checkOutDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> EntryDateInformed {
            get {
                return this.entryDateInformedField;
            }
            set {
                this.entryDateInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EntryDate {
            get {
                return this.entryDateField;
            }
            set {
                this.entryDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> EntryBorderCodeInformed {
            get {
                return this.entryBorderCodeInformedField;
            }
            set {
                this.entryBorderCodeInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> EntryBorderCode {
            get {
                return this.entryBorderCodeField;
            }
            set {
                this.entryBorderCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> OutDateInformed {
            get {
                return this.outDateInformedField;
            }
            set {
                this.outDateInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> OutDate {
            get {
                return this.outDateField;
            }
            set {
                this.outDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> OutBorderCodeInformed {
            get {
                return this.outBorderCodeInformedField;
            }
            set {
                this.outBorderCodeInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> OutBorderCode {
            get {
                return this.outBorderCodeField;
            }
            set {
                this.outBorderCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EGuestCategory> GuestCategory {
            get {
                return this.guestCategoryField;
            }
            set {
                this.guestCategoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> TitleCodeInformed {
            get {
                return this.titleCodeInformedField;
            }
            set {
                this.titleCodeInformedField = value;
            }
        }
        
        public string TitleCode {
            get {
                return this.titleCodeField;
            }
            set {
                this.titleCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> CountryInformed {
            get {
                return this.countryInformedField;
            }
            set {
                this.countryInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> BornLocalInformed {
            get {
                return this.bornLocalInformedField;
            }
            set {
                this.bornLocalInformedField = value;
            }
        }
        
        public string BornLocal {
            get {
                return this.bornLocalField;
            }
            set {
                this.bornLocalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> BirthdayDateInformed {
            get {
                return this.birthdayDateInformedField;
            }
            set {
                this.birthdayDateInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> BirthdayDate {
            get {
                return this.birthdayDateField;
            }
            set {
                this.birthdayDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ContactPhoneInformed {
            get {
                return this.contactPhoneInformedField;
            }
            set {
                this.contactPhoneInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ContactCellPhoneInformed {
            get {
                return this.contactCellPhoneInformedField;
            }
            set {
                this.contactCellPhoneInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ContactEMailInformed {
            get {
                return this.contactEMailInformedField;
            }
            set {
                this.contactEMailInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AgeInformed {
            get {
                return this.ageInformedField;
            }
            set {
                this.ageInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ClientIdentifierInformed {
            get {
                return this.clientIdentifierInformedField;
            }
            set {
                this.clientIdentifierInformedField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqRegisterGuest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ClientInformationData))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqBaseGuest {
        
        private string firstNameField;
        
        private string lastNameField;
        
        private string addressField;
        
        private System.Nullable<bool> addressInformedField;
        
        private System.Nullable<bool> addressLocalInformedField;
        
        private string addressLocalField;
        
        private System.Nullable<bool> residenceCountryCodeInformedField;
        
        private string residenceCountryCodeField;
        
        private System.Nullable<bool> addressPostalCodeInformedField;
        
        private string addressPostalCodeField;
        
        private string countryField;
        
        private System.Nullable<bool> isHolderField;
        
        private System.Nullable<System.Guid> clientIdentifierField;
        
        private System.Nullable<int> ageField;
        
        private string contactPhoneField;
        
        private string contactCellPhoneField;
        
        private string contactEMailField;
        
        private System.Nullable<bool> fiscalNumberInformedField;
        
        private string fiscalNumberField;
        
        private string documentTypeField;
        
        private System.Nullable<bool> documentTypeInformedField;
        
        private string documentNumberField;
        
        private System.Nullable<bool> documentNumberInformedField;
        
        private System.Nullable<bool> emissionCountryCodeInformedField;
        
        private string emissionCountryCodeField;
        
        private System.Nullable<bool> documentEmissionDateInformedField;
        
        private System.Nullable<System.DateTime> documentEmissionDateField;
        
        private System.Nullable<bool> documentValidationDateInformedField;
        
        private System.Nullable<System.DateTime> documentValidationDateField;
        
        private string guestTypeField;
        
        private string cardKeyField;
        
        private System.Nullable<bool> cardKeyInformedField;
        
        private string registerNumberField;
        
        private System.Nullable<bool> registerNumberInformedField;
        
        private string operationField;
        
        private System.Nullable<System.Guid> guestIdentifierField;
        
        private RqUseDataConsent[] useDataConsentsField;
        
        private System.Nullable<bool> signImageInformedField;
        
        private byte[] signImageField;
        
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
        
        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AddressInformed {
            get {
                return this.addressInformedField;
            }
            set {
                this.addressInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AddressLocalInformed {
            get {
                return this.addressLocalInformedField;
            }
            set {
                this.addressLocalInformedField = value;
            }
        }
        
        public string AddressLocal {
            get {
                return this.addressLocalField;
            }
            set {
                this.addressLocalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ResidenceCountryCodeInformed {
            get {
                return this.residenceCountryCodeInformedField;
            }
            set {
                this.residenceCountryCodeInformedField = value;
            }
        }
        
        public string ResidenceCountryCode {
            get {
                return this.residenceCountryCodeField;
            }
            set {
                this.residenceCountryCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AddressPostalCodeInformed {
            get {
                return this.addressPostalCodeInformedField;
            }
            set {
                this.addressPostalCodeInformedField = value;
            }
        }
        
        public string AddressPostalCode {
            get {
                return this.addressPostalCodeField;
            }
            set {
                this.addressPostalCodeField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsHolder {
            get {
                return this.isHolderField;
            }
            set {
                this.isHolderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> ClientIdentifier {
            get {
                return this.clientIdentifierField;
            }
            set {
                this.clientIdentifierField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> Age {
            get {
                return this.ageField;
            }
            set {
                this.ageField = value;
            }
        }
        
        public string ContactPhone {
            get {
                return this.contactPhoneField;
            }
            set {
                this.contactPhoneField = value;
            }
        }
        
        public string ContactCellPhone {
            get {
                return this.contactCellPhoneField;
            }
            set {
                this.contactCellPhoneField = value;
            }
        }
        
        public string ContactEMail {
            get {
                return this.contactEMailField;
            }
            set {
                this.contactEMailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FiscalNumberInformed {
            get {
                return this.fiscalNumberInformedField;
            }
            set {
                this.fiscalNumberInformedField = value;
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
        
        public string DocumentType {
            get {
                return this.documentTypeField;
            }
            set {
                this.documentTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DocumentTypeInformed {
            get {
                return this.documentTypeInformedField;
            }
            set {
                this.documentTypeInformedField = value;
            }
        }
        
        public string DocumentNumber {
            get {
                return this.documentNumberField;
            }
            set {
                this.documentNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DocumentNumberInformed {
            get {
                return this.documentNumberInformedField;
            }
            set {
                this.documentNumberInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> EmissionCountryCodeInformed {
            get {
                return this.emissionCountryCodeInformedField;
            }
            set {
                this.emissionCountryCodeInformedField = value;
            }
        }
        
        public string EmissionCountryCode {
            get {
                return this.emissionCountryCodeField;
            }
            set {
                this.emissionCountryCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DocumentEmissionDateInformed {
            get {
                return this.documentEmissionDateInformedField;
            }
            set {
                this.documentEmissionDateInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DocumentEmissionDate {
            get {
                return this.documentEmissionDateField;
            }
            set {
                this.documentEmissionDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DocumentValidationDateInformed {
            get {
                return this.documentValidationDateInformedField;
            }
            set {
                this.documentValidationDateInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DocumentValidationDate {
            get {
                return this.documentValidationDateField;
            }
            set {
                this.documentValidationDateField = value;
            }
        }
        
        public string GuestType {
            get {
                return this.guestTypeField;
            }
            set {
                this.guestTypeField = value;
            }
        }
        
        public string CardKey {
            get {
                return this.cardKeyField;
            }
            set {
                this.cardKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> CardKeyInformed {
            get {
                return this.cardKeyInformedField;
            }
            set {
                this.cardKeyInformedField = value;
            }
        }
        
        public string RegisterNumber {
            get {
                return this.registerNumberField;
            }
            set {
                this.registerNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RegisterNumberInformed {
            get {
                return this.registerNumberInformedField;
            }
            set {
                this.registerNumberInformedField = value;
            }
        }
        
        public string Operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> GuestIdentifier {
            get {
                return this.guestIdentifierField;
            }
            set {
                this.guestIdentifierField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("UseDataConsent", IsNullable=false)]
        public RqUseDataConsent[] UseDataConsents {
            get {
                return this.useDataConsentsField;
            }
            set {
                this.useDataConsentsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> SignImageInformed {
            get {
                return this.signImageInformedField;
            }
            set {
                this.signImageInformedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] SignImage {
            get {
                return this.signImageField;
            }
            set {
                this.signImageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqUseDataConsent {
        
        private EUseConsent consentValueField;
        
        private System.Guid useDataConsentTypeIDField;
        
        public EUseConsent ConsentValue {
            get {
                return this.consentValueField;
            }
            set {
                this.consentValueField = value;
            }
        }
        
        public System.Guid UseDataConsentTypeID {
            get {
                return this.useDataConsentTypeIDField;
            }
            set {
                this.useDataConsentTypeIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class ClientInformationData : RqBaseGuest {
        
        private string loyaltyCodeField;
        
        private string externalCodeField;
        
        public string LoyaltyCode {
            get {
                return this.loyaltyCodeField;
            }
            set {
                this.loyaltyCodeField = value;
            }
        }
        
        public string ExternalCode {
            get {
                return this.externalCodeField;
            }
            set {
                this.externalCodeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqAllotmentPlan {
        
        private string ratePlanCodeField;
        
        private bool activeField;
        
        public string RatePlanCode {
            get {
                return this.ratePlanCodeField;
            }
            set {
                this.ratePlanCodeField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqExternalCharge {
        
        private string reservationCodeField;
        
        private int guessCodeField;
        
        private string sectionCodeField;
        
        private string serviceCodeField;
        
        private string documentReferenceField;
        
        private string currencyCodeField;
        
        private decimal valueField;
        
        private string movmentPosCodeField;
        
        private string movementAccountTypeField;
        
        private string movementDescriptionField;
        
        private System.Nullable<long> reseCodeField;
        
        private System.Nullable<int> reseYearField;
        
        public string ReservationCode {
            get {
                return this.reservationCodeField;
            }
            set {
                this.reservationCodeField = value;
            }
        }
        
        public int GuessCode {
            get {
                return this.guessCodeField;
            }
            set {
                this.guessCodeField = value;
            }
        }
        
        public string SectionCode {
            get {
                return this.sectionCodeField;
            }
            set {
                this.sectionCodeField = value;
            }
        }
        
        public string ServiceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }
        
        public string DocumentReference {
            get {
                return this.documentReferenceField;
            }
            set {
                this.documentReferenceField = value;
            }
        }
        
        public string CurrencyCode {
            get {
                return this.currencyCodeField;
            }
            set {
                this.currencyCodeField = value;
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
        
        public string MovmentPosCode {
            get {
                return this.movmentPosCodeField;
            }
            set {
                this.movmentPosCodeField = value;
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
        
        public string MovementDescription {
            get {
                return this.movementDescriptionField;
            }
            set {
                this.movementDescriptionField = value;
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
    }
}
