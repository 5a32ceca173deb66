/*
 * Guest counts by age code; IsPerRoom is sent only when flagged.
 */
namespace WSHTML5Support.Models
{
    public partial class GuestCountType
    {
        public GuestCountTypeGuestCount[] GuestCount { get; set; }

        public bool IsPerRoom { get; set; }

        public bool IsPerRoomSpecified { get; set; }
    }
}
