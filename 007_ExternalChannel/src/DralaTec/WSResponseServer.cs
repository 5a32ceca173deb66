namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyManagementTypes))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReservationDefaults))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseFindClients))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseFindEntities))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseFindMovements))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseFindReservation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseFindRooms))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseHotelsCompleteData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseVersions))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoomsAvailability))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RoomsTypes))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class WSResponseServer : WSResponseBase {
    }
}
