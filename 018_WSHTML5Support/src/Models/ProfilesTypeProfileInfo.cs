/*
 * Pairs one profile with its array of unique identifiers.
 */
namespace WSHTML5Support.Models
{
    public partial class ProfilesTypeProfileInfo
    {
        public UniqueID_Type[] UniqueID { get; set; }

        public ProfileType Profile { get; set; }
    }
}
