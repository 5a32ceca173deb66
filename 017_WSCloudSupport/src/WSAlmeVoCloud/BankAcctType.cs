namespace WSCloudSupport.WSAlmeVoCloud
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.opentravel.org/OTA/2003/05")]
    public class BankAcctType
    {
        [System.Xml.Serialization.XmlAttribute()]
        public bool ChecksAcceptedInd { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChecksAcceptedIndSpecified { get; set; }

        public string BankAcctName { get; set; }
        public EncryptionTokenType BankAcctNumber { get; set; }
        public EncryptionTokenType BankID { get; set; }
        public List_BankAccountType Type { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public BankAcctTypeShareMarketInd ShareMarketInd { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShareMarketIndSpecified { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        public BankAcctTypeShareSynchInd ShareSynchInd { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShareSynchIndSpecified { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string CheckNumber { get; set; }
    }
}
