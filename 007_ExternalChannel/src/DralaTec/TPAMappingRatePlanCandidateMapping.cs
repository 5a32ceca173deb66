namespace ExternalChannel.DralaTec {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class TPAMappingRatePlanCandidateMapping {
        
        private string ratePlanCandidateRPHField;
        
        private string operatorCodeField;
        
        private string allotmentCodeField;
        
        private string virtualAvailabilityProjectionCodeField;
        
        private string packageCodeField;
        
        private PMSRatePlans1 mealPlanCodeField;
        
        private bool mealPlanCodeSpecifiedField;
        
        private bool asStayField;
        
        private bool asStaySpecifiedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RatePlanCandidateRPH {
            get {
                return this.ratePlanCandidateRPHField;
            }
            set {
                this.ratePlanCandidateRPHField = value;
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool AsStay {
            get {
                return this.asStayField;
            }
            set {
                this.asStayField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AsStaySpecified {
            get {
                return this.asStaySpecifiedField;
            }
            set {
                this.asStaySpecifiedField = value;
            }
        }
    }
}
