namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "https://AlmeVo/Web/Services/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "https://AlmeVo/Web/Services/", IsNullable = false)]
    public partial class AuthHeader : System.Web.Services.Protocols.SoapHeader
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public string HotelId { get; set; }

        public string PublicKey { get; set; }

        public System.Nullable<System.Guid> BookingChannelId { get; set; }
    }
}
