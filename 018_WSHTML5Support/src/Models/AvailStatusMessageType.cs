/*
 * One availability status message: the dates it applies to, lengths of stay, restriction status,
 * an id and a booking limit.
 */
namespace WSHTML5Support.Models
{
    public partial class AvailStatusMessageType
    {
        public StatusApplicationControlType StatusApplicationControl { get; set; }

        public LengthsOfStayType LengthsOfStay { get; set; }

        public AvailStatusMessageTypeRestrictionStatus RestrictionStatus { get; set; }

        public UniqueID_Type UniqueID { get; set; }

        /// <summary>
        /// Kept as a string, so no numeric range is enforced here.
        /// </summary>
        public string BookingLimit { get; set; }

        public AvailStatusMessageTypeBookingLimitMessageType BookingLimitMessageType { get; set; }

        /// <summary>
        /// With Json.NET, BookingLimitMessageType is written only when this is true.
        /// </summary>
        public bool BookingLimitMessageTypeSpecified { get; set; }
    }
}
