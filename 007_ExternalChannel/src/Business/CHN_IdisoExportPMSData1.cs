/*
 * Turns queued PMS availability, restriction and price changes for one hotel into OTA
 * inventory-count, booking-rule and rate-plan notification requests, and posts each one as a SOAP
 * message. BuilParticularMessage first splits each change into runs of days its weekday mask
 * includes. It then merges them per room, rate plan, meal plan and day into the shared
 * _exportPMSDataByRoom store, keeping the most restrictive value per day. SendParticularData
 * regroups that store by room-rate key, chunks each group by the configured element counts and
 * registers every request in ExternalRequestListByIdentifier. SendMessageToChannel posts a
 * request, and the Analize* methods sort each response into error, communication or warning lists.
 */
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using IdisoMessages.Idiso;
using CommonTraceLog;
using GalreNex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ExternalChannelsCommon;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;
using HotelRatePlanType = IdisoMessages.Idiso.HotelRatePlanType;
using StatusApplicationControlType = IdisoMessages.Idiso.StatusApplicationControlType;
using SourceType = IdisoMessages.Idiso.SourceType;
using SourceTypeRequestorID = IdisoMessages.Idiso.SourceTypeRequestorID;

namespace ExternalChannel.Business
{
    public class CHN_IdisoExportPMSData1 : ExportPMSDataGeneral
    {
        #region Campos

        private const int DELETELOS = 0;
        /// <summary>
        /// Fixed End value of every rate-plan notification built by CreateGenericRateMessageType.
        /// The plan itself runs from today to this value, while the dates actually priced sit in
        /// the single Rate element inside it.
        /// </summary>
        protected const string SPECIFICRATEPLANENDDATE = "2099-12-31";

        #endregion

        #region Propiedades

        /// <summary>
        /// Availability settings: the endpoint, the timeout set on CommunicatorPost, the number of
        /// inventory entries per request before SendParticularData starts a new one, and a day
        /// count that, when above zero, builds an export period list so entries from different
        /// periods land in separate requests. The price and restriction groups below follow the
        /// same pattern.
        /// </summary>
        protected string UrlIdisoSendExportAvailability { get; set; }
        protected int AvailabilityTimeOut { get; set; }
        protected int MaxMessageAvailabilityElementCount { get; set; }
        protected int AvailabilityPeriodDaysCount { get; set; }

        /// <summary>
        /// Rate-plan counterparts of the group above; PricesTimeOut also feeds the batch timeout
        /// computed in GetExternalAsyncTimeout.
        /// </summary>
        protected string UrlIdisoSendExportPrices { get; set; }
        protected int PricesTimeOut { get; set; }
        protected int MaxMessagePriceElementCount { get; set; }
        protected int PricePeriodDaysCount { get; set; }

        /// <summary>
        /// Booking-rule counterparts; RestrictionPeriodDaysCount drives
        /// restrictionExportPeriodList, which is passed to every
        /// AnalyzeIncludeOnRestrictionsMessage call in SendParticularData.
        /// </summary>
        protected string UrlIdisoSendExportRestrictions { get; set; }
        protected int RestrictionsTimeOut { get; set; }
        protected int MaxMessageRestrictionsElementCount { get; set; }
        protected int RestrictionPeriodDaysCount { get; set; }

        /// <summary>
        /// Value reported to the base class by GetExternalAsyncQuantity; the hotel setting wins,
        /// the channel default fills in when it is null.
        /// </summary>
        private int IdisoAsyncQuantity { get; set; }

        /// <summary>
        /// Retry limit reported by GetCommunicationRetry; public, so it can be read or changed
        /// after construction.
        /// </summary>
        public int MaxCommunicationRetry { get; set; }

        #endregion

        #region Contructores

        /// <summary>
        /// Resolves every endpoint, timeout, chunk size, period length and communication setting
        /// once, each hotel-level value winning over the channel default. The results are copied
        /// into properties here and this class reads only those properties afterwards. Example:
        /// hotel.PriceTimeOut null and a default TimeOutExportPrices of 60 give PricesTimeOut 60; a
        /// hotel value of 90 gives 90.
        /// </summary>
        public CHN_IdisoExportPMSData1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            #region Urls

            string specificUrlAvailability = string.Empty;
            string specificUrlPrices = string.Empty;
            string specificUrlRestrictions = string.Empty;

