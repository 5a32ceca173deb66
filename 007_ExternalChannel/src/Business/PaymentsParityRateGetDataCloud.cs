namespace ExternalChannel.Business
{
    /// <summary>
    /// LoadPMSData reads the hotel side from the cloud source.
    /// </summary>
    public class PaymentsParityRateGetDataCloud : PaymentsParityRateGetData
    {
        public PaymentsParityRateGetDataCloud() : base() { }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
}
