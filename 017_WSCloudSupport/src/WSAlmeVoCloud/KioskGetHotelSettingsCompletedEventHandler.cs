namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void KioskGetHotelSettingsCompletedEventHandler(object sender, KioskGetHotelSettingsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class KioskGetHotelSettingsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal KioskGetHotelSettingsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public KioskHotelSettingsResponse Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((KioskHotelSettingsResponse)(this.results[0]));
            }
        }
    }
}
