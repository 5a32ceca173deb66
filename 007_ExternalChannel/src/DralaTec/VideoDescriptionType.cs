namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.CodeDom.Compiler;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://www.opentravel.org/OTA/2003/05")]
    public partial class VideoDescriptionType {
        
        private VideoDescriptionTypeVideoFormat[] videoFormatField;
        
        private VideoDescriptionTypeDescription[] descriptionField;
        
        private string categoryField;
        
        /// <remarks/>
        [XmlElementAttribute("VideoFormat")]
        public VideoDescriptionTypeVideoFormat[] VideoFormat {
            get {
                return this.videoFormatField;
            }
            set {
                this.videoFormatField = value;
            }
        }
        
        /// <remarks/>
        [XmlElementAttribute("Description")]
        public VideoDescriptionTypeDescription[] Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        public string Category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
    }
}
