/*
 * Wraps the room rate array of one room stay.
 */
namespace WSHTML5Support.Models
{
    public partial class RoomStayTypeRoomRates
    {
        public RoomStayTypeRoomRatesRoomRate[] RoomRate { get; set; }
    }
}
