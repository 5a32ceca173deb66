namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://webservices.lantedor.com")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public class HotelData
    {
        private HotelDataBoard[] boardsField;
        private HotelDataExtra[] extrasField;
        private string idField;
        private string internalidField;

        /// <remarks/>
        [XmlArrayItemAttribute("board", IsNullable = false)]
        public HotelDataBoard[] boards
        {
            get
            {
                return this.boardsField;
            }
            set
            {
                this.boardsField = value;
            }
        }

        /// <remarks/>
        [XmlArrayItemAttribute("extra", IsNullable = false)]
        public HotelDataExtra[] extras
        {
            get
            {
                return this.extrasField;
            }
            set
            {
                this.extrasField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public string internalid
        {
            get
            {
                return this.internalidField;
            }
            set
            {
                this.internalidField = value;
            }
        }
    }
}
