/*
 * Handles an Omnibees reservation push and builds the reply. CreateReservationList clears ListRese
 * and ListReseIndex, keeps the request's EchoToken, and hands the reservations to
 * AnalizeReservationList. ChannelResponse then walks ListReseIndex. For each reservation it adds
 * HTML result rows and gets result objects from BuildBookingConfirmationObject. It merges them
 * into one OTA_HotelResNotifRS stored in SyncResponse, records the export results and sends the
 * notification email. ChannelResponseError instead stores a reply carrying a single error. Both
 * replies echo the saved token.
 */
namespace ExternalChannel.Business
{
    using ExternalChannel.Data;
    using ExternalChannelsCommon;
    using OmnibeesMessages2014B.com.omnibees.pmscert;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Services;

    /// <summary>
    /// Classe responsável pela exportação de reservas via push
    /// </summary>
    public class CHN_Omnibees2014BPushSync : CHN_Omnibees2014B
    {
        public CHN_Omnibees2014BPushSync(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        { }

        /// <summary>
        /// Cria a lista das reservas presentes na operação
        /// </summary>
        /// <param name="retrieval"></param>
        protected override void CreateReservationList(object retrieval)
        {
            // A null retrieval stays null here. Any other type than OTA_HotelResNotifRQ throws
            // InvalidCastException.
            OTA_HotelResNotifRQ notifHotelRes = (OTA_HotelResNotifRQ)retrieval;

            // The lists are reset even for a null request. A later ChannelResponse then sees an
            // empty index and answers Success with no reservations.
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            if (notifHotelRes != null)
            {
                // Saved so that both the success and the error reply echo the same token.
                BookingRetrieveTransactionIdentifier = notifHotelRes.EchoToken;

                if (notifHotelRes.HotelReservations != null && notifHotelRes.HotelReservations.HotelReservation != null)
                {
                    AnalizeReservationList(notifHotelRes.HotelReservations.HotelReservation);
                }
            }
        }

        /// <summary>
        /// Cria a resposta em caso de erro
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        protected override void ChannelResponseError(Exception ex, string errorCode, string errorMessage)
        {
            var response = new OTA_HotelResNotifRS();
            response.TimeStampSpecified = true;
            response.TimeStamp = DateTime.Now;
            response.Version = 1.0M;
            response.EchoToken = BookingRetrieveTransactionIdentifier;
            // The reply holds exactly one error of Type "1". The message goes in both ShortText
            // and Value, and the version is 1.0, where ChannelResponse stamps 3.0.
            response.Errors = new ErrorType[1] { new ErrorType { Type = "1", Code = errorCode, ShortText = errorMessage, Value = errorMessage } };

            SyncResponse = response;
        }

        /// <summary>Método que permite obter a resposta a ser enviada ao Omnibees</summary>
        protected override void ChannelResponse()
        {
            var respMsg = string.Empty;

            List<ErrorType> errorsList = new List<ErrorType>();
            List<HotelReservationsTypeHotelReservation> notifReportList = new List<HotelReservationsTypeHotelReservation>();
            List<WarningType> warningList = new List<WarningType>();

            // Only the key is used to index ListRese. The whole pair is passed on to the helpers.
            foreach (KeyValuePair<int, int> index in ListReseIndex)
            {
                respMsg += Html.CreateRowTableInit();
                respMsg += Html.CreateRowTable1col("Result");
                // A reservation whose ErrorCode is None gets an OK row. Any other code gets an
                // error row.
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    respMsg += ResponseReservationOK(index);
                else
                    respMsg += ResponseReservationError(index);

                respMsg += Html.CreateRowTableEnd();

                object objNotification = BuildBookingConfirmationObject(index);

                // Relies on BuildBookingConfirmationObject returning a List<object>. OfType splits
                // its mixed contents into the three reply collections.
                List<object> objReturnNotification = (List<object>)objNotification;
                notifReportList.AddRange(objReturnNotification.OfType<HotelReservationsTypeHotelReservation>());
                warningList.AddRange(objReturnNotification.OfType<WarningType>());
                errorsList.AddRange(objReturnNotification.OfType<ErrorType>());
            }

            List<object> items = new List<object>();
            OTA_HotelResNotifRS notifResp = new OTA_HotelResNotifRS();

            notifResp.EchoToken = BookingRetrieveTransactionIdentifier;
            notifResp.TimeStampSpecified = true;
            notifResp.TimeStamp = DateTime.Now;
            notifResp.Version = 3.0M;

            // Success and Errors are exclusive: one failed reservation is enough to drop Success.
            // Warnings may come with either.
            if (!errorsList.Any())
                notifResp.Success = new SuccessType();
            else
            {
                notifResp.Errors = errorsList.ToArray();
            }

            if (warningList.Any())
            {
                notifResp.Warnings = warningList.ToArray();
            }

            // For example, with three reservations of which one failed, the reply has one Error,
            // no Success, and two HotelReservation entries.
            if (notifReportList.Any())
            {
                notifResp.HotelReservations = new HotelReservationsType();
                notifResp.HotelReservations.HotelReservation = notifReportList.ToArray();
            }

            SyncResponse = notifResp;
            // The export results are persisted only after the reply is in place. The email then
            // carries the HTML built in the loop.
            Reservation.UpdateExportNHRCToIdsResult(ListRese, DateTimeNow);

            SendReservationEmailNotification(respMsg);
        }

        /// <summary>
        /// Cria o objecto resposta para confirmação de reservas
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            List<object> objReturnNotification = new List<object>();

            // The error Code is the numeric EError value. Value joins the generic message for that
            // code with the details text.
            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
            {
                string msgErrorDetails = GetErrorMessageDetails(index);
                msgErrorDetails = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString()) + msgErrorDetails;
                var error = new ErrorType
                {
                    Type = "1",
                    Code = ((int)ListRese[index.Key].ErrorCode).ToString(),
                    RecordID = ListRese[index.Key].ChannelReseCode,
                    Value = msgErrorDetails
                };

                objReturnNotification.Add(error);
            }

