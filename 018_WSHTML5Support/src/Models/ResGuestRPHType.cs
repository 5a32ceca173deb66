/*
 * Holds one RPH string; ResGuestRPHsType collects these for a room stay.
 */
namespace WSHTML5Support.Models
{
    public partial class ResGuestRPHType
    {
        public string RPH { get; set; }
    }
}
