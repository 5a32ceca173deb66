namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="PMSRatePlans", Namespace="http://www.opentravel.org/OTA/2003/05")]
    public enum PMSRatePlans1 {
        
        /// <remarks/>
        RoomOnly,
        
        /// <remarks/>
        BedBreakfast,
        
        /// <remarks/>
        HalfBoard,
        
        /// <remarks/>
        FullBoard,
        
        /// <remarks/>
        AllInclusive
    }
}
