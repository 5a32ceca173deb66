/*
 * Names one service supplement by its code string.
 */
namespace WSHTML5Support.Models
{
    public partial class ReservationServiceSupplement
    {
        public string ServiceSupplementCode { get; set; }
    }
}
