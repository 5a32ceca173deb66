namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "https://AlmeVo/Web/Services/")]
    public partial class BaseRequest
    {
        public string PublicKey { get; set; }

        public string UserID { get; set; }

        public string Password { get; set; }

        public string HotelID { get; set; }
    }
}
