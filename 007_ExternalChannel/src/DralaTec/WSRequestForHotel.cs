namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqUpdateChannelMappingsBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqUpdateChannelMappings))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqUpdateChannelServiceMappingsBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqUpdateChannelServiceMappings))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class WSRequestForHotel : WSRequestBase {
        
        private string hotelCodeField;
        
        /// <remarks/>
        public string HotelCode {
            get {
                return this.hotelCodeField;
            }
            set {
                this.hotelCodeField = value;
            }
        }
    }
}
