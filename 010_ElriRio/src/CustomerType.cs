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
    public class CustomerType
    {
        private PersonNameType[] personNameField;
        private CustomerTypeTelephone[] telephoneField;
        private CustomerTypeEmail[] emailField;
        private CustomerTypeAddress[] addressField;
        private CustomerTypeCustLoyalty[] custLoyaltyField;
        private DocumentTypeGender genderField;
        private bool genderFieldSpecified;

        /// <remarks/>
        [XmlElementAttribute("PersonName")]
        public PersonNameType[] PersonName
        {
            get
            {
                return this.personNameField;
            }
            set
            {
                this.personNameField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute("Telephone")]
        public CustomerTypeTelephone[] Telephone
        {
            get
            {
                return this.telephoneField;
            }
            set
            {
                this.telephoneField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute("Email")]
        public CustomerTypeEmail[] Email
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

        /// <remarks/>
        [XmlElementAttribute("Address")]
        public CustomerTypeAddress[] Address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute("CustLoyalty")]
        public CustomerTypeCustLoyalty[] CustLoyalty
        {
            get
            {
                return this.custLoyaltyField;
            }
            set
            {
                this.custLoyaltyField = value;
            }
        }

        /// <remarks/>
        [XmlAttributeAttribute()]
        public DocumentTypeGender Gender
        {
            get
            {
                return this.genderField;
            }
            set
            {
                this.genderField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool GenderSpecified
        {
            get
            {
                return this.genderFieldSpecified;
            }
            set
            {
                this.genderFieldSpecified = value;
            }
        }
    }
}
