/*
 * Lists length-of-stay rules plus two basis flags; each bool's Specified partner is a separate
 * property that callers must set themselves.
 */
namespace WSHTML5Support.Models
{
    public partial class LengthsOfStayType
    {
        public LengthsOfStayTypeLengthOfStay[] LengthOfStay { get; set; }

        public bool ArrivalDateBased { get; set; }

        public bool ArrivalDateBasedSpecified { get; set; }

        public bool DepartureDateBased { get; set; }

        public bool DepartureDateBasedSpecified { get; set; }
    }
}
