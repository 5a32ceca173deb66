namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public enum AvailabilityStatusType {
        
        /// <remarks/>
        Open,
        
        /// <remarks/>
        Close,
        
        /// <remarks/>
        ClosedOnArrival,
        
        /// <remarks/>
        ClosedOnArrivalOnRequest,
        
        /// <remarks/>
        OnRequest,
        
        /// <remarks/>
        RemoveCloseOnly
    }
}
