namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class TPA_ExtensionsType {
        
        private object[] itemsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AvailBaseQuantity", typeof(AvailBaseQuantity))]
        [System.Xml.Serialization.XmlElementAttribute("AvailRequest", typeof(AvailRequestType))]
        [System.Xml.Serialization.XmlElementAttribute("EntityMapping", typeof(EntityMapping))]
        [System.Xml.Serialization.XmlElementAttribute("FixedTaxes", typeof(FixedTaxes))]
        [System.Xml.Serialization.XmlElementAttribute("GuestCounts", typeof(GuestCountType))]
        [System.Xml.Serialization.XmlElementAttribute("PMSStatusApplication", typeof(TPAMappingPMSStatusApplication))]
        [System.Xml.Serialization.XmlElementAttribute("PriceRequest", typeof(PriceRequestType))]
        [System.Xml.Serialization.XmlElementAttribute("RoomTypeCandidates", typeof(OTA_HotelRatePlanRQRoomTypeCandidatesType))]
        [System.Xml.Serialization.XmlElementAttribute("ServiceMapping", typeof(ServiceMapping))]
        [System.Xml.Serialization.XmlElementAttribute("TPAChannel", typeof(TPAChannelType))]
        [System.Xml.Serialization.XmlElementAttribute("TPAMapping", typeof(TPAMapping))]
        [System.Xml.Serialization.XmlElementAttribute("Taxes", typeof(TaxesType))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
}
