namespace ExternalChannel.DralaTec {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqMovementDatesInformation {
        
        private CompareDateInformation workDateField;
        
        private CompareDateInformation dateValueField;
        
        /// <remarks/>
        public CompareDateInformation WorkDate {
            get {
                return this.workDateField;
            }
            set {
                this.workDateField = value;
            }
        }
        
        /// <remarks/>
        public CompareDateInformation DateValue {
            get {
                return this.dateValueField;
            }
            set {
                this.dateValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqMovementStateInformation {
        
        private System.Nullable<bool> canceledField;
        
        private System.Nullable<bool> correctedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Canceled {
            get {
                return this.canceledField;
            }
            set {
                this.canceledField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Corrected {
            get {
                return this.correctedField;
            }
            set {
                this.correctedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqMovementReservationInformation {
        
        private string reservationCodeField;
        
        private System.Nullable<long> reseCodeField;
        
        private System.Nullable<int> reseYearField;
        
        private System.Nullable<long> guestCodeField;
        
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> ReseCode {
            get {
                return this.reseCodeField;
            }
            set {
                this.reseCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> ReseYear {
            get {
                return this.reseYearField;
            }
            set {
                this.reseYearField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> GuestCode {
            get {
                return this.guestCodeField;
            }
            set {
                this.guestCodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqMovementCreditCardInformation {
        
        private System.Nullable<bool> hasCreditCardTypeField;
        
        private string creditCardTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasCreditCardType {
            get {
                return this.hasCreditCardTypeField;
            }
            set {
                this.hasCreditCardTypeField = value;
            }
        }
        
        /// <remarks/>
        public string CreditCardType {
            get {
                return this.creditCardTypeField;
            }
            set {
                this.creditCardTypeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GroupReservationFilter {
        
        private System.Nullable<long> groupTypeField;
        
        private CompareStrInformation groupExternalReferenceField;
        
        private CompareStrInformation groupNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> GroupType {
            get {
                return this.groupTypeField;
            }
            set {
                this.groupTypeField = value;
            }
        }
        
        /// <remarks/>
        public CompareStrInformation GroupExternalReference {
            get {
                return this.groupExternalReferenceField;
            }
            set {
                this.groupExternalReferenceField = value;
            }
        }
        
        /// <remarks/>
        public CompareStrInformation GroupName {
            get {
                return this.groupNameField;
            }
            set {
                this.groupNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OverbookingFilter))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BoolFilter {
        
        private bool valueField;
        
        /// <remarks/>
        public bool Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReseYearFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GroupCodeFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReseCodeFilter))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class LongFilter {
        
        private long valueField;
        
        /// <remarks/>
        public long Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReservationCodeFilter))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class StringFilter {
        
        private string valueField;
        
        /// <remarks/>
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ReservationFilterCriteria {
        
        private object[] itemsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ArrivalDate", typeof(ArrivalDateFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ConfirmationState", typeof(EConfirmationState))]
        [System.Xml.Serialization.XmlElementAttribute("CreationDate", typeof(CreationDateFilter))]
        [System.Xml.Serialization.XmlElementAttribute("DeadLineDate", typeof(DeadLineDateFilter))]
        [System.Xml.Serialization.XmlElementAttribute("DepartureDate", typeof(DepartureDateFilter))]
        [System.Xml.Serialization.XmlElementAttribute("EntityCode", typeof(EntityCodeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ExternalChannelIdentifier", typeof(ExternalChannelIdentifierFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ExternalReservationCode", typeof(ExternalReservationCodeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("GroupCode", typeof(GroupCodeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("GroupInformation", typeof(GroupReservationFilter))]
        [System.Xml.Serialization.XmlElementAttribute("GuestInformation", typeof(GuestFilter))]
        [System.Xml.Serialization.XmlElementAttribute("Overbooking", typeof(OverbookingFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ReseCode", typeof(ReseCodeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ReseYear", typeof(ReseYearFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ReservationCode", typeof(ReservationCodeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ReservationState", typeof(EReservationState))]
        [System.Xml.Serialization.XmlElementAttribute("RoomCode", typeof(RoomCodeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("TitularName", typeof(TitularNameFilter))]
        [System.Xml.Serialization.XmlElementAttribute("Voucher", typeof(VoucherFilter))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqGuestInformation))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqGuestInformationBase {
        
        private CompareStrInformation firstNameField;
        
        private CompareStrInformation lastNameField;
        
        private CompareStrInformation emailField;
        
        private CompareStrInformation documentNumberField;
        
        private string countryCodeField;
        
        private string documentTypeField;
        
        private CompareStrInformation cardKeyField;
        
        private CompareStrInformation registerNumberField;
        
        private System.Nullable<System.Guid> guestIdentifierField;
        
        /// <remarks/>
        public CompareStrInformation FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }
        
        /// <remarks/>
        public CompareStrInformation LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
            }
        }
        
        /// <remarks/>
        public CompareStrInformation Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        /// <remarks/>
        public CompareStrInformation DocumentNumber {
            get {
                return this.documentNumberField;
            }
            set {
                this.documentNumberField = value;
            }
        }
        
        /// <remarks/>
        public string CountryCode {
            get {
                return this.countryCodeField;
            }
            set {
                this.countryCodeField = value;
            }
        }
        
        /// <remarks/>
        public string DocumentType {
            get {
                return this.documentTypeField;
            }
            set {
                this.documentTypeField = value;
            }
        }
        
        /// <remarks/>
        public CompareStrInformation CardKey {
            get {
                return this.cardKeyField;
            }
            set {
                this.cardKeyField = value;
            }
        }
        
        /// <remarks/>
        public CompareStrInformation RegisterNumber {
            get {
                return this.registerNumberField;
            }
            set {
                this.registerNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.Guid> GuestIdentifier {
            get {
                return this.guestIdentifierField;
            }
            set {
                this.guestIdentifierField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqGuestInformation : RqGuestInformationBase {
        
        private CompareStrInformation titularNameField;
        
        private System.Nullable<bool> clientDataField;
        
        /// <remarks/>
        public CompareStrInformation TitularName {
            get {
                return this.titularNameField;
            }
            set {
                this.titularNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ClientData {
            get {
                return this.clientDataField;
            }
            set {
                this.clientDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ReturnReservationPendingMovements {
        
        private EInvoiceInformation toInvoiceInformationField;
        
        private bool toInvoiceInformationFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EInvoiceInformation ToInvoiceInformation {
            get {
                return this.toInvoiceInformationField;
            }
            set {
                this.toInvoiceInformationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ToInvoiceInformationSpecified {
            get {
                return this.toInvoiceInformationFieldSpecified;
            }
            set {
                this.toInvoiceInformationFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ReturnReservationAllowedUpgrades {
        
        private bool analizeUpgradesAvailabilityField;
        
        private bool analizeUpgradesAvailabilityFieldSpecified;
        
        private bool includeDayUseOnAvailabilityField;
        
        private bool includeDayUseOnAvailabilityFieldSpecified;
        
        private bool includeSalesStatesOnAvailabilityField;
        
        private bool includeSalesStatesOnAvailabilityFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool AnalizeUpgradesAvailability {
            get {
                return this.analizeUpgradesAvailabilityField;
            }
            set {
                this.analizeUpgradesAvailabilityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnalizeUpgradesAvailabilitySpecified {
            get {
                return this.analizeUpgradesAvailabilityFieldSpecified;
            }
            set {
                this.analizeUpgradesAvailabilityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IncludeDayUseOnAvailability {
            get {
                return this.includeDayUseOnAvailabilityField;
            }
            set {
                this.includeDayUseOnAvailabilityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeDayUseOnAvailabilitySpecified {
            get {
                return this.includeDayUseOnAvailabilityFieldSpecified;
            }
            set {
                this.includeDayUseOnAvailabilityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IncludeSalesStatesOnAvailability {
            get {
                return this.includeSalesStatesOnAvailabilityField;
            }
            set {
                this.includeSalesStatesOnAvailabilityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeSalesStatesOnAvailabilitySpecified {
            get {
                return this.includeSalesStatesOnAvailabilityFieldSpecified;
            }
            set {
                this.includeSalesStatesOnAvailabilityFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ReservationsReturnInformation {
        
        private object[] itemsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AccountDetails", typeof(ReturnReservationAccountDetails))]
        [System.Xml.Serialization.XmlElementAttribute("AdditionalServices", typeof(ReturnReservationAdditionalServices))]
        [System.Xml.Serialization.XmlElementAttribute("AllowedUpgrades", typeof(ReturnReservationAllowedUpgrades))]
        [System.Xml.Serialization.XmlElementAttribute("AllowedUpsells", typeof(ReturnReservationAllowedUpsells))]
        [System.Xml.Serialization.XmlElementAttribute("Comments", typeof(ReturnReservationComments))]
        [System.Xml.Serialization.XmlElementAttribute("GroupData", typeof(ReturnReservationGroupData))]
        [System.Xml.Serialization.XmlElementAttribute("Guests", typeof(ReturnReservationGuests))]
        [System.Xml.Serialization.XmlElementAttribute("InvoiceDetails", typeof(ReturnReservationInvoiceDetails))]
        [System.Xml.Serialization.XmlElementAttribute("PendingMovements", typeof(ReturnReservationPendingMovements))]
        [System.Xml.Serialization.XmlElementAttribute("Upgrades", typeof(ReturnReservationUpgrades))]
        [System.Xml.Serialization.XmlElementAttribute("Upsells", typeof(ReturnReservationUpsells))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqInsertView {
        
        private RqDatesInformation dateInformationField;
        
        private RqGuestViewInformation guestInformationField;
        
        private RqVoucherInformation voucherInformationField;
        
        /// <remarks/>
        public RqDatesInformation DateInformation {
            get {
                return this.dateInformationField;
            }
            set {
                this.dateInformationField = value;
            }
        }
        
        /// <remarks/>
        public RqGuestViewInformation GuestInformation {
            get {
                return this.guestInformationField;
            }
            set {
                this.guestInformationField = value;
            }
        }
        
        /// <remarks/>
        public RqVoucherInformation VoucherInformation {
            get {
                return this.voucherInformationField;
            }
            set {
                this.voucherInformationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqDatesInformation {
        
        private CompareDateInformation arrivalDateField;
        
        private CompareDateInformation departureDateField;
        
        private CompareDateInformation creationDateField;
        
        private CompareDateInformation deadLineDateField;
        
        /// <remarks/>
        public CompareDateInformation ArrivalDate {
            get {
                return this.arrivalDateField;
            }
            set {
                this.arrivalDateField = value;
            }
        }
        
        /// <remarks/>
        public CompareDateInformation DepartureDate {
            get {
                return this.departureDateField;
            }
            set {
                this.departureDateField = value;
            }
        }
        
        /// <remarks/>
        public CompareDateInformation CreationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
            }
        }
        
        /// <remarks/>
        public CompareDateInformation DeadLineDate {
            get {
                return this.deadLineDateField;
            }
            set {
                this.deadLineDateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqVoucherInformation {
        
        private string voucherField;
        
        private string entityCodeField;
        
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
        public string EntityCode {
            get {
                return this.entityCodeField;
            }
            set {
                this.entityCodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqShowComments {
        
        private bool generalField;
        
        private bool servicesField;
        
        private bool houseKeeperField;
        
        private bool guestsField;
        
        /// <remarks/>
        public bool General {
            get {
                return this.generalField;
            }
            set {
                this.generalField = value;
            }
        }
        
        /// <remarks/>
        public bool Services {
            get {
                return this.servicesField;
            }
            set {
                this.servicesField = value;
            }
        }
        
        /// <remarks/>
        public bool HouseKeeper {
            get {
                return this.houseKeeperField;
            }
            set {
                this.houseKeeperField = value;
            }
        }
        
        /// <remarks/>
        public bool Guests {
            get {
                return this.guestsField;
            }
            set {
                this.guestsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqGroupFindInformation {
        
        private string groupNameField;
        
        private System.Nullable<long> groupCodeField;
        
        private System.Nullable<long> groupTypeCodeField;
        
        private System.Nullable<bool> groupDataField;
        
        /// <remarks/>
        public string GroupName {
            get {
                return this.groupNameField;
            }
            set {
                this.groupNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> GroupCode {
            get {
                return this.groupCodeField;
            }
            set {
                this.groupCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> GroupTypeCode {
            get {
                return this.groupTypeCodeField;
            }
            set {
                this.groupTypeCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> GroupData {
            get {
                return this.groupDataField;
            }
            set {
                this.groupDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqConfirmInformation {
        
        private bool confirmedField;
        
        private bool notConfirmedField;
        
        private bool waitingListField;
        
        /// <remarks/>
        public bool Confirmed {
            get {
                return this.confirmedField;
            }
            set {
                this.confirmedField = value;
            }
        }
        
        /// <remarks/>
        public bool NotConfirmed {
            get {
                return this.notConfirmedField;
            }
            set {
                this.notConfirmedField = value;
            }
        }
        
        /// <remarks/>
        public bool WaitingList {
            get {
                return this.waitingListField;
            }
            set {
                this.waitingListField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RqStateInformation {
        
        private bool reservedField;
        
        private bool checkInField;
        
        private bool checkOutField;
        
        private bool canceledField;
        
        private bool noShowField;
        
        private System.Nullable<bool> overbookingField;
        
        /// <remarks/>
        public bool Reserved {
            get {
                return this.reservedField;
            }
            set {
                this.reservedField = value;
            }
        }
        
        /// <remarks/>
        public bool CheckIn {
            get {
                return this.checkInField;
            }
            set {
                this.checkInField = value;
            }
        }
        
        /// <remarks/>
        public bool CheckOut {
            get {
                return this.checkOutField;
            }
            set {
                this.checkOutField = value;
            }
        }
        
        /// <remarks/>
        public bool Canceled {
            get {
                return this.canceledField;
            }
            set {
                this.canceledField = value;
            }
        }
        
        /// <remarks/>
        public bool NoShow {
            get {
                return this.noShowField;
            }
            set {
                this.noShowField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Overbooking {
            get {
                return this.overbookingField;
            }
            set {
                this.overbookingField = value;
            }
        }
    }
}