            // The lookups run only when the hotel has specific URLs. A missing key leaves the out
            // variable null, and both null and empty text fall through to the default URL below.
            if ((hotel.SpecificUrls != null) && (hotel.SpecificUrls.Any()))
            {
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendAvailability, out specificUrlAvailability);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendPrices, out specificUrlPrices);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendRestrictions, out specificUrlRestrictions);
            }

            UrlIdisoSendExportAvailability = !string.IsNullOrEmpty(specificUrlAvailability) ? specificUrlAvailability : defaultConfigurations.UrlExportAvailability;

            UrlIdisoSendExportPrices = !string.IsNullOrEmpty(specificUrlPrices) ? specificUrlPrices : defaultConfigurations.UrlExportPrices;

            UrlIdisoSendExportRestrictions = !string.IsNullOrEmpty(specificUrlRestrictions) ? specificUrlRestrictions : defaultConfigurations.UrlExportRestrictions;

            #endregion

            #region Timeouts

            // The ?? operator takes the default only when the hotel value is null, so an explicit
            // 0 stored on the hotel is kept as is rather than replaced.
            AvailabilityTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
            PricesTimeOut = hotel.PriceTimeOut ?? defaultConfigurations.TimeOutExportPrices;
            RestrictionsTimeOut = hotel.RestrictionsTimeOut ?? defaultConfigurations.TimeOutExportRestrictions;

            #endregion

            #region MaxElements

            // Chunk sizes read by SendParticularData. A value of 0 or below never equals the
            // running counter, which starts at 1, so each room-rate group then goes out as one
            // single request of any size.
            MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
            MaxMessagePriceElementCount = hotel.MaxPriceElementCount ?? defaultConfigurations.PricesMessageElementCount;
            MaxMessageRestrictionsElementCount = hotel.RestrictionsMaxElementCount ?? defaultConfigurations.RestrictionsMessageElementCount;

            #endregion

            #region PeriodDaysCount

            // Period lengths in days; only values above zero make SendParticularData build an
            // ExportPeriodList for that kind of data, otherwise grouping is by room-rate key
            // alone.
            PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount ?? defaultConfigurations.PricesPeriodDaysCount;
            AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;
            RestrictionPeriodDaysCount = hotel.RestrictionsMaxPeriodDaysCount ?? defaultConfigurations.RestrictionsPeriodDaysCount;

            #endregion

            #region Communication

            // Retry count and async quantity, surfaced later through GetCommunicationRetry and
            // GetExternalAsyncQuantity.
            MaxCommunicationRetry = hotel.ExportCommunicationRetry ?? defaultConfigurations.MaxCommunicationRetry;
            IdisoAsyncQuantity = hotel.ExportExternalAsyncQuantity ?? defaultConfigurations.ThreadExternalAsyncQuantity;

            #endregion
        }

        #endregion

        #region Métodos Protegidos y Privados

        /// <summary>
        /// File-based rate export is not offered on this channel; every call throws
        /// NotImplementedException.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {
            throw new NotImplementedException("no implementado para Idiso");
        }

        /// <summary>
        /// Serializes an OTA request with XmlSerializer, reloads the text into an XmlDocument and
        /// wraps the root element's OuterXml in a SOAP 1.1 envelope with an empty Header. Taking
        /// OuterXml of the root keeps the serializer's XML declaration out of the Body. Returns an
        /// empty string when the root element is not found under the expected name.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string strResult = string.Empty;
            XmlSerializer serializerEntre = null;

            var docSoap = new XmlDocument();

            // The serializer type follows the post type: inventory count, rate plan or booking
            // rule. requestObj must be of that type, since the root lookup further down expects
            // that type's element name.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                serializerEntre = new XmlSerializer(typeof(OTA_HotelInvCountNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                serializerEntre = new XmlSerializer(typeof(OTA_HotelRatePlanNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                serializerEntre = new XmlSerializer(typeof(OTA_HotelBookingRuleNotifRQ));

            XmlNode xmlChildData = null;

            var stream = new MemoryStream();
            serializerEntre.Serialize(stream, requestObj);
            // Rewinds the stream so StreamReader reads the document from its start; left at the
            // end, ReadToEnd would return an empty string and LoadXml would fail.
            stream.Position = 0;

            var strReader = new StreamReader(stream);
            var data = strReader.ReadToEnd();

            docSoap.LoadXml(data);

            // docSoap[name] returns the document's child element with that name, here the root, or
            // null when the root carries another name.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                xmlChildData = docSoap["OTA_HotelInvCountNotifRQ"];
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                xmlChildData = docSoap["OTA_HotelRatePlanNotifRQ"];
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                xmlChildData = docSoap["OTA_HotelBookingRuleNotifRQ"];

            if (xmlChildData != null)
            {
                // The envelope is joined as plain text rather than built through the DOM, so the
                // soapenv prefix and namespace appear exactly as written.
                strResult = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" > <soapenv:Header/> <soapenv:Body>" + xmlChildData.OuterXml +
                    "</soapenv:Body></soapenv:Envelope> ";
            }

            return strResult;
        }

        /// <summary>
        /// Finds the element named parentName at document level, then its first child named
        /// childName, and returns that child's first child node. Returns null when the parent is
        /// absent, no child matches, or the matching child is empty. Names are compared with
        /// prefixes, so a call with soapenv:Envelope and soapenv:Body returns the first node inside
        /// the Body.
        /// </summary>
        protected override XmlNode GetBodyElement(string parentName, string childName, string elementName, XmlDocument doc)
        {
            XmlNode xmlChildData = null;
            XmlNode elementData = doc[parentName];

            if (elementData != null)
            {
                foreach (XmlNode item in elementData.ChildNodes)
                {
                    if (item.Name == childName)
                    {
                        // The inner loop leaves after its first pass, so only the first child node
                        // is taken; the outer break stops at the first element matching childName.
                        foreach (XmlNode itemChild in item.ChildNodes)
                        {
                            xmlChildData = itemChild;
                            break;
                        }
                        break;
                    }
                }
            }

            return xmlChildData;
        }

        /// <summary>
        /// Loads the SOAP response, extracts the OTA response element for the post type through the
        /// two-argument GetBodyElement, and deserializes it. Returns null when the post type is not
        /// one of the three or the element is not found; text that is not well-formed XML makes
        /// LoadXml throw XmlException.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            var docSoap = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
            // response text.
            docSoap.XmlResolver = null;

            docSoap.LoadXml(responseObj);

            XmlNode xmlChildData = null;
            object objData = null;
            XmlSerializer serializerSalida = null;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                serializerSalida = new XmlSerializer(typeof(OTA_HotelInvCountNotifRS));
                xmlChildData = GetBodyElement("OTA_HotelInvCountNotifRS", docSoap);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                serializerSalida = new XmlSerializer(typeof(OTA_HotelRatePlanNotifRS));
                xmlChildData = GetBodyElement("OTA_HotelRatePlanNotifRS", docSoap);
            }
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                serializerSalida = new XmlSerializer(typeof(OTA_HotelBookingRuleNotifRS));
                xmlChildData = GetBodyElement("OTA_HotelBookingRuleNotifRS", docSoap);
            }

            var encoding = new UTF8Encoding();

            if (serializerSalida != null && xmlChildData != null)
            {
                // The element is written back to text and read as UTF-8 bytes, so XmlSerializer
                // sees a standalone document whose root matches the target response type.
                string strNewRequest = xmlChildData.OuterXml;
                var streamWR = new MemoryStream(encoding.GetBytes(strNewRequest));

                var w = new XmlTextWriter(streamWR, Encoding.UTF8);
                objData = serializerSalida.Deserialize(streamWR);
            }

            return objData;
        }

        /// <summary>
        /// Only availability, restriction and price changes pass; BuilParticularMessage skips every
        /// other element type for this channel.
        /// </summary>
        protected override bool ValidExportConceptByChannel(PMSDataInfo pmsDataInfo)
        {
            return ((pmsDataInfo.ElemenType == EExportElementType.Availability) || (pmsDataInfo.ElemenType == EExportElementType.Restrictions)
                || (pmsDataInfo.ElemenType == EExportElementType.Prices));
        }

        /// <summary>
        /// Builds the length-of-stay candidates for an OTA_HotelAvailGetRQ request. Restrictions
        /// asks for all four kinds, in order arrival MinLOS, arrival MaxLOS, stay-through MinLOS,
        /// stay-through MaxLOS, while a single LOS element type asks only for its own kind. Any
        /// other element type yields an empty array. Example: ArrivalMaxLOS gives one candidate
        /// with MaxLOS and ArrivalDateBased true.
        /// </summary>
        protected override ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            var los = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            var listCandidates = new List<ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            // ArrivalDateBased true marks arrival-based rules and false, in the last two blocks,
            // stay-through rules. The Specified flags are set so XmlSerializer writes both
            // optional fields.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                listCandidates.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                listCandidates.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                listCandidates.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                listCandidates.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            los.LengthOfStayCandidate = listCandidates.ToArray();

            return los;
        }

        /// <summary>
        /// Same mapping as GetNHLengthsOfStayCandidates, built on the WSCloud generated types; the
        /// candidates come out in the same order.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            var los = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            var listCandidates = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                listCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                listCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                listCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                listCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            los.LengthOfStayCandidate = listCandidates.ToArray();

            return los;
        }

        /// <summary>
        /// Same mapping once more for the HTML5 models, whose enum members are upper case (MINLOS,
        /// MAXLOS).
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            var los = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            var listCandidates = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                listCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MINLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                listCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MAXLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                listCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MINLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                listCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MAXLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            los.LengthOfStayCandidate = listCandidates.ToArray();

            return los;
        }

        /// <summary>
        /// Queues a delete for each LOS kind the incoming message no longer carries. The message's
        /// ArrivalDateBased flag picks the pair: false covers stay-through MinLOS and MaxLOS
        /// (RPMinNights, RPMaxNights), true covers the arrival-based ones (RPArriveMinNights,
        /// RPArriveMaxNights). A kind is checked only when elementType is Restrictions or that
        /// exact kind, and is deleted when LengthOfStay is null or holds no entry of it. With
        /// ArrivalDateBasedSpecified false nothing is queued.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, ExternalChannel.DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> pmsData = new List<PMSDataInfo>();
            //Por cada tipo de LOS, se ve si hay que eliminarlo, siempre y cuando lo pida por el ElementType

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // Example: a stay-through message holding only a MaxLOS entry, with
                    // elementType Restrictions, queues one RPMinNights delete here and none in the
                    // MaxLOS block below.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        // Each delete is a Restrictions record whose value is DELETELENGTHOFSTAY,
                        // keeping the caller's dates, week days and codes, and AddRangeSafe
                        // appends it to the shared PMSDataInformation list.
                        pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                // Arrival-based pair under the same rule as the stay-through pair, but checked
                // MaxLOS first and MinLOS second, so deletes are queued in the opposite order to
                // that block.
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }
            }
        }

        /// <summary>
        /// Same delete rules as InsertNHDeleteLenthOfStayElementsByType, reading the WSCloud
        /// message types instead.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> pmsData = new List<PMSDataInfo>();
            //Por cada tipo de LOS, se ve si hay que eliminarlo, siempre y cuando lo pida por el ElementType

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }
            }
        }

        /// <summary>
        /// Same delete rules for the HTML5 message models, matched on their upper-case MINLOS and
        /// MAXLOS members.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            //Por cada tipo de LOS, se ve si hay que eliminarlo, siempre y cuando lo pida por el ElementType

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MINLOS))
                    {
                        List<PMSDataInfo> pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MAXLOS))
                    {
                        List<PMSDataInfo> pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MAXLOS))
                    {
                        List<PMSDataInfo> pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MINLOS))
                    {
                        List<PMSDataInfo> pmsData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier,
                            pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsData);
                    }
                }
            }
        }

        //En el caso de IDISO, se arma truchamente el key por PriceAssign entonces para no afectar lo que existe hasta el momento, para los precios, con este canal, el key se arma con un codigo, pero se concatena con la gente
        protected override string GetPriceKey(PMSData pmsData)
        {
            return GetPriceKeyWithPersons(pmsData);
        }

        /// <summary>
        /// Fixed at true for this channel, in line with the persons-based price key returned above.
        /// </summary>
        protected override bool AnalizePriceResponseWithPersons()
        {
            return true;
        }

        /// <summary>
        /// The guest count comes from the shared helper that reads the price's persons
        /// requirements.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestCountNHByPricePersonsRequirements(pmsData);
        }

        /// <summary>
        /// Works in two phases. First the change is split into runs of consecutive days its
        /// WeekDays mask includes, each rewritten with mask 1111111, so later messages never need
        /// per-day flags. Then each run that passes ValidExportConceptByChannel is merged day by
        /// day into _exportPMSDataByRoom under its room, rate plan and meal plan, and is also
        /// listed in DataToExport.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            List<PMSDataInfo> pmsDataTemp = new List<PMSDataInfo>();

            //Algoritmo para evitar las repeticiones en Idiso, si alguien quiere repetir un WeekDays y RoomRate lo ponemos en el mismo, si tiene RoomRate diferente o day of week diferente lo hacemos en otra iteracion

            //Se setea el WeekDays a todos los dias de la semana
            if (pmsData.WeekDays == "1111111")
                pmsDataTemp.Add(pmsData);
            else
            {
                PMSDataInfo newPMSInfo = null;
                bool originalPMSInfoIsToInclude = false;
                bool newPMSInfoIsToInclude = false;

                // Walks every day of the range. A run ends when a day's inclusion differs from
                // that of the run's first day, and only runs whose first day is included are kept.
                for (DateTime i = pmsData.FromDate.Date; i <= pmsData.ToDate.Date; i = i.AddDays(1))
                {
                    // The mask is indexed by DayOfWeek, so position 0 is Sunday and 6 is Saturday.
                    // Example: mask 0111110 over Monday to the next Sunday opens a run on Monday,
                    // closes it at Friday when Saturday is off, opens an excluded run on Saturday
                    // and drops it at the end, leaving one entry Monday to Friday.
                    newPMSInfoIsToInclude = pmsData.WeekDays[(int)i.DayOfWeek] == '1';

                    if (newPMSInfo == null)
                    {
                        newPMSInfo = pmsData.Clone();
                        newPMSInfo.WeekDays = "1111111";
                        newPMSInfo.FromDate = i.Date;
                        originalPMSInfoIsToInclude = pmsData.WeekDays[(int)i.DayOfWeek] == '1';
                    }
                    else
                    {
                        // A change in inclusion closes the current run at the previous day if that
                        // run was included, then starts a fresh clone from this day.
                        if (originalPMSInfoIsToInclude != newPMSInfoIsToInclude)
                        {
                            if (originalPMSInfoIsToInclude)
                            {
                                newPMSInfo.ToDate = i.AddDays(-1);
                                pmsDataTemp.Add(newPMSInfo);
                            }

                            newPMSInfo = pmsData.Clone();
                            newPMSInfo.WeekDays = "1111111";
                            newPMSInfo.FromDate = i.Date;
                            originalPMSInfoIsToInclude = pmsData.WeekDays[(int)i.DayOfWeek] == '1';
                        }
                    }
                }

                // The last run reaches the original ToDate and is kept only if its days are
                // included; an excluded tail or an empty range adds nothing.
                if (newPMSInfo != null && originalPMSInfoIsToInclude)
                {
                    newPMSInfo.ToDate = pmsData.ToDate.Date;
                    pmsDataTemp.Add(newPMSInfo);
                }
            }

            ExportData roomInformation = null;
            ExportPMSInfo amenPMSInfo = null;
            Dictionary<DateTime, ExportPMSInfo> priceByDate = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> priceByDateByMeal = null;
            int quantity = 0;

            // pmsDataTemp holds either the original change or its included runs, and each is
            // merged on its own.
            foreach (PMSDataInfo pmsDataDivision in pmsDataTemp)
            {
                if (ValidExportConceptByChannel(pmsDataDivision))
                {
                    // ChannelRoomTypeCode is a dictionary key here, so it must be non-null; a new
                    // ExportData is created the first time a room appears.
                    _exportPMSDataByRoom.TryGetValue(pmsDataDivision.ChannelRoomTypeCode, out roomInformation);

                    if (roomInformation == null)
                    {
                        roomInformation = new ExportData();

                        _exportPMSDataByRoom.Add(pmsDataDivision.ChannelRoomTypeCode, roomInformation);
                    }

                    // Picks the per-date store: RoomData without a rate plan, RoomRateData[rate]
                    // with a rate plan but no meal plan, RoomRateRegimenData[rate][meal] with
                    // both, creating missing dictionaries on demand. SendParticularData reads
                    // prices only from the last, availability from the first two, and restrictions
                    // only from RoomRateData.
                    if (string.IsNullOrEmpty(pmsDataDivision.ChannelRatePlanCode))
                    {
                        priceByDate = roomInformation.RoomData;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(pmsDataDivision.ChannelMealPlanCode))
                        {
                            roomInformation.RoomRateData.TryGetValue(pmsDataDivision.ChannelRatePlanCode, out priceByDate);

                            if (priceByDate == null)
                            {
                                priceByDate = new Dictionary<DateTime, ExportPMSInfo>();
                                roomInformation.RoomRateData.Add(pmsDataDivision.ChannelRatePlanCode, priceByDate);
                            }
                        }
                        else
                        {
                            roomInformation.RoomRateRegimenData.TryGetValue(pmsDataDivision.ChannelRatePlanCode, out priceByDateByMeal);

                            if (priceByDateByMeal == null)
                            {
                                priceByDateByMeal = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                roomInformation.RoomRateRegimenData.Add(pmsDataDivision.ChannelRatePlanCode, priceByDateByMeal);
                            }

                            priceByDateByMeal.TryGetValue(pmsDataDivision.ChannelMealPlanCode, out priceByDate);

                            if (priceByDate == null)
                            {
                                priceByDate = new Dictionary<DateTime, ExportPMSInfo>();
                                priceByDateByMeal.Add(pmsDataDivision.ChannelMealPlanCode, priceByDate);
                            }
                        }
                    }

                    // TryGetValue sets amenPMSInfo to null when a day is missing, so the variable
                    // reused across iterations never carries over a previous day's entry.
                    for (DateTime i = pmsDataDivision.FromDate.Date; i <= pmsDataDivision.ToDate.Date; i = i.AddDays(1))
                    {
                        priceByDate.TryGetValue(i, out amenPMSInfo);

                        //El algortimo busca siempre el precio cerrado y lo de ocupacion como mas "restrictivo", para que no exporte de mas.

                        if (amenPMSInfo == null)
                        {
                            amenPMSInfo = CreateExportPMSInfo(i, pmsDataDivision);
                            priceByDate.Add(i, amenPMSInfo);
                        }

                        if (ExportAvailabilityConceptByChannel(pmsDataDivision))
                        {
                            // Availability keeps the lowest value seen for a day. Example: stored
                            // 5 and new 3 give 3; stored 5 and new 7 keep 5. int.Parse throws
                            // FormatException if the transformed value is not numeric.
                            int instanceQuantity = int.Parse(TransformAvailabilityValue(pmsDataDivision.ValuePMS, out quantity));

                            if (!amenPMSInfo.Availability.HasValue || instanceQuantity < amenPMSInfo.Availability.GetValueOrDefault())
                                amenPMSInfo.Availability = instanceQuantity;
                        }
                        else if (ExportRestrictionsConceptByChannel(pmsDataDivision))
                        {
                            // LOS values are merged before the close flags, both through the
                            // shared restriction helpers.
                            ProcessLOSRestrictions(amenPMSInfo, pmsDataDivision);

                            ProcessCloseRestrictions(amenPMSInfo, pmsDataDivision);
                        }
                        else if (ExportPricesConceptByChannel(pmsDataDivision))
                        {
                            // Price data is taken whole when the day has none yet, or when the new
                            // entry sets both MaxAdults and MaxChilds and either exceeds the
                            // stored one. Example: stored 2 adults and 1 child, new 3 adults and 0
                            // children replace it because 3 > 2; new 2 and 1 leave it alone.
                            if ((amenPMSInfo.Price == null || !amenPMSInfo.Price.Any()) ||
                                ((pmsDataDivision.MaxAdults.HasValue && pmsDataDivision.MaxChilds.HasValue) &&
                                (pmsDataDivision.MaxAdults.Value > amenPMSInfo.MaxAdults.GetValueOrDefault() || pmsDataDivision.MaxChilds.Value > amenPMSInfo.MaxChilds.GetValueOrDefault())))
                            {
                                amenPMSInfo.Price = pmsDataDivision.ListOccupancyPrice;
                                amenPMSInfo.TaxIncluded = pmsDataDivision.PMSTaxIncluded;
                                amenPMSInfo.FixedTaxIncluded = pmsDataDivision.PMSFixedTaxIncluded;
                                amenPMSInfo.Currency = pmsDataDivision.ChannelCurrencyCode;
                                amenPMSInfo.ExportElementAction = pmsDataDivision.ExportElementAction;
                                amenPMSInfo.MinAdults = pmsDataDivision.MinAdults;
                                amenPMSInfo.MaxAdults = pmsDataDivision.MaxAdults;
                                amenPMSInfo.MinChilds = pmsDataDivision.MinChilds;
                                amenPMSInfo.MaxChilds = pmsDataDivision.MaxChilds;
                                amenPMSInfo.ExtraAdults = pmsDataDivision.ExtraAdults;
                                amenPMSInfo.ExtraChilds = pmsDataDivision.ExtraChilds;
                            }
                        }
                    }

                    // One DataToExport entry is added per included run, not per day.
                    DataToExport.Add(new ChannelDataToExport { ElemenType = pmsDataDivision.ElemenType, ParticularElementMessage = pmsDataDivision });
                }
            }
        }

        /// <summary>
        /// Rebuilds PMSDataInformation as deduplicated availability, then restrictions, then
        /// prices; entries of any other element type are dropped. The entries are edited in place
        /// before the rebuilt list is handed to AssignSafe.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            var availabilityInformation = new List<PMSDataInfo>();
            var restrictionsInformation = new List<PMSDataInfo>();

            availabilityInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));
            restrictionsInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));

            var availabilityExcludeDictionary = new Dictionary<string, PMSDataInfo>();

            string key = string.Empty;
            var newPMSDataInformation = new List<PMSDataInfo>();

            foreach (PMSDataInfo availInfo in availabilityInformation)
            {
                // Availability without operator, allotment or projection code loses its rate plan,
                // which routes it to RoomData in BuilParticularMessage; every availability entry
                // loses its meal plan, so meal plans never split availability.
                if (string.IsNullOrEmpty(availInfo.PMSOperatorCode) && string.IsNullOrEmpty(availInfo.PMSAllotmentCode) && string.IsNullOrEmpty(availInfo.PMSVirtualAvailabilityProjectionCode))
                    availInfo.ChannelRatePlanCode = string.Empty;

                availInfo.ChannelMealPlanCode = string.Empty;

                // Key of room, rate, from, to, value and weekday, with _ for empty text. Example:
                // room DBL with its rate cleared and value 4 gives DBL|_|<from>|<to>|4|<weekday>;
                // a later entry with the same six parts is skipped, so the first in list order
                // wins.
                key = (!string.IsNullOrEmpty(availInfo.ChannelRoomTypeCode) ? availInfo.ChannelRoomTypeCode : "_") + "|" +
                             (!string.IsNullOrEmpty(availInfo.ChannelRatePlanCode) ? availInfo.ChannelRatePlanCode : "_") + "|" +
                             availInfo.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                             availInfo.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                             (!string.IsNullOrEmpty(availInfo.ValuePMS) ? availInfo.ValuePMS : "_") + "|" +
                             availInfo.WeekDay.ToString();

                if (!availabilityExcludeDictionary.ContainsKey(key))
                {
                    availabilityExcludeDictionary.Add(key, availInfo);
                    newPMSDataInformation.Add(availInfo);
                }
            }

            // Restrictions are kept without deduplication; only their meal plan is cleared.
            foreach (PMSDataInfo restInfo in restrictionsInformation)
            {
                restInfo.ChannelMealPlanCode = string.Empty;
                newPMSDataInformation.Add(restInfo);
            }

            newPMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));
            PMSDataInformation.AssignSafe(newPMSDataInformation);
        }

        /// <summary>
        /// Adds booking-rule entries for one restriction concept to ruleMessagesByRoomRate, keyed
        /// by AvailStatusRoomRateKey (plus the period key when periods are on), then by
        /// AvailStatusMessageKey. Close concepts always get a fresh rule message holding one
        /// Master, Arrival or Departure status. LOS concepts reuse the first message in that list
        /// whose rule has the matching SellThroughOpenIndicator, false for arrival-based and true
        /// for stay-through, and append a LengthOfStay to it.
        /// </summary>
        private void AnalyzeIncludeOnRestrictionsMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>> ruleMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>> ruleMessagesByMealPlan = null;
            List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage> ruleMessages = null;
            OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage ruleTypeTemp = null;
            string roomRateKey = string.Empty;

            foreach (ExportPMSInfo cPMS in elementPMSByPeriod)
            {
                roomRateKey = cPMS.AvailStatusRoomRateKey;

                // With periods configured, entries from different periods get different top-level
                // keys and so end up in different requests.
                if (exportPeriodList != null)
                    roomRateKey = cPMS.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, cPMS.FromDate.Value);

                ruleMessagesByRoomRate.TryGetValue(roomRateKey, out ruleMessagesByMealPlan);

                if (ruleMessagesByMealPlan == null)
                {
                    ruleMessagesByMealPlan = new Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>();
                    ruleMessagesByRoomRate.Add(roomRateKey, ruleMessagesByMealPlan);
                }

                ruleMessagesByMealPlan.TryGetValue(cPMS.AvailStatusMessageKey, out ruleMessages);

                if (ruleMessages == null)
                {
                    ruleMessages = new List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>();
                    ruleMessagesByMealPlan.Add(cPMS.AvailStatusMessageKey, ruleMessages);
                }

                ruleTypeTemp = null;

                //Busco si hay un availstatusmessage por el concepto actual, sino existe, lo creo
                if ((exportConcept == EDataUpdateType.RPArriveMaxNights ||
                   exportConcept == EDataUpdateType.RPArriveMinNights ||
                   exportConcept == EDataUpdateType.RPMinNights ||
                   exportConcept == EDataUpdateType.RPMaxNights))
                {
                    // Trace in SendParticularData's order: RPArriveMaxNights finds nothing and
                    // creates a message whose rule has indicator false; RPArriveMinNights then
                    // finds it and adds a second LOS. Close messages never match, because their
                    // rule leaves SellThroughOpenIndicatorSpecified unset.
                    foreach (OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage msg in ruleMessages)
                    {
                        switch (exportConcept)
                        {
                            case EDataUpdateType.RPArriveMaxNights:
                            case EDataUpdateType.RPArriveMinNights:

                                if (msg.BookingRules != null && msg.BookingRules.Any(x => x.RestrictionStatus != null && x.RestrictionStatus.SellThroughOpenIndicatorSpecified && !x.RestrictionStatus.SellThroughOpenIndicator))
                                    ruleTypeTemp = msg;

                                break;

                            case EDataUpdateType.RPMinNights:
                            case EDataUpdateType.RPMaxNights:

                                if (msg.BookingRules != null && msg.BookingRules.Any(x => x.RestrictionStatus != null && x.RestrictionStatus.SellThroughOpenIndicatorSpecified && x.RestrictionStatus.SellThroughOpenIndicator))
                                    ruleTypeTemp = msg;

                                break;
                        }

                        if (ruleTypeTemp != null)
                            break;
                    }
                }

                // With no reusable message, a new one is built from the entry's room, rate and
                // dates and added to the list.
                if (ruleTypeTemp == null)
                {
                    ruleTypeTemp = CreateGenericRuleMessageType(cPMS);
                    ruleMessages.Add(ruleTypeTemp);
                }

                //Ahora agrego los nodos, dependiendo de los conceptos...

                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:

                        // Close concepts replace BookingRules with a single rule. Value on Close,
                        // CloseArrival or CloseDeparture throws if unset; SendParticularData
                        // filters its input on HasValue for the same flag.
                        ruleTypeTemp.BookingRules = new BookingRulesTypeBookingRule3[1];
                        ruleTypeTemp.BookingRules[0] = new BookingRulesTypeBookingRule3 { RestrictionStatus = new BookingRulesTypeBookingRuleRestrictionStatus1() };
                        ruleTypeTemp.BookingRules[0].RestrictionStatus.Restriction = new string[1];
                        ruleTypeTemp.BookingRules[0].RestrictionStatus.Status = new string[1];

                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            ruleTypeTemp.BookingRules[0].RestrictionStatus.Restriction[0] = "Master";
                            ruleTypeTemp.BookingRules[0].RestrictionStatus.Status[0] = (cPMS.Close.Value ? "Close" : "Open");
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            ruleTypeTemp.BookingRules[0].RestrictionStatus.Restriction[0] = "Arrival";
                            ruleTypeTemp.BookingRules[0].RestrictionStatus.Status[0] = (cPMS.CloseArrival.Value ? "Close" : "Open");
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            ruleTypeTemp.BookingRules[0].RestrictionStatus.Restriction[0] = "Departure";
                            ruleTypeTemp.BookingRules[0].RestrictionStatus.Status[0] = (cPMS.CloseDeparture.Value ? "Close" : "Open");
                        }

                        break;

                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                    case EDataUpdateType.RPMinNights:
                    case EDataUpdateType.RPMaxNights:
                        // Only a newly created LOS message lacks BookingRules; its single rule
                        // records the indicator that the reuse search above matches on.
                        if (ruleTypeTemp.BookingRules == null)
                        {
                            ruleTypeTemp.BookingRules = new BookingRulesTypeBookingRule3[1];
                            ruleTypeTemp.BookingRules[0] = new BookingRulesTypeBookingRule3 { RestrictionStatus = new BookingRulesTypeBookingRuleRestrictionStatus1() };
                            ruleTypeTemp.BookingRules[0].RestrictionStatus.SellThroughOpenIndicatorSpecified = true;
                            ruleTypeTemp.BookingRules[0].RestrictionStatus.SellThroughOpenIndicator = exportConcept == EDataUpdateType.RPMinNights || exportConcept == EDataUpdateType.RPMaxNights;
                            ruleTypeTemp.BookingRules[0].LengthsOfStay = new LengthsOfStayType1();
                        }

                        // The existing LengthOfStay array is copied into a list, the new entry
                        // appended, and the array rebuilt, since the generated type exposes an
                        // array.
                        List<LengthsOfStayTypeLengthOfStay1> allLOSTemp = new List<LengthsOfStayTypeLengthOfStay1>();
                        LengthsOfStayTypeLengthOfStay1 LOSTemp = new LengthsOfStayTypeLengthOfStay1();

                        if (ruleTypeTemp.BookingRules[0].LengthsOfStay.LengthOfStay != null && ruleTypeTemp.BookingRules[0].LengthsOfStay.LengthOfStay.Any())
                            allLOSTemp = ruleTypeTemp.BookingRules[0].LengthsOfStay.LengthOfStay.ToList();

                        allLOSTemp.Add(LOSTemp);

                        LOSTemp.TimeUnitSpecified = true;
                        LOSTemp.TimeUnit = TimeUnitType1.Day;

                        // Min values of 1 or none are sent as Time 0 with RemoveMinLOS, others
                        // with SetMinLOS. Example: MinLOS 3 gives Time 3 and SetMinLOS; MinLOS 1
                        // gives Time 0 and RemoveMinLOS.
                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            LOSTemp.Time = (!cPMS.ArrivalMinLOS.HasValue || cPMS.ArrivalMinLOS == 1 ? 0 : cPMS.ArrivalMinLOS).ToString();
                            LOSTemp.MinMaxMessageType = (!cPMS.ArrivalMinLOS.HasValue || cPMS.ArrivalMinLOS == 1) ? "RemoveMinLOS" : "SetMinLOS";
                        }

                        if (exportConcept == EDataUpdateType.RPMinNights)
                        {
                            LOSTemp.Time = (!cPMS.MinLOS.HasValue || cPMS.MinLOS == 1 ? 0 : cPMS.MinLOS).ToString();
                            LOSTemp.MinMaxMessageType = (!cPMS.MinLOS.HasValue || cPMS.MinLOS == 1) ? "RemoveMinLOS" : "SetMinLOS";
                        }

                        // Max values equal to DEFAULTMAXLOS or unset become Time 0 with
                        // RemoveMaxLOS; any other value is sent as is with SetMaxLOS.
                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            LOSTemp.Time = (!cPMS.ArrivalMaxLOS.HasValue || cPMS.ArrivalMaxLOS == DEFAULTMAXLOS ? 0 : cPMS.ArrivalMaxLOS).ToString();
                            LOSTemp.MinMaxMessageType = (!cPMS.ArrivalMaxLOS.HasValue || cPMS.ArrivalMaxLOS == DEFAULTMAXLOS) ? "RemoveMaxLOS" : "SetMaxLOS";
                        }

                        if (exportConcept == EDataUpdateType.RPMaxNights)
                        {
                            LOSTemp.Time = (!cPMS.MaxLOS.HasValue || cPMS.MaxLOS == DEFAULTMAXLOS ? 0 : cPMS.MaxLOS).ToString();
                            LOSTemp.MinMaxMessageType = (!cPMS.MaxLOS.HasValue || cPMS.MaxLOS == DEFAULTMAXLOS) ? "RemoveMaxLOS" : "SetMaxLOS";
                        }

                        ruleTypeTemp.BookingRules[0].LengthsOfStay.LengthOfStay = allLOSTemp.ToArray();

                        break;
                }
            }
        }

        /// <summary>
        /// One inventory entry for one day: only Start is written, matching GetExportPMSInfoByDay.
        /// Room and rate codes are added only when non-empty. Availability.Value throws if unset;
        /// SendParticularData passes only entries with a value.
        /// </summary>
        private BaseInvCountType CreateGenericAvailStatusMessageType(ExportPMSInfo chPMSInfo)
        {
            var availStatusMessage = new BaseInvCountType();

            availStatusMessage.StatusApplicationControl = new StatusApplicationControlType1();
            availStatusMessage.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(chPMSInfo.Room))
                availStatusMessage.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;

            if (!string.IsNullOrEmpty(chPMSInfo.Rate))
                availStatusMessage.StatusApplicationControl.RatePlanID = chPMSInfo.Rate;

            availStatusMessage.InvCounts = new BaseInvCountTypeInvCount[1];
            availStatusMessage.InvCounts[0] = new BaseInvCountTypeInvCount { CountType = "1", Count = chPMSInfo.Availability.Value.ToString() };

            return availStatusMessage;
        }

        /// <summary>
        /// Stardart metods... se utiliza una en comun por la repeticion de codigo
        /// </summary>
        /// <param name="quantityByPeriod"></param>
        /// <param name="availStatusMessagesByRoomRate"></param>
        /// <param name="exportPeriodList"></param>
        private void IncludeAvailabilityPeriods(List<ExportPMSInfo> quantityByPeriod,
                                                Dictionary<string, Dictionary<string, List<BaseInvCountType>>> availStatusMessagesByRoomRate,
                                                List<ExportPeriodDefinition> exportPeriodList)
        {
            List<BaseInvCountType> availStatusMessages = null;
            Dictionary<string, List<BaseInvCountType>> availStatusMessagesByRate = null;

            string roomRateKey = string.Empty;

            foreach (ExportPMSInfo cPMS in quantityByPeriod)
            {
                roomRateKey = cPMS.AvailStatusRoomRateKey;

                if (exportPeriodList != null)
                    roomRateKey = cPMS.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, cPMS.FromDate.Value);

                availStatusMessagesByRoomRate.TryGetValue(roomRateKey, out availStatusMessagesByRate);

                if (availStatusMessagesByRate == null)
                {
                    availStatusMessagesByRate = new Dictionary<string, List<BaseInvCountType>>();
                    availStatusMessagesByRoomRate.Add(roomRateKey, availStatusMessagesByRate);
                }

                availStatusMessagesByRate.TryGetValue(cPMS.AvailStatusMessageKey, out availStatusMessages);

                if (availStatusMessages == null)
                {
                    availStatusMessages = new List<BaseInvCountType>();
                    availStatusMessagesByRate.Add(cPMS.AvailStatusMessageKey, availStatusMessages);
                }

                availStatusMessages.Add(CreateGenericAvailStatusMessageType(cPMS));
            }
        }

        /// <summary>
        /// Virtual age-qualifying codes for adult and child amounts, so a derived channel can
        /// replace them.
        /// </summary>
        protected virtual string ADULTCODE { get { return "10"; } }
        protected virtual string CHILDCODE { get { return "8"; } }

        /// <summary>
        /// Builds one rate-plan notification for an entry: the single Rate covers the entry's dates
        /// and meal plan, BaseByGuestAmts lists one amount per adult count, and
        /// AdditionalGuestAmounts holds the extra-adult amount and one amount per child count. Each
        /// amount uses Price or PriceBeforeTax by TaxIncluded, plus FixedTax when FixedTaxIncluded;
        /// both flags must have values. Hotel fill prices stand in for missing counts.
        /// </summary>
        private HotelRatePlanType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            var rateMessage = new HotelRatePlanType();

            // DateTime.Today is the local date, so the plan start follows the server's clock at
            // build time.
            rateMessage.Start = DateTime.Today.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            rateMessage.End = SPECIFICRATEPLANENDDATE;
            rateMessage.CurrencyCode = chPMSInfo.Currency;
            rateMessage.RatePlanCode = chPMSInfo.Rate;
            rateMessage.RatePlanCodeType = "RatePlanCode";
            rateMessage.RatePlanNotifType = "New";

            rateMessage.SellableProducts = new SellableProductsTypeSellableProduct[1];
            rateMessage.SellableProducts[0] = new SellableProductsTypeSellableProduct();
            rateMessage.SellableProducts[0].GuestRoom = new GuestRoomType();
            rateMessage.SellableProducts[0].GuestRoom.Room = new GuestRoomTypeRoom();
            rateMessage.SellableProducts[0].GuestRoom.Room.RoomType = "Room";
            rateMessage.SellableProducts[0].GuestRoom.Room.RoomTypeCode = chPMSInfo.Room;

            rateMessage.Rates = new HotelRatePlanTypeRate[1];
            rateMessage.Rates[0] = new HotelRatePlanTypeRate();
            rateMessage.Rates[0].Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            rateMessage.Rates[0].End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            rateMessage.Rates[0].MealsIncluded = new RateUploadTypeMealsIncluded { MealPlanCodes = new[] { chPMSInfo.MealPlan } };
            // Placeholder holding one empty amount; it is replaced below only when at least one
            // adult amount is built.
            rateMessage.Rates[0].BaseByGuestAmts = new RateUploadTypeBaseByGuestAmt[1];
            rateMessage.Rates[0].BaseByGuestAmts[0] = new RateUploadTypeBaseByGuestAmt();

            var guestRateList = new List<RateUploadTypeBaseByGuestAmt>();
            var additionalRateList = new List<RateUploadTypeAdditionalGuestAmount>();

            //Precios para guests adultos
            #region Guest Adultos
            int minGuest = 0;

            // The adult range starts at the lowest priced adult count. MinAdults replaces it when
            // not lower, or when lower and a fill price covers the gap. Example: prices for 1 to 3
            // adults with MinAdults 2 give 2; MinAdults 0 without fill price keeps 1.
            if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                minGuest = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Min(y => y.OcupancyCount);

            if (chPMSInfo.MinAdults.HasValue)
            {
                if (chPMSInfo.MinAdults.Value >= minGuest || (chPMSInfo.MinAdults.Value < minGuest && _hotel.FillAdultPrice.HasValue))
                    minGuest = chPMSInfo.MinAdults.Value;
            }

            int maxGuest = 0;

            if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                maxGuest = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Max(y => y.OcupancyCount);

            // MaxAdults lowers the top freely but raises it only with a fill price. Example:
            // prices up to 3 adults and MaxAdults 4 keep 3 without fill price and give 4 with one.
            if (chPMSInfo.MaxAdults.HasValue)
            {
                if (chPMSInfo.MaxAdults.Value <= maxGuest || (chPMSInfo.MaxAdults.Value > maxGuest && _hotel.FillAdultPrice.HasValue))
                    maxGuest = chPMSInfo.MaxAdults.Value;
            }

            OccupancyPrice adultOccupancyPriceMin = null;

            // No adult amounts when the top is zero or below the bottom; otherwise each count in
            // range gets its price or the fill price, and counts with neither are left out.
            if ((maxGuest > 0) && (maxGuest >= minGuest))
            {
                for (int i = minGuest; i <= maxGuest; i++)
                {
                    adultOccupancyPriceMin = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == i);

                    if (adultOccupancyPriceMin != null || _hotel.FillAdultPrice.HasValue)
                    {
                        var guesRateType = new RateUploadTypeBaseByGuestAmt();
                        guestRateList.Add(guesRateType);

                        guesRateType.CurrencyCode = chPMSInfo.Currency;
                        guesRateType.NumberOfGuestsSpecified = true;
                        guesRateType.NumberOfGuests = i;
                        guesRateType.AgeQualifyingCode = ADULTCODE; //10 = ADT
                        guesRateType.AmountAfterTaxSpecified = true;

                        // Example of the four tax cases with Price 100, PriceBeforeTax 90 and
                        // FixedTax 5: both flags give 105, TaxIncluded alone 100, FixedTaxIncluded
                        // alone 95, neither 90.
                        if (adultOccupancyPriceMin != null)
                            guesRateType.AmountAfterTax = (chPMSInfo.TaxIncluded.Value) ? ((chPMSInfo.FixedTaxIncluded.Value) ? adultOccupancyPriceMin.Price + adultOccupancyPriceMin.FixedTax : adultOccupancyPriceMin.Price) : ((chPMSInfo.FixedTaxIncluded.Value) ? adultOccupancyPriceMin.PriceBeforeTax + adultOccupancyPriceMin.FixedTax : adultOccupancyPriceMin.PriceBeforeTax);
                        else
                            guesRateType.AmountAfterTax = _hotel.FillAdultPrice.Value;
                    }
                }
            }

            // An explicit ExtraAdult price for one guest is used as the extra-adult amount.
            // Without one, and unless ExtraAdults is false, the amount is derived as the adult
            // price at MaxAdults+1 minus the price at MaxAdults. Example: MaxAdults 2 with 2
            // adults at 100 and 3 adults at 130 gives 30.
            OccupancyPrice additionalAdultPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.ExtraAdult && x.OcupancyCount == 1);
            decimal amountSum = 0;
            OccupancyPrice maxAdultOccupancyPriceMin = null;

            if (additionalAdultPrice != null || (chPMSInfo.ExtraAdults ?? true))
            {
                if (additionalAdultPrice == null && chPMSInfo.MaxAdults.HasValue && (chPMSInfo.ExtraAdults ?? true))
                {
                    additionalAdultPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == chPMSInfo.MaxAdults.Value + 1); //Calculando el precio extra de adulto
                    maxAdultOccupancyPriceMin = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == chPMSInfo.MaxAdults.Value);
                }

                if (additionalAdultPrice != null || _hotel.FillAdultPrice.HasValue)
                {
                    decimal adultMaxValueGuest = 0;

                    if (maxAdultOccupancyPriceMin != null)
                        adultMaxValueGuest = (chPMSInfo.TaxIncluded.Value) ? ((chPMSInfo.FixedTaxIncluded.Value) ? maxAdultOccupancyPriceMin.Price + maxAdultOccupancyPriceMin.FixedTax : maxAdultOccupancyPriceMin.Price) : ((chPMSInfo.FixedTaxIncluded.Value) ? maxAdultOccupancyPriceMin.PriceBeforeTax + maxAdultOccupancyPriceMin.FixedTax : maxAdultOccupancyPriceMin.PriceBeforeTax);

                    // With an explicit ExtraAdult price, adultMaxValueGuest stays 0 and the whole
                    // price is sent; with no price at MaxAdults, the derived amount is the full
                    // price at MaxAdults+1.
                    if (additionalAdultPrice != null)
                    {
                        amountSum = ((chPMSInfo.TaxIncluded.Value) ? ((chPMSInfo.FixedTaxIncluded.Value) ? additionalAdultPrice.Price + additionalAdultPrice.FixedTax : additionalAdultPrice.Price) : ((chPMSInfo.FixedTaxIncluded.Value) ? additionalAdultPrice.PriceBeforeTax + additionalAdultPrice.FixedTax : additionalAdultPrice.PriceBeforeTax)) - adultMaxValueGuest;

                        if ((maxGuest > 0) && (maxGuest >= minGuest))
                        {
                            var additionalAmt = new RateUploadTypeAdditionalGuestAmount();

                            additionalAmt.AmountSpecified = true;
                            additionalAmt.Amount = amountSum;
                            additionalAmt.AgeQualifyingCode = ADULTCODE; //10 = ADT
                            additionalAmt.MaxAdditionalGuestsSpecified = true;
                            // MaxAdditionalGuests takes the bottom of the adult range, and the
                            // amount is added only when positive and the adult range is valid.
                            additionalAmt.MaxAdditionalGuests = minGuest;

                            if (additionalAmt.Amount > 0)
                                additionalRateList.Add(additionalAmt);
                        }
                    }
                }
            }
            #endregion

            //Precios para guests "CHD"
            #region Guest CHD...
            minGuest = 0;

            // The child range follows the adult rules, using MinChilds, MaxChilds and the child
            // fill price.
            if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Any())
                minGuest = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Min(y => y.OcupancyCount);

            if (chPMSInfo.MinChilds.HasValue)
            {
                if (chPMSInfo.MinChilds.Value >= minGuest || (chPMSInfo.MinChilds.Value < minGuest && _hotel.FillChildPrice.HasValue))
                    minGuest = chPMSInfo.MinChilds.Value;
            }

            maxGuest = 0;

            if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Any())
                maxGuest = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Max(y => y.OcupancyCount);

            if (chPMSInfo.MaxChilds.HasValue)
            {
                if (chPMSInfo.MaxChilds.Value <= maxGuest || (chPMSInfo.MaxChilds.Value > maxGuest && _hotel.FillChildPrice.HasValue))
                    maxGuest = chPMSInfo.MaxChilds.Value;
            }

            if ((maxGuest > 0) && (maxGuest >= minGuest))
            {
                OccupancyPrice childOccupancyPriceMin = null;
                decimal priorGuestAmount = 0;

                // Child amounts are incremental: the first count sends its full price, each later
                // one the rise over the last positive price, with drops sent as 0. Example: 20,
                // 35, 30 for 1 to 3 children give 20, 15, 0, and a fourth would still be compared
                // with 35. Fill-price counts send the fill value and leave priorGuestAmount
                // unchanged.
                for (int i = minGuest; i <= maxGuest; i++)
                {
                    childOccupancyPriceMin = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Child && x.OcupancyCount == i);

                    if (childOccupancyPriceMin != null || _hotel.FillChildPrice.HasValue)
                    {
                        RateUploadTypeAdditionalGuestAmount additionalAmt = new RateUploadTypeAdditionalGuestAmount();

                        additionalAmt.AmountSpecified = true;
                        additionalAmt.AgeQualifyingCode = CHILDCODE; //8 = CHD
                        additionalAmt.MaxAdditionalGuestsSpecified = true;
                        additionalAmt.MaxAdditionalGuests = i;

                        if (childOccupancyPriceMin != null)
                        {
                            decimal priceByGuestAmount = (chPMSInfo.TaxIncluded.Value) ? ((chPMSInfo.FixedTaxIncluded.Value) ? childOccupancyPriceMin.Price + childOccupancyPriceMin.FixedTax : childOccupancyPriceMin.Price) : ((chPMSInfo.FixedTaxIncluded.Value) ? childOccupancyPriceMin.PriceBeforeTax + childOccupancyPriceMin.FixedTax : childOccupancyPriceMin.PriceBeforeTax);
                            decimal guestAmount = (i == minGuest) ? priceByGuestAmount : (priceByGuestAmount - priorGuestAmount);

                            if (guestAmount < 0)
                                additionalAmt.Amount = 0;
                            else
                                additionalAmt.Amount = guestAmount;

                            if (additionalAmt.Amount > 0)
                                priorGuestAmount = priceByGuestAmount;
                        }
                        else
                        {
                            additionalAmt.Amount = _hotel.FillChildPrice.Value;
                        }

                        // Unlike the extra-adult amount, child entries are added even when their
                        // amount is 0.
                        additionalRateList.Add(additionalAmt);
                    }
                }
            }
            #endregion

            // Arrays are assigned only when non-empty, so a rate without child or extra-adult
            // prices carries no AdditionalGuestAmounts.
            if (guestRateList.Any()) rateMessage.Rates[0].BaseByGuestAmts = guestRateList.ToArray();
            if (additionalRateList.Any()) rateMessage.Rates[0].AdditionalGuestAmounts = additionalRateList.ToArray();

            return rateMessage;
        }

        /// <summary>
        /// Fills one additional-guest amount from a single occupancy price: count 1 sends the full
        /// price, higher counts the difference from priorGuestAmount. The age code is ADULTCODE for
        /// ExtraAdult prices and CHILDCODE for any other type. Example: count 2 priced 50 with
        /// prior 30 gives 20.
        /// </summary>
        private void FillAdditionalGuest(RateUploadTypeAdditionalGuestAmount additionalGuestAmt, decimal priorGuestAmount, OccupancyPrice occupation, ExportPMSInfo chPMSInfo)
        {
            decimal priceByGuestAmount = (chPMSInfo.TaxIncluded.Value) ? ((chPMSInfo.FixedTaxIncluded.Value) ? occupation.Price + occupation.FixedTax : occupation.Price) : ((chPMSInfo.FixedTaxIncluded.Value) ? occupation.PriceBeforeTax + occupation.FixedTax : occupation.PriceBeforeTax);
            decimal guestAmount = (occupation.OcupancyCount == 1) ? priceByGuestAmount : (priceByGuestAmount - priorGuestAmount);

            additionalGuestAmt.AmountSpecified = true;
            additionalGuestAmt.Amount = guestAmount;
            additionalGuestAmt.AgeQualifyingCode = (occupation.OcupancyType == EOcupancyType.ExtraAdult) ? ADULTCODE : CHILDCODE; //ADT or CHD
            additionalGuestAmt.MaxAdditionalGuestsSpecified = true;
            additionalGuestAmt.MaxAdditionalGuests = occupation.OcupancyCount;
        }

        /// <summary>
        /// Rule message header for one entry: dates from FromDate and ToDate, and room and rate
        /// codes with their code-type attributes only when present. All seven day flags are set,
        /// consistent with BuilParticularMessage rewriting each run's mask to 1111111.
        /// </summary>
        private OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage CreateGenericRuleMessageType(ExportPMSInfo chPMSInfo)
        {
            var ruleMessage = new OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage();

            ruleMessage.StatusApplicationControl = new StatusApplicationControlType();
            ruleMessage.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            ruleMessage.StatusApplicationControl.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(chPMSInfo.Room))
            {
                ruleMessage.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
                ruleMessage.StatusApplicationControl.InvCodeApplication = "InvCode";
            }
            if (!string.IsNullOrEmpty(chPMSInfo.Rate))
            {
                ruleMessage.StatusApplicationControl.RatePlanCode = chPMSInfo.Rate;
                ruleMessage.StatusApplicationControl.RatePlanCodeType = "RatePlanCode";
            }

            ruleMessage.StatusApplicationControl.MonSpecified = true;
            ruleMessage.StatusApplicationControl.Mon = true;
            ruleMessage.StatusApplicationControl.TueSpecified = true;
            ruleMessage.StatusApplicationControl.Tue = true;
            ruleMessage.StatusApplicationControl.WedsSpecified = true;
            ruleMessage.StatusApplicationControl.Weds = true;
            ruleMessage.StatusApplicationControl.ThurSpecified = true;
            ruleMessage.StatusApplicationControl.Thur = true;
            ruleMessage.StatusApplicationControl.FriSpecified = true;
            ruleMessage.StatusApplicationControl.Fri = true;
            ruleMessage.StatusApplicationControl.SatSpecified = true;
            ruleMessage.StatusApplicationControl.Sat = true;
            ruleMessage.StatusApplicationControl.SunSpecified = true;
            ruleMessage.StatusApplicationControl.Sun = true;

            return ruleMessage;
        }

        /// <summary>
        /// Starts an inventory request. A fresh GUID is returned through channelMessageId and its
        /// ToHex form becomes TransactionIdentifier, which SendParticularData uses as the request
        /// key. POS carries a fixed agent sine plus the hotel's communication user and password;
        /// the Inventories header holds the chain and hotel codes, and its entries are set later.
        /// </summary>
        protected OTA_HotelInvCountNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            var message = new OTA_HotelInvCountNotifRQ();

            channelMessageId = Guid.NewGuid();

            message.TransactionIdentifier = channelMessageId.ToHex();

            message.POS = new SourceType2[1];
            message.POS[0] = new SourceType2();

            message.POS[0].AgentSine = "ALMEVO";

            message.POS[0].RequestorID = new SourceTypeRequestorID2
            {
                Type = "10",
                ID = _hotel.CommunicationUser,
                MessagePassword = _hotel.CommunicationPassword
            };

            // decimal(10, 0, 0, false, 1) is 10 scaled by one decimal place, that is 1.0.
            message.Version = new decimal(10, 0, 0, false, 1);

            message.Inventories = new InvCountType
            {
                ChainCode = _hotel.ChannelHotelChainCode,
                HotelCode = _hotel.ChannelHotelCode
            };

            return message;
        }

        /// <summary>
        /// Same header as CreateAvailabilityMessage for booking-rule requests; RuleMessages
        /// receives its entries in SendParticularData.
        /// </summary>
        protected OTA_HotelBookingRuleNotifRQ CreateRestrictionsMessage(out Guid channelMessageId)
        {
            var message = new OTA_HotelBookingRuleNotifRQ();

            channelMessageId = Guid.NewGuid();

            message.TransactionIdentifier = channelMessageId.ToHex();

            message.POS = new SourceType1[1];
            message.POS[0] = new SourceType1();

            message.POS[0].AgentSine = "ALMEVO";

            message.POS[0].RequestorID = new SourceTypeRequestorID1
            {
                Type = "10",
                ID = _hotel.CommunicationUser,
                MessagePassword = _hotel.CommunicationPassword
            };

            message.Version = new decimal(10, 0, 0, false, 1);

            message.RuleMessages = new OTA_HotelBookingRuleNotifRQRuleMessages
            {
                ChainCode = _hotel.ChannelHotelChainCode,
                HotelCode = _hotel.ChannelHotelCode
            };

            return message;
        }

        /// <summary>
        /// Same header again for rate-plan requests; RatePlans is filled in SendParticularData.
        /// </summary>
        protected OTA_HotelRatePlanNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            var message = new OTA_HotelRatePlanNotifRQ();

            channelMessageId = Guid.NewGuid();

            message.TransactionIdentifier = channelMessageId.ToHex();

            message.POS = new SourceType[1];
            message.POS[0] = new SourceType();

            message.POS[0].AgentSine = "ALMEVO";

            message.POS[0].RequestorID = new SourceTypeRequestorID
            {
                Type = "10",
                ID = _hotel.CommunicationUser,
                MessagePassword = _hotel.CommunicationPassword
            };

            message.Version = new decimal(10, 0, 0, false, 1);

            message.RatePlans = new OTA_HotelRatePlanNotifRQRatePlans
            {
                ChainCode = _hotel.ChannelHotelChainCode,
                HotelCode = _hotel.ChannelHotelCode
            };

            return message;
        }

        /// <summary>
        /// Marks the export request as sent to the channel.
        /// </summary>
        protected override void SetSendProcessState()
        {
            InformedRequestStatus = EExportRequestStatus.SendToChannel;
        }

        protected override void SendExportResultMail()
        {
            base.SendExportResultMail();
        }

        /// <summary>
        /// FillExportMessageInformation must run first so the ChannelMessage records gathered in
        /// ExportMessageInformation reach UpdateChannelMessageExportedData.
        /// </summary>
        protected override void UpdateExportedData()
        {
            GeneralLog.TraceVerbose("Entro al UpdateExportedData");
            FillExportMessageInformation();
            ManagePMSExportedData exportedData = new ManagePMSExportedData();
            exportedData.UpdateChannelMessageExportedData(ExportMessageInformation);
        }

        /// <summary>
        /// Groups rate-plan entries like the other Analyze methods, with
        /// AvailStatusRegimenMessageKey as the inner key; each entry becomes its own rate plan,
        /// without merging.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> rateMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<HotelRatePlanType>> rateMessagesByMealPlan = null;
            List<HotelRatePlanType> rateMessages = null;
            HotelRatePlanType rateMessageTemp = null;
            string roomRateKey = string.Empty;

            foreach (ExportPMSInfo cPMS in elementPMSByPeriod)
            {
                roomRateKey = cPMS.AvailStatusRoomRateKey;

                if (exportPeriodList != null)
                    roomRateKey = cPMS.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, cPMS.FromDate.Value);

                rateMessagesByRoomRate.TryGetValue(roomRateKey, out rateMessagesByMealPlan);

                if (rateMessagesByMealPlan == null)
                {
                    rateMessagesByMealPlan = new Dictionary<string, List<HotelRatePlanType>>();
                    rateMessagesByRoomRate.Add(roomRateKey, rateMessagesByMealPlan);
                }

                rateMessagesByMealPlan.TryGetValue(cPMS.AvailStatusRegimenMessageKey, out rateMessages);

                if (rateMessages == null)
                {
                    rateMessages = new List<HotelRatePlanType>();
                    rateMessagesByMealPlan.Add(cPMS.AvailStatusRegimenMessageKey, rateMessages);
                }

                rateMessageTemp = CreateGenericRateMessageType(cPMS);
                rateMessages.Add(rateMessageTemp);
            }
        }

        /// <summary>
        /// The one-day ranges match CreateGenericAvailStatusMessageType, which writes only a Start
        /// date, so each inventory entry stands for exactly one day and availability gets no period
        /// merging.
        /// </summary>
        protected List<ExportPMSInfo> GetExportPMSInfoByDay(List<ExportPMSInfo> elementList)
        {
            //Genero una copia de los datos pero con el rango de fechas en el mismo dia;
            var result = new List<ExportPMSInfo>();

            foreach (ExportPMSInfo cPMSInfo in elementList)
            {
                ExportPMSInfo rangeExportPMSInfo = cPMSInfo.Clone();
                rangeExportPMSInfo.FromDate = cPMSInfo.Date;
                rangeExportPMSInfo.ToDate = cPMSInfo.Date;
                result.Add(rangeExportPMSInfo);
            }

            return result;
        }

        #endregion

        #region Overrides sobre el proceso de Exportacion

        /// <summary>
        /// Builds and queues every request for this export. It derives the optional period lists,
        /// walks _exportPMSDataByRoom to fill three two-level dictionaries (room-rate key, then
        /// message key), chunks each room-rate group into requests of at most the configured size,
        /// and registers each with a ChannelMessage and an ExternalRequest. With nothing to send,
        /// externalResponse stays true and error stays empty.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            externalResponse = true;
            error = string.Empty;

            List<ExportPMSInfo> elementPMSByPeriod = null;

            var availStatusMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<BaseInvCountType>>>();
            var ruleMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>>();
            var rateMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<HotelRatePlanType>>>();

            Guid originalMessageId;
            List<ExportPeriodDefinition> availabilityExportPeriodList = null;
            List<ExportPeriodDefinition> priceExportPeriodList = null;
            List<ExportPeriodDefinition> restrictionExportPeriodList = null;

            // A list exists only for a positive day count; a null list makes the Analyze helpers
            // key by room-rate alone.
            if (AvailabilityPeriodDaysCount > 0)
            {
                GeneralLog.TraceVerbose("AvailabilityPeriodDaysCount={0}", AvailabilityPeriodDaysCount.ToString());
                availabilityExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(AvailabilityPeriodDaysCount, availabilityExportPeriodList);
            }

            if (PricePeriodDaysCount > 0)
            {
                GeneralLog.TraceVerbose("PricePeriodDaysCount={0}", PricePeriodDaysCount.ToString());
                priceExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(PricePeriodDaysCount, priceExportPeriodList);
            }

            if (RestrictionPeriodDaysCount > 0)
            {
                GeneralLog.TraceVerbose("RestrictionPeriodDaysCount={0}", RestrictionPeriodDaysCount.ToString());
                restrictionExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(RestrictionPeriodDaysCount, restrictionExportPeriodList);
            }

            // Each room's ExportData is visited once, and the three kinds of data read different
            // stores within it.
            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData exportData in _exportPMSDataByRoom.Values)
                {
                    // Prices come from the meal-plan dictionaries only, and only days with a
                    // non-empty price list are grouped by period.
                    if (exportData.RoomRateData != null && exportData.RoomRateRegimenData.Values.Any())
                    {
                        foreach (var exportRateData in exportData.RoomRateRegimenData.Values)
                            foreach (var exportMealPlanData in exportRateData.Values)
                            {
                                elementPMSByPeriod = GetExportPMSInfoByPeriod(exportMealPlanData.Values.Where(x => x.Price != null && x.Price.Any()).ToList(), priceExportPeriodList, EDataUpdateType.RPRates);
                                AnalyzeIncludeOnRateMessage(elementPMSByPeriod, rateMessagesByRoomRate, EDataUpdateType.RPRates, priceExportPeriodList);
                            }
                    }

                    // Room-level availability is sent per day, skipping days with no availability
                    // value.
                    if (exportData.RoomData != null && exportData.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        elementPMSByPeriod = GetExportPMSInfoByDay(exportData.RoomData.Values.Where(x => x.Availability.HasValue).ToList());
                        IncludeAvailabilityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate, availabilityExportPeriodList);
                    }

                    // Rate-level data yields per-day availability and the seven restriction
                    // concepts.
                    if (exportData.RoomRateData != null && exportData.RoomRateData.Values.Any())
                    {
                        foreach (var dataByRate in exportData.RoomRateData.Values)
                        {
                            #region avails por rate

                            elementPMSByPeriod = GetExportPMSInfoByDay(dataByRate.Values.Where(x => x.Availability.HasValue).ToList());
                            IncludeAvailabilityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate, availabilityExportPeriodList);

                            #endregion

                            #region restricciones

                            // Restriction concepts run in this order: the three closes create
                            // their own messages, then arrival max and min share one message, then
                            // stay-through max and min share another, because
                            // AnalyzeIncludeOnRestrictionsMessage reuses LOS messages by
                            // indicator. Each pass keeps only entries with that concept's value
                            // set.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(dataByRate.Values.Where(x => x.Close.HasValue).ToList(),
                                                restrictionExportPeriodList, EDataUpdateType.RPClosed);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPClosed, restrictionExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(dataByRate.Values.Where(x => x.CloseArrival.HasValue).ToList(),
                                                restrictionExportPeriodList, EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPArriveClosed, restrictionExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(dataByRate.Values.Where(x => x.CloseDeparture.HasValue).ToList(),
                                                restrictionExportPeriodList, EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPDepartureClosed, restrictionExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(dataByRate.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(),
                                                restrictionExportPeriodList, EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPArriveMaxNights, restrictionExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(dataByRate.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(),
                                                restrictionExportPeriodList, EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPArriveMinNights, restrictionExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(dataByRate.Values.Where(x => x.MaxLOS.HasValue).ToList(),
                                                restrictionExportPeriodList, EDataUpdateType.RPMaxNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPMaxNights, restrictionExportPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(dataByRate.Values.Where(x => x.MinLOS.HasValue).ToList(),
                                                restrictionExportPeriodList, EDataUpdateType.RPMinNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPMinNights, restrictionExportPeriodList);

                            #endregion
                        }
                    }
                }
            }

            #region armado de sendAvailabilityMessage

            // Each room-rate group is chunked on its own, so entries from different groups never
            // share a request.
            if (availStatusMessagesByRoomRate.Values != null && availStatusMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                GeneralLog.TraceVerbose("Hay datos de disponibilidad, a enviar ");
                AvailabilityMessageInformation availabilityMessageInformation = null;
                int quantityByMessage = 0;
                GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", MaxMessageAvailabilityElementCount.ToString());

                foreach (Dictionary<string, List<BaseInvCountType>> availabilityInfoByMealPlans in availStatusMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    // The counter and the open request reset for every group.
                    quantityByMessage = 0;
                    availabilityMessageInformation = null;
                    List<BaseInvCountType> messagesByMessage = new List<BaseInvCountType>();

                    foreach (List<BaseInvCountType> allocationMessages in availabilityInfoByMealPlans.Values.Where(x => x.Any()))
                    {
                        foreach (BaseInvCountType availStatusMessage in allocationMessages)
                        {
                            quantityByMessage++;

                            if (availabilityMessageInformation == null)
                            {
                                availabilityMessageInformation = new AvailabilityMessageInformation();
                                availabilityMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out originalMessageId);

                                // Each ChannelMessage is created with ExportState Fail and listed
                                // in MessagesIncluded before anything is sent.
                                availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage()
                                {
                                    ChannelMessageId = originalMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((OTA_HotelInvCountNotifRQ)availabilityMessageInformation.AvailabilityMessage).TransactionIdentifier,
                                    ExportState = EChannelExportState.Fail
                                };

                                ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);
                                // The ExternalRequest is keyed by the transaction identifier and
                                // carries the post type that SendMessageToChannel uses to pick
                                // payload, URL and timeout.
                                ExternalRequestListByIdentifier.Add(availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest
                                {
                                    Identifier = availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                    RequestMessage = availabilityMessageInformation
                                });

                                messagesByMessage = new List<BaseInvCountType>();
                            }

                            messagesByMessage.Add(availStatusMessage);

                            // At the limit the collected entries go into the request and the next
                            // entry starts a new one. Example: 25 entries with a limit of 10 give
                            // requests of 10, 10 and 5.
                            if (quantityByMessage == MaxMessageAvailabilityElementCount)
                            {
                                ((OTA_HotelInvCountNotifRQ)availabilityMessageInformation.AvailabilityMessage).Inventories.Inventory = messagesByMessage.ToArray();
                                availabilityMessageInformation = null;
                                quantityByMessage = 0;
                                // ToArray already copied the list, so clearing it leaves the
                                // request just filled intact.
                                messagesByMessage.Clear();
                            }
                        }
                    }

                    // Leftover entries go into the open request; the creation branch below runs
                    // only when no request is open.
                    if (messagesByMessage.Any())
                    {
                        if (availabilityMessageInformation == null)
                        {
                            availabilityMessageInformation = new AvailabilityMessageInformation();
                            availabilityMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out originalMessageId);

                            availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = originalMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((OTA_HotelInvCountNotifRQ)availabilityMessageInformation.AvailabilityMessage).TransactionIdentifier,
                                ExportState = EChannelExportState.Fail
                            };

                            ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);
                            ExternalRequestListByIdentifier.Add(availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest
                            {
                                Identifier = availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                RequestMessage = availabilityMessageInformation
                            });
                        }

                        ((OTA_HotelInvCountNotifRQ)availabilityMessageInformation.AvailabilityMessage).Inventories.Inventory = messagesByMessage.ToArray();
                    }
                }
            }

            #endregion

            #region armado de sendRestrictionMessage

            // Booking-rule requests follow the same chunking, limited by
            // MaxMessageRestrictionsElementCount.
            if (ruleMessagesByRoomRate.Values != null && ruleMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                GeneralLog.TraceVerbose("Hay datos de  restricciones");
                GeneralLog.TraceVerbose("MaxMessageRestrictionsElementCount={0}", MaxMessageRestrictionsElementCount.ToString());
                RestrictionMessageInformation restrictionMessageInformation = null;
                int quantityByMessage = 0;

                foreach (Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>> ruleInfoByMealPlans in ruleMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    quantityByMessage = 0;
                    restrictionMessageInformation = null;
                    List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage> messagesByMessage = new List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>();

                    foreach (List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage> rules in ruleInfoByMealPlans.Values.Where(x => x.Any()))
                    {
                        foreach (OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage rule in rules)
                        {
                            quantityByMessage++;

                            if (restrictionMessageInformation == null)
                            {
                                restrictionMessageInformation = new RestrictionMessageInformation();
                                restrictionMessageInformation.RestrictionMessage = CreateRestrictionsMessage(out originalMessageId);

                                restrictionMessageInformation.RestrictionChannelMessage = new ChannelMessage()
                                {
                                    ChannelMessageId = originalMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((OTA_HotelBookingRuleNotifRQ)restrictionMessageInformation.RestrictionMessage).TransactionIdentifier,
                                    ExportState = EChannelExportState.Fail
                                };

                                ExportMessageInformation.MessagesIncluded.Add(restrictionMessageInformation.RestrictionChannelMessage);
                                ExternalRequestListByIdentifier.Add(restrictionMessageInformation.RestrictionChannelMessage.MessageIdentifier, new ExternalRequest
                                {
                                    Identifier = restrictionMessageInformation.RestrictionChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.RestrictionsUpdateRQ,
                                    RequestMessage = restrictionMessageInformation
                                });

                                messagesByMessage = new List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>();
                            }

                            messagesByMessage.Add(rule);

                            if (quantityByMessage == MaxMessageRestrictionsElementCount)
                            {
                                ((OTA_HotelBookingRuleNotifRQ)restrictionMessageInformation.RestrictionMessage).RuleMessages.RuleMessage = messagesByMessage.ToArray();
                                restrictionMessageInformation = null;
                                quantityByMessage = 0;
                                messagesByMessage.Clear();
                            }
                        }
                    }

                    if (messagesByMessage.Any())
                    {
                        if (restrictionMessageInformation == null)
                        {
                            restrictionMessageInformation = new RestrictionMessageInformation();
                            restrictionMessageInformation.RestrictionMessage = CreateRestrictionsMessage(out originalMessageId);

                            restrictionMessageInformation.RestrictionChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = originalMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((OTA_HotelBookingRuleNotifRQ)restrictionMessageInformation.RestrictionMessage).TransactionIdentifier,
                                ExportState = EChannelExportState.Fail
                            };

                            ExportMessageInformation.MessagesIncluded.Add(restrictionMessageInformation.RestrictionChannelMessage);
                            ExternalRequestListByIdentifier.Add(restrictionMessageInformation.RestrictionChannelMessage.MessageIdentifier, new ExternalRequest
                            {
                                Identifier = restrictionMessageInformation.RestrictionChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = ChannelComunicationBase.EPostType.RestrictionsUpdateRQ,
                                RequestMessage = restrictionMessageInformation
                            });
                        }

                        ((OTA_HotelBookingRuleNotifRQ)restrictionMessageInformation.RestrictionMessage).RuleMessages.RuleMessage = messagesByMessage.ToArray();
                    }
                }
            }

            #endregion

            #region armado de sendPriceMessage

            // Rate-plan requests follow the same chunking, limited by MaxMessagePriceElementCount.
            if (rateMessagesByRoomRate.Values != null && rateMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                GeneralLog.TraceVerbose("Hay datos de  precios");
                PriceMessageInformation priceMessageInformation = null;
                int quantityByMessage = 0;

                foreach (Dictionary<string, List<HotelRatePlanType>> pricesInfoByMealPlans in rateMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    quantityByMessage = 0;
                    priceMessageInformation = null;
                    List<HotelRatePlanType> messagesByMessage = new List<HotelRatePlanType>();

                    foreach (List<HotelRatePlanType> rates in pricesInfoByMealPlans.Values.Where(x => x.Any()))
                    {
                        foreach (HotelRatePlanType rate in rates)
                        {
                            quantityByMessage++;

                            if (priceMessageInformation == null)
                            {
                                priceMessageInformation = new PriceMessageInformation();
                                priceMessageInformation.PriceMessage = CreatePricesMessage(out originalMessageId);

                                priceMessageInformation.PriceChannelMessage = new ChannelMessage()
                                {
                                    ChannelMessageId = originalMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).TransactionIdentifier,
                                    ExportState = EChannelExportState.Fail
                                };

                                ExportMessageInformation.MessagesIncluded.Add(priceMessageInformation.PriceChannelMessage);
                                ExternalRequestListByIdentifier.Add(priceMessageInformation.PriceChannelMessage.MessageIdentifier, new ExternalRequest
                                {
                                    Identifier = priceMessageInformation.PriceChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.RateUpdateRQ,
                                    RequestMessage = priceMessageInformation
                                });

                                messagesByMessage = new List<HotelRatePlanType>();
                            }

                            messagesByMessage.Add(rate);

                            if (quantityByMessage == MaxMessagePriceElementCount)
                            {
                                ((OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).RatePlans.RatePlan = messagesByMessage.ToArray();
                                priceMessageInformation = null;
                                quantityByMessage = 0;
                                messagesByMessage.Clear();
                            }
                        }
                    }

                    if (messagesByMessage.Any())
                    {
                        if (priceMessageInformation == null)
                        {
                            priceMessageInformation = new PriceMessageInformation();
                            priceMessageInformation.PriceMessage = CreatePricesMessage(out originalMessageId);

                            priceMessageInformation.PriceChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = originalMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).TransactionIdentifier,
                                ExportState = EChannelExportState.Fail
                            };

                            ExportMessageInformation.MessagesIncluded.Add(priceMessageInformation.PriceChannelMessage);
                            ExternalRequestListByIdentifier.Add(priceMessageInformation.PriceChannelMessage.MessageIdentifier, new ExternalRequest
                            {
                                Identifier = priceMessageInformation.PriceChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = ChannelComunicationBase.EPostType.RateUpdateRQ,
                                RequestMessage = priceMessageInformation
                            });
                        }

                        ((OTA_HotelRatePlanNotifRQ)priceMessageInformation.PriceMessage).RatePlans.RatePlan = messagesByMessage.ToArray();
                    }
                }
            }

            #endregion

            // Requests go out only when at least one was registered, and the result of
            // CallExternalMethodAsync becomes the return value.
            if (ExternalRequestListByIdentifier != null && ExternalRequestListByIdentifier.Any())
            {
                GeneralLog.TraceVerbose("Hay datos para enviar a Idiso ");
                GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", MaxMessageAvailabilityElementCount.ToString());
                GeneralLog.TraceVerbose("MaxMessageRestrictionsElementCount={0}", MaxMessageRestrictionsElementCount.ToString());
                GeneralLog.TraceVerbose("MaxMessagePriceElementCount={0}", MaxMessagePriceElementCount.ToString());
                GeneralLog.TraceVerbose("Messages to send = {0}", ExternalRequestListByIdentifier.Count.ToString());

                externalResponse = CallExternalMethodAsync();
            }

            return externalResponse;
        }

        protected override int GetCommunicationRetry()
        {
            return MaxCommunicationRetry;
        }

        protected override int GetExternalAsyncQuantity()
        {
            return IdisoAsyncQuantity;
        }

        /// <summary>
        /// One timeout for the whole batch: the largest per-kind timeout plus the general async
        /// margin. Example: 30, 60 and 45 with a margin of 10 give 70.
        /// </summary>
        protected override int GetExternalAsyncTimeout()
        {
            return Math.Max(Math.Max(AvailabilityTimeOut, PricesTimeOut), RestrictionsTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
        }

        /// <summary>
        /// Sends one registered request; the post type selects the payload cast, URL, timeout and
        /// the label used in error lists. On ECode.None with a non-empty body the response is
        /// analyzed; a communication failure goes to communicationList and a rejected response to
        /// errorList. ECode.None with an empty body is returned unchanged, with nothing listed.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            CommunicatorPost httpClient = new CommunicatorPost();

            string originalRequest = string.Empty;
            string url = string.Empty;
            // The availability label is the default, so an unmatched post type is listed under
            // availability.
            string tupleIdentifier = "OTA_HotelInvCountNotifRQ";

            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                originalRequest = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                url = UrlIdisoSendExportAvailability;
                httpClient.Timeout = AvailabilityTimeOut;
                tupleIdentifier = "OTA_HotelInvCountNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                originalRequest = SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage, externalRequest.PostType);
                url = UrlIdisoSendExportPrices;
                httpClient.Timeout = PricesTimeOut;
                tupleIdentifier = "OTA_HotelRatePlanNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                originalRequest = SerializeObject(((RestrictionMessageInformation)externalRequest.RequestMessage).RestrictionMessage, externalRequest.PostType);
                url = UrlIdisoSendExportRestrictions;
                httpClient.Timeout = RestrictionsTimeOut;
                tupleIdentifier = "OTA_HotelBookingRuleNotifRQ";
            }

            ECode successful = ECode.None;
            string description = string.Empty;
            string rawResponse = null;

            AddExternalInvoquedCall(httpClient);

            httpClient.Call(url, originalRequest, externalRequest.Identifier, messagePosition, out rawResponse, out description, out successful);

            // The analysis result replaces ECode.None only when the transport succeeded and
            // returned a body.
            if (successful == ECode.None && !string.IsNullOrEmpty(rawResponse))
            {
                //La comunicacion con el hotel fue exitosa, por lo tanto analizo la respuesta del hotel para ver si fue aceptada con o sin errores, o rechazada
                successful = AnalizeChannelResponse(externalRequest, rawResponse, errorList, communicationList, warningList);
            }
            else if (successful == ECode.ChannelComunication)
            {
                communicationList.Add(Tuple.Create(tupleIdentifier, description));
            }
            else if (successful == ECode.ChannelResponse)
            {
                errorList.Add(Tuple.Create(tupleIdentifier, description));
            }

            return successful;
        }

        /// <summary>
        /// Unimos los errores de Availabilities Restricciones y Precios
        /// </summary>
        /// <returns></returns>
        protected override string GetErrors()
        {
            string description = string.Empty;

            // Merges response errors and communication failures into Availability, Restrictions
            // and Prices sections in that order. Distinct drops repeated label-text pairs, blank
            // texts are skipped, and sections are joined with <br></br>. Returns an empty string
            // when nothing was recorded.
            var lstAllErrors = new List<Tuple<string, string>>();
            lstAllErrors.AddRange(ErrorListAll);
            lstAllErrors.AddRange(ComunicationListAll);

            var allErrorsByChannel = new List<string>();

            if (lstAllErrors.Any(x => x.Item1 == "OTA_HotelInvCountNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                allErrorsByChannel.Add("Availability:<br></br>" + string.Join("<br></br>", lstAllErrors.Where(x => x.Item1 == "OTA_HotelInvCountNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(y => y.Item2.Trim())));

            if (lstAllErrors.Any(x => x.Item1 == "OTA_HotelBookingRuleNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                allErrorsByChannel.Add("Restrictions:<br></br>" + string.Join("<br></br>", lstAllErrors.Where(x => x.Item1 == "OTA_HotelBookingRuleNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(y => y.Item2.Trim())));

            if (lstAllErrors.Any(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                allErrorsByChannel.Add("Prices:<br></br>" + string.Join("<br></br>", lstAllErrors.Where(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(y => y.Item2.Trim())));

            if (allErrorsByChannel.Any())
                description = string.Join("<br></br>", allErrorsByChannel.Select(x => x.Trim()));

            return description;
        }

        /// <summary>
        /// Routes the deserialized response to the checker for its post type; any other post type
        /// yields ECode.None.
        /// </summary>
        protected override ECode AnalizeParticularChannelResponse(object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode successful = ECode.None;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                successful = AnalizeAvailabilityChannelResponse(responseObj, "OTA_HotelInvCountNotifRQ", errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                successful = AnalizePriceChannelResponse(responseObj, "OTA_HotelRatePlanNotifRQ", errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                successful = AnalizeRestrictionsChannelResponse(responseObj, "OTA_HotelBookingRuleNotifRQ", errorList, communicationList, warningList);
            }

            return successful;
        }

        /// <summary>
        /// Classifies a rate-plan response. Success with no errors gives ECode.None and copies
        /// warnings as Code Value text. Errors go to errorList as ECode.ChannelResponse, formatted
        /// as Code - Value. A null or unrecognized response is listed as a communication problem
        /// but returns ECode.ChannelResponse.
        /// </summary>
        protected virtual ECode AnalizePriceChannelResponse(object retrievalResponse, string tupleIdentifier,
            List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode successful = ECode.None;

            OTA_HotelRatePlanNotifRS objReturn = null;

            if (retrievalResponse != null)
            {
                objReturn = retrievalResponse as OTA_HotelRatePlanNotifRS;
            }

            if ((objReturn != null) && (objReturn.Success != null) && (objReturn.Errors == null || !objReturn.Errors.Any()))
            {
                successful = ECode.None;

                if (objReturn.Warnings != null && objReturn.Warnings.Any())
                {
                    warningList.AddRange(objReturn.Warnings.Distinct().Select(x => x.Code + " " + x.Value));
                }
            }
            else if ((objReturn != null) && (objReturn.Errors != null && objReturn.Errors.Any()))
            {
                // A single CommunicationError code moves every error of the response to
                // communicationList and returns ECode.ChannelComunication.
                if (objReturn.Errors.Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(objReturn.Errors.Distinct().Select(x => Tuple.Create(tupleIdentifier, (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    successful = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(objReturn.Errors.Distinct().Select(x => Tuple.Create(tupleIdentifier, (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    successful = ECode.ChannelResponse;
                }
            }
            else
            {
                communicationList.Add(Tuple.Create(tupleIdentifier, "Not found SuccessType element on message"));
                successful = ECode.ChannelResponse;
            }

            return successful;
        }

        /// <summary>
        /// Same rules as AnalizePriceChannelResponse, reading the response as
        /// MessageAcknowledgementType; anything that is not one falls to the last branch.
        /// </summary>
        protected virtual ECode AnalizeRestrictionsChannelResponse(object retrievalResponse, string tupleIdentifier,
            List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode successful = ECode.None;

            MessageAcknowledgementType objReturn = null;

            if (retrievalResponse != null)
            {
                objReturn = retrievalResponse as MessageAcknowledgementType;
            }

            if ((objReturn != null) && (objReturn.Success != null) && (objReturn.Errors == null || !objReturn.Errors.Any()))
            {
                successful = ECode.None;

                if (objReturn.Warnings != null && objReturn.Warnings.Any())
                {
                    warningList.AddRange(objReturn.Warnings.Distinct().Select(x => x.Code + " " + x.Value));
                }
            }
            else if ((objReturn != null) && (objReturn.Errors != null && objReturn.Errors.Any()))
            {
                if (objReturn.Errors.Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(objReturn.Errors.Distinct().Select(x => Tuple.Create(tupleIdentifier, (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    successful = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(objReturn.Errors.Distinct().Select(x => Tuple.Create(tupleIdentifier, (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    successful = ECode.ChannelResponse;
                }
            }
            else
            {
                communicationList.Add(Tuple.Create(tupleIdentifier, "Not found SuccessType element on message"));
                successful = ECode.ChannelResponse;
            }

            return successful;
        }

        /// <summary>
        /// Same rules for inventory responses read as OTA_HotelInvCountNotifRS.
        /// </summary>
        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, string tupleIdentifier,
            List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode sucessful = ECode.None;

            OTA_HotelInvCountNotifRS objReturn = null;

            if (retrievalResponse != null)
            {
                objReturn = retrievalResponse as OTA_HotelInvCountNotifRS;
            }

            if ((objReturn != null) && (objReturn.Success != null) && (objReturn.Errors == null || !objReturn.Errors.Any()))
            {
                sucessful = ECode.None;

                if (objReturn.Warnings != null && objReturn.Warnings.Any())
                {
                    warningList.AddRange(objReturn.Warnings.Distinct().Select(x => x.Code + " " + x.Value));
                }
            }
            else if ((objReturn != null) && (objReturn.Errors != null && objReturn.Errors.Any()))
            {
                if (objReturn.Errors.Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(objReturn.Errors.Distinct().Select(x => Tuple.Create(tupleIdentifier, (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    sucessful = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(objReturn.Errors.Distinct().Select(x => Tuple.Create(tupleIdentifier, (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
                    sucessful = ECode.ChannelResponse;
                }
            }
            else
            {
                communicationList.Add(Tuple.Create(tupleIdentifier, "Not found SuccessType element on message"));
                sucessful = ECode.ChannelResponse;
            }

            return sucessful;
        }

        /// <summary>
        /// Pending data is gathered by the finder method it calls, with no channel-specific filter
        /// added here.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindAlmeVoDataToExport();
        }

        #endregion
    }
}
