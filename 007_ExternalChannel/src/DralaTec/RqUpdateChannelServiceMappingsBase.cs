namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqUpdateChannelServiceMappings))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqUpdateChannelServiceMappingsBase : WSRequestForHotel {
        
        private EChannelType channelTypeField;
        
        private string hotelChannelIdField;
        
        private RqChannelServiceMapping[] channelServiceMappingsField;
        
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
        public RqChannelServiceMapping[] ChannelServiceMappings {
            get {
                return this.channelServiceMappingsField;
            }
            set {
                this.channelServiceMappingsField = value;
            }
        }
    }
}
