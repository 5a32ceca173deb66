using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using SynxisHTNGMessages;
using CommonTraceLog;

namespace ExternalChannel.Business.SynxisHTNG
{
    /// <summary>
    /// Processes a SynXis HTNG reservation notification stored by
    /// CHN_SynxisHTNGAsyncReservationRequest and answers it asynchronously: one
    /// OTA_HotelResNotifRS for the whole message, sent in an HTNG asynchronous envelope to the
    /// reply address the notification gave, related to its message id.
    /// </summary>
    public class CHN_SynxisHTNGPushAsync : CHN_SynxisHTNG
    {
        public CHN_SynxisHTNGPushAsync(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }

        /// <summary>
        /// Message id of the notification; the answer relates to it.
        /// </summary>
        protected string BookingMessageIdentifier { get; set; }

        /// <summary>
        /// Reply address of the notification.
        /// </summary>
        protected string UrlChannelResponse { get; set; }

        protected OTA_HotelResNotifRS ChannelAsyncResponse { get; set; }

        /// <summary>
        /// SynXis pushes its reservations; there is nothing to ask for.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            retrievalResponse = null;
            errorCode = ECode.None;
            error = "SynXis HTNG reservations are pushed by the channel";
            return false;
        }

        public override object AnalizeAsyncReservationRequest(AsyncReservationRequest reservationRequest)
        {
            BookingMessageIdentifier = reservationRequest.MessageId;
            UrlChannelResponse = reservationRequest.ReplayTo;
            return GetReservationsXMLObject(reservationRequest.ReservationRequest);
        }

        /// <summary>
        /// The stored notification is the OTA_HotelResNotifRQ alone, without its envelope.
        /// </summary>
        public override object GetReservationsXMLObject(string responseObj)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(responseObj);

