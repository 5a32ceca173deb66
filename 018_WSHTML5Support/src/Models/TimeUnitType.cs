/*
 * Single member Day with value 0, also the default.
 */
namespace WSHTML5Support.Models
{
    public enum TimeUnitType
    {
        Day
    }
}
