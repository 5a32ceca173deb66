namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqUpdateChannelMappings))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqUpdateChannelMappingsBase : WSRequestForHotel {
        
        private EChannelType channelTypeField;
        
        private string hotelChannelIdField;
        
        private RqChannelMapping[] channelMappingsField;
        
        /// <remarks/>
        public EChannelType ChannelType {
            get {
                return this.channelTypeField;
            }
            set {
                this.channelTypeField = value;
            }
        }
        
        /// <remarks/>
        public string HotelChannelId {
            get {
                return this.hotelChannelIdField;
            }
            set {
                this.hotelChannelIdField = value;
            }
        }
        
        /// <remarks/>
        public RqChannelMapping[] ChannelMappings {
            get {
                return this.channelMappingsField;
            }
            set {
                this.channelMappingsField = value;
            }
        }
    }
}
