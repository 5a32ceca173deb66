using System.Xml.Serialization;

namespace ExpediaMessages2015.BC
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BC/2007/08")]
    [XmlRoot(Namespace = "http://www.expediaconnect.com/EQC/BC/2007/08", IsNullable = false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingConfirmRS
    {

        private object[] itemsField;

        [System.Xml.Serialization.XmlElementAttribute("Error", typeof(BookingConfirmRSError))]
        [System.Xml.Serialization.XmlElementAttribute("Success", typeof(BookingConfirmRSSuccess))]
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
