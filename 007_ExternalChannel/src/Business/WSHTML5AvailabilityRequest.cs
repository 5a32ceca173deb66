/*
 * Plain data carriers that pair a web-service request with PMS control data: availability requests
 * are batched under one export type, and a price request pairs a rate-plan request with the same
 * control data.
 */
using System.Collections.Generic;
using WSHTML5Support.Models;

namespace ExternalChannel.Business
{
    public class WSHTML5AvailabilityRequest
    {
        public Data.EExportElementType ExportType { get; set; }
        public List<PMSHTML5AvailabilityRequest> RequestInformation { get; set; }
    }

    public class PMSHTML5AvailabilityRequest
    {
        public OTA_HotelAvailGetRQHotelAvailRequest WSRequest { get; set; }
        public Data.PMSData PMSApplicationControlData { get; set; }
    }

    public class PMSHTML5PriceRequest
    {
        public OTA_HotelRatePlanRQRatePlan WSRequest { get; set; }
        public Data.PMSData PMSApplicationControlData { get; set; }
    }
}
