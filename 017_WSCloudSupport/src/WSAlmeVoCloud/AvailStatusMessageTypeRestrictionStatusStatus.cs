namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public enum AvailStatusMessageTypeRestrictionStatusStatus
    {
        Open,
        Close,
        ClosedOnArrival,
        ClosedOnDeparture
    }
}
