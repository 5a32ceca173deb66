namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    public enum ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType {
        
        /// <remarks/>
        SetMinLOS,
        
        /// <remarks/>
        RemoveMinLOS,
        
        /// <remarks/>
        SetMaxLOS,
        
        /// <remarks/>
        RemoveMaxLOS,
        
        /// <remarks/>
        SetForwardMinStay,
        
        /// <remarks/>
        RemoveForwardMinStay,
        
        /// <remarks/>
        SetForwardMaxStay,
        
        /// <remarks/>
        RemoveForwardMaxStay,
        
        /// <remarks/>
        MinLOS,
        
        /// <remarks/>
        MaxLOS
    }
}
