using System.Xml.Serialization;

namespace ExpediaMessages2015.PAR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProductAvailRateRetrievalRQParamSet
    {

        private object itemField;

        [System.Xml.Serialization.XmlElementAttribute("ProductRetrieval", typeof(ProductAvailRateRetrievalRQParamSetProductRetrieval))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }
}
