namespace ExternalChannel.Business
{
    /// <summary>
    /// A AlmeVo rate plan request paired with its PMS control data.
    /// </summary>
    public class PMSAlmeVoPriceRequest
    {
        public ExternalChannel.DralaTec.ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan WSRequest { get; set; }
        public ExternalChannel.Data.PMSData PMSApplicationControlData { get; set; }
    }
}
