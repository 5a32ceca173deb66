namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public enum EAccountType {
        
        /// <remarks/>
        Master,
        
        /// <remarks/>
        Extra1,
        
        /// <remarks/>
        Extra2,
        
        /// <remarks/>
        Extra3,
        
        /// <remarks/>
        Extra4,
        
        /// <remarks/>
        Extra5
    }
}
