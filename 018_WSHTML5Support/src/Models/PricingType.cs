/*
 * Three pricing bases, 0 to 2; Per_night is the default.
 */
namespace WSHTML5Support.Models
{
    public enum PricingType
    {
        Per_night,
        Per_stay,
        Per_person
    }
}
