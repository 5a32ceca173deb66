namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseClientDocumentInformation))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ClientDocumentInformation {

        private string documentTypeCodeField;

        private string documentNumberField;

        private System.Nullable<System.DateTime> emissionDateField;

        private System.Nullable<System.DateTime> validationDateField;

        private bool notExpireField;

        private string emissionCountryCodeField;

        private string emissionLocalField;

        private string motherNameField;

        private string fatherNameField;

        private bool hasChildsField;

        private System.Nullable<System.DateTime> lastChildBirthdayDateField;
        
        public string DocumentTypeCode {
            get {
                return this.documentTypeCodeField;
            }
            set {
                this.documentTypeCodeField = value;
            }
        }
        
        public string DocumentNumber {
            get {
                return this.documentNumberField;
            }
            set {
                this.documentNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EmissionDate {
            get {
                return this.emissionDateField;
            }
            set {
                this.emissionDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ValidationDate {
            get {
                return this.validationDateField;
            }
            set {
                this.validationDateField = value;
            }
        }
        
        public bool NotExpire {
            get {
                return this.notExpireField;
            }
            set {
                this.notExpireField = value;
            }
        }
        
        public string EmissionCountryCode {
            get {
                return this.emissionCountryCodeField;
            }
            set {
                this.emissionCountryCodeField = value;
            }
        }
        
        public string EmissionLocal {
            get {
                return this.emissionLocalField;
            }
            set {
                this.emissionLocalField = value;
            }
        }
        
        public string MotherName {
            get {
                return this.motherNameField;
            }
            set {
                this.motherNameField = value;
            }
        }
        
        public string FatherName {
            get {
                return this.fatherNameField;
            }
            set {
                this.fatherNameField = value;
            }
        }
        
        public bool HasChilds {
            get {
                return this.hasChildsField;
            }
            set {
                this.hasChildsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastChildBirthdayDate {
            get {
                return this.lastChildBirthdayDateField;
            }
            set {
                this.lastChildBirthdayDateField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseClientDocumentInformation : ClientDocumentInformation {
        
        private string emissionCountryDescriptionField;
        
        private string emissionCountryISOCodeField;
        
        private string emissionCountryOfficialCodeField;
        
        public string EmissionCountryDescription {
            get {
                return this.emissionCountryDescriptionField;
            }
            set {
                this.emissionCountryDescriptionField = value;
            }
        }
        
        public string EmissionCountryISOCode {
            get {
                return this.emissionCountryISOCodeField;
            }
            set {
                this.emissionCountryISOCodeField = value;
            }
        }
        
        public string EmissionCountryOfficialCode {
            get {
                return this.emissionCountryOfficialCodeField;
            }
            set {
                this.emissionCountryOfficialCodeField = value;
            }
        }
    }
}
