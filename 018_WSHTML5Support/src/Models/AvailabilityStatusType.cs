/*
 * Availability states numbered 0 to 3, written by Json.NET as numbers.
 */
namespace WSHTML5Support.Models
{
    public enum AvailabilityStatusType
    {
        Open,
        Close,
        ClosedOnArrival,
        ClosedOnDeparture
    }
}
