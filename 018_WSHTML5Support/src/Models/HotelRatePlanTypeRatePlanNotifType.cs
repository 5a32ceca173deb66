/*
 * Notification kinds New, Delta, Overlay and Remove, numbered 0 to 3.
 */
namespace WSHTML5Support.Models
{
    public enum HotelRatePlanTypeRatePlanNotifType
    {
        New,
        Delta,
        Overlay,
        Remove
    }
}
