/*
 * One mapping entry sent inside ExternalChannelNotificationRequest, holding codes for entity,
 * agency, operator, price rate, room type, rate plan, allotment and package.
 */
namespace WSHTML5Support.Models
{
    public partial class ExternalChannelNotificationData
    {
        public string EntityCode { get; set; }

        public string AgencyCode { get; set; }

        public string OperatorCode { get; set; }

        public string PriceRateCode { get; set; }

        public string RoomTypeCode { get; set; }

        public string RatePlanCode { get; set; }

        public string AllotmentCode { get; set; }

        public string PackageCode { get; set; }
    }
}
