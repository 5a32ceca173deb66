/*
 * Pulls reservation messages from an HTTP channel endpoint, turns each reservation, modification
 * or cancellation into ChannelReservationInformation entries, and builds and posts a confirmation
 * for each one. BookingRetrieveCommunication builds the pull request, SerializeObject wraps any
 * request in a SOAP envelope inside a form-encoded body, and DeserializeObject maps the reply to
 * the matching response type. CreateReservationList fills ListRese and ListReseIndex, using
 * CreateChannelReservationInformation to split one channel reservation into one entry per room
 * unit. That method checks that the daily prices cover each stay and match the stated totals.
 * BuildBookingConfirmationObject and SendBookingConfirmation then answer each ListReseIndex group,
 * reading the NhReseCode of every entry in it.
 */
namespace ExternalChannel.Business
{

    #region Usings

    using GuestCentricMessages;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using ExternalChannel.Data;
    using ExternalChannel.CHNExceptions;
    using ExternalChannelsCommon;
    using System.IO;
    using System.Net;
    using System.Text;
    using PMSRatePlans = ExternalChannel.Data.PMSRatePlans;
    using MarketSegment = GuestCentricMessages.MarketSegment;

    #endregion Usings

    /// <summary>
    /// Integration import process for GuestCentric channel.
    /// </summary>
    public class CHN_GuestCentricImport : ChannelImportBase
    {

        #region Declarations

        #region Private Members
        #endregion Private Members

        #region Protected Constants
        /// <summary>
        /// ID_Context value that marks a UniqueID as the channel's confirmation number. An incoming
        /// ID is accepted when its context is this value or empty, and outgoing confirmations tag
        /// the channel ID with it.
        /// </summary>
        protected const string CrsConfirmNumber = "CrsConfirmNumber";
        /// <summary>
        /// ID_Context put on each PMS reservation number sent back, both in cancel replies and in
        /// the HotelReservationIDs of new or modified replies.
        /// </summary>
        protected const string PmsConfirmNumber = "PmsConfirmNumber";
        #endregion Protected Constants

        #region Protected Members

        /// <summary>
        /// Gets or sets URL to get hotel reservations.
        /// </summary>
        protected string UrlGuestCentricGetReservations { get; set; }

        /// <summary>
        /// Gets or sets Time out to get hotel reservations.
        /// </summary>
        protected int GetHotelReservationsTimeOut { get; set; }

        /// <summary>
        /// Gets or sets Key.
        /// </summary>
        protected string Key { get; set; }

        /// <summary>
        /// Gets or sets the number of reservations to get in request.
        /// </summary>
        private int RetrieveReservationsCount { get; set; }

        #endregion Protected Members

        /// <summary>
        /// Type value a UniqueID must carry to be read as the reservation code, in
        /// CreateChannelReservationInformation and in CreateReservationList.
        /// BuildBookingConfirmationObject writes the literal "14" directly, so changing this field
        /// alone does not change what is sent back.
        /// </summary>
        protected string UNIQUEIDTYPE = "14";

        #endregion Declarations

        #region Constructor / Destructor

