namespace ExternalChannel.Business
{
    /// <summary>
    /// LoadPMSData reads the hotel side from the HTML5 source.
    /// </summary>
    public class PaymentsParityRateGetDataHTML5 : PaymentsParityRateGetData
    {
        public PaymentsParityRateGetDataHTML5() : base() { }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
