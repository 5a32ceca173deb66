using System.Xml.Serialization;

namespace ExpediaMessages2015.PAR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProductAvailRateRetrievalRQHotel
    {

        private int idField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int id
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
    }
}
