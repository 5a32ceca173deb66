using System.Xml.Serialization;

namespace ExpediaMessages2015.AR
{
    [XmlType(Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DateRangeType
    {

        private System.DateTime fromField;

        private System.DateTime toField;

        private bool sunField;

        private bool sunFieldSpecified;

        private bool monField;

        private bool monFieldSpecified;

        private bool tueField;

        private bool tueFieldSpecified;

        private bool wedField;

        private bool wedFieldSpecified;

        private bool thuField;

        private bool thuFieldSpecified;

        private bool friField;

        private bool friFieldSpecified;

        private bool satField;

        private bool satFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "date")]
        public System.DateTime from
        {
            get
            {
                return this.fromField;
            }
            set
            {
                this.fromField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "date")]
        public System.DateTime to
        {
            get
            {
                return this.toField;
            }
            set
            {
                this.toField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool sun
        {
            get
            {
                return this.sunField;
            }
            set
            {
                this.sunField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sunSpecified
        {
            get
            {
                return this.sunFieldSpecified;
            }
            set
            {
                this.sunFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool mon
        {
            get
            {
                return this.monField;
            }
            set
            {
                this.monField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool monSpecified
        {
            get
            {
                return this.monFieldSpecified;
            }
            set
            {
                this.monFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool tue
        {
            get
            {
                return this.tueField;
            }
            set
            {
                this.tueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tueSpecified
        {
            get
            {
                return this.tueFieldSpecified;
            }
            set
            {
                this.tueFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool wed
        {
            get
            {
                return this.wedField;
            }
            set
            {
                this.wedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wedSpecified
        {
            get
            {
                return this.wedFieldSpecified;
            }
            set
            {
                this.wedFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool thu
        {
            get
            {
                return this.thuField;
            }
            set
            {
                this.thuField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool thuSpecified
        {
            get
            {
                return this.thuFieldSpecified;
            }
            set
            {
                this.thuFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool fri
        {
            get
            {
                return this.friField;
            }
            set
            {
                this.friField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool friSpecified
        {
            get
            {
                return this.friFieldSpecified;
            }
            set
            {
                this.friFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool sat
        {
            get
            {
                return this.satField;
            }
            set
            {
                this.satField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool satSpecified
        {
            get
            {
                return this.satFieldSpecified;
            }
            set
            {
                this.satFieldSpecified = value;
            }
        }
    }
}

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AvailRateUpdateRQHotel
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

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2011/06")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AvailRateUpdateRQAvailRateUpdate
    {

        private DateRangeType[] dateRangeField;

        private RoomTypeType[] roomTypeField;

        [System.Xml.Serialization.XmlElementAttribute("DateRange")]
        public DateRangeType[] DateRange
        {
            get
            {
                return this.dateRangeField;
            }
            set
            {
                this.dateRangeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("RoomType")]
        public RoomTypeType[] RoomType
        {
            get
            {
                return this.roomTypeField;
            }
            set
            {
                this.roomTypeField = value;
            }
        }
    }
}

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2007/02")]
    [XmlRoot(Namespace = "http://www.expediaconnect.com/EQC/AR/2007/02", IsNullable = false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AvailRateUpdateRS
    {

        private object[] itemsField;

        [System.Xml.Serialization.XmlElementAttribute("Error", typeof(AvailRateUpdateRSError))]
        [System.Xml.Serialization.XmlElementAttribute("Success", typeof(AvailRateUpdateRSSuccess))]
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

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2007/02")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AvailRateUpdateRSError
    {

        private int codeField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }
}

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2007/02")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AvailRateUpdateRSSuccess
    {

        private AvailRateUpdateRSSuccessWarning[] warningField;

        [System.Xml.Serialization.XmlElementAttribute("Warning")]
        public AvailRateUpdateRSSuccessWarning[] Warning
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

namespace ExpediaMessages2015.AR
{

    [XmlType(AnonymousType = true, Namespace = "http://www.expediaconnect.com/EQC/AR/2007/02")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AvailRateUpdateRSSuccessWarning
    {

        private int codeField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }
}
