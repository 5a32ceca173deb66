/*
 * Pulls Omnibees reservations over SOAP and confirms them back. The constructor fixes one endpoint
 * for retrieval and one for confirmation per hotel. BookingRetrieveCommunication asks for the
 * window from the last successful pull to now and moves that mark forward only when a response
 * comes back. SerializeObject wraps each request in a SOAP envelope with credentials, and
 * DeserializeObject turns error lists into exceptions. CreateReservationList must run before
 * BuildBookingConfirmationObject, because it resets ListRese and stores the echo token that every
 * confirmation repeats.
 */
namespace ExternalChannel.Business
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    using ExternalChannel.CHNExceptions;
    using ExternalChannel.Data;

    using ExternalChannelsCommon;

    using GalreNex;

    using OmnibeesMessages2014B;

    using OmnibeesMessages2014B.com.omnibees.pmscert;

    using CommonTraceLog;

    /// <summary>
    /// This class presents communication tasks necessary to the integration between BrateRo and Omnibees.
    /// </summary>
    public class CHN_Omnibees2014Pull : CHN_Omnibees2014B
    {
        /// <summary>
        /// Dynamically configurable URL for the application in the "GetReservations" operation.
        /// </summary>
        private const string URLGETRESERVATIONSINITIAL = "http://pmscert.omnibees.com/OTA2014B/PullwebService.asmx";
        /// <summary>
        /// Each thread has its own copy of this field. It has no initializer, since a ThreadStatic
        /// initializer would run only once and not for every thread, so null means unset and the
        /// property getter resolves it.
        /// </summary>
        [ThreadStatic]
        private static string _urlOmnibeesGetReservationsDefault;

        /// <summary>
        /// Dynamically configurable URL for the application in the "ConfirmReservations" operation.
        /// </summary>
        private static string _urlOmnibeesConfirmReservationsDefault = "http://pmscert.omnibees.com/OTA2014B/PullwebService.asmx";

        /// <summary>The message hotel confirm number_ uniqueid type.</summary>
        protected string MESSAGEHOTELCONFIRMNUMBER_UNIQUEIDTYPE = "Hotel";

        /// <summary>The message index confirm number_ uniqueid type.</summary>
        protected string MESSAGEINDEXCONFIRMNUMBER_UNIQUEIDTYPE = "Other";

        /// <summary>
        ///     The channel/pms res id source.
        /// </summary>
        protected string CHANNELRESIDSOURCE = "Omnibees";

        /// <summary>
        ///     The pms res id source.
        /// </summary>
        protected string PMSRESIDSOURCE = "PMS";

        /// <summary>
        ///     The message number_ uniqueid type.
        /// </summary>
        protected string MESSAGENUMBER_UNIQUEIDTYPE = "Reservation";

        /// <summary>
        /// The c h n_ omnibees.
        /// </summary>
        /// <param name="hotel">
        /// The hotel.
        /// </param>
        /// <param name="dateTimeNow">
        /// The date time now.
        /// </param>
        /// <param name="lblVersion">
        /// The lbl version.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        public CHN_Omnibees2014Pull(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            // Both stay empty when the hotel has no specific URLs, which sends the choice below to
            // the fallbacks.
            string result = string.Empty;
            string result2 = string.Empty;
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // A missing key leaves the value null or empty, and the checks below treat that
                // the same as an absent entry.
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out result);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out result2);
            }

            // The order is the hotel's URL for this operation, then hotel.ExternalEndPoint, then
            // the static default. For example, with no GetPullReservations entry and an
            // ExternalEndPoint set, the ExternalEndPoint is used. The default is read once here,
            // so changing it later does not affect instances already built.
            this.UrlOmnibeesGetReservations = !(string.IsNullOrEmpty(result))
                                                  ? result
                                                  : !string.IsNullOrEmpty(hotel.ExternalEndPoint)
                                                        ? hotel.ExternalEndPoint
                                                        : UrlOmnibeesGetReservationsDefault;
            // This uses the same fallback order with its own key, so when a hotel has only
            // ExternalEndPoint, both operations post to that one address.
            this.UrlOmnibeesConfirmReservations = !(string.IsNullOrEmpty(result2))
                                                      ? result2
                                                      : !string.IsNullOrEmpty(hotel.ExternalEndPoint)
                                                            ? hotel.ExternalEndPoint
                                                            : UrlOmnibeesConfirmReservationsDefault;
        }

        /// <summary>
        ///  Gets or sets the URL omnibees get reservations default.
        /// </summary>
        public static string UrlOmnibeesGetReservationsDefault
        {
            get
            {
                // The backing field is ThreadStatic, so a value set here is visible only on the
                // setting thread. A thread that set none reads the initial URL.
                return _urlOmnibeesGetReservationsDefault ?? URLGETRESERVATIONSINITIAL;
            }

            set
            {
                // Setting null brings this thread back to the initial URL through the getter's
                // null fallback.
                _urlOmnibeesGetReservationsDefault = value;
            }
        }

        /// <summary>
        /// Gets the URL omnibees get reservations.
        /// </summary>
        /// <value>
        /// The URL omnibees get reservations.
        /// </value>
        protected string UrlOmnibeesGetReservations { get; set; }

        /// <summary>
        /// Gets or sets the URL omnibees confirm reservations default.
        /// </summary>
        public static string UrlOmnibeesConfirmReservationsDefault
        {
            get
            {
                return _urlOmnibeesConfirmReservationsDefault;
            }

            set
            {
                _urlOmnibeesConfirmReservationsDefault = value;
            }
        }

        /// <summary>
        /// Gets the URL omnibees confirm reservations.
        /// </summary>
        /// <value>
        /// The URL omnibees confirm reservations.
        /// </value>
        protected string UrlOmnibeesConfirmReservations { get; set; }        

        #region Overrides of CHN_Omnibees2014B

        ///<summary>
        /// create the response objetc 
        ///</summary>
        ///<param name="responseObj">responseObj</param>
        public override object GetReservationsXMLObject(string responseObj)
        {
            // With XmlResolver set to null, external resources referenced by the response are not
            // fetched while it loads.
            XmlDocument doCResponse = new XmlDocument();
            doCResponse.XmlResolver = null;
            doCResponse.LoadXml(responseObj);
            object retrievalResponse = null;

            var sl = new XmlSerializer(typeof(OTA_ResRetrieveRS));
            // When no OTA_ResRetrieveRS element is found, the method returns null instead of
            // throwing.
            XmlNode body = this.GetBodyElement("OTA_ResRetrieveRS", doCResponse);
            var utF8 = new UTF8Encoding();
            if (body != null)
            {
                // The body fragment is re-encoded to UTF-8 bytes so the serializer reads only that
                // element as the root of an OTA_ResRetrieveRS.
                var memoryStream = new MemoryStream(utF8.GetBytes(body.OuterXml));
                var xmlw = new XmlTextWriter(memoryStream, Encoding.UTF8);                
                retrievalResponse = sl.Deserialize(memoryStream);
            }

            return retrievalResponse;
        }

        ///<summary>
        /// Create serializer to log
        ///</summary>
        public override XmlSerializer CreateSerializer()
        
        {                        
            // Log entries are serialized as ChannelReservationInformation, not as the raw OTA
            // response.
            return new XmlSerializer(typeof(ChannelReservationInformation));
        }

        ///<summary>
        /// Create channel communication response serializer.
        ///</summary>
        ///<returns></returns>
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer responseSerializer = null;            
            // If responseObj is not an OTA_ResRetrieveRS, Serialize throws
            // InvalidOperationException.
            responseSerializer = new XmlSerializer(typeof(OTA_ResRetrieveRS));
            
            MemoryStream sw = new MemoryStream();
            responseSerializer.Serialize(sw, responseObj);
            // The stream is rewound after writing; without this, ReadToEnd would start at the end
            // and return an empty string.
            sw.Position = 0;

            StreamReader sr = new StreamReader(sw);
            var teste = sr.ReadToEnd();
            return teste;
        }

        /// <summary>
        /// Booking retrieval communication.
        /// </summary>
        /// <param name="error">
        /// The error.
        /// </param>
        /// <param name="errorCode">
        /// The error code.
        /// </param>
        /// <param name="retrievalResponse">
        /// The retrieval response.
        /// </param>
        /// <returns>
        /// Boolean if communication returns any response, else False.
        /// </returns>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            // The out values are set first, and HTTPPost overwrites them later, including error.
            retrievalResponse = null;
            errorCode = ECode.None;

            OTA_ReadRQ readRQ = new OTA_ReadRQ();
            readRQ.Version = 3.0M;
            // The echo token is a fresh GUID in hex form; the response carries it back, and
            // CreateReservationList stores it for confirmations.
            readRQ.EchoToken = GuidExt.ToHex(Guid.NewGuid());

            readRQ.ReadRequests = new OTA_ReadRQReadRequests();
            readRQ.ReadRequests.HotelReadRequest = new[] { new OTA_ReadRQReadRequestsHotelReadRequest() };
            readRQ.ReadRequests.HotelReadRequest[0].ChainCode = this._hotel.ChannelHotelChainCode;
            readRQ.ReadRequests.HotelReadRequest[0].HotelCode = this._hotel.ChannelHotelCode;
            readRQ.ReadRequests.HotelReadRequest[0].SelectionCriteria = new OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteria[1];

            //datetime - format YYYY-MM-DD HH24:MI:SS
            var mngData = new ManageDatePull();
            // The retrieval window starts at the last successful pull recorded for this hotel.
            var lastSucessPull = mngData.GetLastSucessPull(this._hotel);

            // The current time is captured once and used both as the window end and as the new
            // success mark, so the next window starts exactly where this one ended.
            var endDate = DateTime.Now;
            var startDateUTC = lastSucessPull.ToUniversalTime();
            var endDateUTC = endDate.ToUniversalTime();

            // Both bounds are sent in UTC as "yyyy-MM-dd HH:mm:ss" using the invariant culture.
            // For example, a local 09:30:00 in a UTC-3 zone is sent as 12:30:00.
            readRQ.ReadRequests.HotelReadRequest[0].SelectionCriteria[0] = new OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteria
            {
                Start = startDateUTC.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                End = endDateUTC.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
        } ;


            bool wasSuccessPost = this.HTTPPost(this.UrlOmnibeesGetReservations, readRQ, EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            // Success here is judged by whether a response object came back, not by the value
            // HTTPPost returns.
            var wasSucessRequest = retrievalResponse != null;

            // A pull with no response leaves the stored mark unchanged, so the next call asks for
            // the same start again.
            if (wasSucessRequest)
                mngData.UpdateLastSuccessPull(this._hotel, endDate);

            return wasSucessRequest;
        }

        /// <summary>
        /// Analize the retrieved reservations, validate/parse/translate it.
        /// </summary>
        /// <param name="retrieval">
        /// The retrieved response communication.
        /// </param>
        protected override void CreateReservationList(object retrieval)
        {
            // The cast throws InvalidCastException when retrieval is of any other type.
            OTA_ResRetrieveRS RetrievalAnswer = (OTA_ResRetrieveRS)retrieval;
            // Both collections are replaced on every call, so results from an earlier pull are
            // dropped; with no reservations in the response, they stay empty.
            this.ListRese = new List<ChannelReservationInformation>();
            this.ListReseIndex = new Dictionary<int, int>();

            var TransactionIdentifier = RetrievalAnswer.EchoToken;
            // BuildBookingConfirmationObject repeats this token in every notification for this
            // pull.
            this.BookingRetrieveTransactionIdentifier = TransactionIdentifier;

            if (RetrievalAnswer.ReservationsList != null && RetrievalAnswer.ReservationsList.HotelReservation != null
                && RetrievalAnswer.ReservationsList.HotelReservation.Any())
            {
                List<ChannelReservationInformation> lRes = AnalizeReservationList(RetrievalAnswer.ReservationsList.HotelReservation);
            }
           
        }

        /// <summary>
        /// Create the booking confirmation message to external channel
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>
        /// the booking confirmation object
        /// </returns>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {            
            OTA_NotifReportRQ notif = new OTA_NotifReportRQ();
            notif.Version = 3.0M;
            notif.EchoToken = this.BookingRetrieveTransactionIdentifier;
            notif.TimeStampSpecified = true;
            notif.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);
            notif.UniqueID = new UniqueID_Type();
            notif.UniqueID.Type = this.MESSAGEHOTELCONFIRMNUMBER_UNIQUEIDTYPE;
            notif.UniqueID.ID = this._hotel.ChannelHotelCode;

            // index.Key is the first position in ListRese and index.Value is how many entries
            // follow. The first entry's error code alone decides whether the whole notification
            // reports errors or success.
            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
            {
                var lErrors = new List<ErrorType>();
                // The counter advances for every entry, so RecordID is the 1-based position within
                // the group. For example, with Key 4 and Value 3, if entries 4 and 6 failed, the
                // records have RecordID "1" and "3".
                int cont = 1;
                for (var i = index.Key; i < index.Key + index.Value; i++)
                {
                    if (ListRese[i].ErrorCode != ChannelReservationInformation.EError.None)
                    {
                        var err = new ErrorType();
                        err.Type = "3";
                        // The code is the enum's numeric value, and the same number looks up the
                        // message text.
                        err.Code = ((int)ListRese[i].ErrorCode).ToString();
                        err.Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[i].ErrorCode).ToString());
                        err.RecordID = Convert.ToString(cont);
                        lErrors.Add(err);
                    }

                    cont++;
                }                

                notif.Errors = lErrors.ToArray();
            }
            else
            {
                notif.Success = new SuccessType();
                // Only the first entry's warnings are sent, and those with Code 0 are skipped.
                if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != 0))
                {
                    var warnings = new List<WarningType>();
                    foreach (var iw in ListRese[index.Key].Warnings.Values.Where(x => x.Code != 0))
                    {
                        warnings.Add(new WarningType { Value = ChannelReservationInformation.GetErrorMsg(((int)iw.Code).ToString()) });
                    }
                    notif.Warnings = warnings.ToArray();
                }
            }

            notif.NotifDetails = new OTA_NotifReportRQNotifDetails();
            notif.NotifDetails.HotelNotifReport = new OTA_NotifReportRQNotifDetailsHotelNotifReport();
            // Each notification holds one HotelReservation element, built from the group's first
            // entry.
            notif.NotifDetails.HotelNotifReport.HotelReservations = new [] { new OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservation() };

            // The channel code and the token are each added only when they are non-empty, so this
            // array can have zero, one or two entries.
            var li = new List<UniqueID_Type>();
            if (!string.IsNullOrEmpty(ListRese[index.Key].ChannelReseCode))
                li.Add(new UniqueID_Type { Type = UNIQUEIDTYPENOTIFY, ID = this.ListRese[index.Key].ChannelReseCode });
            if (!string.IsNullOrEmpty(ListRese[index.Key].ChannelReseTokenCode))
                li.Add(new UniqueID_Type { Type = UNIQUETOKENIDTYPE, ID = this.ListRese[index.Key].ChannelReseTokenCode });
            notif.NotifDetails.HotelNotifReport.HotelReservations[0].UniqueID = li.ToArray();

            notif.NotifDetails.HotelNotifReport.HotelReservations[0].ResGlobalInfo = new HotelReservationTypeResGlobalInfo();
            var lresids = new List<ArrayOfHotelReservationIDHotelReservationID>();
            // The first ID is always the channel's reservation code, with source "Omnibees".
            lresids.Add(new ArrayOfHotelReservationIDHotelReservationID
                            {   ResID_Type = this.MESSAGENUMBER_UNIQUEIDTYPE,
                                ResID_Value = this.ListRese[index.Key].ChannelReseCode,
                                ResID_Source = this.CHANNELRESIDSOURCE});

            // A successful non-grouped reservation sends its own PMS code. A grouped one sends the
            // code of the first old group entry and needs at least one such entry.
            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel != EReseType.Grouped)
                    lresids.Add(new ArrayOfHotelReservationIDHotelReservationID
                    {   ResID_Type = this.MESSAGENUMBER_UNIQUEIDTYPE,
                        ResID_Value = this.ListRese[index.Key].NhReseCode,
                        ResID_Source = this.PMSRESIDSOURCE});
                else
                    lresids.Add(new ArrayOfHotelReservationIDHotelReservationID
                    {   ResID_Type = this.MESSAGENUMBER_UNIQUEIDTYPE,
                        ResID_Value = this.ListRese[index.Key].NhOldGroupListReservation[0].NHReseCode,
                        ResID_Source = this.PMSRESIDSOURCE});
            }
            else
                lresids.Add(new ArrayOfHotelReservationIDHotelReservationID
                {
                    ResID_Type = this.MESSAGENUMBER_UNIQUEIDTYPE,
                    ResID_Value = string.Empty,
                    ResID_Source = this.PMSRESIDSOURCE
                });
            notif.NotifDetails.HotelNotifReport.HotelReservations[0].ResGlobalInfo.HotelReservationIDs = lresids.ToArray();

            // The value is returned as object to match the base signature; SendBookingConfirmation
            // posts it.
            object retorno = notif;
            return retorno;
        }                          

        /// <summary>
        /// Communication with Omnibees - booconfirmation
        /// </summary>
        /// <returns>
        /// The send booking confirmation.
        /// </returns>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {                       
            bool retorno = false;
            object confirmationResponse = null;
            string error = string.Empty;
            ECode errorCode = ECode.None;
            // NewBookingRQ is the post type that SerializeObject and DeserializeObject in this
            // class map to OTA_NotifReportRQ and OTA_NotifReportRS.
            var postType = EPostType.NewBookingRQ;

            try
            {                
                retorno = this.HTTPPost(this.UrlOmnibeesConfirmReservations, response, postType, out confirmationResponse, out error, out errorCode);

                // Confirmation is narrowed to the presence of a Success element only when the post
                // returned true, no error text came back and a response exists. Otherwise the
                // HTTPPost result stands.
                if (retorno && string.IsNullOrEmpty(error) && confirmationResponse != null)
                {
                    OTA_NotifReportRS ChannelNotifReportResponse = (OTA_NotifReportRS)confirmationResponse;
                    retorno = (ChannelNotifReportResponse.Success != null);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so the method returns whatever retorno
                // held at that point.
                GeneralLog.TraceError("Exception while exporting rese number to external channel: ", e);
            }

            return retorno;
        }
        
        /// <summary>
        /// Import Reservations from .xml file from file system (testing)
        /// </summary>
        /// <param name="exportFile"></param>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object response = null;
            string error;

            // The response and the error text are discarded; only the boolean result comes back.
            return HttpPostFromFile(exportFile, UrlOmnibeesGetReservations, EPostType.BookingRetrievalRQ, out response, out error);
        }

        #endregion

        /// <summary>
        /// Deserialize the request response obj and returns the specific object response from channel
        /// </summary>
        /// <param name="responseObj">
        /// The response obj.
        /// </param>
        /// <returns>
        /// </returns>
        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            XmlDocument doCResponse = new XmlDocument();
            doCResponse.XmlResolver = null;
            doCResponse.LoadXml(responseObj);
            XmlNode fullXmlBody = null; 
            object retrievalResponse = null;

            XmlSerializer sl = null;
            // Only retrieval and new-booking responses are parsed. Any other post type leaves the
            // serializer null, and the method returns null.
            if (postType == EPostType.BookingRetrievalRQ)
            {
                sl = new XmlSerializer(typeof(OTA_ResRetrieveRS));
                fullXmlBody = GetBodyElement("OTA_ResRetrieveRS", doCResponse);
            }
            else if (postType == EPostType.NewBookingRQ)
            {
                sl = new XmlSerializer(typeof(OTA_NotifReportRS));
                fullXmlBody = GetBodyElement("OTA_NotifReportRS", doCResponse);
            }

            UTF8Encoding utF8 = new UTF8Encoding();
            if (sl != null && fullXmlBody != null)
            {
                var memoryStream = new MemoryStream(utF8.GetBytes(fullXmlBody.OuterXml));
                var xmlw = new XmlTextWriter(memoryStream, Encoding.UTF8);
                retrievalResponse = sl.Deserialize(memoryStream);

                // Tratamento para verificar o erro de COMM, de acordo com o email da Omnibees:
                // Os códigos APP, OP, COMM e 501 podem apontar outros problemas
                // OP - Correspondente ao Operational Error do OTA 2014 Errors Code List

                // COMM - Incorrect or unknown chain or hotel code
                string errorMessages = string.Empty;
                // Error lists are checked only for retrieval responses, and any list with entries
                // throws, even if reservations also came back.
                if (postType == EPostType.BookingRetrievalRQ && (retrievalResponse != null))
                {
                    ErrorType[] errors = ((OTA_ResRetrieveRS)retrievalResponse).Errors;
                    if (errors != null && errors.Any())
                    {
                        // Only the first error's type is tested for COMM.
                        if (errors[0].Type == "COMM")
                        {
                            throw new ChannelCommunicationException(errors[0].Value);
                        }

                        // Entries missing a type or a value are left out of the message. For
                        // example, [{OP, "Timeout"}, {"", "x"}] gives "OP: Timeout".
                        errorMessages = string.Join(", ",
                            errors.Where(x => !string.IsNullOrEmpty(x.Type) && !string.IsNullOrEmpty(x.Value))
                                .Select(x => string.Format("{0}: {1}", x.Type, x.Value)));

                        throw new ChannelResponseException(errorMessages);
                    }
                }
            }

            return retrievalResponse;
        }

        /// <summary>
        /// Serialize the request object obj returns the xml string (send by channel)
        /// </summary>
        /// <param name="requestObj">The request obj.</param>
        /// <param name="postType"> </param>
        /// <returns>
        /// The serialized xml string
        /// </returns>
        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            // The result stays an empty string when the post type matches neither branch.
            string retorno = string.Empty;
            XmlSerializer sl = null;
            XmlDocument doccResposta = new XmlDocument();
            XmlNode fullXmlBody = null;
            

            if (postType == EPostType.BookingRetrievalRQ)
            {
                sl = new XmlSerializer(typeof(OTA_ReadRQ));
            }
            else if (postType == EPostType.NewBookingRQ)
                sl = new XmlSerializer(typeof(OTA_NotifReportRQ));
            

            if (sl != null)
            {                
                MemoryStream sw = new MemoryStream();
                sl.Serialize(sw, requestObj);
                // The stream is rewound so ReadToEnd returns the serialized XML.
                sw.Position = 0;

                StreamReader sr = new StreamReader(sw);
                var teste = sr.ReadToEnd();

                // The text is reloaded so only the root element's OuterXml goes into the body,
                // without the XML declaration the serializer writes at the top.
                doccResposta.LoadXml(teste);
                if (postType == EPostType.BookingRetrievalRQ)
                    fullXmlBody = doccResposta["OTA_ReadRQ"];
                else if (postType == EPostType.NewBookingRQ)
                    fullXmlBody = doccResposta["OTA_NotifReportRQ"];

                if (fullXmlBody != null)
                {
                    // User name and password are XML-escaped, so markup characters in them
                    // cannot break the envelope. A missing root element yields an empty
                    // string.
                    retorno = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                              "  <soapenv:Header>" +
                              "    <OmnibeesCredentials xmlns=\"http://connectors.omnibees.com/\">" + 
                              "     <UserCode>" + OmnibeesUserCode + "</UserCode>" +
                              "     <UserName>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</UserName>" +
                              "     <UserPassword>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</UserPassword>" +
                              "   </OmnibeesCredentials>" +                              
                              "   </soapenv:Header>" +
                              "  <soapenv:Body> " +
                              fullXmlBody.OuterXml +
                              " </soapenv:Body>" +
                              "  </soapenv:Envelope> ";
                }
            }

            return retorno;
        }
    }
}
