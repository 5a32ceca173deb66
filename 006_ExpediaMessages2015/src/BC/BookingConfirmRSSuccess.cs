using System.Xml.Serialization;

namespace ExpediaMessages2015.BC
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/BC/2007/08")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BookingConfirmRSSuccess
    {

        private BookingConfirmRSSuccessWarning[] warningField;

        [System.Xml.Serialization.XmlElementAttribute("Warning")]
        public BookingConfirmRSSuccessWarning[] Warning
        {
            get
            {
                return this.warningField;
            }
            set
            {
                this.warningField = value;
            }
        }
    }
}
