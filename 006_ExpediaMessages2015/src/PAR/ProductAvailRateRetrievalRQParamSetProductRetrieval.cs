using System.Xml.Serialization;

namespace ExpediaMessages2015.PAR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProductAvailRateRetrievalRQParamSetProductRetrieval
    {

        private ProductAvailRateRetrievalRQParamSetProductRetrievalProductStatus productStatusField;

        private bool productStatusFieldSpecified;

        private bool returnRateLinkField;

        private bool returnRateLinkFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ProductAvailRateRetrievalRQParamSetProductRetrievalProductStatus productStatus
        {
            get
            {
                return this.productStatusField;
            }
            set
            {
                this.productStatusField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool productStatusSpecified
        {
            get
            {
                return this.productStatusFieldSpecified;
            }
            set
            {
                this.productStatusFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool returnRateLink
        {
            get
            {
                return this.returnRateLinkField;
            }
            set
            {
                this.returnRateLinkField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool returnRateLinkSpecified
        {
            get
            {
                return this.returnRateLinkFieldSpecified;
            }
            set
            {
                this.returnRateLinkFieldSpecified = value;
            }
        }
    }
}
