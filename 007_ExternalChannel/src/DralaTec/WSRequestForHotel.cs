namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindClientsBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindClients))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindEntitiesBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindEntities))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindMovementsBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindMovements))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindReservationAdvancedBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindReservationAdvanced))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindReservationBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindReservation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindRoomsBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqFindRooms))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqHotelsCompleteData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqRoomsAvailability))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqRoomsAvailabilityServer))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqUpdateChannelDataBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RqUpdateChannelData))]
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
