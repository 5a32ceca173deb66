/*
 * Links RoomRateRPH to code-and-name pairs for operator, price rate, allotment and room type;
 * RatePlanCode is a PMSRatePlans value with no Specified flag, so unset reads as RoomOnly.
 */
namespace WSHTML5Support.Models
{
    public partial class RoomRateMapping
    {
        public string RoomRateRPH { get; set; }

        public string OperatorCode { get; set; }

        public string OperatorName { get; set; }

        public string PriceRateCode { get; set; }

        public string PriceRateName { get; set; }

        public string AllotmentCode { get; set; }

        public string AllotmentName { get; set; }

        public PMSRatePlans RatePlanCode { get; set; }

        public string RoomTypeCode { get; set; }

        public string RoomTypeName { get; set; }
    }
}