            using (MemoryStream memStream = new MemoryStream(Encoding.UTF8.GetBytes(xmlDocument.OuterXml)))
                return new XmlSerializer(typeof(OTA_HotelResNotifRQ)).Deserialize(memStream);
        }

        /// <summary>
        /// Every hotel reservation becomes its records through CreateChannelReservationInformation;
        /// a reservation without its own status takes the message's.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            OTA_HotelResNotifRQ hotelReservationRQ = (OTA_HotelResNotifRQ)retrieval;

            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            if (hotelReservationRQ != null && hotelReservationRQ.HotelReservations != null && hotelReservationRQ.HotelReservations.HotelReservation != null)
            {
                foreach (HotelReservationsTypeHotelReservation reservationInfo in hotelReservationRQ.HotelReservations.HotelReservation)
                {
                    if (string.IsNullOrEmpty(reservationInfo.ResStatus) && hotelReservationRQ.ResStatusSpecified)
                        reservationInfo.ResStatus = hotelReservationRQ.ResStatus.ToString();

                    List<ChannelReservationInformation> listResInfo = CreateChannelReservationInformation(reservationInfo);

                    // ListReseIndex maps the first position of a reservation's records in
                    // ListRese to their count, taken before AddRange.
                    ListReseIndex.Add(ListRese.Count, listResInfo.Count);
                    ListRese.AddRange(listResInfo);
                }
            }
        }

        protected override void ChannelResponseError(Exception ex, string errorCode, string errorMessage)
        {
            OTA_HotelResNotifRS response = new OTA_HotelResNotifRS();
            response.TimeStampSpecified = true;
            response.TimeStamp = DateTime.Now;
            response.Version = 1.003M;
            response.EchoToken = BookingMessageIdentifier;
            response.Items = new object[] { new ErrorsType() { Error = new ErrorType[] { new ErrorType() { Type = "1", Code = errorCode, ShortText = errorMessage } } } };

            SyncResponse = response;
        }

        public override string GetAsyncChannelResponse()
        {
            return ChannelAsyncResponse != null ? ChannelAsyncResponse.ToXml(Encoding.UTF8) : string.Empty;
        }

        /// <summary>
        /// One answer for the whole message, with errors, warnings and reservation ids of every
        /// reservation; any error turns the answer from success into errors. Each reservation adds
        /// its rows to the mail summary.
        /// </summary>
        protected override void ChannelResponse()
        {
            AsyncResponseState = EAsyncReservationRequestState.Proccessed;

            string html = string.Empty;
            List<ErrorType> errors = new List<ErrorType>();
            List<WarningType> warnings = new List<WarningType>();
            List<HotelReservationsTypeHotelReservation> hotelReservations = new List<HotelReservationsTypeHotelReservation>();

            foreach (KeyValuePair<int, int> itemIndex in ListReseIndex)
            {
                html += Html.CreateRowTableInit();
                html += Html.CreateRowTable1col("Result");
                if (ListRese[itemIndex.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    html += ResponseReservationOK(itemIndex);
                else
                    html += ResponseReservationError(itemIndex);
                html += Html.CreateRowTableEnd();

                List<object> responses = (List<object>)BuildBookingConfirmationObject(itemIndex);
                hotelReservations.AddRange(responses.OfType<HotelReservationsTypeHotelReservation>());
                warnings.AddRange(responses.OfType<WarningType>());
                errors.AddRange(responses.OfType<ErrorType>());
            }

            List<object> items = new List<object>();
            if (!errors.Any())
                items.Add(new SuccessType());
            else
                items.Add(new ErrorsType() { Error = errors.ToArray() });

            if (warnings.Any())
                items.Add(new WarningsType() { Warning = warnings.ToArray() });

            if (hotelReservations.Any())
                items.Add(new HotelReservationsType() { HotelReservation = hotelReservations.ToArray() });

            ChannelAsyncResponse = new OTA_HotelResNotifRS();
            ChannelAsyncResponse.EchoToken = BookingMessageIdentifier;
            ChannelAsyncResponse.TimeStampSpecified = true;
            ChannelAsyncResponse.TimeStamp = DateTime.Now;
            ChannelAsyncResponse.Version = 1.003M;
            ChannelAsyncResponse.Items = items.ToArray();

            if (ListReseIndex.Any())
            {
                KeyValuePair<int, int> index = ListReseIndex.First();
                // The answer is sent once; on failure only the first entry's state is updated.
                if (!SendBookingConfirmation(ChannelAsyncResponse, index))
                {
                    AsyncResponseState = EAsyncReservationRequestState.ResponseFail;
                    UpdateReservationState(index);
                }
            }

            // Export results are stored whether or not the answer was delivered.
            Reservation.UpdateExportNHRCToIdsResult(ListRese, DateTimeNow);

            if (!string.IsNullOrEmpty(html))
                SendReservationEmailNotification(html);
        }

        /// <summary>
        /// An error gives one OTA error with the SynXis code mapped from the internal one;
        /// warnings other than None follow; without error, the reservation ids: the channel's
        /// (CRS) and the property's (PMS), which for a cancellation is the first stored
        /// reservation of the group.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            List<object> ret = new List<object>();
            ChannelReservationInformation rese = ListRese[index.Key];

            if (rese.ErrorCode != ChannelReservationInformation.EError.None)
            {
                EErrorSynXisHTNG synxisError = GetSynXisHTNGErrorMapped(rese.ErrorCode);
                ret.Add(new ErrorType() { Type = "3", Code = ((int)synxisError).ToString(), RecordID = rese.ChannelReseCode, ShortText = GetSynxisHTNGErrorMessageMapped(synxisError, index) });
            }

            if (rese.Warnings != null)
            {
                foreach (IntegrationWarning warning in rese.Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                    ret.Add(new WarningType() { Type = "3", Code = ((int)warning.Code).ToString(), Value = ChannelReservationInformation.GetErrorMsg(((int)warning.Code).ToString()) });
            }

            if (rese.ErrorCode == ChannelReservationInformation.EError.None)
            {
                List<HotelReservationIDsTypeHotelReservationID> hotelReservationIDs = new List<HotelReservationIDsTypeHotelReservationID>();
                hotelReservationIDs.Add(new HotelReservationIDsTypeHotelReservationID() { ResID_Source = CRSRESIDSOURCE, ResID_Value = rese.ChannelReseCode, ResID_Type = RESIDTYECRSPERESPONSE });

                string pmsCode = rese.ChannelReseTypeInformedByChannel != EReseType.Cancelled ? rese.NhReseCode
                               : rese.NhOldGroupListReservation != null && rese.NhOldGroupListReservation.Any() ? rese.NhOldGroupListReservation[0].NHReseCode : null;
                if (!string.IsNullOrEmpty(pmsCode))
                    hotelReservationIDs.Add(new HotelReservationIDsTypeHotelReservationID() { ResID_Source = PMSCLOUDRESIDSOURCE, ResID_Value = pmsCode, ResID_Type = RESIDTYEPMSPERESPONSE });

                HotelReservationsTypeHotelReservation hotelReservation = new HotelReservationsTypeHotelReservation();
                hotelReservation.ResGlobalInfo = new ResGlobalInfoType() { HotelReservationIDs = hotelReservationIDs.ToArray() };
                ret.Add(hotelReservation);
            }

            return ret;
        }

        /// <summary>
        /// Delivered when the reply address answers with an empty body.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            bool sentOk = false;
            object responseObj = null;
            string sendErrMsg = string.Empty;
            ECode sendErrCode = ECode.None;

            try
            {
                sentOk = HTTPPost(UrlChannelResponse, response, EPostType.BookingConfirmRQ, out responseObj, out sendErrMsg, out sendErrCode);
                sentOk = sentOk && string.IsNullOrEmpty(sendErrMsg) && responseObj != null;
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
                sentOk = false;
            }

            return sentOk;
        }

        protected override void AddCustomRequest(System.Net.HttpWebRequest requestObj, EPostType postType)
        {
            requestObj.ContentType = "application/soap+xml; charset=utf-8";
        }

        /// <summary>
        /// The answer goes in a SOAP 1.2 envelope with WS-Addressing (a new message id, related to
        /// the notification's), the HTNG correlation id and the hotel channel's WS-Security
        /// credentials. Values are escaped, since they go into the XML as text.
        /// </summary>
        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            string result = string.Empty;
            if (postType != EPostType.BookingConfirmRQ)
                return result;

            XmlDocument doc = new XmlDocument();
            using (MemoryStream memStream = new MemoryStream())
            {
                new XmlSerializer(typeof(OTA_HotelResNotifRS)).Serialize(memStream, requestObj);
                memStream.Position = 0;
                doc.LoadXml(new StreamReader(memStream).ReadToEnd());
            }

            XmlNode node = doc["OTA_HotelResNotifRS"];
            if (node != null)
            {
                result = "<soap:Envelope xmlns:soap='http://www.w3.org/2003/05/soap-envelope' xmlns:asy='http://htng.org/PWSWG/2007/02/AsyncHeaders'" +
                    " xmlns:add='http://www.w3.org/2005/08/addressing'" +
                    " xmlns:oas='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd' >" +
                    "  <soap:Header>" +
                    "     <add:To>" + System.Security.SecurityElement.Escape(UrlChannelResponse) + "</add:To>" +
                    "     <add:MessageID>" + Guid.NewGuid().ToString() + "</add:MessageID>" +
                    "     <add:RelatesTo>" + System.Security.SecurityElement.Escape(BookingMessageIdentifier) + "</add:RelatesTo>" +
                    "     <asy:CorrelationID>" + System.Security.SecurityElement.Escape(BookingMessageIdentifier) + "</asy:CorrelationID>" +
                    "     <oas:Security>" +
                    "<oas:UsernameToken>" +
                    "     <oas:Username>" + System.Security.SecurityElement.Escape(_hotel.CommunicationUser) + "</oas:Username>" +
                    "     <oas:Password>" + System.Security.SecurityElement.Escape(_hotel.CommunicationPassword) + "</oas:Password>" +
                    "     </oas:UsernameToken>" +
                    "</oas:Security>" +
                    " </soap:Header>" +
                    " <soap:Body>" + node.OuterXml + "</soap:Body>" +
                    "</soap:Envelope>";
            }

            return result;
        }

        /// <summary>
        /// The acknowledgement of an asynchronous answer has an empty body; any body content is
        /// not an acknowledgement.
        /// </summary>
        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(responseObj);

            if (postType == EPostType.BookingConfirmRQ && !HasBodyElements("s:Envelope", "s:Body", doc))
                return new OTA_HotelResNotifRS();
            return null;
        }
    }
}