            // Warning entries whose Code is None are skipped. A reservation can add several
            // WarningType items, all tagged with its channel code.
            if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None))
            {
                foreach (IntegrationWarning warn in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                    objReturnNotification.Add(new WarningType { RecordID = ListRese[index.Key].ChannelReseCode, Value = ChannelReservationInformation.GetErrorMsg(((int)warn.Code).ToString()) });
            }

            // An error-free reservation gets a confirmation element. A failed one gets only the
            // ErrorType above, never both.
            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
                HotelReservationsTypeHotelReservation hotelReservation = new HotelReservationsTypeHotelReservation();
                objReturnNotification.Add(hotelReservation);

                List<UniqueID_Type> uniqueIdList = new List<UniqueID_Type>();
                // Channel codes use UniqueID type "14", and the token uses UNIQUETOKENIDTYPE.
                // Empty codes are left out, so UniqueID can be an empty array.
                if (!string.IsNullOrEmpty(ListRese[index.Key].ChannelReseCode))
                    uniqueIdList.Add(new UniqueID_Type() { Type = "14", ID = ListRese[index.Key].ChannelReseCode });

                if (!string.IsNullOrEmpty(ListRese[index.Key].ChannelReseTokenCode))
                    uniqueIdList.Add(new UniqueID_Type() { Type = UNIQUETOKENIDTYPE, ID = ListRese[index.Key].ChannelReseTokenCode, });

                hotelReservation.UniqueID = uniqueIdList.ToArray();
                hotelReservation.ResGlobalInfo = new HotelReservationTypeResGlobalInfo();

                List<ArrayOfHotelReservationIDHotelReservationID> resIdList = new List<ArrayOfHotelReservationIDHotelReservationID>();

                // A non-grouped reservation returns its own NhReseCode. A grouped one returns the
                // code of the first entry in NhOldGroupListReservation, which assumes that list
                // has at least one element.
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel != EReseType.Grouped) //reserva individual
                {
                    resIdList.Add(new ArrayOfHotelReservationIDHotelReservationID() { ResID_Type = PMSCLOUDRESIDTYPE, ResID_Value = ListRese[index.Key].NhReseCode, ResID_Source = PMSCLOUDRESIDSOURCE });
                }
                else //reserva agrupada
                {
                    resIdList.Add(new ArrayOfHotelReservationIDHotelReservationID() { ResID_Type = PMSCLOUDRESIDTYPE, ResID_Value = ListRese[index.Key].NhOldGroupListReservation[0].NHReseCode, ResID_Source = PMSCLOUDRESIDSOURCE });
                }

                hotelReservation.ResGlobalInfo.HotelReservationIDs = resIdList.ToArray();
            }
            return objReturnNotification;
        }
    }
}
