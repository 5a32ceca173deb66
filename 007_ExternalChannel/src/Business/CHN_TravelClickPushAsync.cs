/*
 * Receives reservation notifications that a channel pushes as OTA_HotelResNotifRQ XML, turns them
 * into ChannelReservationInformation entries, and answers with an OTA_HotelResNotifRS wrapped in a
 * SOAP envelope. AnalizeAsyncReservationRequest stores the message id and reply address, then
 * deserializes the payload. CreateReservationList fills ListRese and ListReseIndex.
 * ChannelResponse walks that index, collects errors, warnings and IDs from
 * BuildBookingConfirmationObject, assembles one response and posts it through
 * SendBookingConfirmation. BookingMessageIdentifier is shared by these steps and is echoed back in
 * the response and in the SOAP header. Of the three subclasses, Prime adds nothing, while Cloud
 * and HTML5 each send MakeIndividualReservations down a different creation path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Xml;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using Formatting;
using AlmeVo.Contracts;
using AlmeVo.DataAnnotations;
using CommonTraceLog;
using System.Xml.Serialization;
using TravelClickMessages;


namespace ExternalChannel.Business
{
    public class CHN_TravelClickPushAsync : CHN_TravelClick
    {
        /// <summary>
        /// The defaults are static, so setting one of the public properties affects every instance
        /// constructed afterwards. Instances built earlier keep the values their constructor
        /// copied.
        /// </summary>
        private static string _urlTravelClickResponseReservationReplyDefault = "http://203.0.113.10/WSTravelClick/Service1.svc";
        /// <summary>
        /// This suffix is appended to the reservation address to form wsa:Action. It is used only
        /// when the hotel has no ExternalTwoWayEndPoint of its own.
        /// </summary>
        private static string urlTravelClickResponseReservationActionDefault = "/HTNG2011B_SubmitRequest";
        private static string urlTravelClickResponseReservationDefault = "https://pms-t5.ihotelier.com/HTNGService/services/HTNG2011BService";

        public static string UrlTravelClickResponseReservationReplyDefault
        {
            get { return _urlTravelClickResponseReservationReplyDefault; }
            set { _urlTravelClickResponseReservationReplyDefault = value; }
        }

        public static string UrlTravelClickResponseReservationActionDefault
        {
            get { return urlTravelClickResponseReservationActionDefault; }
            set { urlTravelClickResponseReservationActionDefault = value; }
        }

        public static string UrlTravelClickResponseReservationDefault
        {
            get { return urlTravelClickResponseReservationDefault; }
            set { urlTravelClickResponseReservationDefault = value; }
        }

        /// <summary>
        /// Copies the static defaults into per-instance properties. A non-empty hotel
        /// ExternalTwoWayEndPoint replaces the action suffix, while null or empty falls back to the
        /// default.
        /// </summary>
        public CHN_TravelClickPushAsync(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            :base(hotel, dateTimeNow, lblVersion, version)
        {
            UrlTravelClickResponseReservation = UrlTravelClickResponseReservationDefault;
            UrlTravelClickResponseReservationAction = !string.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? hotel.ExternalTwoWayEndPoint : UrlTravelClickResponseReservationActionDefault;
            UrlTravelClickResponseReservationReply = UrlTravelClickResponseReservationReplyDefault;
        }

        /// <summary>
        /// First set from the incoming message id, then replaced by the message EchoToken once the
        /// payload is parsed. It is sent back as EchoToken and as both wsa:MessageID and
        /// wsa:RelatesTo.
        /// </summary>
        protected string BookingMessageIdentifier { get; set; }

        /// <summary>
        /// Target of the confirmation post. It is assigned only in AnalizeAsyncReservationRequest,
        /// so it stays null until a pushed request has been analysed.
        /// </summary>
        protected string UrlChannelResponse { get; set; }

        protected string UrlTravelClickResponseReservationAction { get; set; }

        protected string UrlTravelClickResponseReservationReply { get; set; }
        
        protected string UrlTravelClickResponseReservation { get; set; }

        /// <summary>
        /// TravelClick pushes its reservations asynchronously (AnalizeAsyncReservationRequest);
        /// there is no retrieval.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The identifier and reply address are stored before parsing because the later
        /// confirmation and error responses read them.
        /// </summary>
        public override object AnalizeAsyncReservationRequest(AsyncReservationRequest reservationRequest)
        {
            BookingMessageIdentifier = reservationRequest.MessageId; 
            UrlChannelResponse = UrlTravelClickResponseReservation;
            return GetReservationsXMLObject(reservationRequest.ReservationRequest);
        }

        public override object GetReservationsXMLObject(string responseObj)
        {
            // The XML declaration is made to name UTF-8, because the string is later turned into
            // bytes with UTF8Encoding and the declared encoding must match those bytes.
            responseObj = responseObj.Replace("Windows-1252", "utf-8");

            XmlDocument xmlDocument = new XmlDocument();
            // A null resolver keeps the parser from fetching external resources such as DTDs or
            // entities referenced by the payload.
            xmlDocument.XmlResolver = null;
            // LoadXml throws XmlException on malformed input, so bad XML fails here before the
            // serializer runs.
            xmlDocument.LoadXml(responseObj);

            object obj = null; ;
            var ser = new XmlSerializer(typeof(OTA_HotelResNotifRQ));
            UTF8Encoding encoding = new UTF8Encoding();

            if (!string.IsNullOrEmpty(responseObj))
            {
                // The bytes are read straight from the start of the stream by the serializer,
                // which yields an OTA_HotelResNotifRQ returned as object. If the string is empty,
                // the method returns null.
                MemoryStream memStream = new MemoryStream(encoding.GetBytes(responseObj));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memStream, Encoding.UTF8);
                obj = ser.Deserialize(memStream);
            }

            return obj;
        }

        /// <summary>
        /// Serializes the response to memory, reloads it as a document and takes the root element.
        /// It then embeds that element's OuterXml in a SOAP 1.2 envelope with a WS-Addressing
        /// header and a WS-Security UsernameToken. Only EPostType.BookingConfirmRQ gets a
        /// serializer here.
        /// </summary>
        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            string result = string.Empty;

            string echoToken = string.Empty;

            XmlSerializer serializer = null;
            XmlDocument doc = new XmlDocument();

            if (postType == EPostType.BookingConfirmRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelResNotifRS));
                echoToken = ((OTA_HotelResNotifRS)requestObj).EchoToken;
            }

            XmlNode node = null;

            MemoryStream memStream = new MemoryStream();
            serializer.Serialize(memStream, requestObj);
            // The stream is rewound after writing. Otherwise the reader would start at the end,
            // ReadToEnd would return an empty string and LoadXml would throw.
            memStream.Position = 0;
            StreamReader subReader = new StreamReader(memStream);
            string serializedText = subReader.ReadToEnd();

            doc.LoadXml(serializedText);

            // The indexer returns the root element only when its name matches exactly. When it is
            // null, result stays empty and an empty string is returned.
            if (postType == EPostType.BookingConfirmRQ) node = doc["OTA_HotelResNotifRS"];

            if (node != null)
            {
                // Each inserted value goes through SecurityElement.Escape, so characters such as
                // &, < or quotes in ids, addresses or the password become entities and keep the
                // header well formed. wsa:Action is the reservation address followed directly by
                // the action suffix, for example base "X" and suffix "/Y" give "X/Y".
                result = "<?xml version=\"1.0\" encoding=\"UTF-8\"?> " +
                "<soapenv:Envelope  xmlns:wsa=\"http://www.w3.org/2005/08/addressing\" xmlns:soapenv=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\" xmlns:htn=\"http://pms-t5.ihotelier.com/HTNGService/services/HTNG2011BService\">" +
                "<soapenv:Header>" +
                "   <wsa:MessageID>" + System.Security.SecurityElement.Escape(BookingMessageIdentifier) + "</wsa:MessageID>" +
                "  <wsa:To>" + System.Security.SecurityElement.Escape(UrlTravelClickResponseReservation) + "</wsa:To>" +
                " <wsa:ReplyTo>" +
                "     <wsa:Address>" + System.Security.SecurityElement.Escape(UrlTravelClickResponseReservationReply) + "</wsa:Address>" +
                "	 <!-- wss:Address should contain the vendor's URL where our end should send the response messages -->" +
                "  </wsa:ReplyTo>" +
                "   <wsa:RelatesTo>" + System.Security.SecurityElement.Escape(BookingMessageIdentifier) + "</wsa:RelatesTo>" +
                "  <wsa:Action>" + System.Security.SecurityElement.Escape(UrlTravelClickResponseReservation + UrlTravelClickResponseReservationAction) + "</wsa:Action>" +
                "  <wsse:Security>" +
                "     <wsse:UsernameToken>" +
                "        <wsse:Username>" + System.Security.SecurityElement.Escape(_hotel.ChannelHotelCode) + "</wsse:Username>" +
                "         <wsse:Password>" + System.Security.SecurityElement.Escape(_hotel.CommunicationPassword) + "</wsse:Password>" +
                "      </wsse:UsernameToken>" +
                "   </wsse:Security>" +
                "  <wsa:From>" +
                "      <wsa:ReferenceProperties>" +
                "         <htn:HotelCode>" + System.Security.SecurityElement.Escape(_hotel.ChannelHotelCode) + "</htn:HotelCode>" +
                "      </wsa:ReferenceProperties>" +
                "   </wsa:From></soapenv:Header> " +
                "<soapenv:Body> " +
                 node.OuterXml +
                "</soapenv:Body></soapenv:Envelope>";
            }

            return result;
        }

        /// <summary>
        /// Rebuilds both lists on every call. ListReseIndex maps the position in ListRese where one
        /// reservation's entries start to how many entries it produced. For example, if the first
        /// reservation yields 2 entries and the second yields 1, the index is {0:2, 2:1}.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            OTA_HotelResNotifRQ hotelReservationRQ = (OTA_HotelResNotifRQ)retrieval;

            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            if (hotelReservationRQ != null)
            {
                // The echo token replaces the message id taken in AnalizeAsyncReservationRequest,
                // so responses echo the token from the payload.
                BookingMessageIdentifier = hotelReservationRQ.EchoToken;

                if (hotelReservationRQ.HotelReservations != null && hotelReservationRQ.HotelReservations.HotelReservation != null)
                {
                    foreach (var reservationInfo in hotelReservationRQ.HotelReservations.HotelReservation)
                    {
                        // The status sits on the message, not on each reservation. It is copied
                        // down so that per-reservation conversion sees it, and the POS is passed
                        // along for the same reason. Statuses other than Commit, Book, Modify and
                        // Cancel add nothing.
                        if (hotelReservationRQ.ResStatus == TransactionActionType.Commit || hotelReservationRQ.ResStatus == TransactionActionType.Book || hotelReservationRQ.ResStatus == TransactionActionType.Modify)
                        {
                            // The enum name is stored as text, for example "Modify", because the
                            // per-reservation field is a string.
                            reservationInfo.ResStatus = hotelReservationRQ.ResStatus.ToString();
                            reservationInfo.POS = hotelReservationRQ.POS;
                            List<ChannelReservationInformation> listResInfo = CreateChannelReservationInformation(reservationInfo);

                            // The key is the count before AddRange, which is the offset of this
                            // reservation's first entry. If a conversion returned no entries, the
                            // next reservation would get the same key and Dictionary.Add would
                            // throw ArgumentException.
                            ListReseIndex.Add(ListRese.Count, listResInfo.Count);
                            ListRese.AddRange(listResInfo);
                        }
                        else if (hotelReservationRQ.ResStatus == TransactionActionType.Cancel)
                        {
                            // A cancellation is turned into an entry only when it carries an ID
                            // whose ResID_Type equals RESIDTYPECANCEL. Without one, the
                            // reservation adds nothing to either list.
                            if (reservationInfo.ResGlobalInfo != null && reservationInfo.ResGlobalInfo.HotelReservationIDs != null && reservationInfo.ResGlobalInfo.HotelReservationIDs.Any(x => x.ResID_Type == RESIDTYPECANCEL))
                            {

                                ChannelReservationInformation channelResInfo = new ChannelReservationInformation(_hotel);

                                channelResInfo.ChannelReseType = EReseType.Cancelled;
                                channelResInfo.ChannelReseTypeInformedByChannel = channelResInfo.ChannelReseType;
                                channelResInfo.ChannelHotelCode = _hotel.ChannelHotelCode;
                                channelResInfo.ChannelHotelName = _hotel.ChannelHotelCode;
                                channelResInfo.ChannelRoomReseCode = "-1";
                                channelResInfo.DateUpdate = DateTimeNow;
                                // This uses the same predicate that Any just checked, so First
                                // finds a match. The group code is set equal to this channel code
                                // on the next line.
                                channelResInfo.ChannelReseCode = reservationInfo.ResGlobalInfo.HotelReservationIDs.First(x => x.ResID_Type == RESIDTYPECANCEL).ResID_Value;
                                channelResInfo.NhGroupReseCode = channelResInfo.ChannelReseCode;
                                channelResInfo.ChannelReseDateTime = reservationInfo.CreateDateTime;

                                // An empty ID still produces an entry, but with an error set, so
                                // the response reports it as a failure.
                                if (string.IsNullOrEmpty(channelResInfo.ChannelReseCode))
                                {
                                    channelResInfo.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                    channelResInfo.ErrorMsg = "Invalid reservation ID";
                                }

                                // Each cancellation contributes exactly one entry at offset
                                // ListRese.Count.
                                ListReseIndex.Add(ListRese.Count, 1);
                                ListRese.Add(channelResInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a response whose only item is an ErrorsType holding one error with the given code
        /// and message and Type "1". It echoes the current identifier and stores the result in
        /// SyncResponse.
        /// </summary>
        protected override void ChannelResponseError(Exception ex, string errorCode, string errorMessage)
        {
            OTA_HotelResNotifRS response = new OTA_HotelResNotifRS();

            response.TimeStampSpecified = true;
            response.TimeStamp = DateTime.Now;
            response.Version = 1.003M;
            response.EchoToken = BookingMessageIdentifier;

            response.Items = new object[1];
            response.Items[0] = new ErrorsType();
            ((ErrorsType)response.Items[0]).Error = new ErrorType[1];
            ((ErrorsType)response.Items[0]).Error[0] = new ErrorType();
            ((ErrorsType)response.Items[0]).Error[0].Code = errorCode;
            ((ErrorsType)response.Items[0]).Error[0].ShortText = errorMessage;
            ((ErrorsType)response.Items[0]).Error[0].Type = "1";

            SyncResponse = response;
        }

        /// <summary>
        /// Counts as sent only when HTTPPost returns true, reports no error message and yields a
        /// response object. Any exception is logged and turned into false.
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

        protected OTA_HotelResNotifRS ChannelAsyncResponse { get; set; }

        /// <summary>
        /// Returns an empty string until ChannelResponse has built a response.
        /// </summary>
        public override string GetAsyncChannelResponse()
        {
            return ChannelAsyncResponse != null ? ChannelAsyncResponse.ToXml(Encoding.UTF8) : string.Empty;
        }

        /// <summary>
        /// The state is marked Proccessed first, and only a failed send later changes it to
        /// ResponseFail.
        /// </summary>
        protected override void ChannelResponse()
        {
            AsyncResponseState = EAsyncReservationRequestState.Proccessed;

	        string Html = string.Empty;

            List<ErrorType> errors = new List<ErrorType>();
            List<HotelReservationsType> hotelReservations = new List<HotelReservationsType>();
            List<WarningType> warnings = new List<WarningType>();

            // Each index entry is one incoming reservation. Its first entry, at Key, decides
            // between the OK and error HTML row, and its error, warning and ID objects are split
            // by type into the three lists.
            foreach (KeyValuePair<int, int> itemIndex in ListReseIndex)
            {
                Html += Formatting.Html.CreateRowTableInit();
                Html += Formatting.Html.CreateRowTable1col("Result");
                if (ListRese[itemIndex.Key].ErrorCode == ChannelReservationInformation.EError.None)
			        Html += ResponseReservationOK(itemIndex);
                else
			        Html += ResponseReservationError(itemIndex);
                Html += Formatting.Html.CreateRowTableEnd();

                object response = BuildBookingConfirmationObject(itemIndex);

                // The cast holds because BuildBookingConfirmationObject returns a List<object>.
                List<object> responses = (List<object>)response;

                hotelReservations.AddRange(responses.OfType<HotelReservationsType>());
                warnings.AddRange(responses.OfType<WarningType>());
                errors.AddRange(responses.OfType<ErrorType>());
            }

	        List<object> items = new List<object>();

            ChannelAsyncResponse = new OTA_HotelResNotifRS();
            ChannelAsyncResponse.EchoToken = BookingMessageIdentifier;
            ChannelAsyncResponse.TimeStampSpecified = true;
            ChannelAsyncResponse.TimeStamp = DateTime.Now;
            ChannelAsyncResponse.Version = 1.003M;
            ChannelAsyncResponse.ResResponseTypeSpecified = true;
            // The response type follows the first entry: New maps to Commit, Cancelled to Cancel
            // and Modified to Book. Any other value leaves ResResponseType at its default while
            // ResResponseTypeSpecified is still true.
            switch (ListRese[0].ChannelReseTypeInformedByChannel)
            {
                case EReseType.New:
                    ChannelAsyncResponse.ResResponseType = TransactionStatusType.Commit;
                    break;
                case EReseType.Cancelled:
                    ChannelAsyncResponse.ResResponseType = TransactionStatusType.Cancel;
                    break;
                case EReseType.Modified:
                    ChannelAsyncResponse.ResResponseType = TransactionStatusType.Book;
                    break;
            }

			// Success and Errors exclude each other, so a single error in any reservation replaces
			// the success marker for the whole response.
			if (!errors.Any())
				items.Add(new SuccessType());
			else
			{
    			items.Add(new ErrorsType(){ Error = errors.ToArray() });
			}

			if (warnings.Any())
			{
				items.Add(new WarningsType(){ Warning = warnings.ToArray() });
			}

			// Only the first HotelReservationsType is included. When a message carried several
			// reservations, only the first one's IDs are returned.
			if (hotelReservations.Any())
			{
                items.Add(hotelReservations.First());
			}

            ChannelAsyncResponse.Items = items.ToArray();

            KeyValuePair<int, int> index = ListReseIndex.First();
            // One confirmation is posted for the whole message. On failure, only the first index
            // entry's state is updated.
            bool responseOK = SendBookingConfirmation(ChannelAsyncResponse, ListReseIndex.First());

            if (!responseOK)
            {
                AsyncResponseState = EAsyncReservationRequestState.ResponseFail;
                UpdateReservationState(index);
            }

            // Export results are recorded for all entries, whether or not the post succeeded.
            Reservation.UpdateExportNHRCToIdsResult(ListRese, DateTimeNow);

            // Html gains rows for each index entry, so the notification is sent whenever at least
            // one reservation was listed.
            if (!string.IsNullOrEmpty(Html))
                SendReservationEmailNotification(Html);
        }

        /// <summary>
        /// Returns a list that holds an ErrorType when the first entry of the group has an error,
        /// plus one WarningType per warning whose code is not None. When there is no error, it also
        /// holds a HotelReservationsType with the reservation IDs. The error and the reservation
        /// block never appear together.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            List<object> ret = new List<object>();

            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
            {
                // The code is the numeric enum value as text, and the same text is used to look up
                // the message. RecordID ties the error to the channel's reservation code.
                ErrorType error = new ErrorType(){ Type = "1", Code = ((int)ListRese[index.Key].ErrorCode).ToString(), RecordID = ListRese[index.Key].ChannelReseCode, Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString()) };
                ret.Add(error);
            }

            if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None))
            {
                foreach (IntegrationWarning warning in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                {
                    ret.Add(new WarningType() { Type = "3", Code = ((int)warning.Code).ToString(), Value = ChannelReservationInformation.GetErrorMsg(((int)warning.Code).ToString()) });
                }
            }

            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
				HotelReservationsType reservations = new HotelReservationsType();
				ret.Add(reservations);
				reservations.HotelReservation = new HotelReservationsTypeHotelReservation[1];
				HotelReservationsTypeHotelReservation hotelReservation = new HotelReservationsTypeHotelReservation();
				reservations.HotelReservation[0] = hotelReservation;

                hotelReservation.ResGlobalInfo = new ResGlobalInfoType();
                List<HotelReservationIDsTypeHotelReservationID> hotelReservationIDs = new List<HotelReservationIDsTypeHotelReservationID>();
                // Two IDs are returned, told apart by ResID_Type: "14" carries the channel's code
                // and "10" carries the internal code.
                HotelReservationIDsTypeHotelReservationID idType = new HotelReservationIDsTypeHotelReservationID() { ResID_Source = "TRAVELCLICK", ResID_Value = ListRese[index.Key].ChannelReseCode, ResID_Type = "14" };
                hotelReservationIDs.Add(idType);

                // For a cancellation, the internal code comes from the first entry of
                // NhOldGroupListReservation rather than NhReseCode.
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel != EReseType.Cancelled)
                {
                    idType = new HotelReservationIDsTypeHotelReservationID() { ResID_Source = PMSCLOUDRESIDSOURCE, ResID_Value = ListRese[index.Key].NhReseCode, ResID_Type = "10" };
                    hotelReservationIDs.Add(idType);
                }
                else
                {
                    idType = new HotelReservationIDsTypeHotelReservationID() { ResID_Source = PMSCLOUDRESIDSOURCE, ResID_Value = ListRese[index.Key].NhOldGroupListReservation[0].NHReseCode, ResID_Type = "10" };
                    hotelReservationIDs.Add(idType);
                }

                hotelReservation.ResGlobalInfo.HotelReservationIDs = hotelReservationIDs.ToArray();
            }

            return ret;
        }
    }

    /// <summary>
    /// Keeps every behaviour of the base class unchanged.
    /// </summary>
    public class CHN_TravelClickPushAsyncPrime : CHN_TravelClickPushAsync
    {
        public CHN_TravelClickPushAsyncPrime(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            :base(hotel, dateTimeNow, lblVersion, version)
        {
        }
    }

    public class CHN_TravelClickPushAsyncCloud : CHN_TravelClickPushAsync
    {
        public CHN_TravelClickPushAsyncCloud(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            :base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        /// <summary>
        /// Sends individual reservation creation through MakeIndividualReservationsInCloud.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }
    }

    /// <summary>
    /// Inherits the Cloud class but overrides MakeIndividualReservations again, so the Cloud path
    /// is not used by this class.
    /// </summary>
    public class CHN_TravelClickPushAsyncHTML5 : CHN_TravelClickPushAsyncCloud
    {
        public CHN_TravelClickPushAsyncHTML5(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInHTML5(index);
        }
    }
}
