namespace ExternalChannel.WSExternalChannels {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="EAccountType", Namespace="http://www.AlmeVo.com/")]
    public enum EAccountType1 {
    }
}
