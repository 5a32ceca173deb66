/*
 * Rates for one room type and rate plan; NumberOfUnits is a string, and each date's Specified flag
 * starts false since DateTime can't be null.
 */
namespace WSHTML5Support.Models
{
    public partial class RoomStayTypeRoomRatesRoomRate
    {
        public RateTypeRate[] Rates { get; set; }

        public string RoomTypeCode { get; set; }

        public string RatePlanCode { get; set; }

        public string NumberOfUnits { get; set; }

        public string RatePlanID { get; set; }

        public System.DateTime EffectiveDate { get; set; }

        public bool EffectiveDateSpecified { get; set; }

        public System.DateTime ExpireDate { get; set; }

        public bool ExpireDateSpecified { get; set; }
    }
}
