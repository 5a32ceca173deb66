/*
 * Pairs a cloud web-service availability request array with a PMS control data record.
 */
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    public class PMSCloudAvailabilityRequest
    {
        public WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest WSRequest { get; set; }
        public ExternalChannel.Data.PMSData PMSApplicationControlData { get; set; }
    }
}
