namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqClient))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseClientInformation))]
    public partial class ClientBaseInformation {
        private System.Guid clientIdentifierField;
        
        private string hotelCodeField;
        
        private string titleCodeField;
        
        private EClientMarritalStatus marritalStatusField;
        
        private EClientGender genderField;
        
        private bool habitualField;
        
        private bool notDesiredField;
        
        private bool activeField;
        
        private string firstNameField;
        
        private string lastNameField;
        
        private string secondSurnameField;
        
        private string bornCountryCodeField;
        
        private long languageCodeField;
        
        private string bornLocalField;
        
        private System.Nullable<System.DateTime> birthdayDateField;

        private System.Nullable<long> atencionCode1Field;
        
        private System.Nullable<long> atencionCode2Field;
        
        private System.Nullable<long> atencionCode3Field;
        
        private string externalCodeField;
        
        private bool confidentialStayField;
        
        private bool sendDataToOthersField;
        
        private bool allowReceiveSMSField;
        
        private bool allowReceiveEmailsField;
        
        private bool allowReceiveOffersField;
        
        private string commmentsField;
        
        private string houseKeepingCommentsField;
        
        private string fBCommentsField;
        
        private string conciergeCommentsField;

        private string profileCommentsField;

        private long clientTypeCodeField;

        private byte[] signImageField;
        
        public System.Guid ClientIdentifier {
            get {
                return this.clientIdentifierField;
            }
            set {
                this.clientIdentifierField = value;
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
        
        public string TitleCode {
            get {
                return this.titleCodeField;
            }
            set {
                this.titleCodeField = value;
            }
        }
        
        public EClientMarritalStatus MarritalStatus {
            get {
                return this.marritalStatusField;
            }
            set {
                this.marritalStatusField = value;
            }
        }
        
        public EClientGender Gender {
            get {
                return this.genderField;
            }
            set {
                this.genderField = value;
            }
        }
        
        public bool Habitual {
            get {
                return this.habitualField;
            }
            set {
                this.habitualField = value;
            }
        }
        
        public bool NotDesired {
            get {
                return this.notDesiredField;
            }
            set {
                this.notDesiredField = value;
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
        
        public string SecondSurname {
            get {
                return this.secondSurnameField;
            }
            set {
                this.secondSurnameField = value;
            }
        }
        
        public string BornCountryCode {
            get {
                return this.bornCountryCodeField;
            }
            set {
                this.bornCountryCodeField = value;
            }
        }
        
        public long LanguageCode {
            get {
                return this.languageCodeField;
            }
            set {
                this.languageCodeField = value;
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
        public System.Nullable<System.DateTime> BirthdayDate {
            get {
                return this.birthdayDateField;
            }
            set {
                this.birthdayDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> AtencionCode1 {
            get {
                return this.atencionCode1Field;
            }
            set {
                this.atencionCode1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> AtencionCode2 {
            get {
                return this.atencionCode2Field;
            }
            set {
                this.atencionCode2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> AtencionCode3 {
            get {
                return this.atencionCode3Field;
            }
            set {
                this.atencionCode3Field = value;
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
        
        public bool ConfidentialStay {
            get {
                return this.confidentialStayField;
            }
            set {
                this.confidentialStayField = value;
            }
        }
        
        public bool SendDataToOthers {
            get {
                return this.sendDataToOthersField;
            }
            set {
                this.sendDataToOthersField = value;
            }
        }
        
        public bool AllowReceiveSMS {
            get {
                return this.allowReceiveSMSField;
            }
            set {
                this.allowReceiveSMSField = value;
            }
        }
        
        public bool AllowReceiveEmails {
            get {
                return this.allowReceiveEmailsField;
            }
            set {
                this.allowReceiveEmailsField = value;
            }
        }
        
        public bool AllowReceiveOffers {
            get {
                return this.allowReceiveOffersField;
            }
            set {
                this.allowReceiveOffersField = value;
            }
        }
        
        public string Commments {
            get {
                return this.commmentsField;
            }
            set {
                this.commmentsField = value;
            }
        }
        
        public string HouseKeepingComments {
            get {
                return this.houseKeepingCommentsField;
            }
            set {
                this.houseKeepingCommentsField = value;
            }
        }
        
        public string FBComments {
            get {
                return this.fBCommentsField;
            }
            set {
                this.fBCommentsField = value;
            }
        }
        
        public string ConciergeComments {
            get {
                return this.conciergeCommentsField;
            }
            set {
                this.conciergeCommentsField = value;
            }
        }

        public string ProfileComments
        {
            get
            {
                return this.profileCommentsField;
            }
            set
            {
                this.profileCommentsField = value;
            }
        }

        public long ClientTypeCode
        {
            get
            {
                return this.clientTypeCodeField;
            }
            set
            {
                this.clientTypeCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] SignImage
        {
            get
            {
                return this.signImageField;
            }
            set
            {
                this.signImageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseClientInformation : ClientBaseInformation {
        
        private long clientCodeField;
        
        private string hotelNameField;
        
        private string titleDescriptionField;
        
        private string atencionDescription1Field;
        
        private string atencionDescription2Field;
        
        private string atencionDescription3Field;
        
        private string bornCountryDescriptionField;
        
        private string bornCountryISOCodeField;
        
        private string bornCountryOfficialCodeField;
        
        private string languageDescriptionField;
        
        private string languageISOCodeField;
        
        private string clientTypeDescriptionField;
        
        private ResponseLoyaltyInformation[] loyaltyListField;
        
        private DtoPreference[] preferenceListField;
        
        private DtoMarketSegment[] segmentListField;
        
        private ResponseCreditCardInformation creditCardInformationField;
        
        private ResponseClientResidenceInformation residenceInformationField;
        
        private ResponseClientDocumentInformation documentInformationField;
        
        private ResponseClientEntity entityInformationField;
        
        public long ClientCode {
            get {
                return this.clientCodeField;
            }
            set {
                this.clientCodeField = value;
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
        
        public string TitleDescription {
            get {
                return this.titleDescriptionField;
            }
            set {
                this.titleDescriptionField = value;
            }
        }
        
        public string AtencionDescription1 {
            get {
                return this.atencionDescription1Field;
            }
            set {
                this.atencionDescription1Field = value;
            }
        }
        
        public string AtencionDescription2 {
            get {
                return this.atencionDescription2Field;
            }
            set {
                this.atencionDescription2Field = value;
            }
        }
        
        public string AtencionDescription3 {
            get {
                return this.atencionDescription3Field;
            }
            set {
                this.atencionDescription3Field = value;
            }
        }
        
        public string BornCountryDescription {
            get {
                return this.bornCountryDescriptionField;
            }
            set {
                this.bornCountryDescriptionField = value;
            }
        }
        
        public string BornCountryISOCode {
            get {
                return this.bornCountryISOCodeField;
            }
            set {
                this.bornCountryISOCodeField = value;
            }
        }
        
        public string BornCountryOfficialCode {
            get {
                return this.bornCountryOfficialCodeField;
            }
            set {
                this.bornCountryOfficialCodeField = value;
            }
        }
        
        public string LanguageDescription {
            get {
                return this.languageDescriptionField;
            }
            set {
                this.languageDescriptionField = value;
            }
        }
        
        public string LanguageISOCode {
            get {
                return this.languageISOCodeField;
            }
            set {
                this.languageISOCodeField = value;
            }
        }
        
        public string ClientTypeDescription {
            get {
                return this.clientTypeDescriptionField;
            }
            set {
                this.clientTypeDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("LoyaltyInformation")]
        public ResponseLoyaltyInformation[] LoyaltyList
        {
            get {
                return this.loyaltyListField;
            }
            set {
                this.loyaltyListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Preference")]
        public DtoPreference[] PreferenceList {
            get {
                return this.preferenceListField;
            }
            set {
                this.preferenceListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Segment")]
        public DtoMarketSegment[] SegmentList {
            get {
                return this.segmentListField;
            }
            set {
                this.segmentListField = value;
            }
        }

        public ResponseCreditCardInformation CreditCardInformation {
            get {
                return this.creditCardInformationField;
            }
            set {
                this.creditCardInformationField = value;
            }
        }
        
        public ResponseClientResidenceInformation ResidenceInformation {
            get {
                return this.residenceInformationField;
            }
            set {
                this.residenceInformationField = value;
            }
        }
        
        public ResponseClientDocumentInformation DocumentInformation {
            get {
                return this.documentInformationField;
            }
            set {
                this.documentInformationField = value;
            }
        }
        
        public ResponseClientEntity EntityInformation {
            get {
                return this.entityInformationField;
            }
            set {
                this.entityInformationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoPreference {
        private long preferenceCodeField;
        
        private string preferenceDescriptionField;
        
        public long PreferenceCode {
            get {
                return this.preferenceCodeField;
            }
            set {
                this.preferenceCodeField = value;
            }
        }
        
        public string PreferenceDescription {
            get {
                return this.preferenceDescriptionField;
            }
            set {
                this.preferenceDescriptionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoMarketSegment {
        private string marketSegmentCodeField;
        
        private string marketSegmentDescriptionField;
        
        public string MarketSegmentCode {
            get {
                return this.marketSegmentCodeField;
            }
            set {
                this.marketSegmentCodeField = value;
            }
        }
        
        public string MarketSegmentDescription {
            get {
                return this.marketSegmentDescriptionField;
            }
            set {
                this.marketSegmentDescriptionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqCharge : WSRequestBase {
        
        private string usernameField;
        
        private string passwordField;
        
        private ECheckBeforeInsertMovements[] checkBeforeInsertField;
        
        private RqIndividualCharge[] individualChargeListField;
        
        private RqGroupCharge[] groupsChargeListField;
        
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
        
        public ECheckBeforeInsertMovements[] CheckBeforeInsert {
            get {
                return this.checkBeforeInsertField;
            }
            set {
                this.checkBeforeInsertField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("IndividualCharge")]
        public RqIndividualCharge[] IndividualChargeList {
            get {
                return this.individualChargeListField;
            }
            set {
                this.individualChargeListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("GroupCharge")]
        public RqGroupCharge[] GroupsChargeList {
            get {
                return this.groupsChargeListField;
            }
            set {
                this.groupsChargeListField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqManageMovements : WSRequestBase {
        
        private string usernameField;
        
        private string passwordField;
        
        private ECheckBeforeInsertMovements[] checkBeforeInsertField;
        
        private RqIndividualMovement[] individualMovementListField;
        
        private RqGroupMovement[] groupsMovementListField;
        
        private EOrderManager orderFieldManagerField;
        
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
        
        public ECheckBeforeInsertMovements[] CheckBeforeInsert {
            get {
                return this.checkBeforeInsertField;
            }
            set {
                this.checkBeforeInsertField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("IndividualMovement")]
        public RqIndividualMovement[] IndividualMovementList {
            get {
                return this.individualMovementListField;
            }
            set {
                this.individualMovementListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("GroupMovement")]
        public RqGroupMovement[] GroupsMovementList {
            get {
                return this.groupsMovementListField;
            }
            set {
                this.groupsMovementListField = value;
            }
        }
        
        public EOrderManager OrderFieldManager {
            get {
                return this.orderFieldManagerField;
            }
            set {
                this.orderFieldManagerField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqManageDepositInvoices : WSRequestBase {
        
        private string usernameField;
        
        private string passwordField;
        
        private string originField;
        
        private RqIndividualDepositInvoice[] individualDepositInvoiceListField;
        
        private RqGroupDepositInvoice[] groupsDepositInvoiceListField;
        
        private EOrderManager orderFieldManagerField;
        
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
        
        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("IndividualDepositInvoice")]
        public RqIndividualDepositInvoice[] IndividualDepositInvoiceList {
            get {
                return this.individualDepositInvoiceListField;
            }
            set {
                this.individualDepositInvoiceListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("GroupDepositInvoice")]
        public RqGroupDepositInvoice[] GroupsDepositInvoiceList {
            get {
                return this.groupsDepositInvoiceListField;
            }
            set {
                this.groupsDepositInvoiceListField = value;
            }
        }
        
        public EOrderManager OrderFieldManager {
            get {
                return this.orderFieldManagerField;
            }
            set {
                this.orderFieldManagerField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqManageMovementInvoices : WSRequestBase {
        
        private string usernameField;
        
        private string passwordField;
        
        private string originField;
        
        private RqIndividualMovementInvoice[] individualMovementInvoiceListField;
        
        private RqGroupMovementInvoice[] groupsMovementInvoiceListField;
        
        private EOrderManager orderFieldManagerField;
        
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
        
        public string Origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("IndividualMovementInvoice")]
        public RqIndividualMovementInvoice[] IndividualMovementInvoiceList {
            get {
                return this.individualMovementInvoiceListField;
            }
            set {
                this.individualMovementInvoiceListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("GroupMovementInvoice")]
        public RqGroupMovementInvoice[] GroupsMovementInvoiceList {
            get {
                return this.groupsMovementInvoiceListField;
            }
            set {
                this.groupsMovementInvoiceListField = value;
            }
        }
        
        public EOrderManager OrderFieldManager {
            get {
                return this.orderFieldManagerField;
            }
            set {
                this.orderFieldManagerField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqCheckOut : CheckOutBase {
        
        private System.Nullable<bool> acceptUnexpectedDepartureField;
        
        private System.Nullable<bool> reopenAccountField;
        
        private string almeVoUserCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AcceptUnexpectedDeparture {
            get {
                return this.acceptUnexpectedDepartureField;
            }
            set {
                this.acceptUnexpectedDepartureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ReopenAccount {
            get {
                return this.reopenAccountField;
            }
            set {
                this.reopenAccountField = value;
            }
        }
        
        public string AlmeVoUserCode {
            get {
                return this.almeVoUserCodeField;
            }
            set {
                this.almeVoUserCodeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseCheckOut))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseCheckOutError))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqCheckOut))]
    public partial class CheckOutBase {
        
        private string hotelCodeField;
        
        private System.Nullable<EManageOperationType> operationField;
        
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
        public System.Nullable<EManageOperationType> Operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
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
    public partial class ResponseCheckOut : CheckOutBase {
        
        private string hotelNameField;
        
        public string HotelName {
            get {
                return this.hotelNameField;
            }
            set {
                this.hotelNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseCheckOutError : CheckOutBase {
        
        private string hotelNameField;
        
        private string errorField;
        
        private int errorCodeField;
        
        public string HotelName {
            get {
                return this.hotelNameField;
            }
            set {
                this.hotelNameField = value;
            }
        }
        
        public string Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        public int ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqNoShow : NoShowBase {
        
        private System.Nullable<bool> dailyChargeField;

        private System.Nullable<int> guaranteeDaysField;

        private string almeVoUserCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DailyCharge {
            get {
                return this.dailyChargeField;
            }
            set {
                this.dailyChargeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> GuaranteeDays {
            get {
                return this.guaranteeDaysField;
            }
            set {
                this.guaranteeDaysField = value;
            }
        }
        
        public string AlmeVoUserCode {
            get {
                return this.almeVoUserCodeField;
            }
            set {
                this.almeVoUserCodeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseNoShow))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseNoShowError))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqNoShow))]
    public partial class NoShowBase {
        
        private string hotelCodeField;
        
        private System.Nullable<EManageOperationType> operationField;
        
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
        public System.Nullable<EManageOperationType> Operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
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
    public partial class ResponseNoShow : NoShowBase {
        
        private string hotelNameField;
        
        public string HotelName {
            get {
                return this.hotelNameField;
            }
            set {
                this.hotelNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseNoShowError : NoShowBase {
        
        private string hotelNameField;
        
        private string errorField;
        
        private int errorCodeField;
        
        public string HotelName {
            get {
                return this.hotelNameField;
            }
            set {
                this.hotelNameField = value;
            }
        }
        
        public string Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        public int ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }
    }
}
