namespace WSCloudSupport.WSAlmeVoCloud
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    public delegate void GetExternalChannelAvailabilityTestCompletedEventHandler(object sender, GetExternalChannelAvailabilityTestCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.3056.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetExternalChannelAvailabilityTestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetExternalChannelAvailabilityTestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public GetExternalChannelAvailabilityTestResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((GetExternalChannelAvailabilityTestResult)(this.results[0]));
            }
        }
    }
}
