/*
 * Identifies the hotel of a room stay by code and name.
 */
namespace WSHTML5Support.Models
{
    public partial class RoomStayTypeBasicPropertyInfo
    {
        public string HotelCode { get; set; }

        public string HotelName { get; set; }
    }
}
