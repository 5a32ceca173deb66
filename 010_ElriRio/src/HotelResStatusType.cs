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
    public enum HotelResStatusType
    {
        /// <remarks/>
        Initiate,

        /// <remarks/>
        Ignore,

        /// <remarks/>
        Modify,

        /// <remarks/>
        Commit,

        /// <remarks/>
        Cancel,

        /// <remarks/>
        Book,
    }
}
