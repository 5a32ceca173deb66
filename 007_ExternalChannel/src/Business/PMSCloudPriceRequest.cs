/*
 * Pairs a cloud web-service rate plan request array with a PMS control data record.
 */
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    public class PMSCloudPriceRequest
    {
        public WSCloud.ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan WSRequest { get; set; }
        public ExternalChannel.Data.PMSData PMSApplicationControlData { get; set; }
    }
}
