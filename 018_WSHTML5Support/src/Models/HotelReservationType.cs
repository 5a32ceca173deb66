/*
 * Holds one reservation's identifiers, room stays, guests, services, global info and audit stamps
 * as plain auto-properties; arrays and objects start null.
 */
namespace WSHTML5Support.Models
{
    public partial class HotelReservationType
    {
        public UniqueID_Type[] UniqueID { get; set; }

        public RoomStaysTypeRoomStay[] RoomStays { get; set; }

        public ResGuestType[] ResGuests { get; set; }

        public ServicesType Services { get; set; }

        public ResGlobalInfoType ResGlobalInfo { get; set; }

        public TPA_ExtensionsType TPA_Extensions { get; set; }

        public bool RoomStayReservation { get; set; }

        public System.DateTime CreateDateTime { get; set; }

        /// <summary>
        /// Not tied to CreateDateTime; setting the date leaves this false until set separately.
        /// </summary>
        public bool CreateDateTimeSpecified { get; set; }

        public string CreatorID { get; set; }

        public System.DateTime LastModifyDateTime { get; set; }

        /// <summary>
        /// Same rule for LastModifyDateTime.
        /// </summary>
        public bool LastModifyDateTimeSpecified { get; set; }

        public string LastModifierID { get; set; }
    }
}
