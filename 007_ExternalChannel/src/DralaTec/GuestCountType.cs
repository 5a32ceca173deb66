namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class GuestCountType {
        
        private GuestCountTypeGuestCount[] guestCountField;
        
        private bool isPerRoomField;
        
        private bool isPerRoomSpecifiedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("GuestCount")]
        public GuestCountTypeGuestCount[] GuestCount {
            get {
                return this.guestCountField;
            }
            set {
                this.guestCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsPerRoom {
            get {
                return this.isPerRoomField;
            }
            set {
                this.isPerRoomField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsPerRoomSpecified {
            get {
                return this.isPerRoomSpecifiedField;
            }
            set {
                this.isPerRoomSpecifiedField = value;
            }
        }
    }
}
