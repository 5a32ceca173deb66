namespace WSHTML5Support.Models
{
    public partial class RoomStaysTypeRoomStay : RoomStayType
    {
    }
}
