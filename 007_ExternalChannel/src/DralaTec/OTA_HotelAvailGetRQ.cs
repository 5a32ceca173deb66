namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.opentravel.org/OTA/2003/05", IsNullable=false)]
    public partial class OTA_HotelAvailGetRQ {
        
        private SourceType[] pOSField;
        
        private ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest[] hotelAvailRequestsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Source", IsNullable=false)]
        public SourceType[] POS {
            get {
                return this.pOSField;
            }
            set {
                this.pOSField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("HotelAvailRequest", IsNullable=false)]
        public ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest[] HotelAvailRequests {
            get {
                return this.hotelAvailRequestsField;
            }
            set {
                this.hotelAvailRequestsField = value;
            }
        }
    }
}
