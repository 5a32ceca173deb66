using System.Xml.Serialization;

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06")]
    [XmlRoot(Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06", IsNullable = false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AvailRateUpdateRQ
    {

        private AvailRateUpdateRQAuthentication authenticationField;

        private AvailRateUpdateRQHotel hotelField;

        private AvailRateUpdateRQAvailRateUpdate[] itemsField;

        public AvailRateUpdateRQAuthentication Authentication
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

        public AvailRateUpdateRQHotel Hotel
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

        [System.Xml.Serialization.XmlElementAttribute("AvailRateUpdate")]
        public AvailRateUpdateRQAvailRateUpdate[] Items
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
