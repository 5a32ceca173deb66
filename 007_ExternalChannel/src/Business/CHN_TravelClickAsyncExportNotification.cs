/*
 * Turns an asynchronous TravelClick reply into a stored export notification. The constructor keeps
 * the raw message as an object. ProcessChannelNotification first tests the message as a message
 * acknowledgement, then as a rate plan notification response. From whichever type matches, it
 * pulls the echo token, a success flag and the error text, and it records them only when an echo
 * token is present.
 */
using System.Linq;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public class CHN_TravelClickAsyncExportNotification : ChannelAsyncExportNotification
    {
        public CHN_TravelClickAsyncExportNotification(object channelNotification)
        {
            ChannelNotification = channelNotification;
        }

        protected object ChannelNotification { get; set; }

        public override void ProcessChannelNotification()
        {
            // These defaults stay in place when the message matches neither type; the empty token
            // then means nothing is stored.
            string echoToken = string.Empty;
            EChannelResponse response = EChannelResponse.Fail;
            string errorDescription = string.Empty;

            TravelClickMessages.MessageAcknowledgementType messageAcknowledgementType = ChannelNotification as TravelClickMessages.MessageAcknowledgementType;
            if (messageAcknowledgementType != null)
            {
                echoToken = messageAcknowledgementType.EchoToken;
                // Success only when Items holds at least one SuccessType; a null Items, or a list
                // with only errors, gives Fail.
                response = messageAcknowledgementType.Items == null || !messageAcknowledgementType.Items.Any(x => x is TravelClickMessages.SuccessType) ? EChannelResponse.Fail : EChannelResponse.Success;

                var errors = messageAcknowledgementType.Items == null || !messageAcknowledgementType.Items.Any(x => x is TravelClickMessages.ErrorsType) ? null : (TravelClickMessages.ErrorsType)messageAcknowledgementType.Items.FirstOrDefault(x => x is TravelClickMessages.ErrorsType);
                // Joins each distinct error as code and text, so two errors give "E1: text one;
                // E2: text two". With no ErrorsType, or an empty Error list, the result is an
                // empty string.
                errorDescription = errors != null && errors.Error != null && errors.Error.Any() ? string.Join("; ", errors.Error.Distinct().Select(x => x.Code + ": " + ((TravelClickMessages.FreeTextType)x).Value)) : string.Empty;
            }
            else
            {
                // Same extraction as the acknowledgement branch, applied to the rate plan
                // notification response.
                TravelClickMessages.OTA_HotelRatePlanNotifRS otaHotelNotif = ChannelNotification as TravelClickMessages.OTA_HotelRatePlanNotifRS;
                if (otaHotelNotif != null)
                {
                    echoToken = otaHotelNotif.EchoToken;
                    response = otaHotelNotif.Items == null || !otaHotelNotif.Items.Any(x => x is TravelClickMessages.SuccessType) ? EChannelResponse.Fail : EChannelResponse.Success;

                    var errors = otaHotelNotif.Items == null || !otaHotelNotif.Items.Any(x => x is TravelClickMessages.ErrorsType) ? null : (TravelClickMessages.ErrorsType)otaHotelNotif.Items.FirstOrDefault(x => x is TravelClickMessages.ErrorsType);
                    errorDescription = errors != null && errors.Error != null && errors.Error.Any() ? string.Join("; ", errors.Error.Distinct().Select(x => x.Code + ": " + ((TravelClickMessages.FreeTextType)x).Value)) : string.Empty;
                }
            }

            // A null or empty echo token leaves nothing to match the notification against, so no
            // row is inserted.
            if (!string.IsNullOrEmpty(echoToken))
            {
                ManagePMSExportedData mpd = new ManagePMSExportedData();
                mpd.InsertChannelNotification(echoToken, response, errorDescription);
            }
            SyncResponse = null;
        }
    }
}
