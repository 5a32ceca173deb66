namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public enum EWSDataType {
        
        /// <remarks/>
        Allotments,
        
        /// <remarks/>
        CancelationType,
        
        /// <remarks/>
        Countries,
        
        /// <remarks/>
        CreditCardTypes,
        
        /// <remarks/>
        Currencies,
        
        /// <remarks/>
        DocumentTypes,
        
        /// <remarks/>
        Entities,
        
        /// <remarks/>
        ExternalOrigins,
        
        /// <remarks/>
        FixedTax,
        
        /// <remarks/>
        GeneralServices,
        
        /// <remarks/>
        GroupTypes,
        
        /// <remarks/>
        GuaranteeTypes,
        
        /// <remarks/>
        MarketOrigins,
        
        /// <remarks/>
        MarketSegments,
        
        /// <remarks/>
        MultiHotelsList,
        
        /// <remarks/>
        PackageTypes,
        
        /// <remarks/>
        Packages,
        
        /// <remarks/>
        PaymentTypes,
        
        /// <remarks/>
        PricePaxTypes,
        
        /// <remarks/>
        PriceRates,
        
        /// <remarks/>
        RatePlans,
        
        /// <remarks/>
        RegimenesExp,
        
        /// <remarks/>
        Regions,
        
        /// <remarks/>
        Restrictions,
        
        /// <remarks/>
        RoomRequirements,
        
        /// <remarks/>
        RoomTypes,
        
        /// <remarks/>
        Sections,
        
        /// <remarks/>
        Specials,
        
        /// <remarks/>
        TaxSchemas,
        
        /// <remarks/>
        UserHotel,
        
        /// <remarks/>
        Users,
        
        /// <remarks/>
        VirtualAvailabilityProjections
    }
}
