namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public class HotelReservationIDsTypeHotelReservationID
    {
        private string resID_TypeField;
        private string resID_ValueField;
        private string resID_SourceField;
        private string resID_SourceContextField;
        private System.DateTime resID_DateField;
        private bool resID_DateFieldSpecified;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string ResID_Type
        {
            get
            {
                return this.resID_TypeField;
            }
            set
            {
                this.resID_TypeField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string ResID_Value
        {
            get
            {
                return this.resID_ValueField;
            }
            set
            {
                this.resID_ValueField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string ResID_Source
        {
            get
            {
                return this.resID_SourceField;
            }
            set
            {
                this.resID_SourceField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string ResID_SourceContext
        {
            get
            {
                return this.resID_SourceContextField;
            }
            set
            {
                this.resID_SourceContextField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public System.DateTime ResID_Date
        {
            get
            {
                return this.resID_DateField;
            }
            set
            {
                this.resID_DateField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool ResID_DateSpecified
        {
            get
            {
                return this.resID_DateFieldSpecified;
            }
            set
            {
                this.resID_DateFieldSpecified = value;
            }
        }
    }
}
