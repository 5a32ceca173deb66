/*
 * Wraps the ResGuestRPH array held by RoomStayType.ResGuestRPHs.
 */
namespace WSHTML5Support.Models
{
    public partial class ResGuestRPHsType
    {
        public ResGuestRPHType[] ResGuestRPH { get; set; }
    }
}
