namespace ExternalChannel.Business
{
    /// <summary>
    /// A AlmeVo availability request paired with the PMS control data it belongs to.
    /// </summary>
    public class PMSAlmeVoAvailabilityRequest
    {
        public ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest WSRequest { get; set; }
        public ExternalChannel.Data.PMSData PMSApplicationControlData { get; set; }
    }
}
