namespace ElriRio
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.opentravel.org/OTA/2003/05")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [Serializable()]
    public class OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteria
    {
        private OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteriaSelectionType selectionTypeField;
        private bool selectionTypeFieldSpecified;

        /// <remarks/>
        [XmlAttributeAttribute()]
        public OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteriaSelectionType SelectionType
        {
            get
            {
                return this.selectionTypeField;
            }
            set
            {
                this.selectionTypeField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool SelectionTypeSpecified
        {
            get
            {
                return this.selectionTypeFieldSpecified;
            }
            set
            {
                this.selectionTypeFieldSpecified = value;
            }
        }
    }
}
