/*
 * Accepts an asynchronous TravelClick reservation notification and stores it for later handling.
 * ProcessChannelNotification picks the first reservation and resolves its hotel code. It then
 * looks up the matching TravelClick hotel channel and checks that it is active and set for
 * asynchronous reservation push. Last, it saves the request XML with its echo token and reply
 * address. A missing reservation, an unknown hotel or a disallowed hotel throws a
 * ChannelCommunicationException.
 */
using System.Linq;
using CommonTraceLog;

namespace ExternalChannel.Business
{
    public class CHN_TravelClickAsyncReservationRequest : ChannelAsyncReservationRequestBase
    {
        public CHN_TravelClickAsyncReservationRequest(TravelClickMessages.TravelClickRequest channelNotification)
        {
            ChannelNotification = channelNotification;
        }

        protected TravelClickMessages.TravelClickRequest ChannelNotification { get; set; }

        public override void ProcessChannelNotification()
        {
            TravelClickMessages.HotelReservationsTypeHotelReservation reservation = null;
            ExternalChannel.Data.HotelChannel hotelChannel = null;

            // Only the first reservation in the message is used to find the hotel.
            if (ChannelNotification.OTA_HotelResNotifRQ.HotelReservations != null && ChannelNotification.OTA_HotelResNotifRQ.HotelReservations.HotelReservation != null && ChannelNotification.OTA_HotelResNotifRQ.HotelReservations.HotelReservation.Any())
                reservation = ChannelNotification.OTA_HotelResNotifRQ.HotelReservations.HotelReservation.First();

            // The reply address is read here and kept with the stored request.
            string sendAddress = ChannelNotification.ReplyTo.Address.Value;

            if (reservation == null)
                throw new ExternalChannel.CHNExceptions.ChannelCommunicationException("Hotel not found", null);

            string hotelCode = string.Empty;

            // Cancellations read the hotel code from the TPA extensions of the reservations. Other
            // statuses take the first room stay that has a non-empty property hotel code, and
            // First throws if no room stay has one.
            if (ChannelNotification.OTA_HotelResNotifRQ.ResStatusSpecified && ChannelNotification.OTA_HotelResNotifRQ.ResStatus == TravelClickMessages.TransactionActionType.Cancel)
                hotelCode = ChannelNotification.OTA_HotelResNotifRQ.HotelReservations.TPA_Extensions.HotelCode;
            else
                hotelCode = reservation.RoomStays.First(y => y.BasicPropertyInfo != null && !string.IsNullOrEmpty(y.BasicPropertyInfo.HotelCode)).BasicPropertyInfo.HotelCode;

            if (!string.IsNullOrEmpty(hotelCode))
                hotelChannel = ExternalChannel.Data.HotelChannel.GetHotelDataByChannelData(false, string.Empty, false, string.Empty, hotelCode, ExternalChannelsCommon.EChannelType.TravelClick);

            if (hotelChannel == null)
                throw new ExternalChannel.CHNExceptions.ChannelCommunicationException("Hotel not found", null);

            // A hotel that is found but inactive, or not set for asynchronous reservation push, is
            // rejected.
            if (!hotelChannel.Active || !hotelChannel.ReservationAsyncPush)
                throw new ExternalChannel.CHNExceptions.ChannelCommunicationException("Invalid operation for this hotel", null);

            if (ChannelNotification.OTA_HotelResNotifRQ != null)
            {
                ExternalChannel.Data.ManageAsyncReservationRequest mar = new ExternalChannel.Data.ManageAsyncReservationRequest();
                // HotelChannelRelationCode is nullable, and Value throws if it is unset. The
                // message is stored as UTF-8 XML.
                mar.InsertReservationRequest(hotelChannel.HotelChannelRelationCode.Value, ChannelNotification.OTA_HotelResNotifRQ.EchoToken, sendAddress, ChannelNotification.OTA_HotelResNotifRQ.ToXml(System.Text.Encoding.UTF8));
            }
            SyncResponse = null;
        }
    }
}
