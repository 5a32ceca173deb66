/*
 * Exports a hotel's PMS availability, restriction and price data to an external channel as
 * OTA_HotelAvailNotifRQ and OTA_HotelRatePlanNotifRQ messages, each wrapped in a SOAP envelope
 * with a WS-Security username token. BuilParticularMessage splits each PMS record into runs of
 * included week days and folds them into per-room, per-rate and per-meal-plan dictionaries that
 * hold one ExportPMSInfo per date. SendParticularData then regroups those days into periods and
 * turns them into AvailStatusMessage and RatePlan elements. It cuts them into messages of a
 * configured maximum size and registers each message as an ExternalRequest. SendMessageToChannel
 * serializes one request through SerializeObject, posts it and hands the reply to the response
 * analysis, which fills the error, communication and warning lists that GetErrors summarises. The
 * constructor fixes URLs, timeouts, element counts, period lengths, retries and parallelism from
 * the hotel's own settings, falling back to channel defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ExternalChannel.Data;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using ExternalChannelsCommon;

using ExternalChannel.DralaTec;
using WSCloudSupport.WSAlmeVoCloud;

using CommonTraceLog;
using GalreNex;
using System.Globalization;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific exporter built on ExportPMSDataGeneral. It supplies the overrides that the
    /// general export flow calls for credentials, message shape, per-day aggregation, message
    /// batching, posting and response classification. The per-hotel settings it needs are kept in
    /// the protected and private properties set once by the constructor and read during sending.
    /// </summary>
    public class CHN_FastbookingExportPMSData1 : ExportPMSDataGeneral
    {
        /// <summary>
        /// Time value written into a SetMinLOS element when the day's ArrivalMinLOS equals 1. A
        /// one-night minimum is sent as this fixed text rather than as the number the PMS gave.
        /// </summary>
        private const string DELETEMINLOS = "1";
        /// <summary>
        /// Time value written into a SetMaxLOS element when the day's ArrivalMaxLOS equals
        /// DEFAULTMAXLOS from the base class. A specific maximum is sent as its own number instead.
        /// </summary>
        private const string DELETEMAXLOS = "0";
        /// <summary>
        /// Decimal places declared on filler prices that FillBasePriceElement emits when no PMS
        /// price exists for an occupancy count and a fill price is configured. Real PMS prices
        /// carry their own DecimalPlaces instead.
        /// </summary>
        protected const string DECIMALPLACES = "2"; 

        /// <summary>
        /// Password placed in the wsse:Password element of every SOAP envelope through
        /// GetComunicationPassword. The constructor takes it from the channel defaults for every
        /// hotel, with no per-hotel override.
        /// </summary>
        protected string FixPasswordComunication
        {
            get;
            set;
        }
       

        /// <summary>
        /// The hotel's channel code doubles as the wsse:Username. SerializeObject XML-escapes it
        /// before inserting it into the envelope. The same code is also sent as HotelCode in both
        /// message types.
        /// </summary>
        protected override string GetComunicationUser()
        {
            return _hotel.ChannelHotelCode;
        }
        protected override string GetComunicationPassword()
        {
           return FixPasswordComunication;
        }
        /// <summary>
        /// Timeout given to CommunicatorPost for price posts. GetExternalAsyncTimeout also uses it
        /// when it computes the overall async wait.
        /// </summary>
        protected int PricesTimeOut
        {
            get;
            set;
        }


        /// <summary>
        /// Timeout given to CommunicatorPost for availability and restriction posts.
        /// GetExternalAsyncTimeout also takes it into account.
        /// </summary>
        protected int AvailabilityTimeOut
        {
            get;
            set;
        }


        /// <summary>
        /// Upper bound on AvailStatusMessage elements per OTA_HotelAvailNotifRQ. SendParticularData
        /// compares its running counter with == after incrementing from 1. A value of 0 or below
        /// therefore never triggers a split, and each room-rate group then goes out as a single
        /// message.
        /// </summary>
        private int MaxMessageAvailabilityElementCount  
        {
            get;
            set;
        }
        /// <summary>
        /// Upper bound on RatePlan elements per OTA_HotelRatePlanNotifRQ. It is compared with == in
        /// the same way, so 0 or a negative value leaves each price group in one message.
        /// </summary>
        private int MaxMessagePriceElementCount
        {
            get;
            set;
        }
        /// <summary>
        /// Endpoint for availability and restriction posts. It is either the hotel's
        /// SendAvailability URL or the channel default when the hotel has none or has an empty one.
        /// </summary>
        protected string UrlExportHotelAvailability
        {
            get;
            set;
        }
        /// <summary>
        /// Endpoint for price posts, used by SendMessageToChannel and ExportRateFromFile. It is the
        /// hotel's SendPrices URL when non-empty, otherwise the default.
        /// </summary>
        protected string UrlExportHotelPrices
        {
            get;
            set;
        }


        /// <summary>
        /// Length in days of the price export periods. When it is above 0, SendParticularData
        /// builds a period list and appends a period key to each price grouping key, so days in
        /// different periods land in different groups and so in different messages. At 0 or below,
        /// no period split is made.
        /// </summary>
        protected int PricePeriodDaysCount
        {
            get;
            set;
        }
        /// <summary>
        /// Length in days of the availability and restriction export periods. It works like
        /// PricePeriodDaysCount but applies to the AvailStatusMessage grouping.
        /// </summary>
        protected int AvailabilityPeriodDaysCount
        {
            get;
            set;
        }
        /// <summary>
        /// Retry count returned to the base class through GetCommunicationRetry.
        /// </summary>
        protected int MaxCommunicationRetry
        {
            get;
            set;
        }
        /// <summary>
        /// Number of parallel external calls returned to the base class through
        /// GetExternalAsyncQuantity.
        /// </summary>
        protected int FastbookingAsyncQuantity
        {
            get;
            set;
        }

     
        /// <summary>
        /// Resolves every setting with the hotel value first and the channel default second. For
        /// the nullable numbers, HasValue decides, so a hotel value of 0 is kept rather than
        /// replaced by the default.
        /// </summary>
        public CHN_FastbookingExportPMSData1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // Start empty so that a missing SpecificUrls map falls through to the defaults. The
            // IsNullOrEmpty checks below also treat the null that TryGetValue leaves for an absent
            // key as "use the default".
            string urlAvailStatusMessage = string.Empty;
            string urlRateMessage = string.Empty;


            // The lookups run only when the hotel has at least one specific URL. Example: a map
            // holding only SendPrices gives a hotel-specific price URL and the default
            // availability URL.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out urlAvailStatusMessage);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendPrices, out urlRateMessage);

            }

            // An empty string stored for the hotel counts the same as no entry, so the default
            // endpoint is used.
            UrlExportHotelAvailability = !string.IsNullOrEmpty(urlAvailStatusMessage) ? urlAvailStatusMessage : defaultConfigurations.UrlExportAvailability;
            UrlExportHotelPrices = !string.IsNullOrEmpty(urlRateMessage) ? urlRateMessage : defaultConfigurations.UrlExportPrices;
            
            // GetValueOrDefault here only unwraps a value already known to exist. Example: a hotel
            // timeout of 0 stays 0 even if the default is larger.
            AvailabilityTimeOut = hotel.AvailabilityTimeOut.HasValue ? hotel.AvailabilityTimeOut.GetValueOrDefault() : defaultConfigurations.TimeOutExportAvailability;
            PricesTimeOut = hotel.PriceTimeOut.HasValue ? hotel.PriceTimeOut.GetValueOrDefault() : defaultConfigurations.TimeOutExportPrices;


            // These counts feed the == split tests in SendParticularData, so the hotel can tune
            // message size without touching the defaults.
            MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount.HasValue ? hotel.MaxAvailElementCount.GetValueOrDefault() : defaultConfigurations.AvailabilityMessageElementCount; 
            MaxMessagePriceElementCount = hotel.MaxPriceElementCount.HasValue ? hotel.MaxPriceElementCount.GetValueOrDefault() : defaultConfigurations.PricesMessageElementCount;

             // The period lengths decide whether SendParticularData builds period lists at all,
             // since the lists are created only for values above 0.
             AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount.HasValue ? hotel.AvailabilityMaxPeriodDaysCount.GetValueOrDefault() : defaultConfigurations.AvailabilityPeriodDaysCount;
             PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount.HasValue ? hotel.PriceMaxPeriodDaysCount.GetValueOrDefault() : defaultConfigurations.PricesPeriodDaysCount;

            // There is no hotel-level password, unlike the other settings here.
            FixPasswordComunication = defaultConfigurations.FixPasswordComunication;

             // Both values are exposed to the base class through the GetCommunicationRetry and
             // GetExternalAsyncQuantity overrides.
             MaxCommunicationRetry = hotel.ExportCommunicationRetry.HasValue ? hotel.ExportCommunicationRetry.GetValueOrDefault() : defaultConfigurations.MaxCommunicationRetry;
             FastbookingAsyncQuantity = hotel.ExportExternalAsyncQuantity.HasValue ? hotel.ExportExternalAsyncQuantity.GetValueOrDefault() : defaultConfigurations.ThreadExternalAsyncQuantity;
        }
        
        /// <summary>
        /// Posts an already-built file to the price endpoint as a RateUpdateRQ through the base
        /// HttpPostFromFile. The parsed response object and the raw channel text are discarded, so
        /// the caller only learns whether the post succeeded.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {
            #region exportar
            object httpPostResult = null;
            string channelResponse;
            bool exportReturn = HttpPostFromFile(exportFile, UrlExportHotelPrices, ChannelComunicationBase.EPostType.RateUpdateRQ, out httpPostResult, out channelResponse);
            #endregion exportar

            return exportReturn;
        }
        #region -- SerializeObject / Post Request/Response
        /// <summary>
        /// Turns an OTA request object into the full SOAP text that is posted. Post types other
        /// than availability and rate updates leave the serializer null, and the method then
        /// returns an empty string.
        /// </summary>
        protected override string SerializeObject(Object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string result = string.Empty;
            string echoToken = string.Empty;            
            
            XmlSerializer xsSubmit = null;
            XmlDocument xdoc = new XmlDocument();


            // The serializer type must match the runtime type of requestObj. The casts further
            // down read EchoToken from the same object and would throw on a mismatch.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                xsSubmit = new XmlSerializer(typeof(FastbookingMessages.OTA_HotelAvailNotifRQ));
            else  if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                xsSubmit = new XmlSerializer(typeof(FastbookingMessages.OTA_HotelRatePlanNotifRQ));

            if (xsSubmit != null)
           {
			    #region -- serialize a memory Stream
                // Serializes to memory, then reads the XML back as text and loads it into an
                // XmlDocument. This lets the method take the root element alone through OuterXml
                // and drop the XML declaration the serializer writes, which could not appear
                // inside the SOAP body.
                MemoryStream ms = new MemoryStream();

                xsSubmit.Serialize(ms, requestObj);
                // Without rewinding, ReadToEnd would start at the end of the stream and return an
                // empty string, and LoadXml would then throw.
                ms.Position = 0;
                StreamReader reader = new StreamReader(ms);
                string str = reader.ReadToEnd();
                xdoc.LoadXml(str);
			    #endregion

                // The root element is looked up by name. If it is not found, the node stays null
                // and the method returns an empty string instead of an envelope.
                XmlNode messageFastbookingHotelMessageNode = null;
                if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                {
                    // The request's EchoToken becomes the RequestId attribute of the SOAP Body.
                    // For availability messages it comes from the export process id set in
                    // CreateAvailabilityMessage.
                    messageFastbookingHotelMessageNode = xdoc["OTA_HotelAvailNotifRQ"];
                    echoToken = ((FastbookingMessages.OTA_HotelAvailNotifRQ)requestObj).EchoToken;                    
                }
                else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                {
                    messageFastbookingHotelMessageNode = xdoc["OTA_HotelRatePlanNotifRQ"];
                    echoToken = ((FastbookingMessages.OTA_HotelRatePlanNotifRQ)requestObj).EchoToken;                    
                }

                // The envelope is built only around a root element that was found. Otherwise
                // result keeps its initial empty value.
                if (messageFastbookingHotelMessageNode != null)
                {
                    // The SOAP envelope is built by string concatenation; the user and password
                    // are XML-escaped, the echo token goes in without escaping. The TimeStamp
                    // attribute uses local time.
                    result = @"<soap-env:Envelope xmlns:soap-env=""http://schemas.xmlsoap.org/soap/envelope/""> <soap-env:Header>    <wsse:Security xmlns:wsse=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"""
                       + @" xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" soap:mustUnderstand=""1"">      <wsse:UsernameToken>        <wsse:Username>"
                       + System.Security.SecurityElement.Escape(GetComunicationUser())
                       + @"</wsse:Username>       <wsse:Password Type=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText"">"
                       + System.Security.SecurityElement.Escape(GetComunicationPassword())
                       + @"</wsse:Password>     </wsse:UsernameToken>   </wsse:Security> </soap-env:Header> <soap-env:Body RequestId="""
                       + echoToken
                       + @""" TimeStamp=""" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + @""" >"
                       + messageFastbookingHotelMessageNode.OuterXml
                       + @" </soap-env:Body></soap-env:Envelope>";
                }
            }
            // The caller posts this text as-is. SendMessageToChannel passes it straight to
            // CommunicatorPost.Call.
            return result;
        }
        /// <summary>
        /// Parses a SOAP reply back into the OTA response type that matches the request. LoadXml
        /// throws on text that is not XML. The method returns null for unknown post types or when
        /// GetBodyElement cannot find the expected element under Envelope and Body.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            xdoc.LoadXml(responseObj);
            XmlNode xNodeResult = null;
            Object messageResult = null;
            
            string serializeObj = String.Empty;

            XmlSerializer xsSubmit = null;
            // Each branch pairs a serializer with the element name it extracts, so the XML handed
            // to Deserialize always has the root the serializer expects.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                xsSubmit = new XmlSerializer(typeof(FastbookingMessages.OTA_HotelAvailNotifRS));
                xNodeResult = GetBodyElement("soap-env:Envelope", "soap-env:Body", "OTA_HotelAvailNotifRS", xdoc);

                if (xNodeResult != null)
                {
                    serializeObj = xNodeResult.OuterXml;
                }
     
            }
            else  if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                xsSubmit = new XmlSerializer(typeof(FastbookingMessages.OTA_HotelRatePlanNotifRS));
                // The body element is located by the soap-env prefixes used in the reply, which
                // GetBodyElement in the base class resolves.
                xNodeResult = GetBodyElement("soap-env:Envelope", "soap-env:Body", "OTA_HotelRatePlanNotifRS", xdoc);

                if (xNodeResult != null)
                {
                    serializeObj = xNodeResult.OuterXml;
                    // If the extracted OTA_HotelRatePlanNotifRS text contains no "xmlns" anywhere,
                    // the OTA namespace is added as the default on its opening tag before
                    // deserializing. Any xmlns on a child element also skips the insertion. The
                    // availability reply gets no such adjustment.
                    if (serializeObj.IndexOf("xmlns") < 0)
                        serializeObj = serializeObj.Replace("<OTA_HotelRatePlanNotifRS", "<OTA_HotelRatePlanNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\" ");
                    
                }
            }


            UTF8Encoding encoding = new UTF8Encoding();


            // Deserialization runs only when a serializer was chosen and an element was found. In
            // every other case the method returns null, which the analysis methods treat as a
            // missing SuccessType.
            if (xsSubmit != null && !string.IsNullOrEmpty(serializeObj))
            {
                // The bytes are UTF-8 and the stream starts at position 0, so Deserialize reads
                // the whole element.
                MemoryStream ms = new MemoryStream((encoding.GetBytes(serializeObj)));
                XmlTextWriter output = new XmlTextWriter(ms, System.Text.Encoding.UTF8); 
                messageResult = xsSubmit.Deserialize(ms);
            }

            return messageResult;
        }
        #endregion -- SerializeObject / Post Request/Response

      
        #region BuilParticularMessage

        /// <summary>
        /// Builds the length-of-stay candidates for the NH model request. Restrictions yields
        /// MinLOS then MaxLOS, ArrivalMinLOS only MinLOS, and ArrivalMaxLOS only MaxLOS. Each
        /// candidate is arrival-date based. Any other element type returns an object whose array is
        /// empty rather than null.
        /// </summary>
        protected override ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates
            GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates  nhLengthsOfStayCandidates = new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> nhRestrictions = new List<ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {

                nhRestrictions.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true

                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {

                nhRestrictions.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true

                });
            }

            // The array is assigned even when no candidate was added, so callers see zero
            // candidates rather than a null array.
            nhLengthsOfStayCandidates.LengthOfStayCandidate = nhRestrictions.ToArray();

            return nhLengthsOfStayCandidates;
        }

        /// <summary>
        /// Same selection as the NH variant, for the HTML5 model. The ArrivalMinLOS branch uses the
        /// enum member Item10 and the ArrivalMaxLOS branch uses Item11. The Restrictions type gets
        /// both, in that order.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates
           GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            var html5LengthsOfStayCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> html5Restrictions = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                html5Restrictions.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.Item10,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true

                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {

                html5Restrictions.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.Item11,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true

                });
            }
            
            html5LengthsOfStayCandidates.LengthOfStayCandidate = html5Restrictions.ToArray();
            return html5LengthsOfStayCandidates;
        }


        /// <summary>
        /// Same selection as the NH variant, for the Cloud model types. MinLOS comes before MaxLOS
        /// when both are requested.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates
          GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates nhLengthsOfStayCandidates = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> nhRestrictions = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {

                nhRestrictions.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true

                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {

                nhRestrictions.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true

                });
            }

            nhLengthsOfStayCandidates.LengthOfStayCandidate = nhRestrictions.ToArray();

            return nhLengthsOfStayCandidates;
        }


        /// <summary>
        /// Inspects the NH length-of-stay reply. For each requested concept the reply leaves out,
        /// it queues a Restrictions record carrying DELETELENGTHOFSTAY, so that the concept is
        /// exported with that value. Nothing is queued unless the reply is marked arrival-date
        /// based. Example: type Restrictions with a reply that lists only MinLOS queues one
        /// RPArriveMaxNights record.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, ExternalChannel.DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> pmsDatasInserted = new List<PMSDataInfo>();

            // Both the Specified flag and the value must be true. A reply without ArrivalDateBased
            // adds nothing, even if the LengthOfStay entries are missing.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    // A null LengthOfStay array counts as missing every type, so both concepts are
                    // queued when the element type is Restrictions.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)) 
                    {
                        // Currency and two other slots are passed as null and the text fields as
                        // empty. The record carries only the codes, dates, week days and the
                        // delete value.
                        pmsDatasInserted = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights,
                             DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                             pmsVirtualAvailabilityCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                             null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                       
                        // The new records go into the shared PMSDataInformation list, which
                        // OptimizePMSDataInformation later filters and BuilParticularMessage turns
                        // into export days.
                        PMSDataInformation.AddRangeSafe(pmsDatasInserted);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    // The MinLOS check is independent of the MaxLOS one above, so a reply missing
                    // both can queue two records for the same codes and dates.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)) 
                    {
                        pmsDatasInserted = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights,
                           DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                           pmsVirtualAvailabilityCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                           null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                       
                        PMSDataInformation.AddRangeSafe(pmsDatasInserted);
                    }
                }
            }

        
        }

        /// <summary>
        /// HTML5 counterpart of InsertNHDeleteLenthOfStayElementsByType. Item11 is matched in the
        /// ArrivalMaxLOS branch and Item10 in the ArrivalMinLOS branch, consistent with
        /// GetHTML5LengthsOfStayCandidates.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> pmsDatasInserted = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    // A null LengthOfStay or the absence of an Item11 entry queues the
                    // maximum-nights reset record.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Item11)) 
                    {
                        pmsDatasInserted = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights,
                             DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                             pmsVirtualAvailabilityCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                             null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                       
                        PMSDataInformation.AddRangeSafe(pmsDatasInserted);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    // A null LengthOfStay or the absence of an Item10 entry queues the
                    // minimum-nights reset record.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Item10))
                    {
                        pmsDatasInserted = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights,
                           DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                           pmsVirtualAvailabilityCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                           null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                       
                        PMSDataInformation.AddRangeSafe(pmsDatasInserted);
                    }
                }
            }

        }

        /// <summary>
        /// Cloud counterpart of the same logic. It matches the MaxLOS and MinLOS members of the
        /// Cloud enum and queues RPArriveMaxNights or RPArriveMinNights records with
        /// DELETELENGTHOFSTAY.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> pmsDatasInserted = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    // A missing MaxLOS, or a null array, triggers the maximum-nights record.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsDatasInserted = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights,
                             DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                             pmsVirtualAvailabilityCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                             null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                       
                        PMSDataInformation.AddRangeSafe(pmsDatasInserted);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    // A missing MinLOS, or a null array, triggers the minimum-nights record.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)) 
                    {
                        pmsDatasInserted = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights,
                           DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                           pmsVirtualAvailabilityCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                           null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                       
                        PMSDataInformation.AddRangeSafe(pmsDatasInserted);
                    }
                }
            }
        }


        /// <summary>
        /// Returns true for this channel. The base class decides what this flag changes in its
        /// analysis of price responses.
        /// </summary>
        protected override bool AnalizePriceResponseWithPersons()
        {
            return true;
        }

        /// <summary>
        /// Per-person prices are keyed including person counts, and every other price type without
        /// them. A null ChannelRatePriceType is compared as the enum's default value.
        /// </summary>
        protected override string GetPriceKey(PMSData pmsData)
        {
            if (pmsData.ChannelRatePriceType.GetValueOrDefault() == ERatePriceType.PricePerPerson)
                return GetPriceKeyWithPersons(pmsData);
            else
                return GetPriceKeyWithoutPersons(pmsData);
        }
       
               
        /// <summary>
        /// Builds the guest-count part of a PMS price request. Per-room rates get only
        /// IsPerRoom=true. Otherwise, when HasExportPriceRequirements is set and MaxAdults is
        /// known, one entry is added per adult count with code "10" and per child count with code
        /// "8". The method returns null when neither case applies.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
    
			ExternalChannel.DralaTec.GuestCountType guestCountType = null;

            if (pmsData.ChannelRatePriceType.GetValueOrDefault() == ERatePriceType.PricePerRoom)
            {
                guestCountType = new ExternalChannel.DralaTec.GuestCountType();
                guestCountType.IsPerRoomSpecified = true;
                guestCountType.IsPerRoom = true;
            }
            else
            {
                if (pmsData.HasExportPriceRequirements)
                {
                    List<ExternalChannel.DralaTec.GuestCountTypeGuestCount> guestCountList = new List<ExternalChannel.DralaTec.GuestCountTypeGuestCount>();
                    if (pmsData.MaxAdults.HasValue)
                    {
                        // Adult counts start at 1 when no minimum is set. The child loop runs
                        // only when MaxChilds is set.
                        for (int adultPerson = pmsData.MinAdults.HasValue ? pmsData.MinAdults.GetValueOrDefault() : 1; adultPerson <= pmsData.MaxAdults.Value; adultPerson++)
                        {
							// Example: MinAdults unset, MaxAdults 3, MinChilds 0, MaxChilds 2
							// yields adult counts 1, 2, 3 and child counts 0, 1, 2, for six
							// GuestCount entries.
							guestCountList.Add(new ExternalChannel.DralaTec.GuestCountTypeGuestCount(){ AgeQualifyingCode = "10", Count = adultPerson });
                        }

                        // With MinChilds unset and MaxChilds 2, the child counts are 1 and 2. A
                        // MinChilds above MaxChilds yields no child entries.
                        for (int childPerson = pmsData.MinChilds.HasValue ? pmsData.MinChilds.GetValueOrDefault() : 1; pmsData.MaxChilds.HasValue && childPerson <= pmsData.MaxChilds.Value; childPerson++)
                        {
							guestCountList.Add(new ExternalChannel.DralaTec.GuestCountTypeGuestCount(){ AgeQualifyingCode = "8", Count = childPerson });
                        }

                        // The list can be empty, for example with MaxAdults 0, MinAdults unset and
                        // no MaxChilds. The method then returns null instead of an empty
                        // GuestCountType.
                        if (guestCountList.Any())
                        {
                            guestCountType = new ExternalChannel.DralaTec.GuestCountType();
                            guestCountType.GuestCount = guestCountList.ToArray();
                        }
                    }
                }
            }
            return guestCountType;
        }
        #endregion BuilParticularMessage

        #region OptimizePMSDataOptimizePMSDataInformation

        /// <summary>
        /// Folds one PMS record into the per-day export structure. First it expands a partial
        /// week-day mask into contiguous runs of included days. Then it stores availability,
        /// restrictions or prices on one ExportPMSInfo per date, in a bucket chosen by room, rate
        /// plan and meal plan, and records the run in DataToExport.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            List<PMSDataInfo> outPmsDatas = new List<PMSDataInfo>();

            #region descomponer datos en días concretos

            // The mask is indexed by DayOfWeek, so position 0 is Sunday and position 6 is
            // Saturday. A full mask passes the record through untouched, including its original
            // dates.
            if (pmsData.WeekDays == "1111111")
                outPmsDatas.Add(pmsData);
            else
            {
                PMSDataInfo tempPMSData = null;
                bool includePeriod = false;
                bool newincludePeriod = false;
               
                // Example: mask "0111110" over one Sunday-to-Saturday week. Sunday opens an
                // excluded run. Monday switches it to an included run. Saturday closes the
                // included run at Friday and opens an excluded run. The output is one record
                // covering Monday to Friday with mask "1111111".
                for(DateTime date = pmsData.FromDate.Date; date <= pmsData.ToDate.Date; date = date.AddDays(1))
                {
                    newincludePeriod = pmsData.WeekDays[(int)date.DayOfWeek] == '1';
	                if (tempPMSData == null)
	                {
                        // Each run is a clone of the source record with a full mask, because the
                        // excluded days are now simply outside its dates.
                        tempPMSData = pmsData.Clone();
                        tempPMSData.WeekDays = "1111111";
                        tempPMSData.FromDate = date.Date;
                        includePeriod = pmsData.WeekDays[(int)date.DayOfWeek] == '1';
	                }
	                else 
	                {
                       // A new run starts only when inclusion flips. Consecutive days with the
                       // same flag stay in one run.
                       if (includePeriod != newincludePeriod)
                       {
                            if (includePeriod)
                            {
                                // An included run ends on the day before the flip. An excluded run
                                // is discarded without being added.
                                tempPMSData.ToDate = date.AddDays(-1);    
                                outPmsDatas.Add(tempPMSData);
                            }
                            tempPMSData = pmsData.Clone();
                            tempPMSData.WeekDays = "1111111";
                            tempPMSData.FromDate = date.Date;
                            includePeriod = pmsData.WeekDays[(int)date.DayOfWeek] == '1';
                       }
	                    
	                }
                }

                // The last run is closed at the source ToDate and kept only if it is an included
                // run. A FromDate after ToDate skips the loop, so nothing is output.
                if (tempPMSData != null & includePeriod)
                {
                    tempPMSData.ToDate = pmsData.ToDate.Date;
                    outPmsDatas.Add(tempPMSData);
                }
        
            }

            #endregion descomponer datos en días concretos

            ExportData roomData = null;
            ExportPMSInfo ExportPMSData = null;
            
            Dictionary<DateTime, ExportPMSInfo> roomRatePMSInfoByDate = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> roomRateRegimenPMSInfoByDate = null;
                      
            int availability;
            int errorCode = 0;
            
            // Generar estructura departamentada en habitaciones y tarifas
            foreach (PMSDataInfo pmsDataInfo in outPmsDatas)
            {
                                
                // Records the channel does not export for this concept are skipped entirely,
                // including the DataToExport entry.
                if (ValidExportConceptByChannel(pmsDataInfo))
                {

                    // Room buckets are keyed by ChannelRoomTypeCode. A null code makes the
                    // dictionary lookup throw.
                    _exportPMSDataByRoom.TryGetValue(pmsDataInfo.ChannelRoomTypeCode, out roomData);
                    if (roomData == null)
                    {
                        roomData = new ExportData();
                        _exportPMSDataByRoom.Add(pmsDataInfo.ChannelRoomTypeCode, roomData);
                    }
                  

                    // Hay datos de disponibilidad a nivel de habitación (RTInventory) tambien se ponen datos de MinNight,MaxNight por LOS, CTA, CTD (RPArriveMinNights, RPArriveMaxNights , RPArrive, RPDepart)
                    if (string.IsNullOrEmpty(pmsDataInfo.ChannelRatePlanCode))
                    {          
                        roomRatePMSInfoByDate = roomData.RoomData;                       
                    }
                    else
                    {
                        // Bucket choice: with no rate plan, the day goes to RoomData. With a rate
                        // plan and no meal plan, it goes to RoomRateData[rate]. With both, it goes
                        // to RoomRateRegimenData[rate][meal]. SendParticularData reads room-level
                        // buckets for availability only, and rate buckets for every concept.
                        if (string.IsNullOrEmpty(pmsDataInfo.ChannelMealPlanCode))
                        {
                            roomData.RoomRateData.TryGetValue(pmsDataInfo.ChannelRatePlanCode, out roomRatePMSInfoByDate);
                            if (roomRatePMSInfoByDate == null)
                            {
                                roomRatePMSInfoByDate = new Dictionary<DateTime, ExportPMSInfo>();
                                roomData.RoomRateData.Add(pmsDataInfo.ChannelRatePlanCode, roomRatePMSInfoByDate);
                            }
                        }
                        else
                        {
                            roomData.RoomRateRegimenData.TryGetValue(pmsDataInfo.ChannelRatePlanCode, out roomRateRegimenPMSInfoByDate);
                            if (roomRateRegimenPMSInfoByDate == null)
                            {
                                roomRateRegimenPMSInfoByDate = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                roomData.RoomRateRegimenData.Add(pmsDataInfo.ChannelRatePlanCode, roomRateRegimenPMSInfoByDate);
                            }

                            roomRateRegimenPMSInfoByDate.TryGetValue(pmsDataInfo.ChannelMealPlanCode, out roomRatePMSInfoByDate);
                            if (roomRatePMSInfoByDate == null)
                            {
                                roomRatePMSInfoByDate = new Dictionary<DateTime, ExportPMSInfo>();
                                roomRateRegimenPMSInfoByDate.Add(pmsDataInfo.ChannelMealPlanCode, roomRatePMSInfoByDate);
                            }
                        }
                    }

                    // Each day of the run is visited separately. The ExportPMSInfo for a date is
                    // created on first use by CreateExportPMSInfo, and later records for the same
                    // date update it in place.
                    for (DateTime pmsDataInfoDay = pmsDataInfo.FromDate.Date; pmsDataInfoDay <= pmsDataInfo.ToDate.Date; pmsDataInfoDay = pmsDataInfoDay.AddDays(1))
                    {

                        roomRatePMSInfoByDate.TryGetValue(pmsDataInfoDay, out ExportPMSData);

                        if (ExportPMSData == null)
                        {
                            
                            ExportPMSData = CreateExportPMSInfo(pmsDataInfoDay, pmsDataInfo);
                            roomRatePMSInfoByDate.Add(pmsDataInfoDay, ExportPMSData);                            
                        }

                    
                        // The availability concept is tested first, then restrictions, then
                        // prices. A record therefore contributes to exactly one of them.
                        if (ExportAvailabilityConceptByChannel(pmsDataInfo))
                        {
                            // int.Parse throws if the transformed value is not an integer. The
                            // error code returned by TransformAvailabilityValue is not checked
                            // here.
                            availability = int.Parse(TransformAvailabilityValue(pmsDataInfo.ValuePMS, out errorCode));
                            // The smallest availability seen for a date wins. Example: records
                            // with 5 and then 3 rooms for the same day leave 3, and a later 4 does
                            // not raise it.
                            if (!ExportPMSData.Availability.HasValue || availability < ExportPMSData.Availability.GetValueOrDefault())
                                ExportPMSData.Availability = availability;
                        }   

                        else if (ExportRestrictionsConceptByChannel(pmsDataInfo))
                        {
                            // Length-of-stay and close restrictions are applied to the same day
                            // object by the base class, so one record can set both kinds.
                            ProcessLOSRestrictions(ExportPMSData, pmsDataInfo);
                            ProcessCloseRestrictions(ExportPMSData, pmsDataInfo);
                        }
                        else if (ExportPricesConceptByChannel(pmsDataInfo))
                        {
                            // Se recogen los datos con mayor número de ocupantes.
                            if (ExportPMSData.Price == null || !ExportPMSData.Price.Any() || (pmsDataInfo.MaxAdults.HasValue && pmsDataInfo.MaxChilds.HasValue
                                                                                         && (pmsDataInfo.MaxAdults.Value > ExportPMSData.MaxAdults.GetValueOrDefault()
                                                                                         || pmsDataInfo.MaxChilds.Value > ExportPMSData.MaxChilds.GetValueOrDefault())))
                            {
                                // The day takes the record's prices when it has none yet, or when
                                // the record has both MaxAdults and MaxChilds set and either one
                                // exceeds the stored value. Example: stored 2 adults and 0
                                // children, new record 2 adults and 1 child, so the prices are
                                // replaced. A record missing either maximum never replaces
                                // existing prices.
                                ExportPMSData.Price = pmsDataInfo.ListOccupancyPrice;
                                ExportPMSData.TaxIncluded = pmsDataInfo.PMSTaxIncluded;
                                ExportPMSData.FixedTaxIncluded = pmsDataInfo.PMSFixedTaxIncluded;
                                ExportPMSData.Currency = pmsDataInfo.ChannelCurrencyCode;
                                ExportPMSData.ExportElementAction = pmsDataInfo.ExportElementAction;
                                ExportPMSData.RatePriceType = pmsDataInfo.RatePriceType;
                                ExportPMSData.MinAdults = pmsDataInfo.MinAdults;
                                ExportPMSData.MaxAdults = pmsDataInfo.MaxAdults;
                                ExportPMSData.MinChilds = pmsDataInfo.MinChilds;
                                ExportPMSData.MaxChilds = pmsDataInfo.MaxChilds;
                                ExportPMSData.ExtraAdults = pmsDataInfo.ExtraAdults;
                                ExportPMSData.ExtraChilds = pmsDataInfo.ExtraChilds; 
                            }
                        }
                    }

                    // Each exported run, not the unsplit source record, is queued in DataToExport
                    // with itself as the particular element.
                    DataToExport.Add( new ChannelDataToExport()
                                        {
                                          ElemenType = pmsDataInfo.ElemenType,
                                          ParticularElementMessage = pmsDataInfo
                                      });
                }
            }
                
        }

        /// <summary>
        /// Rebuilds PMSDataInformation in a fixed order: availability first, then restrictions,
        /// then prices. Records of any other element type are dropped. In RoomBasedAllotment mode,
        /// availability records are also reduced to one per room, date range, value and week day.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            List<PMSDataInfo> optimizedPMSInfo = new List<PMSDataInfo>();

            if (_hotel.AvailabilityExportType == EFastbookingExportType.RoomBasedAllotment)
            {
                List<PMSDataInfo> optiPMSInfoRel = new List<PMSDataInfo>();
                // Only availability records are deduplicated. Restriction and price records are
                // appended later without any check.
                optiPMSInfoRel.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

                Dictionary<string, PMSDataInfo> optimizedAvailabilityInfoKey = new Dictionary<string, PMSDataInfo>();

                string optimizeAvailKey = String.Empty;
                foreach (PMSDataInfo optPMSInfo in optiPMSInfoRel)
                {
                    if (_hotel.AvailabilityExportType == EFastbookingExportType.RoomBasedAllotment)
                        optPMSInfo.ChannelRatePlanCode = String.Empty;

                    // Empty codes and values become "_" in the key. Example: two availability
                    // records for room DBL under different rate plans, with the same dates, value
                    // 4 and week day, produce the same key once the rates are blanked.
                    optimizeAvailKey = (!string.IsNullOrEmpty(optPMSInfo.ChannelRoomTypeCode) ? optPMSInfo.ChannelRoomTypeCode : "_") + "|"
                                     + (!string.IsNullOrEmpty(optPMSInfo.ChannelRatePlanCode) ? optPMSInfo.ChannelRatePlanCode : "_") + "|"
                                     + optPMSInfo.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|"
                                     + optPMSInfo.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|"
                                     + (!string.IsNullOrEmpty(optPMSInfo.ValuePMS) ? optPMSInfo.ValuePMS : "_") + "|"
                                     + optPMSInfo.WeekDay.ToString();

                    // The first record with a given key is kept and later duplicates are
                    // discarded, so the input order decides which one survives.
                    if (!optimizedAvailabilityInfoKey.ContainsKey(optimizeAvailKey))
                    {
                        optimizedAvailabilityInfoKey.Add(optimizeAvailKey, optPMSInfo);
                        optimizedPMSInfo.Add(optPMSInfo);
                    }
                }
            }
            else
                optimizedPMSInfo.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));
            
            optimizedPMSInfo.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            optimizedPMSInfo.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));
            // The shared list is replaced as a whole with the reordered and filtered records.
            PMSDataInformation.AssignSafe(optimizedPMSInfo);            
        }



        #endregion OptimizePMSDataOptimizePMSDataInformation

        #region SendParticularData

        /// <summary>
        /// Creates a bare AvailStatusMessage for one day period. All seven week days are switched
        /// on because BuilParticularMessage already cut the dates to included days. FromDate and
        /// ToDate must be set, since .Value throws on null.
        /// </summary>
        private FastbookingMessages.AvailStatusMessageType CreateGenericAvailStatusMessageType(ExportPMSInfo gcPMSInfo)
        {

            var statusMessage = new FastbookingMessages.AvailStatusMessageType();
            statusMessage.StatusApplicationControl = new FastbookingMessages.StatusApplicationControlType()
                {
                    MonSpecified = true,
                    Mon = true,
                    TueSpecified = true,
                    Tue = true,
                    WedsSpecified = true,
                    Weds = true,
                    ThurSpecified = true,
                    Thur = true,
                    FriSpecified = true,
                    Fri = true,
                    SatSpecified = true,
                    Sat = true,
                    SunSpecified = true,
                    Sun = true
                };
            // Dates are written as yyyy-MM-dd with the invariant culture, so the output does not
            // depend on the server locale.
            statusMessage.StatusApplicationControl.Start = gcPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            statusMessage.StatusApplicationControl.End = gcPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            
            // Room-level entries have no Rate and so carry no RatePlanCode. Rate-level entries
            // carry both codes.
            if (!string.IsNullOrEmpty(gcPMSInfo.Room))
                statusMessage.StatusApplicationControl.InvTypeCode = gcPMSInfo.Room;

            if (!string.IsNullOrEmpty(gcPMSInfo.Rate))
                statusMessage.StatusApplicationControl.RatePlanCode = gcPMSInfo.Rate;

            return statusMessage;
            
        }
        /// <summary>
        /// Adds one restriction concept to the avail-status elements, grouped by room-rate key
        /// (plus period key when periods are used) and then by message key. Where the concept
        /// allows it, the concept is merged into an existing element of the matching list instead
        /// of adding a new one.
        /// </summary>
        private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, 
            Dictionary<string, Dictionary<string, List<FastbookingMessages.AvailStatusMessageType>>> availStatusMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<FastbookingMessages.AvailStatusMessageType>> availStatusMessages = null;
            List<FastbookingMessages.AvailStatusMessageType> availStatusMessageList = null;
            FastbookingMessages.AvailStatusMessageType availStatusMessageType = null;
            string availStatusRoomRateKey = string.Empty;

            foreach (ExportPMSInfo gcPMSInfo in elementPMSByPeriod)
            {
                availStatusRoomRateKey = gcPMSInfo.AvailStatusRoomRateKey;
                // With a period list, the period containing FromDate is appended to the group key.
                // The same room and rate in two periods then end up in separate messages.
                if (exportPeriodList != null)
                    availStatusRoomRateKey = gcPMSInfo.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, gcPMSInfo.FromDate.Value);
                availStatusMessagesByRoomRate.TryGetValue(availStatusRoomRateKey, out availStatusMessages);

                if (availStatusMessages == null)
                {
                    availStatusMessages = new Dictionary<string, List<FastbookingMessages.AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(availStatusRoomRateKey, availStatusMessages);
                }

                availStatusMessages.TryGetValue(gcPMSInfo.AvailStatusMessageKey, out availStatusMessageList);
                if (availStatusMessageList == null)
                {
                    availStatusMessageList = new List<FastbookingMessages.AvailStatusMessageType>();
                    availStatusMessages.Add(gcPMSInfo.AvailStatusMessageKey, availStatusMessageList);
                }

                availStatusMessageType = null;

                foreach (FastbookingMessages.AvailStatusMessageType currAvailStatusMessageType in availStatusMessageList)
                {
                    // Reuse rules: RPClosed takes the first element in the list without a
                    // RestrictionStatus, which may be one created for availability. Arrival and
                    // departure closes never reuse an element. Min and max nights take the first
                    // element that already has LengthsOfStay.
                    switch (exportConcept)
                    {
                        case EDataUpdateType.RPClosed:
                            if (currAvailStatusMessageType.RestrictionStatus == null)
                                availStatusMessageType = currAvailStatusMessageType;
                            break;
                        case EDataUpdateType.RPArriveClosed:
                        case EDataUpdateType.RPDepartureClosed:
                            break;
                        case EDataUpdateType.RPArriveMinNights:
                        case EDataUpdateType.RPArriveMaxNights:
                            if (currAvailStatusMessageType.LengthsOfStay != null)
                                availStatusMessageType = currAvailStatusMessageType;
                            break;
                    }

                    if (availStatusMessageType != null)
                    {
                        break;
                    }
                }

                // When no element qualifies, a fresh generic element is appended. Arrival and
                // departure closes therefore always produce their own element.
                if (availStatusMessageType == null)
                {
                    availStatusMessageType = CreateGenericAvailStatusMessageType(gcPMSInfo);
                    availStatusMessageList.Add(availStatusMessageType);
                }
                
                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:
                        // A new RestrictionStatus replaces any the element already had. This is
                        // why arrival and departure closes do not share an element.
                        availStatusMessageType.RestrictionStatus = new FastbookingMessages.AvailStatusMessageTypeRestrictionStatus()
                            {
                                StatusSpecified = true
                            };

                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = false;
                            // Close.Value is safe here because SendParticularData passes only days
                            // filtered on Close.HasValue. The same holds for CloseArrival and
                            // CloseDeparture below.
                            availStatusMessageType.RestrictionStatus.Status = (gcPMSInfo.Close.Value) ? FastbookingMessages.AvailabilityStatusType.Close : FastbookingMessages.AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            // Arrival and departure closes name the restriction kind. A plain
                            // close leaves RestrictionSpecified false, so the status applies to
                            // the whole entry.
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageType.RestrictionStatus.Restriction = FastbookingMessages.AvailStatusMessageTypeRestrictionStatusRestriction.Arrival;
                            availStatusMessageType.RestrictionStatus.Status = (gcPMSInfo.CloseArrival.Value) ? FastbookingMessages.AvailabilityStatusType.Close : FastbookingMessages.AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageType.RestrictionStatus.Restriction = FastbookingMessages.AvailStatusMessageTypeRestrictionStatusRestriction.Departure;
                            availStatusMessageType.RestrictionStatus.Status = (gcPMSInfo.CloseDeparture.Value) ? FastbookingMessages.AvailabilityStatusType.Close : FastbookingMessages.AvailabilityStatusType.Open;

                        }
                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:

                        if (availStatusMessageType.LengthsOfStay == null)
                        {
                            availStatusMessageType.LengthsOfStay = new FastbookingMessages.LengthsOfStayType();
                        }

                        // The existing entries are copied into a list and the array is rebuilt,
                        // because arrays cannot grow. Example: MinNights followed by MaxNights on
                        // the same key gives one element with SetMinLOS and SetMaxLOS.
                        List<FastbookingMessages.LengthsOfStayTypeLengthOfStay> lengthsOfStayTypeLengthOfStay = new List<FastbookingMessages.LengthsOfStayTypeLengthOfStay>();
                        if (availStatusMessageType.LengthsOfStay.LengthOfStay != null && availStatusMessageType.LengthsOfStay.LengthOfStay.Any())
                            lengthsOfStayTypeLengthOfStay = availStatusMessageType.LengthsOfStay.LengthOfStay.ToList();

                        var newLOS = new FastbookingMessages.LengthsOfStayTypeLengthOfStay()
                            {
                                MinMaxMessageTypeSpecified = true
                            };
                        lengthsOfStayTypeLengthOfStay.Add(newLOS);
                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // Example: ArrivalMinLOS 3 is sent as "3", and ArrivalMinLOS 1 as
                            // DELETEMINLOS. The day always has a value here because of the
                            // HasValue filter in SendParticularData.
                            newLOS.Time = (gcPMSInfo.ArrivalMinLOS.GetValueOrDefault(1) != 1) ? gcPMSInfo.ArrivalMinLOS.Value.ToString() : DELETEMINLOS;
                            newLOS.MinMaxMessageType = FastbookingMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS;
                        }
                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            // Example: an ArrivalMaxLOS equal to DEFAULTMAXLOS is sent as
                            // DELETEMAXLOS, and any other value as its own number.
                            newLOS.Time = (gcPMSInfo.ArrivalMaxLOS.GetValueOrDefault(DEFAULTMAXLOS) != DEFAULTMAXLOS) ? gcPMSInfo.ArrivalMaxLOS.Value.ToString() : DELETEMAXLOS;
                            newLOS.MinMaxMessageType = FastbookingMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS;
                        }

                        availStatusMessageType.LengthsOfStay.LengthOfStay = lengthsOfStayTypeLengthOfStay.ToArray();
                        break;
                }
            }
        }
        /// <summary>
        /// Adds availability counts to the same two-level grouping used for restrictions. Unlike
        /// AnalyzeIncludeOnAvailStatusMessage, it never merges and appends a fresh element for
        /// every period entry.
        /// </summary>
        private void IncludeQuantityPeriods(List<ExportPMSInfo> quantityByPeriod, 
                                            Dictionary<string, Dictionary<string, List<FastbookingMessages.AvailStatusMessageType>>> availStatusMessagesByRoomRate, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<FastbookingMessages.AvailStatusMessageType>> availStatusMessages = null;
            List<FastbookingMessages.AvailStatusMessageType> availStatusMessageList = null;
            FastbookingMessages.AvailStatusMessageType availStatusMessageType = null;
            string availStatusRoomRateKey = string.Empty;           

            
            foreach (ExportPMSInfo quantityPMSInfo in quantityByPeriod)
            {
                availStatusRoomRateKey = quantityPMSInfo.AvailStatusRoomRateKey;
                // The key is built exactly as in AnalyzeIncludeOnAvailStatusMessage. Availability
                // and restrictions for the same room, rate and period therefore share one group
                // and are batched into the same messages.
                if (exportPeriodList != null)
                    availStatusRoomRateKey = quantityPMSInfo.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, quantityPMSInfo.FromDate.Value);
                availStatusMessagesByRoomRate.TryGetValue(availStatusRoomRateKey, out availStatusMessages);
                
                if (availStatusMessages == null)
	            {
                    availStatusMessages = new Dictionary<string, List<FastbookingMessages.AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(availStatusRoomRateKey, availStatusMessages);
	            }

                availStatusMessages.TryGetValue(quantityPMSInfo.AvailStatusMessageKey, out availStatusMessageList);
                if (availStatusMessageList == null)
                {
                    availStatusMessageList = new List<FastbookingMessages.AvailStatusMessageType>();
                    availStatusMessages.Add(quantityPMSInfo.AvailStatusMessageKey, availStatusMessageList);
                }

                // Siempre se inserta un nuevo elemento
                availStatusMessageType = CreateGenericAvailStatusMessageType(quantityPMSInfo);
                // BookingLimit is set as AdjustLimit with the count as text. An entry without
                // Availability carries only its dates and codes.
                if (quantityPMSInfo.Availability.HasValue)
                {
                    availStatusMessageType.BookingLimitMessageTypeSpecified = true;
                    availStatusMessageType.BookingLimitMessageType = FastbookingMessages.AvailStatusMessageTypeBookingLimitMessageType.AdjustLimit;
                    availStatusMessageType.BookingLimit = quantityPMSInfo.Availability.Value.ToString();
                }
                availStatusMessageList.Add(availStatusMessageType);
            }
        }

        /// <summary>
        /// Creates an empty availability notification for the hotel. The caller fills
        /// AvailStatusMessage later. channelMessageId and TransactionId are two separate new GUIDs.
        /// The EchoToken comes from the export process id, not from the message, and its TimeStamp
        /// is in UTC.
        /// </summary>
        protected FastbookingMessages.OTA_HotelAvailNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            channelMessageId = Guid.NewGuid();

            FastbookingMessages.OTA_HotelAvailNotifRQ availabilityMessage = new FastbookingMessages.OTA_HotelAvailNotifRQ();
            availabilityMessage.Version = 2.0M;
            availabilityMessage.TransactionId = Guid.NewGuid().ToHex();
            // SendParticularData uses this EchoToken as the MessageIdentifier and as the key of
            // ExternalRequestListByIdentifier. SerializeObject sends it as the SOAP Body
            // RequestId.
            availabilityMessage.EchoToken = ExportMessageInformation.ExportProcessID.ToHex();
            availabilityMessage.TimeStampSpecified = true;
            availabilityMessage.TimeStamp = DateTime.UtcNow;

            availabilityMessage.AvailStatusMessages = new FastbookingMessages.OTA_HotelAvailNotifRQAvailStatusMessages();

            List<FastbookingMessages.AvailStatusMessageType> availStatusMessageList = new List<FastbookingMessages.AvailStatusMessageType>();

            availabilityMessage.AvailStatusMessages.ChainCode = _hotel.ChannelHotelChainCode;
            availabilityMessage.AvailStatusMessages.ChainName = _hotel.ChannelHotelChainName;
            availabilityMessage.AvailStatusMessages.HotelCode = _hotel.ChannelHotelCode;                
            availabilityMessage.AvailStatusMessages.HotelName = _hotel.ChannelHotelName;

            return availabilityMessage;
        }
        
        /// <summary>
        /// Age qualifying code written on adult and per-room price elements.
        /// ParticularGetGuestCount writes the same values as literals and does not read these
        /// properties, so overriding them changes only the price messages.
        /// </summary>
        protected virtual string ADULTCODE { get { return "10"; } }
        /// <summary>
        /// Age qualifying code written on child price elements by FillBasePriceElement.
        /// </summary>
        protected virtual string CHILDCODE { get { return "8"; } }

        /// <summary>
        /// Crea mensajes básicos de precios 
        /// </summary>
        private FastbookingMessages.HotelRatePlanType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            // The plan and its single Rate carry the same dates and currency. The Rate also names
            // the room through InvTypeCode.
            FastbookingMessages.HotelRatePlanType hotelRatePlanType = new FastbookingMessages.HotelRatePlanType();

            DateTime now = DateTime.Today.Date;

            hotelRatePlanType.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            hotelRatePlanType.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            hotelRatePlanType.CurrencyCode = chPMSInfo.Currency;
            hotelRatePlanType.RatePlanCode = chPMSInfo.Rate;

            // Exactly one Rate is created per RatePlan, so each day period of a room, rate and
            // meal plan becomes one RatePlan element.
            hotelRatePlanType.Rates = new FastbookingMessages.HotelRatePlanTypeRate[1];
            hotelRatePlanType.Rates[0] = new FastbookingMessages.HotelRatePlanTypeRate()
            {
                InvTypeCode = chPMSInfo.Room,
                Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                CurrencyCode = chPMSInfo.Currency
            };
            

            // Prices are attached only when the day has a price list and its action is not Delete.
            // A Delete day goes out with dates and codes and no BaseByGuestAmts.
            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && chPMSInfo.ExportElementAction != EExportElementAction.Delete)
            {
                // A one-element placeholder is set first and replaced only if at least one price
                // is built. Otherwise that empty placeholder stays in the message.
                hotelRatePlanType.Rates[0].BaseByGuestAmts = new FastbookingMessages.RateUploadTypeBaseByGuestAmt[1];
                hotelRatePlanType.Rates[0].BaseByGuestAmts[0] = new FastbookingMessages.RateUploadTypeBaseByGuestAmt();

                List<FastbookingMessages.RateUploadTypeBaseByGuestAmt> prices = new List<FastbookingMessages.RateUploadTypeBaseByGuestAmt>();

                // Per-room rates use the first occupancy price flagged IsPerRoom. If there is
                // none, no amount is produced.
                if (chPMSInfo.RatePriceType.GetValueOrDefault() == ERatePriceType.PricePerRoom)
                {
                    OccupancyPrice occupation = chPMSInfo.Price.FirstOrDefault(x => x.IsPerRoom);

                    if (occupation != null)
                    {
                        FastbookingMessages.RateUploadTypeBaseByGuestAmt price = BuildBaseByRoomAmt(chPMSInfo, occupation);
                        prices.Add(price);
                    }
                }
                else
                {
                    // Per-person rates list adults first and then children, each across the range
                    // FillBasePriceElement computes from the PMS prices and the hotel's mapping.
                    FillBasePriceElement(chPMSInfo, prices, EOcupancyType.Adult, chPMSInfo.MinAdults, chPMSInfo.MaxAdults, _hotel.FillAdultPrice);
                    FillBasePriceElement(chPMSInfo, prices, EOcupancyType.Child, chPMSInfo.MinChilds, chPMSInfo.MaxChilds, _hotel.FillChildPrice);

                }

                if (prices.Any()) hotelRatePlanType.Rates[0].BaseByGuestAmts = prices.ToArray();
            }

            return hotelRatePlanType;
        }

        /// <summary>
        /// Builds one amount for a whole room. FixedTaxIncluded and TaxIncluded must be set, since
        /// .Value throws on null. Example: PriceBeforeTax 100, Price 110 and FixedTax 2 with both
        /// flags true give 102 before tax and 112 after. With both flags false, both amounts are
        /// 100.
        /// </summary>
        private FastbookingMessages.RateUploadTypeBaseByGuestAmt BuildBaseByRoomAmt(ExportPMSInfo chPMSInfo, OccupancyPrice occupation)
        {
            FastbookingMessages.RateUploadTypeBaseByGuestAmt price = new FastbookingMessages.RateUploadTypeBaseByGuestAmt();
            price.CurrencyCode = chPMSInfo.Currency;
            price.AmountAfterTaxSpecified = true;
            price.AmountBeforeTaxSpecified = true;
            // The fixed tax is added to the before-tax amount only when FixedTaxIncluded is true.
            price.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? occupation.PriceBeforeTax + occupation.FixedTax : occupation.PriceBeforeTax;
            price.AmountAfterTax = chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? occupation.Price + occupation.FixedTax : occupation.Price      // Precio e impuestos incluidos
                                                                           : chPMSInfo.FixedTaxIncluded.Value ? occupation.PriceBeforeTax + occupation.FixedTax : occupation.PriceBeforeTax;   // Precio incluido + todos los impuestos que no están incluidos
            price.DecimalPlaces = occupation.DecimalPlaces.ToString();
            price.NumberOfGuests = "1"; // RatePriceType.PerRoom  = El precio corresponde a la habitación indistintamente de los pax
            price.AgeQualifyingCode = ADULTCODE;

            return price;
        }


        /// <summary>
        /// Appends one BaseByGuestAmt per person count of one occupancy type, across a range that
        /// merges the PMS price counts with the mapping limits. When fillPrice is set, counts with
        /// no PMS price are filled with it. Without fillPrice, those counts are skipped.
        /// </summary>
        protected void FillBasePriceElement(ExportPMSInfo chPMSInfo, List<FastbookingMessages.RateUploadTypeBaseByGuestAmt> prices, EOcupancyType occupancyType, int? mappingMinPerson, int? mappingMaxPerson, decimal? fillPrice)
        {

            FastbookingMessages.RateUploadTypeBaseByGuestAmt price = null;

            // Mapeo de precios en PMS                             
            int minCount = 0;
            // The PMS minimum is the lowest OcupancyCount priced for this type, or 0 when no price
            // of that type exists.
            if (chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Any())
                minCount = chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Min(y => y.OcupancyCount);

            // Si el mapping de ocupación es inferior al mínimo de PMS y hay que rellenar precios le asignamos el inferior de Channel.
            if (mappingMinPerson.HasValue && (mappingMinPerson.Value >= minCount || (mappingMinPerson.Value < minCount && fillPrice.HasValue)))
                minCount = mappingMinPerson.Value;
            
            int maxCount = 0;
            if (chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Any())
                maxCount = chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Max(y => y.OcupancyCount);

            // Si el mapping de ocupación es superior al máximo de PMS y hay que rellenar precios le asignamos el superior de Channel.
            if (mappingMaxPerson.HasValue && (mappingMaxPerson.Value <= maxCount || (mappingMaxPerson.Value > maxCount && fillPrice.HasValue)))
                maxCount = mappingMaxPerson.Value;

            int perPerson = 0;
            OccupancyPrice occupation = null;
            // Nothing is emitted unless the maximum is positive and not below the minimum. With no
            // PMS prices of this type and no fill price, a positive mapping maximum leaves the
            // maximum at 0.
            if (maxCount > 0 && maxCount >= minCount)
            {
                perPerson = minCount;
                while (perPerson <= maxCount)
                {
                    occupation = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == perPerson);
                    
                    // Within the range, a count without a PMS price is skipped unless a fill price
                    // exists.
                    if (occupation != null || fillPrice.HasValue) // Aunque no exista precio publicamos 
                    {
                        price = new FastbookingMessages.RateUploadTypeBaseByGuestAmt();
                        prices.Add(price);
                        price.CurrencyCode = chPMSInfo.Currency;
                        price.AmountAfterTaxSpecified = true;
                        price.AmountBeforeTaxSpecified = true;
                        price.NumberOfGuests = perPerson.ToString(); 
                        // Enum value 0 gets ADULTCODE and any other value CHILDCODE.
                        price.AgeQualifyingCode = (int)occupancyType == 0 ? ADULTCODE : CHILDCODE;
                        if (occupation != null)
                        {
                            price.DecimalPlaces = occupation.DecimalPlaces.ToString();
                            // The amounts follow the same tax rules as BuildBaseByRoomAmt, applied
                            // to this count's occupancy price.
                            price.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? occupation.PriceBeforeTax + occupation.FixedTax : occupation.PriceBeforeTax;
                            price.AmountAfterTax = chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? occupation.Price + occupation.FixedTax : occupation.Price      // Precio e impuestos incluidos
                                                                                           : chPMSInfo.FixedTaxIncluded.Value ? occupation.PriceBeforeTax + occupation.FixedTax : occupation.PriceBeforeTax;   // Precio incluido + todos los impuestos que no están incluidos
                        }
                        else
                        {
                            // A filler price carries the same value before and after tax, with
                            // DECIMALPLACES as its precision.
                            price.DecimalPlaces = DECIMALPLACES;
                            price.AmountBeforeTax = fillPrice.Value;
                            price.AmountAfterTax = fillPrice.Value;
                        }
                    }
        
                    perPerson++;
                }
            }
        }


        /// <summary>
        /// Groups RatePlan elements by room-rate key (plus period key) and then by the regimen
        /// message key. A fresh element is always appended, with no merging.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, 
            Dictionary<string, Dictionary<string, List<FastbookingMessages.HotelRatePlanType>>> rateMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<FastbookingMessages.HotelRatePlanType>> rateMessages = null;
            List<FastbookingMessages.HotelRatePlanType> rateMessageList = null;
            FastbookingMessages.HotelRatePlanType rateMessageType = null;
            string rateMessageRoomRateKey = string.Empty;

            foreach (ExportPMSInfo chPMSInfo in elementPMSByPeriod)
            {
                rateMessageRoomRateKey = chPMSInfo.AvailStatusRoomRateKey;
                if (exportPeriodList != null)
                    rateMessageRoomRateKey = chPMSInfo.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, chPMSInfo.FromDate.Value);

                rateMessagesByRoomRate.TryGetValue(rateMessageRoomRateKey, out rateMessages);

                if (rateMessages == null)
                {
                    rateMessages = new Dictionary<string, List<FastbookingMessages.HotelRatePlanType>>();
                    rateMessagesByRoomRate.Add(rateMessageRoomRateKey, rateMessages);
                }

                // The second-level key is AvailStatusRegimenMessageKey rather than
                // AvailStatusMessageKey, so that meal-plan variants of a rate stay in separate
                // lists.
                rateMessages.TryGetValue(chPMSInfo.AvailStatusRegimenMessageKey, out rateMessageList);
                if (rateMessageList == null)
                {
                    rateMessageList = new List<FastbookingMessages.HotelRatePlanType>();
                    rateMessages.Add(chPMSInfo.AvailStatusRegimenMessageKey, rateMessageList);
                }

                rateMessageType = CreateGenericRateMessageType(chPMSInfo);
                rateMessageList.Add(rateMessageType);
            }
        }

        /// <summary>
        /// Creates an empty rate plan notification for the hotel. The caller fills RatePlan later.
        /// TransactionIdentifier comes from the new channelMessageId, so it differs for every price
        /// message. Its TimeStamp uses local time.
        /// </summary>
        protected FastbookingMessages.OTA_HotelRatePlanNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            FastbookingMessages.OTA_HotelRatePlanNotifRQ priceMessage = new FastbookingMessages.OTA_HotelRatePlanNotifRQ()
            {
                Version = 2.0M,
                TimeStampSpecified = true, 
                TimeStamp = DateTime.Now,                
               
            };
        
            channelMessageId = Guid.NewGuid();
            priceMessage.TransactionIdentifier = channelMessageId.ToHex();
            priceMessage.RatePlans = new FastbookingMessages.OTA_HotelRatePlanNotifRQRatePlans()
            {
                ChainCode = _hotel.ChannelHotelChainCode,
                HotelCode = _hotel.ChannelHotelCode
            };

            return priceMessage;
        }

  
        /// <summary>
        /// Turns the per-day structure built by BuilParticularMessage into batched OTA messages,
        /// registers each one as an ExternalRequest and starts the asynchronous send. The result is
        /// the value returned by CallExternalMethodAsync. It is true when nothing was queued. The
        /// error text is returned empty, and failures are collected in the lists that GetErrors
        /// reads.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {

            FastbookingMessages.MessageAcknowledgementType retrievalRS = null;
            bool result = true;
            externalResponse = true;
            error = string.Empty;
            ECode eCode = ECode.None;
            Object responseObj = null;

            List<ExportPMSInfo> quantityByPeriod = null;
            
            Dictionary<string, Dictionary<string, List<FastbookingMessages.AvailStatusMessageType>>> availStatusMessagesForPeriodByRoomRate = new Dictionary<string, Dictionary<string, List<FastbookingMessages.AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<FastbookingMessages.HotelRatePlanType>>> rateMessagesForPeriodByRoomRate = new Dictionary<string, Dictionary<string, List<FastbookingMessages.HotelRatePlanType>>>();

            Guid channelMessageId;

            List<ExportPeriodDefinition> availabilityPeriodList = null;
            List<ExportPeriodDefinition> pricePeriodList = null;

            // Period lists exist only for positive day counts. A null list tells the grouping
            // methods not to append a period key.
            if (AvailabilityPeriodDaysCount > 0)
            {
                availabilityPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(AvailabilityPeriodDaysCount, availabilityPeriodList);
            }
            if (PricePeriodDaysCount > 0)
            {
                pricePeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(PricePeriodDaysCount, pricePeriodList);
            }
          

            #region AddPMSDataInformation 

            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {

                // Hay datos de disponibilidad a nivel de habitación (RTInventory) tambien se ponen datos de MinNight,MaxNight por LOS, CTA, CTD (RPArriveMinNights, RPArriveMaxNights , RPArrive, RPDepart)
                foreach (ExportData roomData in _exportPMSDataByRoom.Values)
                {
                    // Room-level buckets contribute availability only. Restrictions and prices are
                    // read from the rate and meal-plan buckets below.
                    if (roomData.RoomData != null && roomData.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        quantityByPeriod = GetExportPMSInfoByPeriod(roomData.RoomData.Values.ToList().Where(x => x.Availability.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RTInventory);
                        IncludeQuantityPeriods(quantityByPeriod, availStatusMessagesForPeriodByRoomRate, availabilityPeriodList);
                    }
                        

                    if ((roomData.RoomRateData != null && roomData.RoomRateData.Values.Any()) || (roomData.RoomRateRegimenData != null && roomData.RoomRateRegimenData.Values.Any()))
                    {
                        // Rate buckets and every meal-plan bucket under each rate are walked as
                        // one sequence, so both levels are exported the same way.
                        IEnumerable<Dictionary<DateTime, ExportPMSInfo>> roomRatePMSInfoList = roomData.RoomRateData != null ? roomData.RoomRateData.Values : Enumerable.Empty<Dictionary<DateTime, ExportPMSInfo>>();
                        if (roomData.RoomRateRegimenData != null)
                            roomRatePMSInfoList = roomRatePMSInfoList.Concat(roomData.RoomRateRegimenData.Values.SelectMany(x => x.Values));
                        foreach (var roomRatePMSInfo in roomRatePMSInfoList)
                        {
                            // Each concept is filtered to the days that carry it and cut into
                            // periods by the base GetExportPMSInfoByPeriod. Availability comes
                            // first, so RPClosed can merge into an availability element. MinNights
                            // comes before MaxNights, so the two share one element.
                            quantityByPeriod = GetExportPMSInfoByPeriod(roomRatePMSInfo.Values.ToList().Where(x => x.Availability.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RTInventory);
                            IncludeQuantityPeriods(quantityByPeriod, availStatusMessagesForPeriodByRoomRate, availabilityPeriodList);

                            quantityByPeriod = GetExportPMSInfoByPeriod(roomRatePMSInfo.Values.ToList().Where(x => x.Close.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RPClosed);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, availStatusMessagesForPeriodByRoomRate, EDataUpdateType.RPClosed, availabilityPeriodList);

                            quantityByPeriod = GetExportPMSInfoByPeriod(roomRatePMSInfo.Values.ToList().Where(x => x.CloseArrival.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, availStatusMessagesForPeriodByRoomRate, EDataUpdateType.RPArriveClosed, availabilityPeriodList);

                            quantityByPeriod = GetExportPMSInfoByPeriod(roomRatePMSInfo.Values.ToList().Where(x => x.CloseDeparture.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, availStatusMessagesForPeriodByRoomRate, EDataUpdateType.RPDepartureClosed, availabilityPeriodList);


                            quantityByPeriod = GetExportPMSInfoByPeriod(roomRatePMSInfo.Values.ToList().Where(x => x.ArrivalMinLOS.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, availStatusMessagesForPeriodByRoomRate, EDataUpdateType.RPArriveMinNights, availabilityPeriodList);

                            quantityByPeriod = GetExportPMSInfoByPeriod(roomRatePMSInfo.Values.ToList().Where(x => x.ArrivalMaxLOS.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, availStatusMessagesForPeriodByRoomRate, EDataUpdateType.RPArriveMaxNights, availabilityPeriodList);

                            // Days with a Delete action are included even without prices.
                            // CreateGenericRateMessageType then sends them without amounts.
                            quantityByPeriod = GetExportPMSInfoByPeriod(roomRatePMSInfo.Values.ToList().Where(x => (x.Price != null && x.Price.Any()) || x.ExportElementAction == EExportElementAction.Delete).ToList(), pricePeriodList, EDataUpdateType.RPRates);
                            AnalyzeIncludeOnRateMessage(quantityByPeriod, rateMessagesForPeriodByRoomRate, EDataUpdateType.RPRates, pricePeriodList);
                        }
                    }
                }
            }

            #endregion AddPMSDataInformation

            // -------------------------------------------
            // Send Availability/Restricions Information
            // -------------------------------------------
            if (availStatusMessagesForPeriodByRoomRate.Values != null && availStatusMessagesForPeriodByRoomRate.Values.Any(x => x.Any()))
            {
                AvailabilityMessageInformation availabilityMessageInformation = null;
                int exportMessageCounter = 0;
                List<FastbookingMessages.AvailStatusMessageType> availStatusMessagesPorExportar;

                GeneralLog.TraceVerbose("Hay datos de disponibilidad, a enviar ");
                
                // Each room-rate (and period) group starts its own message sequence. Messages
                // therefore never mix groups, and the element counter restarts at 0.
                foreach (Dictionary<string, List<FastbookingMessages.AvailStatusMessageType>> availStatusMessagesByMessageKey in availStatusMessagesForPeriodByRoomRate.Values)
                {
                    exportMessageCounter = 0;
                    availabilityMessageInformation = null;
                    availStatusMessagesPorExportar = new List<FastbookingMessages.AvailStatusMessageType>();
                    

                    foreach (List<FastbookingMessages.AvailStatusMessageType> availStatusMessages in availStatusMessagesByMessageKey.Values.Where(x => x.Any()))
                    {
                        //// Crear los ficheros de exportación
                        foreach (var availStatusMessge in availStatusMessages)
                        {
                            exportMessageCounter++;

                            // A message is opened lazily on the first element and registered at
                            // once in MessagesIncluded with state Fail and in
                            // ExternalRequestListByIdentifier under its EchoToken.
                            if (availabilityMessageInformation == null)
                            {
                                availabilityMessageInformation = new AvailabilityMessageInformation();
                                availabilityMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out channelMessageId);
                                availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage()
                                        {
                                            ChannelMessageId = channelMessageId,
                                            ExportDateUtc = DateTime.UtcNow,
                                            MessageIdentifier = ((FastbookingMessages.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).EchoToken,
                                            ExportState = EChannelExportState.Fail
                                        };
                                ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);

                                ExternalRequestListByIdentifier.Add(availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest()
                                {
                                    Identifier = availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                    RequestMessage = availabilityMessageInformation
                                });

                                availStatusMessagesPorExportar = new List<FastbookingMessages.AvailStatusMessageType>();
                            }
                            
                            availStatusMessagesPorExportar.Add(availStatusMessge);
                            // The UniqueID ID is the element's 1-based position within its
                            // message, restarting after each split.
                            availStatusMessge.UniqueID = new FastbookingMessages.UniqueID_Type() { Type = "16", ID = exportMessageCounter.ToString() };

                            // Example: with a maximum of 3 and 7 elements in a group, messages of
                            // 3, 3 and 1 elements are built. The last one is completed by the
                            // remainder step below.
                            if (exportMessageCounter == MaxMessageAvailabilityElementCount) // Número máximo de elementos a enviar                                 
                            {
                                ((FastbookingMessages.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = availStatusMessagesPorExportar.ToArray();

                                availabilityMessageInformation = null;
                                exportMessageCounter = 0;

                                // ToArray has already copied the elements into the message, so
                                // clearing the list does not empty the sent batch.
                                availStatusMessagesPorExportar.Clear();
                            }
                        }
                    }

                    // A partial batch left at the end of the group is attached to the message
                    // still open.
                    if (availStatusMessagesPorExportar.Any())
                    {
                        if (availabilityMessageInformation == null)
                        {
                            availabilityMessageInformation = new AvailabilityMessageInformation();
                            availabilityMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out channelMessageId);
                            availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((FastbookingMessages.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).EchoToken,
                                ExportState = EChannelExportState.Fail
                            };

                            ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);

                            
                            ExternalRequestListByIdentifier.Add(availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest()
                            {
                                Identifier = availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                RequestMessage = availabilityMessageInformation
                                
                            });
                        }

                        ((FastbookingMessages.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = availStatusMessagesPorExportar.ToArray();

                    }
                }

            }

            // -------------------------------------------
            // Send Price Information
            // -------------------------------------------
			
            if (rateMessagesForPeriodByRoomRate.Values != null && rateMessagesForPeriodByRoomRate.Values.Any(x => x.Any()))
            {
                List<PriceMessageInformation> priceMessageInformationList = new List<PriceMessageInformation>();

                List<FastbookingMessages.HotelRatePlanType> ratePlanExportList = null;
                PriceMessageInformation priceMessageInformation = null;
                int exportMessageCounter = 0;
                
                GeneralLog.TraceVerbose("Hay datos de  precios");
                
                // Price groups are batched the same way as availability groups, using
                // MaxMessagePriceElementCount and keying requests by TransactionIdentifier.
                foreach (var pricesMessagesByMessageKey in rateMessagesForPeriodByRoomRate.Values.Where(x => x.Any()))
                {                   
                    exportMessageCounter = 0;
                    priceMessageInformation = null;

                    foreach (List<FastbookingMessages.HotelRatePlanType> ratePlanList in pricesMessagesByMessageKey.Values.Where(x => x.Any()))
                    {
                        foreach (FastbookingMessages.HotelRatePlanType ratePlanType in ratePlanList)
                        {

                            exportMessageCounter++;
                            if (priceMessageInformation == null)
                            {
                                priceMessageInformation = new PriceMessageInformation();
                                priceMessageInformation.PriceMessage = CreatePricesMessage(out channelMessageId);
                                priceMessageInformation.PriceChannelMessage = new ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((FastbookingMessages.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).TransactionIdentifier,
                                    ExportState = EChannelExportState.Fail
                                };                                  
                                ExportMessageInformation.MessagesIncluded.Add(priceMessageInformation.PriceChannelMessage);

                                ExternalRequestListByIdentifier.Add(priceMessageInformation.PriceChannelMessage.MessageIdentifier, new ExternalRequest()
                                {
                                    Identifier = priceMessageInformation.PriceChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.RateUpdateRQ,
                                    RequestMessage = priceMessageInformation
                                });

                                ratePlanExportList = new List<FastbookingMessages.HotelRatePlanType>();
                            }
                            ratePlanExportList.Add(ratePlanType);
                            
                            
                            // The split test uses == against the counter. Example: a maximum of 2
                            // with 5 plans gives messages of 2, 2 and 1.
                            if (exportMessageCounter == MaxMessagePriceElementCount) // Número máximo de elementos a enviar                                 
                            {
                                ((FastbookingMessages.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).RatePlans.RatePlan = ratePlanExportList.ToArray();
                                
                                priceMessageInformation = null;
                                exportMessageCounter = 0;
                                ratePlanExportList.Clear();
                            }
                        }
                    }

                    // The remaining plans of the group go into the open message, which closes the
                    // group.
                    if (ratePlanExportList.Any())
                    {
                        if (priceMessageInformation == null)
                        {
                            priceMessageInformation = new PriceMessageInformation();
                            priceMessageInformation.PriceMessage = CreatePricesMessage(out channelMessageId);
                            priceMessageInformation.PriceChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,                                
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((FastbookingMessages.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).TransactionIdentifier,
                                ExportState = EChannelExportState.Fail
                            };
                                                 
                            ExportMessageInformation.MessagesIncluded.Add(priceMessageInformation.PriceChannelMessage);

                            ExternalRequestListByIdentifier.Add(priceMessageInformation.PriceChannelMessage.MessageIdentifier, new ExternalRequest()
                            {
                                Identifier = priceMessageInformation.PriceChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = ChannelComunicationBase.EPostType.RateUpdateRQ,
                                RequestMessage = priceMessageInformation
                            });


                        }

                        ((FastbookingMessages.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).RatePlans.RatePlan = ratePlanExportList.ToArray();
                    }
                }
            }

            // The send runs only when at least one request was registered. Otherwise
            // externalResponse keeps its initial true.
            if (ExternalRequestListByIdentifier != null && ExternalRequestListByIdentifier.Any())
            {
               GeneralLog.TraceVerbose("Hay datos para enviar a Fastbooking");
               GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", MaxMessageAvailabilityElementCount.ToString());
               GeneralLog.TraceVerbose("MaxMessagePriceElementCount={0}", MaxMessagePriceElementCount.ToString());
               GeneralLog.TraceVerbose("Messages to send = {0}", ExternalRequestListByIdentifier.Count.ToString());
                #region enviar a channel
                externalResponse = CallExternalMethodAsync();
                #endregion enviar a channel
            }
            
            bool resultado = externalResponse;
            return resultado;
        }
        
        /// <summary>
        /// Hands the resolved retry setting to the base class.
        /// </summary>
        protected override int GetCommunicationRetry()
        {
            return MaxCommunicationRetry;
        }

        /// <summary>
        /// Hands the resolved parallelism setting to the base class.
        /// </summary>
        protected override int GetExternalAsyncQuantity()
        {
            return FastbookingAsyncQuantity;
        }


        /// <summary>
        /// Example: availability timeout 30, price timeout 60 and WSAsyncTimeOut 10 give 70, so the
        /// async wait covers the slower endpoint plus the general margin.
        /// </summary>
        protected override int GetExternalAsyncTimeout()
        {
            return Math.Max(AvailabilityTimeOut, PricesTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
            
        }

        /// <summary>
        /// Sends one registered request. It serializes the message for its post type, picks the
        /// matching URL and timeout, and posts the text. Problems are recorded under the OTA
        /// request name that GetErrors groups on. Post types other than the two handled leave the
        /// message and URL empty.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            CommunicatorPost communicatorPost = new CommunicatorPost();
            string channelMessage = string.Empty;
            string urlService = string.Empty;
			string channelMessageTypeName = "OTA_HotelAvailNotifRQ";

            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                channelMessage = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, ChannelComunicationBase.EPostType.AvailRateUpdateRQ);
				urlService = UrlExportHotelAvailability;
                communicatorPost.Timeout = AvailabilityTimeOut;
				channelMessageTypeName = "OTA_HotelAvailNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
	            channelMessage = SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage, ChannelComunicationBase.EPostType.RateUpdateRQ);			
                urlService = UrlExportHotelPrices;
				communicatorPost.Timeout = PricesTimeOut;
				channelMessageTypeName = "OTA_HotelRatePlanNotifRQ";
            }
            ECode exportController = ECode.None;
            string webExceptionErrorText = string.Empty;
            string responseMessage = null;

			// The post object is registered with the base class before the call, so the base can
			// track calls that are still in progress.
			AddExternalInvoquedCall(communicatorPost);
			
			communicatorPost.Call(urlService,channelMessage, externalRequest.Identifier, messagePosition, out responseMessage, out webExceptionErrorText, out exportController); 
            
            // A successful post with a non-empty reply is classified by the base
            // AnalizeChannelResponse, which passes the parsed object to
            // AnalizeParticularChannelResponse. An empty reply with no error code falls through
            // every branch and returns ECode.None.
            if (exportController == ECode.None && !string.IsNullOrEmpty(responseMessage))
            {
                exportController = AnalizeChannelResponse(externalRequest, responseMessage, errorList, communicationList, warningList);                
            }
            else if (exportController == ECode.ChannelComunication)
            {
                // Transport failures go to the communication list, and error responses from the
                // channel go to the error list. Both are keyed by the message type name.
                communicationList.Add(Tuple.Create(channelMessageTypeName, webExceptionErrorText));
            }
            else if (exportController == ECode.ChannelResponse)
            {
                errorList.Add(Tuple.Create(channelMessageTypeName, webExceptionErrorText));
            }

            return exportController;  
        }

        /// <summary>
        /// Builds an HTML summary of all collected errors and communication failures, with
        /// availability/restrictions first and prices second. Duplicates are removed before
        /// trimming. Example: two distinct availability errors give
        /// "Availability/Restrictions:&lt;br&gt;&lt;/br&gt;E1&lt;br&gt;&lt;/br&gt;E2". Without any
        /// errors, the method returns an empty string.
        /// </summary>
        protected override string GetErrors()
        {
            string wsErrors = string.Empty;

            List<Tuple<string, string>> errorSummary = new List<Tuple<string, string>>();
            errorSummary.AddRange(ErrorListAll);
            errorSummary.AddRange(ComunicationListAll);

            List<string> resultList = new List<string>();

        

            if (errorSummary.Any(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
            resultList.Add("Availability/Restrictions:<br></br>" + string.Join("<br></br>", errorSummary.Where(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim()).ToList()));

            if (errorSummary.Any(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                resultList.Add("Prices:<br></br>" + string.Join("<br></br>", errorSummary.Where(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim()).ToList()));

            if (resultList.Any())
                wsErrors = string.Join("<br></br>", resultList.Select(x => x.Trim()));

            return wsErrors;
        }

        /// <summary>
        /// Routes the parsed reply to the analysis matching the request type. Any other post type
        /// returns ECode.None.
        /// </summary>
        protected override ECode AnalizeParticularChannelResponse(object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode exportController = ECode.None;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                exportController = AnalizeAvailabilityChannelResponse(responseObj, errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                exportController = AnalizePriceChannelResponse(responseObj, errorList, communicationList, warningList);
            }
            return exportController;
        }

        /// <summary>
        /// A reply containing a SuccessType counts as success even if it also contains errors, and
        /// its warnings are added as "Code ShortText". Otherwise, errors mentioning "Timeout
        /// expired" in Code or Value make the whole reply a communication failure. Other errors are
        /// channel errors. A null or unrecognised reply is a channel error.
        /// </summary>
        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            FastbookingMessages.OTA_HotelAvailNotifRS retrievalResponseMessage = null;
            ECode exportController = ECode.None;

            if (retrievalResponse != null)                
            {    
                retrievalResponseMessage = retrievalResponse as FastbookingMessages.OTA_HotelAvailNotifRS;
            }

            if (retrievalResponseMessage != null && retrievalResponseMessage.Items != null && (retrievalResponseMessage.Items.FirstOrDefault(x => x is FastbookingMessages.SuccessType) != null))
            {
                exportController = ECode.None;
                if (retrievalResponseMessage.Items.Any(x => x is FastbookingMessages.WarningsType))
                {
                    warningList.AddRange(retrievalResponseMessage.Items.OfType<FastbookingMessages.WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => x.Code + " " + x.ShortText));
                }                
            }
            else if (retrievalResponseMessage != null && retrievalResponseMessage.Items != null && retrievalResponseMessage.Items.Any()
                && retrievalResponseMessage.Items.Any(x => x is FastbookingMessages.ErrorsType))
            {
                // If one timeout error is found, every error of the reply is moved to the
                // communication list, and none goes to the error list.
                if (retrievalResponseMessage.Items.OfType<FastbookingMessages.ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code.IndexOf("Timeout expired") >= 0 || x.Value.IndexOf("Timeout expired") >= 0) )
                {
                    communicationList.AddRange(retrievalResponseMessage.Items.OfType<FastbookingMessages.ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelAvailNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty) )));
                    exportController = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(retrievalResponseMessage.Items.OfType<FastbookingMessages.ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelAvailNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    exportController = ECode.ChannelResponse;
                }
            }
            else
            {
                // This fixed text is also used when the reply could not be parsed at all, because
                // DeserializeObject then returns null.
                errorList.Add(Tuple.Create("OTA_HotelAvailNotifRQ", "Not found SuccessType element on Price message"));
                exportController = ECode.ChannelResponse;
            }
            return exportController;
        }

        /// <summary>
        /// Same classification as the availability analysis, applied to OTA_HotelRatePlanNotifRS
        /// and recorded under the rate plan request name.
        /// </summary>
        protected virtual ECode AnalizePriceChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            FastbookingMessages.OTA_HotelRatePlanNotifRS retrievalResponseMessage = null;
            ECode exportController = ECode.None;

            if (retrievalResponse != null)
            {
                retrievalResponseMessage = retrievalResponse as FastbookingMessages.OTA_HotelRatePlanNotifRS;
            }

            if (retrievalResponseMessage != null && retrievalResponseMessage.Items != null && (retrievalResponseMessage.Items.FirstOrDefault(x => x is FastbookingMessages.SuccessType) != null))
            {
                exportController = ECode.None;
                if (retrievalResponseMessage.Items.Any(x => x is FastbookingMessages.WarningsType))
                {
                    warningList.AddRange(retrievalResponseMessage.Items.OfType<FastbookingMessages.WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => x.Code + " " + x.ShortText));
                }
            }
            else if (retrievalResponseMessage != null && retrievalResponseMessage.Items != null && retrievalResponseMessage.Items.Any()
                && retrievalResponseMessage.Items.Any(x => x is FastbookingMessages.ErrorsType))
            {

                // A single timeout error turns the whole price reply into a communication failure.
                if (retrievalResponseMessage.Items.OfType<FastbookingMessages.ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code.IndexOf("Timeout expired") >= 0 || x.Value.IndexOf("Timeout expired") >= 0))
                {
                    communicationList.AddRange(retrievalResponseMessage.Items.OfType<FastbookingMessages.ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelRatePlanNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty)  )));
                    exportController = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(retrievalResponseMessage.Items.OfType<FastbookingMessages.ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelRatePlanNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    exportController = ECode.ChannelResponse;
                }
            }
            else
            {
                errorList.Add(Tuple.Create("OTA_HotelRatePlanNotifRQ", "Not found SuccessType element on Price message"));
                exportController = ECode.ChannelResponse;
            }
            return exportController;
        }

         /// <summary>
         /// The search for data to export is delegated entirely to the base class method called
         /// here.
         /// </summary>
         protected override void FindPMSDataToExport()
        {
            FindAlmeVoDataToExport();
        }
        #endregion SendParticularData
       
    }
}
