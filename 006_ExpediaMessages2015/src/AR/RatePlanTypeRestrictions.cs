using System.Xml.Serialization;

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RatePlanTypeRestrictions
    {

        private int minLOSField;

        private bool minLOSFieldSpecified;

        private int maxLOSField;

        private bool maxLOSFieldSpecified;

        private bool closedToArrivalField;

        private bool closedToArrivalFieldSpecified;

        private bool closedToDepartureField;

        private bool closedToDepartureFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int minLOS
        {
            get
            {
                return this.minLOSField;
            }
            set
            {
                this.minLOSField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool minLOSSpecified
        {
            get
            {
                return this.minLOSFieldSpecified;
            }
            set
            {
                this.minLOSFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int maxLOS
        {
            get
            {
                return this.maxLOSField;
            }
            set
            {
                this.maxLOSField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxLOSSpecified
        {
            get
            {
                return this.maxLOSFieldSpecified;
            }
            set
            {
                this.maxLOSFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool closedToArrival
        {
            get
            {
                return this.closedToArrivalField;
            }
            set
            {
                this.closedToArrivalField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool closedToArrivalSpecified
        {
            get
            {
                return this.closedToArrivalFieldSpecified;
            }
            set
            {
                this.closedToArrivalFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool closedToDeparture
        {
            get
            {
                return this.closedToDepartureField;
            }
            set
            {
                this.closedToDepartureField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool closedToDepartureSpecified
        {
            get
            {
                return this.closedToDepartureFieldSpecified;
            }
            set
            {
                this.closedToDepartureFieldSpecified = value;
            }
        }
    }
}
