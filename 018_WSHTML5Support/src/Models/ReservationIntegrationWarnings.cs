/*
 * Wraps the warning array; the property shares its element type's name.
 */
namespace WSHTML5Support.Models
{
    public partial class ReservationIntegrationWarnings
    {
        public ReservationIntegrationWarning[] ReservationIntegrationWarning { get; set; }
    }
}