        /// <summary>
        /// Built-in constructor.
        /// </summary>
        /// <param name="hotel">Hotel Definition</param>
        /// <param name="defaultConfigurations">Default configurations for Channel</param>
        public CHN_GuestCentricImport(ExternalChannel.Data.HotelChannel hotel, ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            // Starts empty so that a hotel without specific URLs falls through to the default URL.
            String url = string.Empty;
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // TryGetValue writes null to url when the key is missing. The IsNullOrEmpty test
                // below treats that null the same as an empty override.
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out url);
            }
            UrlGuestCentricGetReservations = !string.IsNullOrEmpty(url) ? url : defaultConfigurations.UrlGetReservations;
            // The hotel-level timeout and retrieve count win whenever they are not null, so a
            // hotel value of 0 still overrides the channel default.
            GetHotelReservationsTimeOut = (hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations);
            RetrieveReservationsCount = hotel.PullRetrieveReservationsCount ?? defaultConfigurations.PullRetrieveReservationsCount;
            // An empty CallerId counts as missing here, unlike the numeric settings above, which
            // fall back only on null.
            Key = !string.IsNullOrEmpty(hotel.CallerId) ? hotel.CallerId : defaultConfigurations.CallerID;
        }

        #endregion Constructor / Destructor

        #region Protected Methods

        /// <summary>
        /// Returns a fixed literal that names this channel as the creator of the CRS reservations.
        /// </summary>
        protected override string GetCrsCreatorId()
        {
            return "GuestCentric";
        }

        /// <summary>
        /// Builds one OTA_HotelGetMsgRQ that asks for all message types for the hotel and chain,
        /// then posts it to the pull URL. The method returns true only when HTTPPost produced a
        /// response object. The error text and errorCode come straight from HTTPPost.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ExternalChannelsCommon.ECode errorCode)
        {
            retrievalResponse = null;
            errorCode = ECode.None;
            OTA_HotelGetMsgRQ hotelRequest = new OTA_HotelGetMsgRQ();
            hotelRequest.TimeStampSpecified = true;
            // The request time stamp is local time, not UTC.
            hotelRequest.TimeStamp = DateTime.Now;
            hotelRequest.Version = 1;
            MessageType mt = new MessageType();
            mt.HotelCode = _hotel.ChannelHotelCode;
            mt.HotelName = _hotel.ChannelHotelName;
            mt.ChainCode = _hotel.ChannelHotelChainCode;
            mt.ChainName = _hotel.ChannelHotelChainName;
            mt.MessageType1 = "All";
            mt.ReasonForRequest = "Reservation Retrieval";
            mt.RequestCode = "Optional";
            mt.StartSeqNmbr = "1";
            // The requested sequence runs from 1 to RetrieveReservationsCount. A count of 50 asks
            // for messages 1 to 50, while a count of 0 or below collapses the range to 1 to 1.
            mt.EndSeqNmbr = RetrieveReservationsCount > 0 ? RetrieveReservationsCount.ToString() : mt.StartSeqNmbr;
            List<MessageType> mtlist = new List<MessageType>();
            mtlist.Add(mt);
            hotelRequest.Messages = mtlist.ToArray();
            // The BookingRetrievalRQ post type selects OTA_HotelGetMsgRQ in SerializeObject and
            // OTA_HotelGetMsgRS in DeserializeObject.
            HTTPPost(UrlGuestCentricGetReservations, GetHotelReservationsTimeOut, hotelRequest, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            return retrievalResponse != null;
        }

        /// <summary>
        /// Posts a stored request file with the same URL, timeout and post type as a live pull, so
        /// the reply is parsed just like BookingRetrieveCommunication's. The response object is
        /// discarded and only the success flag is returned.
        /// </summary>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object retrievalResponse = null;
            string error;
            return HttpPostFromFile(exportFile, UrlGuestCentricGetReservations, GetHotelReservationsTimeOut,
                                                    ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error);
        }

        /// <summary>
        /// Create object from stored xml object string
        /// </summary>
        /// <param name="responseObj">Xml obj string</param>
        /// <returns>Http channel response obj</returns>
        public override object GetReservationsXMLObject(string responseObj)
        {
            // XmlSerializer matches names case-sensitively, so the spelling NumberofUnits is
            // rewritten before parsing. Without this step the unit counts would not bind, and the
            // TryParse calls in CreateChannelReservationInformation would fall back to 1 unit. The
            // replace runs over the whole text, element values included.
            responseObj = responseObj.Replace("NumberofUnits", "NumberOfUnits");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(responseObj);
            object retrievalResponse = null;
            XmlSerializer serializer = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
            // The XmlDocument indexer looks only among the document's direct children, so
            // OTA_HotelGetMsgRS is found only as the root element. A response wrapped in another
            // element yields null.
            XmlNode node = xmlDoc["OTA_HotelGetMsgRS"];
            UTF8Encoding enc = new UTF8Encoding();
            if (node != null)
            {
                // The root element's outer XML is re-encoded as UTF-8 bytes so that the serializer
                // reads only that element.
                MemoryStream memoryStream = new MemoryStream(enc.GetBytes(node.OuterXml));
                XmlTextWriter writer = new XmlTextWriter(memoryStream, Encoding.UTF8);
                retrievalResponse = serializer.Deserialize(memoryStream);
            }
            // Returns null when the root is not OTA_HotelGetMsgRS. Unlike DeserializeObject, this
            // method makes no check for a channel-reported error.
            return retrievalResponse;
        }

        /// <summary>
        /// Picks the response type and the expected root element from the post type. Retrieval,
        /// new, modify and cancel each have their own pair, and any other post type yields null.
        /// For a retrieval reply it also turns a channel-reported error into an exception.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            object retrievalResponse = null;
            responseObj = responseObj.Replace("NumberofUnits", "NumberOfUnits");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(responseObj);
            XmlNode node = null;
            XmlSerializer serializer = null;
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
                node = xmlDoc["OTA_HotelGetMsgRS"];
            }
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelResNotifRS));
                node = xmlDoc["OTA_HotelResNotifRS"];
            }
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
            {
                serializer = new XmlSerializer(typeof(HotelResModifyResponseType));
                // A modify reply is read from an OTA_HotelResModifyNotifRS root into
                // HotelResModifyResponseType, which is the type SendBookingConfirmation casts to.
                node = xmlDoc["OTA_HotelResModifyNotifRS"];
            }
            else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_CancelRS));
                node = xmlDoc["OTA_CancelRS"];
            }
            UTF8Encoding enc = new UTF8Encoding();
            // Both values must be set: a known post type whose root element is missing still
            // returns null.
            if (serializer != null && node != null)
            {
                // As in GetReservationsXMLObject, only the root element's outer XML is fed to the
                // serializer.
                MemoryStream memoryStream = new MemoryStream(enc.GetBytes(node.OuterXml));
                XmlTextWriter writer = new XmlTextWriter(memoryStream, Encoding.UTF8);
                retrievalResponse = serializer.Deserialize(memoryStream);
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ && retrievalResponse != null)
                {
                    // Only the first ErrorsType item counts, and only its first error's ShortText
                    // reaches the exception. Other items in the same reply are not looked at.
                    ErrorsType errors = (ErrorsType)((OTA_HotelGetMsgRS)retrievalResponse).Items.FirstOrDefault(x => x is ErrorsType);
                    if (errors != null && errors.Error != null && errors.Error.Length > 0)
                    {
                        // The error reply is raised as ChannelResponseException instead of being
                        // returned as a deserialized object.
                        throw new ChannelResponseException(errors.Error[0].ShortText);
                    }
                }
            }
            return retrievalResponse;
        }

        /// <summary>
        /// Serializes the request with the type for its post type, lifts the root element out, and
        /// places it under OTA_TransactionName inside a SOAP envelope. The header user name is the
        /// hotel's channel code. The envelope, or an empty string for an unknown post type, is then
        /// carried as the xml field of a form body.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string retrievalRQ = string.Empty;
            XmlSerializer serializer = null;
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode xmlHeader = null; ;
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelGetMsgRQ));
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelResNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                serializer = new XmlSerializer(typeof(HotelResModifyRequestType));
            else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                serializer = new XmlSerializer(typeof(OTA_CancelRQ));
            if (serializer != null)
            {
                MemoryStream stream = new MemoryStream();
                // The serializer writes its own XML declaration. Loading the result into xmlDoc
                // lets only the root element's outer XML be copied, so that declaration is not
                // repeated inside the envelope.
                serializer.Serialize(stream, requestObj);
                stream.Position = 0;
                StreamReader sr = new StreamReader(stream);
                string reservXML = sr.ReadToEnd();
                xmlDoc.LoadXml(reservXML);
                // Each root name must match what the serializer emits for that type. For a modify
                // request the root is expected to be OTA_HotelResModifyNotifRQ; if it is not
                // found, xmlHeader stays null and the xml field is sent empty.
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    xmlHeader = xmlDoc["OTA_HotelGetMsgRQ"];
                else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    xmlHeader = xmlDoc["OTA_HotelResNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    xmlHeader = xmlDoc["OTA_HotelResModifyNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    xmlHeader = xmlDoc["OTA_CancelRQ"];
                if (xmlHeader != null)
                {
                    retrievalRQ = "<?xml version='1.0' encoding='utf-8'?>" +
                                  "   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                                  " xmlns:xsd='http://www.w3.org/2001/XMLSchema' " +
                                  " xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                                  "     <soap:Header>" +
                                  "       <UserCredentials xmlns='http://tempuri.org/'>" +
                                  "         <userName>" + System.Security.SecurityElement.Escape(_hotel.ChannelHotelCode) + "</userName>" +
                                  "         <password></password>" +
                                  "       </UserCredentials>" +
                                  "     </soap:Header>" +
                                  "     <soap:Body><OTA_TransactionName>" + xmlHeader.OuterXml + "</OTA_TransactionName>" +
                                  "     </soap:Body>" +
                                  "   </soap:Envelope>";
                }
            }
            // The body is form-encoded with the URL-escaped SOAP envelope as the xml field. When
            // no serializer or root matches, xml is left empty.
            retrievalRQ = "&key=" + Key + "&greedy=1&format=xml&HotelCode=" + _hotel.ChannelHotelCode + "&xml=" + WebUtility.UrlEncode(retrievalRQ);
            return retrievalRQ;
        }

        /// <summary>
        /// Custom channel object request configurations.
        /// </summary>
        /// <param name="requestObj">Request Object.</param>
        protected override void AddCustomRequest(HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Matches the key=value body built in SerializeObject. The post type is not consulted,
            // so every request, whether a pull or a confirmation, goes out form-encoded.
            requestObj.ContentType = "application/x-www-form-urlencoded";
        }

        public override XmlSerializer CreateSerializer()
        {
            // This serializer is for the internal ChannelReservationInformation model, not for
            // channel messages.
            return new XmlSerializer(typeof(ChannelReservationInformation));
        }

        /// <summary>
        /// Serializes the response back to XML text, always as OTA_HotelGetMsgRS. XmlSerializer
        /// throws when it is given an object of another type, so only retrieval replies fit here.
        /// </summary>
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer serializer = null;
            serializer = new XmlSerializer(typeof(OTA_HotelGetMsgRS));
            MemoryStream stream = new MemoryStream();
            serializer.Serialize(stream, responseObj);
            stream.Position = 0;
            StreamReader sr = new StreamReader(stream);
            string reservXML = sr.ReadToEnd();
            return reservXML;
        }

        /// <summary>
        /// Runs the base conversions first. Each later check runs only while the reservation still
        /// has no error, so the first failing conversion decides the error code and the remaining
        /// checks are skipped. Room services are checked before GeneralServices.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckGuestTypeConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckMarketSegmentConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckMarketSourceConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckServicesConversion(reseObj, reseObj.Services);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckServicesConversion(reseObj, reseObj.GeneralServices);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Returns reservation channel code from provided rate plan code list.
        /// </summary>
        /// <param name="reseObj">Reservation</param>
        protected override void CheckRoomTypeConversion(ChannelReservationInformation reseObj)
        {
            // For each rate plan on the reservation, looks up the mapping with the fixed channel
            // rate code BAR and the plan's meal plan code. A match copies room type, entity,
            // agency, operator, price rate, package and tax mappings onto the reservation, and
            // allotment and rate plan mappings onto the rate. A later rate overwrites the
            // reservation-level values set by an earlier one. The first rate without a mapping
            // records NoNhRatePlanCode and stops the loop.
            try
            {
                RoomTypeRatePlan rtrp = null;
                foreach (RatesInformation ratePlan in reseObj.Rates.Values)
                {
                    rtrp = FindRoomTypeRatePlan(reseObj, "BAR", ratePlan.ChannelMealPlanCode);
                    if (rtrp != null)
                    {
                        reseObj.NhEntityCode = rtrp.EntityCode;
                        reseObj.NhEntityName = rtrp.EntityName;
                        reseObj.NhAgencyCode = rtrp.AgencyCode;
                        reseObj.NhAgencyName = rtrp.AgencyName;
                        reseObj.NhRoomTypeCode = rtrp.RoomTypeCode;
                        reseObj.NhRoomTypeName = rtrp.RoomTypeName;
                        reseObj.NhOperatorCode = rtrp.OperatorCode;
                        reseObj.NhOperatorName = rtrp.OperatorName;
                        reseObj.NhPriceRateCode = rtrp.PriceRateCode;
                        reseObj.NhPriceRateName = rtrp.PriceRateName;
                        reseObj.NhPackageCode = rtrp.PackageCode;
                        reseObj.NhPackageName = rtrp.PackageName;
                        reseObj.MappingTax = rtrp.MappingTax;
                        ratePlan.NhPriceRateCode = rtrp.PriceRateCode;
                        ratePlan.NhPackageCode = rtrp.PackageCode;
                        ratePlan.NhAllotmentCode = rtrp.AllotmentCode;
                        ratePlan.NhAllotmentName = rtrp.AllotmentName;
                        ratePlan.NhVirtualAvailabilityProjectionCode = rtrp.VirtualAvailabilityProjectionCode;
                        ratePlan.NhVirtualAvailabilityProjectionName = rtrp.VirtualAvailabilityProjectionName;
                        // A rate plan stated by the channel takes precedence. Otherwise the first
                        // entry of the mapping's AlmeVoRatePlan is cast to the PMS enum; when
                        // there is no first entry, the indexer throws and the catch below records
                        // InDB.
                        if (ratePlan.NHRatePlanInformedByChannel != null)
                            ratePlan.NHRatePlan = ratePlan.NHRatePlanInformedByChannel.Value;
                        else
                            ratePlan.NHRatePlan = (PMSRatePlans)rtrp.AlmeVoRatePlan[0];
                        // The rate plan code is the single character whose code is the enum's
                        // underlying value, so a value of 66 gives "B". The name is the enum
                        // member's name.
                        ratePlan.NhRatePlanCode = ((char)ratePlan.NHRatePlan).ToString();
                        ratePlan.NhRatePlanName = ratePlan.NHRatePlan.ToString();
                    }
                    else
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("NoNhRatePlanCode");
                        if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        {
                            reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhRatePlanCode;
                            // Only the first error is kept. The message names the room type by
                            // name with its code in brackets, or by code alone when no name was
                            // sent.
                            reseObj.ErrorMsg = "Channel room type: " + (!string.IsNullOrEmpty(reseObj.ChannelRoomTypeName) ? reseObj.ChannelRoomTypeName + " (" + reseObj.ChannelRoomTypeCode + ")" : reseObj.ChannelRoomTypeCode) +
                                        " Channel rate plan: BAR";
                        }
                        // Clears any room type code that a previous rate had mapped.
                        reseObj.NhRoomTypeCode = string.Empty;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while reading channel RoomTypeCode: ", ex);
                // Any exception becomes an InDB error unless an earlier error is already set. The
                // exception itself is only traced.
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
            }
        }


        /// <summary>
        /// Formats one loyalty entry as "Program =&gt; Member". When either part is missing the
        /// result is an empty string, yet BuildGuestInformation still appends a space for that
        /// entry.
        /// </summary>
        private string GetLoyaltyInfo(CustomerTypeCustLoyalty loyalty)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(loyalty.ProgramID) && !string.IsNullOrEmpty(loyalty.MembershipID))
                result = loyalty.ProgramID + " => " + loyalty.MembershipID;
            return result;
        }

        /// <summary>
        /// Returns text only when the transport has an ID and a real Time. The parts are joined
        /// with spaces, except that the short time follows the short date directly. The type text
        /// passed in carries its own leading space and colon.
        /// </summary>
        private string GetTransportInfo(string type, TransportInfoTypeTransportInfo transportInfo)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
                result = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();
            return result;
        }

        /// <summary>
        /// Converts by numeric value through ushort, so the two EAccountType enums must keep the
        /// same underlying numbers. A number with no match still casts, to an unnamed value.
        /// </summary>
        private ExternalChannelsCommon.EAccountType GetNHAccount(GuestCentricMessages.EAccountType serviceAccountType)
        {
            return (ExternalChannelsCommon.EAccountType)(ushort)serviceAccountType;
        }

        /// <summary>
        /// Uses the same value-based cast for service rate plans. GetPMSRatePlan instead maps room
        /// rate plans by member and falls back to RoomOnly.
        /// </summary>
        private PMSRatePlans GetNHType(GuestCentricMessages.PMSRatePlans serviceType)
        {
            return (PMSRatePlans)(ushort)serviceType;
        }

        /// <summary>
        /// Turns one non-inclusive channel service into a ServiceInformation. Dates come from the
        /// service TimeSpan, the price from the first price element, the NH mapping from the TPA
        /// extensions, and the name and comments from the Title, Category and Description comments.
        /// Per-person and unit pricing multiply the price by the counted guests when guest counts
        /// are present. Any exception returns null with
        /// ChannelReservationInvalidServiceInformation.
        /// </summary>
        private ServiceInformation BuildService(ServiceType channelService, out ChannelReservationInformation.EError error)
        {
            ServiceInformation result = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            try
            {
                result.ChannelServiceCode = channelService.ServiceInventoryCode;
                // Starts false. It is set only for per-person or unit pricing without guest
                // counts, so that UpdateServiceInformation later multiplies by the reservation's
                // adults and children.
                result.PriceByPersons = false;
                result.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                // MinValue marks a service without dates. UpdateServiceInformation replaces it
                // with the check-in date.
                result.Date = DateTime.MinValue;
                if (channelService.ServiceDetails.TimeSpan != null)
                {
                    result.Date = channelService.ServiceDetails.TimeSpan.Start;
                    // Counts calendar days between the date parts, so a span from day 1 to day 4
                    // gives 3, whatever the times of day.
                    result.DaysCount = (channelService.ServiceDetails.TimeSpan.End.Date - channelService.ServiceDetails.TimeSpan.Start.Date).Days;
                }
                else
                    result.DaysCount = 0;

                // Only the first price element is read. A price that is not specified stays null,
                // and CreateChannelReservationInformation rejects a service with neither price.
                if (channelService.Price != null && channelService.Price.Length > 0)
                {
                    if (channelService.Price[0].Base.AmountBeforeTaxSpecified) result.PriceBeforeTax = channelService.Price[0].Base.AmountBeforeTax;
                    if (channelService.Price[0].Base.AmountAfterTaxSpecified) result.PriceAfterTax = channelService.Price[0].Base.AmountAfterTax;
                    // DecimalPlaces defaults to 2. A non-numeric value throws and fails the whole
                    // service.
                    result.DecimalPlaces = !string.IsNullOrEmpty(channelService.Price[0].Base.DecimalPlaces) ? Int32.Parse(channelService.Price[0].Base.DecimalPlaces) : 2;
                }

                int quantity = 1;
                // An unparsable or missing quantity counts as one.
                if (!int.TryParse(channelService.Quantity, out quantity)) quantity = 1;
                result.Quantity = quantity;
                // Mappings from every TPAMapping are applied in order, so when several
                // ServiceMapping items exist the last one's codes and names win. The flag-guarded
                // fields keep an earlier value when a later mapping leaves them unspecified.
                if (channelService.TPA_Extensions != null && channelService.TPA_Extensions.Items != null)
                {
                    foreach (TPAMapping tpaMapping in channelService.TPA_Extensions.Items.Where(x => x is TPAMapping))
                    {
                        if (tpaMapping.Items != null)
                            foreach (ServiceMapping serviceMapping in tpaMapping.Items.Where(x => x is ServiceMapping))
                            {
                                result.NhSectionCode = serviceMapping.SectionCode;
                                result.NhServiceCode = serviceMapping.ServiceCode;
                                result.NhSectionName = serviceMapping.SectionName;
                                result.NhServiceName = serviceMapping.ServiceName;
                                if (serviceMapping.AccountTypeSpecified) result.NhAccount = GetNHAccount(serviceMapping.AccountType);
                                if (serviceMapping.TypeSpecified) result.NhType = GetNHType(serviceMapping.Type);
                                if (serviceMapping.DailySpecified) result.NHDaily = serviceMapping.Daily;
                            }
                    }
                }
                // Comments start with the member name of the pricing type, or empty text when no
                // type is specified.
                result.Comments = channelService.ServicePricingTypeSpecified ? channelService.ServicePricingType.ToString() : string.Empty;

                string roomComments = string.Empty;
                int guestCount = 0;
                int count = 0;
                // Builds a guest summary such as "(2Adults 1Childs )" from counts of 2 adults and
                // 1 child, with no space between number and word. Codes other than AdultCode and
                // ChildCode add their number with no word.
                if (channelService.ServiceDetails.GuestCounts != null && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Length > 0)
                {
                    roomComments = "(";
                    foreach (GuestCountTypeGuestCount gcount in channelService.ServiceDetails.GuestCounts.GuestCount)
                    {
                        count = 1;
                        // TryParse writes 0 to count when it fails, so an unparsable Count adds
                        // nothing to guestCount even though count was set to 1 just before.
                        Int32.TryParse(gcount.Count, out count);
                        guestCount += count;
                        roomComments += gcount.Count;
                        if (gcount.AgeQualifyingCode == AdultCode) roomComments += "Adults ";
                        else if (gcount.AgeQualifyingCode == ChildCode) roomComments += "Childs ";
                    }
                    roomComments += ")";
                }
                result.Comments += roomComments;

                if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length > 0)
                {
                    string item = string.Empty;
                    string serviceName = string.Empty;
                    CommentTypeComment commentType = null;
                    // The Title comment gives the service name and the Category comment a suffix;
                    // with both, the name reads "Title (Category)". The category text is also
                    // appended directly onto ChannelServiceCode, so code X with category Y becomes
                    // XY.
                    commentType = channelService.ServiceDetails.Comments.FirstOrDefault(x => x.Name == "Title");
                    if (commentType != null) serviceName = GetServiceCategory(commentType);
                    commentType = channelService.ServiceDetails.Comments.FirstOrDefault(x => x.Name == "Category");
                    if (commentType != null)
                    {
                        item = GetServiceCategory(commentType);
                        if (!string.IsNullOrEmpty(item))
                        {
                            result.ChannelServiceCode += item;
                            serviceName = string.IsNullOrEmpty(serviceName) ? item.Trim() : (serviceName.Trim() + " (" + item.Trim() + ")");
                        }
                    }
                    result.ChannelServiceName = serviceName;

                    // Every Description, Title and Category comment is then appended to Comments
                    // as "Name: text", each preceded by a space.
                    foreach (CommentTypeComment comment in channelService.ServiceDetails.Comments.Where(x => x.Name == "Description" || x.Name == "Title" || x.Name == "Category"))
                    {
                        item = GetServiceComment(comment);
                        result.Comments += !string.IsNullOrEmpty(item) ? " " + item : string.Empty;
                    }

                }

                // Forces DaysCount to 1 for once-per-day and per-person pricing, whatever the
                // span. The once-per-stay types are forced to 1 only when the span gave 0 days.
                // Other types keep the computed count, including 0, which UpdateServiceInformation
                // fills from the stay only when the service had no TimeSpan.
                if (channelService.ServicePricingTypeSpecified && (channelService.ServicePricingType == PricingType.OncePerDay_Per_ReservationDay || channelService.ServicePricingType == PricingType.Per_Person
                    || ((channelService.ServicePricingType == PricingType.OncePerStay_Per_ReservationDays || channelService.ServicePricingType == PricingType.OncePerStay_Per_ReservationDay)
                    && result.DaysCount == 0)))
                {
                    result.DaysCount = 1;
                }

                // For per-person and unit-of-measure pricing, both prices are multiplied by the
                // guest total counted above, so 15.00 for 3 guests becomes 45.00. Without guest
                // counts the multiplication is deferred by setting PriceByPersons.
                if (channelService.ServicePricingTypeSpecified && (channelService.ServicePricingType == PricingType.Per_Person || channelService.ServicePricingType == PricingType.Unit_of_Measure))
                {
                    if (channelService.ServiceDetails.GuestCounts != null && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Length > 0)
                    {
                        if (result.PriceBeforeTax != null) result.PriceBeforeTax = result.PriceBeforeTax * guestCount;
                        if (result.PriceAfterTax != null) result.PriceAfterTax = result.PriceAfterTax * guestCount;
                    }
                    else
                        result.PriceByPersons = true;
                }

            }
            catch (Exception)
            {
                // Any failure, such as a bad DecimalPlaces or missing ServiceDetails, discards the
                // partly built service.
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Returns the value of the first formatted text item only, untrimmed, or an empty string
        /// when there is none.
        /// </summary>
        private string GetServiceCategory(CommentTypeComment comment)
        {
            string result = string.Empty;
            FormattedTextTextType text = (FormattedTextTextType)comment.Items.FirstOrDefault(x => x is FormattedTextTextType);
            if (text != null) result += !string.IsNullOrEmpty(text.Value) ? text.Value : string.Empty;
            return result;
        }

        /// <summary>
        /// Joins every formatted text item with a leading space and puts the comment name in front.
        /// Two texts "a" and "b" on a Description comment give "Description: a b", and nothing is
        /// returned when no text has a value.
        /// </summary>
        private string GetServiceComment(CommentTypeComment comment)
        {
            string result = string.Empty;
            foreach (FormattedTextTextType text in comment.Items.Where(x => x is FormattedTextTextType))
                result += !string.IsNullOrEmpty(text.Value) ? " " + text.Value : string.Empty;
            result = !string.IsNullOrEmpty(result) ? comment.Name + ":" + result : string.Empty;
            return result;
        }

        /// <summary>
        /// Maps by member rather than by numeric value, so the two enums may number their members
        /// differently. Any value other than the five listed becomes RoomOnly.
        /// </summary>
        private PMSRatePlans GetPMSRatePlan(GuestCentricMessages.PMSRatePlans ratePlan)
        {
            switch (ratePlan)
            {
                case GuestCentricMessages.PMSRatePlans.RoomOnly:
                    return PMSRatePlans.RoomOnly;
                case GuestCentricMessages.PMSRatePlans.BedBreakfast:
                    return PMSRatePlans.BedBreakfast;
                case GuestCentricMessages.PMSRatePlans.HalfBoard:
                    return PMSRatePlans.HalfBoard;
                case GuestCentricMessages.PMSRatePlans.FullBoard:
                    return PMSRatePlans.FullBoard;
                case GuestCentricMessages.PMSRatePlans.AllInclusive:
                    return PMSRatePlans.AllInclusive;
            }
            return PMSRatePlans.RoomOnly;
        }

        /// <summary>
        /// Builds a customer from the guest's first profile whose ProfileType starts with the
        /// Personal character. The loop stops at that profile even when it has no Customer; null is
        /// then returned with no error. Transport and loyalty text gathered from the guest ends up
        /// in the customer's Comments. A customer whose given name and surname are both blank is
        /// rejected with ChannelReservationInvalidGuestData.
        /// </summary>
        protected CustomerInformation BuildGuestInformation(ResGuestType resGuest, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation result = null;
            guestError = ChannelReservationInformation.EError.None;
            String transport = string.Empty;
            String loyaltyProgram = string.Empty;
            if (resGuest.ArrivalTransport != null)
            {
                // Each part begins with its own label text, and the departure text is appended
                // after the arrival text.
                transport = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
            }
            if (resGuest.DepartureTransport != null)
            {
                transport += GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
            }
            if (resGuest.Profiles != null)
            {
                foreach (ProfilesTypeProfileInfo profile in resGuest.Profiles)
                {
                    // The first character of ProfileType is compared with the Personal value read
                    // as a character, so business profiles are passed over.
                    if (profile.Profile != null && profile.Profile.ProfileType1[0] == (char)EProfileType.Personal)
                    {
                        if (profile.Profile.Customer != null)
                        {
                            result = new CustomerInformation();
                            if (!string.IsNullOrEmpty(resGuest.ResGuestRPH)) result.GuestRPH = resGuest.ResGuestRPH;
                            if (profile.Profile.Customer.PersonName != null && profile.Profile.Customer.PersonName.Any())
                            {
                                PersonNameType personName = profile.Profile.Customer.PersonName.FirstOrDefault();
                                // The given names are joined with spaces into GuestName and also
                                // copied into Address. An AddressLine on the profile later
                                // replaces that Address.
                                if (personName.GivenName != null) result.GuestName = result.Address = String.Join(" ", personName.GivenName.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                // An empty surname falls back to the given names, and an empty
                                // given name falls back to the surname, so a guest sent with only
                                // one of the two gets it in both fields.
                                result.GuestLastName = !string.IsNullOrEmpty(personName.Surname.Trim()) ? personName.Surname.Trim() : result.GuestName;
                                if (string.IsNullOrEmpty(result.GuestName)) result.GuestName = result.GuestLastName;
                                if (personName.NamePrefix != null && personName.NamePrefix.Any(x => !string.IsNullOrEmpty(x)))
                                {
                                    result.ChannelNamePrefix = personName.NamePrefix.FirstOrDefault(x => !string.IsNullOrEmpty(x)).Trim();
                                }
                            }
                            // The prefix is mapped to NhNamePrefix only when the channel sent one
                            // and the customer's first TPAMapping carries TPAMAPPINGID. The value
                            // used is the CustomerTitle of that mapping's first CustomerMapping.
                            if (!string.IsNullOrEmpty(result.ChannelNamePrefix))
                            {
                                if (profile.Profile.Customer.TPA_Extensions != null && profile.Profile.Customer.TPA_Extensions.Items != null)
                                {
                                    TPAMapping tpaMapping = (TPAMapping)profile.Profile.Customer.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                                    if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID)
                                    {
                                        CustomerMapping cMapping = (CustomerMapping)tpaMapping.Items.FirstOrDefault(x => x is CustomerMapping);
                                        if (cMapping != null) result.NhNamePrefix = cMapping.CustomerTitle;
                                    }
                                }
                            }
                            // Prefer_not_to_say, and any gender not listed below, leave Gender
                            // unset.
                            if (profile.Profile.Customer.GenderSpecified && profile.Profile.Customer.Gender != DocumentTypeGender.Prefer_not_to_say)
                            {
                                switch (profile.Profile.Customer.Gender)
                                {
                                    case DocumentTypeGender.Female:
                                    case DocumentTypeGender.Trans_Male_to_Female:
                                        result.Gender = eGender.Female;
                                        break;
                                    case DocumentTypeGender.Male:
                                    case DocumentTypeGender.Trans_Female_to_Male:
                                        result.Gender = eGender.Male;
                                        break;
                                }
                            }
                            if (profile.Profile.Customer.Telephone != null)
                            {
                                // Phones are sorted by the first character of PhoneTechType. When
                                // several share a kind the last one wins, and kinds other than
                                // mobile, voice and fax are dropped.
                                foreach (CustomerTypeTelephone telephone in profile.Profile.Customer.Telephone)
                                {
                                    if (telephone.PhoneTechType != null && telephone.PhoneTechType[0] == (char)EPhoneTechType.Mobile)
                                    {
                                        result.CellPhone = telephone.PhoneNumber;
                                    }
                                    else if (telephone.PhoneTechType != null && telephone.PhoneTechType[0] == (char)EPhoneTechType.Voice)
                                    {
                                        result.Telephone = telephone.PhoneNumber;
                                    }
                                    else if (telephone.PhoneTechType != null && telephone.PhoneTechType[0] == (char)EPhoneTechType.Fax)
                                    {
                                        result.Fax = telephone.PhoneNumber;
                                    }
                                }
                            }
                            if (profile.Profile.Customer.Email != null && profile.Profile.Customer.Email.Any())
                            {
                                // Every non-empty e-mail value is trimmed and joined with
                                // semicolons, so values A and B give "A;B".
                                result.Email = String.Join(";", profile.Profile.Customer.Email.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Value.Trim()));
                            }
                            if (profile.Profile.Customer.Address != null && profile.Profile.Customer.Address.Any())
                            {
                                // Only the first address is read.
                                CustomerTypeAddress address = profile.Profile.Customer.Address.FirstOrDefault();
                                if (address != null)
                                {
                                    if (address.CompanyName != null) result.Company = address.CompanyName.Value;
                                    if (address.AddressLine != null)
                                    {
                                        result.Address = String.Join(" ", address.AddressLine.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }
                                    // Location joins the city, the state name and the state code
                                    // with spaces, dropping the empty parts.
                                    if (!string.IsNullOrEmpty(address.CityName) || address.StateProv != null)
                                    {
                                        List<string> item = new List<string>();
                                        item.Add(address.CityName);
                                        if (address.StateProv != null) item.Add(String.Join(" ", new string[] { address.StateProv.Value, address.StateProv.StateCode }));
                                        result.Location = String.Join(" ", item.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                                    }
                                    if (address.CountryName != null)
                                    {
                                        // The country's text goes to the channel code, and its
                                        // Code attribute goes straight to NhCountryCode with no
                                        // mapping step here.
                                        result.ChannelCountryCode = address.CountryName.Value;
                                        result.NhCountryCode = address.CountryName.Code;
                                    }
                                }
                            }
                            if(profile.Profile.Customer.CustLoyalty != null)
                            {
                                // Each loyalty entry adds a space plus its text, so loyaltyProgram
                                // is not empty once any entry exists, even an entry that yields no
                                // text.
                                foreach (CustomerTypeCustLoyalty loyalty in profile.Profile.Customer.CustLoyalty)
                                    loyaltyProgram += " " + GetLoyaltyInfo(loyalty);
                            }
                            if (resGuest.PrimaryIndicatorSpecified) result.PrimaryIndicator = resGuest.PrimaryIndicator;
                            // Appends a bracketed note of the form "(Given Surname  Arrival
                            // transport: ...; Loyalty information:  Program => Member) " to
                            // Comments. The += keeps any comment already there.
                            if (!string.IsNullOrEmpty(transport) || !string.IsNullOrEmpty(loyaltyProgram))
                                result.Comments+= "(" + result.GuestName + " " + result.GuestLastName + " " + (!string.IsNullOrEmpty(transport) ? transport + "; " : string.Empty) +
                                                         (!string.IsNullOrEmpty(loyaltyProgram) ? " Loyalty information: " + loyaltyProgram : string.Empty) + ") ";
                            // A guest whose names are both blank is dropped and reported, and
                            // CreateChannelReservationInformation then fails the whole
                            // reservation.
                            if (string.IsNullOrEmpty(result.GuestName.Trim()) && string.IsNullOrEmpty(result.GuestLastName.Trim()))
                            {
                                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                                result = null;
                            }
                        }
                        // Only the first Personal profile is examined, whether or not it has a
                        // Customer.
                        break;
                    }
                }

            }
            return result;
        }
        /// <summary>
        /// Completes a service against its reservation and returns its after-tax total, price ×
        /// Quantity × DaysCount. An undated service takes the check-in date, plus the number of
        /// nights when DaysCount is 0. Per-person services first multiply the price by the adult
        /// and child counts and store it: 10.00 with 2 adults and 1 child becomes 30.00, and with
        /// Quantity 2 over 3 days the total is 180.00. The service changes in place, so a second
        /// call multiplies again.
        /// </summary>
        private decimal UpdateServiceInformation(ServiceInformation service, ChannelReservationInformation rese)
        {
            decimal total = service.PriceAfterTax.GetValueOrDefault();
            if (service.Date == DateTime.MinValue)
            {
                service.Date = rese.CheckIn.Date;
                // A dated service with DaysCount 0 keeps 0 and so totals nothing.
                if (service.DaysCount == 0) service.DaysCount = (rese.CheckOut.Date - rese.CheckIn.Date).Days;
            }
            if (service.PriceByPersons)
            {
                int persons = 0;
                foreach (KeyValuePair<String, int> item in rese.GuestCount)
                {
                    if (item.Key == AdultCode || item.Key == ChildCode)
                        persons = persons + item.Value;
                }
                total = total * persons;
                service.PriceAfterTax = total;
            }
            total = (total * service.Quantity) * service.DaysCount;
            return total;
        }

        /// <summary>
        /// Creates a list of reservations to import from a channel hotel reservation.
        /// </summary>
        /// <param name="hotelReservation">Channel hotel reservation to be imported.</param>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationType hotelReservation)
        {
            // Converts one channel reservation into one entry per booked room unit. Guests and
            // non-inclusive services are indexed by RPH first, and reservation-wide data is set on
            // the template rese. Each room stay is then cloned per room type and per unit, and its
            // daily prices are checked against the stay dates and totals. Every error code in this
            // method is written to rese, because on any exception the closing catch replaces the
            // result with that template alone.
            Dictionary<String, BuildRateInformation> roomReSer = null;
            DateTime date;
            int decimalPlaces;
            DateTime propertyDate;
            DateTime maxDate;
            List<ChannelReservationInformation> result = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> newReservations = null;
            // rese is the template: every room entry is a clone of it, and it is also the single
            // entry returned on failure.
            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = _hotel.ChannelHotelCode;
            rese.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation reseReservation = null;
            Decimal dayValue;
            dayValue = 0;
            Decimal ChannelRateTotalValue;
            Decimal? ChannelRateTotalValueBeforeTax;
            Decimal reservationsTotalPrice;
            try
            {
                String guestRPH = string.Empty;
                Dictionary<String, CustomerInformation> customers = new Dictionary<string, CustomerInformation>();
                CustomerInformation customer = null;
                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;
                Dictionary<String, ServiceInformation> guestServices = new Dictionary<string, ServiceInformation>();
                ServiceInformation guestService;
                ChannelReservationInformation.EError serviceError;
                serviceError = ChannelReservationInformation.EError.None;
                if (hotelReservation.ResGuests != null)
                {
                    // i is the guest's position, used as the RPH when the guest has none. A
                    // duplicate RPH fails the reservation with ChannelReservationInvalidGuestRPH.
                    int i = 1;
                    foreach (ResGuestType resGuest in hotelReservation.ResGuests)
                    {
                        customer = BuildGuestInformation(resGuest, out guestError);
                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError;
                            throw new Exception("Invalid guest information");
                        }
                        guestRPH = !string.IsNullOrEmpty(customer.GuestRPH) ? customer.GuestRPH : i.ToString();
                        try
                        {
                            customers.Add(guestRPH, customer);
                        }
                        catch (Exception e)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                            rese.ErrorMsg = e.Message;
                            throw e;
                        }
                        i++;
                    }
                }
                if (hotelReservation.Services != null)
                {
                    int i = 1;
                    foreach (ServiceType resService in hotelReservation.Services)
                    {
                        // Only services flagged as not inclusive are kept. Inclusive services and
                        // services without the flag are skipped, but i still advances, so a
                        // default RPH is the service's position among all services.
                        if (resService.InclusiveSpecified && !resService.Inclusive)
                        {
                            guestService = BuildService(resService, out serviceError);
                            if (serviceError != ChannelReservationInformation.EError.None)
                            {
                                rese.ErrorCode = serviceError;
                                throw new Exception("Invalid service information");
                            }
                            // A service needs at least one price. A missing after-tax price is
                            // derived later from the room stay totals.
                            if (guestService.PriceAfterTax == null && guestService.PriceBeforeTax == null)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                throw new Exception("Invalid service price");
                            }
                            guestRPH = !string.IsNullOrEmpty(guestService.RPH) ? guestService.RPH : i.ToString();
                            try
                            {
                                guestServices.Add(guestRPH, guestService);
                            }
                            catch (Exception e)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                rese.ErrorMsg = e.Message;
                                throw e;
                            }
                        }
                        i++;
                    }
                }
                rese.DateUpdate = DateTimeNow;
                if (hotelReservation.UniqueID != null)
                {
                    // Takes the first UniqueID with type UNIQUEIDTYPE and a context that is empty
                    // or CrsConfirmNumber. Without one, the reservation is rejected just below.
                    foreach (UniqueID_Type uniqueID in hotelReservation.UniqueID)
                        if ((string.IsNullOrEmpty(uniqueID.ID_Context) || uniqueID.ID_Context == CrsConfirmNumber) && uniqueID.Type == UNIQUEIDTYPE)
                        {
                            rese.ChannelReseCode = uniqueID.ID;
                            break;
                        }
                }
                if (string.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }
                rese.ChannelReseDateTime = hotelReservation.CreateDateTime;
                // A modify element becomes Modified and anything else becomes New. This type is
                // also kept as the type informed by the channel.
                HotelResModifyTypeHotelResModify resModify = (hotelReservation as HotelResModifyTypeHotelResModify);
                if (resModify != null)
                {
                    rese.ChannelReseType = EReseType.Modified;
                }
                else
                    rese.ChannelReseType = EReseType.New;
                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;
                if (hotelReservation.ResGlobalInfo != null)
                {
                    try
                    {
                        // A ResGlobalInfo without a Total throws here and is reported as
                        // ChannelReservationInvalidPriceInformation.
                        if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified) rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                        if (hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified) rese.ChannelGroupTotalPriceBeforeTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax;
                        rese.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                        rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                    }
                    catch (Exception e)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = e.Message;
                        throw e;
                    }
                    FormattedTextTextType item = null;
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        // Every formatted text of every global comment is appended to the
                        // template's Comments with a leading space.
                        foreach (CommentTypeComment comment in hotelReservation.ResGlobalInfo.Comments)
                            if (comment.Items != null)
                                foreach (object objectItem in comment.Items)
                                {
                                    item = objectItem as FormattedTextTextType;
                                    if (item != null) rese.Comments += " " + item.Value;
                                }
                    }
                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        if (!string.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Guarantee.GuaranteeCode)) rese.ChannelGuaranteeCode = hotelReservation.ResGlobalInfo.Guarantee.GuaranteeCode;
                        if (hotelReservation.ResGlobalInfo.Guarantee.GuaranteeDescription != null)
                        {
                            ParagraphType paragraph = hotelReservation.ResGlobalInfo.Guarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                            if (paragraph != null)
                            {
                                FormattedTextTextType guaranteeText = (FormattedTextTextType)paragraph.Items.FirstOrDefault(x => x is FormattedTextTextType);
                                if (guaranteeText != null && !string.IsNullOrEmpty(guaranteeText.Value)) rese.ChannelGuaranteeName = guaranteeText.Value;
                            }
                        }
                        // The NH guarantee mapping is read only when a channel guarantee code was
                        // sent and the reservation's first TPAMapping carries TPAMAPPINGID.
                        if (!string.IsNullOrEmpty(rese.ChannelGuaranteeCode) && hotelReservation.TPA_Extensions != null)
                        {
                            TPAMapping tpaMapping = (TPAMapping)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                            if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID)
                            {
                                GuaranteeMapping guarenteeMapping = (GuaranteeMapping)tpaMapping.Items.FirstOrDefault(x => x is GuaranteeMapping);
                                if (guarenteeMapping != null)
                                {
                                    rese.NhGuarenteeCode = guarenteeMapping.value;
                                    rese.NhGuaranteeName = guarenteeMapping.name;
                                }
                            }
                        }
                    }
                    try
                    {
                        // Card data is read only when the hotel has a credit card integration
                        // type. The first accepted guarantee whose card type starts with the
                        // Credit character is used, and an empty card number fails the
                        // reservation.
                        if (hotelReservation.ResGlobalInfo.Guarantee != null && hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                        {
                            PaymentCardType card = null;
                            foreach (GuaranteeTypeGuaranteeAccepted item3 in hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted)
                                if (item3.Item != null)
                                {
                                    card = item3.Item as PaymentCardType;
                                    if (card != null && !string.IsNullOrEmpty(card.CardType) && card.CardType[0] == (char)ECardType.Credit)
                                    {
                                        rese.CreditCardInformation = new CreditCardInformation();
                                        rese.CreditCardInformation.ChannelCreditCardCode = card.CardCode;
                                        rese.CreditCardInformation.CreditCardNumber = card.CardNumber;
                                        if (string.IsNullOrEmpty(card.CardNumber)) throw new Exception("Invalid credit card information");
                                        rese.CreditCardInformation.CreditCardName = card.CardHolderName;
                                        rese.CreditCardInformation.CreditCardCvc = card.SeriesCode;
                                        // ExpireDate is read as MMYY with the year in the 2000s.
                                        // The expiry becomes the last day of that month, reached
                                        // by going to the first of the next month and back one
                                        // day, so month 02 of a leap year gives the 29th. A short
                                        // or non-numeric value throws and fails the reservation
                                        // with the card error.
                                        int month = Int32.Parse(card.ExpireDate.Substring(0, 2));
                                        int yer = 2000 + Int32.Parse(card.ExpireDate.Substring(2, 2));
                                        DateTime dt = new DateTime(yer, month, 1);
                                        dt = dt.AddMonths(1);
                                        dt = dt.AddDays(-1);
                                        rese.CreditCardInformation.CreditCardExpirationDate = dt.Date;
                                        break;
                                    }
                                }
                            if (rese.CreditCardInformation != null && !string.IsNullOrEmpty(rese.CreditCardInformation.ChannelCreditCardCode) && hotelReservation.TPA_Extensions != null)
                            {
                                TPAMapping tpaMapping = (TPAMapping)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                                if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID)
                                {
                                    CreditCardMapping ccMapping = (CreditCardMapping)tpaMapping.Items.FirstOrDefault(x => x is CreditCardMapping);
                                    if (ccMapping != null)
                                    {
                                        rese.CreditCardInformation.NhCreditCardCode = ccMapping.value;
                                        rese.CreditCardInformation.NhCreditCardName = ccMapping.name;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        rese.ErrorMsg = e.Message;
                        throw e;
                    }
                }
                if (hotelReservation.TPA_Extensions != null)
                {
                    if (hotelReservation.TPA_Extensions.Items != null)
                    {
                        SourceOfBusiness sourceOfBusinessItem = (SourceOfBusiness)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is SourceOfBusiness);
                        MarketSegment marketSegmentItem = (MarketSegment)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is MarketSegment);
                        // A blank source code or market segment value becomes null. The market
                        // segment prefers the element's text over its MarketSegmentCode attribute.
                        rese.ChannelPrimaryCode = sourceOfBusinessItem != null && !string.IsNullOrEmpty(sourceOfBusinessItem.PrimaryCode) ? sourceOfBusinessItem.PrimaryCode : null;
                        rese.ChannelMarketOriginCode = sourceOfBusinessItem != null && sourceOfBusinessItem.Value != null ? sourceOfBusinessItem.Value : null;
                        if (marketSegmentItem != null) rese.ChannelMarketSegmentCode = !string.IsNullOrEmpty(marketSegmentItem.Value) ? marketSegmentItem.Value : !string.IsNullOrEmpty(marketSegmentItem.MarketSegmentCode) ? marketSegmentItem.MarketSegmentCode : null;
                        // Both the market segment and the source of business mappings are read
                        // only when a market segment code exists. Each comes from the first
                        // matching item of the first TPAMapping that carries TPAMAPPINGID.
                        if (!string.IsNullOrEmpty(rese.ChannelMarketSegmentCode))
                        {
                            TPAMapping tpaMapping = (TPAMapping)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                            if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID)
                            {
                                MarketSegmentMapping msMapping = (MarketSegmentMapping)tpaMapping.Items.FirstOrDefault(x => x is MarketSegmentMapping);
                                if (!string.IsNullOrEmpty(rese.ChannelMarketSegmentCode) && msMapping != null)
                                {
                                    rese.NhMarketSegmentCode = msMapping.value;
                                    rese.NhMarketSegmentName = msMapping.name;
                                }
                                SourceOfBusinessMapping mbMapping = (SourceOfBusinessMapping)tpaMapping.Items.FirstOrDefault(x => x is SourceOfBusinessMapping);
                                if (!string.IsNullOrEmpty(rese.ChannelMarketOriginCode) && mbMapping != null)
                                {
                                    rese.NhMarketOriginCode = mbMapping.value;
                                    rese.NhMarketOriginName = mbMapping.name;
                                }
                            }
                        }
                    }
                }
                // serviceAdded makes a stay's services attach once, to the first room rate's room
                // type. roomTotalPriceBeforeTaxAdjust, despite its name, starts at the stay's
                // after-tax total, and each room and service total is subtracted from it, leaving
                // the unexplained difference. dayValue, reset per stay, sums the stay's service
                // totals, while reservationsTotalPrice runs across all stays.
                bool serviceAdded = false;
                Decimal? roomTotalPriceAfterTax = null;
                Decimal? roomTotalPriceBeforeTax = null;
                Decimal roomTotalPriceBeforeTaxAdjust = 0;
                ChannelRateTotalValue = 0;
                reservationsTotalPrice = 0;
                decimalPlaces = 2;
                foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                {
                    newReservations = new List<ChannelReservationInformation>();
                    serviceAdded = false;
                    roomTotalPriceAfterTax = null;
                    roomTotalPriceBeforeTax = null;
                    if (roomStay.Total != null)
                    {
                        if (roomStay.Total.AmountBeforeTaxSpecified) roomTotalPriceBeforeTax = roomStay.Total.AmountBeforeTax;
                        if (roomStay.Total.AmountAfterTaxSpecified) roomTotalPriceAfterTax = roomStay.Total.AmountAfterTax;
                        decimalPlaces = !string.IsNullOrEmpty(roomStay.Total.DecimalPlaces) ? Int32.Parse(roomStay.Total.DecimalPlaces) : 2;
                    }
                    // The stay's after-tax total is required, because the reconciliation below is
                    // measured against it.
                    if (roomTotalPriceAfterTax == null)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                        rese.ErrorMsg = "Invalid room stay total price information";
                        throw new Exception("Invalid room stay total price information");
                    }
                    roomTotalPriceBeforeTaxAdjust = roomTotalPriceAfterTax.GetValueOrDefault();
                    dayValue = 0;
                    // The template's room code is set to -1 before cloning. Each room entry later
                    // receives its own sequence number.
                    rese.ChannelRoomReseCode = "-1";
                    ChannelReservationInformation reservation = rese.CloneChannelReservationInformation();
                    if (roomStay.TimeSpan != null)
                    {
                        reservation.CheckIn = roomStay.TimeSpan.Start;
                        reservation.CheckOut = roomStay.TimeSpan.End;
                    }
                    else
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                        rese.ErrorMsg = "Invalid room stay date information";
                        throw new Exception(rese.ErrorMsg);
                    }
                    // When the room stay lists guest RPHs, those guests are attached in that
                    // order, and the first one flagged primary becomes the primary customer.
                    // Without RPHs every guest is attached. In either case, when no primary is
                    // set, the first attached guest becomes primary.
                    reservation.Customers = new List<CustomerInformation>();
                    if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.ResGuestRPH != null && roomStay.ResGuestRPHs.ResGuestRPH.Length > 0)
                    {
                        foreach (ResGuestRPHType roomRPH in roomStay.ResGuestRPHs.ResGuestRPH)
                        {
                            customer = null;
                            customers.TryGetValue(roomRPH.RPH, out customer);
                            if (customer == null)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                throw new Exception("Invalid guest RPH");
                            }
                            reservation.Customers.Add(customer);
                            if (customer.PrimaryIndicator && reservation.PrimaryCustomer == null) reservation.PrimaryCustomer = customer;
                        }
                    }
                    else
                    {
                        reservation.Customers.AddRange(customers.Values);
                    }
                    if (reservation.PrimaryCustomer == null && reservation.Customers.Count > 0) reservation.PrimaryCustomer = reservation.Customers[0];
                    if (reservation.Customers.Count < 1)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                        throw new Exception("No guest information");
                    }
                    // A room stay guarantee overrides the reservation-level one on this room's
                    // clone. Only the first guarantee element is read.
                    if (roomStay.Guarantee != null && roomStay.Guarantee.Length > 0)
                    {
                        if (!string.IsNullOrEmpty(roomStay.Guarantee[0].GuaranteeCode)) reservation.ChannelGuaranteeCode = roomStay.Guarantee[0].GuaranteeCode;
                        if (roomStay.Guarantee[0].GuaranteeDescription != null)
                        {
                            ParagraphType paragraph = roomStay.Guarantee[0].GuaranteeDescription.FirstOrDefault(x => x != null);
                            if (paragraph != null)
                            {
                                FormattedTextTextType guaranteeText = (FormattedTextTextType)paragraph.Items.FirstOrDefault(x => x is FormattedTextTextType);
                                if (guaranteeText != null && !string.IsNullOrEmpty(guaranteeText.Value)) reservation.ChannelGuaranteeName = guaranteeText.Value;
                            }
                        }
                        if (!string.IsNullOrEmpty(rese.ChannelGuaranteeCode) && roomStay.TPA_Extensions != null)
                        {
                            TPAMapping tpaMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                            if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID)
                            {
                                GuaranteeMapping guarenteeMapping = (GuaranteeMapping)tpaMapping.Items.FirstOrDefault(x => x is GuaranteeMapping);
                                if (guarenteeMapping != null)
                                {
                                    reservation.NhGuarenteeCode = guarenteeMapping.value;
                                    reservation.NhGuaranteeName = guarenteeMapping.name;
                                }
                            }
                        }
                    }
                    try
                    {
                        // Applies the same card rules as at reservation level, here using the room
                        // stay's first guarantee. A card found here replaces the reservation-level
                        // card on this clone.
                        if (roomStay.Guarantee != null && roomStay.Guarantee[0].GuaranteesAccepted != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                        {
                            PaymentCardType card = null;
                            foreach (GuaranteeTypeGuaranteeAccepted item3 in roomStay.Guarantee[0].GuaranteesAccepted)
                                if (item3.Item != null)
                                {
                                    card = item3.Item as PaymentCardType;
                                    if (card != null && !string.IsNullOrEmpty(card.CardType) && card.CardType[0] == (char)ECardType.Credit)
                                    {
                                        reservation.CreditCardInformation = new CreditCardInformation();
                                        reservation.CreditCardInformation.ChannelCreditCardCode = card.CardCode;
                                        reservation.CreditCardInformation.CreditCardNumber = card.CardNumber;
                                        if (string.IsNullOrEmpty(card.CardNumber)) throw new Exception("Invalid credit card information");
                                        reservation.CreditCardInformation.CreditCardName = card.CardHolderName;
                                        reservation.CreditCardInformation.CreditCardCvc = card.SeriesCode;
                                        // Uses the same MMYY to end-of-month conversion as at
                                        // reservation level.
                                        int month = Int32.Parse(card.ExpireDate.Substring(0, 2));
                                        int yer = 2000 + Int32.Parse(card.ExpireDate.Substring(2, 2));
                                        DateTime dt = new DateTime(yer, month, 1);
                                        dt = dt.AddMonths(1);
                                        dt = dt.AddDays(-1);
                                        reservation.CreditCardInformation.CreditCardExpirationDate = dt.Date;
                                        break;
                                    }
                                }
                            if (reservation.CreditCardInformation != null && !string.IsNullOrEmpty(reservation.CreditCardInformation.ChannelCreditCardCode) && roomStay.TPA_Extensions != null)
                            {
                                TPAMapping tpaMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                                if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID)
                                {
                                    CreditCardMapping ccMapping = (CreditCardMapping)tpaMapping.Items.FirstOrDefault(x => x is CreditCardMapping);
                                    if (ccMapping != null)
                                    {
                                        reservation.CreditCardInformation.NhCreditCardCode = ccMapping.value;
                                        reservation.CreditCardInformation.NhCreditCardName = ccMapping.name;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        rese.ErrorMsg = e.Message;
                        throw e;
                    }
                    if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Length > 0)
                    {
                        // Special request mappings are keyed by SpecialRequestRPH, while requests
                        // receive RPHs 1, 2 and so on by position, so mapping "2" applies to the
                        // second request. A repeated mapping RPH throws and fails the reservation.
                        Dictionary<String, SpecialRequestMapping> specialRequestMappings = new Dictionary<string, SpecialRequestMapping>();
                        if (roomStay.TPA_Extensions != null)
                        {
                            TPAMapping tpaMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                            if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID)
                            {
                                foreach (SpecialRequestMapping requestMapping in tpaMapping.Items.Where(x => x is SpecialRequestMapping))
                                {
                                    if (!string.IsNullOrEmpty(requestMapping.SpecialRequestRPH)) specialRequestMappings.Add(requestMapping.SpecialRequestRPH, requestMapping);
                                }
                            }
                        }
                        int cont = 1;
                        SpecialRequestMapping rqMapping = null;
                        foreach (SpecialRequestTypeSpecialRequest resSpecialRequests in roomStay.SpecialRequests)
                        {
                            SpecialRequestInformation RequestChannel = new SpecialRequestInformation();
                            RequestChannel.RPH = cont.ToString();
                            RequestChannel.ChannelRequestCode = resSpecialRequests.RequestCode;
                            RequestChannel.ChannelRequestName = resSpecialRequests.Name;
                            specialRequestMappings.TryGetValue(RequestChannel.RPH, out rqMapping);
                            if (rqMapping != null)
                            {
                                RequestChannel.NhRequestCode = rqMapping.value;
                                RequestChannel.NhRequestName = rqMapping.name;
                            }
                            reservation.SpecialRequests.Add(RequestChannel);
                            cont++;
                        }
                    }
                    try
                    {
                        if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                        {
                            // Guest counts are keyed by AgeQualifyingCode. A repeated code or a
                            // non-numeric Count fails the reservation with
                            // ChannelReservationInvalidGuestCountInformation.
                            foreach (GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                reservation.GuestCount.Add(guestCount.AgeQualifyingCode, Int32.Parse(guestCount.Count));
                        }
                    }
                    catch (Exception e)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                        rese.ErrorMsg = e.Message;
                        throw e;
                    }
                    // Room rate mappings are keyed by RoomRateRPH and later looked up by the room
                    // rate's 1-based position in this stay. A repeated RPH fails the reservation
                    // with ChannelReservationInvalidRoomRateMapping.
                    Dictionary<String, RoomRateMapping> roomRateMappings = new Dictionary<string, RoomRateMapping>();
                    if (roomStay.TPA_Extensions != null && roomStay.TPA_Extensions.Items != null)
                    {
                        TPAMapping tpaMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
                        if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID)
                        {
                            // The entity and currency mappings apply to every room of the stay. An
                            // empty entity name keeps the name already on the clone.
                            EntityMapping eMapping = (EntityMapping)tpaMapping.Items.FirstOrDefault(x => x is EntityMapping);
                            if (eMapping != null)
                            {
                                reservation.NhEntityCode = eMapping.value;
                                if (!string.IsNullOrEmpty(eMapping.name)) reservation.NhEntityName = eMapping.name;
                            }
                            CurrencyMapping cuMapping = (CurrencyMapping)tpaMapping.Items.FirstOrDefault(x => x is CurrencyMapping);
                            if (cuMapping != null) reservation.NhCurrencyCode = cuMapping.value;
                            try
                            {
                                foreach (RoomRateMapping roomRateMapping in tpaMapping.Items.Where(x => x is RoomRateMapping))
                                {
                                    roomRateMappings.Add(roomRateMapping.RoomRateRPH, roomRateMapping);
                                }
                            }
                            catch (Exception e)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRoomRateMapping;
                                rese.ErrorMsg = e.Message;
                                throw e;
                            }
                        }
                    }
                    // Holds one builder per room type code, each with a clone that collects that
                    // room type's daily prices. A repeated room type code throws and fails the
                    // reservation.
                    roomReSer = new Dictionary<String, BuildRateInformation>();
                    if (roomStay.RoomTypes != null)
                    {
                        foreach (RoomTypeType roomType in roomStay.RoomTypes)
                        {
                            // Each room type gets its own clone of the room stay entry, so room
                            // names and comments do not carry over between types.
                            ChannelReservationInformation reseRate = reservation.CloneChannelReservationInformation();
                            if (!string.IsNullOrEmpty(roomType.InvBlockCode))
                            {
                                // An inventory block code is put in front of the comments as a
                                // group marker.
                                reseRate.Comments = "Group reservation: " + roomType.InvBlockCode + " " + reseRate.Comments;
                            }
                            if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name)) reseRate.ChannelRoomTypeName = roomType.RoomDescription.Name;
                            reseRate.ChannelRoomTypeCode = roomType.RoomTypeCode;
                            reseReservation = new BuildRateInformation();
                            reseReservation.Rese = reseRate;
                            int value = 1;
                            // An unparsable or missing unit count keeps the default of 1.
                            if (!Int32.TryParse(roomType.NumberOfUnits, out value)) value = 1;
                            // A count of zero or less is rejected. The count decides how many
                            // entries are cloned for this room type later.
                            if (value < 1)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                throw new Exception("Invalid room type number of units");
                            }
                            reseReservation.RoomCount = value;
                            roomReSer.Add(roomType.RoomTypeCode, reseReservation);

                        }
                    }
                    else
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                        rese.ErrorMsg = "RoomStay/RoomType tag not found";
                        throw new Exception("RoomStay/RoomType tag not found");
                    }
                    // Without RoomRates the rate loop is skipped, and the nightly price check
                    // below then rejects the stay, since no daily prices were recorded.
                    if (roomStay.RoomRates != null)
                    {
                        int index = 1;
                        int value = 1;
                        if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Length > 0)
                        {
                            foreach (RoomStayTypeRoomRatesRoomRate resRates in roomStay.RoomRates.RoomRate)
                            {
                                // A unit count that does not parse counts as 1.
                                if (!Int32.TryParse(resRates.NumberOfUnits, out value)) value = 1;
                                if (value < 1)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                    throw new Exception("Invalid room rate number of units");
                                }
                                roomReSer.TryGetValue(resRates.RoomTypeCode, out reseReservation);
                                if (reseReservation == null)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                    throw new Exception("Invalid room rate data");
                                }
                                // A room rate must book exactly as many units as its room type. A
                                // room type of 2 units with a rate of 1 unit is rejected.
                                if (value != reseReservation.RoomCount)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                    throw new Exception("Invalid room rate data");
                                }
                                //Adding services
                                if (!serviceAdded)
                                {
                                    if (roomStay.ServiceRPHs != null)
                                        foreach (ServiceRPHsTypeServiceRPH serviceRPH in roomStay.ServiceRPHs)
                                        {
                                            guestService = null;
                                            guestServices.TryGetValue(serviceRPH.RPH, out guestService);
                                            if (guestService == null)
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                                throw new Exception("Invalid RPH service");
                                            }
                                            if (guestService.PriceAfterTax == null)
                                            {
                                                if (guestService.PriceBeforeTax != null && roomTotalPriceAfterTax != null && roomTotalPriceBeforeTax != null)
                                                {
                                                    // Derives the after-tax price from the stay's ratio:
                                                    // stay totals of 220.00 after tax and 200.00 before
                                                    // tax turn a 50.00 service into 55.00, rounded to
                                                    // the service's decimal places. A before-tax stay
                                                    // total of 0 throws on the division.
                                                    guestService.PriceAfterTax = Decimal.Round(roomTotalPriceAfterTax.Value * guestService.PriceBeforeTax.Value / roomTotalPriceBeforeTax.Value, guestService.DecimalPlaces);
                                                }
                                                else
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                    rese.ErrorMsg = "Can´t obtain after tax service price";
                                                    throw new Exception("Can´t obtain after tax service price");
                                                }
                                            }
                                            reseReservation.Rese.Services.Add(guestService);
                                            guestServices.Remove(serviceRPH.RPH);
                                        }
                                    serviceAdded = true;
                                }
                                //Check dates
                                try
                                {
                                    // A failure while reading the room rate dates is reported as
                                    // ChannelReservationInvalidReservationDate.
                                    date = resRates.EffectiveDate.Date;
                                    propertyDate = resRates.ExpireDate.Date;
                                }
                                catch (Exception e)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                    rese.ErrorMsg = e.Message;
                                    throw e;
                                }
                                // Widens the room type's accepted date range to cover each of its
                                // room rates, across rate plans.
                                if (date.Date < reseReservation.MinDate) reseReservation.MinDate = date;
                                if (propertyDate.Date > reseReservation.MaxDate) reseReservation.MaxDate = propertyDate;
                                RatesInformation RatePlan = null;
                                if (String.IsNullOrEmpty(resRates.RatePlanCode))
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                    throw new Exception("Invalid rate plan information");
                                }
                                // Rates are grouped by rate plan code on the room type's clone. A
                                // plan seen for the first time starts as RoomOnly.
                                reseReservation.Rese.Rates.TryGetValue(resRates.RatePlanCode, out RatePlan);
                                if (RatePlan == null)
                                {
                                    RatePlan = new RatesInformation();
                                    reseReservation.Rese.Rates.Add(resRates.RatePlanCode, RatePlan);
                                    RatePlan.ChannelRatePlanCode = resRates.RatePlanCode;
                                    RatePlan.NHRatePlan = PMSRatePlans.RoomOnly;
                                    RatePlan.NhRatePlanCode = ((char)RatePlan.NHRatePlan).ToString();
                                    // The mapping is chosen by the room rate's position in the
                                    // stay, not by its plan code, and only when the plan is new
                                    // for this room type. It also overwrites room type, operator
                                    // and price rate codes on the clone.
                                    if (roomRateMappings.Count > 0)
                                    {
                                        RoomRateMapping rateMapping = null;
                                        roomRateMappings.TryGetValue(index.ToString(), out rateMapping);
                                        if (rateMapping != null)
                                        {
                                            reseReservation.Rese.NhOperatorCode = rateMapping.OperatorCode;
                                            reseReservation.Rese.NhOperatorName = rateMapping.OperatorName;
                                            reseReservation.Rese.NhPriceRateCode = rateMapping.PriceRateCode;
                                            reseReservation.Rese.NhPriceRateName = rateMapping.PriceRateName;
                                            RatePlan.NHRatePlan = GetPMSRatePlan(rateMapping.RatePlanCode);
                                            RatePlan.NhRatePlanCode = ((char)RatePlan.NHRatePlan).ToString();
                                            RatePlan.NhRatePlanName = RatePlan.NHRatePlan.ToString();
                                            RatePlan.NhPriceRateCode = rateMapping.PriceRateCode;
                                            RatePlan.NhPriceRateName = rateMapping.PriceRateName;
                                            reseReservation.Rese.NhRoomTypeCode = rateMapping.RoomTypeCode;
                                            reseReservation.Rese.NhRoomTypeName = rateMapping.RoomTypeName;

                                        }
                                    }
                                }
                                // Each rate prices its days from EffectiveDate to ExpireDate at
                                // the rate's after-tax total. A day outside the room type's range,
                                // or a day already priced, fails the reservation.
                                foreach (RateTypeRate rateType in resRates.Rates)
                                {
                                    try
                                    {
                                        date = rateType.EffectiveDate.Date;
                                        propertyDate = rateType.ExpireDate.Date;
                                    }
                                    catch (Exception e)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        rese.ErrorMsg = e.Message;
                                        throw e;
                                    }
                                    try
                                    {
                                        // The loop includes the expire date, so a rate from day 1
                                        // to day 3 prices three days, each at the same total.
                                        for (DateTime i = date; i <= propertyDate; i = i.AddDays(1))
                                        {
                                            if (i < reseReservation.MinDate || i > reseReservation.MaxDate)
                                                throw new Exception(string.Format("Invalid rate data, day {0} not include in roomrate period: {1} - {2} ", i.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture), reseReservation.MinDate.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture), reseReservation.MaxDate.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)));
                                            try
                                            {
                                                if (rateType.Total != null)
                                                {
                                                    ChannelRateTotalValueBeforeTax = null;
                                                    decimalPlaces = !string.IsNullOrEmpty(rateType.Total.DecimalPlaces) ? Int32.Parse(rateType.Total.DecimalPlaces) : 2;
                                                    if (rateType.Total.AmountBeforeTaxSpecified) ChannelRateTotalValueBeforeTax = rateType.Total.AmountBeforeTax;
                                                    // When only a before-tax rate is sent, the after-tax
                                                    // price is scaled by the stay's after/before ratio.
                                                    // Stay totals of 220.00 and 200.00 turn 100.00 into
                                                    // 110.00 at the rate's decimal places, and a zero
                                                    // before-tax rate gives 0.
                                                    if (rateType.Total.AmountAfterTaxSpecified) ChannelRateTotalValue = rateType.Total.AmountAfterTax;
                                                    else
                                                    {
                                                        if (roomTotalPriceAfterTax != null && roomTotalPriceBeforeTax != null && ChannelRateTotalValueBeforeTax != null)
                                                        {
                                                            if (ChannelRateTotalValueBeforeTax == (decimal)0) ChannelRateTotalValue = 0;
                                                            else
                                                            {
                                                                if (roomTotalPriceBeforeTax == (decimal)0)
                                                                {
                                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceReference;
                                                                    rese.ErrorMsg = "Can´t obtain after tax price";
                                                                    throw new Exception("Can´t obtain after tax price");
                                                                }
                                                                ChannelRateTotalValue = Decimal.Round(roomTotalPriceAfterTax.Value * ChannelRateTotalValueBeforeTax.Value / roomTotalPriceBeforeTax.Value, decimalPlaces);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceReference;
                                                            rese.ErrorMsg = "Can´t obtain after tax price";
                                                            throw new Exception("Can´t obtain after tax price");
                                                        }
                                                    }
                                                }
                                                else throw new Exception("Rate total not found");
                                            }
                                            catch (Exception e)
                                            {
                                                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                    rese.ErrorMsg = e.Message;
                                                }
                                                throw e;
                                            }
                                            // The same price is added to ResePriceValue for each
                                            // day, so ResePriceValue ends as the sum of the room's
                                            // daily prices.
                                            reseReservation.Rese.ChannelRoomPriceDate.Add(i, ChannelRateTotalValue);
                                            reseReservation.Rese.ResePriceValue += ChannelRateTotalValue;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                        rese.ErrorMsg = e.Message;
                                        throw e;
                                    }
                                    // Each rate is also kept as a single PriceDate span on its
                                    // rate plan.
                                    PriceDate priceDateItem = new PriceDate();
                                    priceDateItem.FromDate = date;
                                    priceDateItem.ToDate = propertyDate;
                                    priceDateItem.Price = ChannelRateTotalValue;
                                    RatePlan.Prices.Add(priceDateItem);
                                }
                                // Every day from the lowest effective date to the highest expire
                                // date must have a price. A gap between rates fails the
                                // reservation.
                                date = reseReservation.MinDate;
                                for (; date <= reseReservation.MaxDate; date = date.AddDays(1))
                                {
                                    if (!reseReservation.Rese.ChannelRoomPriceDate.ContainsKey(date))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                        rese.ErrorMsg = "Invalid room rate data for " + date.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                        throw new Exception(rese.ErrorMsg);
                                    }
                                }
                                index++;
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                            throw new Exception("Invalid room rate data");
                        }
                    }
                    // Checks that each room type's prices cover exactly the nights of its stay:
                    // from check-in to the day before check-out, or the check-in day alone when
                    // both dates match. A check-in on day 10 and a check-out on day 13 give
                    // totalDays 2 and need three daily prices, for days 10, 11 and 12.
                    foreach (KeyValuePair<String, BuildRateInformation> kv in roomReSer)
                    {
                        if (!kv.Value.Rese.CheckOut.Date.Equals(kv.Value.Rese.CheckIn.Date))
                        {
                            maxDate = kv.Value.Rese.CheckOut.Date.AddDays(-1);
                        }
                        else
                            maxDate = kv.Value.Rese.CheckIn.Date;
                        int totalDays = (maxDate.Date - kv.Value.Rese.CheckIn.Date).Days;
                        if (totalDays + 1 != kv.Value.Rese.ChannelRoomPriceDate.Count)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                            throw new Exception("Invalid room rate data");
                        }
                        date = kv.Value.Rese.CheckIn;
                        for (int i = 0; i <= totalDays; i++)
                        {
                            if (!kv.Value.Rese.ChannelRoomPriceDate.ContainsKey(date))
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                rese.ErrorMsg = "Invalid room rate data for " + date.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                throw new Exception(rese.ErrorMsg);
                            }
                            date = date.AddDays(1);
                        }
                        // One entry is cloned per unit. Services and their totals go only on the
                        // first unit of each room type, and each unit's room price is subtracted
                        // from the remaining difference and added to the running total.
                        for (int i = 0; i < kv.Value.RoomCount; i++)
                        {
                            ChannelReservationInformation reservationNumber = kv.Value.Rese.CloneChannelReservationInformation();
                            if (i == 0)
                            {
                                reservationNumber.Services = kv.Value.Rese.Services;
                                foreach (ServiceInformation service in reservationNumber.Services)
                                {
                                    // Each service is completed here once, against the first unit,
                                    // which gives undated services that unit's stay dates.
                                    decimal serviceTotalValue = UpdateServiceInformation(service, reservationNumber);
                                    roomTotalPriceBeforeTaxAdjust -= serviceTotalValue;
                                    dayValue += serviceTotalValue;
                                    reservationsTotalPrice += serviceTotalValue;
                                }
                            }
                            roomTotalPriceBeforeTaxAdjust -= reservationNumber.ResePriceValue;
                            reservationsTotalPrice += reservationNumber.ResePriceValue;
                            // Room codes number the entries across the whole reservation in
                            // creation order: 1, 2, 3 and so on.
                            reservationNumber.ChannelRoomReseCode = (result.Count + 1).ToString();
                            result.Add(reservationNumber);
                            newReservations.Add(reservationNumber);
                        }
                    }
                    ChannelReservationInformation reseAdjust = null;
                    // Reconciles the stay total with what was priced. A remainder within 0.01
                    // either way is passed to AdjustLastDayOfReservation for the stay's last
                    // entry. A larger remainder rescales every daily room price of the stay when
                    // the hotel's setting is DistributeDifference and the stay total is not 0;
                    // otherwise the reservation fails.
                    if (roomTotalPriceBeforeTaxAdjust != 0)
                    {
                        Dictionary<DateTime, decimal> datePrices = null;
                        // A stay total of 250.00 with rooms priced 100.00 and 149.99 leaves 0.01,
                        // which takes this branch.
                        if (Math.Abs(roomTotalPriceBeforeTaxAdjust) <= 0.01m)
                        {
                            reseAdjust = newReservations[newReservations.Count - 1];
                            AdjustLastDayOfReservation(reseAdjust, roomTotalPriceBeforeTaxAdjust);
                            reseAdjust.Comments = "Prices adjusted by integration service " + reseAdjust.Comments;
                            reservationsTotalPrice += roomTotalPriceBeforeTaxAdjust;
                        }
                        else if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference && roomTotalPriceAfterTax.GetValueOrDefault() != 0)
                        {
                            decimal totalRate = 0;
                            decimal rate = 0;
                            decimal totalServices;
                            // Room prices are scaled so that they add up to the stay total minus
                            // its services. Each day gets roomsTarget × dayPrice ÷ roomsTotal,
                            // rounded to 2 places: a target of 300.00 over days of 100.00 and
                            // 110.00 gives 142.86 and 157.14. When every price is 0, the target is
                            // split evenly over the days.
                            decimal roomsTotal = newReservations.Sum(x => x.ResePriceValue);
                            int roomsDays = newReservations.Sum(x => x.ChannelRoomPriceDate.Count);
                            decimal roomsTarget = roomTotalPriceAfterTax.GetValueOrDefault() - dayValue;
                            foreach (ChannelReservationInformation newReservation in newReservations)
                            {
                                datePrices = new Dictionary<DateTime, decimal>();
                                // Holds the room's previous price total, despite the name, before
                                // ResePriceValue is rebuilt from the new day rates.
                                totalServices = newReservation.ResePriceValue;
                                newReservation.ResePriceValue = 0;
                                foreach (KeyValuePair<DateTime, decimal> datePrice in newReservation.ChannelRoomPriceDate)
                                {
                                    if (roomsTotal == 0) rate = Decimal.Round(roomsTarget / (decimal)roomsDays, 2);
                                    else rate = Decimal.Round(roomsTarget * datePrice.Value / roomsTotal, 2);
                                    totalRate += rate;
                                    datePrices.Add(datePrice.Key, rate);
                                    newReservation.ResePriceValue += rate;
                                    rate = rate - datePrice.Value;
                                    // Only the change from the old day price goes into the running
                                    // total, which already holds the old price.
                                    reservationsTotalPrice += rate;
                                }
                                newReservation.ChannelRoomPriceDate = datePrices;
                                newReservation.Comments = "Prices adjusted by integration service " + newReservation.Comments;
                            }
                            // Rounding can leave cents over or under: a target of 100.00 over
                            // three equal days gives 33.33 each, so 0.01 goes to the last day of
                            // the last entry.
                            if (totalRate + dayValue != roomTotalPriceAfterTax.GetValueOrDefault())
                            {
                                roomTotalPriceBeforeTaxAdjust = roomTotalPriceAfterTax.GetValueOrDefault() - (totalRate + dayValue);
                                reseAdjust = newReservations[newReservations.Count - 1];
                                AdjustLastDayOfReservation(reseAdjust, roomTotalPriceBeforeTaxAdjust);
                                reseAdjust.Comments = "Prices adjusted by integration service " + reseAdjust.Comments;
                                reservationsTotalPrice += roomTotalPriceBeforeTaxAdjust;
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                            throw new Exception("Invalid room stay total price information");
                        }
                    }
                }
                //Adding Service General extra services
                if (guestServices.Count > 0)
                {
                    // Services not claimed by any room stay become general services of the first
                    // entry and count toward the total.
                    result[0].GeneralServices.AddRange(guestServices.Values);

                    foreach (ServiceInformation service in guestServices.Values)
                    {
                        decimal serviceTotalValue = UpdateServiceInformation(service, result[0]);
                        reservationsTotalPrice += serviceTotalValue;
                    }
                }
                //General price validation
                if (rese.ChannelGroupTotalPriceAfterTax != reservationsTotalPrice && _hotel.ActionWhenReservationTotalPriceError == EActionWhenTotalPriceError.Send_Reservation_With_Invalid_Total)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                    rese.ErrorMsg = "Invalid total price information";
                    throw new Exception("Invalid total price information");
                }
                foreach (ChannelReservationInformation resTotal in result)
                {
                    resTotal.ChannelGroupTotalPriceAfterTax = reservationsTotalPrice;
                    if (rese.ChannelGroupTotalPriceAfterTax != reservationsTotalPrice) resTotal.Comments = "Total price adjusted by integration service " + resTotal.Comments;
                }
            }
            catch (Exception e)
            {
                // The first recorded error wins. An exception with no error code set becomes
                // ChannelReservationsInvalidData with the exception text.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = e.Message;
                }
                // On failure the partial room entries are discarded and the template alone is
                // returned, so CreateReservationList records a group of one entry for this
                // reservation.
                result.Clear();
                result.Add(rese);
            }
            return result;
        }
        /// <summary>
        /// Maps the two channel error numbers known here to text. Any other number gives an empty
        /// string.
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
        /// Rebuilds ListRese and ListReseIndex from one retrieval reply. ListReseIndex maps the
        /// position of a reservation's first entry in ListRese to its entry count, so a two-room
        /// booking followed by a cancellation gives {0: 2, 2: 1}. Within each message, new
        /// reservations are read first, then modifications, then cancellations, whatever their
        /// order in the message.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            OTA_HotelGetMsgRS hotelResponse = (OTA_HotelGetMsgRS)retrieval;
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            if (hotelResponse.Items != null)
            {
                List<ChannelReservationInformation> resItem;
                foreach (OTA_HotelGetMsgRSMessages messages in hotelResponse.Items.Where(x => x is OTA_HotelGetMsgRSMessages))
                {
                    if (messages.Message != null)
                        foreach (MessageType message in messages.Message)
                        {
                            // Each channel reservation may expand to several entries, one per room
                            // unit, or to a single error entry.
                            foreach (OTA_HotelResNotifRQ hotelReservation in message.MessageContent.Where(x => x is OTA_HotelResNotifRQ))
                            {
                                if (hotelReservation.HotelReservations != null && hotelReservation.HotelReservations.HotelReservation != null)
                                {
                                    foreach(HotelReservationsTypeHotelReservation reservation in hotelReservation.HotelReservations.HotelReservation)
                                    {
                                        resItem = CreateChannelReservationInformation(reservation);
                                        ListReseIndex.Add(ListRese.Count, resItem.Count);
                                        ListRese.AddRange(resItem);
                                    }
                                }
                            }
                            foreach (HotelResModifyRequestType hotelReservation in message.MessageContent.Where(x => x is HotelResModifyRequestType))
                            {
                                if (hotelReservation.HotelResModifies != null && hotelReservation.HotelResModifies.HotelResModify != null)
                                {
                                    foreach (HotelResModifyTypeHotelResModify reservation in hotelReservation.HotelResModifies.HotelResModify)
                                    {
                                        resItem = CreateChannelReservationInformation(reservation);
                                        ListReseIndex.Add(ListRese.Count, resItem.Count);
                                        ListRese.AddRange(resItem);
                                    }
                                }
                            }
                            foreach (OTA_CancelRQ cancelReservation in message.MessageContent.Where(x => x is OTA_CancelRQ))
                            {
                                if (cancelReservation.UniqueID != null)
                                {
                                    // A cancellation carries only the channel code and time stamp.
                                    // It is listed even without a valid ID, with its error set, so
                                    // that it still gets a confirmation.
                                    ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
                                    rese.ChannelReseType = EReseType.Cancelled;
                                    rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;
                                    rese.ChannelHotelCode = _hotel.ChannelHotelCode;
                                    rese.ChannelHotelName = _hotel.ChannelHotelName;
                                    rese.ChannelRoomReseCode = "-1";
                                    rese.DateUpdate = DateTimeNow;
                                    // Uses the same ID rule as for new and modified reservations:
                                    // type UNIQUEIDTYPE and a context that is empty or
                                    // CrsConfirmNumber.
                                    foreach (OTA_CancelRQUniqueID uniqueID in cancelReservation.UniqueID)
                                        if ((string.IsNullOrEmpty(uniqueID.ID_Context) || uniqueID.ID_Context == CrsConfirmNumber) && uniqueID.Type == UNIQUEIDTYPE)
                                        {
                                            rese.ChannelReseCode = uniqueID.ID;
                                            break;
                                        }
                                    if (string.IsNullOrEmpty(rese.ChannelReseCode))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        rese.ErrorMsg = "Invalid reservation ID";
                                    }
                                    else
                                    {
                                        try
                                        {
                                            rese.ChannelReseDateTime = cancelReservation.TimeStamp;
                                        }
                                        catch(Exception e)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            rese.ErrorMsg = e.Message;
                                        }
                                    }
                                    ListReseIndex.Add(ListRese.Count, 1);
                                    ListRese.Add(rese);
                                }
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Builds the confirmation for one ListRese group, given as (first position, entry count).
        /// A cancellation gets an OTA_CancelRQ, a new reservation gets an OTA_HotelResNotifRQ, and
        /// any other type gets a modify request. On success the PMS number of every entry in the
        /// group is listed; on error a warning holding the error text is attached instead.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            object result = null;
            UniqueID_Type reseTypeID = new UniqueID_Type();
            // Uses the same literal type as UNIQUEIDTYPE's initial value. The ID is the channel
            // reservation code of the group's first entry.
            reseTypeID.Type = "14";
            reseTypeID.ID = ListRese[index.Key].ChannelReseCode;
            reseTypeID.ID_Context = CrsConfirmNumber;
            TPA_ExtensionsType warnings = null;
            // Warnings are built for an error, or for integration warnings with nonzero codes. An
            // error takes precedence, and its text also includes the ErrorMsg of each entry in the
            // group.
            if (ListRese[index.Key].ErrorCode != 0 || (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != 0)))
            {
                warnings = new TPA_ExtensionsType();
                WarningsType wts = new WarningsType();
                List<WarningType> lwt = new List<WarningType>();
                WarningType wt = null;
                if (ListRese[index.Key].ErrorCode != 0)
                {
                    wt = new WarningType();
                    wt.Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString());
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                        wt.Value = wt.Value + " " + ListRese[i].ErrorMsg;
                    lwt.Add(wt);
                }
                else
                {
                    foreach (IntegrationWarning ieWarning in ListRese[index.Key].Warnings.Values.Where(x => x.Code != 0))
                    {
                        lwt.Add(new WarningType() { Value = ChannelReservationInformation.GetErrorMsg(((int)ieWarning.Code).ToString()) });
                    }
                }
                wts.Warning = lwt.ToArray();
                warnings.Items = new object[] { wts };
            }
            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Cancelled)
            {
                result = new OTA_CancelRQ();
                ((OTA_CancelRQ)result).TimeStamp = DateTime.Now;
                ((OTA_CancelRQ)result).Version = 1;
                List<OTA_CancelRQUniqueID> uniqueRes = new List<OTA_CancelRQUniqueID>();
                OTA_CancelRQUniqueID newUniqueID = new OTA_CancelRQUniqueID();
                newUniqueID.Type = reseTypeID.Type;
                newUniqueID.ID = reseTypeID.ID;
                newUniqueID.ID_Context = reseTypeID.ID_Context;
                uniqueRes.Add(newUniqueID);
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    ChannelReservationInformation oreReseIdenti = null;
                    // Each entry adds its NhReseCode with the PmsConfirmNumber context, after the
                    // channel ID.
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        oreReseIdenti=ListRese[i];
                        newUniqueID = new OTA_CancelRQUniqueID();
                        newUniqueID.Type = "14";
                        newUniqueID.ID = oreReseIdenti.NhReseCode;
                        newUniqueID.ID_Context =PmsConfirmNumber;
                        uniqueRes.Add(newUniqueID);
                    }
                }
                else ((OTA_CancelRQ)result).TPA_Extensions = warnings;
                ((OTA_CancelRQ)result).UniqueID = uniqueRes.ToArray();
            }
            else 
            {
                ResGlobalInfoType resGlobalInfo = new ResGlobalInfoType();
                List<HotelReservationIDsTypeHotelReservationID> resIDs = new List<HotelReservationIDsTypeHotelReservationID>();
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    ChannelReservationInformation oreReseIdenti = null;
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        oreReseIdenti = ListRese[i];
                        HotelReservationIDsTypeHotelReservationID resIDsType = new HotelReservationIDsTypeHotelReservationID();
                        resIDsType.ResID_Type = "14";
                        resIDsType.ResID_Value = oreReseIdenti.NhReseCode;
                        resIDsType.ResID_Source = "Pms";
                        resIDsType.ResID_SourceContext = PmsConfirmNumber;
                        resIDs.Add(resIDsType);
                    }
                    resGlobalInfo.HotelReservationIDs = resIDs.ToArray();
                }
                // Any type other than New here, Modified included, is answered with a modify
                // request.
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.New)
                {
                    result = new OTA_HotelResNotifRQ();
                    ((OTA_HotelResNotifRQ)result).HotelReservations = new HotelReservationsType();
                    ((OTA_HotelResNotifRQ)result).TimeStamp = DateTime.Now;
                    ((OTA_HotelResNotifRQ)result).Version = 1;
                    List<HotelReservationsTypeHotelReservation> reservations = new List<HotelReservationsTypeHotelReservation>();
                    HotelReservationsTypeHotelReservation reservation = new HotelReservationsTypeHotelReservation();
                    reservation.UniqueID = new UniqueID_Type[] { reseTypeID };
                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        reservation.ResGlobalInfo = resGlobalInfo;
                        // A successful confirmation carries warnings only when some warning has a
                        // nonzero code.
                        if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != 0)) reservation.TPA_Extensions = warnings;
                    }
                    else reservation.TPA_Extensions = warnings;
                    reservations.Add(reservation);
                    ((OTA_HotelResNotifRQ)result).HotelReservations.HotelReservation = reservations.ToArray();
                }
                else
                {
                    result = new HotelResModifyRequestType();
                    ((HotelResModifyRequestType)result).HotelResModifies = new HotelResModifyType();
                    ((HotelResModifyRequestType)result).TimeStamp = DateTime.Now;
                    ((HotelResModifyRequestType)result).Version = 1;
                    List<HotelResModifyTypeHotelResModify> reservations = new List<HotelResModifyTypeHotelResModify>();
                    HotelResModifyTypeHotelResModify reservation = new HotelResModifyTypeHotelResModify();
                    reservation.UniqueID = new UniqueID_Type[] { reseTypeID };
                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        reservation.ResGlobalInfo = resGlobalInfo;
                        if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != 0)) reservation.TPA_Extensions = warnings;
                    }
                    else reservation.TPA_Extensions = warnings;
                    reservations.Add(reservation);
                    ((HotelResModifyRequestType)result).HotelResModifies.HotelResModify = reservations.ToArray();
                }
            }
            return result;
        }

        /// <summary>
        /// Sends one confirmation to the same URL as the pull and picks the post type from the
        /// object's runtime type, with new reservation as the default. Success needs HTTPPost to
        /// return true with no error text and a reply object. When the reply lists items, one of
        /// them must also be a SuccessType; a reply with no items keeps HTTPPost's result.
        /// Exceptions are traced and not rethrown.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            bool result = false;
            object objResult = null;
            string bcError = string.Empty;
            ECode errCode = ECode.None;
            ChannelComunicationBase.EPostType postType = ChannelComunicationBase.EPostType.NewBookingRQ;
            try
            {
                if (response is HotelResModifyRequestType)
                {
                    postType = ChannelComunicationBase.EPostType.ModifBookingRQ;
                }
                else if (response is OTA_CancelRQ)
                {
                    postType = ChannelComunicationBase.EPostType.CancelBookingRQ;
                }
                result = HTTPPost(UrlGuestCentricGetReservations, GetHotelReservationsTimeOut, response, postType, out objResult, out bcError, out errCode);
                if (result && string.IsNullOrEmpty(bcError) && objResult != null)
                {
                    if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    {
                        OTA_HotelResNotifRS hotelResponse = (OTA_HotelResNotifRS)objResult;
                        if (hotelResponse.Items != null)
                        {
                            result = hotelResponse.Items.Any(x => x is SuccessType);
                        }
                    }
                    else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    {
                        HotelResModifyResponseType hotelResponse = (HotelResModifyResponseType)objResult;
                        if (hotelResponse.Items != null)
                        {
                            result = hotelResponse.Items.Any(x => x is SuccessType);
                        }
                    }
                    else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    {
                        OTA_CancelRS hotelResponse = (OTA_CancelRS)objResult;
                        if (hotelResponse.Items != null)
                        {
                            result = hotelResponse.Items.Any(x => x is SuccessType);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", e);
            }
            return result;
        }

        #endregion Private Methods

        #region Private Classes
        /// <summary>
        /// Channel Reservation building class helper.
        /// </summary>
        private class BuildRateInformation
        {
            /// <summary>
            /// Min date for the price rate range
            /// </summary>
            public DateTime MinDate
            {
                get { return _minDate; }
                set { _minDate = value; }
            }
            /// <summary>
            /// Starts at MaxValue, so the first room rate's effective date lowers it on the first
            /// comparison.
            /// </summary>
            private DateTime _minDate = DateTime.MaxValue;

            /// <summary>
            /// Max date for the price rate range
            /// </summary>
            public DateTime MaxDate
            {
                get { return _maxDate; }
                set { _maxDate = value; }
            }
            /// <summary>
            /// Starts at MinValue, so the first room rate's expire date raises it on the first
            /// comparison.
            /// </summary>
            private DateTime _maxDate = DateTime.MinValue;

            /// <summary>
            /// Reservation by room
            /// </summary>
            public ChannelReservationInformation Rese { get; set; }

            /// <summary>
            /// Number of units booked for the room type; one entry is cloned per unit.
            /// </summary>
            public int RoomCount { get; set; }
            /// <summary>
            /// Mappings by room
            /// </summary>
            public Dictionary<String, RoomRateMapping> _roomRateMappings = new Dictionary<string, RoomRateMapping>();
            public Dictionary<String, RoomRateMapping> RoomRateMappings { get; set; }

        }
        #endregion Private Classes

        #region Protected Enumerations

        /// <summary>
        /// Profile types are compared as characters: Personal 49 is '1' and Business 51 is '3',
        /// matched against the first character of ProfileType.
        /// </summary>
        public enum EProfileType
        {
            Business = 51,
            Personal = 49
        }

        /// <summary>
        /// Matched against the first character of PhoneTechType. Only Voice, Fax and Mobile are
        /// read into the customer.
        /// </summary>
        public enum EPhoneTechType
        {
            Voice = 49, // '1'
            Data = 50, // '2';
            Fax = 51, // '3';
            Pager = 52, // '4';
            Mobile = 53, // '5';
            TTY = 54, // '6';
            Telex = 55, // '7';
            VoiceOverIP = 56, // '8';
        }

        /// <summary>
        /// Card types are matched by their first character, and only Credit is checked when reading
        /// guarantees.
        /// </summary>
        public enum ECardType
        {
            Credit = 49, // 1;
            Debit = 50, // 2;
            Central_Bill = 51, // 3
        }

        #endregion Protected Enumerations
    }
}
