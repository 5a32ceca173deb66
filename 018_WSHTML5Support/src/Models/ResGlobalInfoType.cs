/*
 * Extends ResCommonDetailType with reservation IDs, profiles and extensions;
 * HotelReservationType.ResGlobalInfo holds one.
 */
namespace WSHTML5Support.Models
{
    public partial class ResGlobalInfoType : ResCommonDetailType
    {
        public HotelReservationIDsTypeHotelReservationID[] HotelReservationIDs { get; set; }

        public ProfilesTypeProfileInfo[] Profiles { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }
    }
}
