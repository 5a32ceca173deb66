/*
 * A warning's text plus a separate comment, both plain strings.
 */
namespace WSHTML5Support.Models
{
    public partial class ReservationIntegrationWarning
    {
        public string Text { get; set; }

        public string Comment { get; set; }
    }
}
