namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class ResponseManageDepositInvoices : WSResponseBase {
        
        private ResponseIndividualDepositInvoice[] individualDepositInvoicesField;
        
        private ResponseGroupDepositInvoice[] groupDepositInvoicesField;
        
        private ResponseDepositInvoiceError[] individualDepositInvoicesErrorField;
        
        private ResponseDepositInvoiceError[] groupDepositInvoicesErrorField;
        
        /// <remarks/>
        public ResponseIndividualDepositInvoice[] IndividualDepositInvoices {
            get {
                return this.individualDepositInvoicesField;
            }
            set {
                this.individualDepositInvoicesField = value;
            }
        }
        
        /// <remarks/>
        public ResponseGroupDepositInvoice[] GroupDepositInvoices {
            get {
                return this.groupDepositInvoicesField;
            }
            set {
                this.groupDepositInvoicesField = value;
            }
        }
        
        /// <remarks/>
        public ResponseDepositInvoiceError[] IndividualDepositInvoicesError {
            get {
                return this.individualDepositInvoicesErrorField;
            }
            set {
                this.individualDepositInvoicesErrorField = value;
            }
        }
        
        /// <remarks/>
        public ResponseDepositInvoiceError[] GroupDepositInvoicesError {
            get {
                return this.groupDepositInvoicesErrorField;
            }
            set {
                this.groupDepositInvoicesErrorField = value;
            }
        }
    }
}
