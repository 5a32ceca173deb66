using System.Xml.Serialization;

namespace ExpediaMessages2015.AR
{

    [XmlType(Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RoomTypeType
    {

        private RoomTypeTypeInventory inventoryField;

        private RoomTypeTypeRatePlan[] ratePlanField;

        private string idField;

        private bool closedField;

        private bool closedFieldSpecified;

        public RoomTypeTypeInventory Inventory
        {
            get
            {
                return this.inventoryField;
            }
            set
            {
                this.inventoryField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("RatePlan")]
        public RoomTypeTypeRatePlan[] RatePlan
        {
            get
            {
                return this.ratePlanField;
            }
            set
            {
                this.ratePlanField = value;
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
