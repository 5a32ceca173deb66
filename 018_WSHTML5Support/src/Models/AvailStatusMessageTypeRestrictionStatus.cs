/*
 * A restriction and a status, each sent only when its Specified flag is true.
 */
namespace WSHTML5Support.Models
{
    public partial class AvailStatusMessageTypeRestrictionStatus
    {
        public RatePlanTypeRestrictionStatusRestriction Restriction { get; set; }

        /// <summary>
        /// Json.NET sets this to true when it reads Restriction.
        /// </summary>
        public bool RestrictionSpecified { get; set; }

        public AvailabilityStatusType Status { get; set; }

        public bool StatusSpecified { get; set; }
    }
}
