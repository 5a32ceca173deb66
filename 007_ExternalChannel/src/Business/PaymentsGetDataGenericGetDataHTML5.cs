namespace ExternalChannel.Business
{
    /// <summary>
    /// Generic payments with the hotel side read from the HTML5 source.
    /// </summary>
    public class PaymentsGetDataGenericGetDataHTML5 : PaymentsGetDataGenericGetData
    {
        public PaymentsGetDataGenericGetDataHTML5() : base() { }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
