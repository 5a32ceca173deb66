namespace ExternalChannel.Business
{
    /// <summary>
    /// LoadPMSData reads the hotel side from the cloud source.
    /// </summary>
    public class PaymentsAvailProGetDataCloud : PaymentsAvailProGetData
    {
        public PaymentsAvailProGetDataCloud() : base() { }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
}
