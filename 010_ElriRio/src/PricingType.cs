namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public enum PricingType
    {
        /// <remarks/>
        [XmlEnumAttribute("Per stay")]
        Perstay,

        /// <remarks/>
        [XmlEnumAttribute("Per person")]
        Perperson,

        /// <remarks/>
        [XmlEnumAttribute("Per night")]
        Pernight,

        /// <remarks/>
        [XmlEnumAttribute("Per person per night")]
        Perpersonpernight,

        /// <remarks/>
        [XmlEnumAttribute("Per use")]
        Peruse,
    }
}
