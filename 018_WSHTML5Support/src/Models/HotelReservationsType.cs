/*
 * Wraps the reservation array; HotelReservation starts null, not empty, so callers must check.
 */
namespace WSHTML5Support.Models
{
    public partial class HotelReservationsType
    {
        public HotelReservationsTypeHotelReservation[] HotelReservation { get; set; }
    }
}
