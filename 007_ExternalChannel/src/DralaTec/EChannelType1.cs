namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="EChannelType", Namespace="http://www.opentravel.org/OTA/2003/05")]
    public enum EChannelType1 {
        
        /// <remarks/>
        Expedia,
        
        /// <remarks/>
        Booking,
        
        /// <remarks/>
        SynXis,
        
        /// <remarks/>
        BookAssist,
        
        /// <remarks/>
        WebBooking,
        
        /// <remarks/>
        EGDS,
        
        /// <remarks/>
        GuestCentric,
        
        /// <remarks/>
        Pegasus,
        
        /// <remarks/>
        Cubilis,
        
        /// <remarks/>
        TravelClick,
        
        /// <remarks/>
        SiteMinder,
        
        /// <remarks/>
        AvailPro,
        
        /// <remarks/>
        TripAdvisor,
        
        /// <remarks/>
        OneCloudBookingEngine,
        
        /// <remarks/>
        RateGain,
        
        /// <remarks/>
        LanteDor,
        
        /// <remarks/>
        DBK,
        
        /// <remarks/>
        EGDSInatel,
        
        /// <remarks/>
        Idiso,
        
        /// <remarks/>
        Omnibees,
        
        /// <remarks/>
        ParityRate,
        
        /// <remarks/>
        SweetInn,
        
        /// <remarks/>
        Fastbooking,
        
        /// <remarks/>
        Quaveren,
        
        /// <remarks/>
        GenericOTA,
        
        /// <remarks/>
        TravelClickGMS,
        
        /// <remarks/>
        Airbnb,
        
        /// <remarks/>
        SynxisHTNG,
        
        /// <remarks/>
        Iberostar
    }
}
