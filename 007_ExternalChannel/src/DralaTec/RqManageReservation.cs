namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqManageReservation : WSRequestBase {
        
        private string usernameField;
        
        private string passwordField;
        
        private RqIndividualReservation[] individualReservationListField;
        
        private RqGroupReservation[] groupsReservationListField;
        
        private RqIndividualCancelation[] individualCancelationListField;
        
        private RqGroupCancelation[] groupCancelationListField;
        
        private string actionWhenPMSDataValidationErrorField;
        
        private string defaultPriceWhenOffShoreField;
        
        private bool checkReservationPriceHotelWhenOffShoreField;
        
        private bool checkReservationPriceOffShoreWhenOffShoreField;
        
        private string fixPriceHotelWhenOffShoreField;
        
        private string fixPriceOffShoreWhenOffShoreField;
        
        private string invalidCheckPriceActionHotelWhenOffShoreField;
        
        private string invalidCheckPriceActionOffShoreWhenOffShoreField;
        
        /// <remarks/>
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        /// <remarks/>
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        public RqIndividualReservation[] IndividualReservationList {
            get {
                return this.individualReservationListField;
            }
            set {
                this.individualReservationListField = value;
            }
        }
        
        /// <remarks/>
        public RqGroupReservation[] GroupsReservationList {
            get {
                return this.groupsReservationListField;
            }
            set {
                this.groupsReservationListField = value;
            }
        }
        
        /// <remarks/>
        public RqIndividualCancelation[] IndividualCancelationList {
            get {
                return this.individualCancelationListField;
            }
            set {
                this.individualCancelationListField = value;
            }
        }
        
        /// <remarks/>
        public RqGroupCancelation[] GroupCancelationList {
            get {
                return this.groupCancelationListField;
            }
            set {
                this.groupCancelationListField = value;
            }
        }
        
        /// <remarks/>
        public string ActionWhenPMSDataValidationError {
            get {
                return this.actionWhenPMSDataValidationErrorField;
            }
            set {
                this.actionWhenPMSDataValidationErrorField = value;
            }
        }
        
        /// <remarks/>
        public string DefaultPriceWhenOffShore {
            get {
                return this.defaultPriceWhenOffShoreField;
            }
            set {
                this.defaultPriceWhenOffShoreField = value;
            }
        }
        
        /// <remarks/>
        public bool CheckReservationPriceHotelWhenOffShore {
            get {
                return this.checkReservationPriceHotelWhenOffShoreField;
            }
            set {
                this.checkReservationPriceHotelWhenOffShoreField = value;
            }
        }
        
        /// <remarks/>
        public bool CheckReservationPriceOffShoreWhenOffShore {
            get {
                return this.checkReservationPriceOffShoreWhenOffShoreField;
            }
            set {
                this.checkReservationPriceOffShoreWhenOffShoreField = value;
            }
        }
        
        /// <remarks/>
        public string FixPriceHotelWhenOffShore {
            get {
                return this.fixPriceHotelWhenOffShoreField;
            }
            set {
                this.fixPriceHotelWhenOffShoreField = value;
            }
        }
        
        /// <remarks/>
        public string FixPriceOffShoreWhenOffShore {
            get {
                return this.fixPriceOffShoreWhenOffShoreField;
            }
            set {
                this.fixPriceOffShoreWhenOffShoreField = value;
            }
        }
        
        /// <remarks/>
        public string InvalidCheckPriceActionHotelWhenOffShore {
            get {
                return this.invalidCheckPriceActionHotelWhenOffShoreField;
            }
            set {
                this.invalidCheckPriceActionHotelWhenOffShoreField = value;
            }
        }
        
        /// <remarks/>
        public string InvalidCheckPriceActionOffShoreWhenOffShore {
            get {
                return this.invalidCheckPriceActionOffShoreWhenOffShoreField;
            }
            set {
                this.invalidCheckPriceActionOffShoreWhenOffShoreField = value;
            }
        }
    }
}
