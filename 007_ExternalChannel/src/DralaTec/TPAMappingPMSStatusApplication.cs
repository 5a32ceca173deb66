namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class TPAMappingPMSStatusApplication {
        
        private string entityCodeField;
        
        private string operatorCodeField;
        
        private string allotmentCodeField;
        
        private string virtualAvailabilityProjectionCodeField;
        
        private string packageCodeField;
        
        private string sectionCodeField;
        
        private string serviceCodeField;
        
        private PMSRatePlans1 mealPlanCodeField;
        
        private bool mealPlanCodeSpecifiedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string EntityCode {
            get {
                return this.entityCodeField;
            }
            set {
                this.entityCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string OperatorCode {
            get {
                return this.operatorCodeField;
            }
            set {
                this.operatorCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AllotmentCode {
            get {
                return this.allotmentCodeField;
            }
            set {
                this.allotmentCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string VirtualAvailabilityProjectionCode {
            get {
                return this.virtualAvailabilityProjectionCodeField;
            }
            set {
                this.virtualAvailabilityProjectionCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string PackageCode {
            get {
                return this.packageCodeField;
            }
            set {
                this.packageCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SectionCode {
            get {
                return this.sectionCodeField;
            }
            set {
                this.sectionCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ServiceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PMSRatePlans1 MealPlanCode {
            get {
                return this.mealPlanCodeField;
            }
            set {
                this.mealPlanCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MealPlanCodeSpecified {
            get {
                return this.mealPlanCodeSpecifiedField;
            }
            set {
                this.mealPlanCodeSpecifiedField = value;
            }
        }
    }
}
