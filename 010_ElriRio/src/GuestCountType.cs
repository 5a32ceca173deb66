namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public class GuestCountType
    {
        private GuestCountTypeGuestCount[] guestCountField;

        /// <remarks/>
        [XmlElementAttribute("GuestCount")]
        public GuestCountTypeGuestCount[] GuestCount
        {
            get
            {
                return this.guestCountField;
            }
            set
            {
                this.guestCountField = value;
            }
        }
    }
}
