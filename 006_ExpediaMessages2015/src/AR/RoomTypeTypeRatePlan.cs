using System.Xml.Serialization;

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RoomTypeTypeRatePlan
    {

        private RatePlanTypeRate[] rateField;

        private RatePlanTypeRestrictions restrictionsField;

        private string idField;

        private bool closedField;

        private bool closedFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute("Rate")]
        public RatePlanTypeRate[] Rate
        {
            get
            {
                return this.rateField;
            }
            set
            {
                this.rateField = value;
            }
        }

        public RatePlanTypeRestrictions Restrictions
        {
            get
            {
                return this.restrictionsField;
            }
            set
            {
                this.restrictionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool closed
        {
            get
            {
                return this.closedField;
            }
            set
            {
                this.closedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool closedSpecified
        {
            get
            {
                return this.closedFieldSpecified;
            }
            set
            {
                this.closedFieldSpecified = value;
            }
        }
    }
}
