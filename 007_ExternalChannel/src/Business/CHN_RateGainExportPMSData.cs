/*
 * Turns PMS availability, restriction and price data into OTA notification requests for one
 * external channel, and posts each one as a SOAP envelope that carries a username and password
 * header. BuilParticularMessage first splits every PMS record into all-days date segments. It then
 * folds them into per-room, per-rate and per-meal-plan dictionaries holding one ExportPMSInfo per
 * date. SendParticularData reads those dictionaries, groups the entries into OTA_HotelAvailNotifRQ
 * and OTA_HotelRatePlanNotifRQ requests capped by configured element counts, registers each
 * request with the base class and starts the asynchronous send. SendMessageToChannel serializes
 * and posts each request, and the response analyzers sort replies into success, warnings, response
 * errors or communication errors, which GetErrors joins into one text.
 */
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using RateGainMessages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific overrides of the ExportPMSDataGeneral hooks. All settings are resolved once
    /// in the constructor. The shared _exportPMSDataByRoom dictionary is written by
    /// BuilParticularMessage and read by SendParticularData, so records must be built before
    /// sending, or SendParticularData finds nothing and posts no request.
    /// </summary>
    public class CHN_RateGainExportPMSData : ExportPMSDataGeneral
    {
        private const string DELETEMINLOS = "1";
        private const string DELETEMAXLOS = "0";
        /// <summary>
        /// Credentials placed in the SOAP UserCredentials header by SerializeObject. They are taken
        /// only from the default configuration, never from per-hotel data.
        /// </summary>
        protected string FixUserComunication { get; set; }
        protected string FixPasswordComunication { get; set; }
        /// <summary>
        /// Returns the configured user rather than any base-class value, so every request of every
        /// hotel uses the same header user.
        /// </summary>
        protected override string GetComunicationUser()
        {
            return FixUserComunication;
        }
        /// <summary>
        /// Companion of GetComunicationUser. The value is XML-escaped before it is written into the
        /// envelope.
        /// </summary>
        protected override string GetComunicationPassword()
        {
            return FixPasswordComunication;
        }
        /// <summary>
        /// Availability endpoint, its timeout, the cap on AvailStatusMessage elements per request
        /// and the period length in days used to split exports. Each value is resolved in the
        /// constructor from hotel data or defaults.
        /// </summary>
        protected string UrlExportHotelAvailability { get; set; }
        protected int AvailabilityTimeOut { get; set; }
        /// <summary>
        /// Compared by equality with a running counter that starts at 1. A value of 0 or less
        /// therefore never matches, and all entries of one room/rate key go into a single request.
        /// </summary>
        protected int MaxMessageAvailabilityElementCount { get; set; }
        /// <summary>
        /// When greater than 0, SendParticularData builds an export period list, and each message
        /// key gets a period suffix, so requests never span two periods.
        /// </summary>
        protected int AvailabilityPeriodDaysCount { get; set; }

        /// <summary>
        /// Price endpoint settings, mirroring the availability ones. They are used for
        /// OTA_HotelRatePlanNotifRQ requests and for ExportRateFromFile.
        /// </summary>
        protected string UrlExportHotelPrices { get; set; }
        protected int PricesTimeOut { get; set; }
        protected int MaxMessagePriceElementCount { get; set; }
        protected int PricePeriodDaysCount { get; set; } 
        
        /// <summary>
        /// Degree of parallelism handed to the base async sender through GetExternalAsyncQuantity.
        /// </summary>
        private int RateGainAsyncQuantity { get; set; }
        /// <summary>
        /// Public retry count returned by GetCommunicationRetry for the base send loop.
        /// </summary>
        public int MaxCommunicationRetry { get; set; } 

        /// <summary>
        /// Resolves every setting with the same rule: a hotel-specific value wins when present,
        /// otherwise the channel default applies. For example, AvailabilityTimeOut null on the
        /// hotel and TimeOutExportAvailability 30000 in the defaults gives AvailabilityTimeOut
        /// 30000.
        /// </summary>
        public CHN_RateGainExportPMSData(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            string url = string.Empty;
            string hotelPriceUrl = string.Empty;

            // SpecificUrls may be null or empty. In that case both URLs stay empty and the
            // defaults are used below.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {                
                // TryGetValue on a missing key leaves the out variable null, which the
                // IsNullOrEmpty checks below treat like an absent override.
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out url);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendPrices, out hotelPriceUrl);
            }           

            // An empty hotel-specific URL counts as missing, so a blank entry in SpecificUrls
            // still falls back to the default endpoint.
            UrlExportHotelAvailability = !string.IsNullOrEmpty(url) ? url : defaultConfigurations.UrlExportAvailability;
            UrlExportHotelPrices = !string.IsNullOrEmpty(hotelPriceUrl) ? hotelPriceUrl : defaultConfigurations.UrlExportPrices;

            FixUserComunication = defaultConfigurations.FixUserComunication;
            FixPasswordComunication = defaultConfigurations.FixPasswordComunication;

            // Timeouts, element caps and period lengths use nullable hotel values. Only HasValue
            // decides, so an explicit 0 on the hotel overrides a non-zero default.
            AvailabilityTimeOut = hotel.AvailabilityTimeOut.HasValue ? hotel.AvailabilityTimeOut.Value : defaultConfigurations.TimeOutExportAvailability;
            PricesTimeOut = hotel.PriceTimeOut.HasValue ? hotel.PriceTimeOut.Value : defaultConfigurations.TimeOutExportPrices;            

            MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount.HasValue ? hotel.MaxAvailElementCount.Value : defaultConfigurations.AvailabilityMessageElementCount;
            MaxMessagePriceElementCount = hotel.MaxPriceElementCount.HasValue ? hotel.MaxPriceElementCount.Value : defaultConfigurations.PricesMessageElementCount;

            PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount.HasValue ? hotel.PriceMaxPeriodDaysCount.Value : defaultConfigurations.PricesPeriodDaysCount;
            AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount.HasValue ? hotel.AvailabilityMaxPeriodDaysCount.Value : defaultConfigurations.AvailabilityPeriodDaysCount;

            // MaxCommunicationRetry and RateGainAsyncQuantity feed the base sender through
            // GetCommunicationRetry and GetExternalAsyncQuantity.
            MaxCommunicationRetry = hotel.ExportCommunicationRetry.HasValue ? hotel.ExportCommunicationRetry.Value : defaultConfigurations.MaxCommunicationRetry;            
            RateGainAsyncQuantity = hotel.ExportExternalAsyncQuantity.HasValue ? hotel.ExportExternalAsyncQuantity.Value : defaultConfigurations.ThreadExternalAsyncQuantity;

        }

        /// <summary>
        /// Posts an already prepared price message from a file to the price endpoint with the
        /// RateUpdateRQ post type. The parsed response and error text are discarded, and only the
        /// boolean result of HttpPostFromFile is returned.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {
            object responseObj;
            string error;

            return HttpPostFromFile(exportFile, UrlExportHotelPrices, EPostType.RateUpdateRQ, out responseObj, out error);
        }
        /// <summary>
        /// Builds the SOAP text sent for a request object. The object is XML-serialized with the
        /// type matching postType, parsed back into an XmlDocument to take its root element, and
        /// wrapped in an envelope with a UserCredentials header. Any other postType, or a root
        /// element not found under the expected name, yields an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            
                string envelopeRequestMessage = string.Empty;
                XmlSerializer serializer = null;

                XmlDocument document = new XmlDocument();

                // Only the two notification post types have a serializer. With any other value,
                // serializer stays null and the method returns the empty envelope.
                if (postType == EPostType.AvailRateUpdateRQ)
                    serializer = new XmlSerializer(typeof(RateGainMessages.OTA_HotelAvailNotifRQ));
                else if (postType == EPostType.RateUpdateRQ)
                    serializer = new XmlSerializer(typeof(RateGainMessages.OTA_HotelRatePlanNotifRQ));

                if (serializer != null)
                {
                    // Serialize writes to the stream and leaves its position at the end, so the
                    // stream is rewound before it is read back as text.
                    MemoryStream memoryStream = new MemoryStream();
                    serializer.Serialize((Stream)memoryStream, requestObj);

                    //Nos aseguramos que sea UTF-8!!!!!
                    memoryStream.Position = 0;
                    System.IO.StreamReader sR = new System.IO.StreamReader(memoryStream);

                    // Reading the text back and loading it into an XmlDocument lets only the root
                    // element's OuterXml be embedded. That drops the serializer's own XML
                    // declaration, which must not appear inside the SOAP body.
                    string bodyxml = sR.ReadToEnd();
                    document.LoadXml(bodyxml);

                    // document["name"] returns the first child element with that name, so the
                    // lookup succeeds only when the serialized root carries exactly the OTA
                    // element name for the post type.
                    XmlNode messageNode = null;
                    if (postType == EPostType.AvailRateUpdateRQ)
                        messageNode = document["OTA_HotelAvailNotifRQ"];
                    else if (postType == EPostType.RateUpdateRQ)
                        messageNode = document["OTA_HotelRatePlanNotifRQ"];


                    // The envelope declares its own utf-8 header, the standard xsi, xsd and soap
                    // namespaces, and a header whose credentials pass through
                    // SecurityElement.Escape, so characters like & or < in a password cannot break
                    // the XML.
                    if (messageNode != null)
                    {
                        //SOAP
                        envelopeRequestMessage = "<?xml version=\"1.0\" encoding=\"utf-8\"?>   " +
                          "<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">     " +
                            "<soap:Header>        " +
                                "<UserCredentials xmlns=\"http://tempuri.org/\"><Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</Username><Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</Password>        " +
                                "</UserCredentials>      " +
                              "</soap:Header>      " +
                              "<soap:Body>" +
                                  messageNode.OuterXml +
                              "      </soap:Body>    " +
                          "</soap:Envelope>";

                    }
                }

                return envelopeRequestMessage;
        }

        /// <summary>
        /// Parses a channel reply into the OTA response type for the post type. It finds the OTA
        /// element under s:Envelope/s:Body, adds the OTA namespace when the element has none, and
        /// runs XmlSerializer on it. The result is null when the post type is not handled or no
        /// body element is found.
        /// </summary>
        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            XmlDocument document = new XmlDocument();
            // With XmlResolver null, LoadXml does not fetch external DTDs or entities referenced
            // by the reply.
            document.XmlResolver = null;

            XmlNode bodyNode = null;
            object response = null;

            string soapNodeContent = string.Empty;

            XmlSerializer serializer = null;

            // Both branches follow the same steps with different element names, and the order
            // matters: rename, parse, locate, then fix the namespace.
            if (postType == EPostType.AvailRateUpdateRQ)
            {
                // Every occurrence of the request element name in the raw text is renamed to the
                // response name before parsing. A reply that echoes the RQ element name is
                // therefore still found and deserialized as the RS type.
                responseObj = responseObj.Replace("OTA_HotelAvailNotifRQ", "OTA_HotelAvailNotifRS");
                document.LoadXml(responseObj);

                serializer = new XmlSerializer(typeof(OTA_HotelAvailNotifRS));

                // GetBodyElement is given the prefixed names s:Envelope and s:Body, so the lookup
                // relies on the reply using the s prefix for its SOAP elements.
                bodyNode = GetBodyElement("s:Envelope", "s:Body", "OTA_HotelAvailNotifRS", document);

                if (bodyNode != null)
                {
                    soapNodeContent = bodyNode.OuterXml;

                    // Any occurrence of the text xmlns anywhere in the element, including a
                    // prefixed declaration on a child, skips the insertion. Only a fully
                    // namespace-free body receives the OTA 2003/05 default namespace that the
                    // generated type expects.
                    if (soapNodeContent.IndexOf("xmlns") < 0)
                    {
                        soapNodeContent = soapNodeContent.Replace("<OTA_HotelAvailNotifRS", "<OTA_HotelAvailNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\" ");
                    }
                }
            }
            else if (postType == EPostType.RateUpdateRQ)
            {
                responseObj = responseObj.Replace("OTA_HotelRatePlanNotifRQ", "OTA_HotelRatePlanNotifRS");
                document.LoadXml(responseObj);

                serializer = new XmlSerializer(typeof(OTA_HotelRatePlanNotifRS));

                bodyNode = GetBodyElement("s:Envelope", "s:Body", "OTA_HotelRatePlanNotifRS", document);

                if (bodyNode != null)
                {
                    soapNodeContent = bodyNode.OuterXml;

                    if (soapNodeContent.IndexOf("xmlns") < 0)
                    {
                        soapNodeContent = soapNodeContent.Replace("<OTA_HotelRatePlanNotifRS", "<OTA_HotelRatePlanNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\" ");
                    }
                }
            }

            // The extracted XML is re-encoded to bytes so XmlSerializer can read it from a stream.
            // Empty content or an unmatched post type skips deserialization and returns null.
            UTF8Encoding encoding = new UTF8Encoding();
            if (serializer != null && !string.IsNullOrEmpty(soapNodeContent))
            {
                MemoryStream memo = new MemoryStream(encoding.GetBytes(soapNodeContent));

                response = serializer.Deserialize(memo);
            }

            return response;
        }

        /// <summary>
        /// Price keys include person counts, consistent with AnalizePriceResponseWithPersons
        /// returning true.
        /// </summary>
        protected override string GetPriceKey(PMSData pmsData)
        {
            return base.GetPriceKeyWithPersons(pmsData);
        }

        /// <summary>
        /// Makes the base class analyse price responses per occupancy, matching the person-aware
        /// price key above.
        /// </summary>
        protected override bool AnalizePriceResponseWithPersons()
        {
            return true;
        }

        /// <summary>
        /// Guest counts come from the base helper that derives them from price person requirements.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return base.ParticularGetGuestCountNHByPricePersonsRequirements(pmsData);
        }

        /// <summary>
        /// Builds the length-of-stay candidates to request for an element type. Restrictions yields
        /// all four combinations: arrival-based min and max, then stay-through min and max. Each
        /// specific LOS type yields only its own candidate, and any other type yields an empty
        /// array.
        /// </summary>
        protected override ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthsOfStayCandidates = new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthOfStayCandidateRequest = new List<ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            // ArrivalDateBased true marks arrival-based limits. The two blocks further down set it
            // false for stay-through limits. Both Specified flags are set so the serializer emits
            // the values.
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
            {
                lengthOfStayCandidateRequest.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
            {
                lengthOfStayCandidateRequest.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMinLOS)
            {
                lengthOfStayCandidateRequest.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMaxLOS)
            {
                lengthOfStayCandidateRequest.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            // The array is assigned even when empty, so callers always receive a non-null
            // LengthOfStayCandidate array.
            lengthsOfStayCandidates.LengthOfStayCandidate = lengthOfStayCandidateRequest.ToArray();
            return lengthsOfStayCandidates;
        }

        /// <summary>
        /// Same candidate rules as GetNHLengthsOfStayCandidates, built with the WSCloud proxy
        /// types. A change in one of the three candidate builders normally needs the same change in
        /// the other two.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthsOfStayCandidates = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthOfStayCandidateRequest = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
            {
                lengthOfStayCandidateRequest.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
            {
                lengthOfStayCandidateRequest.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMinLOS)
            {
                lengthOfStayCandidateRequest.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMaxLOS)
            {
                lengthOfStayCandidateRequest.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengthsOfStayCandidates.LengthOfStayCandidate = lengthOfStayCandidateRequest.ToArray();
            return lengthsOfStayCandidates;
        }

        /// <summary>
        /// Same candidate rules again, for the HTML5 model types. Restrictions returns four
        /// candidates, and a single LOS type returns one.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates lengthsOfStayCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthOfStayCandidateRequest = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
            {
                lengthOfStayCandidateRequest.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
            {
                lengthOfStayCandidateRequest.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMinLOS)
            {
                lengthOfStayCandidateRequest.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMaxLOS)
            {
                lengthOfStayCandidateRequest.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengthsOfStayCandidates.LengthOfStayCandidate = lengthOfStayCandidateRequest.ToArray();
            return lengthsOfStayCandidates;
        }

        /// <summary>
        /// After a length-of-stay block is read from the source, adds a delete record for each
        /// relevant min or max limit the block lacks, so the channel clears a limit the PMS no
        /// longer has. Stay-through blocks produce RPMinNights or RPMaxNights deletes, and arrival
        /// blocks produce RPArriveMinNights or RPArriveMaxNights. A block whose
        /// ArrivalDateBasedSpecified is false adds nothing.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode,
            string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode,
            string pmsAgencyCode, string weekDays, ExternalChannel.DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> newPMSData = new List<PMSDataInfo>();
            // Stay-through branch. For example, with elementType Restrictions and a block holding
            // only a MaxLOS entry, the MinLOS check fails to find a match, one RPMinNights delete
            // record is added, and MaxLOS is left alone.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // A null LengthOfStay array counts as having no limits, so both the min and
                    // the max delete are generated.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        // The record is always typed Restrictions whatever elementType was passed.
                        // It carries DELETELENGTHOFSTAY as its value and passes null where a
                        // currency would go.
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);

                        // AddRangeSafe appends to the shared PMSDataInformation collection, so
                        // these records are processed alongside the regular PMS data.
                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);


                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }

            }

            // Arrival-based branch. It checks MaxLOS before MinLOS, which only changes the order
            // in which the two delete records are appended.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }

            }
        }

        /// <summary>
        /// Same delete rules as InsertNHDeleteLenthOfStayElementsByType, reading the WSCloud
        /// LengthsOfStayType.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> newPMSData = new List<PMSDataInfo>();
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);


                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }

            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }

            }
        }

        /// <summary>
        /// Same delete rules for the HTML5 model LengthsOfStayType, giving four possible delete
        /// records per block.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> newPMSData = new List<PMSDataInfo>();
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);


                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }

            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        newPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                                                                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty,
                                                                              string.Empty, string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(newPMSData);
                    }
                }

            }
        }

        /// <summary>
        /// Expands one PMS record into per-date export entries. A record restricted to some
        /// weekdays is first cut into contiguous runs of included days, each rewritten with
        /// WeekDays "1111111". Each run is then merged day by day into the room, rate or
        /// rate-plus-meal-plan dictionary of _exportPMSDataByRoom, and queued in DataToExport.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            List<PMSDataInfo> newPMSDataSegmentations = new List<PMSDataInfo>();

            // WeekDays is indexed by DayOfWeek, so position 0 is Sunday and 6 is Saturday, and the
            // string must hold at least 7 characters. For example, Monday to Sunday with "0111110"
            // gives one run Monday–Friday; the excluded Saturday–Sunday run is dropped.
            if (pmsData.WeekDays != "1111111")
            {
                PMSDataInfo newPMSData = null;
                bool currentIncludeDate = false;
                bool compareIncludeDate = false;
                // Walks every date of the record. newPMSData is the open run, and
                // currentIncludeDate says whether that run holds included or excluded days.
                for (DateTime currentDate = pmsData.FromDate.Date; currentDate <= pmsData.ToDate.Date; currentDate = currentDate.AddDays(1))
                {
                    compareIncludeDate = pmsData.WeekDays[(int)currentDate.DayOfWeek] == '1';

                    // The first date opens a run of whatever kind that date is, so a record
                    // starting on an excluded day begins with an excluded run that is later
                    // discarded.
                    if (newPMSData == null)
                    {
                        newPMSData = pmsData.Clone();
                        newPMSData.WeekDays = "1111111";
                        newPMSData.FromDate = currentDate.Date;

                        currentIncludeDate = pmsData.WeekDays[(int)currentDate.DayOfWeek] == '1';
                    }
                    else
                    {
                        // A change of kind ends the open run. Only an included run is saved,
                        // ending on the previous day, and a new run of the other kind starts on
                        // the current date.
                        if (currentIncludeDate != compareIncludeDate)
                        {
                            //cerra segmentación del tipo de habitación existente
                            if (currentIncludeDate)
                            {
                                newPMSData.ToDate = currentDate.AddDays(-1);
                                newPMSDataSegmentations.Add(newPMSData);
                            }

                            newPMSData = pmsData.Clone();
                            newPMSData.WeekDays = "1111111";
                            newPMSData.FromDate = currentDate.Date;
                            currentIncludeDate = pmsData.WeekDays[(int)currentDate.DayOfWeek] == '1';
                        }
                    }

                }

                // Closes the last run at the record's ToDate. If the record ends on excluded days,
                // that run is not saved.
                if (newPMSData != null && currentIncludeDate)
                {
                    newPMSData.ToDate = pmsData.ToDate.Date;
                    newPMSDataSegmentations.Add(newPMSData);
                }

            }
            else
                newPMSDataSegmentations.Add(pmsData);

            //Se desagrupan en función del tipo de precio o disponibilidad de cada día
            ExportData exportData = null;
            ExportPMSInfo newExportPMSInfo = null;
            Dictionary<DateTime, ExportPMSInfo> roomExportPMSInfoByDate = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> planRoomExportPMSInfoByDate = null;
            int availabilityValue = 0;
            DateTime currentDate2;

            int defaultValue = 0;
            foreach (PMSDataInfo newPMSDataSegmentation in newPMSDataSegmentations)
            {
                // Segments of a concept this channel does not export are skipped entirely. They
                // are neither merged nor added to DataToExport.
                if (ValidExportConceptByChannel(newPMSDataSegmentation))
                {
                    // One ExportData per channel room code, created on first use and shared by
                    // every later segment of that room.
                    _exportPMSDataByRoom.TryGetValue(newPMSDataSegmentation.ChannelRoomTypeCode, out exportData);
                    if (exportData == null)
                    {
                        exportData = new ExportData();
                        _exportPMSDataByRoom.Add(newPMSDataSegmentation.ChannelRoomTypeCode, exportData);
                    }

                    // Chooses the per-date dictionary. No rate plan means room-level data. A rate
                    // plan without meal plan goes to RoomRateData by rate, and a rate plan with
                    // meal plan goes to RoomRateRegimenData by rate and then meal plan.
                    if (string.IsNullOrEmpty(newPMSDataSegmentation.ChannelRatePlanCode))
                    {
                        //A nivel de habitación
                        roomExportPMSInfoByDate = exportData.RoomData;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(newPMSDataSegmentation.ChannelMealPlanCode))
                        {
                            exportData.RoomRateData.TryGetValue(newPMSDataSegmentation.ChannelRatePlanCode, out roomExportPMSInfoByDate);
                            if (roomExportPMSInfoByDate == null)
                            {
                                roomExportPMSInfoByDate = new Dictionary<DateTime, ExportPMSInfo>();
                                exportData.RoomRateData.Add(newPMSDataSegmentation.ChannelRatePlanCode, roomExportPMSInfoByDate);
                            }
                        }
                        else
                        {
                            exportData.RoomRateRegimenData.TryGetValue(newPMSDataSegmentation.ChannelRatePlanCode, out planRoomExportPMSInfoByDate);
                            if (planRoomExportPMSInfoByDate == null)
                            {
                                planRoomExportPMSInfoByDate = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                exportData.RoomRateRegimenData.Add(newPMSDataSegmentation.ChannelRatePlanCode, planRoomExportPMSInfoByDate);
                            }

                            planRoomExportPMSInfoByDate.TryGetValue(newPMSDataSegmentation.ChannelMealPlanCode, out roomExportPMSInfoByDate);
                            if (roomExportPMSInfoByDate == null)
                            {
                                roomExportPMSInfoByDate = new Dictionary<DateTime, ExportPMSInfo>();
                                planRoomExportPMSInfoByDate.Add(newPMSDataSegmentation.ChannelMealPlanCode, roomExportPMSInfoByDate);
                            }
                        }
                    }

                    // Each day of the segment gets its own ExportPMSInfo, created once by
                    // CreateExportPMSInfo and updated in place when further segments for the same
                    // date arrive.
                    for (currentDate2 = newPMSDataSegmentation.FromDate.Date; currentDate2 <= newPMSDataSegmentation.ToDate.Date; currentDate2 = currentDate2.AddDays(1))
                    {
                        roomExportPMSInfoByDate.TryGetValue(currentDate2, out newExportPMSInfo);
                        if (newExportPMSInfo == null)
                        {
                            newExportPMSInfo = CreateExportPMSInfo(currentDate2, newPMSDataSegmentation);
                            roomExportPMSInfoByDate.Add(currentDate2, newExportPMSInfo);
                        }

                        //hay disponibilidad?
                        if (ExportAvailabilityConceptByChannel(newPMSDataSegmentation))
                        {
                            //en datatable de rooms&rates tenemos un PMSDataInfo que sólo contiene un único dato, hay 1 día/ room / rate
                            //por tanto sólo hay un valor de disponibilidad
                            availabilityValue = int.Parse(TransformAvailabilityValue(newPMSDataSegmentation.ValuePMS, out defaultValue));
                            // When several segments give availability for the same day, the lowest
                            // value is kept. For example, 5 then 3 leaves 3, while 3 then 5 also
                            // leaves 3.
                            if (!newExportPMSInfo.Availability.HasValue || availabilityValue < newExportPMSInfo.Availability.GetValueOrDefault())
                                newExportPMSInfo.Availability = availabilityValue;
                        }
                        //restricciones
                        else if (ExportRestrictionsConceptByChannel(newPMSDataSegmentation))
                        {
                            // LOS and closure values are merged into the day entry by base
                            // helpers, limits first, then closures.
                            ProcessLOSRestrictions(newExportPMSInfo, newPMSDataSegmentation);
                            ProcessCloseRestrictions(newExportPMSInfo, newPMSDataSegmentation);
                        }
                        else if (ExportPricesConceptByChannel(newPMSDataSegmentation))
                        {
                            //se comprueba que los precios no se haya exportado los precios para comprobar que
                            //no se exportan precios duplicados
                            if ((newExportPMSInfo.Price == null || !newExportPMSInfo.Price.Any())
                                || (newPMSDataSegmentation.MaxAdults.HasValue && newPMSDataSegmentation.MaxChilds.HasValue
                                    && (newPMSDataSegmentation.MaxAdults.Value > newExportPMSInfo.MaxAdults.GetValueOrDefault() || newPMSDataSegmentation.MaxChilds.Value > newExportPMSInfo.MaxChilds.GetValueOrDefault()))
                                )
                            {
                                // Reached when the day has no prices yet, or when this segment
                                // states both maximum adults and maximum children and either
                                // exceeds the stored maximum. The whole price list and its
                                // occupancy bounds are then replaced, so the widest occupancy
                                // wins; a segment with max adults 3 replaces one with max adults
                                // 2.
                                newExportPMSInfo.Price = newPMSDataSegmentation.ListOccupancyPrice;
                                newExportPMSInfo.TaxIncluded = newPMSDataSegmentation.PMSTaxIncluded;
                                newExportPMSInfo.FixedTaxIncluded = newPMSDataSegmentation.PMSFixedTaxIncluded;
                                newExportPMSInfo.Currency = newPMSDataSegmentation.ChannelCurrencyCode;
                                newExportPMSInfo.ExportElementAction = newPMSDataSegmentation.ExportElementAction;

                                newExportPMSInfo.MinAdults = newPMSDataSegmentation.MinAdults;
                                newExportPMSInfo.MaxAdults = newPMSDataSegmentation.MaxAdults;
                                newExportPMSInfo.MinChilds = newPMSDataSegmentation.MinChilds;
                                newExportPMSInfo.MaxChilds = newPMSDataSegmentation.MaxChilds;
                                newExportPMSInfo.ExtraAdults = newPMSDataSegmentation.ExtraAdults;
                                newExportPMSInfo.ExtraChilds = newPMSDataSegmentation.ExtraChilds;
                            }
                        }
                    }

                    // Added once per accepted segment, not per day, so an all-days record stays a
                    // single entry.
                    DataToExport.Add(new ChannelDataToExport() { ElemenType = newPMSDataSegmentation.ElemenType, ParticularElementMessage = newPMSDataSegmentation });
                }
            }
        }

        /// <summary>
        /// Builds the common skeleton of an availability status element. It covers the full
        /// FromDate–ToDate range, with every weekday flag set to "1" because the weekday filtering
        /// has already been applied when the per-day entries were built. InvCode and RatePlanCode
        /// are set only when non-empty, so room-level entries carry no rate plan.
        /// </summary>
        private RateGainMessages.AvailStatusMessageType CreateGenericAvailStatusMessageType(ExportPMSInfo gcPMSInfo)
        {
            RateGainMessages.AvailStatusMessageType availStatusMessage = new RateGainMessages.AvailStatusMessageType();
            availStatusMessage.StatusApplicationControl = new RateGainMessages.StatusApplicationControlType();
            availStatusMessage.StatusApplicationControl.Mon = "1";
            availStatusMessage.StatusApplicationControl.Tue = "1";
            availStatusMessage.StatusApplicationControl.Weds = "1";
            availStatusMessage.StatusApplicationControl.Thur = "1";
            availStatusMessage.StatusApplicationControl.Fri = "1";
            availStatusMessage.StatusApplicationControl.Sat = "1";
            availStatusMessage.StatusApplicationControl.Sun = "1";
            // FromDate and ToDate must have values here; the period grouping done before this call
            // is expected to fill them.
            availStatusMessage.StatusApplicationControl.Start = gcPMSInfo.FromDate.Value;
            availStatusMessage.StatusApplicationControl.End = gcPMSInfo.ToDate.Value;
            if (!string.IsNullOrEmpty(gcPMSInfo.Room))
                availStatusMessage.StatusApplicationControl.InvCode = gcPMSInfo.Room;
            if (!string.IsNullOrEmpty(gcPMSInfo.Rate))
                availStatusMessage.StatusApplicationControl.RatePlanCode = gcPMSInfo.Rate;

            return availStatusMessage;
        }

        /// <summary>
        /// Adds closure or LOS data to availability status elements, grouped first by room/rate key
        /// (plus period key when periods are on) and then by AvailStatusMessageKey. It reuses an
        /// existing element of the group whose slot for this concept is still free, otherwise it
        /// creates a new one. Closures and LOS values can therefore share one element, including
        /// one created earlier by IncludeQuantityPeriods.
        /// </summary>
        private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<RateGainMessages.AvailStatusMessageType>>> availStatusMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<RateGainMessages.AvailStatusMessageType>> availStatusMessagesByMessage = null;
            List<RateGainMessages.AvailStatusMessageType> availStatusMessageList = null;

            RateGainMessages.AvailStatusMessageType availStatusMessageType = null;

            string availStatusMessageKey = string.Empty;

            foreach (ExportPMSInfo gcPMSInfo in elementPMSByPeriod)
            {
                // With periods enabled, the period key is appended after a pipe. Entries from
                // different periods then land in different outer groups and therefore in different
                // requests.
                availStatusMessageKey = gcPMSInfo.AvailStatusRoomRateKey;
                if (exportPeriodList != null)
                    availStatusMessageKey = gcPMSInfo.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, gcPMSInfo.FromDate.Value);

                availStatusMessagesByRoomRate.TryGetValue(availStatusMessageKey, out availStatusMessagesByMessage);
                if (availStatusMessagesByMessage == null)
                {
                    availStatusMessagesByMessage = new Dictionary<string, List<RateGainMessages.AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(availStatusMessageKey, availStatusMessagesByMessage);
                }

                availStatusMessagesByMessage.TryGetValue(gcPMSInfo.AvailStatusMessageKey, out availStatusMessageList);
                if (availStatusMessageList == null)
                {
                    availStatusMessageList = new List<RateGainMessages.AvailStatusMessageType>();
                    availStatusMessagesByMessage.Add(gcPMSInfo.AvailStatusMessageKey, availStatusMessageList);
                }

                // Reset for each entry so a match from the previous entry is never reused.
                availStatusMessageType = null;

                // Reuse depends only on which slot of an element is free, not on its dates;
                // grouping by date relies entirely on the two keys.
                foreach (RateGainMessages.AvailStatusMessageType availStatusMessageFind in availStatusMessageList)
                {
                    switch (exportConcept)
                    {
                        case EDataUpdateType.RPClosed:
                        case EDataUpdateType.RPArriveClosed:
                        case EDataUpdateType.RPDepartureClosed:

                            // A closure concept can take any element without a RestrictionStatus.
                            // Master, arrival and departure closures therefore each need their own
                            // element, because the first one fills the slot.
                            if (availStatusMessageFind.RestrictionStatus == null)
                                availStatusMessageType = availStatusMessageFind;

                            break;
                        // Arrival-based limits can join an element with no LengthsOfStay yet, or
                        // one whose LengthsOfStay is already arrival-based. They never join one
                        // holding stay-through limits.
                        case EDataUpdateType.RPArriveMinNights:
                        case EDataUpdateType.RPArriveMaxNights:

                            //si los LOS estan aun por cálcular, lo inicializamos
                            if (availStatusMessageFind.LengthsOfStay == null || (availStatusMessageFind.LengthsOfStay != null && availStatusMessageFind.LengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageFind.LengthsOfStay.ArrivalDateBased))
                                availStatusMessageType = availStatusMessageFind;

                            break;
                        // Stay-through limits join an element with no LengthsOfStay, or one whose
                        // ArrivalDateBasedSpecified is false, which is how stay-through blocks are
                        // created below.
                        case EDataUpdateType.RPMinNights:
                        case EDataUpdateType.RPMaxNights:

                            //si los LOS estan aun por cálcular, lo inicializamos
                            if (availStatusMessageFind.LengthsOfStay == null || (availStatusMessageFind.LengthsOfStay != null && !availStatusMessageFind.LengthsOfStay.ArrivalDateBasedSpecified))
                                availStatusMessageType = availStatusMessageFind;

                            break;
                    }

                    if (availStatusMessageType != null)
                        break;
                }

                // No suitable element in the group, so a fresh one is created and appended to the
                // group list.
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

                        // RestrictionStatus is replaced outright. Status is Close when the flag is
                        // true and Open when false, and .Value assumes the caller passed only
                        // entries where that flag has a value.
                        availStatusMessageType.RestrictionStatus = new AvailStatusMessageTypeRestrictionStatus
                        {
                            StatusSpecified = true
                        };
                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageType.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Master;
                            availStatusMessageType.RestrictionStatus.Status = gcPMSInfo.Close.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageType.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Arrival;
                            availStatusMessageType.RestrictionStatus.Status = gcPMSInfo.CloseArrival.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageType.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Departure;
                            availStatusMessageType.RestrictionStatus.Status = gcPMSInfo.CloseDeparture.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                    case EDataUpdateType.RPMinNights:
                    case EDataUpdateType.RPMaxNights:

                        //si los LOS estan aun por cálcular, lo inicializamos
                        if (availStatusMessageType.LengthsOfStay == null)
                        {
                            // The first LOS concept to reach an element fixes its kind:
                            // arrival-based with ArrivalDateBased true, or stay-through with
                            // ArrivalDateBasedSpecified false. The reuse checks above depend on
                            // this.
                            availStatusMessageType.LengthsOfStay = new LengthsOfStayType();
                            if (exportConcept == EDataUpdateType.RPArriveMaxNights || exportConcept == EDataUpdateType.RPArriveMinNights)
                            {
                                availStatusMessageType.LengthsOfStay.ArrivalDateBasedSpecified = true;
                                availStatusMessageType.LengthsOfStay.ArrivalDateBased = true; 
                            }
                            else
                                availStatusMessageType.LengthsOfStay.ArrivalDateBasedSpecified = false;
                        }

                        // The existing array is copied to a list, the new entry is appended, and
                        // the array is rebuilt, since serializer arrays cannot grow in place.
                        List<LengthsOfStayTypeLengthOfStay> lengthOfStayTypeLengthOfStayList = new List<LengthsOfStayTypeLengthOfStay>();
                        if (availStatusMessageType.LengthsOfStay.LengthOfStay != null && availStatusMessageType.LengthsOfStay.LengthOfStay.Any())
                            lengthOfStayTypeLengthOfStayList = availStatusMessageType.LengthsOfStay.LengthOfStay.ToList();

                        LengthsOfStayTypeLengthOfStay lengthOfStayTypeLengthOfStay = new LengthsOfStayTypeLengthOfStay
                        {
                            MinMaxMessageTypeSpecified = true
                        };

                        lengthOfStayTypeLengthOfStayList.Add(lengthOfStayTypeLengthOfStay);

                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // A missing minimum, or a minimum of 1, is sent as "1". For example,
                            // ArrivalMinLOS 3 gives "3", and null gives "1".
                            lengthOfStayTypeLengthOfStay.Time = gcPMSInfo.ArrivalMinLOS.HasValue && gcPMSInfo.ArrivalMinLOS.Value != 1 ? gcPMSInfo.ArrivalMinLOS.Value.ToString() : "1";
                            lengthOfStayTypeLengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPMinNights)
                        {
                            lengthOfStayTypeLengthOfStay.Time = gcPMSInfo.MinLOS.HasValue && gcPMSInfo.MinLOS.Value != 1 ? gcPMSInfo.MinLOS.Value.ToString() : "1";
                            lengthOfStayTypeLengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            // A missing maximum, or one equal to DEFAULTMAXLOS, is sent as "0";
                            // any other value is sent as is. For example, ArrivalMaxLOS 14 gives
                            // "14".
                            lengthOfStayTypeLengthOfStay.Time = gcPMSInfo.ArrivalMaxLOS.HasValue && gcPMSInfo.ArrivalMaxLOS.Value != DEFAULTMAXLOS ? gcPMSInfo.ArrivalMaxLOS.Value.ToString() : "0";
                            lengthOfStayTypeLengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPMaxNights)
                        {
                            lengthOfStayTypeLengthOfStay.Time = gcPMSInfo.MaxLOS.HasValue && gcPMSInfo.MaxLOS.Value != DEFAULTMAXLOS ? gcPMSInfo.MaxLOS.Value.ToString() : "0";
                            lengthOfStayTypeLengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS;
                        }
                        // Written back after every append, so the element always holds the full
                        // list built so far.
                        availStatusMessageType.LengthsOfStay.LengthOfStay = lengthOfStayTypeLengthOfStayList.ToArray();


                        break;
                }
            }
        }

        /// <summary>
        /// Adds one availability status element per entry, using the same two-level grouping as
        /// AnalyzeIncludeOnAvailStatusMessage. It never reuses an existing element. Because
        /// SendParticularData calls it before the restriction passes, these elements can later
        /// receive closures or LOS data of the same group.
        /// </summary>
        private void IncludeQuantityPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string, List<RateGainMessages.AvailStatusMessageType>>> availStatusMessagesByRoomRate, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<RateGainMessages.AvailStatusMessageType>> availStatusMessagesByMessage = null;
            List<RateGainMessages.AvailStatusMessageType> availStatusMessageList = null;

            RateGainMessages.AvailStatusMessageType newAvailStatusMessageType = null;

            string availStatusMessageKey = string.Empty;
            foreach (ExportPMSInfo gcPMSInfo in quantityByPeriod)
            {
                availStatusMessageKey = gcPMSInfo.AvailStatusRoomRateKey;
                if (exportPeriodList != null)
                    availStatusMessageKey = gcPMSInfo.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, gcPMSInfo.FromDate.Value);

                availStatusMessagesByRoomRate.TryGetValue(availStatusMessageKey, out availStatusMessagesByMessage);
                if (availStatusMessagesByMessage == null)
                {
                    availStatusMessagesByMessage = new Dictionary<string, List<RateGainMessages.AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(availStatusMessageKey, availStatusMessagesByMessage);
                }

                availStatusMessagesByMessage.TryGetValue(gcPMSInfo.AvailStatusMessageKey, out availStatusMessageList);
                if (availStatusMessageList == null)
                {
                    availStatusMessageList = new List<RateGainMessages.AvailStatusMessageType>();
                    availStatusMessagesByMessage.Add(gcPMSInfo.AvailStatusMessageKey, availStatusMessageList);
                }

                // BookingLimit is filled only when Availability has a value. Otherwise the element
                // carries dates and codes only and stays free for closures or LOS.
                newAvailStatusMessageType = CreateGenericAvailStatusMessageType(gcPMSInfo);
                if (gcPMSInfo.Availability.HasValue)
                {
                    newAvailStatusMessageType.BookingLimitMessageTypeSpecified = true;
                    newAvailStatusMessageType.BookingLimitMessageType = AvailStatusMessageTypeBookingLimitMessageType.SetLimit;
                    newAvailStatusMessageType.BookingLimit = gcPMSInfo.Availability.Value.ToString();
                }
                availStatusMessageList.Add(newAvailStatusMessageType);
            }
        }

        /// <summary>
        /// Creates an empty OTA_HotelAvailNotifRQ with a fresh message id. EchoToken joins the
        /// export process id and the new message id in hex with " - ". SendParticularData uses that
        /// token as the request identifier, and it is distinct for each request because the message
        /// id is new each time.
        /// </summary>
        protected RateGainMessages.OTA_HotelAvailNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            channelMessageId = Guid.NewGuid();
            RateGainMessages.OTA_HotelAvailNotifRQ availabilityMessage = new RateGainMessages.OTA_HotelAvailNotifRQ();
            availabilityMessage.Version = 2.0M;

            // TransactionId is another random Guid, unrelated to channelMessageId.
            availabilityMessage.TransactionId = GuidExt.ToHex(Guid.NewGuid());
            availabilityMessage.EchoToken = GuidExt.ToHex(this.ExportMessageInformation.ExportProcessID)
                    + " - " + GuidExt.ToHex(channelMessageId);

            availabilityMessage.TimeStampSpecified = true;
            availabilityMessage.TimeStamp = DateTime.UtcNow;

            availabilityMessage.AvailStatusMessages = new OTA_HotelAvailNotifRQAvailStatusMessages();

            availabilityMessage.AvailStatusMessages.ChainCode = this._hotel.ChannelHotelChainCode;
            availabilityMessage.AvailStatusMessages.ChainName = this._hotel.ChannelHotelChainName;
            availabilityMessage.AvailStatusMessages.HotelCode = this._hotel.ChannelHotelCode;
            availabilityMessage.AvailStatusMessages.HotelName = this._hotel.ChannelHotelName;

            return availabilityMessage;
        }

        /// <summary>
        /// Age qualifying codes written on every price element, 10 for adults and 8 for children.
        /// They are virtual so a derived channel can supply its own.
        /// </summary>
        protected virtual string ADULTCODE { get { return "10"; } }

        protected virtual string CHILDCODE { get { return "8"; } }

        /// <summary>
        /// Builds one rate plan element for a period. Dates are written as invariant yyyy-MM-dd. A
        /// Delete action becomes a Cancel notification without amounts, and any other action an
        /// Overlay. The single Rate always enables all seven weekdays and a one-day time unit.
        /// </summary>
        private HotelRatePlanType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            HotelRatePlanType rateMessage = new HotelRatePlanType();
            rateMessage.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            rateMessage.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            rateMessage.CurrencyCode = chPMSInfo.Currency;
            rateMessage.RatePlanCode = chPMSInfo.Rate;

            rateMessage.RatePlanNotifTypeSpecified = true;
            rateMessage.RatePlanNotifType = chPMSInfo.ExportElementAction == ExternalChannel.Data.EExportElementAction.Delete ? HotelRatePlanTypeRatePlanNotifType.Cancel : HotelRatePlanTypeRatePlanNotifType.Overlay;
           
            rateMessage.Rates = new HotelRatePlanTypeRate[] { 
            new HotelRatePlanTypeRate(){
                RateTimeUnitSpecified = true,
                RateTimeUnit = TimeUnitType.Day,
                UnitMultiplier = "1",
                InvCode = chPMSInfo.Room,
                CurrencyCode = chPMSInfo.Currency,
                //estos campos no existen en nuestra exportación de precio, por tanto siempre como si vinieran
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
            }
            };

            // Amounts are added only for non-delete entries that have a price list. Base
            // occupancies are filled first, then extra-person amounts, each for adults and then
            // children.
            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && chPMSInfo.ExportElementAction != ExternalChannel.Data.EExportElementAction.Delete)
            {
                List<RateUploadTypeBaseByGuestAmt> rateUploadTypeBaseByGuestAmtList = new List<RateUploadTypeBaseByGuestAmt>();
                List<RateUploadTypeAdditionalGuestAmount> rateUploadTypeAdditionalGuestAmountList = new List<RateUploadTypeAdditionalGuestAmount>();

                //ocupación adultos
                FillBasePriceElement(chPMSInfo, rateUploadTypeBaseByGuestAmtList, EOcupancyType.Adult, chPMSInfo.MinAdults, chPMSInfo.MaxAdults, _hotel.FillAdultPrice);

                //ocupación niños
                FillBasePriceElement(chPMSInfo, rateUploadTypeBaseByGuestAmtList, EOcupancyType.Child, chPMSInfo.MinChilds, chPMSInfo.MaxChilds, _hotel.FillChildPrice);

                //extra person (adultos)
                FillExtraElement(chPMSInfo, rateUploadTypeAdditionalGuestAmountList, EOcupancyType.ExtraAdult, chPMSInfo.MaxAdults, chPMSInfo.ExtraAdults, _hotel.FillAdultPrice);

                //extra person (niños)
                FillExtraElement(chPMSInfo, rateUploadTypeAdditionalGuestAmountList, EOcupancyType.ExtraChild, chPMSInfo.MaxChilds, chPMSInfo.ExtraChilds, _hotel.FillChildPrice);

                // Arrays are attached only when non-empty, so an entry yielding no amounts
                // serializes without BaseByGuestAmts or AdditionalGuestAmounts.
                if (rateUploadTypeBaseByGuestAmtList.Any())
                    rateMessage.Rates[0].BaseByGuestAmts = rateUploadTypeBaseByGuestAmtList.ToArray();

                if (rateUploadTypeAdditionalGuestAmountList.Any())
                    rateMessage.Rates[0].AdditionalGuestAmounts = rateUploadTypeAdditionalGuestAmountList.ToArray();

            }

            return rateMessage;
        }

        /// <summary>
        /// Rellena los precios base del objeto chPMSInfo a exportar en Channel
        /// </summary>
        /// <param name="chPMSInfo">información de precios</param>
        /// <param name="prices">lista de precios</param>
        /// <param name="occupancyType">tipo de ocupación adultos, niños</param>
        /// <param name="mappingMinPerson">información de mapeo para el mínimo de personas</param>
        /// <param name="mappingMaxPerson">información de mapeo para el máximo de personas</param>
        /// <param name="fillPrice">precio de relleno cuando no existe precio para la ocupación</param>
        protected void FillBasePriceElement(ExportPMSInfo chPMSInfo, List<RateUploadTypeBaseByGuestAmt> prices, EOcupancyType occupancyType,
                                            int? mappingMinPerson, int? mappingMaxPerson, decimal? fillPrice)
        {
            RateUploadTypeBaseByGuestAmt priceMessage = null;

            // The occupancy range starts from the lowest and highest counts priced for this
            // occupancy type, or 0 when none are priced.
            int minPerson = 0;
            if (chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Any())
                minPerson = chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Min(y => y.OcupancyCount);

            // A mapped minimum replaces the priced one if it is not lower, or if a fill price can
            // cover the missing counts. For example, priced 1–3 with mapped minimum 2 starts at 2;
            // mapped minimum 0 without a fill price keeps 1.
            if (mappingMinPerson.HasValue && (mappingMinPerson.Value >= minPerson || (mappingMinPerson.Value < minPerson && fillPrice.HasValue)))
                minPerson = mappingMinPerson.Value;

            int maxPerson = 0;
            if (chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Any())
                maxPerson = chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Max(y => y.OcupancyCount);

            // A mapped maximum replaces the priced one if it is not higher, or if a fill price
            // covers the extra counts. For example, priced 1–3 with mapped maximum 4 stays at 3
            // without a fill price, and becomes 4 with one.
            if (mappingMaxPerson.HasValue && (mappingMaxPerson.Value <= maxPerson || (mappingMaxPerson.Value > maxPerson && fillPrice.HasValue)))
                maxPerson = mappingMaxPerson.Value;

            int countPerson = 0;
            OccupancyPrice occupancyPrice = null;

            // Nothing is emitted when the range is empty or tops out at 0, for example when the
            // type has no prices and no mapping.
            if (maxPerson > 0 && maxPerson >= minPerson)
            {
                for (countPerson = minPerson; countPerson <= maxPerson; countPerson++)
                {
                    // One element per person count. Counts without a price are skipped unless a
                    // fill price exists, so gaps inside the range are either filled or left out.
                    occupancyPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == countPerson);

                    if (occupancyPrice != null || fillPrice.HasValue)
                    {
                        priceMessage = new RateUploadTypeBaseByGuestAmt();
                        prices.Add(priceMessage);

                        priceMessage.CurrencyCode = chPMSInfo.Currency;
                        priceMessage.AmountAfterTaxSpecified = true;
                        priceMessage.AmountBeforeTaxSpecified = true;
                        priceMessage.NumberOfGuests = countPerson.ToString();

                        priceMessage.AgeQualifyingCode = ADULTCODE;
                        if (occupancyType == EOcupancyType.Adult)
                            priceMessage.AgeQualifyingCode = ADULTCODE;
                        else
                            priceMessage.AgeQualifyingCode = CHILDCODE;

                        // FixedTaxIncluded and TaxIncluded must have values whenever a real price
                        // is found.
                        if (occupancyPrice != null)
                        {
                            // Before-tax is PriceBeforeTax, plus FixedTax when FixedTaxIncluded.
                            // After-tax is Price when TaxIncluded, otherwise the before-tax
                            // figure, again plus FixedTax when flagged. For example, Price 110,
                            // PriceBeforeTax 100, FixedTax 2 with both flags set gives 102 and
                            // 112.
                            priceMessage.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice.PriceBeforeTax + occupancyPrice.FixedTax : occupancyPrice.PriceBeforeTax;
                            priceMessage.AmountAfterTax = chPMSInfo.TaxIncluded.Value ? 
                                (chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice.Price + occupancyPrice.FixedTax : occupancyPrice.Price) : 
                                (chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice.PriceBeforeTax + occupancyPrice.FixedTax : occupancyPrice.PriceBeforeTax);
                        }
                        else
                        {
                            // A filled count sends the fill price as both amounts, with no tax
                            // arithmetic.
                            priceMessage.AmountBeforeTax = fillPrice.Value;
                            priceMessage.AmountAfterTax = fillPrice.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds at most one extra-person amount for adults or children. An explicit extra price for
        /// one extra person is used directly. Without one, and with extras allowed (null counts as
        /// allowed), it is derived as the price at mapped maximum plus one minus the price at the
        /// mapped maximum. The fill price is used when both are missing, and nothing is added
        /// otherwise.
        /// </summary>
        protected void FillExtraElement(ExportPMSInfo chPMSInfo, List<RateUploadTypeAdditionalGuestAmount> additionalPrices, EOcupancyType extraOccupancyType,
                                        int? mappingMaxPerson, bool? mappingExtra, decimal? fillPrice)
        {
            // Maps the extra occupancy type to its base type, used only for the derived price
            // lookup.
            EOcupancyType occupancyType = extraOccupancyType == EOcupancyType.ExtraAdult ? EOcupancyType.Adult : EOcupancyType.Child;
            OccupancyPrice occupancyPrice1Extra = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == extraOccupancyType && x.OcupancyCount == 1);
            OccupancyPrice occupancyPricePerTotal = null;

            //si no existe extra y se exporta entonces lo rellenamos a cero
            if (occupancyPrice1Extra != null || (mappingExtra ?? true))
            {
                // The element is created before its amount is known; it is added to the list only
                // if a price or fill price is found.
                RateUploadTypeAdditionalGuestAmount priceMessage = new RateUploadTypeAdditionalGuestAmount();
                priceMessage.CurrencyCode = chPMSInfo.Currency;
                priceMessage.AgeQualifyingCode = extraOccupancyType == EOcupancyType.ExtraAdult ? ADULTCODE : CHILDCODE;
                priceMessage.AmountSpecified = true;

                // Derivation runs only when no explicit extra exists, a mapped maximum is known
                // and extras are allowed.
                if ((occupancyPrice1Extra == null) && mappingMaxPerson.HasValue && (mappingExtra ?? true))
                {
                    // For example, with maximum 2 adults priced at 120 and 3 adults priced at 150,
                    // these two lookups give 150 and 120, and the amount below becomes 30.
                    occupancyPrice1Extra = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == mappingMaxPerson.Value + 1);
                    occupancyPricePerTotal = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == mappingMaxPerson);
                }

                if (occupancyPrice1Extra != null || fillPrice.HasValue)
                {
                    if (occupancyPrice1Extra != null)
                    {
                        // Without a price at the mapped maximum, the subtrahend stays 0, so the
                        // amount equals the full price at maximum plus one. For an explicit extra
                        // price it also stays 0.
                        decimal totalPrice = 0;
                        if (occupancyPricePerTotal != null)
                            totalPrice = chPMSInfo.TaxIncluded.Value ? 
                                (chPMSInfo.FixedTaxIncluded.Value ? occupancyPricePerTotal.Price + occupancyPricePerTotal.FixedTax : occupancyPricePerTotal.Price) :
                                (chPMSInfo.FixedTaxIncluded.Value ? occupancyPricePerTotal.PriceBeforeTax + occupancyPricePerTotal.FixedTax : occupancyPricePerTotal.PriceBeforeTax);

                        // Same tax composition as the base amounts, taken from the extra price,
                        // minus the price at the mapped maximum when one was found.
                        priceMessage.Amount = (chPMSInfo.TaxIncluded.Value ? 
                            (chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice1Extra.Price + occupancyPrice1Extra.FixedTax : occupancyPrice1Extra.Price) :    
                            (chPMSInfo.FixedTaxIncluded.Value ? occupancyPrice1Extra.PriceBeforeTax + occupancyPrice1Extra.FixedTax : occupancyPrice1Extra.PriceBeforeTax)) - totalPrice;
                    }
                    else
                        priceMessage.Amount = fillPrice.Value;

                    additionalPrices.Add(priceMessage);
                }
            }
        }

        /// <summary>
        /// Creates one rate plan element per entry, grouped by room/rate key (plus period key) and
        /// then by AvailStatusRegimenMessageKey, so meal-plan variants fall into separate inner
        /// groups of the same request batch.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> rateMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<HotelRatePlanType>> rateMessagesByMessage = null;
            List<HotelRatePlanType> rateMessageList = null;

            HotelRatePlanType newRateMessage = null;

            string rateMessageKey = string.Empty;

            foreach (ExportPMSInfo gcPMSInfo in elementPMSByPeriod)
            {
                rateMessageKey = gcPMSInfo.AvailStatusRoomRateKey;
                if (exportPeriodList != null)
                    rateMessageKey = gcPMSInfo.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, gcPMSInfo.FromDate.Value);

                rateMessagesByRoomRate.TryGetValue(rateMessageKey, out rateMessagesByMessage);
                if (rateMessagesByMessage == null)
                {
                    rateMessagesByMessage = new Dictionary<string, List<HotelRatePlanType>>();
                    rateMessagesByRoomRate.Add(rateMessageKey, rateMessagesByMessage);
                }

                rateMessagesByMessage.TryGetValue(gcPMSInfo.AvailStatusRegimenMessageKey, out rateMessageList);
                if (rateMessageList == null)
                {
                    rateMessageList = new List<HotelRatePlanType>();
                    rateMessagesByMessage.Add(gcPMSInfo.AvailStatusRegimenMessageKey, rateMessageList);
                }

                // Unlike availability, elements are never merged; each period entry gives its own
                // RatePlan.
                newRateMessage = CreateGenericRateMessageType(gcPMSInfo);
                rateMessageList.Add(newRateMessage);
            }
        }

        /// <summary>
        /// Creates an empty OTA_HotelRatePlanNotifRQ for the hotel. Its TransactionIdentifier,
        /// built from the new message id, is later used as the request identifier in
        /// SendParticularData.
        /// </summary>
        protected OTA_HotelRatePlanNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            RateGainMessages.OTA_HotelRatePlanNotifRQ priceMessage = new OTA_HotelRatePlanNotifRQ();
            priceMessage.Version = 2.0M;
            priceMessage.TimeStampSpecified = true;
            priceMessage.TimeStamp = DateTime.Now;

            channelMessageId = Guid.NewGuid();
            priceMessage.TransactionIdentifier = GuidExt.ToHex(channelMessageId) +
                    " - " + GuidExt.ToHex(channelMessageId);

            priceMessage.RatePlans = new OTA_HotelRatePlanNotifRQRatePlans
            {
                ChainCode = this._hotel.ChannelHotelChainCode,
                HotelCode = this._hotel.ChannelHotelCode
            };

            return priceMessage;
        }

        /// <summary>
        /// Sets the SOAPAction header to the OTA request name for the post type, plus a UTF-8
        /// text/xml content type and keep-alive. Other post types get only the content type and
        /// keep-alive.
        /// </summary>
        protected override void AddCustomRequest(HttpWebRequest requestObj, EPostType postType)
        {

            if (postType == EPostType.AvailRateUpdateRQ)
            {
                requestObj.Headers.Add("SOAPAction", "OTA_HotelAvailNotifRQ");
            }
            else if (postType == EPostType.RateUpdateRQ)
                requestObj.Headers.Add("SOAPAction", "OTA_HotelRatePlanNotifRQ");

            requestObj.ContentType = "text/xml;charset=UTF-8";
            requestObj.KeepAlive = true;
        }

        /// <summary>
        /// Turns _exportPMSDataByRoom into registered requests and sends them. It builds optional
        /// period lists, fills the availability and price groupings, cuts each room/rate group into
        /// requests of bounded size, and calls CallExternalMethodAsync. When there is nothing to
        /// send, it returns true with an empty error.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            externalResponse = true;
            error = string.Empty;

            List<ExportPMSInfo> elementPMSByPeriod = null;
            //clave: ChannelRoomCode, clave (disponabilidad insert/update/delete): available-status-message-set +ClosingSeasons AvailStatusMessages.AvailStatusMessagesChild(dependera siempre del elemento maxStay), valor dictionaryMessageItem
            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availabilityMessageByRoomRateChannel = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();

            //clave: availStatus-room-code-list-rate-code-list, para cada clave tenemos distintos elementos LengthsOfStay, Restrictions, Closed, mirar diagrama
            Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> rateMessageByRoomRegimenChannel = new Dictionary<string, Dictionary<string, List<HotelRatePlanType>>>();

            //generar diccionario de diccionario para preparar los mensajes de actualizacion de disponibilidad
            //key de mensajes de disponibilidad: identificador de habitacion-tarifa

            Guid channelMessageId;








            // Both lists stay null when their day count is not positive. The grouping helpers then
            // use the room/rate key alone and GetExportPMSInfoByPeriod is given no periods.
            List<ExportPeriodDefinition> availabilityExportPeriodList = null;
            List<ExportPeriodDefinition> priceExportPeriodList = null;
            if (AvailabilityPeriodDaysCount > 0)
            {
                CommonTraceLog.GeneralLog.TraceVerbose("AvailabilityPeriodDaysCount={0}", AvailabilityPeriodDaysCount.ToString());
                availabilityExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(AvailabilityPeriodDaysCount, availabilityExportPeriodList);
            }

            if (PricePeriodDaysCount > 0)
            {
                CommonTraceLog.GeneralLog.TraceVerbose("PricePeriodDaysCount={0}", PricePeriodDaysCount.ToString());
                priceExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(PricePeriodDaysCount, priceExportPeriodList);
            }


            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData exportData in _exportPMSDataByRoom.Values)
                {
                    //Disponibilidad
                    if (exportData.RoomData != null && exportData.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        // Room-level data contributes only quantities. Restrictions and prices
                        // come only from rate-level and rate-plus-meal-plan dictionaries.
                        elementPMSByPeriod = GetExportPMSInfoByPeriod(exportData.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RTInventory);                        
                        IncludeQuantityPeriods(elementPMSByPeriod, availabilityMessageByRoomRateChannel, availabilityExportPeriodList);
                    }

                    //tarifas
                    IEnumerable<Dictionary<DateTime, ExportPMSInfo>> exportRoomRateDataList = exportData.RoomRateData != null ? exportData.RoomRateData.Values : Enumerable.Empty<Dictionary<DateTime, ExportPMSInfo>>();
                    // Meal-plan dictionaries are flattened into the same sequence, so they are
                    // processed exactly like plain rate dictionaries.
                    if (exportData.RoomRateRegimenData != null)
                        exportRoomRateDataList = exportRoomRateDataList.Concat(exportData.RoomRateRegimenData.Values.SelectMany(x => x.Values));
                    if (exportRoomRateDataList.Any())
                        foreach (Dictionary<DateTime, ExportPMSInfo> exportRoomRateData in exportRoomRateDataList)
                        {
                            //////////////actualizaciones de disponibilidad/////////////
                            //Cantidad
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportRoomRateData.Values.Where(x => x.Availability.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RTInventory);
                            // Quantities are added before any restriction pass. Closures and LOS
                            // values of the same group can then attach to these elements instead
                            // of creating new ones.
                            IncludeQuantityPeriods(elementPMSByPeriod, availabilityMessageByRoomRateChannel, availabilityExportPeriodList);

                            //Cierres
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportRoomRateData.Values.Where(x => x.Close.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPClosed);
                            // Each concept is processed separately: only entries with that value
                            // set are grouped into periods and merged into the shared availability
                            // grouping.
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availabilityMessageByRoomRateChannel, EDataUpdateType.RPClosed, availabilityExportPeriodList);

                            //ArrivalClosed
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportRoomRateData.Values.Where(x => x.CloseArrival.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availabilityMessageByRoomRateChannel, EDataUpdateType.RPArriveClosed, availabilityExportPeriodList);

                            //DepartureClosed
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportRoomRateData.Values.Where(x => x.CloseDeparture.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availabilityMessageByRoomRateChannel, EDataUpdateType.RPDepartureClosed, availabilityExportPeriodList);

                            //MinLOS
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportRoomRateData.Values.Where(x => x.MinLOS.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPMinNights);
                            // Stay-through MinLOS and MaxLOS share elements with each other, and
                            // the arrival-based pair that follows shares with each other, because
                            // of the slot checks in AnalyzeIncludeOnAvailStatusMessage.
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availabilityMessageByRoomRateChannel, EDataUpdateType.RPMinNights, availabilityExportPeriodList);

                            //MaxLOS
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportRoomRateData.Values.Where(x => x.MaxLOS.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availabilityMessageByRoomRateChannel, EDataUpdateType.RPMaxNights, availabilityExportPeriodList);

                            //ArrivalMinLOS
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportRoomRateData.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availabilityMessageByRoomRateChannel, EDataUpdateType.RPArriveMinNights, availabilityExportPeriodList);

                            //ArrivalMaxLOS
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportRoomRateData.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availabilityMessageByRoomRateChannel, EDataUpdateType.RPArriveMaxNights, availabilityExportPeriodList);

                            //////////////actualizaciones de precios/////////////
                            //prices
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportRoomRateData.Values.Where(x => (x.Price != null && x.Price.Any()) || x.ExportElementAction == ExternalChannel.Data.EExportElementAction.Delete).ToList(), priceExportPeriodList, EDataUpdateType.RPRates);
                            // Price entries include those with a non-empty price list and those
                            // marked Delete, which become Cancel notifications, and they use the
                            // price period list.
                            AnalyzeIncludeOnRateMessage(elementPMSByPeriod, rateMessageByRoomRegimenChannel, EDataUpdateType.RPRates, priceExportPeriodList);
                        }
                }
            }

            //Preparamos el mensaje de actualización de disponibilidad
            if (availabilityMessageByRoomRateChannel.Values != null && availabilityMessageByRoomRateChannel.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de disponibilidad, a enviar ");
                AvailabilityMessageInformation availabilityMessageInformation = null;
                int quantityByMessage = 0;
              
                // Each outer group (room/rate, plus period) is batched on its own. The counter and
                // current request are reset, so one request never mixes two groups.
                foreach (Dictionary<string, List<AvailStatusMessageType>> availabilityMessageByRoomRate in availabilityMessageByRoomRateChannel.Values)
                {                    
                    quantityByMessage = 0;
                    availabilityMessageInformation = null;
                    List<AvailStatusMessageType> availStatusMessageBuffer = new List<AvailStatusMessageType>();


                    foreach (List<AvailStatusMessageType> chGenericMessageList in availabilityMessageByRoomRate.Values.Where(x => x.Any()))
                    {
                        
                        foreach (RateGainMessages.AvailStatusMessageType chGenericMessage in chGenericMessageList)
                        {
                            // For example, 25 elements with a cap of 10 give three requests of 10,
                            // 10 and 5.
                            quantityByMessage++;

                            //nuevo mensaje
                            if (availabilityMessageInformation == null)
                            {
                                // Every new request is registered immediately, in MessagesIncluded
                                // with ExportState Fail and in ExternalRequestListByIdentifier
                                // keyed by its EchoToken. A request therefore appears in both
                                // before its elements are attached.
                                availabilityMessageInformation = new AvailabilityMessageInformation();
                                availabilityMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out channelMessageId);
                                availabilityMessageInformation.AvailabilityChannelMessage = new ExternalChannel.Data.ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((RateGainMessages.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).EchoToken,
                                    ExportState = ExternalChannel.Data.EChannelExportState.Fail
                                };
                                this.ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);
                                ExternalRequestListByIdentifier.Add(availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest()
                                {
                                    Identifier = availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = EPostType.AvailRateUpdateRQ,
                                    RequestMessage = availabilityMessageInformation
                                });
                                availStatusMessageBuffer = new List<RateGainMessages.AvailStatusMessageType>();
                            }

                            availStatusMessageBuffer.Add(chGenericMessage);

                            // When the cap is reached, the buffer is copied into the request with
                            // ToArray before it is cleared. The next element then opens a new
                            // request with a new buffer.
                            if (quantityByMessage == MaxMessageAvailabilityElementCount)
                            {
                                ((RateGainMessages.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = availStatusMessageBuffer.ToArray();
                                availabilityMessageInformation = null;
                                quantityByMessage = 0;
                                availStatusMessageBuffer.Clear();
                            }
                        }
                    }

                    // Elements left after the last full batch are attached to the still-open
                    // request.
                    if (availStatusMessageBuffer.Any())
                    {
                        if (availabilityMessageInformation == null)
                        {
                            availabilityMessageInformation = new AvailabilityMessageInformation();
                            availabilityMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out channelMessageId);
                            availabilityMessageInformation.AvailabilityChannelMessage = new ExternalChannel.Data.ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((RateGainMessages.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).EchoToken,
                                ExportState = ExternalChannel.Data.EChannelExportState.Fail
                            };
                            this.ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);
                            ExternalRequestListByIdentifier.Add(availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest()
                            {
                                Identifier = availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = EPostType.AvailRateUpdateRQ,
                                RequestMessage = availabilityMessageInformation
                            });
                        }
                        ((RateGainMessages.OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = availStatusMessageBuffer.ToArray();
                    }
                }
            }



            //Preparamos el mensaje de actualización de precios
            if (rateMessageByRoomRegimenChannel.Values != null && rateMessageByRoomRegimenChannel.Values.Any(x => x.Any()))
            {
                // Price batching follows the same rules as availability, with
                // MaxMessagePriceElementCount as the cap and TransactionIdentifier as the request
                // key.
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de  precios");
                List<HotelRatePlanType> chGenericBufferMessageList = null;
                PriceMessageInformation priceMessageInformation = null;
                int quantityByMessage = 0;               
                foreach (Dictionary<string, List<HotelRatePlanType>> rateMessageByRoomRate in rateMessageByRoomRegimenChannel.Values.Where(x => x.Any()))
                {
                    quantityByMessage = 0;
                    priceMessageInformation = null;
                    
                    foreach (List<HotelRatePlanType> chGenericMessageList in rateMessageByRoomRate.Values.Where(x => x.Any()))
                    {
                        foreach (HotelRatePlanType chGenericMessage in chGenericMessageList)
                        {
                            quantityByMessage++;

                            // A new price request is registered in MessagesIncluded and
                            // ExternalRequestListByIdentifier before its rate plans are attached.
                            if (priceMessageInformation == null)
                            {
                                //nuevo mensaje para enviar al channel
                                priceMessageInformation = new PriceMessageInformation();
                                priceMessageInformation.PriceMessage = CreatePricesMessage(out channelMessageId);
                                priceMessageInformation.PriceChannelMessage = new ExternalChannel.Data.ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((RateGainMessages.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).TransactionIdentifier,
                                    ExportState = ExternalChannel.Data.EChannelExportState.Fail
                                };

                                this.ExportMessageInformation.MessagesIncluded.Add(priceMessageInformation.PriceChannelMessage);
                                ExternalRequestListByIdentifier.Add(priceMessageInformation.PriceChannelMessage.MessageIdentifier, new ExternalRequest()
                                {
                                    Identifier = priceMessageInformation.PriceChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = EPostType.RateUpdateRQ,
                                    RequestMessage = priceMessageInformation
                                });

                                chGenericBufferMessageList = new List<HotelRatePlanType>();
                            }

                            chGenericBufferMessageList.Add(chGenericMessage);

                            // Equality test as for availability. A cap of 0 or less puts every
                            // rate plan of a group into one request.
                            if (quantityByMessage == MaxMessagePriceElementCount)
                            {
                                ((RateGainMessages.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).RatePlans.RatePlan = chGenericBufferMessageList.ToArray();
                                priceMessageInformation = null;
                                quantityByMessage = 0;
                                chGenericBufferMessageList.Clear();
                            }
                        }
                    }

                    if (chGenericBufferMessageList.Any())
                    {
                        if (priceMessageInformation == null)
                        {
                            //nuevo mensaje para enviar al channel
                            priceMessageInformation = new PriceMessageInformation();
                            priceMessageInformation.PriceMessage = CreatePricesMessage(out channelMessageId);
                            priceMessageInformation.PriceChannelMessage = new ExternalChannel.Data.ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((RateGainMessages.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).TransactionIdentifier,
                                ExportState = EChannelExportState.Fail
                            };

                            ExternalRequestListByIdentifier.Add(priceMessageInformation.PriceChannelMessage.MessageIdentifier, new ExternalRequest()
                            {
                                Identifier = priceMessageInformation.PriceChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = EPostType.RateUpdateRQ,
                                RequestMessage = priceMessageInformation
                            });
                        }

                        ((RateGainMessages.OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).RatePlans.RatePlan = chGenericBufferMessageList.ToArray();
                    }
                }
            }

            //Se invoca a la llamada externa
            if (ExternalRequestListByIdentifier != null && ExternalRequestListByIdentifier.Any())
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos para enviar a RateGain ");
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", MaxMessageAvailabilityElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessagePriceElementCount={0}", MaxMessagePriceElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("Messages to send = {0}", ExternalRequestListByIdentifier.Count.ToString());
                // The base async sender processes every registered request, using the retry count,
                // parallelism and timeout from the overrides below. Its result becomes the return
                // value.
                externalResponse = CallExternalMethodAsync();
            }
            
            return externalResponse;
        }

        protected override int GetCommunicationRetry()
        {
            return this.MaxCommunicationRetry;
        }

        protected override int GetExternalAsyncQuantity()
        {
            return this.RateGainAsyncQuantity;
        }

        /// <summary>
        /// The overall async timeout is the larger of the two post timeouts plus the general WS
        /// margin. For example, 30000 and 60000 give 60000 plus WSAsyncTimeOut.
        /// </summary>
        protected override int GetExternalAsyncTimeout()
        {
            return Math.Max(this.AvailabilityTimeOut, this.PricesTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
        }

        /// <summary>
        /// Sends one registered request. It serializes the request into a SOAP envelope, picks the
        /// endpoint and timeout for its post type, posts it, and classifies the outcome.
        /// Communication failures and response errors are logged under the OTA request name, which
        /// GetErrors later uses to split availability from price errors.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            CommunicatorPost post = new CommunicatorPost();
            string envelopedMessage = string.Empty;
            string hotelUrl = string.Empty;
            // Tag used for the error tuples, set per post type so each error is filed under its
            // own group.
            string availMethodTipe = "OTA_HotelAvailNotifRQ";

            //Obtenemos el mensaje avail y  la url a usar en función del EPostType, el mensaje ya es un SOAP envelop
            if (externalRequest.PostType == EPostType.AvailRateUpdateRQ)
            {
                envelopedMessage = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                hotelUrl = UrlExportHotelAvailability;
                post.Timeout = AvailabilityTimeOut;
                availMethodTipe = "OTA_HotelAvailNotifRQ";
            }
            else if (externalRequest.PostType == EPostType.RateUpdateRQ)
            {
                envelopedMessage = SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage, externalRequest.PostType);
                hotelUrl = UrlExportHotelPrices;
                post.Timeout = PricesTimeOut;
                availMethodTipe = "OTA_HotelRatePlanNotifRQ";
            }

            //Se llama a la url de hotel con el mensaje avail
            string responseMessage = null;

            ECode postError = ECode.None;
            string postErrorMessage = string.Empty;
            // The post object is handed to the base class before the call, keeping it among the
            // external calls in progress.
            AddExternalInvoquedCall(post);            
            post.Call(hotelUrl, envelopedMessage, externalRequest.Identifier, messagePosition, out responseMessage, out postErrorMessage, out postError);

            //Comprobamos si la respuesta es correcta
            if (postError == ECode.None && !string.IsNullOrEmpty(responseMessage))
            {
                // Only a successful post with a non-empty body is analysed; the analysis result
                // replaces postError. A successful post with an empty body returns None without
                // analysis.
                postError = AnalizeChannelResponse(externalRequest, responseMessage, errorList, communicationList, warningList);
            }
            else if (postError == ECode.ChannelComunication)
                communicationList.Add(new Tuple<string, string>(availMethodTipe, postErrorMessage));
            else if (postError == ECode.ChannelResponse)
                errorList.Add(new Tuple<string, string>(availMethodTipe, postErrorMessage));

            return postError;

        }

        /// <summary>
        /// Builds one HTML-style error text from all response and communication tuples.
        /// Availability errors come first under "Availability/Restrictions:", then price errors
        /// under "Prices:", all joined by "&lt;br&gt;&lt;/br&gt;". Empty texts are ignored, and
        /// identical tuples appear once.
        /// </summary>
        protected override string GetErrors()
        {
            string allErrorMessages = string.Empty;
            List<Tuple<string, string>> allErrorList = new List<Tuple<string, string>>();
            allErrorList.AddRange(this.ErrorListAll);
            // Response and communication tuples are merged, so the text does not tell the two
            // kinds apart.
            allErrorList.AddRange(this.ComunicationListAll);

            //cada posición de allMessages contendra los errores de disponibilidad y precios
            List<string> allMessages = new List<string>();

            //añadimos los datos de error de disponibilidad a la lista 
            if (allErrorList.Any(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                allMessages.Add("Availability/Restrictions:<br></br>" +
                    string.Join("<br></br>", allErrorList.Where(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2))
                    .Distinct()
                    .Select(x => x.Item2.Trim())));

            //añadimos los datos de error de precios a la lista 
            if (allErrorList.Any(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                allMessages.Add("Prices:<br></br>" +
                    string.Join("<br></br>", allErrorList.Where(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2))
                    .Distinct()
                    .Select(x => x.Item2.Trim())));

            // For example, one availability error E1 and one price error P1 give
            // "Availability/Restrictions:<br></br>E1<br></br>Prices:<br></br>P1". Nothing to
            // report gives an empty string.
            if (allMessages.Any())
                allErrorMessages = string.Join("<br></br>", allMessages.Select(x => x.Trim()));

            return allErrorMessages;
        }

        /// <summary>
        /// Dispatches the deserialized reply to the analyzer for its post type, passing the OTA
        /// request name as the error tag. Other post types return None.
        /// </summary>
        protected override ECode AnalizeParticularChannelResponse(object responseObj, EPostType postType,
                                                                   List<Tuple<string, string>> errorList,
                                                                   List<Tuple<string, string>> communicationList,
                                                                   List<string> warningList)
        {
            ECode eCode = ECode.None;

            if (postType == EPostType.AvailRateUpdateRQ)
            {
                //Mandamos el mensaje de respuesta del channel y recuperamos los errores producidos
                eCode = AnalizeAvailabilityChannelResponse(responseObj, "OTA_HotelAvailNotifRQ", errorList, communicationList, warningList);
            }
            else if (postType == EPostType.RateUpdateRQ)
            {
                //Mandamos el mensaje de respuesta del channel y recuperamos los errores producidos
                eCode = AnalizePriceChannelResponse(responseObj, "OTA_HotelRatePlanNotifRQ", errorList, communicationList, warningList);
            }

            return eCode;
        }

        /// <summary>
        /// Classifies a rate plan reply. Success needs a SuccessType item and no ErrorsType item;
        /// any warnings are then added as "Code ShortText". If any error has code
        /// CommunicationError, all errors go to the communication list; otherwise they go to the
        /// error list. Each error text is "Code - Value".
        /// </summary>
        protected virtual ECode AnalizePriceChannelResponse(object retrievalResponse, string tupleIdentifier,
                                                                   List<Tuple<string, string>> errorList,
                                                                   List<Tuple<string, string>> communicationList,
                                                                   List<string> warningList)
        {
            ECode eCode = ECode.None;



            OTA_HotelRatePlanNotifRS resArriveRS = null;

            // A null reply, or one that is not the expected response type, leaves resArriveRS null
            // and falls to the last branch.
            if (retrievalResponse != null)
            {
                resArriveRS = retrievalResponse as RateGainMessages.OTA_HotelRatePlanNotifRS;
            }

            // A reply with both SuccessType and ErrorsType items is not a success. It is handled
            // by the error branch.
            if (resArriveRS != null && resArriveRS.Items != null &&
                resArriveRS.Items.FirstOrDefault(x => x is RateGainMessages.SuccessType) != null &&
                !resArriveRS.Items.Any(x => x is RateGainMessages.ErrorsType))
            {
                eCode = ECode.None;
                if (resArriveRS.Items.Any(x => x is RateGainMessages.WarningsType))
                {
                    warningList.AddRange(resArriveRS.Items
                        .OfType<RateGainMessages.WarningsType>()
                        .SelectMany(x => x.Warning)
                        .Distinct()
                        .Select(x => x.Code + " " + x.ShortText));
                }
            }
            else if (resArriveRS != null && resArriveRS.Items != null && resArriveRS.Items.Any(x => x is RateGainMessages.ErrorsType))
            {
                // A single CommunicationError code moves the whole error set to the communication
                // list and returns ChannelComunication. For example, errors E1 and
                // CommunicationError both end up there.
                if (resArriveRS.Items.OfType<RateGainMessages.ErrorsType>()
                                     .SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(resArriveRS.Items.OfType<RateGainMessages.ErrorsType>()
                        .SelectMany(x => x.Error)
                        .Distinct()
                        .Select(x => new Tuple<string, string>(tupleIdentifier, (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) +
                                                                (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    eCode = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(resArriveRS.Items.OfType<RateGainMessages.ErrorsType>()
                        .SelectMany(x => x.Error)
                        .Distinct()
                        .Select(x => new Tuple<string, string>(tupleIdentifier, (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) +
                                                                (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    eCode = ECode.ChannelResponse;
                }
            }
            else
            {
                // A missing reply, or one with neither SuccessType nor ErrorsType, is logged in
                // the communication list but returned as ChannelResponse.
                communicationList.Add(new Tuple<string, string>(tupleIdentifier, "Not found SuccessType element on response message"));
                eCode = ECode.ChannelResponse;
            }

            return eCode;
        }



        /// <summary>
        /// Same classification rules as AnalizePriceChannelResponse, applied to
        /// OTA_HotelAvailNotifRS replies. Only the message for a missing SuccessType differs.
        /// </summary>
        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, string tupleIdentifier,
                                                                   List<Tuple<string, string>> errorList,
                                                                   List<Tuple<string, string>> communicationList,
                                                                   List<string> warningList)
        {
            ECode eCode = ECode.None;

            OTA_HotelAvailNotifRS resArriveRS = null;

            if (retrievalResponse != null)
            {
                resArriveRS = retrievalResponse as OTA_HotelAvailNotifRS;
            }

            // The null-conditional access covers a null or wrongly typed reply, which therefore
            // falls to the final branch.
            if (resArriveRS?.Items != null &&
                resArriveRS.Items.FirstOrDefault(x => x is SuccessType) != null &&
                !resArriveRS.Items.Any(x => x is ErrorsType))
            {
                eCode = ECode.None;
                if (resArriveRS.Items.Any(x => x is WarningsType))
                {
                    warningList.AddRange(resArriveRS.Items
                        .OfType<WarningsType>()
                        .SelectMany(x => x.Warning)
                        .Distinct()
                        .Select(x => x.Code + " " + x.ShortText));
                }
            }
            else if (resArriveRS?.Items != null && resArriveRS.Items.Any(x => x is ErrorsType))
            {
                if (resArriveRS.Items.OfType<ErrorsType>()
                                     .SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(resArriveRS.Items.OfType<ErrorsType>()
                        .SelectMany(x => x.Error)
                        .Distinct()
                        .Select(x => new Tuple<string, string>(tupleIdentifier, (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) +
                                                                (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    eCode = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(resArriveRS.Items.OfType<ErrorsType>()
                        .SelectMany(x => x.Error)
                        .Distinct()
                        .Select(x => new Tuple<string, string>(tupleIdentifier, (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) +
                                                                (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    eCode = ECode.ChannelResponse;
                }
            }
            else
            {
                // A reply without SuccessType or ErrorsType is recorded as a communication entry
                // and returned as ChannelResponse.
                communicationList.Add(new Tuple<string, string>(tupleIdentifier, "Not found SuccessType element on message"));
                eCode = ECode.ChannelResponse;
            }

            return eCode;
        }

        /// <summary>
        /// PMS data for this channel is gathered by the base FindAlmeVoDataToExport routine.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindAlmeVoDataToExport();
        }

    }
}
