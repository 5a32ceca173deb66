namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseManageReservation : WSResponseBase {
        
        private ResponseIndividualReservation[] individualReservationsField;
        
        private ResponseGroupReservation[] groupReservationsField;
        
        private ResponseReservationError[] individualReservationsErrorField;
        
        private ResponseReservationError[] groupReservationsErrorField;
        
        private ResponseBaseCancelation[] individualCancelationsField;
        
        private ResponseBaseCancelation[] groupCancelationsField;
        
        private ResponseReservationError[] individualCancelationErrorField;
        
        private ResponseReservationError[] groupCancelationErrorField;
        
        /// <remarks/>
        public ResponseIndividualReservation[] IndividualReservations {
            get {
                return this.individualReservationsField;
            }
            set {
                this.individualReservationsField = value;
            }
        }
        
        /// <remarks/>
        public ResponseGroupReservation[] GroupReservations {
            get {
                return this.groupReservationsField;
            }
            set {
                this.groupReservationsField = value;
            }
        }
        
        /// <remarks/>
        public ResponseReservationError[] IndividualReservationsError {
            get {
                return this.individualReservationsErrorField;
            }
            set {
                this.individualReservationsErrorField = value;
            }
        }
        
        /// <remarks/>
        public ResponseReservationError[] GroupReservationsError {
            get {
                return this.groupReservationsErrorField;
            }
            set {
                this.groupReservationsErrorField = value;
            }
        }
        
        /// <remarks/>
        public ResponseBaseCancelation[] IndividualCancelations {
            get {
                return this.individualCancelationsField;
            }
            set {
                this.individualCancelationsField = value;
            }
        }
        
        /// <remarks/>
        public ResponseBaseCancelation[] GroupCancelations {
            get {
                return this.groupCancelationsField;
            }
            set {
                this.groupCancelationsField = value;
            }
        }
        
        /// <remarks/>
        public ResponseReservationError[] IndividualCancelationError {
            get {
                return this.individualCancelationErrorField;
            }
            set {
                this.individualCancelationErrorField = value;
            }
        }
        
        /// <remarks/>
        public ResponseReservationError[] GroupCancelationError {
            get {
                return this.groupCancelationErrorField;
            }
            set {
                this.groupCancelationErrorField = value;
            }
        }
    }
}
