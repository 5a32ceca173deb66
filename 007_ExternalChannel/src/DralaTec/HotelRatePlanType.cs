namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class HotelRatePlanType {
        
        private ArrayOfHotelRatePlanTypeRateRate[] ratesField;
        
        private HotelRatePlanTypeUniqueID uniqueIDField;
        
        private string ratePlanCodeField;
        
        private System.DateTime startField;
        
        private System.DateTime endField;
        
        private HotelRatePlanTypeRatePlanNotifType ratePlanNotifTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Rate", IsNullable=false)]
        public ArrayOfHotelRatePlanTypeRateRate[] Rates {
            get {
                return this.ratesField;
            }
            set {
                this.ratesField = value;
            }
        }
        
        /// <remarks/>
        public HotelRatePlanTypeUniqueID UniqueID {
            get {
                return this.uniqueIDField;
            }
            set {
                this.uniqueIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RatePlanCode {
            get {
                return this.ratePlanCodeField;
            }
            set {
                this.ratePlanCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="date")]
        public System.DateTime Start {
            get {
                return this.startField;
            }
            set {
                this.startField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="date")]
        public System.DateTime End {
            get {
                return this.endField;
            }
            set {
                this.endField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public HotelRatePlanTypeRatePlanNotifType RatePlanNotifType {
            get {
                return this.ratePlanNotifTypeField;
            }
            set {
                this.ratePlanNotifTypeField = value;
            }
        }
    }
}
