/*
 * Imports hotel reservations from an external channel that uses OTA-style messages inside SOAP
 * envelopes, and sends a confirmation back for each one. BookingRetrieveCommunication posts an
 * OTA_ReadRQ for the hotel. SerializeObject and DeserializeObject wrap requests in a SOAP envelope
 * with an HTNG header and pull the typed response out of the reply body. CreateReservationList
 * turns each reserved, modified or cancelled booking into rows of ChannelReservationInformation,
 * one per booked room, after checking prices night by night. BuildBookingConfirmationObject and
 * SendBookingConfirmation then report each booking's outcome, using the echo token saved by the
 * retrieval and the row ranges in ListReseIndex.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Text;
using System.Xml.Serialization;
using ExternalChannel.Data;
using System.Collections.Generic;
using CommonTraceLog;
using PegasusMessages;
using ExternalChannelsCommon;
using PMSRatePlans = ExternalChannel.Data.PMSRatePlans;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel import for one hotel. Each instance holds the hotel's two endpoints and the echo
    /// token of its last retrieval. It also fills ListRese and ListReseIndex, so a retrieval and
    /// the confirmations built from it belong to the same instance.
    /// </summary>
    public class CHN_PegasusImport : ChannelImportBase
    {
        //Constants
        protected const string CrsConfirmNumber = "CrsConfirmNumber";
        /// <summary>
        /// Written as ResID_SourceContext on every PMS reservation id sent back in a confirmation.
        /// </summary>
        protected const string PmsConfirmNumber = "PmsConfirmNumber";
        protected const string SYSTEMID = "ALMEVO";
        private const string COMPANY = "4";
        private const string TRAVELAGENCY = "5";
        private const string COMPANYPROFILETYPE = "3";
        private const string TRAVELAGENCYPROFILETYPE = "4";

        /// <summary>
        /// A protected field rather than a constant, so a subclass can change it. It selects which
        /// UniqueID supplies the channel reservation code and is echoed as the UniqueID Type in
        /// confirmations.
        /// </summary>
        protected string UNIQUEIDTYPE = "14";

        #region COMUNICATION ATTRIBUTES

        /// <summary>
        /// The defaults are static and shared by every instance in the process. The constructor
        /// copies them into the readonly per-instance fields below, so changing them later only
        /// affects instances created afterwards.
        /// </summary>
        private static string _urlPegasusGetReservations = "https://rvngpms.pegs.com/rvcWeb/almevopms/HTNGV1SOAPV1SyncProcessorServlet";
        private static string _urlPegasusReservationResponse = "https://rvngpms.pegs.com/rvcWeb/almevopms/HTNGV1SOAPV1SyncProcessorServlet";
        /// <summary>
        /// The user and password are read through GetComunicationUser and GetComunicationPassword
        /// each time an envelope is built. A change to these static values therefore reaches every
        /// existing instance at its next request.
        /// </summary>
        private static string _fixUserComunication = "YOUR_USER_NAME";
        private static string _fixPasswordComunication = "YOUR_PASSWORD";
        /// <summary>
        /// Written as the systemId of the From part of the HTNG header. It is read when each
        /// envelope is built, not copied at construction.
        /// </summary>
        private static string _systemIDComunication = "ALMEVO";
        /// <summary>
        /// Per-instance endpoints, fixed once in the constructor from either the hotel's own end
        /// point or the static defaults.
        /// </summary>
        private readonly string _urlGetReservations;
        private readonly string _urlReservationResponse;

        #endregion

        /// <summary>
        /// Setting this changes the default only for instances constructed afterwards, because the
        /// constructor reads it once.
        /// </summary>
        public static string UrlPegasusGetReservations
        {
            get { return _urlPegasusGetReservations; }
            set { _urlPegasusGetReservations = value; }
        }

        public static string UrlPegasusReservationResponse
        {
            get { return _urlPegasusReservationResponse; }
            set { _urlPegasusReservationResponse = value; }
        }

        /// <summary>
        /// One user for all hotels handled in the process. It reaches the SOAP header through
        /// GetComunicationUser and is escaped there with SecurityElement.Escape.
        /// </summary>
        public static string FixUserComunication
        {
            get { return _fixUserComunication; }
            set { _fixUserComunication = value; }
        }

        public static string FixPasswordComunication
        {
            get { return _fixPasswordComunication; }
            set { _fixPasswordComunication = value; }
        }

        /// <summary>
        /// Unlike the URLs, this value is read at serialization time, so a change applies to all
        /// instances at once.
        /// </summary>
        public static string SystemIDComunication
        {
            get { return _systemIDComunication; }
            set { _systemIDComunication = value; }
        }

        /// <summary>
        /// The base lookup is answered with the static user, so every hotel in the process shares
        /// one set of credentials.
        /// </summary>
        protected override string GetComunicationUser()
        {
            return FixUserComunication;
        }

        protected override string GetComunicationPassword()
        {
            return FixPasswordComunication;
        }

        /// <summary>
        /// The base constructor runs first and keeps the hotel that the rest of the class reads
        /// through _hotel. Only the two endpoints are decided here.
        /// </summary>
        public CHN_PegasusImport(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version)
        {
            // A hotel end point, when set, overrides both URLs for this hotel only.
            _urlGetReservations = !string.IsNullOrEmpty(hotel.ExternalEndPoint) ? hotel.ExternalEndPoint : UrlPegasusGetReservations;
            _urlReservationResponse = !string.IsNullOrEmpty(hotel.ExternalEndPoint) ? hotel.ExternalEndPoint : UrlPegasusReservationResponse;
        }

        /// <summary>
        /// A fixed creator id string, the same for every hotel.
        /// </summary>
        protected override string GetCrsCreatorId()
        {
            return "Pegasus";
        }

        /// <summary>
        /// Set by BookingRetrieveCommunication and read back by BuildBookingConfirmationObject, so
        /// confirmations carry the echo token of this instance's last retrieval. Before any
        /// retrieval it is null.
        /// </summary>
        protected string BookingRetrieveEchoToken
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a read request for this hotel's reservations, posts it to the retrieval URL and
        /// returns the deserialized reply through retrievalResponse. Success is judged only by
        /// whether a response object came back, not by HTTPPost's own boolean. The error text and
        /// code are passed on from HTTPPost unchanged.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            // The hex form of a new GUID is cut into four 8-character groups joined by dashes.
            // Substring needs at least 32 characters here or it throws
            // ArgumentOutOfRangeException. The result is kept as the echo token for the later
            // confirmation.
            string guidString = GalreNex.GuidExt.ToHex(Guid.NewGuid());

            BookingRetrieveEchoToken = guidString.Substring(0, 8) + "-" + guidString.Substring(8, 8) + "-" + guidString.Substring(16, 8) + "-" + guidString.Substring(24, 8);
            errorCode = ECode.None;
            retrievalResponse = null;
            PegasusMessages.OTA_ReadRQ request = new PegasusMessages.OTA_ReadRQ();
            // XmlSerializer writes an optional value only when its matching ...Specified flag is
            // true. TimeStamp would be left out without this line, and the same rule applies to
            // every Specified flag set in this class.
            request.TimeStampSpecified = true;
            request.TimeStamp = DateTime.Now;
            request.Version = 1.3m;
            request.EchoToken = BookingRetrieveEchoToken;
            request.ReadRequests = new OTA_ReadRQReadRequests();
            OTA_ReadRQReadRequestsHotelReadRequest hotelRead = new OTA_ReadRQReadRequestsHotelReadRequest();
            // The hotel and chain identity sent to the channel come from this hotel's channel
            // configuration.
            hotelRead.HotelCode = _hotel.ChannelHotelCode;
            hotelRead.HotelName = _hotel.ChannelHotelName;
            hotelRead.ChainCode = _hotel.ChannelHotelChainCode;
            hotelRead.ChainName = _hotel.ChannelHotelChainName;
            hotelRead.SelectionCriteria = new OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteria();
            // Without SelectionTypeSpecified the Reservation selection would not be written, for
            // the same serializer reason as TimeStampSpecified.
            hotelRead.SelectionCriteria.SelectionTypeSpecified = true;
            hotelRead.SelectionCriteria.SelectionType = OTA_ReadRQReadRequestsHotelReadRequestSelectionCriteriaSelectionType.Reservation;
            request.ReadRequests.Items = new object[] { hotelRead };
            // HTTPPost fills error and errorCode. Its boolean result is kept in sendResult, but
            // the return value below depends only on retrievalResponse.
            bool sendResult = HTTPPost(_urlGetReservations, request, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            return retrievalResponse != null;
        }

        /// <summary>
        /// Replays a stored file through the base class's HttpPostFromFile as a retrieval post to
        /// the retrieval URL. The response object is discarded here.
        /// </summary>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object retrievalResponse = null;
            string error;
            return HttpPostFromFile(exportFile, _urlGetReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error);
        }

        /// <summary>
        /// Finds the first SOAP-ENV:Body of a reply and returns its first direct child named
        /// elementName. Names are compared with their prefix as literal text, so an envelope that
        /// uses another prefix for the SOAP namespace is not matched. A missing envelope, body or
        /// element gives null.
        /// </summary>
        protected override XmlNode GetBodyElement(string elementName, XmlDocument doc)
        {
            XmlNode nodeResp = null;
            XmlNode bodyContainer = doc["SOAP-ENV:Envelope"];
            if (bodyContainer != null)
            {
                foreach (XmlNode elem in bodyContainer.ChildNodes)
                {
                    if (elem.Name == "SOAP-ENV:Body")
                    {
                        foreach (XmlNode elem2 in elem.ChildNodes)
                        {
                            if (elem2.Name == elementName)
                            {
                                nodeResp = elem2;
                                break;
                            }
                        }
                        // The search stops after the first body, whether or not a matching child
                        // was found in it.
                        break;
                    }
                }
            }
            return nodeResp;
        }

        /// <summary>
        /// Retrieval responses (OTA_ResRetrieveRS) and confirmation responses (OTA_NotifReportRS)
        /// are deserialized. Any other post type, or a body without the expected element, gives
        /// null.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            // LoadXml throws XmlException on a malformed reply. Nothing here catches it, so it
            // reaches the caller.
            XmlDocument docResponse = new XmlDocument();
            docResponse.LoadXml(responseObj);

            XmlNode respNode = null;
            object resp = null;
            XmlSerializer resSerializer = null;
            // The post type decides both the target type and the body element looked for. A
            // confirmation post (NewBookingRQ) expects OTA_NotifReportRS back.
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                resSerializer = new XmlSerializer(typeof(OTA_ResRetrieveRS));
                // When the body has no such element, respNode stays null and the method returns
                // null without deserializing.
                respNode = GetBodyElement("OTA_ResRetrieveRS", docResponse);
            }
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
            {
                resSerializer = new XmlSerializer(typeof(OTA_NotifReportRS));
                respNode = GetBodyElement("OTA_NotifReportRS", docResponse);
            }

            UTF8Encoding encoding = new UTF8Encoding();

            if (resSerializer != null && respNode != null)
            {
                // The matched element's outer XML is re-encoded as UTF-8 bytes and deserialized on
                // its own. The SOAP wrapper therefore never reaches the serializer, which only
                // accepts the bare response root.
                MemoryStream ms = new MemoryStream(encoding.GetBytes(respNode.OuterXml));
                XmlTextWriter xw = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
                resp = resSerializer.Deserialize(ms);
            }
            return resp;
        }

        /// <summary>
        /// Serializes the request and pastes its root element into a hand-built SOAP envelope
        /// string whose HTNG header carries system id, credentials, echo token and action.
        /// requestObj must match postType: OTA_ReadRQ for retrieval and OTA_NotifReportRQ for
        /// confirmation, or the casts throw InvalidCastException. Any other post type, or a root
        /// element that cannot be found, returns an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            #region PREPARE SOAP Envelope

            string tipoSolicitud = string.Empty;
            string echoToken = string.Empty;
            string transactionId = string.Empty;
            string soapEnvelope = string.Empty;

            XmlSerializer rqSerializer = null;
            XmlDocument docRequest = new XmlDocument();
            XmlNode requestNode = null;

            // tipoSolicitud becomes the header's action name. The echo token is copied from the
            // request so that header and body carry the same token.
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                rqSerializer = new XmlSerializer(typeof(OTA_ReadRQ));
                tipoSolicitud = "OTA_ReadRQ";
                echoToken = ((OTA_ReadRQ)requestObj).EchoToken;
                transactionId = ((OTA_ReadRQ)requestObj).TransactionIdentifier;
            }
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
            {
                rqSerializer = new XmlSerializer(typeof(OTA_NotifReportRQ));
                tipoSolicitud = "OTA_NotifReportRQ";
                echoToken = ((OTA_NotifReportRQ)requestObj).EchoToken;
                transactionId = ((OTA_NotifReportRQ)requestObj).TransactionIdentifier;
            }

            if (rqSerializer != null)
            {
                MemoryStream memStm = new MemoryStream();
                // The request is serialized to memory and reloaded as an XmlDocument. Only the
                // root element's outer XML is taken, so the XML declaration never ends up inside
                // the SOAP body.
                rqSerializer.Serialize(memStm, requestObj);
                memStm.Position = 0;
                StreamReader strmReader = new StreamReader(memStm);
                string metaConstruct = strmReader.ReadToEnd();
                docRequest.LoadXml(metaConstruct);



                // The root is looked up by element name. If it is not found, requestNode stays
                // null and the envelope stays empty.
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    requestNode = docRequest["OTA_ReadRQ"];
                else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    requestNode = docRequest["OTA_NotifReportRQ"];

                // User and password go through SecurityElement.Escape, so characters such as < or
                // & cannot break the header XML. The other values are inserted as they are. The To
                // address is the retrieval URL for both post types, the timestamp is local time
                // without an offset, and the header's transactionId is a fresh GUID on every call.
                if (requestNode != null)
                    soapEnvelope = "<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:wsa='http://schemas.xmlsoap.org/ws/2004/08/addressing'  xmlns:wsse='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd'>" +
                                              "  <soap:Header>" +
                                              "  <HTNGHeader xmlns='http://htng.org/1.1/Header/' soap:mustUnderstand=\"1\">" +
                                              "  <From>" +
                                              "  <systemId>" + SystemIDComunication + "</systemId> <Credential><userName>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</userName><password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</password></Credential></From>" +
                                              "<To><systemId>Pegasus</systemId><address>" + _urlGetReservations + "</address></To>" +
                                              "<timeStamp>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "</timeStamp>" +
                                              "<echoToken>" + echoToken + "</echoToken>" +
                                              "<transactionId>" + Guid.NewGuid().ToString() + "</transactionId>" +
                                              "<action>" + tipoSolicitud + "</action>" +
                                              "</HTNGHeader>" +
                                              "</soap:Header>" +
                                              "<soap:Body>" + requestNode.OuterXml + "</soap:Body>" +
                                              "</soap:Envelope>";
            }

            #endregion

            return soapEnvelope;
        }

        /// <summary>
        /// Returns a serializer for the internal ChannelReservationInformation type, not for any
        /// channel message type.
        /// </summary>
        public override XmlSerializer CreateSerializer()
        {
            XmlSerializer serializerResponse = new XmlSerializer(typeof(ChannelReservationInformation));
            return serializerResponse;
        }

        /// <summary>
        /// Turns a retrieval response back into XML text. The serializer is fixed to
        /// OTA_ResRetrieveRS, so passing any other type makes Serialize throw
        /// InvalidOperationException.
        /// </summary>
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer resSerializer = null;
            resSerializer = new XmlSerializer(typeof(OTA_ResRetrieveRS));
            MemoryStream memStm = new MemoryStream();
            resSerializer.Serialize(memStm, responseObj);
            // The stream must be rewound after serializing. Without this, ReadToEnd would start at
            // the end and return an empty string.
            memStm.Position = 0;
            StreamReader strmReader = new StreamReader(memStm);
            string metaConstruct = strmReader.ReadToEnd();
            return metaConstruct;
        }

        /// <summary>
        /// Runs the conversion checks in a fixed order, each only while ErrorCode is still None.
        /// The first check that records an error therefore skips all later ones. Services and
        /// general services both go through CheckServicesConversion, each with its own list.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            #region CHECK GUEST INFORMATION CONVERSIONS
            base.CheckReservationConversions(reseObj);
            #endregion

            #region CHECK GUESTTYPE CONVERSION
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckGuestTypeConversion(reseObj);
            #endregion

            #region CHECK NHMARKETSEGMENT CONVERSION
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSegmentConversion(reseObj);
            #endregion

            #region CHECK NHMARKETSOURCE CONVERSION
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckMarketSourceConversion(reseObj);
            #endregion

            #region CHECK CREDITCARD CONVERSIONS
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckCreditCardConversion(reseObj);
            #endregion

            #region CHECK SERVICE CONVERSIONS
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.Services);
            #endregion

            #region CHECK GENERAL SERVICES CONVERSIONS
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                CheckServicesConversion(reseObj, reseObj.GeneralServices);
            #endregion
        }

        /// <summary>
        /// Joins the program and the membership. ProgramID "GOLD" with MembershipID "123" gives
        /// "GOLD =&gt; 123". A missing program gives just "123", and both missing give an empty
        /// string.
        /// </summary>
        private string GetLoyaltyInfo(CustomerTypeCustLoyalty loyalty)
        {
            string loyaltyInfo = string.Empty;
            if (!string.IsNullOrEmpty(loyalty.ProgramID) || !string.IsNullOrEmpty(loyalty.MembershipID))
            {
                loyaltyInfo = (!string.IsNullOrEmpty(loyalty.ProgramID) ? loyalty.ProgramID + " => " : string.Empty) + loyalty.MembershipID;
            }
            return loyaltyInfo;
        }

        /// <summary>
        /// Formats one transport leg, but only when it has an ID and a set time. For example, type
        /// " Arrival transport:" with Type "Flight" and ID "AB12" gives " Arrival transport: Flight
        /// AB12 " followed by the short date and short time run together with no space, both in the
        /// current culture's format.
        /// </summary>
        private string GetTransportInfo(string type, TransportInfoTypeTransportInfo transportInfo)
        {
            string loyaltyInfo = string.Empty;
            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
            {
                loyaltyInfo = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();
            }
            return loyaltyInfo;
        }

        /// <summary>
        /// Copies one channel service into a ServiceInformation. Any exception inside, such as a
        /// non-numeric DecimalPlaces, is swallowed: error is set to
        /// ChannelReservationInvalidServiceInformation and null is returned, and the caller turns
        /// that into a reservation error.
        /// </summary>
        private ServiceInformation BuildService(ServiceType channelService, out ChannelReservationInformation.EError error)
        {
            ServiceInformation auxService = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            try
            {
                #region BUIL SERVICE

                // A missing RPH becomes an empty string, and the caller then keys the service by
                // its running counter instead.
                auxService.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;

                auxService.ChannelServiceCode = channelService.ServiceInventoryCode;

                // Inclusive only counts when its Specified flag is also set.
                auxService.IncludedOnRate = channelService.InclusiveSpecified && channelService.Inclusive;

                // Only the first Price entry is read, and its Total is used without a null check,
                // so a null Total throws and ends in the catch. A service with no price at all
                // gets an after-tax price of 0. That gives PriceAfterTax a value, so the caller's
                // check for an informed price passes.
                if (channelService.Price != null && channelService.Price.Any())
                {
                    if (channelService.Price[0].Total.AmountBeforeTaxSpecified)
                        auxService.PriceBeforeTax = channelService.Price[0].Total.AmountBeforeTax;

                    if (channelService.Price[0].Total.AmountAfterTaxSpecified)
                        auxService.PriceAfterTax = channelService.Price[0].Total.AmountAfterTax;

                    // DecimalPlaces defaults to 2. It is used later when this service's before-tax
                    // price is scaled to an after-tax price.
                    auxService.DecimalPlaces = !string.IsNullOrEmpty(channelService.Price[0].Total.DecimalPlaces) ? Int32.Parse(channelService.Price[0].Total.DecimalPlaces) : 2;

                }
                else
                    auxService.PriceAfterTax = 0;

                // TryParse writes 0 into quantity when the text is not a number. The initial 1
                // only matters for an empty Quantity, which is replaced by "1" before parsing.
                int quantity = 1;
                Int32.TryParse(!string.IsNullOrEmpty(channelService.Quantity) ? channelService.Quantity : "1", out quantity);
                auxService.Quantity = quantity;

                //Comentario para saber si la informacion es por el viaje completo o por cada noche.
                auxService.Comments = channelService.ServicePricingTypeSpecified ? channelService.ServicePricingType.ToString() : string.Empty;

                // aux collects a guest-count summary such as "(2Adults 1Childs )". Each count is
                // followed directly by its label and a space. Codes other than AdultCode and
                // ChildCode add the number with no label.
                string aux = string.Empty;
                if (channelService.ServiceDetails != null)
                {
                    auxService.Date = channelService.ServiceDetails.TimeSpan.Start;
                    // DaysCount counts calendar days between start and end and ignores the times.
                    // An end two days after the start gives 2; the same day gives 0.
                    auxService.DaysCount = (channelService.ServiceDetails.TimeSpan.End.Date - channelService.ServiceDetails.TimeSpan.Start.Date).Days;
                    if (channelService.ServiceDetails.GuestCounts != null && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Length != 0)
                    {
                        aux = "(";
                        foreach (var gCount in channelService.ServiceDetails.GuestCounts.GuestCount)
                        {
                            aux += gCount.Count;
                            if (gCount.AgeQualifyingCode == AdultCode)
                                aux += "Adults ";
                            else if (gCount.AgeQualifyingCode == ChildCode)
                                aux += "Childs ";
                        }
                        aux += ")";
                    }
                    auxService.Comments += aux;

                    // Only comments named Description, Title or Category are added. Each is
                    // formatted by GetServiceComment and appended after a space.
                    if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length != 0)
                    {
                        string serviceComment = string.Empty;
                        foreach (var comment in channelService.ServiceDetails.Comments.Where(x => x.Name == "Description" || x.Name == "Title" || x.Name == "Category"))
                        {
                            serviceComment = GetServiceComment(comment);
                            if (!string.IsNullOrEmpty(serviceComment))
                                auxService.Comments += !string.IsNullOrEmpty(serviceComment) ? " " + serviceComment : string.Empty;
                        }
                    }
                }

                #endregion
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                auxService = null;
            }
            return auxService;
        }

        /// <summary>
        /// Joins every formatted-text item of one comment under the comment's name. Name "Title"
        /// with texts "Spa" and "Pass" gives "Title: Spa Pass". Items that are not
        /// FormattedTextTextType, or have empty values, are skipped. If none remain, the result is
        /// an empty string rather than a bare name.
        /// </summary>
        private string GetServiceComment(CommentTypeComment comment)
        {
            string auxComment = string.Empty;
            foreach (var text in comment.Items.Where(x => x is FormattedTextTextType).Cast<FormattedTextTextType>())
                auxComment += !string.IsNullOrEmpty(text.Value) ? " " + text.Value : string.Empty;

            auxComment = !string.IsNullOrEmpty(auxComment) ? comment.Name + ":" + auxComment : string.Empty;

            return auxComment;
        }

        /// <summary>
        /// Builds one CustomerInformation from a reservation guest. Each personal profile with a
        /// customer record starts a new guest object, so when there are several such profiles the
        /// last one wins. A guest that ends with no first or last name is rejected: guestError is
        /// set and null is returned. Transport and loyalty texts are packed into the guest's
        /// Comments.
        /// </summary>
        protected CustomerInformation BuildGuestInformation(ResGuestType resGuest, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation guest = null;
            guestError = ChannelReservationInformation.EError.None;


            string arrivalComment = string.Empty;
            string departuretComment = string.Empty;
            string loyaltyComment = string.Empty;
            string guestComment = string.Empty;

            #region BUILD TRANSPORT COMMENTS

            // Both transport texts are collected in arrivalComment, with the departure text
            // appended after the arrival text.
            if (resGuest.ArrivalTransport != null)
            {
                arrivalComment = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
            }

            if (resGuest.DepartureTransport != null)
            {
                arrivalComment += GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
            }

            #endregion

            #region BUILD GUEST INFO

            if (resGuest.Profiles != null)
            {
                foreach (var guestInfo in resGuest.Profiles)
                {
                    if (guestInfo.Profile != null)
                    {
                        // ProfileType1 is a string. Its first character is compared with the
                        // character code held by the enum value, so an empty or null ProfileType1
                        // throws here.
                        if (guestInfo.Profile.Customer != null && guestInfo.Profile.ProfileType1[0] == (char) EProfileType.Personal)
                        {
                            guest = new CustomerInformation();
                            guest.GuestRPH = resGuest.ResGuestRPH;

                            if (guestInfo.Profile.Customer.PersonName != null && guestInfo.Profile.Customer.PersonName[0] != null)
                            {
                                // Only the first person name of the customer is used.
                                ParagraphTypePersonName personName = guestInfo.Profile.Customer.PersonName[0];

                                if (personName.GivenName != null)
                                {
                                    // Each given name is followed by a space, so "A" and "B" give
                                    // "A B ", and the trailing space is kept.
                                    foreach (string n in personName.GivenName)
                                        guest.GuestName += n + " ";
                                }
                                // Without a surname the given names also serve as the last name.
                                // Without given names the surname also serves as the first name.
                                // Either part alone is therefore enough to pass the name check
                                // below.
                                guest.GuestLastName = !string.IsNullOrEmpty(personName.Surname) ? personName.Surname : guest.GuestName;

                                if (string.IsNullOrEmpty(guest.GuestName))
                                    guest.GuestName = guest.GuestLastName;

                                guest.ChannelNamePrefix = personName.NamePrefix != null && personName.NamePrefix.Length != 0
                                                            ? personName.NamePrefix[0] : string.Empty;
                            }

                            // An unknown or unspecified gender leaves Gender at its default. The
                            // mixed "and children" values map to the adult's gender.
                            if (guestInfo.Profile.Customer.GenderSpecified && guestInfo.Profile.Customer.Gender != DocumentTypeGender.Unknown)
                            {
                                switch (guestInfo.Profile.Customer.Gender)
                                    {
                                        case DocumentTypeGender.Female:
                                        case DocumentTypeGender.FemaleAndChildren:
                                            guest.Gender = eGender.Female;
                                            break;
                                        case DocumentTypeGender.Male:
                                        case DocumentTypeGender.MaleAndChildren:
                                            guest.Gender = eGender.Male;
                                            break;
                                    }
                            }

                            if (guestInfo.Profile.Customer.Telephone != null)
                            {
                                foreach (CustomerTypeTelephone telephone in guestInfo.Profile.Customer.Telephone)
                                {
                                    // Phones are sorted by the first character of PhoneTechType. A
                                    // later number of the same kind overwrites an earlier one, and
                                    // kinds other than mobile, voice and fax are dropped.
                                    if (telephone.PhoneTechType != null && telephone.PhoneTechType[0] == (char)EPhoneTechType.Mobile)
                                    {
                                        guest.CellPhone = telephone.PhoneNumber;
                                    }
                                    else if (telephone.PhoneTechType != null && telephone.PhoneTechType[0] == (char) EPhoneTechType.Voice)
                                    {
                                        guest.Telephone = telephone.PhoneNumber;
                                    }
                                    else if (telephone.PhoneTechType != null && telephone.PhoneTechType[0] == (char)EPhoneTechType.Fax)
                                    {
                                        guest.Fax = telephone.PhoneNumber;
                                    }
                                }
                            }
                            if (guestInfo.Profile.Customer.Email != null)
                            {
                                foreach (CustomerTypeEmail email in guestInfo.Profile.Customer.Email)
                                {
                                    // Every e-mail address is kept, each followed by a space.
                                    guest.Email += email.Value + " ";
                                }
                            }

                            if (guestInfo.Profile.Customer.Address != null)
                            {
                                // Address lines from every address accumulate. Company, city,
                                // postal code, state and country are overwritten by each later
                                // address that has them.
                                foreach (CustomerTypeAddress address in guestInfo.Profile.Customer.Address)
                                {
                                    if (address.CompanyName != null)
                                        guest.Company = address.CompanyName.Value;

                                    if (address.AddressLine != null)
                                    {
                                        foreach (string aLine in address.AddressLine)
                                            guest.Address += aLine + " ";
                                    }
                                    if (!string.IsNullOrEmpty(address.CityName))
                                        guest.Location = address.CityName;
                                    if (!string.IsNullOrEmpty(address.PostalCode))
                                        guest.PostalCode = address.PostalCode;
                                    // State is stored as code and name separated by a space, and
                                    // only when a state code is present.
                                    if (address.StateProv != null && !string.IsNullOrEmpty(address.StateProv.StateCode))
                                        guest.State = address.StateProv.StateCode + " " + address.StateProv.Value;
                                    if (address.CountryName != null)
                                    {
                                        // The channel country field gets the country's text value,
                                        // while the PMS country field gets its code.
                                        guest.ChannelCountryCode = address.CountryName.Value;
                                        guest.NhCountryCode = address.CountryName.Code;
                                    }
                                }
                            }

                            if (guestInfo.Profile.Customer.CustLoyalty != null)
                            {
                                // Each loyalty entry adds a leading space, so two entries give "
                                // P1 => 1 P2 => 2".
                                foreach (CustomerTypeCustLoyalty loyalty in guestInfo.Profile.Customer.CustLoyalty)
                                    loyaltyComment = loyaltyComment + " " + GetLoyaltyInfo(loyalty);
                            }

                            // PrimaryIndicator is copied only when the channel sent it. Otherwise
                            // the guest keeps the default, which the caller reads as not primary.
                            if (resGuest.PrimaryIndicatorSpecified)
                            guest.PrimaryIndicator = resGuest.PrimaryIndicator;


                            // Once set, this error is not cleared, even if a later profile of the
                            // same guest builds a guest with a valid name.
                            if (string.IsNullOrEmpty(guest.GuestName) || string.IsNullOrEmpty(guest.GuestLastName))
                            {
                                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                                guest = null;
                            }
                        }
                    }
                }
            }

            if (guest != null)
            {
                // Only non-empty parts are added, inside parentheses after the guest's name, for
                // example "(First Last  Arrival transport: ...; ) ". Comments is appended to, not
                // replaced.
                if (!string.IsNullOrEmpty(arrivalComment) || !string.IsNullOrEmpty(loyaltyComment) || !string.IsNullOrEmpty(guestComment) || !string.IsNullOrEmpty(departuretComment))
                {
                    guest.Comments += "(" + guest.GuestName + " " + guest.GuestLastName + " " +
                                      (!string.IsNullOrEmpty(arrivalComment) ? arrivalComment + "; " : string.Empty) +
                                      (!string.IsNullOrEmpty(loyaltyComment) ? " Loyalty information: " + loyaltyComment + "; " : string.Empty) +
                                      (!string.IsNullOrEmpty(guestComment) ? guestComment + "; " : string.Empty) +
                                      (!string.IsNullOrEmpty(departuretComment) ? departuretComment + "; " : string.Empty) + ") ";
                }
            }
            #endregion
            return guest;
        }

        /// <summary>
        /// Copies a guarantee's code and first description text into rese. When the hotel
        /// integrates credit cards, it also copies the first payment card. A card with no number,
        /// or a bad expiry, records ChannelReservationInvalidCreditCardInformation and the
        /// exception message on rese, then rethrows, which stops the reservation build.
        /// </summary>
        protected void GetGuaranteeInformation(GuaranteeType channelGuarantee, ChannelReservationInformation rese)
        {
            if (!string.IsNullOrEmpty(channelGuarantee.GuaranteeCode))
                rese.ChannelGuaranteeCode = channelGuarantee.GuaranteeCode;

            if (channelGuarantee.GuaranteeDescription != null)
            {
                // Only the first non-null paragraph and its first formatted-text item are used for
                // the guarantee name.
                ParagraphType paragraph = channelGuarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                if (paragraph != null)
                {
                    FormattedTextTextType description = (FormattedTextTextType)paragraph.Items.FirstOrDefault(x => x is FormattedTextTextType);
                    if (description != null && !string.IsNullOrEmpty(description.Value))
                        rese.ChannelGuaranteeName = description.Value;
                }
            }

            try
            {
                // Card data is read only when the hotel's credit-card integration type is not
                // None. Otherwise the accepted guarantees are ignored.
                if (channelGuarantee.GuaranteesAccepted != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                {
                    PaymentCardType creditCard = null;
                    // The loop stops at the first accepted guarantee whose item is a payment card.
                    // Other kinds of guarantee are skipped.
                    foreach (GuaranteeTypeGuaranteeAccepted guarantee in channelGuarantee.GuaranteesAccepted)
                    {
                        if (guarantee.Item != null)
                        {
                            creditCard = guarantee.Item as PaymentCardType;
                            if (creditCard != null)
                            {
                                rese.CreditCardInformation = new CreditCardInformation();

                                rese.CreditCardInformation.ChannelCreditCardCode = creditCard.CardCode;

                                rese.CreditCardInformation.CreditCardNumber = creditCard.CardNumber;

                                if (string.IsNullOrEmpty(creditCard.CardNumber))
                                    throw new Exception("Invalid credit card information");

                                rese.CreditCardInformation.CreditCardName = creditCard.CardHolderName;

                                rese.CreditCardInformation.CreditCardCvc = creditCard.SeriesCode;

                                //Expiration date Format MMYY
                                int expMonth = Int32.Parse(creditCard.ExpireDate.Substring(0, 2));
                                // Two-digit years are placed in the 2000s, so YY "27" becomes
                                // 2027. A non-numeric or too-short ExpireDate throws and ends in
                                // the catch.
                                int expYear = 2000 + Int32.Parse(creditCard.ExpireDate.Substring(2, 2));
                                DateTime date = new DateTime(expYear, expMonth, 1);
                                // The expiry becomes the last day of the card's month: the first
                                // of the month, plus one month, minus one day. Month 02 of a
                                // non-leap year therefore gives the 28th. A month outside 1–12
                                // makes the DateTime constructor throw.
                                date = date.AddMonths(1);
                                date = date.AddDays(-1);
                                rese.CreditCardInformation.CreditCardExpirationDate = date.Date;

                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error is recorded on the object passed in and the exception is rethrown, so
                // the caller's own catch also sees it.
                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                rese.ErrorMsg = e.Message;
                throw e;
            }
        }

        /// <summary>
        /// Checks that all prices of a reservation use one tax basis, and returns that basis. Room
        /// stays, their rates and their services are each classed AfterTax when an after-tax amount
        /// is present, and BeforeTax when only a before-tax amount is. The first classified stay
        /// sets GeneralPriceType, and any mismatch is an error. Errors are not thrown to the
        /// caller: they come back through error and errorDescription, and GeneralPriceType is still
        /// returned.
        /// </summary>
        private EPriceType CheckInformedPrices(HotelReservationType hotelReservation, out ChannelReservationInformation.EError error, out string errorDescription)
        {
            error = ChannelReservationInformation.EError.None;
            errorDescription = string.Empty;
            bool isGenericPriceInformed = false;
            // GeneralPriceType is shared member state and is reset to Both on each call.
            // GetRateAfterTax and the service price conversion in
            // CreateChannelReservationInformation read it after this method has run.
            GeneralPriceType = EPriceType.Both;
            EPriceType roomStayPriceInfo;
            EPriceType ratePriceInfo;
            EPriceType servicePriceInfo;
            try
            {
                roomStayPriceInfo = EPriceType.Both;
                ratePriceInfo = EPriceType.Both;

                if (hotelReservation.RoomStays != null)
                {
                    // Only room stays with room rates are checked. Stays without them do not
                    // affect the price type.
                    foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays.Where(x => x.RoomRates != null && x.RoomRates.RoomRate != null))
                    {
                        if (roomStay.Total != null)
                        {


                            // A stay total that has neither amount is an error.
                            if (!roomStay.Total.AmountAfterTaxSpecified && !roomStay.Total.AmountBeforeTaxSpecified)
                            {
                                error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("RoomStay price not informed");
                            }

                            roomStayPriceInfo = EPriceType.Both;

                            // Both the "after only" case and the "both present" case give
                            // AfterTax, whether or not the two amounts are equal. BeforeTax
                            // therefore comes only from a total with just a before-tax amount. For
                            // example, after 110 with before 100 gives AfterTax, and before 100
                            // alone gives BeforeTax.
                            if ((roomStay.Total.AmountAfterTaxSpecified && !roomStay.Total.AmountBeforeTaxSpecified) || (roomStay.Total.AmountAfterTaxSpecified && roomStay.Total.AmountBeforeTaxSpecified && roomStay.Total.AmountAfterTax == roomStay.Total.AmountBeforeTax))
                                roomStayPriceInfo = EPriceType.AfterTax;
                            else if (roomStay.Total.AmountAfterTaxSpecified && roomStay.Total.AmountBeforeTaxSpecified && roomStay.Total.AmountAfterTax != roomStay.Total.AmountBeforeTax)
                                roomStayPriceInfo = EPriceType.AfterTax;
                            else if (!roomStay.Total.AmountAfterTaxSpecified && roomStay.Total.AmountBeforeTaxSpecified)
                                roomStayPriceInfo = EPriceType.BeforeTax;


                            // The first classified stay fixes the general type, and every later
                            // classified stay must match it.
                            if (roomStayPriceInfo != EPriceType.Both)
                            {
                                if (!isGenericPriceInformed)
                                {
                                    GeneralPriceType = roomStayPriceInfo;
                                    isGenericPriceInformed = true;
                                }

                                if (GeneralPriceType != EPriceType.Both && roomStayPriceInfo != GeneralPriceType)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    throw new Exception("General price not math with RoomStay price");
                                }
                            }

                            foreach (var rateInfo in roomStay.RoomRates.RoomRate.Where(x => x.Rates != null))
                            {
                                foreach (RateTypeRate rate in rateInfo.Rates)
                                {
                                    // A rate without a Base is an error. GetRatePriceType throws
                                    // on a Base with no amounts, and the catch below handles that
                                    // exception.
                                    if (rate.Base != null)
                                        ratePriceInfo = GetRatePriceType(rate.Base, out error);
                                    else
                                    {
                                        error = ChannelReservationInformation.EError.ChannelInvalidRatePriceInformation;
                                        throw new Exception("Invalid Rate price information");
                                    }

                                    // A rate whose type differs from its stay's type is rejected,
                                    // for example a before-tax-only rate inside an after-tax stay.
                                    if (ratePriceInfo != EPriceType.Both && roomStayPriceInfo != EPriceType.Both && ratePriceInfo != roomStayPriceInfo)
                                    {
                                        error = ChannelReservationInformation.EError.ChannelInvalidRatePriceInformation;
                                        throw new Exception("Invalid Rate price information");
                                    }
                                }
                            }
                        }
                    }

                    // After the loop, the type of the last stay that had a total becomes the
                    // general type. It equals the first one, because any mismatch has already
                    // thrown.
                    if (roomStayPriceInfo != EPriceType.Both)
                        GeneralPriceType = roomStayPriceInfo;

                    // Services are checked only when a general type was found, and each priced
                    // service must match it exactly.
                    if (GeneralPriceType != EPriceType.Both)
                    {
                        if (hotelReservation.Services != null && hotelReservation.Services.Any())
                        {
                            foreach (ServiceType service in hotelReservation.Services.Where(x => x.Price != null && x.Price.Any() && x.Price[0].Total != null))
                            {
                                if (!service.Price[0].Total.AmountAfterTaxSpecified && !service.Price[0].Total.AmountBeforeTaxSpecified)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    throw new Exception("Service price not informed");
                                }

                                servicePriceInfo = GetRatePriceType(service.Price[0].Total, out error);

                                if (servicePriceInfo != GeneralPriceType)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                    throw new Exception("General price not math with service price");
                                }
                            }
                        }
                    }
                }



            }
            catch (Exception e)
            {
                // A specific error set before the exception is kept. Otherwise the generic
                // check-price error is used.
                if (error == ChannelReservationInformation.EError.None)
                    error = ChannelReservationInformation.EError.ChannelReservationCheckPriceInformation;

                errorDescription = e.Message;
            }
            return GeneralPriceType;
        }

        /// <summary>
        /// Classifies one total by the same rules used for room stays. A total with neither amount
        /// sets error and then throws, so every caller has to be inside a try.
        /// </summary>
        private EPriceType GetRatePriceType(TotalType totalType, out ChannelReservationInformation.EError error)
        {
            error = ChannelReservationInformation.EError.None;
            EPriceType ratePriceType = EPriceType.Both;

            if (!totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                throw new Exception("RoomStay price not informed");
            }

            ratePriceType = EPriceType.Both;

            if ((totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified) || (totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified && totalType.AmountAfterTax == totalType.AmountBeforeTax))
                ratePriceType = EPriceType.AfterTax;
            else if (totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified && totalType.AmountAfterTax != totalType.AmountBeforeTax)
                ratePriceType = EPriceType.AfterTax;
            else if (!totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified)
                ratePriceType = EPriceType.BeforeTax;

            return ratePriceType;
        }

        /// <summary>
        /// Gives the after-tax amount for one rate. A before-tax-only rate is used as it is when
        /// the whole reservation is before tax. An after-tax amount is always used directly.
        /// Otherwise a before-tax amount is scaled by the stay's after/before ratio: stay 220 after
        /// and 200 before with a rate of 100 before gives 110.00 at 2 decimals. When no rule
        /// applies it returns null, which the caller treats as an error.
        /// </summary>
        private Decimal? GetRateAfterTax(TotalType priceInformation, decimal? roomStayAfterTax, decimal? roomStayBeforeTax)
        {
            decimal? rateAfterTax = null;
            // A non-numeric DecimalPlaces makes Int32.Parse throw, and the caller's handlers turn
            // that into a reservation error.
            int decimals = !string.IsNullOrEmpty(priceInformation.DecimalPlaces) ? Int32.Parse(priceInformation.DecimalPlaces) : 2;

            if (!priceInformation.AmountAfterTaxSpecified && priceInformation.AmountBeforeTaxSpecified && GeneralPriceType == EPriceType.BeforeTax)
                    return priceInformation.AmountBeforeTax;
            else if (priceInformation.AmountAfterTaxSpecified)
                return priceInformation.AmountAfterTax;
            else
            {
                if (priceInformation.AmountBeforeTaxSpecified && roomStayAfterTax.HasValue && roomStayBeforeTax.HasValue)
                    rateAfterTax = Decimal.Round((roomStayAfterTax.Value * priceInformation.AmountBeforeTax) / roomStayBeforeTax.Value, decimals);
            }

            return rateAfterTax;
        }

        /// <summary>
        /// Maps the first meal-plan code to a PMS rate plan, but only when the meal-plan indicator
        /// is both specified and true. Codes are compared as strings against fixed lists, one list
        /// per plan. Any other code, no codes, or no indicator gives null, and the rate's informed
        /// plan is then left unset.
        /// </summary>
        private PMSRatePlans? GetRateMealPlanFromPegasusMealPlan(RatePlanTypeMealsIncluded channelMealPlan)
        {
            PMSRatePlans? mealPlanInformed = null;

            if (channelMealPlan != null && channelMealPlan.MealPlanIndicatorSpecified && channelMealPlan.MealPlanIndicator)
            {
                if (channelMealPlan.MealPlanCodes != null && channelMealPlan.MealPlanCodes.Any())
                {
                    if (channelMealPlan.MealPlanCodes[0] == "1")//AI
                        mealPlanInformed = PMSRatePlans.AllInclusive;
                    else if (channelMealPlan.MealPlanCodes[0] == "3" || channelMealPlan.MealPlanCodes[0] == "4" ||
                        channelMealPlan.MealPlanCodes[0] == "5" || channelMealPlan.MealPlanCodes[0] == "6" ||
                        channelMealPlan.MealPlanCodes[0] == "7" || channelMealPlan.MealPlanCodes[0] == "11" ||
                        channelMealPlan.MealPlanCodes[0] == "19")//BB
                        mealPlanInformed = PMSRatePlans.BedBreakfast;
                    else if (channelMealPlan.MealPlanCodes[0] == "14")//EP
                        mealPlanInformed = PMSRatePlans.RoomOnly;
                    else if (channelMealPlan.MealPlanCodes[0] == "12" || channelMealPlan.MealPlanCodes[0] == "17" ||
                        channelMealPlan.MealPlanCodes[0] == "20" || channelMealPlan.MealPlanCodes[0] == "21" ||
                        channelMealPlan.MealPlanCodes[0] == "23")//MAP
                        mealPlanInformed = PMSRatePlans.HalfBoard;
                    else if (channelMealPlan.MealPlanCodes[0] == "2" || channelMealPlan.MealPlanCodes[0] == "8" ||
                        channelMealPlan.MealPlanCodes[0] == "22")
                        mealPlanInformed = PMSRatePlans.FullBoard;
                }
            }
            return mealPlanInformed;
        }

        /// <summary>
        /// Builds agency data from a profile. When some UniqueID of type "5" has a company name,
        /// the first UniqueID of that type supplies code, name and context. Phone, e-mail and
        /// address come from the profile's customer record: the first voice phone, the first
        /// non-empty e-mail and the first address of type "2". Any exception returns null and
        /// leaves guestError at None, so the caller stores null without reporting an error.
        /// </summary>
        protected CompanyInformation BuildTravelAgencyInformation(ProfilesTypeProfileInfo profileInfo, out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation auxCompany = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;
            try
            {
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any(x => x.Type == "5" && x.CompanyName != null))
                {
                    var companyInfo = profileInfo.UniqueID.First(x => x.Type == "5");
                    auxCompany.Code = companyInfo.ID;
                    auxCompany.Name = companyInfo.CompanyName.Value;
                    auxCompany.CodeContext = companyInfo.ID_Context;
                }

                if (profileInfo.Profile.Customer.Telephone != null && profileInfo.Profile.Customer.Telephone.Any(x => x.PhoneTechType != null && x.PhoneTechType[0] == (char)EPhoneTechType.Voice))
                {
                    var phoneInfo = profileInfo.Profile.Customer.Telephone.FirstOrDefault(x => x.PhoneTechType != null && x.PhoneTechType[0] == (char)EPhoneTechType.Voice);
                    auxCompany.Telephone = phoneInfo != null ? phoneInfo.PhoneNumber : null;
                }

                auxCompany.Email = profileInfo.Profile.Customer.Email == null || !profileInfo.Profile.Customer.Email.Any(x => !string.IsNullOrEmpty(x.Value)) ? string.Empty : profileInfo.Profile.Customer.Email.First(x => !string.IsNullOrEmpty(x.Value)).Value;

                if (profileInfo.Profile.Customer.Address != null && profileInfo.Profile.Customer.Address.Any(x => !string.IsNullOrEmpty(x.Type) && x.Type == "2"))
                {
                    var guestComAddInfo = (CustomerTypeAddress)profileInfo.Profile.Customer.Address.FirstOrDefault(x => !string.IsNullOrEmpty(x.Type) && x.Type == "2");
                    if(guestComAddInfo != null)
                    {
                        // Blank lines are dropped, and the rest are trimmed and joined with single
                        // spaces. A matching address whose line array is null throws inside the
                        // try, so the result becomes null.
                        var addressLines = new List<string>(guestComAddInfo.AddressLine);
                        auxCompany.Address = string.Join(" ", addressLines.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        auxCompany.City = !string.IsNullOrEmpty(guestComAddInfo.CityName) ? guestComAddInfo.CityName.Trim() : null;
                        auxCompany.PostalCode = !string.IsNullOrEmpty(guestComAddInfo.PostalCode) ? guestComAddInfo.PostalCode.Trim() : null;
                        if (guestComAddInfo.StateProv != null)
                            auxCompany.State = !string.IsNullOrEmpty(guestComAddInfo.StateProv.StateCode) ? guestComAddInfo.StateProv.StateCode.Trim() : null;
                        if (guestComAddInfo.CountryName != null)
                        {
                            auxCompany.ChannelCountryCode = guestComAddInfo.CountryName.Code;
                            // Both country fields get the country code here, whereas guest
                            // addresses put the country name in the channel field.
                            auxCompany.NhCountryCode = guestComAddInfo.CountryName.Code;
                        }
                    }
                }
            }
            catch (Exception )
            {
                auxCompany = null;
            }
            return auxCompany;
        }

        /// <summary>
        /// Works like BuildTravelAgencyInformation, but for a company profile. The id comes from
        /// UniqueID type "4", and phone, e-mail and address come from the profile's CompanyInfo
        /// instead of its customer record. A profile without CompanyInfo throws inside the try and
        /// also gives null.
        /// </summary>
        protected CompanyInformation BuildCompanyInformation(ProfilesTypeProfileInfo profileInfo, out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation auxCompany = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;
            try
            {
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any(x => x.Type == "4" && x.CompanyName != null))
                {
                    var companyInfo = profileInfo.UniqueID.First(x => x.Type == "4");
                    auxCompany.Code = companyInfo.ID;
                    auxCompany.Name = companyInfo.CompanyName.Value;
                    auxCompany.CodeContext = companyInfo.ID_Context;
                }

                if (profileInfo.Profile.CompanyInfo.TelephoneInfo != null && profileInfo.Profile.CompanyInfo.TelephoneInfo.Any(x => x.PhoneTechType != null && x.PhoneTechType[0] == (char)EPhoneTechType.Voice))
                {
                    var phoneInfo = profileInfo.Profile.CompanyInfo.TelephoneInfo.FirstOrDefault(x => x.PhoneTechType != null && x.PhoneTechType[0] == (char)EPhoneTechType.Voice);
                    auxCompany.Telephone = phoneInfo != null ? phoneInfo.PhoneNumber : null;
                }

                auxCompany.Email = profileInfo.Profile.CompanyInfo.Email == null || !profileInfo.Profile.CompanyInfo.Email.Any(x => !string.IsNullOrEmpty(x.Value)) ?  string.Empty : profileInfo.Profile.CompanyInfo.Email.First(x => !string.IsNullOrEmpty(x.Value)).Value;

                if (profileInfo.Profile.CompanyInfo.AddressInfo != null && profileInfo.Profile.CompanyInfo.AddressInfo.Any(x => !string.IsNullOrEmpty(x.Type) && x.Type == "2"))
                {
                    var guestComAddInfo = (CompanyInfoTypeAddressInfo)profileInfo.Profile.CompanyInfo.AddressInfo.FirstOrDefault(x => !string.IsNullOrEmpty(x.Type) && x.Type == "2");
                    if (guestComAddInfo != null)
                    {
                        var addressLines = new List<string>(guestComAddInfo.AddressLine);
                        auxCompany.Address = string.Join(" ", addressLines.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        auxCompany.City = !string.IsNullOrEmpty(guestComAddInfo.CityName) ? guestComAddInfo.CityName.Trim() : null;
                        auxCompany.PostalCode = !string.IsNullOrEmpty(guestComAddInfo.PostalCode) ? guestComAddInfo.PostalCode.Trim() : null;
                        if (guestComAddInfo.StateProv != null)
                            auxCompany.State = !string.IsNullOrEmpty(guestComAddInfo.StateProv.StateCode) ? guestComAddInfo.StateProv.StateCode.Trim() : null;
                        if (guestComAddInfo.CountryName != null)
                        {
                            auxCompany.ChannelCountryCode = guestComAddInfo.CountryName.Code;
                            auxCompany.NhCountryCode = guestComAddInfo.CountryName.Code;
                        }
                    }
                }
            }
            catch (Exception)
            {
                auxCompany = null;
            }
            return auxCompany;
        }

        /// <summary>
        /// Turns one channel reservation into a list of rows, one per booked room. The reservation
        /// is first read into a template: code, tax basis, guests, agency, company, services and
        /// global info. Each room stay is cloned from the template, then cloned per room type and,
        /// once nightly prices are built and checked against the stay total, cloned once per unit.
        /// Any failure clears the list and returns only the template carrying ErrorCode and
        /// ErrorMsg, so a failed reservation always yields exactly one row.
        /// </summary>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationType hotelReservation)
        {
            // ratesroomType maps a room type code to the clone being priced for it. Both
            // dictionaries are rebuilt for every room stay.
            Dictionary<string, BuildRateInformation> ratesroomType = null;
            Dictionary<string, AuxRateData> ratePlansInformation = null;
            AuxRateData lRatePlanInfo;
            DateTime prDate;
            DateTime clDate;
            DateTime auxCheckIn;
            DateTime auxCheckOut;
            // listAux collects the rows of all room stays. ctsSeparated holds only the current
            // stay's rows, for the total adjustment at the end of each stay.
            List<ChannelReservationInformation> listAux = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> ctsSeparated = null;
            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = _hotel.ChannelHotelCode;
            rese.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation brateInfo = null;

            try
            {
                string aux = string.Empty;
                rese.DateUpdate = DateTimeNow;

                #region BUILD CHANNEL RESE CODE
                if (hotelReservation.UniqueID != null)
                {
                    foreach (UniqueID_Type uid in hotelReservation.UniqueID)
                    {
                        // The code comes from the first UniqueID of type UNIQUEIDTYPE whose
                        // context is empty or CrsConfirmNumber. Without one the reservation fails.
                        if ((string.IsNullOrEmpty(uid.ID_Context) || uid.ID_Context == CrsConfirmNumber) && uid.Type == UNIQUEIDTYPE)
                        {
                            rese.ChannelReseCode = uid.ID;
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }
                #endregion

                #region CHECK PRICE INFORMATION

                ChannelReservationInformation.EError priceError = ChannelReservationInformation.EError.None;
                string priceErrorDescription = string.Empty;

                //It only can be one type BeforeTax or AfterTax for all hotel
                EPriceType priceType = CheckInformedPrices(hotelReservation, out priceError, out priceErrorDescription);

                // Price errors come back through out parameters rather than as exceptions, so they
                // are raised here to reach the common catch.
                if (priceError != ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = priceError;
                    rese.ErrorMsg = priceErrorDescription;
                    throw new Exception(priceErrorDescription);
                }

                // Only a BeforeTax result means taxes are not included. AfterTax, and Both (no
                // stay total found), both count as taxes included.
                rese.InformedTaxes = priceType == EPriceType.BeforeTax ? TaxesValueType.TaxesNotIncluded : TaxesValueType.TaxesIncluded;

                #endregion

                #region READ GUEST INFORMATION

                Dictionary<string, CustomerInformation> guestList = new Dictionary<string, CustomerInformation>();
                CustomerInformation guest = null;
                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;
                if (hotelReservation.ResGuests != null)
                {
                    int auxRPH = 1;
                    // Only guests with at least one personal profile that has a customer record
                    // are read here. Agency and company profiles are picked up separately below.
                    foreach (ResGuestType resGuest in hotelReservation.ResGuests.Where(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1[0] == (char) EProfileType.Personal && y.Profile.Customer != null)))
                    {
                        guest = BuildGuestInformation(resGuest, out guestError);
                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError;
                            throw new Exception("Invalid guest information");
                        }

                        // Guests are keyed by their RPH, or by a counter that advances for every
                        // guest read. Guests with RPH "", "" and "1" get keys "1", "2" and then
                        // "1" again. The repeated key makes Add throw and fails the reservation
                        // with ChannelReservationInvalidGuestRPH.
                        aux = !string.IsNullOrEmpty(guest.GuestRPH) ? guest.GuestRPH : auxRPH.ToString();

                        try
                        {
                            guestList.Add(aux, guest);
                            // The last guest flagged as primary becomes the template's primary
                            // customer.
                            if (guest.PrimaryIndicator)
                                rese.PrimaryCustomer = guest;
                        }
                        catch (Exception e)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                            rese.ErrorMsg = e.Message;
                            throw e;
                        }
                        auxRPH++;
                    }
                }

                // Only the first profile of type "4" in the first guest that has one is read. Its
                // result goes to ChannelAgency and may be null when BuildTravelAgencyInformation
                // hit an exception.
                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == "4")))
                {

                    var taInfo = hotelReservation.ResGuests.First(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == "4")).Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == "4");
                    ChannelReservationInformation.EError travelError = ChannelReservationInformation.EError.None;
                    CompanyInformation companyInfo = BuildTravelAgencyInformation(taInfo, out travelError);
                    if (travelError != ChannelReservationInformation.EError.None)
                    {
                        rese.ErrorCode = travelError;
                        throw new Exception("Invalid travel agency information");
                    }
                    rese.ChannelAgency = companyInfo;
                }

                // The same lookup, for a profile of type "3", fills ChannelCompany.
                if (hotelReservation.ResGuests != null && hotelReservation.ResGuests.Any(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == "3")))
                {
                    var taInfo = hotelReservation.ResGuests.First(x => x.Profiles != null && x.Profiles.Any(y => y.Profile != null && y.Profile.ProfileType1 == "3")).Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == "3");
                    ChannelReservationInformation.EError travelError = ChannelReservationInformation.EError.None;
                    CompanyInformation companyInfo = BuildCompanyInformation(taInfo, out travelError);
                    if (travelError != ChannelReservationInformation.EError.None)
                    {
                        rese.ErrorCode = travelError;
                        throw new Exception("Invalid company information");
                    }
                    rese.ChannelCompany = companyInfo;
                }

                #endregion

                #region READ SERVICES INFORMATION

                Dictionary<string, ServiceInformation> serviceList = new Dictionary<string, ServiceInformation>();
                ServiceInformation serv = null;
                ChannelReservationInformation.EError servError = ChannelReservationInformation.EError.None;
                if (hotelReservation.Services != null)
                {
                    int auxRPH = 1;
                    // Every service is built, checked for a price or inclusion, and keyed like the
                    // guests: by RPH or by a running counter. A duplicate key fails the
                    // reservation with ChannelReservationInvalidServiceRPH.
                    foreach (ServiceType channelService in hotelReservation.Services)
                    {
                        bool isInformed = true;

                        serv = BuildService(channelService, out servError);
                        
                        if (servError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = servError;
                            throw new Exception("Invalid service information");
                        }

                        // A service that is not included in the rate needs some price. A service
                        // with no price at all already got an after-tax 0 in BuildService, so it
                        // passes this check.
                        if(!serv.IncludedOnRate && !serv.PriceAfterTax.HasValue && !serv.PriceBeforeTax.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        aux = !string.IsNullOrEmpty(serv.RPH) ? serv.RPH : auxRPH.ToString();
                        try
                        {
                            serviceList.Add(aux, serv);
                        }
                        catch (Exception e)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            rese.ErrorMsg = e.Message;
                            throw e;
                        }
                        auxRPH++;
                    }
                }

                #endregion

                #region READ RESERVATION INFORMATION

                //Indicamos la fecha de la reserva
                rese.ChannelReseDateTime = hotelReservation.CreateDateTime;

                // Any status other than Reserved is taken as a modification. CreateReservationList
                // only passes Reserved and Modify bookings here.
                if (hotelReservation.ResStatus == HotelResStatusType.Reserved)
                    rese.ChannelReseType = EReseType.New;
                else
                    rese.ChannelReseType = EReseType.Modified;

                // The type as the channel sent it is kept in a separate field.
                // BuildBookingConfirmationObject reads this copy to choose the status it sends
                // back.
                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;

                if (hotelReservation.POS != null)
                {
                    foreach (SourceType pos in hotelReservation.POS)
                    {
                        // The first POS entry marked primary that has a company code supplies both
                        // the primary code and the market origin code.
                        if (pos.BookingChannel != null && pos.BookingChannel.PrimarySpecified && pos.BookingChannel.Primary && pos.BookingChannel.CompanyName != null && !string.IsNullOrEmpty(pos.BookingChannel.CompanyName.Code))
                        {
                            rese.ChannelPrimaryCode = pos.BookingChannel.CompanyName.Code;
                            rese.ChannelMarketOriginCode = pos.BookingChannel.CompanyName.Code;
                            break;
                        }
                    }
                }

                #region ResGlobalInfoType

                if (hotelReservation.ResGlobalInfo != null)
                {
                    FormattedTextTextType comment = null;


                    //Comments and special requests
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        // Every formatted text of every global comment is appended with a leading
                        // space. Other item kinds are ignored.
                        foreach (CommentTypeComment comm in hotelReservation.ResGlobalInfo.Comments)
                            if (comm.Items != null)
                            {
                                foreach (var elem in comm.Items)
                                {
                                    comment = elem as FormattedTextTextType;
                                    if (comment != null)
                                        rese.Comments += " " + comment.Value;
                                }
                            }
                    }


                    //Guarantee policy
                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        // The global guarantee is recorded on the template. A card error inside it
                        // rethrows and fails the whole reservation.
                        GetGuaranteeInformation(hotelReservation.ResGlobalInfo.Guarantee, rese);
                    }

                    if(hotelReservation.ResGlobalInfo.HotelReservationIDs != null && hotelReservation.ResGlobalInfo.HotelReservationIDs.Any())
                    {
                        // The extranet id is the HotelReservationID whose source equals the
                        // primary booking channel code. When the hotel uses vouchers, the same id
                        // and source also become the PMS voucher.
                        var hotelReservationID = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Source == rese.ChannelPrimaryCode);
                        if (hotelReservationID != null)
                        {
                            rese.ExtranetName = hotelReservationID.ResID_Source;
                            rese.ExtranetID = hotelReservationID.ResID_Value;
                            if (_hotel.BookingVoucherType != ExternalChannelsCommon.EBookingVoucherType.None)
                            {
                                rese.PMSVoucher = hotelReservationID.ResID_Value;
                                rese.PMSVoucherDescription = hotelReservationID.ResID_Source;
                            }
                        }
                    }
                }
                #endregion

                #endregion

                #region READ RATES INFORMATION
                // A reservation without room stays fails with ChannelReservationsInvalidRoomStay.
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any())
                {
                    bool servInformed = false;
                    decimal? totalBeforeTax = null;
                    // totalAfterTax starts at the stay's after-tax total, and each unit's nightly
                    // sum and non-included service prices are subtracted from it. What is left at
                    // the end is the gap between the stay total and the priced rows.
                    // reseTotalCLPAfterTax sums the final room prices of all stays.
                    decimal totalAfterTax = 0;
                    decimal? reseTotalAfterTax = null;
                    decimal reseTotalCLPAfterTax = 0;
                    decimal aTaxPrice = 0;
                    int decimals = 2;
                    // Each room stay is processed on its own with its totals reset. Only listAux
                    // and reseTotalCLPAfterTax carry over between stays.
                    foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        ctsSeparated = new List<ChannelReservationInformation>();
                        servInformed = false;
                        totalBeforeTax = null;
                        reseTotalAfterTax = null;
                        totalAfterTax = 0;
                        if (roomStay.Total != null)
                        {
                            if (roomStay.Total.AmountBeforeTaxSpecified)
                                totalBeforeTax = roomStay.Total.AmountBeforeTax;

                            if (roomStay.Total.AmountAfterTaxSpecified)
                                reseTotalAfterTax = roomStay.Total.AmountAfterTax;

                            // decimals comes from the last stay total read. It is used when
                            // service prices are divided per unit.
                            decimals = !string.IsNullOrEmpty(roomStay.Total.DecimalPlaces) ? Int32.Parse(roomStay.Total.DecimalPlaces) : 2;

                            // Currency is written to the template before the stay clone is taken,
                            // so each stay sets it again before its own rows are made.
                            rese.ChannelGroupCurrencyCode = roomStay.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                        }

                        // A stay without an after-tax total is rejected, even when the reservation
                        // was classed as before tax.
                        if(!reseTotalAfterTax.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            rese.ErrorMsg = "Invalid room stay total price information";
                            throw new Exception("Invalid room stay total price information");
                        }
                        
                        totalAfterTax = reseTotalAfterTax.GetValueOrDefault();
                        aTaxPrice = 0;
                        // This is set on the template before cloning, so every clone starts with
                        // "-1". Real room numbers are given only when the final rows are added.
                        rese.ChannelRoomReseCode = "-1";

                        // Errors found below are recorded on rese, not on the clone, because rese
                        // is the row returned on failure.
                        ChannelReservationInformation groupRoomStayReservation = rese.CloneChannelReservationInformation();

                        if (roomStay.TimeSpan != null)
                        {
                            // Check-in and check-out keep the times from TimeSpan. The rate checks
                            // compare only their date parts.
                            groupRoomStayReservation.CheckIn = roomStay.TimeSpan.Start;
                            groupRoomStayReservation.CheckOut = roomStay.TimeSpan.End;
                        }
                        else
                        {
                            // A stay without TimeSpan has no dates and fails the reservation.
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            rese.ErrorMsg = "Invalid room stay date information";
                            throw new Exception(rese.ErrorMsg);
                        }

                        if (roomStay.Comments != null)
                        {
                            FormattedTextTextType comment = null;
                            foreach (CommentTypeComment comm in roomStay.Comments)
                                if (comm.Items != null)
                                {
                                    foreach (var elem in comm.Items)
                                    {
                                        comment = elem as FormattedTextTextType;
                                        if (comment != null)
                                            groupRoomStayReservation.Comments += " " + comment.Value;
                                    }
                                }
                        }
                        groupRoomStayReservation.Customers = new List<CustomerInformation>();
                        // Guests listed by RPH are attached in that order, and the first primary
                        // among them becomes the stay's primary unless one is already set. An RPH
                        // not found in guestList fails the reservation. Without RPHs, every guest
                        // of the reservation is attached.
                        if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.ResGuestRPH != null && roomStay.ResGuestRPHs.ResGuestRPH.Length != 0)
                        {
                            foreach (ResGuestRPHType guestRPH in roomStay.ResGuestRPHs.ResGuestRPH)
                            {
                                CustomerInformation refGuest = null;
                                guestList.TryGetValue(guestRPH.RPH, out refGuest);

                                if (refGuest == null)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                    throw new Exception("Invalid guest RPH");
                                }

                                groupRoomStayReservation.Customers.Add(refGuest);

                                if (refGuest.PrimaryIndicator && groupRoomStayReservation.PrimaryCustomer == null)
                                    groupRoomStayReservation.PrimaryCustomer = refGuest;
                            }
                        }
                        else
                        {
                            groupRoomStayReservation.Customers.AddRange(guestList.Values);
                        }

                        // When no primary guest is set, the first attached guest is used.
                        if(groupRoomStayReservation.PrimaryCustomer == null && groupRoomStayReservation.Customers.Count > 0)
                            groupRoomStayReservation.PrimaryCustomer = groupRoomStayReservation.Customers[0];

                        // A stay must end up with at least one guest.
                        if (groupRoomStayReservation.Customers.Count < 1)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }

                        // Only the first guarantee of the stay is read, and it is recorded on the
                        // stay clone.
                        if (roomStay.Guarantee != null && roomStay.Guarantee.Length != 0)
                        {
                            GetGuaranteeInformation(roomStay.Guarantee[0], groupRoomStayReservation);
                        }

                        //Special requests
                        if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Length != 0)
                        {
                            foreach (SpecialRequestTypeSpecialRequest specReq in roomStay.SpecialRequests)
                            {
                                SpecialRequestInformation special = new SpecialRequestInformation();
                                special.ChannelRequestCode = specReq.RequestCode;
                                special.ChannelRequestName = specReq.Name;
                                // Each special request is added to the stay clone with its channel
                                // code and name.
                                groupRoomStayReservation.SpecialRequests.Add(special);
                            }
                        }

                        try
                        {
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                // Counts are keyed by age code. A repeated code makes Add throw
                                // and a non-numeric count makes Parse throw; both fail the
                                // reservation with ChannelReservationInvalidGuestCountInformation.
                                foreach (GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                    groupRoomStayReservation.GuestCount.Add(guestCount.AgeQualifyingCode, Int32.Parse(guestCount.Count));
                            }
                        }
                        catch (Exception e)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            rese.ErrorMsg = e.Message;
                            throw e;
                        }

                        ratesroomType = new Dictionary<string, BuildRateInformation>();
                        if (roomStay.RoomTypes != null)
                        {
                            // Each room type gets its own clone of the stay, which is priced
                            // separately and later copied once per unit. A repeated RoomTypeCode
                            // makes Add throw and fails the reservation.
                            foreach (RoomTypeType channelRoomType in roomStay.RoomTypes)
                            {
                                var roomReservation = groupRoomStayReservation.CloneChannelReservationInformation();

                                if (!string.IsNullOrEmpty(channelRoomType.InvBlockCode))
                                {
                                    // A block code marks the row as part of a group by prefixing
                                    // its comments.
                                    roomReservation.Comments = "Group reservation: " + channelRoomType.InvBlockCode + " " + roomReservation.Comments;
                                }

                                if (channelRoomType.RoomDescription != null && !string.IsNullOrEmpty(channelRoomType.RoomDescription.Name))
                                    roomReservation.ChannelRoomTypeName = channelRoomType.RoomDescription.Name;
                                roomReservation.ChannelRoomTypeCode = channelRoomType.RoomTypeCode;

                                brateInfo = new BuildRateInformation();
                                brateInfo.Rese = roomReservation;
                                int roomCount = 1;
                                // A missing or bad unit count is taken as 1.
                                if (!Int32.TryParse(channelRoomType.NumberOfUnits, out roomCount)) roomCount = 1;
                                // Zero or negative unit counts are rejected.
                                if (roomCount < 1)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                    throw new Exception("Invalid room type number of units");
                                }
                                brateInfo.RoomCount = roomCount;
                                ratesroomType.Add(channelRoomType.RoomTypeCode, brateInfo);
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            rese.ErrorMsg = "RoomStay/RoomType tag not found";
                            // RoomTypes is required, because without it no row could be priced.
                            throw new Exception("RoomStay/RoomType tag not found");
                        }

                        ratePlansInformation = new Dictionary<string, AuxRateData>();
                        if (roomStay.RatePlans != null)
                        {
                            foreach (RatePlanType ratePlan in roomStay.RatePlans)
                            {
                                aux = string.Empty;
                                // Only the first rate plan with a given code is used. Its first
                                // formatted description becomes the rate name, and its meal plan
                                // is mapped by GetRateMealPlanFromPegasusMealPlan.
                                if (!ratePlansInformation.ContainsKey(ratePlan.RatePlanCode))
                                {
                                    if (ratePlan.RatePlanDescription != null)
                                    {
                                        FormattedTextTextType description = (FormattedTextTextType)ratePlan.RatePlanDescription.Items.FirstOrDefault(x => x is FormattedTextTextType);
                                        if (description != null && !string.IsNullOrEmpty(description.Value))
                                            aux = description.Value;
                                    }
                                    ratePlansInformation.Add(ratePlan.RatePlanCode, new AuxRateData() { RateDescription = aux, MealPlanInformed = GetRateMealPlanFromPegasusMealPlan(ratePlan.MealsIncluded) });
                                }
                            }
                        }

                        if (roomStay.RoomRates != null)
                        {
                            int uCount = 1;
                            int uNumber = 1;
                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Any())
                            {
                                foreach (RoomStayTypeRoomRatesRoomRate roomRate in roomStay.RoomRates.RoomRate)
                                {
                                    // A missing or unreadable unit count is taken as 1. It must
                                    // then equal the unit count given for its room type in
                                    // RoomTypes.
                                    if (!Int32.TryParse(roomRate.NumberOfUnits, out uNumber)) uNumber = 1;
                                    if (uNumber < 1)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                        throw new Exception("Invalid room rate number of units");
                                    }

                                    // TryGetValue sets brateInfo to null when the code is missing.
                                    // The check below therefore also catches an unknown room type
                                    // code, rather than reusing the value from a previous
                                    // iteration.
                                    ratesroomType.TryGetValue(roomRate.RoomTypeCode, out brateInfo);

                                    if (brateInfo == null)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    if (uNumber != brateInfo.RoomCount)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    // Stay services are attached once, to the room type of the
                                    // first room rate read. Each one is removed from serviceList,
                                    // so a second stay that names the same RPH fails as an invalid
                                    // service RPH.
                                    if (!servInformed && roomStay.ServiceRPHs != null)
                                    {
                                        foreach (ServiceRPHsTypeServiceRPH serv1 in roomStay.ServiceRPHs)
                                        {
                                            ServiceInformation servInfo = null;
                                            serviceList.TryGetValue(serv1.RPH, out servInfo);
                                            if (servInfo == null)
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                                throw new Exception("Invalid RPH service");
                                            }
                                            // A priced service without an after-tax amount gets
                                            // one. Under a before-tax reservation its before-tax
                                            // price is used as it is. Otherwise the before-tax
                                            // price is scaled by the stay's after/before ratio:
                                            // service 50 before, with a stay of 220 after and 200
                                            // before, gives 55 at the service's decimal places.
                                            // Without a stay before-tax total the reservation
                                            // fails.
                                            if (!servInfo.IncludedOnRate && !servInfo.PriceAfterTax.HasValue)
                                            {
                                                if (GeneralPriceType == EPriceType.BeforeTax)
                                                    servInfo.PriceAfterTax = servInfo.PriceBeforeTax;
                                                else
                                                {
                                                    if (!servInfo.PriceAfterTax.HasValue && servInfo.PriceBeforeTax.HasValue && totalBeforeTax.HasValue)
                                                        servInfo.PriceAfterTax = Decimal.Round((reseTotalAfterTax.Value * servInfo.PriceBeforeTax.Value) / totalBeforeTax.Value, servInfo.DecimalPlaces);
                                                    else
                                                    {
                                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                        rese.ErrorMsg = "Can´t obtain after tax service price";
                                                        throw new Exception("Can´t obtain after tax service price");
                                                    }
                                                }
                                            }

                                            brateInfo.Rese.Services.Add(servInfo);
                                            serviceList.Remove(serv1.RPH);
                                        }
                                        servInformed = true;
                                    }

                                    // Every room rate must name its rate plan.
                                    if (string.IsNullOrEmpty(roomRate.RatePlanCode))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }

                                    RatesInformation rateInf = null;
                                    // There is one RatesInformation per rate plan code and room
                                    // type clone. Later room rates with the same code add their
                                    // prices to it.
                                    brateInfo.Rese.Rates.TryGetValue(roomRate.RatePlanCode, out rateInf);
                                    if (rateInf == null)
                                    {
                                        rateInf = new RatesInformation();
                                        brateInfo.Rese.Rates.Add(roomRate.RatePlanCode, rateInf);
                                        rateInf.ChannelRatePlanCode = roomRate.RatePlanCode;
                                        // The rate name and informed meal plan come from the
                                        // stay's rate plans. A code with no matching plan gets an
                                        // empty name.
                                        ratePlansInformation.TryGetValue(rateInf.ChannelRatePlanCode, out lRatePlanInfo);
                                        rateInf.ChannelRatePlanName = lRatePlanInfo != null ? lRatePlanInfo.RateDescription : string.Empty;

                                        if(lRatePlanInfo != null && lRatePlanInfo.MealPlanInformed.HasValue)
                                            rateInf.NHRatePlanInformedByChannel = lRatePlanInfo.MealPlanInformed;
                                    }

                                    // Each rate covers the nights from EffectiveDate up to the
                                    // night before ExpireDate, with time parts dropped. Effective
                                    // day 1 and expire day 4 cover nights 1, 2 and 3.
                                    foreach (RateTypeRate rate1 in roomRate.Rates)
                                    {
                                        try
                                        {
                                            // clDate/prDate and auxCheckIn/auxCheckOut hold the
                                            // same values. The second pair is used only for the
                                            // range check below.
                                            clDate = new DateTime(rate1.EffectiveDate.Year, rate1.EffectiveDate.Month, rate1.EffectiveDate.Day);
                                            prDate = new DateTime(rate1.ExpireDate.Year, rate1.ExpireDate.Month, rate1.ExpireDate.Day);
                                            prDate = prDate.AddDays(-1);

                                            auxCheckIn = new DateTime(rate1.EffectiveDate.Year, rate1.EffectiveDate.Month, rate1.EffectiveDate.Day);
                                            auxCheckOut = new DateTime(rate1.ExpireDate.Year, rate1.ExpireDate.Month, rate1.ExpireDate.Day);
                                            auxCheckOut = auxCheckOut.AddDays(-1);
                                        }
                                        catch (Exception e)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            rese.ErrorMsg = e.Message;
                                            throw e;
                                        }

                                        // MinDate and MaxDate track the earliest and latest priced
                                        // night of the room type.
                                        if (clDate.Date < brateInfo.MinDate)
                                            brateInfo.MinDate = clDate;
                                        if (prDate.Date > brateInfo.MaxDate)
                                            brateInfo.MaxDate = prDate;

                                        // Every night of the rate must lie between the stay's
                                        // check-in and check-out dates, check-out included, and
                                        // the range must not be reversed. An expire date equal to
                                        // the effective date gives a reversed range and fails.
                                        if (auxCheckOut < auxCheckIn || auxCheckIn < brateInfo.Rese.CheckIn.Date || auxCheckIn > brateInfo.Rese.CheckOut.Date || auxCheckOut > brateInfo.Rese.CheckOut.Date || auxCheckOut < brateInfo.Rese.CheckIn.Date)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRateDate;
                                            throw new Exception("Invalid rate date");
                                        }

                                        // Any failure in this block ends with
                                        // ChannelReservationsInvalidData and the failing message
                                        // on rese, replacing any code the inner handler set.
                                        decimal? rateTotalAfterTax = null;
                                        try
                                        {
                                            try
                                            {
                                                if (rate1.Base != null)
                                                    rateTotalAfterTax = GetRateAfterTax(rate1.Base, reseTotalAfterTax, totalBeforeTax);

                                                // A rate whose after-tax price cannot be found fails
                                                // the reservation instead of being priced at 0.
                                                if (!rateTotalAfterTax.HasValue)
                                                    throw new Exception("Rate total not found");
                                            }
                                            catch(Exception e)
                                            {
                                                if(rese.ErrorCode  == ChannelReservationInformation.EError.None)
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                    rese.ErrorMsg = e.Message;
                                                }
                                                throw e;
                                            }

                                            // The rate amount is used as the price of each night,
                                            // and ResePriceValue sums those prices: 100 over three
                                            // nights gives 300. A night already priced by another
                                            // rate of the same room type fails the reservation.
                                            for (DateTime lDate = clDate; lDate <= prDate; lDate = lDate.AddDays(1))
                                            {
                                                try
                                                {
                                                    brateInfo.Rese.ChannelRoomPriceDate.Add(lDate, rateTotalAfterTax.GetValueOrDefault());
                                                }
                                                catch(Exception )
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                    rese.ErrorMsg = String.Format("Duplicate price for day {0}", lDate.Date.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                                                    throw new Exception(rese.ErrorMsg );
                                                }
                                                brateInfo.Rese.ResePriceValue += rateTotalAfterTax.GetValueOrDefault();
                                            }
                                        }
                                        catch(Exception e)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            rese.ErrorMsg = e.Message;
                                            throw e;
                                        }

                                        // The rate's date range and nightly price are also stored
                                        // under its rate plan.
                                        PriceDate rDate = new PriceDate();
                                        rDate.FromDate = clDate;
                                        rDate.ToDate = prDate;
                                        rDate.Price = rateTotalAfterTax.GetValueOrDefault();
                                        rateInf.Prices.Add(rDate);
                                    }

                                    uCount++;
                                }
                            }
                            else
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }
                        }

                        // Each room type must have exactly one price per night of the stay, and a
                        // same-day stay counts as one night. A three-night stay therefore needs
                        // three entries in ChannelRoomPriceDate.
                        foreach (KeyValuePair<string, BuildRateInformation> pair in ratesroomType)
                        {
                            auxCheckIn = pair.Value.MinDate;
                            int days = pair.Value.Rese.CheckOut.Date.Equals(pair.Value.Rese.CheckIn.Date) ? 1 : (pair.Value.Rese.CheckOut.Date - pair.Value.Rese.CheckIn.Date).Days;
                            if (days != pair.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }

                            // With several units, each unit gets its share of the services: the
                            // quantity divided by the unit count, and the after-tax price divided
                            // and rounded to the stay's decimals. PriceAfterTax.Value throws if a
                            // service still has no after-tax price at this point.
                            if (pair.Value.RoomCount > 1)
                            {
                                foreach (ServiceInformation sInfo in pair.Value.Rese.Services)
                                {
                                    sInfo.Quantity = sInfo.Quantity / pair.Value.RoomCount;
                                    sInfo.PriceAfterTax = Decimal.Round((sInfo.PriceAfterTax.Value / pair.Value.RoomCount), decimals);
                                }
                            }

                            // One row is cloned per unit. All units are given the same Services
                            // list object, so a change to one unit's services shows in the others.
                            for (int i = 0; i < pair.Value.RoomCount; i++)
                            {
                                ChannelReservationInformation roomReservation = pair.Value.Rese.CloneChannelReservationInformation();
                                roomReservation.Services = pair.Value.Rese.Services;

                                foreach (ServiceInformation roomService in roomReservation.Services.Where(x => !x.IncludedOnRate))
                                {
                                    // Each unit's non-included services and its nightly total are
                                    // subtracted from the stay total. Included services are not
                                    // subtracted.
                                    totalAfterTax -= roomService.PriceAfterTax.GetValueOrDefault();
                                }

                                totalAfterTax -= roomReservation.ResePriceValue;
                                reseTotalCLPAfterTax += roomReservation.ResePriceValue;
                                aTaxPrice += roomReservation.ResePriceValue;

                                // Rows are numbered from 1 across the whole reservation, and the
                                // numbering continues over later stays.
                                roomReservation.ChannelRoomReseCode = (listAux.Count + 1).ToString();
                                listAux.Add(roomReservation);
                                ctsSeparated.Add(roomReservation);

                            }
                        }

                        ChannelReservationInformation lastroomReservation = null;
                        
                        // This handles a gap between the stay total and the summed room and
                        // service prices. With no gap, nothing changes.
                        if (totalAfterTax != 0)
                        {
                            // Every adjustment for the stay lands on its last unit row.
                            lastroomReservation = ctsSeparated[ctsSeparated.Count - 1];
                            Dictionary<DateTime, decimal> newPriceDates = new Dictionary<DateTime, decimal>();
                            // A gap of at most one cent is added to the last entry of the last
                            // unit's nightly prices, and to the first rate price range that covers
                            // that night. A total of 300.01 against three nights at 100 makes that
                            // night 100.01.
                            if (Math.Abs(totalAfterTax) <= 0.01m)
                            {
                                int daysData = 0;
                                foreach (KeyValuePair<DateTime, decimal> pair in lastroomReservation.ChannelRoomPriceDate)
                                {
                                    daysData++;
                                    if (daysData == lastroomReservation.ChannelRoomPriceDate.Count)
                                    {
                                        newPriceDates.Add(pair.Key, pair.Value + totalAfterTax);
                                        bool priceUpdated = false;
                                        // Only the first rate whose price range covers that night
                                        // takes the same gap, so the rate prices and nightly
                                        // prices still add up the same.
                                        foreach (RatesInformation rate in lastroomReservation.Rates.Values)
                                        {
                                            foreach (PriceDate pDate in rate.Prices)
                                            {
                                                if (pair.Key.Date >= pDate.FromDate.Date && pair.Key.Date <= pDate.ToDate.Date)
                                                {
                                                    pDate.Price += totalAfterTax;
                                                    priceUpdated = true;
                                                    break;
                                                }
                                            }

                                            if (priceUpdated)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                        newPriceDates.Add(pair.Key, pair.Value);
                                }
                                // The rebuilt dictionary replaces the old one, and the gap is also
                                // added to the unit's total and to the overall total.
                                lastroomReservation.ChannelRoomPriceDate = newPriceDates;
                                lastroomReservation.ResePriceValue += totalAfterTax;
                                reseTotalCLPAfterTax += totalAfterTax;
                            }
                            else if(_hotel.ActionWhenPriceReservationError == ExternalChannelsCommon.EActionWhenPriceError.DistributeDifference && reseTotalAfterTax.GetValueOrDefault() != 0)
                            {
                                // Larger gaps are absorbed only when the hotel's action is
                                // DistributeDifference and the stay total is not 0. Every night of
                                // every unit in the stay is then rescaled so that the nights add
                                // up to the stay total.
                                decimal totalUpdateAfterTax = 0;
                                decimal newPrice;
                                decimal ratio;
                                // roomStayPrice and roomStayDays are summed over every unit row of
                                // this stay before any row is changed.
                                decimal roomStayPrice = ctsSeparated.Sum(x => x.ResePriceValue);
                                int roomStayDays = ctsSeparated.Sum(x => x.ChannelRoomPriceDate.Count);
                                foreach(var roomRes in ctsSeparated)
                                {
                                    newPriceDates = new Dictionary<DateTime, decimal>();
                                    ratio = roomRes.ResePriceValue;
                                    // Each unit's total is rebuilt from its new nightly prices.
                                    roomRes.ResePriceValue = 0;
                                    foreach (KeyValuePair<DateTime, decimal> pair in roomRes.ChannelRoomPriceDate)
                                    {
                                        // With no priced value in any copy the total is spread evenly
                                        // over all their nights. Otherwise each night is scaled by
                                        // total × night ÷ the sum of all copies, so each copy gets
                                        // its own share of the stay total.
                                        if(roomStayPrice == 0)
                                            newPrice = Decimal.Round(reseTotalAfterTax.GetValueOrDefault() / roomStayDays, 2);
                                        else
                                            newPrice = Decimal.Round((reseTotalAfterTax.GetValueOrDefault() * pair.Value) / roomStayPrice, 2);
                                        totalUpdateAfterTax += newPrice;
                                        newPriceDates.Add(pair.Key, newPrice);
                                        roomRes.ResePriceValue += newPrice;
                                        // After the new price is added, newPrice is turned into
                                        // the change from the old night price, and that change is
                                        // added to reseTotalCLPAfterTax. A total of 330 over two
                                        // nights of 100 gives 165 each, which adds 65 per night.
                                        newPrice -= pair.Value;
                                        reseTotalCLPAfterTax += newPrice;
                                    }
                                    roomRes.ChannelRoomPriceDate = newPriceDates;
                                    // Each rescaled unit gets a marker prefixed to its comments.
                                    roomRes.Comments = "Prices adjusted by integration service " + roomRes.Comments;
                                }

                                // Rounding each night to 2 decimals can leave the sum a little off
                                // the total. That remainder goes to AdjustLastDayOfReservation for
                                // the last unit and into reseTotalCLPAfterTax. For example, 100
                                // over three equal nights gives 33.33 each and leaves 0.01.
                                if(totalUpdateAfterTax != reseTotalAfterTax.GetValueOrDefault())
                                {
                                    totalAfterTax = reseTotalAfterTax.GetValueOrDefault() - totalUpdateAfterTax;
                                    lastroomReservation = ctsSeparated[ctsSeparated.Count - 1];
                                    AdjustLastDayOfReservation(lastroomReservation, totalAfterTax);

                                    // The marker is added only if it is not already present, so
                                    // the last unit's comments never get it twice.
                                    if (lastroomReservation.Comments.IndexOf("Prices adjusted by integration service") < 0)
                                        lastroomReservation.Comments = "Prices adjusted by integration service " + lastroomReservation.Comments;

                                    reseTotalCLPAfterTax += totalAfterTax;
                                }
                            }
                            else
                            {
                                // A gap larger than one cent with no distribution allowed, or with
                                // a zero stay total, fails the reservation.
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                throw new Exception("Invalid room stay total price information");
                            }
                        }
                    }

                    // Every row gets the same group total: the sum of the final room prices across
                    // all stays, without service prices.
                    foreach (ChannelReservationInformation aux1 in listAux)
                    {
                        aux1.ChannelGroupTotalPriceAfterTax = reseTotalCLPAfterTax;
                        if (aux1.Services != null)
                        {
                            foreach (ServiceInformation reseService in aux1.Services)
                            {
                                // A service without its own date gets the row's check-in, and if
                                // it also has no day count it gets one day.
                                if (reseService.Date == DateTime.MinValue)
                                {
                                    reseService.Date = aux1.CheckIn;
                                    if (reseService.DaysCount == 0)
                                    {
                                        reseService.DaysCount = 1;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    rese.ErrorCode =ChannelReservationInformation.EError.ChannelReservationsInvalidRoomStay;
                    rese.ErrorMsg = "Reservation without RoomStay";
                    throw new Exception("Reservation without RoomStay");
                }

                #endregion
            }
            catch (Exception e)
            {
                // An error code recorded earlier is kept. Otherwise the exception message is
                // stored with ChannelReservationsInvalidData.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = e.Message;
                }
                // Rows built before the failure are dropped, and only the template is returned.
                listAux.Clear();
                listAux.Add(rese);
            }
            return listAux;
        }

        /// <summary>
        /// Maps the two known internal codes to text. Any other code gives an empty string.
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case 1001:
                    return "Share-With Reservations";
                case 1002:
                    return "Invalid date format";
            }
            return "";
        }

        /// <summary>
        /// Rebuilds ListRese and ListReseIndex from a retrieval reply, which must be an
        /// OTA_ResRetrieveRS or the cast throws. Reserved and modified bookings go through
        /// CreateChannelReservationInformation, cancellations become a single cancel row, and any
        /// other status is skipped. Each ListReseIndex entry maps a booking's first row index to
        /// its row count: a two-room booking followed by a cancel gives {0: 2, 2: 1}.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            OTA_ResRetrieveRS pegasusRetrieval = (OTA_ResRetrieveRS)retrieval;
            // Both collections are replaced, not appended to, so rows from an earlier retrieval
            // are discarded.
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            if (pegasusRetrieval.Items != null)
            {
                foreach (OTA_ResRetrieveRSReservationsList resList in pegasusRetrieval.Items.Where(x => x is OTA_ResRetrieveRSReservationsList))
                {
                    if (resList.Items != null)
                    {
                        foreach (HotelReservationType res in resList.Items.Where(x => x is HotelReservationType))
                        {
                            if (res.ResStatus == HotelResStatusType.Reserved || res.ResStatus == HotelResStatusType.Modify)
                            {
                                List<ChannelReservationInformation> listaCts = CreateChannelReservationInformation(res);
                                // The index entry is added before the rows, so its key is the
                                // position of the booking's first row.
                                ListReseIndex.Add(ListRese.Count, listaCts.Count);
                                ListRese.AddRange(listaCts);
                            }
                            else
                            {
                                if (res.ResStatus == HotelResStatusType.Cancel)
                                {
                                    // A cancel row carries only hotel, type, update time and code,
                                    // and its room code is "-1".
                                    ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
                                    rese.ChannelReseType = EReseType.Cancelled;
                                    rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;
                                    rese.ChannelHotelCode = _hotel.ChannelHotelCode;
                                    rese.ChannelHotelName = _hotel.ChannelHotelName;
                                    rese.ChannelRoomReseCode = "-1";

                                    rese.DateUpdate = DateTimeNow;

                                    // The cancel code is the first non-empty HotelReservationID
                                    // value, not a UniqueID as for new bookings.
                                    if (res.ResGlobalInfo != null && res.ResGlobalInfo.HotelReservationIDs != null && res.ResGlobalInfo.HotelReservationIDs.Length != 0)
                                    {
                                        foreach (HotelReservationIDsTypeHotelReservationID resID in res.ResGlobalInfo.HotelReservationIDs)
                                        {
                                            if (!string.IsNullOrEmpty(resID.ResID_Value))
                                            {
                                                rese.ChannelReseCode = resID.ResID_Value;
                                                break;
                                            }
                                        }
                                    }

                                    // A cancel without any id is still listed, carrying
                                    // ChannelReservationsInvalidData and its message.
                                    if (string.IsNullOrEmpty(rese.ChannelReseCode))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        rese.ErrorMsg = "Invalid reservation ID";
                                    }

                                    ListReseIndex.Add(ListRese.Count, 1);
                                    ListRese.Add(rese);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the OTA_NotifReportRQ reply for one booking, given its first row index (Key) and
        /// row count (Value) in ListRese. The first row decides the outcome. If it has an error,
        /// every failing row in the range becomes an ErrorType. Otherwise a SuccessType is sent,
        /// followed by the first row's warnings and the PMS reservation ids. The echo token is the
        /// one saved by BookingRetrieveCommunication.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            PegasusMessages.OTA_NotifReportRQ request = new OTA_NotifReportRQ();
            request.TimeStampSpecified = true;
            string guidString = GalreNex.GuidExt.ToHex(Guid.NewGuid());
            request.EchoToken = BookingRetrieveEchoToken;
            // TransactionIdentifier is a new hex GUID. The envelope header gets a separate GUID of
            // its own.
            request.TransactionIdentifier = GalreNex.GuidExt.ToHex(Guid.NewGuid());
            request.TimeStamp = DateTime.Now;


            List<object> listResponses = new List<object>();

            PegasusMessages.UniqueID_Type uid = new PegasusMessages.UniqueID_Type();
            uid.Type = UNIQUEIDTYPE;//Tipo reserva
            // The reservation code, type and context are taken from the first row and stand for
            // the whole range.
            uid.ID = ListRese[index.Key].ChannelReseCode;//Codigo de la reserva
            uid.ID_Context = CrsConfirmNumber;
            //Llenado de respuesta
            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
            {
                PegasusMessages.ErrorsType error = new ErrorsType();

                List<ErrorType> errorList = new List<ErrorType>();
                ErrorType auxError;
                int auxNumber = 1;
                // RecordID is the 1-based position within the range, counted over all rows, so it
                // lines up with the rows even when some of them have no error.
                for (int i = index.Key; i < index.Key + index.Value; ++i)
                {
                    if (ListRese[i].ErrorCode != ChannelReservationInformation.EError.None)
                    {
                        auxError = new ErrorType();
                        auxError.Type = "3";//unknown
                        // Code is the numeric value of the error enum, and Value is its message
                        // from ChannelReservationInformation.GetErrorMsg.
                        auxError.Code = ((int)ListRese[i].ErrorCode).ToString();
                        auxError.Value = ChannelReservationInformation.GetErrorMsg((
                        (int)ListRese[i].ErrorCode).ToString());
                        auxError.RecordID = auxNumber.ToString();
                        errorList.Add(auxError);
                    }
                    auxNumber++;
                }
                error.Error = errorList.ToArray();

                listResponses.Add(error);
            }
            else
            {
                // The success entry comes first, and any warnings follow it.
                listResponses.Add(new SuccessType());

                // Only warnings with a code other than None are sent, and only those of the first
                // row.
                if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None))
                {
                    PegasusMessages.WarningsType warning = new PegasusMessages.WarningsType();
                    List<WarningType> warningLst = new List<WarningType>();
                    foreach (IntegrationWarning iWarning in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                    {
                        warningLst.Add(new WarningType() { Value = ChannelReservationInformation.GetErrorMsg((((int)iWarning.Code).ToString()))});
                    }
                    warning.Warning = warningLst.ToArray();
                    listResponses.Add(warning);
                }
            }


            request.Items = listResponses.ToArray();

            request.NotifDetails = new PegasusMessages.OTA_NotifReportRQNotifDetails();
            PegasusMessages.OTA_NotifReportRQNotifDetailsHotelNotifReport notifyRes = new PegasusMessages.OTA_NotifReportRQNotifDetailsHotelNotifReport();
            PegasusMessages.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservations hotelReservations = new PegasusMessages.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservations();
            notifyRes.Item = hotelReservations;


            List<PegasusMessages.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation> hotelReseList = new List<PegasusMessages.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation>();
            PegasusMessages.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation hotelRes = new PegasusMessages.OTA_NotifReportRQNotifDetailsHotelNotifReportHotelReservationsHotelReservation();

            // The status echoes the type the channel sent. Any other type is reported as Reserved.
            switch (ListRese[index.Key].ChannelReseTypeInformedByChannel)
            {
                case ExternalChannelsCommon.EReseType.Modified:
                    hotelRes.ResStatus = PegasusMessages.HotelResStatusType.Modify;
                    break;
                case ExternalChannelsCommon.EReseType.Cancelled:
                    hotelRes.ResStatus = PegasusMessages.HotelResStatusType.Cancel;
                    break;
                default:
                    hotelRes.ResStatus = PegasusMessages.HotelResStatusType.Reserved;
                    break;
            }

            hotelReseList.Add(hotelRes);

            // The reservation code is echoed in the UniqueID built from the first row.
            hotelRes.UniqueID = new UniqueID_Type[] { uid };

            List<PegasusMessages.HotelReservationIDsTypeHotelReservationID> idList = new List<PegasusMessages.HotelReservationIDsTypeHotelReservationID>();

            // Reservation ids are sent only when the first row has no error. Failed bookings carry
            // no ResGlobalInfo.
            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
                ChannelReservationInformation rese = null;
                hotelRes.ResGlobalInfo = new PegasusMessages.ResGlobalInfoType();

                if (ListRese[index.Key].ChannelReseTypeInformedByChannel != EReseType.Cancelled)
                {
                    //Llenado de reservas para PMS
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        rese = ListRese[i];
                        PegasusMessages.HotelReservationIDsTypeHotelReservationID guestReservationID = new PegasusMessages.HotelReservationIDsTypeHotelReservationID();
                        guestReservationID.ResID_Type = PMSCLOUDRESIDTYPE;
                        guestReservationID.ResID_Value = rese.NhReseCode;
                        guestReservationID.ResID_Source = "Pms";
                        guestReservationID.ResID_SourceContext = PmsConfirmNumber;
                        idList.Add(guestReservationID);
                    }
                }
                else
                {
                    rese = ListRese[index.Key];
                    // For a cancel, the PMS ids come from NhOldGroupListReservation, and the
                    // channel's own code is added after them as a CRS id of type "15".
                    foreach (OldReservation oldPmsRese in rese.NhOldGroupListReservation)
                    {
                        PegasusMessages.HotelReservationIDsTypeHotelReservationID guestReservationID = new PegasusMessages.HotelReservationIDsTypeHotelReservationID();
                        guestReservationID.ResID_Type = PMSCLOUDRESIDTYPE;
                        guestReservationID.ResID_Value = oldPmsRese.NHReseCode;
                        guestReservationID.ResID_Source = "Pms";
                        guestReservationID.ResID_SourceContext = PmsConfirmNumber;
                        idList.Add(guestReservationID);
                    }
                    PegasusMessages.HotelReservationIDsTypeHotelReservationID crsReservationID = new PegasusMessages.HotelReservationIDsTypeHotelReservationID();
                    crsReservationID.ResID_Type = "15";
                    crsReservationID.ResID_Value = ListRese[index.Key].ChannelReseCode;
                    crsReservationID.ResID_Source = "Crs";
                    crsReservationID.ResID_SourceContext = CrsConfirmNumber;
                    idList.Add(crsReservationID);
                }

                hotelRes.ResGlobalInfo.HotelReservationIDs = idList.ToArray();

            }

            hotelReservations.HotelReservation = hotelReseList.ToArray();

            request.NotifDetails.Item = notifyRes;
            return request;
        }

        /// <summary>
        /// Posts the confirmation as a NewBookingRQ to the confirmation URL; SerializeObject and
        /// DeserializeObject map that post type to OTA_NotifReportRQ and OTA_NotifReportRS. A reply
        /// that has items counts as success only if one of them is a SuccessType. A reply without
        /// items leaves HTTPPost's result in place. Exceptions are logged rather than rethrown, and
        /// whatever sendRes holds at that point is returned.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            bool sendRes = false;
            object requestRes = null;
            string auxError = string.Empty;
            ECode errorCode = ECode.None;
            var ePostType = ChannelComunicationBase.EPostType.NewBookingRQ;
            try
            {
                sendRes = HTTPPost(_urlReservationResponse, response, ePostType, out requestRes, out auxError, out errorCode);

                if (sendRes && string.IsNullOrEmpty(auxError) && requestRes != null)
                {
                    // The reply is cast to MessageAcknowledgementType. A reply of another type
                    // throws and goes to the catch.
                    MessageAcknowledgementType messageAck = (MessageAcknowledgementType)requestRes;
                    if(messageAck.Items != null)
                    {
                        sendRes = messageAck.Items.Any(x => x is SuccessType);
                    }
                }

            }
            catch (Exception e)
            {
                // Only the log records the exception; the caller sees just the boolean.
                GeneralLog.TraceError("Exception while exporting rese number to external channel: ", e);
            }
            return sendRes;
        }

        /// <summary>
        /// Working state for one room type while a stay is priced: the clone being filled, its unit
        /// count from RoomTypes, and the range of nights priced.
        /// </summary>
        private class BuildRateInformation
        {
            public ChannelReservationInformation Rese
            {
                get;
                set;
            }

            /// <summary>
            /// Starts at MaxValue so the first priced night always replaces it. MaxDate below
            /// starts at MinValue for the same reason.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;
            public DateTime MinDate
            {
                get { return _minDate; }
                set { _minDate = value; }
            }

            private DateTime _maxDate = DateTime.MinValue;
            public DateTime MaxDate
            {
                get { return _maxDate; }
                set { _maxDate = value; }
            }

            /// <summary>
            /// The number of units from RoomTypes. Every room rate for the type must give the same
            /// count, and the row is cloned this many times.
            /// </summary>
            public int RoomCount
            {
                get;
                set;
            }

        }

        #region ENUM CLASSES
        /// <summary>
        /// The values are character codes, compared with the first character of channel string
        /// fields, as in ProfileType1[0] == (char)EProfileType.Personal. For example, 49 is the
        /// code of the character '1'.
        /// </summary>
        public enum EProfileType
        {
            Personal = 49, //1
            Business = 51 //3
        }

        public enum ECardType
        {
            Credit = 49, //1
            Debit = 50, //2
            Central_Bill = 51, //3
        }

        /// <summary>
        /// Compared with the first character of PhoneTechType. Only Voice, Fax and Mobile are read
        /// when building guests, and only Voice when building agencies and companies.
        /// </summary>
        public enum EPhoneTechType
        {
            Voice = 49,//1
            Data = 50,//2
            Fax = 51,//3
            Pager = 52,//4
            Mobile = 53,//5
            TTY = 54,//6
            Telex = 55,//7
            VoiceOverIP = 56,//8
        }


        #endregion
        /// <summary>
        /// Holds, per rate-plan code, the description text and the mapped meal plan. Both are read
        /// when a rate plan code first appears in a room type's rates.
        /// </summary>
        private class AuxRateData
        {
            public string RateDescription
            {
                get;
                set;
            }

            public PMSRatePlans? MealPlanInformed
            {
                get;
                set;
            }
        }
    
    }
}
