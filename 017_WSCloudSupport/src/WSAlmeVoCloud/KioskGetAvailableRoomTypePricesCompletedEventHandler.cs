namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void KioskGetAvailableRoomTypePricesCompletedEventHandler(object sender, KioskGetAvailableRoomTypePricesCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class KioskGetAvailableRoomTypePricesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal KioskGetAvailableRoomTypePricesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public KioskRoomTypePricesCollectionResponse Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((KioskRoomTypePricesCollectionResponse)(this.results[0]));
            }
        }
    }
}
