using System.Xml.Serialization;

namespace ExpediaMessages2015.PAR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07")]
    [XmlRoot(Namespace = "http://www.expediaconnect.com/EQC/PAR/2013/07", IsNullable = false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProductAvailRateRetrievalRQ
    {

        private ProductAvailRateRetrievalRQAuthentication authenticationField;

        private ProductAvailRateRetrievalRQHotel hotelField;

        private ProductAvailRateRetrievalRQParamSet paramSetField;

        public ProductAvailRateRetrievalRQAuthentication Authentication
        {
            get
            {
                return this.authenticationField;
            }
            set
            {
                this.authenticationField = value;
            }
        }

        public ProductAvailRateRetrievalRQHotel Hotel
        {
            get
            {
                return this.hotelField;
            }
            set
            {
                this.hotelField = value;
            }
        }

        public ProductAvailRateRetrievalRQParamSet ParamSet
        {
            get
            {
                return this.paramSetField;
            }
            set
            {
                this.paramSetField = value;
            }
        }
    }
}
