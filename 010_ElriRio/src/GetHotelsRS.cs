namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://webservices.lantedor.com")]
    [XmlRootAttribute(Namespace = "http://webservices.lantedor.com", IsNullable = false)]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public class GetHotelsRS
    {
        private HotelData[] hotelsField;

        /// <remarks/>
        [XmlArrayItemAttribute("hotel", IsNullable = false)]
        public HotelData[] hotels
        {
            get
            {
                return this.hotelsField;
            }
            set
            {
                this.hotelsField = value;
            }
        }
    }
}
