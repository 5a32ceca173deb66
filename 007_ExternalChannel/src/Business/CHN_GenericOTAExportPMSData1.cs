/*
 * Exports hotel availability, restrictions and prices to a channel that takes OTA 2012A
 * notification requests inside a SOAP envelope. CreatePMSDataInfo and CreateExportList turn PMS
 * records into PMSDataInfo items, OptimizePMSDataInformation orders them, and
 * BuilParticularMessage folds each into per-day ExportPMSInfo entries in the shared
 * _exportPMSDataByRoom store. SendParticularData groups those days into periods, builds
 * availability and rate-plan messages capped at configured element counts, and registers each as
 * an ExternalRequest keyed by its echo token. SendMessageToChannel posts one request, and replies
 * pass through DeserializeObject and the Analize methods into lists that GetErrors formats. With
 * ExportClassifiers set, PMS codes go straight into channel fields and other classifiers travel in
 * TPA_Extensions.
 */
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GenericOTAMessages2012A;
using GalreNex;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;
using PMSRatePlans = GenericOTAMessages2012A.PMSRatePlans;


namespace ExternalChannel.Business
{
    /// <summary>
    /// This is the base class for generic OTA channels.
    /// </summary>
    public class CHN_GenericOTAExportPMSData1: ExportPMSDataGeneral
    {
        #region constants

        /// <summary>
        /// Time value written into a MinLOS entry by AnalyzeIncludeOnAvailStatusMessage when the
        /// source minimum stay is null or equals 1, in place of a real number. A minimum of 3 is
        /// sent as "3", while a minimum of 1 and a missing minimum both produce this constant.
        /// </summary>
        const string DELETEMINLOS = "1";
        /// <summary>
        /// Time value written into a MaxLOS entry when the source maximum stay is null or equals
        /// DEFAULTMAXLOS. Any other maximum is sent as its own number, so this constant only
        /// appears for the default or unset case.
        /// </summary>
        const string DELETEMAXLOS = "0";

        #endregion //constants

        #region Properties

        /// <summary>
        /// Timeout handed to CommunicatorPost for availability, inventory and restriction posts,
        /// and one of the two inputs of GetExternalAsyncTimeout. The constructor takes the hotel's
        /// own value when it has one and the channel default otherwise.
        /// </summary>
        protected int AvailabilityTimeOut { get; set; }
        /// <summary>
        /// Timeout handed to CommunicatorPost for rate-plan posts; it also feeds
        /// GetExternalAsyncTimeout, which uses the larger of the two timeouts.
        /// </summary>
        protected int PricesTimeOut { get; set; }
        /// <summary>
        /// Element cap per OTA_HotelAvailNotifRQ. SendParticularData closes a message when its
        /// running count equals this value; because the count starts at 1, a value of 0 or below is
        /// never reached and every element of one room group lands in a single message.
        /// </summary>
        protected int MaxMessageAvailabilityElementCount { get; set; }
        /// <summary>
        /// Element cap per OTA_HotelRatePlanNotifRQ, applied to RatePlan elements the same way as
        /// the availability cap, including the case where 0 or below leaves a group in one message.
        /// </summary>
        protected int MaxMessagePriceElementCount { get; set; }
        /// <summary>
        /// Endpoint for availability, inventory and restriction posts. It stays null unless the
        /// hotel's SpecificUrls dictionary holds a SendAvailability entry, since no default URL is
        /// read from the configuration.
        /// </summary>
        protected string UrlSendAvailability { get; set; }
        /// <summary>
        /// Endpoint for rate-plan posts, used both by SendMessageToChannel and by
        /// ExportRateFromFile. It stays null unless SpecificUrls holds a SendPrices entry.
        /// </summary>
        protected string UrlSendPrices { get; set; }
        /// <summary>
        /// Retry count handed to the base through GetCommunicationRetry.
        /// </summary>
        protected int MaxCommunicationRetry { get; set; }
        /// <summary>
        /// Length in days of the periods that rate messages are grouped by. At 0 or below no price
        /// period list is built, so rate elements are grouped by room-rate key alone and one
        /// message can span any range of dates.
        /// </summary>
        protected int PricePeriodDaysCount { get; set; }
        /// <summary>
        /// Length in days of the periods that availability and restriction messages are grouped by;
        /// at 0 or below the period list stays null and no period key is added to the grouping
        /// keys.
        /// </summary>
        protected int AvailabilityPeriodDaysCount { get; set; }
        /// <summary>
        /// Number of concurrent external calls, returned by GetExternalAsyncQuantity.
        /// </summary>
        protected int GenericOtaAsyncQuantity { get; set; }

        #endregion //Properties

		/// <summary>
		/// Resolves every channel setting once at construction. Each numeric value takes the
		/// hotel's nullable override when present and the channel default otherwise, so a hotel
		/// whose AvailabilityTimeOut is null with a default of 30 ends with 30, while an override
		/// of 45 wins over the default. URLs come only from the hotel's SpecificUrls dictionary.
		/// </summary>
		public CHN_GenericOTAExportPMSData1(ExternalChannel.Data.HotelChannel hotel, 
                                            ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations,
		                                    DateTime dateTimeNow,
		                                    ExternalChannel.Data.ExportRequestInProcess exportRequest,
                                            string lblVersion,
                                            string version)
			: base(hotel, dateTimeNow, exportRequest, lblVersion, version)
		{
            //URL
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // Shared out target for both lookups. TryGetValue writes null on a miss, so a
                // missing SendPrices key leaves UrlSendPrices null instead of repeating the
                // availability URL found by the first lookup.
                string urlTemp = string.Empty;

                //send Availability, Inventory, Restrictions
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendAvailability, out urlTemp);
                UrlSendAvailability = urlTemp;

