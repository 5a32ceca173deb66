namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseGroupReservation : ResponseBaseReservation {
        
        private string groupNameField;
        
        private ResponseRoomReservation[] roomsReservationListField;
        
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
        public ResponseRoomReservation[] RoomsReservationList {
            get {
                return this.roomsReservationListField;
            }
            set {
                this.roomsReservationListField = value;
            }
        }
    }
}
