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
    public class CompanyInfoType
    {
        private CompanyInfoTypeAddressInfo[] addressInfoField;
        private CompanyInfoTypeTelephoneInfo[] telephoneInfoField;
        private CompanyInfoTypeEmail[] emailField;

        /// <remarks/>
        [XmlElementAttribute("AddressInfo")]
        public CompanyInfoTypeAddressInfo[] AddressInfo
        {
            get
            {
                return this.addressInfoField;
            }
            set
            {
                this.addressInfoField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute("TelephoneInfo")]
        public CompanyInfoTypeTelephoneInfo[] TelephoneInfo
        {
            get
            {
                return this.telephoneInfoField;
            }
            set
            {
                this.telephoneInfoField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute("Email")]
        public CompanyInfoTypeEmail[] Email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }
    }
}
