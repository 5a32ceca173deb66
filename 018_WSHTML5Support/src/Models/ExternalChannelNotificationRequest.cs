/*
 * Body of HTML5.SendPMSMappings; no BookingChannelId header is sent there, so the channel travels
 * only here.
 */
namespace WSHTML5Support.Models
{
    public partial class ExternalChannelNotificationRequest
    {
        public System.Nullable<System.Guid> BookingChannelId { get; set; }

        public ExternalChannelNotificationData[] NotificationData { get; set; }
    }
}
