namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public partial class TPA_ExtensionsType
    {
        [System.Xml.Serialization.XmlElementAttribute("TPAMapping", typeof(TPAMapping), Namespace = "https://AlmeVo/Web/Services/")]
        [System.Xml.Serialization.XmlElementAttribute("TPAChannel", typeof(TPAChannelType), Namespace = "https://AlmeVo/Web/Services/")]
        [System.Xml.Serialization.XmlElementAttribute("MarketSegment", typeof(MarketSegment), Namespace = "https://AlmeVo/Web/Services/")]
        [System.Xml.Serialization.XmlElementAttribute("SourceOfBusiness", typeof(SourceOfBusiness), Namespace = "https://AlmeVo/Web/Services/")]
        [System.Xml.Serialization.XmlElementAttribute("InvoiceInstruction", typeof(InvoiceInstruction), Namespace = "https://AlmeVo/Web/Services/")]
        [System.Xml.Serialization.XmlElementAttribute("IntegratePrices", typeof(IntegratePrices), Namespace = "https://AlmeVo/Web/Services/")]
        [System.Xml.Serialization.XmlElementAttribute("Taxes", typeof(TaxesType))]
        [System.Xml.Serialization.XmlElementAttribute("FixedTaxes", typeof(FixedTaxes), Namespace = "https://AlmeVo/Web/Services/")]
        [System.Xml.Serialization.XmlElementAttribute("ReservationServiceSupplements", typeof(ReservationServiceSupplements), Namespace = "https://AlmeVo/Web/Services/")]
        [System.Xml.Serialization.XmlElementAttribute("ReservationIntegrationWarnings", typeof(ReservationIntegrationWarnings), Namespace = "https://AlmeVo/Web/Services/")]
        [System.Xml.Serialization.XmlElementAttribute("HotelReservationsIDs", typeof(HotelReservationsIDsType))]
        [System.Xml.Serialization.XmlElementAttribute("GuestCounts", typeof(GuestCountType))]
        [System.Xml.Serialization.XmlElementAttribute("RoomTypeCandidates", typeof(OTA_HotelRatePlanRQRoomTypeCandidatesType))]
        public object[] Items { get; set; }
    }
}
