namespace ExternalChannel.DralaTec {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.AlmeVo.com/")]
    public partial class RqManageClients : WSRequestBase {

        private string usernameField;

        private string passwordField;

        private bool checkUniqueField;

        private RqClient[] clientListField;

        private EOrderClient orderFieldManagerField;

        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        public bool CheckUnique {
            get {
                return this.checkUniqueField;
            }
            set {
                this.checkUniqueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Client")]
        public RqClient[] ClientList {
            get {
                return this.clientListField;
            }
            set {
                this.clientListField = value;
            }
        }
        
        public EOrderClient OrderFieldManager {
            get {
                return this.orderFieldManagerField;
            }
            set {
                this.orderFieldManagerField = value;
            }
        }
    }
}
