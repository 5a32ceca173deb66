namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class AvailStatusMessageType {
        
        private StatusApplicationControlType statusApplicationControlField;
        
        private LengthsOfStayType lengthsOfStayField;
        
        private AvailStatusMessageTypeRestrictionStatus restrictionStatusField;
        
        private AvailStatusMessageTypeUniqueID uniqueIDField;
        
        private TPA_ExtensionsType tPA_ExtensionsField;
        
        private string bookingLimitField;
        
        private AvailStatusMessageTypeBookingLimitMessageType bookingLimitMessageTypeField;
        
        private bool bookingLimitMessageTypeSpecifiedField;
        
        /// <remarks/>
        public StatusApplicationControlType StatusApplicationControl {
            get {
                return this.statusApplicationControlField;
            }
            set {
                this.statusApplicationControlField = value;
            }
        }
        
        /// <remarks/>
        public LengthsOfStayType LengthsOfStay {
            get {
                return this.lengthsOfStayField;
            }
            set {
                this.lengthsOfStayField = value;
            }
        }
        
        /// <remarks/>
        public AvailStatusMessageTypeRestrictionStatus RestrictionStatus {
            get {
                return this.restrictionStatusField;
            }
            set {
                this.restrictionStatusField = value;
            }
        }
        
        /// <remarks/>
        public AvailStatusMessageTypeUniqueID UniqueID {
            get {
                return this.uniqueIDField;
            }
            set {
                this.uniqueIDField = value;
            }
        }
        
        /// <remarks/>
        public TPA_ExtensionsType TPA_Extensions {
            get {
                return this.tPA_ExtensionsField;
            }
            set {
                this.tPA_ExtensionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string BookingLimit {
            get {
                return this.bookingLimitField;
            }
            set {
                this.bookingLimitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public AvailStatusMessageTypeBookingLimitMessageType BookingLimitMessageType {
            get {
                return this.bookingLimitMessageTypeField;
            }
            set {
                this.bookingLimitMessageTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BookingLimitMessageTypeSpecified {
            get {
                return this.bookingLimitMessageTypeSpecifiedField;
            }
            set {
                this.bookingLimitMessageTypeSpecifiedField = value;
            }
        }
    }
}
