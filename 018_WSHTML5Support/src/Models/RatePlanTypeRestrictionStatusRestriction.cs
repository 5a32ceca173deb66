/*
 * Mirrors the request Restriction enum (0 to 2) but is a separate type.
 */
namespace WSHTML5Support.Models
{
    public enum RatePlanTypeRestrictionStatusRestriction
    {
        Master,
        Arrival,
        Departure
    }
}
