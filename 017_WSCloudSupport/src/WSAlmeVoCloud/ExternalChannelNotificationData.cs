namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "https://AlmeVo/Web/Services/")]
    public partial class ExternalChannelNotificationData
    {
        public string EntityCode { get; set; }

        public string AgencyCode { get; set; }

        public string OperatorCode { get; set; }

        public string PriceRateCode { get; set; }

        public string RoomTypeCode { get; set; }

        public string RatePlanCode { get; set; }

        public string AllotmentCode { get; set; }

        public string PackageCode { get; set; }
    }
}
