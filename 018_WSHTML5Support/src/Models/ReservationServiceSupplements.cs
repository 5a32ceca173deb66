/*
 * Wraps the supplement array, which starts null.
 */
namespace WSHTML5Support.Models
{
    public partial class ReservationServiceSupplements
    {
        public ReservationServiceSupplement[] ReservationServiceSupplement { get; set; }
    }
}
