using System.Xml.Serialization;

namespace ExpediaMessages2015.PAR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [XmlRoot(Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07", IsNullable = false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProductAvailRateRetrievalRS
    {

        private object[] itemsField;

        [System.Xml.Serialization.XmlElementAttribute("Error", typeof(ProductAvailRateRetrievalRSError))]
        [System.Xml.Serialization.XmlElementAttribute("ProductList", typeof(ProductAvailRateRetrievalRSProductList))]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }
}