                //send Rate
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendPrices, out urlTemp);
                UrlSendPrices = urlTemp;
            }

            //TimeOut          
            AvailabilityTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
          
            PricesTimeOut = hotel.PriceTimeOut ?? defaultConfigurations.TimeOutExportPrices;
          
            //Max elements for each xml message
            MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
          
            MaxMessagePriceElementCount = hotel.MaxPriceElementCount ?? defaultConfigurations.PricesMessageElementCount;

            //Periods
            PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount ?? defaultConfigurations.PricesPeriodDaysCount;

            AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;

            //Retries
            MaxCommunicationRetry = hotel.ExportCommunicationRetry ?? defaultConfigurations.MaxCommunicationRetry;

            //Threads
            GenericOtaAsyncQuantity = hotel.ExportExternalAsyncQuantity ?? defaultConfigurations.ThreadExternalAsyncQuantity;
		}

        /// <summary>
        /// Posts an already written export file straight to the price endpoint as a RateUpdateRQ,
        /// without building any message. The response object and raw response text from
        /// HttpPostFromFile are discarded; only its boolean result reaches the caller.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {
            object responseObj = null;
            string responseStr = null;

            // This posts to the price URL with the rate-plan post type.
            return HttpPostFromFile(exportFile,
                                    UrlSendPrices,
                                    ChannelComunicationBase.EPostType.RateUpdateRQ,
                                    out responseObj,
                                    out responseStr);
        }

        #region virtual methods
        
        #region serialization

        /// <summary>
        /// Turns an OTA request object into the SOAP text posted to the channel. The object is
        /// serialized with XmlSerializer, reparsed into an XmlDocument so its root element can be
        /// lifted out as OuterXml, and that element is placed in a hand-built envelope whose header
        /// carries the communication user and password. Only AvailRateUpdateRQ and RateUpdateRQ are
        /// handled; any other post type, or a root element not found under the expected name, gives
        /// an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string requestStrOut = string.Empty;
            string echoToken = string.Empty;
            XmlSerializer systemSerializer2012A = null;

            XmlDocument xmlRequest = new XmlDocument();

            // The serializer type is chosen from the post type alone, so requestObj must be of the
            // matching OTA request type; the EchoToken casts below rely on the same pairing.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                systemSerializer2012A = new XmlSerializer(typeof(GenericOTAMessages2012A.OTA_HotelAvailNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                systemSerializer2012A = new XmlSerializer(typeof(GenericOTAMessages2012A.OTA_HotelRatePlanNotifRQ));

            if (systemSerializer2012A != null)
            {
                // Serialization goes to memory first so the text can be reparsed and only the root
                // element kept.
                var memStream = new MemoryStream();
                systemSerializer2012A.Serialize(memStream, requestObj);
                // Rewinds the stream that Serialize left at its end, otherwise ReadToEnd would
                // return an empty string and LoadXml would throw.
                memStream.Position = 0;

                StreamReader reader = new StreamReader(memStream);
                var requestStr = reader.ReadToEnd();

                // Parsing drops the XML declaration written by the serializer, which could not
                // stay inside soap:Body, and gives access to the root element as a node.
                xmlRequest.LoadXml(requestStr);

                XmlNode rqNode = null;
                if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                {
                    // Looks up the document element by its name; if the serializer wrote a
                    // different root name the node is null and the method returns an empty string.
                    rqNode = xmlRequest["OTA_HotelAvailNotifRQ"];
                    echoToken = ((GenericOTAMessages2012A.OTA_HotelAvailNotifRQ)requestObj).EchoToken;
                }
                else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                {
                    rqNode = xmlRequest["OTA_HotelRatePlanNotifRQ"];
                    echoToken = ((GenericOTAMessages2012A.OTA_HotelRatePlanNotifRQ)requestObj).EchoToken;
                }

                // Al ser un message_type rq tan simple, generamos el contenido manualmente.
                if (rqNode != null)
                {
                    // The envelope is built by concatenating strings. The user and password are
                    // XML-escaped before they are inserted.
                    requestStrOut = "<?xml version='1.0' encoding='utf-8'?> " +
                        "  <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xmlns:xsd='http://www.w3.org/2001/XMLSchema'  xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                        "    <soap:Header>" +
                        "      <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>" +
                        "        <Username>" + SecurityElement.Escape(GetComunicationUser()) + "</Username>" +
                        "        <Password>" + SecurityElement.Escape(GetComunicationPassword()) + "</Password>" +
                        "      </UserCredentials>" +
                        "    </soap:Header>" +
                        "    <soap:Body>" +
                            rqNode.OuterXml +
                        "    </soap:Body>" +
                        "  </soap:Envelope>";
                }
            }

            return requestStrOut;
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlSerializer systemSerializer2012A = null;

            XmlDocument xmlResponse = new XmlDocument();
            // With no resolver, XmlDocument does not fetch external DTDs or entities that a reply
            // refers to while LoadXml parses it.
            xmlResponse.XmlResolver = null;
            // LoadXml throws XmlException when the reply is not well-formed XML, so a plain-text
            // or HTML error body fails here before any envelope check.
            xmlResponse.LoadXml(responseObj);
            XmlNode retRS = null;

            object resultado = null;

            string retRS2012AStr = string.Empty;

            // Each branch picks the response type that matches the request kind, then locates the
            // response element in one of three reply shapes.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                systemSerializer2012A = new XmlSerializer(typeof(GenericOTAMessages2012A.OTA_HotelAvailNotifRS));

                // The envelope style is chosen by a plain substring search on the raw reply:
                // "soap:Envelope" first, then "soapenv:Envelope", and otherwise the response is
                // expected as the document root. A reply with another prefix is therefore handled
                // as a bare response.
                if (responseObj.IndexOf("soap:Envelope") >= 0)
                    retRS = GetBodyElement("soap:Envelope", "soap:Body", "OTA_HotelAvailNotifRS", xmlResponse);
                else if (responseObj.IndexOf("soapenv:Envelope") >= 0)
                    retRS = GetBodyElement("soapenv:Envelope", "soapenv:Body", "OTA_HotelAvailNotifRS", xmlResponse);
                else
                    retRS = xmlResponse["OTA_HotelAvailNotifRS"];

                // OuterXml of the located element is what gets deserialized, so envelope and
                // header content never reach XmlSerializer.
                if (retRS != null) 
                {                    
                    retRS2012AStr = retRS.OuterXml;
                }
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                systemSerializer2012A = new XmlSerializer(typeof(GenericOTAMessages2012A.OTA_HotelRatePlanNotifRS));

                // Same three reply shapes as the availability branch, looking for
                // OTA_HotelRatePlanNotifRS.
                if (responseObj.IndexOf("soap:Envelope") >= 0)
                    retRS = GetBodyElement("soap:Envelope", "soap:Body", "OTA_HotelRatePlanNotifRS", xmlResponse);
                else if (responseObj.IndexOf("soapenv:Envelope") >= 0)
                    retRS = GetBodyElement("soapenv:Envelope", "soapenv:Body", "OTA_HotelRatePlanNotifRS", xmlResponse);
                else
                    retRS = xmlResponse["OTA_HotelRatePlanNotifRS"];

                if (retRS != null)
                {
                    retRS2012AStr = retRS.OuterXml;
                }
            }

            UTF8Encoding utf8 = new UTF8Encoding();
            
            // Deserializes only when a serializer was chosen and a response element was found.
            // Otherwise resultado stays null, which AnalizeAvailabilityChannelResponse and
            // AnalizePriceChannelResponse turn into ECode.None.
            if (systemSerializer2012A != null && !string.IsNullOrEmpty(retRS2012AStr))
            {
                //create a memory stream from the response bytes
                var memStream = new MemoryStream(utf8.GetBytes(retRS2012AStr));

                var xmlTxWriter = new XmlTextWriter(memStream, Encoding.UTF8);

                //call deserialize to get the object back
                resultado = systemSerializer2012A.Deserialize(memStream);                
            }

            return resultado;
        }
        #endregion //serialization

        #region prices

        /// <summary>
        /// Selects the person-aware price key; together with AnalizePriceResponseWithPersons
        /// returning true and the guest-count override below, these three overrides choose the
        /// per-person price options for this channel.
        /// </summary>
        protected override string GetPriceKey(PMSData pmsData)
        {
            return GetPriceKeyWithPersons(pmsData);
        }

        protected override bool AnalizePriceResponseWithPersons()
        {
            return true;
        }

        /// <summary>
        /// Guest counts come from the price-persons requirements variant, matching the person-aware
        /// key chosen above.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestCountNHByPricePersonsRequirements(pmsData);
        }

        #endregion //prices

        #region availability and restrictions

        /// <summary>
        /// Builds the length-of-stay candidates for the NH availability request. Restrictions asks
        /// for all four in the order arrival MinLOS, arrival MaxLOS, stay-through MinLOS,
        /// stay-through MaxLOS; ArrivalMinLOS, ArrivalMaxLOS, StayThroughMinLOS and
        /// StayThroughMaxLOS each ask for one; any other element type yields an empty candidate
        /// array. ArrivalDateBased true marks arrival-based limits and false marks stay-through
        /// limits.
        /// </summary>
        protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            var NHLengthsOfStaysCandidates = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            var minMaxLos = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            // The four separate if blocks let Restrictions enter all of them while a single-limit
            // type enters exactly one.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                minMaxLos.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            // Arrival-based maximum, requested for Restrictions or ArrivalMaxLOS.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                minMaxLos.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });           
            }
            // Stay-through candidates use ArrivalDateBased false with Specified true, so the flag
            // is still written out.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)            
            {
                minMaxLos.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                minMaxLos.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            // ToArray returns an empty array, not null, when no branch matched.
            NHLengthsOfStaysCandidates.LengthOfStayCandidate = minMaxLos.ToArray();

            return NHLengthsOfStaysCandidates;
        }

        /// <summary>
        /// Same candidate rules and order as GetNHLengthsOfStayCandidates, built with the
        /// WSHTML5Support model types; the three candidate builders have to change together to stay
        /// consistent.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            var HTML5LengthsOfStaysCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            var minMaxLos = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                minMaxLos.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                minMaxLos.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                minMaxLos.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                minMaxLos.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            HTML5LengthsOfStaysCandidates.LengthOfStayCandidate = minMaxLos.ToArray();

            return HTML5LengthsOfStaysCandidates;
        }

        /// <summary>
        /// Same candidate rules and order as GetNHLengthsOfStayCandidates, built with the WSCloud
        /// model types.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            var LengthsOfStaysCandidates = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            var minMaxLos = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                minMaxLos.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                minMaxLos.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                minMaxLos.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                minMaxLos.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            LengthsOfStaysCandidates.LengthOfStayCandidate = minMaxLos.ToArray();

            return LengthsOfStaysCandidates;
        }

        /// <summary>
        /// Queues delete records for length-of-stay limits missing from one received NH
        /// LengthsOfStay block. If ArrivalDateBased is unspecified nothing is queued. For a
        /// stay-through block, a missing MinLOS entry queues RPMinNights and a missing MaxLOS entry
        /// queues RPMaxNights; for an arrival block the same gives RPArriveMinNights and
        /// RPArriveMaxNights, each carrying DELETELENGTHOFSTAY. Example: an arrival block holding
        /// only a MinLOS entry, with elementType Restrictions, queues one RPArriveMaxNights delete.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType,
                                                                         string pmsDataIdentifier,
                                                                         DateTime pmsFromDate,
                                                                         DateTime pmsToDate,
                                                                         string pmsRoomTypeCode,
                                                                         string pmsOperatorCode,
                                                                         string pmsAllotmentCode,
                                                                         string pmsVirtualAvailabilityProjectionCode,
                                                                         string pmsPriceRateCode,
                                                                         string pmsPackageCode,
                                                                         string pmsRatePlanCode,
                                                                         string pmsCurrencyCode,
                                                                         string pmsEntityCode,
                                                                         string pmsAgencyCode,
                                                                         string weekDays,
                                                                         DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            // Reassigned by each CreatePMSDataInfo call; every result is appended to
            // PMSDataInformation right away, so an earlier result is not lost when the variable is
            // overwritten.
            List<PMSDataInfo> dataList = new List<PMSDataInfo>();           

            // Stay-through block: ArrivalDateBased is specified and false.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // A null LengthOfStay array counts as missing both limits, so for Restrictions
                    // both deletes of that basis are queued.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        // Records are typed Restrictions whatever elementType was passed; the
                        // currency argument is null and the codes, dates and weekday mask come
                        // straight from the caller.
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPMinNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    // Same test for the maximum; both MinLOS and MaxLOS checks run independently,
                    // so one block can queue two deletes.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPMaxNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }
            }

            // Arrival block: ArrivalDateBased is specified and true. The two blocks are mutually
            // exclusive for one LengthsOfStay value.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    // Arrival maximum is checked before arrival minimum here, the reverse of the
                    // stay-through block; the order only affects the order of queued records.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPArriveMaxNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPArriveMinNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }
            }
        }

        /// <summary>
        /// Cloud variant of InsertNHDeleteLenthOfStayElementsByType reading
        /// WSCloud.LengthsOfStayType; branch rules, update types and queued values are identical.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType,
                                                                         string pmsDataIdentifier,
                                                                         DateTime pmsFromDate,
                                                                         DateTime pmsToDate,
                                                                         string pmsRoomTypeCode,
                                                                         string pmsOperatorCode,
                                                                         string pmsAllotmentCode,
                                                                         string pmsVirtualAvailabilityProjectionCode,
                                                                         string pmsPriceRateCode,
                                                                         string pmsPackageCode,
                                                                         string pmsRatePlanCode,
                                                                         string pmsCurrencyCode,
                                                                         string pmsEntityCode,
                                                                         string pmsAgencyCode,
                                                                         string weekDays,
                                                                         WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> dataList = new List<PMSDataInfo>();

            // Stay-through block for the Cloud model; an unspecified ArrivalDateBased queues
            // nothing.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPMinNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPMaxNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPArriveMaxNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPArriveMinNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }
            }
        }

        /// <summary>
        /// HTML5 variant of InsertNHDeleteLenthOfStayElementsByType reading
        /// WSHTML5Support.Models.LengthsOfStayType, with the same branch rules and queued records.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType,
                                                                 string pmsDataIdentifier,
                                                                 DateTime pmsFromDate,
                                                                 DateTime pmsToDate,
                                                                 string pmsRoomTypeCode,
                                                                 string pmsOperatorCode,
                                                                 string pmsAllotmentCode,
                                                                 string pmsVirtualAvailabilityProjectionCode,
                                                                 string pmsPriceRateCode,
                                                                 string pmsPackageCode,
                                                                 string pmsRatePlanCode,
                                                                 string pmsCurrencyCode,
                                                                 string pmsEntityCode,
                                                                 string pmsAgencyCode,
                                                                 string weekDays,
                                                                 WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> dataList = new List<PMSDataInfo>();

            // Stay-through block for the HTML5 model; an unspecified ArrivalDateBased queues
            // nothing.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                   EDataUpdateType.RPMinNights,
                                                   DateTimeNow,
                                                   pmsDataIdentifier,
                                                   pmsFromDate,
                                                   pmsToDate,
                                                   pmsRoomTypeCode,
                                                   pmsOperatorCode,
                                                   pmsAllotmentCode,
                                                   pmsVirtualAvailabilityProjectionCode,
                                                   pmsPriceRateCode,
                                                   pmsPackageCode,
                                                   pmsRatePlanCode,
                                                   null,
                                                   pmsEntityCode,
                                                   pmsAgencyCode,
                                                   null,
                                                   null,
                                                   weekDays,
                                                   DELETELENGTHOFSTAY,
                                                   String.Empty,
                                                   string.Empty,
                                                   string.Empty,
                                                   string.Empty,
                                                   string.Empty,
                                                   string.Empty,
                                                   string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPMaxNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPArriveMaxNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions,
                                                     EDataUpdateType.RPArriveMinNights,
                                                     DateTimeNow,
                                                     pmsDataIdentifier,
                                                     pmsFromDate,
                                                     pmsToDate,
                                                     pmsRoomTypeCode,
                                                     pmsOperatorCode,
                                                     pmsAllotmentCode,
                                                     pmsVirtualAvailabilityProjectionCode,
                                                     pmsPriceRateCode,
                                                     pmsPackageCode,
                                                     pmsRatePlanCode,
                                                     null,
                                                     pmsEntityCode,
                                                     pmsAgencyCode,
                                                     null,
                                                     null,
                                                     weekDays,
                                                     DELETELENGTHOFSTAY,
                                                     String.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty,
                                                     string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }
            }
        }

        #endregion //availability and restrictions

        #region export

        /// <summary>
        /// In ExportClassifiers mode builds one PMSDataInfo whose channel-side codes are copied
        /// from PMS codes and expands it through DivideByWeekDates; otherwise the base
        /// implementation runs unchanged. The channel room is the PMS room type code, and the
        /// channel rate plan is the price rate code or, when that is null or empty, the package
        /// code: rate "" with package "PK1" gives channel rate "PK1".
        /// </summary>
        protected override List<PMSDataInfo> CreatePMSDataInfo(EExportElementAction? exportElementAction,
                                                              EExportElementType elementType,
                                                              EDataUpdateType dataUpdateType,
                                                              DateTime dateUpdate,
                                                              string pmsDataIdentifier,
                                                              DateTime pmsFromDate,
                                                              DateTime pmsToDate,
                                                              string pmsRoomTypeCode,
                                                              string pmsOperatorCode,
                                                              string pmsAllotmentCode,
                                                              string pmsVirtualAvailabilityProjectionCode,
                                                              string pmsPriceRateCode,
                                                              string pmsPackageCode,
                                                              string pmsRatePlanCode,
                                                              string pmsCurrencyCode,
                                                              string pmsEntityCode,
                                                              string pmsAgencyCode,
                                                              string pmsSectionCode,
                                                              string pmsServiceCode,
                                                              string weekDays,
                                                              string pmsValue,
                                                              string pmsRoomTypeBaseQuantity,
                                                              string pmsAllotmentNotSell,
                                                              string pmsReservedRooms,
                                                              string pmsBlockRooms,
                                                              string pmsGuaranteedNotSell,
                                                              string pmsOccupiedRooms,
                                                              string pmsSalesStatesNotSell,
                                                              bool pmsTaxIncluded,
                                                              bool pmsFixedTaxIncluded,
                                                              bool? offShorePricesWhenApply,
                                                              int? minAdults,
                                                              int? maxAdults,
                                                              int? minChilds,
                                                              int? maxChilds,
                                                              bool? extraAdult,
                                                              bool? extraChild,
                                                              ERatePriceType? channelRatePriceType,
                                                              List<OccupancyPrice> occupancyPriceList)
        {
            var result = new List<PMSDataInfo>();
            PMSDataInfo pmsData = null;

            if (_hotel.ExportClassifiers)
            {
                pmsData = new PMSDataInfo();
                // ExportElementAction keeps the PMSDataInfo default when no action is passed.
                if (exportElementAction.HasValue)
                    pmsData.ExportElementAction = exportElementAction.Value;
                pmsData.DateUpdate = dateUpdate;
                pmsData.PMSDataIdentifier = pmsDataIdentifier;
                pmsData.ElemenType = elementType;
                pmsData.DataUpdateType = dataUpdateType;

                // Past start dates move up to DateTimeNow, keeping its time of day, so a record
                // starting three days ago begins now; a start today or later is truncated to
                // midnight. ToDate is stored as passed.
                pmsData.FromDate = pmsFromDate.Date < DateTimeNow.Date ? DateTimeNow : pmsFromDate.Date;
                pmsData.ToDate = pmsToDate;
                pmsData.PMSRoomTypeCode = pmsRoomTypeCode;
                pmsData.PMSOperatorCode = pmsOperatorCode;
                pmsData.PMSAllotmentCode = pmsAllotmentCode;
                pmsData.PMSVirtualAvailabilityProjectionCode = pmsVirtualAvailabilityProjectionCode;
                pmsData.PMSRatePlanCode = pmsRatePlanCode;
                pmsData.PMSCurrencyCode = pmsCurrencyCode;
                pmsData.PMSTaxIncluded = pmsTaxIncluded;
                pmsData.PMSFixedTaxIncluded = pmsFixedTaxIncluded;
                pmsData.PMSPriceRateCode = pmsPriceRateCode;
                pmsData.PMSPackageCode = pmsPackageCode;
                pmsData.PMSSectionCode = pmsSectionCode;
                pmsData.PMSServiceCode = pmsServiceCode;
                pmsData.WeekDays = weekDays;
                pmsData.ValuePMS = pmsValue;
                pmsData.RoomTypeBaseQuantity = pmsRoomTypeBaseQuantity;
                pmsData.AllotmentNotSell = pmsAllotmentNotSell;
                pmsData.ReservedRooms = pmsReservedRooms;
                pmsData.BlockRooms = pmsBlockRooms;
                pmsData.GuaranteedNotSell = pmsGuaranteedNotSell;
                pmsData.OccupiedRooms = pmsOccupiedRooms;
                pmsData.SalesStatesNotSell = pmsSalesStatesNotSell;
                pmsData.ChannelRoomTypeCode = pmsRoomTypeCode;
                pmsData.ChannelRatePlanCode = !string.IsNullOrEmpty(pmsPriceRateCode) ? pmsPriceRateCode : pmsPackageCode;
                pmsData.ChannelCurrencyCode = pmsCurrencyCode;
                pmsData.PMSEntityCode = pmsEntityCode;
                pmsData.PMSAgencyCode = pmsAgencyCode;
                pmsData.MinAdults = minAdults;
                pmsData.MaxAdults = maxAdults;
                pmsData.MinChilds = minChilds;
                pmsData.MaxChilds = maxChilds;
                pmsData.ExtraAdults = extraAdult;
                pmsData.ExtraChilds = extraChild;
                pmsData.RatePriceType = channelRatePriceType;
                // For prices, ValuePMS is replaced by the string from CreateOccupancyPriceStr over
                // the occupancy list, and the list itself is kept so BuilParticularMessage can
                // copy it into ExportPMSInfo.Price.
                if (elementType == EExportElementType.Prices)
                {
                    pmsData.ValuePMS = CreateOccupancyPriceStr(pmsCurrencyCode, 0, pmsTaxIncluded, occupancyPriceList);
                    pmsData.ListOccupancyPrice = occupancyPriceList;
                }

                // Everything DivideByWeekDates returns is appended; no further filtering happens
                // in this method.
                result.AddRange(DivideByWeekDates(pmsData));
            }
            else
                result = base.CreatePMSDataInfo(exportElementAction,
                                                              elementType,
                                                              dataUpdateType,
                                                              dateUpdate,
                                                              pmsDataIdentifier,
                                                              pmsFromDate,
                                                              pmsToDate,
                                                              pmsRoomTypeCode,
                                                              pmsOperatorCode,
                                                              pmsAllotmentCode,
                                                              pmsVirtualAvailabilityProjectionCode,
                                                              pmsPriceRateCode,
                                                              pmsPackageCode,
                                                              pmsRatePlanCode,
                                                              pmsCurrencyCode,
                                                              pmsEntityCode,
                                                              pmsAgencyCode,
                                                              pmsSectionCode,
                                                              pmsServiceCode,
                                                              weekDays,
                                                              pmsValue,
                                                              pmsRoomTypeBaseQuantity,
                                                              pmsAllotmentNotSell,
                                                              pmsReservedRooms,
                                                              pmsBlockRooms,
                                                              pmsGuaranteedNotSell,
                                                              pmsOccupiedRooms,
                                                              pmsSalesStatesNotSell,
                                                              pmsTaxIncluded,
                                                              pmsFixedTaxIncluded,
                                                              offShorePricesWhenApply,
                                                              minAdults,
                                                              maxAdults,
                                                              minChilds,
                                                              maxChilds,
                                                              extraAdult,
                                                              extraChild,
                                                              channelRatePriceType,
                                                              occupancyPriceList);

            return result;
        }

        /// <summary>
        /// In ExportClassifiers mode each day's ExportPMSInfo is an
        /// ExportPMSInfoMappingsOnChannelSide carrying every PMS classifier of the record.
        /// CreateGenericAvailStatusMessageType and CreateGenericRateMessageType cast back to that
        /// type in the same mode, so the flag must not change between building days and building
        /// messages. Meal plan comes from PMSRatePlanCode; room and rate come from the channel-side
        /// codes set in CreatePMSDataInfo.
        /// </summary>
        protected override ExportPMSInfo CreateExportPMSInfo(DateTime currentDay, PMSDataInfo pmsDataInfo)
        {
            if (_hotel.ExportClassifiers)
                return new ExportPMSInfoMappingsOnChannelSide()
                {
                    Date = currentDay.Date,
                    Room = pmsDataInfo.ChannelRoomTypeCode,
                    Rate = pmsDataInfo.ChannelRatePlanCode,
                    MealPlan = pmsDataInfo.PMSRatePlanCode,
                    Entity = pmsDataInfo.PMSEntityCode,
                    Agency = pmsDataInfo.PMSAgencyCode,
                    Operator = pmsDataInfo.PMSOperatorCode,
                    Allotment = pmsDataInfo.PMSAllotmentCode,
                    VirtualAvailabilityProjection = pmsDataInfo.PMSVirtualAvailabilityProjectionCode,
                    Package = pmsDataInfo.PMSPackageCode,
                    Section = pmsDataInfo.PMSSectionCode,
                    Service = pmsDataInfo.PMSServiceCode,
                    MinAdults = pmsDataInfo.MinAdults,
                    MaxAdults = pmsDataInfo.MaxAdults,
                    MinChilds = pmsDataInfo.MinChilds,
                    MaxChilds = pmsDataInfo.MaxChilds,
                    ExtraAdults = pmsDataInfo.ExtraAdults,
                    ExtraChilds = pmsDataInfo.ExtraChilds
                };
            else
                return base.CreateExportPMSInfo(currentDay, pmsDataInfo);
        }

        /// <summary>
        /// In ExportClassifiers mode merges records sharing CompareChannelSideMappingsDataKey into
        /// one entry whose WeekDays mask has a 1 at each record's WeekDay. Example: a first item
        /// with WeekDay 1 produces "0100000"; a second item with the same key and WeekDay 4 finds
        /// that mask, removes the entry and re-adds it as "0100100", now holding the second item.
        /// The two dictionaries are updated under the same key, so they stay in step.
        /// </summary>
        protected override void CreateExportList(PMSDataInfo item, Dictionary<string, PMSDataInfo> listToExportObj, Dictionary<string, string> listToExport)
        {
			if (_hotel.ExportClassifiers)
			{
				string currentWeekDays = string.Empty;
				// On a repeated key the stored mask is taken and both dictionaries drop the old
				// entry, so the Add calls below do not throw on a duplicate key.
				if (listToExport.TryGetValue(item.CompareChannelSideMappingsDataKey, out currentWeekDays))
				{
					listToExport.Remove(item.CompareChannelSideMappingsDataKey);
					listToExportObj.Remove(item.CompareChannelSideMappingsDataKey);
				}
				else
					currentWeekDays = "0000000";

				// Rebuilds the seven-character mask with the character at WeekDay set to "1"; a
				// WeekDay below 0 or above 6 makes Substring throw ArgumentOutOfRangeException.
				currentWeekDays = currentWeekDays.Substring(0, item.WeekDay) + "1" + currentWeekDays.Substring(item.WeekDay + 1);
				item.WeekDays = currentWeekDays;

				listToExport.Add(item.CompareChannelSideMappingsDataKey, currentWeekDays);
				listToExportObj.Add(item.CompareChannelSideMappingsDataKey, item);
			}
			else
                base.CreateExportList(item, listToExportObj, listToExport);
        }

        #region availability

        /// <summary>
        /// Folds one PMSDataInfo into the per-day store _exportPMSDataByRoom and queues it in
        /// DataToExport. A record with a partial WeekDays mask is first split into contiguous runs
        /// of selected days, each marked "1111111", so later steps see plain date ranges. Each run
        /// is then written day by day under its room key and, when it has a rate, its rate key,
        /// keeping the lowest availability, merging restrictions and deciding which price wins.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            var pmsDatas = new List<PMSDataInfo>();
            // A full mask needs no split and the record is used as is.
            if (pmsData.WeekDays == "1111111")
                pmsDatas.Add(pmsData);
            else
            {
                // Masks are indexed by (int)DayOfWeek, so position 0 is Sunday and position 6 is
                // Saturday.
                PMSDataInfo dataSplitted = null;
                bool previousDataValue = false;
                bool selectedDayWeek = false;
                // Traced with mask "0111110" from a Saturday to the next Saturday: Saturday opens
                // an unselected run; Monday flips to selected, so a new run opens there; the next
                // Saturday flips back, closing the selected run at Friday and adding it. The
                // trailing unselected run is dropped, leaving one Monday-to-Friday item.
                for (DateTime day = pmsData.FromDate.Date; day <= pmsData.ToDate.Date; day = day.AddDays(1))
                {
                    selectedDayWeek = (pmsData.WeekDays[(int)day.DayOfWeek] == '1');
                    if (dataSplitted == null)
                    {
                        // Clone copies all values; only the dates and mask change, and ToDate
                        // keeps the source ToDate until the run is closed.
                        dataSplitted = pmsData.Clone();
                        dataSplitted.WeekDays = "1111111";
                        dataSplitted.FromDate = day.Date;
                        previousDataValue = pmsData.WeekDays[(int)day.DayOfWeek] == '1';
                    }
                    else
                    {
                        // A new run starts only where the selection flips, so consecutive days
                        // with the same flag stay in one run.
                        if (previousDataValue != selectedDayWeek)
                        {
                            // Only selected runs are kept; an unselected run is replaced without
                            // being added.
                            if (previousDataValue)
                            {
                                dataSplitted.ToDate = day.AddDays(-1);
                                pmsDatas.Add(dataSplitted);
                            }
                            dataSplitted = pmsData.Clone();
                            dataSplitted.WeekDays = "1111111";
                            dataSplitted.FromDate = day.Date;
                            previousDataValue = pmsData.WeekDays[(int)day.DayOfWeek] == '1';
                        }
                    }
                }
                // Closes the last run at the source ToDate when it is a selected run; an
                // unselected last run is discarded, and a range with no selected day yields no
                // items.
                if (dataSplitted != null && previousDataValue)
                {
                    dataSplitted.ToDate = pmsData.ToDate.Date;
                    pmsDatas.Add(dataSplitted);
                }
            }

            ExportData exportData = null;
            ExportPMSInfo exportPMSInfo = null;
            Dictionary<DateTime, ExportPMSInfo> roomRateDateExportPMSInfo = null;
            int availabilityValue = 0;
            int decimalPlaces = 0;

            foreach (var pmsDataItem in pmsDatas)
            {
                // Items the channel does not accept for their concept are skipped entirely,
                // DataToExport included.
                if (ValidExportConceptByChannel(pmsDataItem))
                {
                    exportData = null;
                    // Creates the room bucket on first use; CompareRoomKey is the grouping key for
                    // all rates of that room.
                    _exportPMSDataByRoom.TryGetValue(pmsDataItem.CompareRoomKey, out exportData);
                    if (exportData == null)
                    {
                        exportData = new ExportData();
                        _exportPMSDataByRoom.Add(pmsDataItem.CompareRoomKey, exportData);
                    }

                    // Room-only or rate data: in ExportClassifiers mode HasPMSRateKey decides and
                    // ComparePMSRateKey is the key, otherwise any non-empty ChannelRatePlanCode
                    // sends the item to that rate's bucket. Room-only days live in
                    // exportData.RoomData.
                    var hasRate = _hotel.ExportClassifiers ? pmsDataItem.HasPMSRateKey : !string.IsNullOrEmpty(pmsDataItem.ChannelRatePlanCode);

                    // Reset per item so a dictionary from the previous item is never reused by
                    // mistake when the branch below selects a new one.
                    roomRateDateExportPMSInfo = null;
                    if (!hasRate)
                    {
                        roomRateDateExportPMSInfo = exportData.RoomData;
                    }
                    else
                    {
                        string key = _hotel.ExportClassifiers ? pmsDataItem.ComparePMSRateKey : pmsDataItem.ChannelRatePlanCode;
                        exportData.RoomRateData.TryGetValue(key, out roomRateDateExportPMSInfo);
                        if (roomRateDateExportPMSInfo == null)
                        {
                            roomRateDateExportPMSInfo = new Dictionary<DateTime, ExportPMSInfo>();
                            exportData.RoomRateData.Add(key, roomRateDateExportPMSInfo);
                        }
                    }

                    // One ExportPMSInfo per calendar day, created by CreateExportPMSInfo from the
                    // first item that touches the day; later items update the same instance, so
                    // the first item's codes and classifiers stay on the day.
                    for (DateTime currentDay = pmsDataItem.FromDate.Date; currentDay <= pmsDataItem.ToDate.Date; currentDay = currentDay.AddDays(1))
                    {
                        // TryGetValue sets exportPMSInfo to null on a miss, so the check below
                        // sees a missing day even though the variable is shared across iterations.
                        roomRateDateExportPMSInfo.TryGetValue(currentDay, out exportPMSInfo);
                        if (exportPMSInfo == null)
                        {
                            exportPMSInfo = CreateExportPMSInfo(currentDay, pmsDataItem);
                            roomRateDateExportPMSInfo.Add(currentDay, exportPMSInfo);
                        }

                        // Availability is tested first, then restrictions, then prices; an item
                        // matching an earlier concept never reaches a later branch.
                        if (ExportAvailabilityConceptByChannel(pmsDataItem))
                        {
                            // int.Parse throws FormatException when the transformed value is not a
                            // whole number. Across items covering the same day the smallest value
                            // is kept: values 5 then 3 leave 3, and values 3 then 5 also leave 3.
                            availabilityValue = int.Parse(TransformAvailabilityValue(pmsDataItem.ValuePMS, out decimalPlaces));
                            if (!exportPMSInfo.Availability.HasValue || availabilityValue < exportPMSInfo.Availability.Value)
                                exportPMSInfo.Availability = availabilityValue;
                        }
                        else if (ExportRestrictionsConceptByChannel(pmsDataItem))
                        {
                            // Restriction items update the day's LOS limits and close flags
                            // through the two process helpers, in that order.
                            ProcessLOSRestrictions(exportPMSInfo, pmsDataItem);
                            ProcessCloseRestrictions(exportPMSInfo, pmsDataItem);
                        }
                        else if (ExportPricesConceptByChannel(pmsDataItem))
                        {
                            // A day that already has prices keeps them unless the new item states
                            // both MaxAdults and MaxChilds and either exceeds the stored maximum,
                            // with a missing stored maximum read as 0. Example: stored MaxAdults 2
                            // and MaxChilds 0; an item with MaxAdults 3 and MaxChilds 0 replaces
                            // the prices, while one with MaxAdults 3 and MaxChilds null is
                            // skipped. continue skips only this day.
                            if ((exportPMSInfo.Price != null && exportPMSInfo.Price.Any())
                                && !(pmsDataItem.MaxAdults.HasValue && pmsDataItem.MaxChilds.HasValue
                                     && (pmsDataItem.MaxAdults.Value > exportPMSInfo.MaxAdults.GetValueOrDefault()
                                         || pmsDataItem.MaxChilds.Value > exportPMSInfo.MaxChilds.GetValueOrDefault())))
                                continue;

                            // Prices, tax flags, currency, action and occupancy limits are copied
                            // together, so all price fields of a day come from one source item.
                            exportPMSInfo.Price = pmsDataItem.ListOccupancyPrice;
                            exportPMSInfo.TaxIncluded = pmsDataItem.PMSTaxIncluded;
                            exportPMSInfo.FixedTaxIncluded = pmsDataItem.PMSFixedTaxIncluded;
                            exportPMSInfo.Currency = pmsDataItem.ChannelCurrencyCode;
                            exportPMSInfo.ExportElementAction = pmsDataItem.ExportElementAction;
                            exportPMSInfo.MinAdults = pmsDataItem.MinAdults;
                            exportPMSInfo.MaxAdults = pmsDataItem.MaxAdults;
                            exportPMSInfo.MinChilds = pmsDataItem.MinChilds;
                            exportPMSInfo.MaxChilds = pmsDataItem.MaxChilds;
                            exportPMSInfo.ExtraAdults = pmsDataItem.ExtraAdults;
                            exportPMSInfo.ExtraChilds = pmsDataItem.ExtraChilds;
                        }
                    }

                    // Queued once per item after all its days are processed, whatever branch each
                    // day took.
                    DataToExport.Add(new ChannelDataToExport()
                    {
                        ElemenType = pmsDataItem.ElemenType,
                        ParticularElementMessage = pmsDataItem
                    });
                }
            }
        }
        
        /// <summary>
        /// Rebuilds PMSDataInformation in the order availability, restrictions, prices; items of
        /// any other element type are not carried into the new list. With AvailabilityExportType
        /// AvailabilityOnly, availability items lose their channel rate plan code and duplicates
        /// are dropped by a key of room, rate, dates, value and weekday, keeping the first
        /// occurrence in the original order.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            List<PMSDataInfo> orderedData = new List<PMSDataInfo>();

            if (_hotel.AvailabilityExportType == EFastbookingExportType.AvailabilityOnly)
            {
                var listAux = new List<PMSDataInfo>();
                // Only availability items take part in de-duplication; restrictions and prices are
                // appended unchanged below.
                listAux.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

                Dictionary<string, PMSDataInfo> availByRoomRateDatePeriod = new Dictionary<string, PMSDataInfo>();
                string dataRoomRateDatePeriodKey = string.Empty;

                foreach (var availData in listAux)
                {
                    if (_hotel.AvailabilityExportType == EFastbookingExportType.AvailabilityOnly)
                        availData.ChannelRatePlanCode = string.Empty;

                    // Key example: room "DBL", value "4", WeekDay 2 give "DBL|_|from|to|4|2" with
                    // both dates as dd-MM-yyyy HH:mm:ss. The rate part is always "_" in this
                    // branch because the rate code was just cleared, and a null or empty part
                    // becomes "_", so the two produce the same key.
                    dataRoomRateDatePeriodKey = (!string.IsNullOrEmpty(availData.ChannelRoomTypeCode) ? availData.ChannelRoomTypeCode : "_") + "|" +
                        (!string.IsNullOrEmpty(availData.ChannelRatePlanCode) ? availData.ChannelRatePlanCode : "_") + "|" +
                        availData.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                        availData.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                        (!string.IsNullOrEmpty(availData.ValuePMS) ? availData.ValuePMS : "_") + "|" +
                        availData.WeekDay.ToString();

                    // A duplicate key means an identical availability record for the same room,
                    // dates, value and weekday; only the first one is exported.
                    if (!availByRoomRateDatePeriod.ContainsKey(dataRoomRateDatePeriodKey))
                    {
                        availByRoomRateDatePeriod.Add(dataRoomRateDatePeriodKey, availData);
                        orderedData.Add(availData);
                    }
                }
            }
            else
                orderedData.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

            // Restrictions follow availability and prices come last, so later steps see the
            // concepts in this fixed order.
            orderedData.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            orderedData.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));
            PMSDataInformation.AssignSafe(orderedData);
        }

        /// <summary>
        /// Creates one AvailStatusMessage for a period: all seven weekday flags on, Start and End
        /// as yyyy-MM-dd, and InvCode and RatePlanCode only when non-empty. FromDate and ToDate
        /// must have values. In ExportClassifiers mode the info is cast to
        /// ExportPMSInfoMappingsOnChannelSide and its classifiers are attached as a
        /// PMSStatusApplication inside a TPAMapping with ID TPAMAPPINGID.
        /// </summary>
        private GenericOTAMessages2012A.AvailStatusMessageType CreateGenericAvailStatusMessageType(ExportPMSInfo gcPMSInfo)
        {
            GenericOTAMessages2012A.AvailStatusMessageType availStatusMessage = new GenericOTAMessages2012A.AvailStatusMessageType();

            // Weekday selection is already expressed by the date ranges built in
            // BuilParticularMessage, so every day flag is set and marked as specified.
            availStatusMessage.StatusApplicationControl = new GenericOTAMessages2012A.StatusApplicationControlType()
            {                
                SunSpecified = true,
                Sun = true,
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
                Sat = true
            };

            // InvariantCulture keeps digits and separators independent of the server culture.
            availStatusMessage.StatusApplicationControl.Start = (gcPMSInfo.FromDate.Value.Date).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            availStatusMessage.StatusApplicationControl.End = (gcPMSInfo.ToDate.Value.Date).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

            // Empty codes are left null so XmlSerializer omits the attributes instead of writing
            // empty values.
            if (!string.IsNullOrEmpty(gcPMSInfo.Room))
                availStatusMessage.StatusApplicationControl.InvCode = gcPMSInfo.Room;

            if (!string.IsNullOrEmpty(gcPMSInfo.Rate))
                availStatusMessage.StatusApplicationControl.RatePlanCode = gcPMSInfo.Rate;

			// The cast below throws InvalidCastException if the info was not created by
			// CreateExportPMSInfo in ExportClassifiers mode.
			if (_hotel.ExportClassifiers)
			{
				ExportPMSInfoMappingsOnChannelSide mappings = (ExportPMSInfoMappingsOnChannelSide)gcPMSInfo;
				availStatusMessage.StatusApplicationControl.TPA_Extensions = new TPA_ExtensionsType();
				var availStatusListItems = new List<object>();
				var mapping = new TPAMapping() { ID = TPAMAPPINGID };
				var availStatusMapping = new List<object>();
                var availTPA = new PMSStatusApplication()
                {
                    AllotmentCode = mappings.Allotment,
                    VirtualAvailabilityProjectionCode = mappings.VirtualAvailabilityProjection,
                    EntityCode = mappings.Entity,
                    AgencyCode = mappings.Agency,
                    OperatorCode = mappings.Operator,
                    PackageCode = mappings.Package,
                    SectionCode = mappings.Section,
                    ServiceCode = mappings.Service
                };

				// MealPlanCodeSpecified stays false without a meal plan, so the code is left out
				// of the output.
				if (!string.IsNullOrEmpty(mappings.MealPlan))
				{
					availTPA.MealPlanCodeSpecified = true;
					// The meal plan code is parsed as an integer and shifted down by one before
					// being mapped onto PMSRatePlans, so code "3" becomes enum value 2; a
					// non-numeric code makes int.Parse throw.
					availTPA.MealPlanCode = (PMSRatePlans)Enum.ToObject(typeof(PMSRatePlans), int.Parse(mappings.MealPlan) - 1);
				}

                availStatusMapping.Add(availTPA);
				mapping.Items = availStatusMapping.ToArray();
				availStatusListItems.Add(mapping);
				availStatusMessage.StatusApplicationControl.TPA_Extensions.Items = availStatusListItems.ToArray();
			}

            return availStatusMessage;
        }

        /// <summary>
        /// Auxiliar method to help us include Availability, Rates and Restrictions.
        /// It groups the data by room key and export period into availability status messages.
        /// </summary>
        private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod,
                                                        Dictionary<string, Dictionary<string, List<GenericOTAMessages2012A.AvailStatusMessageType>>> availStatusMessagesByRoomRate,
                                                        EDataUpdateType exportConcept,
                                                        List<ExportPeriodDefinition> exportPeriodList)
        {
            // Messages are found in two levels: the outer key is AvailStatusRoomKey, plus "|" and
            // the period key when periods are configured, and the inner key is
            // AvailStatusMessageKey. An existing message is reused when it can still take this
            // concept; otherwise a new one is created and appended, so restrictions with the same
            // keys and dates share one message where possible.
            Dictionary<string, List<GenericOTAMessages2012A.AvailStatusMessageType>> availStatusMessagesByRoom = null;
            List<GenericOTAMessages2012A.AvailStatusMessageType> availStatusMessages = null;
            GenericOTAMessages2012A.AvailStatusMessageType availStatusMessageSelected = null;
            string availStatusMessggageRoomKey = string.Empty;

            foreach (var chPMSInfo in elementPMSByPeriod)
            {
                availStatusMessggageRoomKey = chPMSInfo.AvailStatusRoomKey;
                if (exportPeriodList != null)
                    availStatusMessggageRoomKey = chPMSInfo.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, chPMSInfo.FromDate.Value);
                // Both lookups create their level on first use, leaving the dictionaries ready for
                // IncludeQuantityPeriods and AnalyzeIncludeOnRateMessage runs that share them.
                availStatusMessagesByRoomRate.TryGetValue(availStatusMessggageRoomKey, out availStatusMessagesByRoom);
                if (availStatusMessagesByRoom == null)
                {
                    availStatusMessagesByRoom = new Dictionary<string, List<GenericOTAMessages2012A.AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(availStatusMessggageRoomKey, availStatusMessagesByRoom);
                }

                availStatusMessagesByRoom.TryGetValue(chPMSInfo.AvailStatusMessageKey, out availStatusMessages);
                if (availStatusMessages == null)
                {
                    availStatusMessages = new List<GenericOTAMessages2012A.AvailStatusMessageType>();
                    availStatusMessagesByRoom.Add(chPMSInfo.AvailStatusMessageKey, availStatusMessages);
                }

                availStatusMessageSelected = null;
                if (availStatusMessages != null && availStatusMessages.Any())
                {
                    foreach (var availStatusMessageItem in availStatusMessages)
                    {
                        // Selection rules: close concepts need a message without
                        // RestrictionStatus; arrival LOS concepts take a message with no
                        // LengthsOfStay or one already arrival-based; stay-through LOS concepts
                        // take one with no LengthsOfStay or one whose ArrivalDateBased is
                        // unspecified. A booking-limit message from IncludeQuantityPeriods has
                        // neither block, so restrictions sharing its keys are merged into it.
                        switch (exportConcept)
                        {
                            case EDataUpdateType.RPClosed:
                            case EDataUpdateType.RPArriveClosed:
                            case EDataUpdateType.RPDepartureClosed:
                                {
                                    if (availStatusMessageItem.RestrictionStatus == null)
                                        availStatusMessageSelected = availStatusMessageItem;
                                    break;
                                }
                            case EDataUpdateType.RPArriveMinNights:
                            case EDataUpdateType.RPArriveMaxNights:
                                {
                                    // An arrival block is recognised by ArrivalDateBased being
                                    // specified and true, the exact marking set when such a block
                                    // is created below.
                                    if (availStatusMessageItem.LengthsOfStay == null || (availStatusMessageItem.LengthsOfStay != null && availStatusMessageItem.LengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageItem.LengthsOfStay.ArrivalDateBased))
                                        availStatusMessageSelected = availStatusMessageItem;
                                    break;
                                }
                            case EDataUpdateType.RPMinNights:
                            case EDataUpdateType.RPMaxNights:
                                {
                                    // A stay-through block is recognised by ArrivalDateBased being
                                    // unspecified, which is how stay-through blocks are created
                                    // below.
                                    if (availStatusMessageItem.LengthsOfStay == null || (availStatusMessageItem.LengthsOfStay != null && !availStatusMessageItem.LengthsOfStay.ArrivalDateBasedSpecified))
                                        availStatusMessageSelected = availStatusMessageItem;
                                    break;
                                }
                        }

                        // The first fitting message wins; later messages in the list are not
                        // inspected.
                        if (availStatusMessageSelected != null)
                            break;
                    }
                }

                // A new message gets its dates, codes and classifiers from the current info.
                if (availStatusMessageSelected == null)
                {
                    availStatusMessageSelected = CreateGenericAvailStatusMessageType(chPMSInfo);
                    availStatusMessages.Add(availStatusMessageSelected);
                }

                List<LengthsOfStayTypeLengthOfStay> minMaxLosList;
                LengthsOfStayTypeLengthOfStay minMaxLos;

                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:
                        // A fresh RestrictionStatus replaces any earlier one; it is only reached
                        // on messages that had none, because of the selection rules above.
                        availStatusMessageSelected.RestrictionStatus = new AvailStatusMessageTypeRestrictionStatus() { StatusSpecified = true };

                        // Each close concept reads its own nullable flag with .Value;
                        // SendParticularData filters each list on HasValue for that flag first.
                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            availStatusMessageSelected.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageSelected.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Master;
                            availStatusMessageSelected.RestrictionStatus.Status = chPMSInfo.Close.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            availStatusMessageSelected.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageSelected.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Arrival;
                            availStatusMessageSelected.RestrictionStatus.Status = chPMSInfo.CloseArrival.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            availStatusMessageSelected.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageSelected.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Departure;
                            availStatusMessageSelected.RestrictionStatus.Status = chPMSInfo.CloseDeparture.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }

                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                    case EDataUpdateType.RPMinNights:
                    case EDataUpdateType.RPMaxNights:
                        // A new LengthsOfStay block is marked on creation: arrival concepts set
                        // ArrivalDateBased true, stay-through concepts leave it unspecified, which
                        // is what the selection rules test.
                        if (availStatusMessageSelected.LengthsOfStay == null)
                        {
                            availStatusMessageSelected.LengthsOfStay = new LengthsOfStayType();
                            if (exportConcept == EDataUpdateType.RPArriveMaxNights || exportConcept == EDataUpdateType.RPArriveMinNights)
                            {
                                availStatusMessageSelected.LengthsOfStay.ArrivalDateBasedSpecified = true;
                                availStatusMessageSelected.LengthsOfStay.ArrivalDateBased = true;
                            }
                            else
                                availStatusMessageSelected.LengthsOfStay.ArrivalDateBasedSpecified = false;
                        }

                        // Existing entries are copied out, the new one appended and the array
                        // reassigned. Example: an arrival block holding MinLOS "2" that receives
                        // RPArriveMaxNights 7, assumed different from DEFAULTMAXLOS, ends with
                        // MinLOS "2" and MaxLOS "7".
                        minMaxLosList = new List<LengthsOfStayTypeLengthOfStay>();
                        if (availStatusMessageSelected.LengthsOfStay.LengthOfStay != null && availStatusMessageSelected.LengthsOfStay.LengthOfStay.Any())
                            minMaxLosList = availStatusMessageSelected.LengthsOfStay.LengthOfStay.ToList();

                        minMaxLos = new LengthsOfStayTypeLengthOfStay()
                        {
                            MinMaxMessageTypeSpecified = true,
                            TimeUnitSpecified = true,
                            TimeUnit = TimeUnitType.Day
                        };
                        // The entry is added before its Time and type are set; the assignments
                        // below change the same object.
                        minMaxLosList.Add(minMaxLos);

                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // GetValueOrDefault(1) treats null like 1, so .Value is only read when
                            // a value exists; 3 is sent as "3" and 1 or null as DELETEMINLOS.
                            minMaxLos.Time = (chPMSInfo.ArrivalMinLOS.GetValueOrDefault(1) != 1) ? chPMSInfo.ArrivalMinLOS.Value.ToString() : DELETEMINLOS;
                            minMaxLos.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPMinNights)
                        {
                            minMaxLos.Time = (chPMSInfo.MinLOS.GetValueOrDefault(1) != 1) ? chPMSInfo.MinLOS.Value.ToString() : DELETEMINLOS;
                            minMaxLos.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            // Maximums follow the same pattern against DEFAULTMAXLOS, falling back
                            // to DELETEMAXLOS for null or the default.
                            minMaxLos.Time = (chPMSInfo.ArrivalMaxLOS.GetValueOrDefault(DEFAULTMAXLOS) != DEFAULTMAXLOS) ? chPMSInfo.ArrivalMaxLOS.Value.ToString() : DELETEMAXLOS;
                            minMaxLos.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPMaxNights)
                        {
                            minMaxLos.Time = (chPMSInfo.MaxLOS.GetValueOrDefault(DEFAULTMAXLOS) != DEFAULTMAXLOS) ? chPMSInfo.MaxLOS.Value.ToString() : DELETEMAXLOS;
                            minMaxLos.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS;
                        }

                        // Reassigning the array stores the appended entry; without it the new
                        // limit would be lost.
                        availStatusMessageSelected.LengthsOfStay.LengthOfStay = minMaxLosList.ToArray();
                        break;
                }
            }
        }

        /// <summary>
        /// Adds one booking-limit message per info under the same two-level keys used by
        /// AnalyzeIncludeOnAvailStatusMessage, so restrictions processed afterwards can merge into
        /// these messages. No existing message is reused here, so two infos with the same keys give
        /// two messages.
        /// </summary>
        private void IncludeQuantityPeriods(List<ExportPMSInfo> quantityByPeriod,
                                            Dictionary<string, Dictionary<string, List<GenericOTAMessages2012A.AvailStatusMessageType>>> availStatusMessagesByRoomRate,
                                            List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<GenericOTAMessages2012A.AvailStatusMessageType>> availStatusMessagesByRoom = null;
            List<GenericOTAMessages2012A.AvailStatusMessageType> availStatusMessages = null;
            GenericOTAMessages2012A.AvailStatusMessageType availStatusMessage = null;
            string availStatusMessageRoomKey = string.Empty;
            foreach (var chPMSInfo in quantityByPeriod)
            {
                // The outer key mirrors AnalyzeIncludeOnAvailStatusMessage exactly; a different
                // key shape would keep availability and restrictions in separate messages.
                availStatusMessageRoomKey = chPMSInfo.AvailStatusRoomKey;
                if (exportPeriodList != null)
                    availStatusMessageRoomKey = chPMSInfo.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, chPMSInfo.FromDate.Value);
                availStatusMessagesByRoomRate.TryGetValue(availStatusMessageRoomKey, out availStatusMessagesByRoom);
                if (availStatusMessagesByRoom == null)
                {
                    availStatusMessagesByRoom = new Dictionary<string, List<GenericOTAMessages2012A.AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(availStatusMessageRoomKey, availStatusMessagesByRoom);
                }

                availStatusMessagesByRoom.TryGetValue(chPMSInfo.AvailStatusMessageKey, out availStatusMessages);
                if (availStatusMessages == null)
                {
                    availStatusMessages = new List<GenericOTAMessages2012A.AvailStatusMessageType>();
                    availStatusMessagesByRoom.Add(chPMSInfo.AvailStatusMessageKey, availStatusMessages);
                }

                availStatusMessage = CreateGenericAvailStatusMessageType(chPMSInfo);
                // BookingLimit is written with SetLimit only when Availability has a value;
                // otherwise the message carries just the dates and codes.
                if (chPMSInfo.Availability.HasValue)
                {
                    availStatusMessage.BookingLimitMessageTypeSpecified = true;
                    availStatusMessage.BookingLimitMessageType = AvailStatusMessageTypeBookingLimitMessageType.SetLimit;
                    availStatusMessage.BookingLimit = chPMSInfo.Availability.Value.ToString();
                }

                availStatusMessages.Add(availStatusMessage);
            }            
        }

        /// <summary>
        /// Creates an empty OTA_HotelAvailNotifRQ for one batch, with the chain and hotel
        /// identifiers of the hotel.
        /// </summary>
        protected GenericOTAMessages2012A.OTA_HotelAvailNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            GenericOTAMessages2012A.OTA_HotelAvailNotifRQ availabilityMessage = new GenericOTAMessages2012A.OTA_HotelAvailNotifRQ();
            // new decimal(20, 0, 0, false, 1) is 20 scaled by one decimal place, that is 2.0.
            availabilityMessage.Version = new decimal(20, 0, 0, false, 1);
            channelMessageId = Guid.NewGuid();  // We need to have an identifier to report every message we export for debuging purposes
            // The echo token joins the export process ID and the new message GUID with " - ";
            // SendParticularData uses it as the request identifier, so it has to be unique per
            // message.
            availabilityMessage.EchoToken = ExportMessageInformation.ExportProcessID.ToHex() + " - " + channelMessageId.ToHex();
            availabilityMessage.TimeStampSpecified = true;
            availabilityMessage.TimeStamp = DateTime.UtcNow;
            availabilityMessage.AvailStatusMessages = new OTA_HotelAvailNotifRQAvailStatusMessages();
            List<GenericOTAMessages2012A.AvailStatusMessageType> avaiStatusList = new List<GenericOTAMessages2012A.AvailStatusMessageType>();
            availabilityMessage.AvailStatusMessages.ChainCode = _hotel.ChannelHotelChainCode;
            availabilityMessage.AvailStatusMessages.ChainName = _hotel.ChannelHotelChainName;
            availabilityMessage.AvailStatusMessages.HotelCode = _hotel.ChannelHotelCode;
            availabilityMessage.AvailStatusMessages.HotelName = _hotel.ChannelHotelName;

            return availabilityMessage;
        }
        #endregion //availability

        #region prices

        /// <summary>
        /// AgeQualifyingCode written on adult base amounts and extra adult amounts; virtual so a
        /// derived channel can return its own code.
        /// </summary>
        protected virtual string ADULTCODE
        {
            get
            {
                return "10";
            }
        }

        /// <summary>
        /// AgeQualifyingCode written on child base amounts and extra child amounts; overridable
        /// like ADULTCODE.
        /// </summary>
        protected virtual string CHILDCODE
        {
            get
            {
                return "8";
            }
        }

        /// <summary>
        /// Builds one RatePlan element for a period: invariant yyyy-MM-dd dates, RatePlanNotifType
        /// Delete when the action is Delete and New otherwise, and a single Rate with all weekdays
        /// on and InvCode set to the room. Per-person amounts are added only when prices exist and
        /// the action is not Delete. In ExportClassifiers mode the PMS classifiers go into the
        /// rate's TPA_Extensions, without section and service codes.
        /// </summary>
        private GenericOTAMessages2012A.HotelRatePlanType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            GenericOTAMessages2012A.HotelRatePlanType rateMessage = new GenericOTAMessages2012A.HotelRatePlanType();

            var today = DateTime.Today.Date;

            rateMessage.Start = (chPMSInfo.FromDate.Value.Date).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            rateMessage.End = (chPMSInfo.ToDate.Value.Date).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

            rateMessage.CurrencyCode = chPMSInfo.Currency;                       
            rateMessage.RatePlanCode = chPMSInfo.Rate;
            rateMessage.RatePlanNotifTypeSpecified = true;
            // Only Delete maps to Delete; every other action, including none, produces New.
            rateMessage.RatePlanNotifType = (chPMSInfo.ExportElementAction == EExportElementAction.Delete) ? HotelRatePlanTypeRatePlanNotifType.Delete : HotelRatePlanTypeRatePlanNotifType.New;

            // Exactly one Rate per RatePlan; all amounts and extensions below are attached to
            // Rates[0].
            rateMessage.Rates = new HotelRatePlanTypeRate[1];
            rateMessage.Rates[0] = new HotelRatePlanTypeRate()
                                    {
                                        RateTimeUnitSpecified = true,
                                        RateTimeUnit = TimeUnitType.Day,
                                        UnitMultiplier = "1",
                                        InvCode = chPMSInfo.Room,
                                        CurrencyCode = chPMSInfo.Currency,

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

            List<object> rateTPAevenst = null;
            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && chPMSInfo.ExportElementAction != EExportElementAction.Delete)
            {
                var additionalPrices = new List<GenericOTAMessages2012A.RateUploadTypeBaseByGuestAmt>();
                GenericOTAMessages2012A.RateUploadTypeBaseByGuestAmt priceElement = null;

                // Adult range starts at the lowest priced adult count and ends at the highest.
                // MinAdults replaces the start when not lower, or when FillAdultPrice exists;
                // MaxAdults replaces the end when not higher, or when FillAdultPrice exists.
                // Example: prices for 1, 2 and 3 adults with MinAdults 2 and MaxAdults 2 give one
                // element for 2 adults; with FillAdultPrice set and MaxAdults 4, the loop runs 2
                // to 4 and 4 adults gets the fill price.
                int baseAdult = 0;
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                    baseAdult = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Min(y => y.OcupancyCount);
                if (chPMSInfo.MinAdults.HasValue && (chPMSInfo.MinAdults.Value >= baseAdult || (chPMSInfo.MinAdults.Value < baseAdult && _hotel.FillAdultPrice.HasValue)))
                    baseAdult = chPMSInfo.MinAdults.Value;

                int maxAdult = 0;
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                    maxAdult = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Max(y => y.OcupancyCount);
                if (chPMSInfo.MaxAdults.HasValue && ((chPMSInfo.MaxAdults.Value <= maxAdult || (chPMSInfo.MaxAdults.Value > maxAdult && _hotel.FillAdultPrice.HasValue))))
                    maxAdult = chPMSInfo.MaxAdults.Value;

                int i = 0;
                OccupancyPrice occupancyPrice = null;
                // No adult element is written when the end is 0 or below the start; with no adult
                // prices and no fill price the end stays 0.
                if (maxAdult > 0 && maxAdult >= baseAdult)
                {
                    for (i = baseAdult; i <= maxAdult; i++)
                    {
                        occupancyPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == i);

                        // A count with no price is skipped unless a fill price is configured.
                        if (occupancyPrice != null || _hotel.FillAdultPrice.HasValue)
                        {
                            priceElement = new GenericOTAMessages2012A.RateUploadTypeBaseByGuestAmt();
                            additionalPrices.Add(priceElement);
                            priceElement.CurrencyCode = chPMSInfo.Currency;
                            priceElement.AmountAfterTaxSpecified = true;
                            priceElement.AmountBeforeTaxSpecified = true;
                            priceElement.NumberOfGuests = i.ToString();
                            priceElement.AgeQualifyingCode = ADULTCODE;

                            if (occupancyPrice != null)
                            {
                                priceElement.DecimalPlaces = ((int)occupancyPrice.DecimalPlaces).ToString();
                                // Traced with PriceBeforeTax 100, Price 110, FixedTax 5:
                                // FixedTaxIncluded adds FixedTax to both amounts, and TaxIncluded
                                // picks Price for the after-tax amount, otherwise PriceBeforeTax.
                                // Both flags true give 105 before and 115 after; both false give
                                // 100 and 100. TaxIncluded and FixedTaxIncluded must have values;
                                // BuilParticularMessage sets both from the price item.
                                priceElement.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice.PriceBeforeTax + occupancyPrice.FixedTax : occupancyPrice.PriceBeforeTax;
                                priceElement.AmountAfterTax = chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice.Price + occupancyPrice.FixedTax : occupancyPrice.Price : chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice.PriceBeforeTax + occupancyPrice.FixedTax : occupancyPrice.PriceBeforeTax;
								// Tax details only accompany tax-inclusive prices; the fixed tax
								// goes in a FixedTaxes TPA extension below.
								if (chPMSInfo.TaxIncluded.HasValue && chPMSInfo.TaxIncluded.Value)
								{
									priceElement.Taxes = new TaxesType();
									priceElement.Taxes.AmountSpecified = true;
									priceElement.Taxes.Amount = occupancyPrice.Tax;
									priceElement.Taxes.CurrencyCode = chPMSInfo.Currency;
									priceElement.Taxes.DecimalPlaces = ((int)occupancyPrice.DecimalPlaces).ToString();
								}
								if (chPMSInfo.FixedTaxIncluded.HasValue && chPMSInfo.FixedTaxIncluded.Value)
								{
									priceElement.TPA_Extensions = new TPA_ExtensionsType();
									rateTPAevenst = new List<object>();
									rateTPAevenst.Add(new FixedTaxes() { AmountSpecified = true, Amount = occupancyPrice.FixedTax, CurrencyCode = chPMSInfo.Currency });
									priceElement.TPA_Extensions.Items = rateTPAevenst.ToArray();
								}
                            }
                            else
                            {
                                // A filled count uses the configured fill price for both amounts,
                                // with two decimal places and no tax details.
                                priceElement.DecimalPlaces = "2";
                                priceElement.AmountBeforeTax = _hotel.FillAdultPrice.Value;
                                priceElement.AmountAfterTax = _hotel.FillAdultPrice.Value;
                            }
                        }
                    }
                }

                // The same range rules are reused for children, with the adult-named variables
                // holding child counts and FillChildPrice as the fill source.
                baseAdult = 0;
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Any())
                    baseAdult = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Min(y => y.OcupancyCount);
                if (chPMSInfo.MinChilds.HasValue && (chPMSInfo.MinChilds.Value >= baseAdult || (chPMSInfo.MinChilds.Value < baseAdult && _hotel.FillChildPrice.HasValue)))
                    baseAdult = chPMSInfo.MinChilds.Value;

                maxAdult = 0;
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Any())
                    maxAdult = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Max(y => y.OcupancyCount);
                if (chPMSInfo.MaxChilds.HasValue && (chPMSInfo.MaxChilds.Value <= maxAdult || (chPMSInfo.MaxChilds.Value > maxAdult && _hotel.FillChildPrice.HasValue)))
                    maxAdult = chPMSInfo.MaxChilds.Value;

                if (maxAdult > 0 && maxAdult >= baseAdult)
                {
                    for (i = baseAdult; i <= maxAdult; i++)
                    {
                        // Looks up the child price for exactly i children; the fill rule below
                        // mirrors the adult loop.
                        occupancyPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Child && x.OcupancyCount == i);

                        if (occupancyPrice != null || _hotel.FillChildPrice.HasValue)
                        {
                            priceElement = new GenericOTAMessages2012A.RateUploadTypeBaseByGuestAmt();
                            additionalPrices.Add(priceElement);
                            priceElement.CurrencyCode = chPMSInfo.Currency;
                            priceElement.AmountAfterTaxSpecified = true;
                            priceElement.AmountBeforeTaxSpecified = true;
                            priceElement.NumberOfGuests = i.ToString();
                            priceElement.AgeQualifyingCode = CHILDCODE;

                            // Child amounts use the same tax-flag formulas as adults.
                            if (occupancyPrice != null)
                            {
                                priceElement.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice.PriceBeforeTax + occupancyPrice.FixedTax : occupancyPrice.PriceBeforeTax;
                                priceElement.AmountAfterTax = chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice.Price + occupancyPrice.FixedTax : occupancyPrice.Price : chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice.PriceBeforeTax + occupancyPrice.FixedTax : occupancyPrice.PriceBeforeTax;
								if (chPMSInfo.TaxIncluded.HasValue && chPMSInfo.TaxIncluded.Value)
								{
									priceElement.Taxes = new TaxesType();
									priceElement.Taxes.AmountSpecified = true;
									priceElement.Taxes.Amount = occupancyPrice.Tax;
									priceElement.Taxes.CurrencyCode = chPMSInfo.Currency;
									priceElement.Taxes.DecimalPlaces = ((int)occupancyPrice.DecimalPlaces).ToString();
								}
								if (chPMSInfo.FixedTaxIncluded.HasValue && chPMSInfo.FixedTaxIncluded.Value)
								{
									priceElement.TPA_Extensions = new TPA_ExtensionsType();
									rateTPAevenst = new List<object>();
									rateTPAevenst.Add(new FixedTaxes() { AmountSpecified = true, Amount = occupancyPrice.FixedTax, CurrencyCode = chPMSInfo.Currency });
									priceElement.TPA_Extensions.Items = rateTPAevenst.ToArray();
								}
                            }
                            else
                            {
                                // Filled child counts take FillChildPrice for both amounts.
                                priceElement.AmountBeforeTax = _hotel.FillChildPrice.Value;
                                priceElement.AmountAfterTax = _hotel.FillChildPrice.Value;
                            }
                        }
                    }
                }

                // Extra adult and extra child amounts are derived by FillExtraElement from the
                // mapping's maximums and extra flags, adults first.
                var additionalOccupancy = new List<GenericOTAMessages2012A.RateUploadTypeAdditionalGuestAmount>();
                FillExtraElement(chPMSInfo, additionalOccupancy, EOcupancyType.ExtraAdult, chPMSInfo.MaxAdults, chPMSInfo.ExtraAdults, _hotel.FillAdultPrice);
                FillExtraElement(chPMSInfo, additionalOccupancy, EOcupancyType.ExtraChild, chPMSInfo.MaxChilds, chPMSInfo.ExtraChilds, _hotel.FillChildPrice);

                // Arrays are set only when non-empty, so a null array keeps XmlSerializer from
                // writing an empty element.
                if (additionalPrices.Any())
                    rateMessage.Rates[0].BaseByGuestAmts = additionalPrices.ToArray();
                if (additionalOccupancy.Any())
                    rateMessage.Rates[0].AdditionalGuestAmounts = additionalOccupancy.ToArray();
            }

			// As in CreateGenericAvailStatusMessageType, the cast requires an info built in
			// ExportClassifiers mode.
			if (_hotel.ExportClassifiers)
			{
				ExportPMSInfoMappingsOnChannelSide mappings = (ExportPMSInfoMappingsOnChannelSide)chPMSInfo;
				rateMessage.Rates[0].TPA_Extensions = new TPA_ExtensionsType();
				var rateListItems = new List<object>();
				var mapping = new TPAMapping() { ID = TPAMAPPINGID };
				var rateMapping = new List<object>();
                var rateTPA = new PMSStatusApplication()
                {
                    AllotmentCode = mappings.Allotment,
                    VirtualAvailabilityProjectionCode = mappings.VirtualAvailabilityProjection,
                    EntityCode = mappings.Entity,
                    AgencyCode = mappings.Agency,
                    OperatorCode = mappings.Operator,
                    PackageCode = mappings.Package
                };

				if (!string.IsNullOrEmpty(mappings.MealPlan))
				{
					rateTPA.MealPlanCodeSpecified = true;
					// Same meal-plan shift as for availability: code "3" maps to enum value 2.
					rateTPA.MealPlanCode = (PMSRatePlans)Enum.ToObject(typeof(PMSRatePlans), int.Parse(mappings.MealPlan) - 1);
				}
                rateMapping.Add(rateTPA);
				mapping.Items = rateMapping.ToArray();
				rateListItems.Add(mapping);
				rateMessage.Rates[0].TPA_Extensions.Items = rateListItems.ToArray();
			}

            return rateMessage;
        }

        /// <summary>
        /// Appends at most one AdditionalGuestAmount for an extra adult or child. An explicit extra
        /// price with count 1 is used; without one, when extras are allowed (mappingExtra null or
        /// true) and a maximum is set, the amount is the price at maximum+1 minus the price at
        /// maximum. Failing both, fillPrice is used if present; otherwise nothing is added.
        /// Example: adult prices 120 for 2 and 150 for 3, MaxAdults 2: 150 - 120 = 30.
        /// </summary>
        protected void FillExtraElement(ExportPMSInfo chPMSInfo,
                                        List<GenericOTAMessages2012A.RateUploadTypeAdditionalGuestAmount> additionalPrices,
                                        EOcupancyType extraOccupancyType,
                                        int? mappingMaxPerson,
                                        bool? mappingExtra,
                                        decimal? fillPrice)
        {
            // The base occupancy type is used to find the maximum and maximum+1 prices when no
            // explicit extra price exists.
            var occupancyType = extraOccupancyType == EOcupancyType.ExtraAdult ? EOcupancyType.Adult : EOcupancyType.Child;
            OccupancyPrice currentExtraOccupancy = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == extraOccupancyType && x.OcupancyCount == 1);
            OccupancyPrice lastConfiguredBasePrice = null;

            // mappingExtra false with no explicit extra price adds nothing, even when a fill price
            // is configured.
            if (currentExtraOccupancy != null || mappingExtra.GetValueOrDefault(true))
            {
                var priceElement = new GenericOTAMessages2012A.RateUploadTypeAdditionalGuestAmount();
                priceElement.CurrencyCode = chPMSInfo.Currency;
                priceElement.AgeQualifyingCode = (extraOccupancyType == EOcupancyType.ExtraAdult) ? ADULTCODE : CHILDCODE;
                priceElement.AmountSpecified = true;

                // Derivation needs both a known maximum and extras allowed;
                // lastConfiguredBasePrice stays null if no price exists at the maximum.
                if (currentExtraOccupancy == null && mappingMaxPerson.HasValue && mappingExtra.GetValueOrDefault(true))
                {
                    currentExtraOccupancy = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == mappingMaxPerson.Value + 1);
                    lastConfiguredBasePrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == mappingMaxPerson.Value);                    
                }

                // With no derived or explicit price and no fill price the element is discarded.
                if (currentExtraOccupancy != null || fillPrice.HasValue)
                {
                    if (currentExtraOccupancy != null)
                    {
                        // Stays 0 when an explicit extra price is used or no price exists at the
                        // maximum, so the full price is then sent.
                        var lastConfiguredBasePriceValue = 0M;
                        if (lastConfiguredBasePrice != null)
                            lastConfiguredBasePriceValue = chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? lastConfiguredBasePrice.Price + lastConfiguredBasePrice.FixedTax : lastConfiguredBasePrice.Price : chPMSInfo.FixedTaxIncluded.Value ? lastConfiguredBasePrice.PriceBeforeTax + lastConfiguredBasePrice.FixedTax : lastConfiguredBasePrice.PriceBeforeTax;
                        

                        // Same tax-flag selection as the base amounts, minus the base value.
                        priceElement.Amount = (chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? currentExtraOccupancy.Price + currentExtraOccupancy.FixedTax : currentExtraOccupancy.Price : chPMSInfo.FixedTaxIncluded.Value ? currentExtraOccupancy.PriceBeforeTax + currentExtraOccupancy.FixedTax : currentExtraOccupancy.PriceBeforeTax)
                                              - lastConfiguredBasePriceValue;

                        if (chPMSInfo.TaxIncluded.HasValue && chPMSInfo.TaxIncluded.Value)
                        {
                            priceElement.Taxes = new TaxesType();
                            // Extra amounts carry the tax in a one-element Tax array, less the
                            // base price's tax when one was used; base amounts use Taxes.Amount
                            // instead.
                            priceElement.Taxes.Tax = new TaxType[1] { new TaxType() {
                                                                        Amount = currentExtraOccupancy.Tax - (lastConfiguredBasePrice != null ? lastConfiguredBasePrice.Tax : 0M),
                                                                        AmountSpecified = true,
                                                                        CurrencyCode = chPMSInfo.Currency,
                                                                        DecimalPlaces = ((int)currentExtraOccupancy.DecimalPlaces).ToString()
                            }};                           
                        }

                        if (chPMSInfo.FixedTaxIncluded.HasValue && chPMSInfo.FixedTaxIncluded.Value)
                        {
                            priceElement.TPA_Extensions = new TPA_ExtensionsType();
                            var rateTPAevenst = new List<object>();
                            // The fixed tax is reduced by the base price's fixed tax in the same
                            // way as the amount.
                            rateTPAevenst.Add(new FixedTaxes() { AmountSpecified = true, Amount = currentExtraOccupancy.FixedTax - (lastConfiguredBasePrice != null ? lastConfiguredBasePrice.FixedTax : 0M), CurrencyCode = chPMSInfo.Currency });
                            priceElement.TPA_Extensions.Items = rateTPAevenst.ToArray();
                        }
                    }
                    else
                    {
                        // The fill price is sent as the amount with no tax details.
                        priceElement.Amount = fillPrice.Value;
                    }

                    additionalPrices.Add(priceElement);
                }
            } 
        }

        /// <summary>
        /// Groups one RatePlan element per info in two levels: AvailStatusRoomRateKey, plus the
        /// price period key when periods are configured, then AvailStatusRegimenMessageKey. Nothing
        /// is merged; each info becomes its own element from CreateGenericRateMessageType, and the
        /// outer level decides which elements may share a message in SendParticularData.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, 
                                                 Dictionary<string, Dictionary<string, List<GenericOTAMessages2012A.HotelRatePlanType>>> rateMessagesByRoomRate,
                                                 EDataUpdateType exportConcept,
                                                 List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<GenericOTAMessages2012A.HotelRatePlanType>> rateMessagesByRoom = null;
            List<GenericOTAMessages2012A.HotelRatePlanType> rateMessages = null;
            GenericOTAMessages2012A.HotelRatePlanType rateRoomMessage = null;
            string availStatusRegimenMessageRoomRateKey = string.Empty;

            foreach (var chPMSInfo in elementPMSByPeriod)
            {
                availStatusRegimenMessageRoomRateKey = chPMSInfo.AvailStatusRoomRateKey;
                // The price period list is the one built from PricePeriodDaysCount.
                if (exportPeriodList != null)
                    availStatusRegimenMessageRoomRateKey = chPMSInfo.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, chPMSInfo.FromDate.Value);
                rateMessagesByRoomRate.TryGetValue(availStatusRegimenMessageRoomRateKey, out rateMessagesByRoom);
                if (rateMessagesByRoom == null)
                {
                    rateMessagesByRoom = new Dictionary<string, List<GenericOTAMessages2012A.HotelRatePlanType>>();
                    rateMessagesByRoomRate.Add(availStatusRegimenMessageRoomRateKey, rateMessagesByRoom);
                }

                rateMessagesByRoom.TryGetValue(chPMSInfo.AvailStatusRegimenMessageKey, out rateMessages);
                if (rateMessages == null)
                {
                    rateMessages = new List<GenericOTAMessages2012A.HotelRatePlanType>();
                    rateMessagesByRoom.Add(chPMSInfo.AvailStatusRegimenMessageKey, rateMessages);
                }
                
                rateRoomMessage = CreateGenericRateMessageType(chPMSInfo);
                rateMessages.Add(rateRoomMessage);
            }
        }

        /// <summary>
        /// Creates an empty OTA_HotelRatePlanNotifRQ for one batch with version 2.0, the same echo
        /// token scheme as availability messages and the channel hotel code; SendParticularData
        /// fills RatePlan.
        /// </summary>
        protected GenericOTAMessages2012A.OTA_HotelRatePlanNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            GenericOTAMessages2012A.OTA_HotelRatePlanNotifRQ pricesMessage = new GenericOTAMessages2012A.OTA_HotelRatePlanNotifRQ();
            pricesMessage.Version = new decimal(20, 0, 0, false, 1);
            channelMessageId = Guid.NewGuid(); // We need to have an identifier to report every message we export for debuging purposes
            pricesMessage.EchoToken = ExportMessageInformation.ExportProcessID.ToHex() + " - " + channelMessageId.ToHex();

            pricesMessage.RatePlans = new OTA_HotelRatePlanNotifRQRatePlans();
            pricesMessage.RatePlans.HotelCode = _hotel.ChannelHotelCode;

            return pricesMessage;
        }
        #endregion //prices


        /// <summary>
        /// Turns the per-day store into messages and sends them. Optional period lists are built
        /// first. Each room then contributes room-level availability, and each of its rates
        /// contributes availability, the three close flags, the four LOS limits and prices, each
        /// filtered to days with that value and grouped by GetExportPMSInfoByPeriod. Messages are
        /// then batched per outer group and sent if any request was registered; externalResponse
        /// stays true when nothing is sent.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            externalResponse = true;
            error = string.Empty;
            List<ExportPMSInfo> elementPMSByPeriod = null;
            // Shared across all rooms; the outer key already separates rooms and periods.
            Dictionary<string, Dictionary<string, List<GenericOTAMessages2012A.AvailStatusMessageType>>> availStatusMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<GenericOTAMessages2012A.AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<GenericOTAMessages2012A.HotelRatePlanType>>> rateMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<GenericOTAMessages2012A.HotelRatePlanType>>>();
            Guid channelMessageId;

            List<ExportPeriodDefinition> availabilityExportPeriodList = null;
            List<ExportPeriodDefinition> priceExportPeriodList = null;

            // A null period list means no period key is appended to the grouping keys.
            if (AvailabilityPeriodDaysCount > 0)
            {
                availabilityExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(AvailabilityPeriodDaysCount, availabilityExportPeriodList);
            }

            if (PricePeriodDaysCount > 0)
            {
                priceExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(PricePeriodDaysCount, priceExportPeriodList);
            }

            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {                
                foreach (var roomTypeData in _exportPMSDataByRoom.Values)
                {
                    // Room-level availability exists only for items without a rate, placed there
                    // by BuilParticularMessage.
                    if (roomTypeData.RoomData != null && roomTypeData.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        elementPMSByPeriod = GetExportPMSInfoByPeriod(roomTypeData.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RTInventory);
                        IncludeQuantityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate, availabilityExportPeriodList);
                    }

                    if (roomTypeData.RoomRateData != null && roomTypeData.RoomRateData.Values.Any())
                    {
                        foreach (var roomRateData in roomTypeData.RoomRateData.Values)
                        {
                            // Availability is added before restrictions so the restriction
                            // concepts that follow can merge into the booking-limit messages
                            // created here.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(roomRateData.Values.Where(x => x.Availability.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RTInventory);
                            IncludeQuantityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate, availabilityExportPeriodList);

                            // Each concept filters days by its own HasValue, which the .Value
                            // reads in AnalyzeIncludeOnAvailStatusMessage rely on.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(roomRateData.Values.Where(x => x.Close.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPClosed, availabilityExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(roomRateData.Values.Where(x => x.CloseArrival.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPArriveClosed, availabilityExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(roomRateData.Values.Where(x => x.CloseDeparture.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPDepartureClosed, availabilityExportPeriodList);

                            // Stay-through limits come before arrival limits; each pair shares one
                            // LengthsOfStay block when the message keys match.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(roomRateData.Values.Where(x => x.MinLOS.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPMinNights, availabilityExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(roomRateData.Values.Where(x => x.MaxLOS.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPMaxNights, availabilityExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(roomRateData.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPArriveMinNights, availabilityExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(roomRateData.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPArriveMaxNights, availabilityExportPeriodList);

                            // Price days are those with prices or a Delete action, so deletes
                            // reach CreateGenericRateMessageType without amounts; they use the
                            // price period list.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(roomRateData.Values.Where(x => (x.Price != null && x.Price.Any()) || x.ExportElementAction == EExportElementAction.Delete).ToList(), priceExportPeriodList, EDataUpdateType.RPRates);
                            AnalyzeIncludeOnRateMessage(elementPMSByPeriod, rateMessagesByRoomRate, EDataUpdateType.RPRates, priceExportPeriodList);
                        }
                    }
                }
            }

            AvailabilityMessageInformation availabilityMessageInformation = null;
            int num = 0;
            List<GenericOTAMessages2012A.AvailStatusMessageType> avaiStatusList;
            // Within each outer group (room plus period) elements are counted across all inner
            // lists; when the count reaches MaxMessageAvailabilityElementCount the message is
            // closed and the next element opens a new one. With a limit of 100 and 250 elements
            // the result is messages of 100, 100 and 50. Counter and current message reset per
            // group, so a message never mixes groups.
            if (availStatusMessagesByRoomRate.Values != null && availStatusMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                availabilityMessageInformation = null;
                num = 0;
                foreach (var availStatusRegimenMessageItem in availStatusMessagesByRoomRate.Values)
                {
                    num = 0;
                    availabilityMessageInformation = null;
                    avaiStatusList = new List<GenericOTAMessages2012A.AvailStatusMessageType>();
                    foreach (var availStatusListItem in availStatusRegimenMessageItem.Values.Where(x => x.Any()))
                    {
                        foreach (var mySchedule in availStatusListItem)
                        {
                            num++;

                            // A message is opened lazily on the first element after a reset, so
                            // empty messages are not created.
                            if (availabilityMessageInformation == null)
                            {
                                availabilityMessageInformation = new AvailabilityMessageInformation();
                                availabilityMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out channelMessageId);
                                // Each message is registered with ExportState Fail and keyed by
                                // its echo token in ExternalRequestListByIdentifier; Add throws if
                                // two messages share an identifier.
                                availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((GenericOTAMessages2012A.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).EchoToken,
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

                                avaiStatusList = new List<GenericOTAMessages2012A.AvailStatusMessageType>();
                            }

                            avaiStatusList.Add(mySchedule);

                            // At the cap the elements are written into the message and its
                            // reference dropped, so the next element opens a new message.
                            if (num == MaxMessageAvailabilityElementCount)
                            {
                                ((GenericOTAMessages2012A.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = avaiStatusList.ToArray();
                                availabilityMessageInformation = null;
                                num = 0;
                                // ToArray copied the elements into the message, so the working
                                // list can be cleared and reused.
                                avaiStatusList.Clear();                                
                            }
                        }
                    }

                    // Leftover elements under the cap are written into the still-open message at
                    // the end of the group.
                    if (avaiStatusList.Any())
                    {
                        if (availabilityMessageInformation == null)
                        {
                            availabilityMessageInformation = new AvailabilityMessageInformation();
                            availabilityMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out channelMessageId);
                            availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((GenericOTAMessages2012A.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).EchoToken,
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
                        
                        ((GenericOTAMessages2012A.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = avaiStatusList.ToArray();
                    }
                }
            }
            
            // Rate messages follow the same batching with MaxMessagePriceElementCount and
            // RateUpdateRQ requests.
            if (rateMessagesByRoomRate.Values != null && rateMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                List<GenericOTAMessages2012A.HotelRatePlanType> rateList = null;
                PriceMessageInformation priceMessageInformation = null;
                num = 0;

                foreach (var rateRegimenMessageItem in rateMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    priceMessageInformation = null;
                    num = 0;
                   
                    foreach (var rateListItem in rateRegimenMessageItem.Values.Where(x => x.Any()))
                    {
                        foreach (var mySchedule in rateListItem)
                        {
                            num++;
                            // As for availability, a rate message is opened only when an element
                            // needs it.
                            if (priceMessageInformation == null)
                            {
                                priceMessageInformation = new PriceMessageInformation();
                                priceMessageInformation.PriceMessage = CreatePricesMessage(out channelMessageId);
                                priceMessageInformation.PriceChannelMessage = new ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((GenericOTAMessages2012A.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).EchoToken,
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

                                rateList = new List<GenericOTAMessages2012A.HotelRatePlanType>();
                            }

                            rateList.Add(mySchedule);

                            // At the cap the rate list is copied into the message and the message
                            // reference dropped.
                            if (num == MaxMessagePriceElementCount)
                            {
                                ((GenericOTAMessages2012A.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).RatePlans.RatePlan = rateList.ToArray();
                                priceMessageInformation = null;
                                num = 0;
                                rateList.Clear();                                
                            }
                        }
                    }

                    if (rateList.Any())
                    {
                        if (priceMessageInformation == null)
                        {
                            priceMessageInformation = new PriceMessageInformation();
                            priceMessageInformation.PriceMessage = CreatePricesMessage(out channelMessageId);
                            priceMessageInformation.PriceChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((GenericOTAMessages2012A.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).TransactionIdentifier,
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
                        ((GenericOTAMessages2012A.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).RatePlans.RatePlan = rateList.ToArray();
                    }
                }
            }

            // Logs the limits and message count, then sends every registered request through
            // CallExternalMethodAsync; its result becomes the return value.
            if (ExternalRequestListByIdentifier != null && ExternalRequestListByIdentifier.Any())
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos para enviar e EGDS");
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", MaxMessageAvailabilityElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessagePriceElementCount={0}", MaxMessagePriceElementCount.ToString());                
                CommonTraceLog.GeneralLog.TraceVerbose("Messages to send = {0}", ExternalRequestListByIdentifier.Count.ToString());

                externalResponse = CallExternalMethodAsync();
            }
            
            return externalResponse;
        }

		/// <summary>
		/// Dispatches a deserialized reply by the request's post type; any other post type returns
		/// ECode.None without touching the lists.
		/// </summary>
		protected override ECode AnalizeParticularChannelResponse(object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode ecode = ECode.None;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                ecode = AnalizeAvailabilityChannelResponse(responseObj, errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                ecode = AnalizePriceChannelResponse(responseObj, errorList, communicationList, warningList);
            }

            return ecode;
        }

        /// <summary>
        /// Classifies an availability reply. A Success item gives ECode.None and copies distinct
        /// warnings as "Code ShortText". Otherwise any Errors item gives ChannelComunication when
        /// some error has code CommunicationError and ChannelResponse otherwise, copying all errors
        /// into the chosen list. A null reply, a reply of another type, or one with neither success
        /// nor errors returns ECode.None.
        /// </summary>
        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode ecode = ECode.None;
            GenericOTAMessages2012A.MessageAcknowledgementType retRS = null;
            if (retrievalResponse != null)
            {
                retRS = retrievalResponse as GenericOTAMessages2012A.MessageAcknowledgementType;
            }

            // Success is checked first, so a reply with both Success and Errors counts as a
            // success.
            if (retRS != null && retRS.Items != null && retRS.Items.FirstOrDefault(x => x is GenericOTAMessages2012A.SuccessType) != null)
            {
                ecode = ECode.None;
                if (retRS.Items.Any(x => x is GenericOTAMessages2012A.WarningsType))
                {
                    warningList.AddRange(retRS.Items.OfType<GenericOTAMessages2012A.WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => x.Code + " " + x.ShortText));
                }
            }
            else if (retRS != null && retRS.Items != null && retRS.Items.Any() && retRS.Items.Any(x => x is GenericOTAMessages2012A.ErrorsType))
            {
                // Communication errors are reported as ECode.ChannelComunication.
                if (retRS.Items.OfType<GenericOTAMessages2012A.ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError"))
                {
                    // Each error becomes ("OTA_HotelAvailNotifRQ", "Code - ShortText"), dropping
                    // the code part when empty; GetErrors groups on the first element. Code E1
                    // with text Bad room gives "E1 - Bad room".
                    communicationList.AddRange(retRS.Items.OfType<GenericOTAMessages2012A.ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create<string, string>("OTA_HotelAvailNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty))));
                    ecode = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(retRS.Items.OfType<GenericOTAMessages2012A.ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create<string, string>("OTA_HotelAvailNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty))));
                    ecode = ECode.ChannelResponse;
                }
            }

            return ecode;
        }

        /// <summary>
        /// Same classification as AnalizeAvailabilityChannelResponse for OTA_HotelRatePlanNotifRS
        /// replies, tagging entries with OTA_HotelRatePlanNotifRQ.
        /// </summary>
        protected virtual ECode AnalizePriceChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode ecode = ECode.None;
            GenericOTAMessages2012A.OTA_HotelRatePlanNotifRS retRS = null;
            if (retrievalResponse != null)
            {
                retRS = retrievalResponse as GenericOTAMessages2012A.OTA_HotelRatePlanNotifRS;
            }

            if (retRS != null && retRS.Items != null && retRS.Items.FirstOrDefault(x => x is GenericOTAMessages2012A.SuccessType) != null)
            {
                ecode = ECode.None;
                if (retRS.Items.Any(x => x is GenericOTAMessages2012A.WarningsType))
                {
                    warningList.AddRange(retRS.Items.OfType<GenericOTAMessages2012A.WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => x.Code + " " + x.ShortText));
                }
            }
            else if (retRS != null && retRS.Items != null && retRS.Items.Any() && retRS.Items.Any(x => x is GenericOTAMessages2012A.ErrorsType))
            {
                // Communication errors are reported as ECode.ChannelComunication.
                if (retRS.Items.OfType<GenericOTAMessages2012A.ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(retRS.Items.OfType<GenericOTAMessages2012A.ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create<string, string>("OTA_HotelRatePlanNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty))));
                    ecode = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(retRS.Items.OfType<GenericOTAMessages2012A.ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create<string, string>("OTA_HotelRatePlanNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty))));
                    ecode = ECode.ChannelResponse;
                }
            }

            return ecode;
        }

        /// <summary>
        /// Formats collected errors and communication failures: entries are grouped by request
        /// type, blank texts skipped, duplicates removed, and each group headed
        /// "Availability/Restrictions:" or "Prices:" with entries joined by
        /// "&lt;br&gt;&lt;/br&gt;". One availability error "E1 - Bad room" gives
        /// "Availability/Restrictions:&lt;br&gt;&lt;/br&gt;E1 - Bad room". Entries with another
        /// type are left out; none give an empty string.
        /// </summary>
        protected override string GetErrors()
        {
            string errors = string.Empty;
            List<Tuple<string, string>> errorMessageList = new List<Tuple<string, string>>();
            errorMessageList.AddRange(ErrorListAll);
            errorMessageList.AddRange(ComunicationListAll);
            List<string> returnErrorMessage = new List<string>();

            // Distinct works on whole tuples, which compare by value, so a repeated message
            // appears once.
            if (errorMessageList.Any(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                returnErrorMessage.Add("Availability/Restrictions:<br></br>" + string.Join("<br></br>", errorMessageList.Where(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));

            if (errorMessageList.Any(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                returnErrorMessage.Add("Prices:<br></br>" + string.Join("<br></br>", errorMessageList.Where(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));

            if (returnErrorMessage.Any())
                errors = string.Join("<br></br>", returnErrorMessage.Select(x => x.Trim()));

            return errors;
        }

        /// <summary>
        /// Sends one registered request: the post type picks the message to serialize, the URL and
        /// the timeout, then CommunicatorPost.Call posts it. A successful call with a non-empty
        /// body goes to AnalizeChannelResponse; a communication or response failure is recorded
        /// under the request type with the communicator's error text.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            CommunicatorPost comunicator = new CommunicatorPost();
            string postStr = string.Empty;
            string url = string.Empty;
            // Label for error tuples; each recognised post type sets its own.
            string eventTypeInProcess = "OTA_HotelAvailNotifRQ";

            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                // The cast matches how SendParticularData stores availability requests in
                // RequestMessage.
                postStr = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                url = UrlSendAvailability;
                comunicator.Timeout = AvailabilityTimeOut;
                eventTypeInProcess = "OTA_HotelAvailNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                postStr = SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage, externalRequest.PostType);
                url = UrlSendPrices;
                comunicator.Timeout = PricesTimeOut;
                eventTypeInProcess = "OTA_HotelRatePlanNotifRQ";
            }
            
            ECode ecode = ECode.None;
            string error = string.Empty;
            string retrievalResponseStr = null;
            AddExternalInvoquedCall(comunicator);
            comunicator.Call(url,
                              postStr,
                              externalRequest.Identifier,
                              messagePosition,
                              out retrievalResponseStr,
                              out error,
                              out ecode);
            // A successful call with an empty body returns ECode.None without analysis.
            if (ecode == ECode.None && !string.IsNullOrEmpty(retrievalResponseStr))
            {
                ecode = AnalizeChannelResponse(externalRequest, retrievalResponseStr, errorList, communicationList, warningList);
            }
            else if (ecode == ECode.ChannelComunication)
            {
                // Communication failures go to communicationList and response failures to
                // errorList, both tagged for GetErrors.
                communicationList.Add(new Tuple<string, string>(eventTypeInProcess, error));
            }
            else if (ecode == ECode.ChannelResponse)
            {
                errorList.Add(new Tuple<string, string>(eventTypeInProcess, error));
            }

            return ecode;
        }

        /// <summary>
        /// Retry count resolved in the constructor.
        /// </summary>
        protected override int GetCommunicationRetry()
        {
            return MaxCommunicationRetry;
        }

        protected override int GetExternalAsyncQuantity()
        {
            return GenericOtaAsyncQuantity;
        }

        protected override int GetExternalAsyncTimeout()
        {
            // The async wait covers the slower post type plus the general margin: timeouts 30 and
            // 60 with WSAsyncTimeOut 10 give 70.
            return Math.Max(AvailabilityTimeOut, PricesTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
        }

        protected override void FindPMSDataToExport()
        {
            FindAlmeVoDataToExport();
        }

        #endregion

        #endregion //virtual methods
    }
}
