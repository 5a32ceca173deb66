namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public enum OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteriaSelectionType
    {
        /// <remarks/>
        [XmlEnumAttribute("1")]
        Item1,

        /// <remarks/>
        [XmlEnumAttribute("2")]
        Item2,

        /// <remarks/>
        [XmlEnumAttribute("3")]
        Item3,
    }
}
