/*
 * Accepts an HTNG OTA_HotelResNotifRQ reservation notification pushed by the channel and stores it
 * instead of handling the reservation right away. ProcessChannelNotification takes the hotel code
 * from the first reservation's room stays and resolves the matching SynxisAgencyBooking hotel
 * channel. It throws ChannelCommunicationException when no hotel matches, or when the hotel is
 * inactive or not enabled for asynchronous reservation push. An accepted request is inserted
 * through ManageAsyncReservationRequest as UTF-8 XML, keyed by the relation code and the message
 * ids, and no synchronous response is kept.
 */
using System.Linq;
using System.Text;

using ExternalChannelsCommon;
using ChannelCommunicationException = ExternalChannel.CHNExceptions.ChannelCommunicationException;
using SynxisHTNGMessages;
using ExternalChannel.Data;
using ExternalChannel.CHNExceptions;
using GalreNex;
using CommonTraceLog;


namespace ExternalChannel.Business
{
    public class CHN_SynxisHTNGAsyncReservationRequest : ChannelAsyncReservationRequestBase
    {
        #region Constructor
        public CHN_SynxisHTNGAsyncReservationRequest(SynxisHTNGRequest channelNotification)
        {
            ChannelNotification = channelNotification;
        }
        #endregion

        #region Properties
        protected SynxisHTNGRequest ChannelNotification { get; set; }
        #endregion

        #region Canal specific Process
        public override void ProcessChannelNotification()
        {
            HotelReservationsTypeHotelReservation firstHotelReservation = null;
            HotelChannel hotelChannel = null;


            if (ChannelNotification.OTA_HotelResNotifRQ.HotelReservations != null &&
                ChannelNotification.OTA_HotelResNotifRQ.HotelReservations.HotelReservation != null &&
                ChannelNotification.OTA_HotelResNotifRQ.HotelReservations.HotelReservation.Any())
                firstHotelReservation = ChannelNotification.OTA_HotelResNotifRQ.HotelReservations.HotelReservation.First();

            // The ReplyTo address is passed to InsertReservationRequest as a second id, next to
            // the notification's own MessageID.
            var messageId = ChannelNotification.ReplyTo.Address.Value;

            if (firstHotelReservation == null)
                throw new ChannelCommunicationException("Hotel not found", null);

            string hotelCode = string.Empty;

            // For a cancellation, the hotel code is read directly from the first room stay of the
            // first reservation. Otherwise the first room stay whose BasicPropertyInfo has a
            // non-empty HotelCode is used, and First throws InvalidOperationException if no room
            // stay has one.
            if (ChannelNotification.OTA_HotelResNotifRQ.ResStatusSpecified && ChannelNotification.OTA_HotelResNotifRQ.ResStatus == TransactionActionType.Cancel)
                hotelCode = ChannelNotification.OTA_HotelResNotifRQ.HotelReservations.HotelReservation[0].RoomStays[0].BasicPropertyInfo.HotelCode;
            else
                hotelCode = firstHotelReservation.RoomStays.First(y => y.BasicPropertyInfo != null && !string.IsNullOrEmpty(y.BasicPropertyInfo.HotelCode)).BasicPropertyInfo.HotelCode;
            
            if (!string.IsNullOrEmpty(hotelCode))
                hotelChannel = HotelChannel.GetHotelDataByChannelData(false, string.Empty, false, string.Empty, hotelCode, EChannelType.SynxisAgencyBooking);

            if (hotelChannel == null)
                throw new ChannelCommunicationException("Hotel not found", null);

            if (!hotelChannel.Active || !hotelChannel.ReservationAsyncPush)
                throw new ChannelCommunicationException("Invalid operation for this hotel", null);

            //Process the async message
            if (ChannelNotification.OTA_HotelResNotifRQ != null)
            {
                ManageAsyncReservationRequest managePMSExportedData = new ManageAsyncReservationRequest();
                managePMSExportedData.InsertReservationRequest(hotelChannel.HotelChannelRelationCode.Value, ChannelNotification.MessageID.Value, messageId, ChannelNotification.OTA_HotelResNotifRQ.ToXml(Encoding.UTF8));
            }

            // The reservation is only queued here, so SyncResponse is cleared rather than filled.
            SyncResponse = null;
        }
        #endregion
    }
}
