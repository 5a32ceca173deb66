namespace WSHTML5Support.Models
{
    public partial class HotelReservationsTypeHotelReservation : HotelReservationType
    {
    }
}
