namespace ExternalChannel.Business
{
    /// <summary>
    /// Generic payments with the hotel side read from the cloud source.
    /// </summary>
    public class PaymentsGetDataGenericGetDataCloud : PaymentsGetDataGenericGetData
    {
        public PaymentsGetDataGenericGetDataCloud() : base() { }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
}
