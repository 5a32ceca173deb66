namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public enum PricingType
    {
        [System.Xml.Serialization.XmlEnumAttribute("Per night")]
        Pernight,
        [System.Xml.Serialization.XmlEnumAttribute("Per stay")]
        Perstay,
        [System.Xml.Serialization.XmlEnumAttribute("Per person")]
        Perperson
    }
}
