namespace ExternalChannel.DralaTec
{
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageChangeReservations))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageReservationCheckIns))]
    [System.Xml.Serialization.XmlInclude(typeof(RqGenerateReservationPendingMovements))]
    [System.Xml.Serialization.XmlInclude(typeof(RqReservationPendingMovements))]
    [System.Xml.Serialization.XmlInclude(typeof(RqValidateCheckIn))]
    [System.Xml.Serialization.XmlInclude(typeof(RqValidateCheckOut))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageRegisterGuests))]
    [System.Xml.Serialization.XmlInclude(typeof(RqUserHotel))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageClients))]
    [System.Xml.Serialization.XmlInclude(typeof(RqCharge))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageMovements))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageDepositInvoices))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageMovementInvoices))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageCheckOuts))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageNoShows))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageOverbookings))]
    [System.Xml.Serialization.XmlInclude(typeof(RqOccupationPercent))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageAssignRooms))]
    [System.Xml.Serialization.XmlInclude(typeof(RqCancelation))]
    [System.Xml.Serialization.XmlInclude(typeof(RqReservationInformation))]
    [System.Xml.Serialization.XmlInclude(typeof(RqReservation))]
    [System.Xml.Serialization.XmlInclude(typeof(RqManageReservation))]
    [System.Xml.Serialization.XmlInclude(typeof(WSRequestForHotel))]
    [System.Xml.Serialization.XmlInclude(typeof(RqUpdateChannelServiceMappingsBase))]
    [System.Xml.Serialization.XmlInclude(typeof(RqUpdateChannelServiceMappings))]
    [System.Xml.Serialization.XmlInclude(typeof(RqUpdateChannelMappingsBase))]
    [System.Xml.Serialization.XmlInclude(typeof(RqUpdateChannelMappings))]
    [System.Xml.Serialization.XmlInclude(typeof(RqUpdateChannelDataBase))]
    [System.Xml.Serialization.XmlInclude(typeof(RqUpdateChannelData))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindEntitiesBase))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindEntities))]
    [System.Xml.Serialization.XmlInclude(typeof(RqHotelsCompleteData))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindMovementsBase))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindMovements))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindReservationAdvancedBase))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindReservationAdvanced))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindReservationBase))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindReservation))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindRoomsBase))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindRooms))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindClientsBase))]
    [System.Xml.Serialization.XmlInclude(typeof(RqFindClients))]
    [System.Xml.Serialization.XmlInclude(typeof(RqRoomsAvailability))]
    [System.Xml.Serialization.XmlInclude(typeof(RqRoomsAvailabilityServer))]
    [System.Xml.Serialization.XmlType(Namespace="http://www.AlmeVo.com/")]
    public class WSRequestBase {
        
        private string publicKeyField;
        
        private string languageField;
        
        private string orderFieldField;
        
        private string orderTypeField;
        
        public string PublicKey {
            get {
                return this.publicKeyField;
            }
            set {
                this.publicKeyField = value;
            }
        }
        
        public string Language {
            get {
                return this.languageField;
            }
            set {
                this.languageField = value;
            }
        }
        
        public string OrderField {
            get {
                return this.orderFieldField;
            }
            set {
                this.orderFieldField = value;
            }
        }
        
        public string OrderType {
            get {
                return this.orderTypeField;
            }
            set {
                this.orderTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqCodeInformation {
        private string reservationCodeField;
        
        private string externalReservationCodeField;
        
        private string externalChannelIdentifierField;
        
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
        
        public string ExternalReservationCode {
            get {
                return this.externalReservationCodeField;
            }
            set {
                this.externalReservationCodeField = value;
            }
        }
        
        public string ExternalChannelIdentifier {
            get {
                return this.externalChannelIdentifierField;
            }
            set {
                this.externalChannelIdentifierField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqManageReservationCheckIns : WSRequestBase {
        
        private string usernameField;
        
        private string passwordField;
        
        private ReservationsCheckInReturnInformation returnReservationInformationField;
        
        private RqIndividualReservationCheckIn[] individualReservationCheckInListField;
        
        private EOrderReservationCheckIn orderFieldManagerField;
        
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
        
        public ReservationsCheckInReturnInformation ReturnReservationInformation {
            get {
                return this.returnReservationInformationField;
            }
            set {
                this.returnReservationInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("IndividualReservationCheckIn")]
        public RqIndividualReservationCheckIn[] IndividualReservationCheckInList {
            get {
                return this.individualReservationCheckInListField;
            }
            set {
                this.individualReservationCheckInListField = value;
            }
        }
        
        public EOrderReservationCheckIn OrderFieldManager {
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
    public class CompareNumberInformation {
        
        private string compareOperatorField;
        
        private decimal number1Field;
        
        private System.Nullable<decimal> number2Field;
        
        public string CompareOperator {
            get {
                return this.compareOperatorField;
            }
            set {
                this.compareOperatorField = value;
            }
        }
        
        public decimal Number1 {
            get {
                return this.number1Field;
            }
            set {
                this.number1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> Number2 {
            get {
                return this.number2Field;
            }
            set {
                this.number2Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqNearInformation {
        
        private string nearRoomCodeField;
        
        private System.Nullable<bool> connectedField;
        
        private CompareNumberInformation distanceField;
        
        public string NearRoomCode {
            get {
                return this.nearRoomCodeField;
            }
            set {
                this.nearRoomCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Connected {
            get {
                return this.connectedField;
            }
            set {
                this.connectedField = value;
            }
        }
        
        public CompareNumberInformation Distance {
            get {
                return this.distanceField;
            }
            set {
                this.distanceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqRoomStatusInformation {
        
        private bool cleanField;
        
        private bool dirtyField;
        
        private bool cleaningField;
        
        private bool verifyingField;
        
        public bool Clean {
            get {
                return this.cleanField;
            }
            set {
                this.cleanField = value;
            }
        }
        
        public bool Dirty {
            get {
                return this.dirtyField;
            }
            set {
                this.dirtyField = value;
            }
        }
        
        public bool Cleaning {
            get {
                return this.cleaningField;
            }
            set {
                this.cleaningField = value;
            }
        }
        
        public bool Verifying {
            get {
                return this.verifyingField;
            }
            set {
                this.verifyingField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqAvailabilityInformation {
        
        private System.DateTime dateFromField;
        
        private System.DateTime dateToField;
        
        private System.Nullable<bool> returnDepartureInformationField;
        
        public System.DateTime DateFrom {
            get {
                return this.dateFromField;
            }
            set {
                this.dateFromField = value;
            }
        }
        
        public System.DateTime DateTo {
            get {
                return this.dateToField;
            }
            set {
                this.dateToField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ReturnDepartureInformation {
            get {
                return this.returnDepartureInformationField;
            }
            set {
                this.returnDepartureInformationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class RqLocalizationInformation {
        
        private string[] blockInformationField;
        
        private int[] floorInformationField;
        
        private int[] zoneInformationField;
        
        private string[] cleanZoneInformationField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Block")]
        public string[] BlockInformation {
            get {
                return this.blockInformationField;
            }
            set {
                this.blockInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Floor", IsNullable=false)]
        public int[] FloorInformation {
            get {
                return this.floorInformationField;
            }
            set {
                this.floorInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Zone", IsNullable=false)]
        public int[] ZoneInformation {
            get {
                return this.zoneInformationField;
            }
            set {
                this.zoneInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("CleanZone")]
        public string[] CleanZoneInformation {
            get {
                return this.cleanZoneInformationField;
            }
            set {
                this.cleanZoneInformationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class FindClientPersonalInformation {
        
        private CompareDateInformation birthdayDateField;
        
        private CompareStrInformation firstNameField;
        
        private CompareStrInformation lastNameField;
        
        private CompareStrInformation secondSurnameField;
        
        private string titleCodeField;
        
        private CompareStrInformation emailField;
        
        private CompareStrInformation phoneNumberField;
        
        private CompareStrInformation cellPhoneNumberField;
        
        public CompareDateInformation BirthdayDate {
            get {
                return this.birthdayDateField;
            }
            set {
                this.birthdayDateField = value;
            }
        }
        
        public CompareStrInformation FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }
        
        public CompareStrInformation LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
            }
        }
        
        public CompareStrInformation SecondSurname {
            get {
                return this.secondSurnameField;
            }
            set {
                this.secondSurnameField = value;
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
        
        public CompareStrInformation Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public CompareStrInformation PhoneNumber {
            get {
                return this.phoneNumberField;
            }
            set {
                this.phoneNumberField = value;
            }
        }
        
        public CompareStrInformation CellPhoneNumber {
            get {
                return this.cellPhoneNumberField;
            }
            set {
                this.cellPhoneNumberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class FindDocumentInformation {
        
        private string documentTypeCodeField;
        
        private CompareStrInformation documentNumberField;
        
        public string DocumentTypeCode {
            get {
                return this.documentTypeCodeField;
            }
            set {
                this.documentTypeCodeField = value;
            }
        }
        
        public CompareStrInformation DocumentNumber {
            get {
                return this.documentNumberField;
            }
            set {
                this.documentNumberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class FindLoyaltyInformation {
        
        private CompareStrInformation cardNumberField;
        
        private System.Nullable<long> cardTypeCodeField;
        
        private CompareStrInformation surnameField;
        
        private CompareStrInformation nameField;
        
        private CompareStrInformation secondSurnameField;
        
        public CompareStrInformation CardNumber {
            get {
                return this.cardNumberField;
            }
            set {
                this.cardNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> CardTypeCode {
            get {
                return this.cardTypeCodeField;
            }
            set {
                this.cardTypeCodeField = value;
            }
        }
        
        public CompareStrInformation Surname {
            get {
                return this.surnameField;
            }
            set {
                this.surnameField = value;
            }
        }
        
        public CompareStrInformation Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public CompareStrInformation SecondSurname {
            get {
                return this.secondSurnameField;
            }
            set {
                this.secondSurnameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public class FindClientsCodeInformation {
        
        private System.Nullable<long> clientCodeField;
        
        private System.Nullable<System.Guid> clientIdentifierField;
        
        private string externalCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<long> ClientCode {
            get {
                return this.clientCodeField;
            }
            set {
                this.clientCodeField = value;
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
    public class RqRoom {
        
        private int adultsField;
        
        private int childsField;
        
        private System.Nullable<int> babiesField;
        
        private int[] agesField;
        
        private int orderField;

        public int Adults {
            get {
                return this.adultsField;
            }
            set {
                this.adultsField = value;
            }
        }
        
        public int Childs {
            get {
                return this.childsField;
            }
            set {
                this.childsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> Babies {
            get {
                return this.babiesField;
            }
            set {
                this.babiesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Age", IsNullable=false)]
        public int[] Ages {
            get {
                return this.agesField;
            }
            set {
                this.agesField = value;
            }
        }
        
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
