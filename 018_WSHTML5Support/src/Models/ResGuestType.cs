/*
 * One guest: profiles, a ResGuestRPH string, and a primary flag with its own Specified partner.
 */
namespace WSHTML5Support.Models
{
    public partial class ResGuestType
    {
        public ProfilesTypeProfileInfo[] Profiles { get; set; }

        public string ResGuestRPH { get; set; }

        public bool PrimaryIndicator { get; set; }

        public bool PrimaryIndicatorSpecified { get; set; }
    }
}
