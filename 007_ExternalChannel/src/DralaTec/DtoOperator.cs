namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class DtoOperator {
        
        private string operatorCodeField;
        
        private string operatorDescriptionField;
        
        private DtoPriceRate priceRateField;
        
        private DtoPackage packageField;
        
        private DtoAllotment allotmentField;
        
        private DtoVirtualAvailabilityProjection virtualAvailabilityProjectionField;
        
        /// <remarks/>
        public string OperatorCode {
            get {
                return this.operatorCodeField;
            }
            set {
                this.operatorCodeField = value;
            }
        }
        
        /// <remarks/>
        public string OperatorDescription {
            get {
                return this.operatorDescriptionField;
            }
            set {
                this.operatorDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public DtoPriceRate PriceRate {
            get {
                return this.priceRateField;
            }
            set {
                this.priceRateField = value;
            }
        }
        
        /// <remarks/>
        public DtoPackage Package {
            get {
                return this.packageField;
            }
            set {
                this.packageField = value;
            }
        }
        
        /// <remarks/>
        public DtoAllotment Allotment {
            get {
                return this.allotmentField;
            }
            set {
                this.allotmentField = value;
            }
        }
        
        /// <remarks/>
        public DtoVirtualAvailabilityProjection VirtualAvailabilityProjection {
            get {
                return this.virtualAvailabilityProjectionField;
            }
            set {
                this.virtualAvailabilityProjectionField = value;
            }
        }
    }
}
