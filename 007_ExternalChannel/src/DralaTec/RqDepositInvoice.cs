namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqDepositInvoice {
        
        private string orderField;
        
        private string operationField;
        
        private string invoiceNameField;
        
        private string invoiceAddressField;
        
        private string invoiceCountryCodeField;
        
        private string invoiceFiscalNumberField;
        
        private string invoiceEmailField;
        
        private string[] movementIdentifiersField;
        
        /// <remarks/>
        public string Order {
            get {
                return this.orderField;
            }
            set {
                this.orderField = value;
            }
        }
        
        /// <remarks/>
        public string Operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
            }
        }
        
        /// <remarks/>
        public string InvoiceName {
            get {
                return this.invoiceNameField;
            }
            set {
                this.invoiceNameField = value;
            }
        }
        
        /// <remarks/>
        public string InvoiceAddress {
            get {
                return this.invoiceAddressField;
            }
            set {
                this.invoiceAddressField = value;
            }
        }
        
        /// <remarks/>
        public string InvoiceCountryCode {
            get {
                return this.invoiceCountryCodeField;
            }
            set {
                this.invoiceCountryCodeField = value;
            }
        }
        
        /// <remarks/>
        public string InvoiceFiscalNumber {
            get {
                return this.invoiceFiscalNumberField;
            }
            set {
                this.invoiceFiscalNumberField = value;
            }
        }
        
        /// <remarks/>
        public string InvoiceEmail {
            get {
                return this.invoiceEmailField;
            }
            set {
                this.invoiceEmailField = value;
            }
        }
        
        /// <remarks/>
        public string[] MovementIdentifiers {
            get {
                return this.movementIdentifiersField;
            }
            set {
                this.movementIdentifiersField = value;
            }
        }
    }
}
