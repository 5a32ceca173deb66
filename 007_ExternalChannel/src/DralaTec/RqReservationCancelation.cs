namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqReservationCancelation {
        
        private string reservationCodeField;
        
        private long cancelationTypeField;
        
        private RqPaymentCancelation[] paymentListField;
        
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
        public long CancelationType {
            get {
                return this.cancelationTypeField;
            }
            set {
                this.cancelationTypeField = value;
            }
        }
        
        /// <remarks/>
        public RqPaymentCancelation[] PaymentList {
            get {
                return this.paymentListField;
            }
            set {
                this.paymentListField = value;
            }
        }
    }
}
