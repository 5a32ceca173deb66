/*
 * A rate plan from Start to End with its rates, an id, a code and a notification kind.
 */
namespace WSHTML5Support.Models
{
    public partial class HotelRatePlanType
    {
        public HotelRatePlanTypeRate[] Rates { get; set; }

        public UniqueID_Type UniqueID { get; set; }

        public System.DateTime Start { get; set; }

        public System.DateTime End { get; set; }

        public string RatePlanCode { get; set; }

        /// <summary>
        /// There is no Specified flag, so New, value 0, is sent when unset.
        /// </summary>
        public HotelRatePlanTypeRatePlanNotifType RatePlanNotifType { get; set; }
    }
}
