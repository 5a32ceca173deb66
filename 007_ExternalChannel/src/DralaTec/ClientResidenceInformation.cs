namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseClientResidenceInformation))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ClientResidenceInformation {

        private string phoneNumberField;

        private string cellPhoneNumberField;

        private string emailField;

        private bool mailNotInformedField;

        private string faxNumberField;

        private string addressField;

        private string address1Field;

        private string address2Field;

        private string addressNumberField;

        private string addressReferenceField;

        private string addressLocalField;

        private string residenceCountryCodeField;

        private string postalCodeField;

        private string provinceField;
        
        public string PhoneNumber {
            get {
                return this.phoneNumberField;
            }
            set {
                this.phoneNumberField = value;
            }
        }
        
        public string CellPhoneNumber {
            get {
                return this.cellPhoneNumberField;
            }
            set {
                this.cellPhoneNumberField = value;
            }
        }
        
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public bool MailNotInformed {
            get {
                return this.mailNotInformedField;
            }
            set {
                this.mailNotInformedField = value;
            }
        }
        
        public string FaxNumber {
            get {
                return this.faxNumberField;
            }
            set {
                this.faxNumberField = value;
            }
        }
        
        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        public string Address1 {
            get {
                return this.address1Field;
            }
            set {
                this.address1Field = value;
            }
        }
        
        public string Address2 {
            get {
                return this.address2Field;
            }
            set {
                this.address2Field = value;
            }
        }
        
        public string AddressNumber {
            get {
                return this.addressNumberField;
            }
            set {
                this.addressNumberField = value;
            }
        }
        
        public string AddressReference {
            get {
                return this.addressReferenceField;
            }
            set {
                this.addressReferenceField = value;
            }
        }
        
        public string AddressLocal {
            get {
                return this.addressLocalField;
            }
            set {
                this.addressLocalField = value;
            }
        }
        
        public string ResidenceCountryCode {
            get {
                return this.residenceCountryCodeField;
            }
            set {
                this.residenceCountryCodeField = value;
            }
        }
        
        public string PostalCode {
            get {
                return this.postalCodeField;
            }
            set {
                this.postalCodeField = value;
            }
        }
        
        public string Province {
            get {
                return this.provinceField;
            }
            set {
                this.provinceField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseClientResidenceInformation : ClientResidenceInformation {
        
        private string residenceCountryDescriptionField;
        
        private string residenceCountryISOCodeField;
        
        private string residenceCountryOfficialCodeField;
        
        private string residenceProvinceDescriptionField;
        
        public string ResidenceCountryDescription {
            get {
                return this.residenceCountryDescriptionField;
            }
            set {
                this.residenceCountryDescriptionField = value;
            }
        }
        
        public string ResidenceCountryISOCode {
            get {
                return this.residenceCountryISOCodeField;
            }
            set {
                this.residenceCountryISOCodeField = value;
            }
        }
        
        public string ResidenceCountryOfficialCode {
            get {
                return this.residenceCountryOfficialCodeField;
            }
            set {
                this.residenceCountryOfficialCodeField = value;
            }
        }
        
        public string ResidenceProvinceDescription {
            get {
                return this.residenceProvinceDescriptionField;
            }
            set {
                this.residenceProvinceDescriptionField = value;
            }
        }
    }
}
