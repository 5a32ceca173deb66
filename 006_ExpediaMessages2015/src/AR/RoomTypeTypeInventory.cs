using System.Xml.Serialization;

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RoomTypeTypeInventory
    {

        private int flexibleAllocationField;

        private bool flexibleAllocationFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int flexibleAllocation
        {
            get
            {
                return this.flexibleAllocationField;
            }
            set
            {
                this.flexibleAllocationField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool flexibleAllocationSpecified
        {
            get
            {
                return this.flexibleAllocationFieldSpecified;
            }
            set
            {
                this.flexibleAllocationFieldSpecified = value;
            }
        }
    }
}
