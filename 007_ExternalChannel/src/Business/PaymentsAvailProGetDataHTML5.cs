namespace ExternalChannel.Business
{
    /// <summary>
    /// LoadPMSData reads the hotel side from the HTML5 source.
    /// </summary>
    public class PaymentsAvailProGetDataHTML5 : PaymentsAvailProGetData
    {
        public PaymentsAvailProGetDataHTML5() : base() { }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
