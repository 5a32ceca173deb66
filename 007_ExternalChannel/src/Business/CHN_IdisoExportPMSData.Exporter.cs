/*
 * Sends a hotel's availability, booking restrictions and rate plans to an external channel as OTA
 * XML requests wrapped in SOAP envelopes. The constructor resolves endpoints, timeouts and limits
 * from the hotel record, using the channel defaults as fallback. OptimizePMSDataInformation
 * removes repeated availability items and normalises plan codes. BuilParticularMessage then splits
 * weekday-masked ranges and merges every item, day by day, into the per-room store
 * _exportPMSDataByRoom. SendParticularData reads that store, builds InvCount, BookingRule and
 * RatePlan requests and posts them in that order, turning replies into success flags or a
 * ChannelResponseException. The serialisation overrides produce and parse the SOAP payloads, and
 * the length-of-stay helpers build query candidates and delete records for three generated type
 * families.
 */
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using IdisoMessages.Idiso;
using AlmeVo.Contracts;
using AlmeVo.DataAnnotations;
using GalreNex;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Formatting = Newtonsoft.Json.Formatting;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific subclass of ExportPMSDataGeneral that supplies its steps as overrides.
    /// State passed between the steps lives in inherited members: PMSDataInformation holds queued
    /// items, _exportPMSDataByRoom holds per-room day data, DataToExport lists the split items and
    /// ExportMessageInformation collects the per-message send records.
    /// </summary>
    public class CHN_IdisoExportPMSData : ExportPMSDataGeneral
    {
        #region Constants

        const int DELETELOS = 0;
        /// <summary>
        /// Fixed End written on every rate plan by CreateGenericRateMessageType. The plan is
        /// announced from today up to this constant, while each Rate inside it carries the period's
        /// own Start and End.
        /// </summary>
        protected const string SPECIFICRATEPLANENDDATE = "2099-12-31";
        #endregion
        #region Propertys

        /// <summary>
        /// Availability endpoint passed to HTTPPost. The constructor prefers the hotel's
        /// SendAvailability URL and uses the default configuration when that URL is missing or
        /// empty.
        /// </summary>
        protected string UrlIdisoSendExportAvailability
        {
            get;
            set;
        }
        /// <summary>
        /// Timeout for availability posts. It is the hotel's AvailabilityTimeOut when set,
        /// otherwise the default TimeOutExportAvailability.
        /// </summary>
        protected int AvailabilityTimeOut
        {
            get;
            set;
        }
        /// <summary>
        /// Comes from the hotel's MaxAvailElementCount, or from the default
        /// AvailabilityMessageElementCount when the hotel has none.
        /// </summary>
        protected int MaxMessageAvailabilityElementCount
        {
            get;
            set;
        }
        /// <summary>
        /// Comes from the hotel's AvailabilityMaxPeriodDaysCount, or from the default
        /// AvailabilityPeriodDaysCount.
        /// </summary>
        protected int AvailabilityPeriodDaysCount
        {
            get;
            set;
        }

        /// <summary>
        /// Prices endpoint used by the prices section of SendParticularData. The hotel's SendPrices
        /// URL wins when it is non-empty.
        /// </summary>
        protected string UrlIdisoSendExportPrices
        {
            get;
            set;
        }
        /// <summary>
        /// Timeout for rate plan posts: the hotel's PriceTimeOut, otherwise the default
        /// TimeOutExportPrices.
        /// </summary>
        protected int PricesTimeOut
        {
            get;
            set;
        }
        /// <summary>
        /// Comes from the hotel's MaxPriceElementCount, or from the default
        /// PricesMessageElementCount.
        /// </summary>
        protected int MaxMessagePriceElementCount
        {
            get;
            set;
        }
        /// <summary>
        /// Comes from the hotel's PriceMaxPeriodDaysCount, or from the default
        /// PricesPeriodDaysCount.
        /// </summary>
        protected int PricePeriodDaysCount
        {
            get;
            set;
        }

        /// <summary>
        /// Restrictions endpoint. The hotel's SendRestrictions URL wins when it is non-empty.
        /// </summary>
        protected string UrlIdisoSendExportRestrictions
        {
            get;
            set;
        }
        /// <summary>
        /// Timeout for restriction posts: the hotel's RestrictionsTimeOut, otherwise the default
        /// TimeOutExportRestrictions.
        /// </summary>
        protected int RestrictionsTimeOut
        {
            get;
            set;
        }
        /// <summary>
        /// Comes from the hotel's RestrictionsMaxElementCount, or from the default
        /// RestrictionsMessageElementCount.
        /// </summary>
        protected int MaxMessageRestrictionsElementCount
        {
            get;
            set;
        }
        /// <summary>
        /// Comes from the hotel's RestrictionsMaxPeriodDaysCount, or from the default
        /// RestrictionsPeriodDaysCount.
        /// </summary>
        protected int RestrictionPeriodDaysCount
        {
            get;
            set;
        }

        /// <summary>
        /// Comes from the hotel's ExportExternalAsyncQuantity, or from the default
        /// ThreadExternalAsyncQuantity. It is private, so derived channels cannot reach it, unlike
        /// the protected settings above.
        /// </summary>
        private int IdisoAsyncQuantity
        {
            get;
            set;
        }

        /// <summary>
        /// Comes from the hotel's ExportCommunicationRetry, or from the default
        /// MaxCommunicationRetry. It is public, so code outside the class can read or change it
        /// after construction.
        /// </summary>
        public int MaxCommunicationRetry
        {
            get;
            set;
        }
        #endregion
        #region Constructors

        /// <summary>
        /// The base constructor runs first with the hotel, time, request and version labels. This
        /// body then resolves each channel setting with one rule: the hotel's own value when
        /// present, the channel default otherwise. URLs come from the hotel's SpecificUrls map; the
        /// numeric settings come from nullable hotel fields.
        /// </summary>
        public CHN_IdisoExportPMSData(
            HotelChannel hotel,
            ChannelConfigurationDefault defaultConfigurations,
            DateTime dateTimeNow,
            ExportRequestInProcess exportRequest,
            string lblVersion,
                        string version
            )
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // These start empty, so a hotel without a SpecificUrls map falls through to the
            // defaults below.
            string urlIdisoSendExportAvailability = string.Empty;
            string urlIdisoSendExportPrices = string.Empty;
            string urlIdisoSendExportRestrictions = string.Empty;
            // TryGetValue leaves the out variable at its default when the key is missing. The
            // IsNullOrEmpty checks below treat that the same as an unset URL.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendAvailability, out urlIdisoSendExportAvailability);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendPrices, out urlIdisoSendExportPrices);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendRestrictions, out urlIdisoSendExportRestrictions);
            }
            // An empty string counts as unset, so a blank hotel URL never replaces the default
            // endpoint.
            UrlIdisoSendExportAvailability = !String.IsNullOrEmpty(urlIdisoSendExportAvailability) ? urlIdisoSendExportAvailability : defaultConfigurations.UrlExportAvailability;
            UrlIdisoSendExportPrices = !String.IsNullOrEmpty(urlIdisoSendExportPrices) ? urlIdisoSendExportPrices : defaultConfigurations.UrlExportPrices;
            UrlIdisoSendExportRestrictions = !String.IsNullOrEmpty(urlIdisoSendExportRestrictions) ? urlIdisoSendExportRestrictions : defaultConfigurations.UrlExportRestrictions;

            // Example: with hotel.AvailabilityTimeOut null and a default of 30, the setting is 30.
            // A hotel value of 60 gives 60, whatever the default is.
            AvailabilityTimeOut = hotel.AvailabilityTimeOut.HasValue ? hotel.AvailabilityTimeOut.Value : defaultConfigurations.TimeOutExportAvailability;
            PricesTimeOut = hotel.PriceTimeOut.HasValue ? hotel.PriceTimeOut.Value : defaultConfigurations.TimeOutExportPrices;
            RestrictionsTimeOut = hotel.RestrictionsTimeOut.HasValue ? hotel.RestrictionsTimeOut.Value : defaultConfigurations.TimeOutExportRestrictions;


            // Element counts, period-day limits, retry count and async quantity all follow the
            // same hotel-or-default rule.
            MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount.HasValue ? hotel.MaxAvailElementCount.Value : defaultConfigurations.AvailabilityMessageElementCount;
            MaxMessagePriceElementCount = hotel.MaxPriceElementCount.HasValue ? hotel.MaxPriceElementCount.Value : defaultConfigurations.PricesMessageElementCount;
            MaxMessageRestrictionsElementCount = hotel.RestrictionsMaxElementCount.HasValue ? hotel.RestrictionsMaxElementCount.Value : defaultConfigurations.RestrictionsMessageElementCount;

            PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount.HasValue ? hotel.PriceMaxPeriodDaysCount.Value : defaultConfigurations.PricesPeriodDaysCount;
            AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount.HasValue ? hotel.AvailabilityMaxPeriodDaysCount.Value : defaultConfigurations.AvailabilityPeriodDaysCount;
            RestrictionPeriodDaysCount = hotel.RestrictionsMaxPeriodDaysCount.HasValue ? hotel.RestrictionsMaxPeriodDaysCount.Value : defaultConfigurations.RestrictionsPeriodDaysCount;

            MaxCommunicationRetry = hotel.ExportCommunicationRetry.HasValue ? hotel.ExportCommunicationRetry.Value : defaultConfigurations.MaxCommunicationRetry;

            IdisoAsyncQuantity = hotel.ExportExternalAsyncQuantity.HasValue ? hotel.ExportExternalAsyncQuantity.Value : defaultConfigurations.ThreadExternalAsyncQuantity;
        }
        #endregion
        #region Methods

        public override bool ExportRateFromFile(string exportFile)
        {
            throw new NotImplementedException("no implementado para Idiso");
        }
        /// <summary>
        /// Turns a request object into the SOAP text that is posted. The post type selects both the
        /// XmlSerializer type and the root element to lift out. That root is placed unchanged
        /// inside a SOAP 1.1 Body with an empty Header.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Returned unchanged, as an empty string, when the expected root element is not found
            // in the serialised document.
            string requestClean = string.Empty;
            XmlSerializer serializer = null;
            XmlDocument doc = new XmlDocument();
            // Each of the three post types maps to one OTA request class. The same mapping chooses
            // the root element name further down, so the two chains must be kept in step.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelInvCountNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelRatePlanNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelBookingRuleNotifRQ));
            XmlNode bodyNode = null;
            MemoryStream stream = new MemoryStream();
            {
                serializer.Serialize(stream, requestObj);

                // Rewinds the stream so the reader starts at the beginning of what was just
                // written.
                stream.Position = 0;
                StreamReader sr = new StreamReader(stream);
                string content = sr.ReadToEnd();
                // Reloading the output as an XmlDocument lets the code take just the root element.
                // Its OuterXml excludes the XML declaration, which could not appear inside a SOAP
                // Body.
                doc.LoadXml(content);

                if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                    bodyNode = doc["OTA_HotelInvCountNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                    bodyNode = doc["OTA_HotelRatePlanNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                    bodyNode = doc["OTA_HotelBookingRuleNotifRQ"];
                if (bodyNode != null)
                {
                    // The envelope declares only the soapenv prefix. Namespaces used by the OTA
                    // element travel inside its own OuterXml.
                    requestClean = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" > <soapenv:Header/> <soapenv:Body>" + bodyNode.OuterXml + "</soapenv:Body></soapenv:Envelope> ";
                }
            }
            return requestClean;
        }

        /// <summary>
        /// Looks up parentName among the document's direct children, then the first child of it
        /// whose qualified Name equals childName, and returns that child's first node. Names
        /// include prefixes, so "soapenv:Body" and "S:Body" do not match each other. The result is
        /// null if the parent is not a top-level node, the named child is absent, or that child has
        /// no nodes.
        /// </summary>
        protected override XmlNode GetBodyElement(string parentName, string childName, string elementName, XmlDocument doc)
        {
            XmlNode result = null;
            // doc[name] only indexes the document's direct children, so parentName must be the
            // root element's qualified name.
            XmlNode parent = doc[parentName];
            if (parent != null)
            {
                foreach (XmlNode nodeChild in parent.ChildNodes)
                {
                    if (nodeChild.Name == childName)
                    {
                        foreach (XmlNode node in nodeChild.ChildNodes)
                        {
                            // The inner loop takes the first node and leaves at once. The outer
                            // break stops at the first matching child, so any later sibling with
                            // the same name is ignored.
                            result = node;
                            break;
                        }
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Parses a channel reply into the typed OTA response that matches the request's post type.
        /// The expected response element is located by name in the reply, and only that fragment is
        /// deserialised. The result is null when the post type is none of the three or the element
        /// is missing.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument responseDocument = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities that the reply
            // refers to.
            responseDocument.XmlResolver = null;
            responseDocument.LoadXml(responseObj);

            XmlNode nodeResponseType = null;
            object response = null;
            XmlSerializer serializer = null;

            // Each request type has one expected response type: InvCountNotif, RatePlanNotif or
            // BookingRuleNotif. The serializer and the element name are chosen together.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelInvCountNotifRS));
                nodeResponseType = GetBodyElement("OTA_HotelInvCountNotifRS", responseDocument);

            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelRatePlanNotifRS));
                nodeResponseType = GetBodyElement("OTA_HotelRatePlanNotifRS", responseDocument);
            }
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelBookingRuleNotifRS));
                nodeResponseType = GetBodyElement("OTA_HotelBookingRuleNotifRS", responseDocument);
            }
            UTF8Encoding encoding = new UTF8Encoding();

            // The serializer is null for an unmapped post type, and the node is null when the
            // reply lacks the element. Either way null is returned, and SendParticularData then
            // counts the message as failed.
            if (serializer != null && nodeResponseType != null)
            {
                string xmltest = nodeResponseType.OuterXml;
                // The node's OuterXml is re-encoded as UTF-8 bytes, so the serializer reads just
                // that fragment as a standalone document.
                MemoryStream stream = new MemoryStream(encoding.GetBytes(xmltest));
                XmlTextWriter w = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
                response = serializer.Deserialize(stream);
            }

            return response;
        }
        /// <summary>
        /// Only availability, restrictions and prices pass. BuilParticularMessage skips every other
        /// element type before grouping, so those types never reach _exportPMSDataByRoom.
        /// </summary>
        protected override bool ValidExportConceptByChannel(PMSDataInfo pmsDataInfo)
        {
            return
                 (pmsDataInfo.ElemenType == EExportElementType.Availability ||
                pmsDataInfo.ElemenType == EExportElementType.Restrictions ||
                pmsDataInfo.ElemenType == EExportElementType.Prices);
        }

        /// <summary>
        /// Builds length-of-stay query candidates for this generated type family. Restrictions asks
        /// for all four combinations; each specific LOS type asks only for its own.
        /// ArrivalDateBased true marks the arrival variants and false the stay-through ones.
        /// Example: ArrivalMaxLOS yields one MaxLOS candidate with ArrivalDateBased true. Any
        /// element type not named here yields an empty array.
        /// </summary>
        protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates
            GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates result =
                new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();

            var candidates =
                new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            // Arrival-based minimum, wanted for Restrictions and for ArrivalMinLOS.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {

                candidates.Add(
                    new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                        {
                            MinMaxMessageTypeSpecified = true,
                            MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                            ArrivalDateBasedSpecified = true,
                            ArrivalDateBased = true
                        });
            }
            // Arrival-based maximum, wanted for Restrictions and for ArrivalMaxLOS.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                        candidates.Add(
                    new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType =DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }
            // Stay-through minimum: same MinLOS type, but ArrivalDateBased false.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                candidates.Add(
                    new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }
            // Stay-through maximum, wanted for Restrictions and for StayThroughMaxLOS.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                candidates.Add(
                    new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }
            // Assigned even when no candidate was added, so callers get an empty array rather than
            // null.
            result.LengthOfStayCandidate = candidates.ToArray();
            return result;
        }
        /// <summary>
        /// Same candidate rules as GetNHLengthsOfStayCandidates, built with the WSCloud generated
        /// types. Any change to which element types ask for which candidates has to be repeated in
        /// all three variants.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates result =
                new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();

            var candidates =
                new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {

                candidates.Add(
                    new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                candidates.Add(
                    new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                candidates.Add(
                    new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                candidates.Add(
                    new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }
            // As in the other variants, an element type that matches no branch gives an empty
            // array.
            result.LengthOfStayCandidate = candidates.ToArray();
            return result;
        }
        /// <summary>
        /// Same candidate rules again, built with the WSHTML5Support model types.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates result =
                new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();

            var candidates =
                new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {

                candidates.Add(
                    new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType =
                        WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                candidates.Add(
                    new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType =
                        WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                candidates.Add(
                    new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType =
                        WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                candidates.Add(
                    new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType =
                        WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }
            // The candidate list, possibly empty, becomes the result's array.
            result.LengthOfStayCandidate = candidates.ToArray();
            return result;
        }
        /// <summary>
        /// Queues delete records for length-of-stay limits that a received LengthsOfStay block no
        /// longer contains. The block's ArrivalDateBased flag selects the stay-through branch
        /// (false) or the arrival branch (true); if ArrivalDateBasedSpecified is false, nothing is
        /// queued. Within a branch, a min or max record is queued only when elementType asks for it
        /// and no entry of that kind is present.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(
            EExportElementType elementType,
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
            List<PMSDataInfo> pmsDataInfo = new List<PMSDataInfo>();
            // Stay-through block: a missing MinLOS entry leads to RPMinNights and a missing MaxLOS
            // entry to RPMaxNights.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // A null LengthOfStay array counts as holding neither limit, so for
                    // Restrictions both deletes are queued.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {

                        // Every record is a Restrictions element whose value is
                        // DELETELENGTHOFSTAY. It keeps the room, rate, operator and related codes
                        // and the weekday mask of the source, and leaves the currency and the
                        // trailing fields null or empty.
                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        // Appends to the shared PMSDataInformation list rather than returning
                        // anything, so the deletes join the other queued items.
                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                // Example: elementType Restrictions, ArrivalDateBased false, and LengthOfStay
                // holding only a MinLOS entry. The MinLOS test above fails, this MaxLOS test
                // passes, and one RPMaxNights delete record is queued.
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }
            // Arrival block: a missing MaxLOS entry leads to RPArriveMaxNights and a missing
            // MinLOS entry to RPArriveMinNights, checked in that order.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                // ArrivalMaxLOS alone triggers only this check; Restrictions triggers both.
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                // The arrival minimum uses the same rule as the stay-through minimum, but queues
                // RPArriveMinNights.
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }

        }

        /// <summary>
        /// Same delete logic as InsertNHDeleteLenthOfStayElementsByType, applied to WSCloud
        /// LengthsOfStayType input. The queued records are the ordinary PMSDataInfo items, so they
        /// do not depend on which type family produced them.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(
            EExportElementType elementType,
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
            List<PMSDataInfo> pmsDataInfo = new List<PMSDataInfo>();
            // The stay-through and arrival branches exclude each other, because each tests the
            // same flag with opposite values.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }
            // Arrival branch: the max check comes before the min check, as in the other variants.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }

        }

        /// <summary>
        /// Same delete logic once more, for WSHTML5Support model input.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(
            EExportElementType elementType,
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
            List<PMSDataInfo> pmsDataInfo = new List<PMSDataInfo>();
            // Nothing is queued when ArrivalDateBasedSpecified is false, whatever LengthOfStay
            // holds.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }
            // Arrival branch, producing RPArriveMaxNights and RPArriveMinNights records.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null
                        || !availStatusMessageLengthsOfStay.LengthOfStay.Any(
                            x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {

                        pmsDataInfo = CreatePMSDataInfo(
                         EExportElementType.Restrictions,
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
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty);

                        this.PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }

        }
        /// <summary>
        /// Uses the base's GetPriceKeyWithPersons instead of a key without person counts.
        /// </summary>
        protected override string GetPriceKey(PMSData pmsData)
        {
            string priceKeyWithPersons = GetPriceKeyWithPersons(pmsData);
            return priceKeyWithPersons;
        }

        /// <summary>
        /// Returns a constant true; this channel has no case in which the flag is off.
        /// </summary>
        protected override bool AnalizePriceResponseWithPersons()
        {
            bool analizePriceResponseWithPersons = true;
            return analizePriceResponseWithPersons;
        }

        /// <summary>
        /// Returns the result of the base helper
        /// ParticularGetGuestCountNHByPricePersonsRequirements unchanged.
        /// </summary>
        protected override object ParticularGetGuestCount(
            PMSData pmsData)
        {
            object guestCount = ParticularGetGuestCountNHByPricePersonsRequirements(pmsData);

            return guestCount;
        }
        /// <summary>
        /// Splits the item into runs of enabled weekdays, each rewritten with a full-week mask.
        /// Each run is then merged day by day into _exportPMSDataByRoom, which SendParticularData
        /// reads, and recorded in DataToExport.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            List<PMSDataInfo> pmsDataWeekDates = new List<PMSDataInfo>();
            #region Week Dates
            // A full-week mask needs no split, and the original item is used as is.
            if (pmsData.WeekDays == "1111111")
            {
                pmsDataWeekDates.Add(pmsData);
            }
            else
            {
                // weekDayStart records whether the open run is made of enabled or disabled days;
                // only enabled runs are emitted.
                PMSDataInfo weekDataInfo = null;
                bool weekDayStart = false;
                bool currentWeekDay = false;

                // WeekDays is indexed by DayOfWeek, where Sunday is 0. The mask therefore needs at
                // least seven characters, with Sunday at position 0.
                for (DateTime date = pmsData.FromDate.Date; date <= pmsData.ToDate.Date; date = date.AddDays(1))
                {
                    // Example: mask "0111110" (Monday to Friday) over Monday to the next Monday.
                    // Monday opens an enabled run. Saturday changes state, so Monday to Friday is
                    // emitted and a disabled run opens. The second Monday changes state again,
                    // drops the Saturday-Sunday run and opens a new run, which the check after the
                    // loop closes. The result is two items: Monday to Friday, and the last Monday
                    // alone.
                    currentWeekDay = pmsData.WeekDays[(int)date.DayOfWeek] == '1';
                    if (weekDataInfo == null)
                    {
                        weekDataInfo = pmsData.Clone();
                        weekDataInfo.WeekDays = "1111111";
                        weekDataInfo.FromDate = date.Date;
                        weekDayStart = pmsData.WeekDays[(int)date.DayOfWeek] == '1';
                    }
                    else
                    {
                        // A change of state ends the current run. An enabled run is closed on the
                        // previous day and kept; a disabled run is simply replaced by the new one.
                        if (weekDayStart != currentWeekDay)
                        {
                            if (weekDayStart)
                            {
                                weekDataInfo.ToDate = date.AddDays(-1);
                                pmsDataWeekDates.Add(weekDataInfo);
                            }
                            weekDataInfo = pmsData.Clone();
                            weekDataInfo.WeekDays = "1111111";
                            weekDataInfo.FromDate = date.Date;
                            weekDayStart = pmsData.WeekDays[(int)date.DayOfWeek] == '1';
                        }
                    }
                }
                // The last run has no later change to close it, so an enabled run is closed here
                // at the item's ToDate.
                if ((weekDataInfo != null) && weekDayStart)
                {
                    weekDataInfo.ToDate = pmsData.ToDate.Date;
                    pmsDataWeekDates.Add(weekDataInfo);
                }
            }
            #endregion

            // These holders are reused across iterations. TryGetValue on a Dictionary resets its
            // out value to null on a miss, so stale values do not carry over between lookups.
            ExportData exportData = null;
            ExportPMSInfo exportPmsInfo = null;
            Dictionary<DateTime, ExportPMSInfo> ratePmsCodeData = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> mealPlanData = null;
            int availabilityValue = 0;
            int closeDay = 0;
            foreach (PMSDataInfo pmsDataItem in pmsDataWeekDates)
            {
                if (!ValidExportConceptByChannel(pmsDataItem))
                {
                    continue;
                }
                // Rooms are keyed by ChannelRoomTypeCode. The first item seen for a room creates
                // its ExportData.
                _exportPMSDataByRoom.TryGetValue(pmsDataItem.ChannelRoomTypeCode, out exportData);
                if (exportData == null)
                {
                    exportData = new ExportData();
                    _exportPMSDataByRoom.Add(pmsDataItem.ChannelRoomTypeCode, exportData);
                }
                // The storage level follows which codes are present. No rate plan goes to
                // RoomData; a rate plan without a meal plan goes to RoomRateData[rate]; both go to
                // RoomRateRegimenData[rate][meal].
                if (String.IsNullOrEmpty(pmsDataItem.ChannelRatePlanCode))
                {
                    ratePmsCodeData = exportData.RoomData;
                }
                else if (String.IsNullOrEmpty(pmsDataItem.ChannelMealPlanCode))
                {
                    exportData.RoomRateData.TryGetValue(pmsDataItem.ChannelRatePlanCode, out ratePmsCodeData);
                    if (ratePmsCodeData == null)
                    {
                        ratePmsCodeData = new Dictionary<DateTime, ExportPMSInfo>();
                        exportData.RoomRateData.Add(pmsDataItem.ChannelRatePlanCode, ratePmsCodeData);
                    }
                }
                else
                {
                    exportData.RoomRateRegimenData.TryGetValue(pmsDataItem.ChannelRatePlanCode, out mealPlanData);
                    if (mealPlanData == null)
                    {
                        mealPlanData = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                        exportData.RoomRateRegimenData.Add(pmsDataItem.ChannelRatePlanCode, mealPlanData);
                    }
                    mealPlanData.TryGetValue(pmsDataItem.ChannelMealPlanCode, out ratePmsCodeData);
                    if (ratePmsCodeData == null)
                    {
                        ratePmsCodeData = new Dictionary<DateTime, ExportPMSInfo>();
                        mealPlanData.Add(pmsDataItem.ChannelMealPlanCode, ratePmsCodeData);
                    }
                }
                // Each day in a storage slot holds one ExportPMSInfo, created from the first item
                // that reaches it. Later items update that same object.
                for (DateTime day = pmsDataItem.FromDate.Date; day <= pmsDataItem.ToDate.Date; day = day.AddDays(1))
                {
                    ratePmsCodeData.TryGetValue(day, out exportPmsInfo);
                    if (exportPmsInfo == null)
                    {
                        exportPmsInfo = CreateExportPMSInfo(day, pmsDataItem);
                        ratePmsCodeData.Add(day, exportPmsInfo);
                    }

                    // The three concept checks exclude each other and are tried in this order, so
                    // an item handled as availability is never also handled as a restriction or
                    // price.
                    if (this.ExportAvailabilityConceptByChannel(pmsDataItem))
                    {
                        // TransformAvailabilityValue must return a numeric string, or Int32.Parse
                        // throws and the whole build stops.
                        availabilityValue = Int32.Parse(this.TransformAvailabilityValue(pmsDataItem.ValuePMS, out closeDay));
                        // The lowest value per day is kept. Example: items giving 5 and then 3 for
                        // the same day leave 3, and a later 7 does not raise it.
                        if (!exportPmsInfo.Availability.HasValue || availabilityValue < exportPmsInfo.Availability.Value)
                            exportPmsInfo.Availability = availabilityValue;
                    }
                    else if (ExportRestrictionsConceptByChannel(pmsDataItem))
                    {
                        // Length-of-stay and closing restrictions from the item are merged into
                        // the same day object by the base helpers.
                        ProcessLOSRestrictions(exportPmsInfo, pmsDataItem);
                        ProcessCloseRestrictions(exportPmsInfo, pmsDataItem);
                    }
                    else if (ExportPricesConceptByChannel(pmsDataItem))
                    {
                        // The price is replaced when the day has none yet, or when this item
                        // allows more adults or more children than the stored one. That comparison
                        // needs both MaxAdults and MaxChilds set on the item. Example: stored 2
                        // adults and 1 child, new item 3 adults and 0 children; 3 > 2, so the new
                        // price list and limits replace the old ones.
                        if (exportPmsInfo.Price == null
                            || !exportPmsInfo.Price.Any()
                            || (pmsDataItem.MaxAdults.HasValue && pmsDataItem.MaxChilds.HasValue
                            && (pmsDataItem.MaxAdults.Value >
                            (exportPmsInfo.MaxAdults.HasValue ? exportPmsInfo.MaxAdults.Value : 0)
                            || pmsDataItem.MaxChilds.Value >
                            (exportPmsInfo.MaxChilds.HasValue ? exportPmsInfo.MaxChilds.Value : 0))))
                        {
                            // All price fields are copied together, so the tax flags and occupancy
                            // limits always match the ListOccupancyPrice they came with.
                            exportPmsInfo.Price = pmsDataItem.ListOccupancyPrice;
                            exportPmsInfo.TaxIncluded = pmsDataItem.PMSTaxIncluded;
                            exportPmsInfo.FixedTaxIncluded = pmsDataItem.PMSFixedTaxIncluded;
                            exportPmsInfo.Currency = pmsDataItem.ChannelCurrencyCode;
                            exportPmsInfo.ExportElementAction = pmsDataItem.ExportElementAction;
                            exportPmsInfo.MinAdults = pmsDataItem.MinAdults;
                            exportPmsInfo.MaxAdults = pmsDataItem.MaxAdults;
                            exportPmsInfo.MinChilds = pmsDataItem.MinChilds;
                            exportPmsInfo.MaxChilds = pmsDataItem.MaxChilds;
                            exportPmsInfo.ExtraAdults = pmsDataItem.ExtraAdults;
                            exportPmsInfo.ExtraChilds = pmsDataItem.ExtraChilds;
                        }
                    }
                }
                // One entry per run that passed ValidExportConceptByChannel. It points at the
                // split item, not at the original.
                DataToExport.Add(new ChannelDataToExport
                {
                    ElemenType = pmsDataItem.ElemenType,
                    ParticularElementMessage = pmsDataItem
                });
            }
        }
        /// <summary>
        /// Rebuilds PMSDataInformation in the order availability, restrictions, prices. Items of
        /// any other element type are not carried over. Kept items are changed in place, so the
        /// codes cleared here also apply to the same objects elsewhere.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            List<PMSDataInfo> availData = new List<PMSDataInfo>();
            List<PMSDataInfo> restrictionsData = new List<PMSDataInfo>();

            // Availability and restrictions are collected first, so the loops below can change
            // them before the list is replaced.
            availData.AddRange(
                this.PMSDataInformation.Where(
                    x => x.ElemenType == EExportElementType.Availability));
            restrictionsData.AddRange(
                this.PMSDataInformation.Where(
                    x => x.ElemenType == EExportElementType.Restrictions));

            Dictionary<string, PMSDataInfo> validairtyData = new Dictionary<string, PMSDataInfo>();
            string currentKey = string.Empty;
            List<PMSDataInfo> resultData = new List<PMSDataInfo>();
            foreach (PMSDataInfo item in availData)
            {
                // An availability item with no operator, allotment or projection code is treated
                // as room-level. Its rate plan is cleared, so BuilParticularMessage stores it in
                // RoomData.
                if (String.IsNullOrEmpty(item.PMSOperatorCode) && String.IsNullOrEmpty(item.PMSAllotmentCode) && String.IsNullOrEmpty(item.PMSVirtualAvailabilityProjectionCode))
                    item.ChannelRatePlanCode = string.Empty;
                // The meal plan is always cleared for availability. Such items therefore reach
                // RoomData or RoomRateData, never the meal-plan store.
                item.ChannelMealPlanCode = string.Empty;
                // Example key with no rate plan: "DBL|_|<from dd-MM-yyyy
                // HH:mm:ss>|<to>|5|<WeekDay>". Empty parts become "_", so an empty code and a
                // missing code give the same key.
                currentKey = (!String.IsNullOrEmpty(item.ChannelRoomTypeCode) ? item.ChannelRoomTypeCode : "_") + "|" +
                    (!String.IsNullOrEmpty(item.ChannelRatePlanCode) ? item.ChannelRatePlanCode : "_") + "|" +
                    item.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                    item.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                    (!String.IsNullOrEmpty(item.ValuePMS) ? item.ValuePMS : "_") + "|" +
                    item.WeekDay.ToString();

                // The first item with a given key is kept and exact repeats later in the list are
                // dropped. Any difference in room, rate, dates, value or WeekDay keeps both items.
                if (!validairtyData.ContainsKey(currentKey))
                {
                    validairtyData.Add(currentKey, item);
                    resultData.Add(item);
                }
            }

            #region Restrictions
            // Restrictions are not deduplicated; every one is kept.
            foreach (PMSDataInfo item in restrictionsData)
            {
                // Restrictions keep their rate plan but lose the meal plan, so they land in
                // RoomRateData, the store SendParticularData reads restrictions from.
                item.ChannelMealPlanCode = string.Empty;
                resultData.Add(item);
            }
            // Prices pass through unchanged, meal plan included, so they can reach
            // RoomRateRegimenData, the store SendParticularData builds rate plans from.
            resultData.AddRange(
                this.PMSDataInformation.Where(
                    x => x.ElemenType == EExportElementType.Prices));
            #endregion

            //La informacion resultante remplaza a la previamente tratada 
            this.PMSDataInformation.AssignSafe(
                resultData);
        }

        /// <summary>
        /// Mete la info de restrictiones de leng of stay
        /// </summary>
        /// <param name="elementPMSByPeriod"></param>
        /// <param name="ruleMessagesByRoomRate"></param>
        private void AnalyzeIncludeOnRestrictionsMessage(List<ExportPMSInfo> elementPMSByPeriod,
            Dictionary<string, Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>> ruleMessagesByRoomRate
            , EDataUpdateType exportConcept)
        {
            // Rule messages are grouped first by AvailStatusRoomRateKey, which becomes one request
            // in SendParticularData, and then by AvailStatusMessageKey within it.
            Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>> availStatusMessagesByRoomRate = null;
            List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage> availStatusMessages = null;
            OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage availStatusMessage = null;

            foreach (ExportPMSInfo elementPMS in elementPMSByPeriod)
            {
                // Missing group levels are created on first use, so the caller's map grows as
                // periods arrive.
                ruleMessagesByRoomRate.TryGetValue(elementPMS.AvailStatusRoomRateKey, out availStatusMessagesByRoomRate);
                if (availStatusMessagesByRoomRate == null)
                {
                    availStatusMessagesByRoomRate = new Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>();
                    ruleMessagesByRoomRate.Add(elementPMS.AvailStatusRoomRateKey, availStatusMessagesByRoomRate);
                }
                availStatusMessagesByRoomRate.TryGetValue(elementPMS.AvailStatusMessageKey, out availStatusMessages);
                if (availStatusMessages == null)
                {
                    availStatusMessages = new List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>();
                    availStatusMessagesByRoomRate.Add(elementPMS.AvailStatusMessageKey, availStatusMessages);
                }
                // Close concepts skip the search and always get a new message. Length-of-stay
                // concepts first try to reuse one from the same group.
                availStatusMessage = null;
                if (exportConcept == EDataUpdateType.RPArriveMinNights || exportConcept == EDataUpdateType.RPArriveMaxNights || exportConcept == EDataUpdateType.RPMinNights || exportConcept == EDataUpdateType.RPMaxNights)
                {
                    foreach (OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage ruleMsg in availStatusMessages)
                    {
                        switch (exportConcept)
                        {
                            case EDataUpdateType.RPArriveMinNights:
                            case EDataUpdateType.RPArriveMaxNights:
                                // Arrival limits reuse a message whose rules have
                                // SellThroughOpenIndicator set to false. Together with the true
                                // case below, this keeps arrival and stay-through limits in
                                // separate messages, while the min and max of one kind share a
                                // message.
                                if (ruleMsg.BookingRules != null && ruleMsg.BookingRules.Any(x => x.RestrictionStatus != null && x.RestrictionStatus.SellThroughOpenIndicatorSpecified && !x.RestrictionStatus.SellThroughOpenIndicator))
                                    availStatusMessage = ruleMsg;
                                break;
                            case EDataUpdateType.RPMinNights:
                            case EDataUpdateType.RPMaxNights:
                                // Stay-through limits reuse a message whose rules have
                                // SellThroughOpenIndicator set to true.
                                if (ruleMsg.BookingRules != null && ruleMsg.BookingRules.Any(x => x.RestrictionStatus != null && x.RestrictionStatus.SellThroughOpenIndicatorSpecified && x.RestrictionStatus.SellThroughOpenIndicator))
                                    availStatusMessage = ruleMsg;
                                break;
                        }
                        if (availStatusMessage != null)
                            break;
                    }
                }
                if (availStatusMessage == null)
                {
                    // A new message comes with dates, codes and all weekday flags, but no
                    // BookingRules; the switch below fills them.
                    availStatusMessage = CreateGenericRuleMessageType(elementPMS);
                    availStatusMessages.Add(availStatusMessage);
                }
                switch (exportConcept)
                {
                    case EDataUpdateType.RPDepartureClosed:
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                        // Close concepts replace BookingRules with a single rule holding one
                        // Restriction and one Status. SellThroughOpenIndicatorSpecified is not set
                        // here, which keeps the reuse search above from choosing these messages.
                        availStatusMessage.BookingRules = new BookingRulesTypeBookingRule3[]{
                            new BookingRulesTypeBookingRule3{
                                RestrictionStatus = new BookingRulesTypeBookingRuleRestrictionStatus1()
                            }
                        };
                        availStatusMessage.BookingRules[0].RestrictionStatus.Restriction = new string[1];
                        availStatusMessage.BookingRules[0].RestrictionStatus.Status = new string[1];

                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            availStatusMessage.BookingRules[0].RestrictionStatus.Restriction[0] = "Master";
                            // Close.Value needs a value. SendParticularData passes only days
                            // filtered on Close.HasValue, and does the same for CloseArrival and
                            // CloseDeparture in their branches.
                            availStatusMessage.BookingRules[0].RestrictionStatus.Status[0] = elementPMS.Close.Value ? "Close" : "Open";
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            availStatusMessage.BookingRules[0].RestrictionStatus.Restriction[0] = "Arrival";
                            availStatusMessage.BookingRules[0].RestrictionStatus.Status[0] = elementPMS.CloseArrival.Value ? "Close" : "Open";
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            availStatusMessage.BookingRules[0].RestrictionStatus.Restriction[0] = "Departure";
                            availStatusMessage.BookingRules[0].RestrictionStatus.Status[0] = elementPMS.CloseDeparture.Value ? "Close" : "Open";
                        }
                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                    case EDataUpdateType.RPMinNights:
                    case EDataUpdateType.RPMaxNights:
                        // Only a new message needs its rule created. A reused message already has
                        // the indicator and the LengthsOfStay object set when it was first built
                        // here.
                        if (availStatusMessage.BookingRules == null)
                        {
                            availStatusMessage.BookingRules = new BookingRulesTypeBookingRule3[]{
                                new BookingRulesTypeBookingRule3{
                                    RestrictionStatus = new BookingRulesTypeBookingRuleRestrictionStatus1(),
                                    LengthsOfStay =new LengthsOfStayType1()
                                }
                            };
                            availStatusMessage.BookingRules.FirstOrDefault().RestrictionStatus.SellThroughOpenIndicatorSpecified = true;
                            // true marks stay-through limits (RPMinNights, RPMaxNights) and false
                            // marks arrival limits. This is the flag the reuse search reads.
                            availStatusMessage.BookingRules.FirstOrDefault().RestrictionStatus.SellThroughOpenIndicator = exportConcept == EDataUpdateType.RPMinNights || exportConcept == EDataUpdateType.RPMaxNights ? true : false;
                        }

                        List<LengthsOfStayTypeLengthOfStay1> lengthOfStayData = new List<LengthsOfStayTypeLengthOfStay1>();
                        LengthsOfStayTypeLengthOfStay1 dataItem = new LengthsOfStayTypeLengthOfStay1();
                        // Existing entries are copied and the new one appended, so a message
                        // reused for the second limit ends up with both a min and a max entry.
                        if (availStatusMessage.BookingRules[0].LengthsOfStay.LengthOfStay != null && availStatusMessage.BookingRules[0].LengthsOfStay.LengthOfStay.Any())
                            lengthOfStayData = availStatusMessage.BookingRules[0].LengthsOfStay.LengthOfStay.ToList();
                        lengthOfStayData.Add(dataItem);

                        dataItem.TimeUnitSpecified = true;
                        dataItem.TimeUnit = TimeUnitType1.Day;
                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // A minimum of 1, or no value, means no restriction and is sent as
                            // RemoveMinLOS with Time "0". Example: ArrivalMinLOS 3 gives Time "3"
                            // and SetMinLOS; ArrivalMinLOS 1 gives Time "0" and RemoveMinLOS.
                            dataItem.Time = elementPMS.ArrivalMinLOS.HasValue && elementPMS.ArrivalMinLOS.Value != 1 ? elementPMS.ArrivalMinLOS.Value.ToString() : 0.ToString();
                            dataItem.MinMaxMessageType = elementPMS.ArrivalMinLOS.HasValue && elementPMS.ArrivalMinLOS.Value != 1 ? "SetMinLOS" : "RemoveMinLOS";
                        }
                        if (exportConcept == EDataUpdateType.RPMinNights)
                        {
                            // The stay-through minimum follows the same rule, using MinLOS.
                            dataItem.Time = elementPMS.MinLOS.HasValue && elementPMS.MinLOS.Value != 1 ? elementPMS.MinLOS.Value.ToString() : 0.ToString();
                            dataItem.MinMaxMessageType = elementPMS.MinLOS.HasValue && elementPMS.MinLOS.Value != 1 ? "SetMinLOS" : "RemoveMinLOS";
                        }
                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            // For maximums, the neutral value is the base DEFAULTMAXLOS instead of
                            // 1. A value equal to it, or no value, becomes RemoveMaxLOS with Time
                            // "0".
                            dataItem.Time = elementPMS.ArrivalMaxLOS.HasValue && elementPMS.ArrivalMaxLOS.Value != DEFAULTMAXLOS ? elementPMS.ArrivalMaxLOS.Value.ToString() : 0.ToString();
                            dataItem.MinMaxMessageType = elementPMS.ArrivalMaxLOS.HasValue && elementPMS.ArrivalMaxLOS.Value != DEFAULTMAXLOS ? "SetMaxLOS" : "RemoveMaxLOS";
                        }
                        if (exportConcept == EDataUpdateType.RPMaxNights)
                        {
                            dataItem.Time = elementPMS.MaxLOS.HasValue && elementPMS.MaxLOS.Value != DEFAULTMAXLOS ? elementPMS.MaxLOS.Value.ToString() : 0.ToString();
                            dataItem.MinMaxMessageType = elementPMS.MaxLOS.HasValue && elementPMS.MaxLOS.Value != DEFAULTMAXLOS ? "SetMaxLOS" : "RemoveMaxLOS";
                        }

                        // Written back as a new array, since the property is assigned an array and
                        // the list above only collects entries.
                        availStatusMessage.BookingRules[0].LengthsOfStay.LengthOfStay = lengthOfStayData.ToArray();
                        break;
                }

            }
        }

        /// <summary>
        /// Metodo que agrega la disponibilidad de las habitaciones y sus rates en la estructura del metodo del canal
        /// </summary>
        /// <param name="chPMSInfo"></param>
        private BaseInvCountType CreateGenericAvailStatusMessageType(ExportPMSInfo chPMSInfo)
        {
            // Builds one inventory entry. Only Start is set, with no End, so the entry describes a
            // single day; GetExportPMSInfoByDay makes FromDate that day.
            BaseInvCountType availStatusMessage = new BaseInvCountType();
            availStatusMessage.StatusApplicationControl = new StatusApplicationControlType1();
            // FromDate.Value needs a date. The invariant culture keeps the yyyy-MM-dd digits the
            // same on every server locale.
            availStatusMessage.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            // Room and rate codes are written only when present, so a room-level entry has no
            // RatePlanID.
            if (!String.IsNullOrEmpty(chPMSInfo.Room))
                availStatusMessage.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
            if (!String.IsNullOrEmpty(chPMSInfo.Rate))
                availStatusMessage.StatusApplicationControl.RatePlanID = chPMSInfo.Rate;

            // One count per entry, with CountType "1", carrying the day's availability.
            // Availability.Value needs a value, which callers ensure by filtering on
            // Availability.HasValue.
            availStatusMessage.InvCounts = new BaseInvCountTypeInvCount[] {
                            new BaseInvCountTypeInvCount { 
                                CountType ="1",
                                Count =chPMSInfo.Availability.Value.ToString()
                            }
                        };

            return availStatusMessage;
        }

        /// <summary>
        /// Metodo que agrega los rangos de disponibilidad concatenada de acuerdo a cuando hay cambios
        /// </summary>
        /// <param name="quantityByPeriod"></param>
        /// <param name="availStatusMessagesByRoomRate"></param>
        private void IncludeAvailabilityPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string, List<BaseInvCountType>>> availStatusMessagesByRoomRate)
        {
            // Turns each ExportPMSInfo into one inventory entry. Entries are grouped by
            // AvailStatusRoomRateKey, which decides the request they go into, and then by
            // AvailStatusMessageKey.
            List<BaseInvCountType> availStatusMessages = null;
            Dictionary<string, List<BaseInvCountType>> availStatusMessagesByRoomRateAux = null;

            foreach (ExportPMSInfo occupationQuantity in quantityByPeriod)
            {
                // Missing group levels are created on first use, so repeated calls for several
                // rates of a room add to the same map.
                availStatusMessagesByRoomRate.TryGetValue(occupationQuantity.AvailStatusRoomRateKey, out availStatusMessagesByRoomRateAux);
                if (availStatusMessagesByRoomRateAux == null)
                {
                    availStatusMessagesByRoomRateAux = new Dictionary<string, List<BaseInvCountType>>();
                    availStatusMessagesByRoomRate.Add(occupationQuantity.AvailStatusRoomRateKey, availStatusMessagesByRoomRateAux);
                }
                availStatusMessagesByRoomRateAux.TryGetValue(occupationQuantity.AvailStatusMessageKey, out availStatusMessages);
                if (availStatusMessages == null)
                {
                    availStatusMessages = new List<BaseInvCountType>();
                    availStatusMessagesByRoomRateAux.Add(occupationQuantity.AvailStatusMessageKey, availStatusMessages);
                }
                availStatusMessages.Add(CreateGenericAvailStatusMessageType(occupationQuantity));
            }
        }

        /// <summary>
        /// Age qualifying code written on adult base amounts and on the extra adult amount. It is
        /// virtual, so a derived channel can supply another code.
        /// </summary>
        protected virtual string ADULTCODE { get { return "10"; } }
        /// <summary>
        /// Age qualifying code written on every child additional amount. It can be overridden the
        /// same way.
        /// </summary>
        protected virtual string CHILDCODE { get { return "8"; } }

        /// <summary>
        /// Metodo que crea el rate estructura para cada mensaje de precios
        /// </summary>
        /// <param name="chPMSInfo"></param>
        /// <returns></returns>
        private HotelRatePlanType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            // Builds one rate plan for one period. The plan is sent as New from today to
            // SPECIFICRATEPLANENDDATE, while its single Rate carries the period's dates, meal
            // plan, adult base amounts and extra-guest amounts. Price, TaxIncluded,
            // FixedTaxIncluded, FromDate and ToDate must all have values.
            HotelRatePlanType result = new HotelRatePlanType();
            // Uses the clock of the running process, not the export request's DateTimeNow.
            DateTime today = DateTime.Today.Date;
            result.Start = today.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            result.End = SPECIFICRATEPLANENDDATE;
            result.CurrencyCode = chPMSInfo.Currency;
            result.RatePlanCode = chPMSInfo.Rate;
            result.RatePlanCodeType = "RatePlanCode";
            result.RatePlanNotifType = "New";
            result.SellableProducts = new SellableProductsTypeSellableProduct[] { 
                new SellableProductsTypeSellableProduct(){
                    GuestRoom = new GuestRoomType(){
                        Room = new GuestRoomTypeRoom(){
                            RoomType = "Room", 
                            RoomTypeCode = chPMSInfo.Room
                        }
                    }
                }
            };
            // Exactly one Rate per plan; every amount below goes into Rates[0].
            result.Rates = new HotelRatePlanTypeRate[] { new HotelRatePlanTypeRate() };
            result.Rates[0].Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            result.Rates[0].End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            result.Rates[0].MealsIncluded = new RateUploadTypeMealsIncluded { MealPlanCodes = new string[] { chPMSInfo.MealPlan } };
            // A placeholder base amount that remains only if no adult amount is produced below.
            result.Rates[0].BaseByGuestAmts = new RateUploadTypeBaseByGuestAmt[] { new RateUploadTypeBaseByGuestAmt() };
            List<RateUploadTypeBaseByGuestAmt> baseGuest = new List<RateUploadTypeBaseByGuestAmt>();
            List<RateUploadTypeAdditionalGuestAmount> additionalGuest = new List<RateUploadTypeAdditionalGuestAmount>();
            // The adult range starts at the smallest adult occupancy that has a price, or at 0
            // when there is none.
            int minFromAdult = 0;
            if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                minFromAdult = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Min(y => y.OcupancyCount);
            // MinAdults takes over when it is not below the priced minimum, or when it is below
            // but FillAdultPrice can cover the missing counts. Example: adult prices for 1 to 3
            // and MinAdults 2 give 2; MinAdults 0 without a fill price keeps 1.
            if (chPMSInfo.MinAdults.HasValue && (chPMSInfo.MinAdults.Value >= minFromAdult || (chPMSInfo.MinAdults.Value < minFromAdult && _hotel.FillAdultPrice.HasValue)))
                minFromAdult = chPMSInfo.MinAdults.Value;
            int maxFromAdult = 0;
            if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                maxFromAdult = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Max(y => y.OcupancyCount);
            // MaxAdults takes over when it is within the priced maximum, or above it with
            // FillAdultPrice set. Example: prices for 1 to 3 and MaxAdults 4 keep 3 without a fill
            // price; with one they give 4, and the 4-adult amount is FillAdultPrice.
            if (chPMSInfo.MaxAdults.HasValue && (chPMSInfo.MaxAdults.Value <= maxFromAdult || (chPMSInfo.MaxAdults.Value > maxFromAdult && _hotel.FillAdultPrice.HasValue)))
                maxFromAdult = chPMSInfo.MaxAdults.Value;
            int guestNumber = 0;
            ExternalChannel.Data.OccupancyPrice priceDetail = null;
            RateUploadTypeBaseByGuestAmt adultDetail = null;
            // A maximum of 0 means there are no adult prices and no usable MaxAdults, so no base
            // amounts are made. An inverted range is skipped the same way.
            if (maxFromAdult > 0 && maxFromAdult >= minFromAdult)
            {
                for (guestNumber = minFromAdult; guestNumber <= maxFromAdult; guestNumber++)
                {
                    priceDetail = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == guestNumber);
                    // Counts without a price are skipped unless a fill price exists to stand in.
                    if (priceDetail != null || _hotel.FillAdultPrice.HasValue)
                    {
                        adultDetail = new RateUploadTypeBaseByGuestAmt();
                        baseGuest.Add(adultDetail);
                        adultDetail.CurrencyCode = chPMSInfo.Currency;
                        adultDetail.NumberOfGuestsSpecified = true;
                        adultDetail.NumberOfGuests = guestNumber;
                        adultDetail.AgeQualifyingCode = ADULTCODE;
                        adultDetail.AmountAfterTaxSpecified = true;
                        if (priceDetail != null)
                        {
                            // TaxIncluded picks Price, otherwise PriceBeforeTax, and
                            // FixedTaxIncluded adds FixedTax to either. Example: Price 110,
                            // PriceBeforeTax 100, FixedTax 5. TaxIncluded true with
                            // FixedTaxIncluded false gives 110; both false give 100; TaxIncluded
                            // false with FixedTaxIncluded true gives 105.
                            adultDetail.AmountAfterTax = chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? priceDetail.Price + priceDetail.FixedTax : priceDetail.Price) : (chPMSInfo.FixedTaxIncluded.Value ? priceDetail.PriceBeforeTax + priceDetail.FixedTax : priceDetail.PriceBeforeTax);
                        }
                        else
                        {
                            // The hotel's fill price is sent as is, with no tax adjustment.
                            adultDetail.AmountAfterTax = _hotel.FillAdultPrice.Value;
                        }
                    }
                }
            }
            // An explicit one-guest ExtraAdult price is used first.
            priceDetail = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.ExtraAdult && x.OcupancyCount == 1);
            decimal extraGuestAmount = decimal.Zero;
            ExternalChannel.Data.OccupancyPrice priceToMaxAdult = null;
            // This section runs when that price exists, or when extra adults are not forbidden
            // (ExtraAdults null or true).
            if (priceDetail != null || !chPMSInfo.ExtraAdults.HasValue || (chPMSInfo.ExtraAdults.HasValue && chPMSInfo.ExtraAdults.Value))
            {
                // Without an explicit price, the extra amount comes from the adult price list as
                // the step from MaxAdults to MaxAdults+1.
                if (priceDetail == null && chPMSInfo.MaxAdults.HasValue && (!chPMSInfo.ExtraAdults.HasValue || (chPMSInfo.ExtraAdults.HasValue && chPMSInfo.ExtraAdults.Value)))
                {
                    priceDetail = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == chPMSInfo.MaxAdults.Value + 1);
                    priceToMaxAdult = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == chPMSInfo.MaxAdults.Value);
                }
                if (priceDetail != null || _hotel.FillAdultPrice.HasValue)
                {
                    decimal priceToMaxAdultPrice = decimal.Zero;
                    if (priceToMaxAdult != null)
                        priceToMaxAdultPrice = chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? priceToMaxAdult.Price + priceToMaxAdult.FixedTax : priceToMaxAdult.Price) : (chPMSInfo.FixedTaxIncluded.Value ? priceToMaxAdult.PriceBeforeTax + priceToMaxAdult.FixedTax : priceToMaxAdult.PriceBeforeTax);
                    if (priceDetail != null)
                    {
                        // Example: MaxAdults 2, with adult prices 120 for 2 and 150 for 3, gives
                        // an extra amount of 30. With an explicit ExtraAdult price,
                        // priceToMaxAdult stays null and nothing is subtracted.
                        extraGuestAmount = (chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? priceDetail.Price + priceDetail.FixedTax : priceDetail.Price) : (chPMSInfo.FixedTaxIncluded.Value ? priceDetail.PriceBeforeTax + priceDetail.FixedTax : priceDetail.PriceBeforeTax)) - priceToMaxAdultPrice;
                        if (maxFromAdult > 0 && maxFromAdult >= minFromAdult)
                        {
                            guestNumber = minFromAdult;
                            RateUploadTypeAdditionalGuestAmount extraAdultDetail = new RateUploadTypeAdditionalGuestAmount();
                            extraAdultDetail.AmountSpecified = true;
                            extraAdultDetail.Amount = extraGuestAmount;
                            extraAdultDetail.AgeQualifyingCode = ADULTCODE;
                            extraAdultDetail.MaxAdditionalGuestsSpecified = true;
                            // MaxAdditionalGuests is set to the lower end of the adult range
                            // computed above. The entry is dropped when its amount is zero or
                            // negative.
                            extraAdultDetail.MaxAdditionalGuests = guestNumber;
                            if (extraAdultDetail.Amount > decimal.Zero)
                                additionalGuest.Add(extraAdultDetail);
                        }
                    }
                }
            }

            //Childs
            minFromAdult = 0;
            // The adult range variables are reused for children. MinChilds, MaxChilds and
            // FillChildPrice apply under the same rules as their adult counterparts.
            if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Any())
                minFromAdult = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Min(y => y.OcupancyCount);
            if (chPMSInfo.MinChilds.HasValue && (chPMSInfo.MinChilds.Value >= minFromAdult || (chPMSInfo.MinChilds.Value < minFromAdult && _hotel.FillChildPrice.HasValue)))
                minFromAdult = chPMSInfo.MinChilds.Value;
            maxFromAdult = 0;
            if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Any())
                maxFromAdult = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Max(y => y.OcupancyCount);
            if (chPMSInfo.MaxChilds.HasValue && (chPMSInfo.MaxChilds.Value <= maxFromAdult || (chPMSInfo.MaxChilds.Value > maxFromAdult && _hotel.FillChildPrice.HasValue)))
                maxFromAdult = chPMSInfo.MaxChilds.Value;
            // Each child count in the range becomes an additional amount. The first count carries
            // its full price; later counts carry the step from the last positive one.
            if (maxFromAdult > 0 && maxFromAdult >= minFromAdult)
            {
                guestNumber = minFromAdult;
                ExternalChannel.Data.OccupancyPrice beforePriceDetail = null;
                //Se realizara la resta del siguiente con el actual
                decimal beforePriceDetailPrice = decimal.Zero;
                while (guestNumber <= maxFromAdult)
                {
                    priceDetail = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Child && x.OcupancyCount == guestNumber);
                    if (priceDetail != null || _hotel.FillChildPrice.HasValue)
                    {
                        RateUploadTypeAdditionalGuestAmount extraAdultDetail = new RateUploadTypeAdditionalGuestAmount();
                        extraAdultDetail.AmountSpecified = true;
                        extraAdultDetail.AgeQualifyingCode = CHILDCODE;
                        extraAdultDetail.MaxAdditionalGuestsSpecified = true;
                        extraAdultDetail.MaxAdditionalGuests = guestNumber;
                        if (priceDetail != null)
                        {
                            decimal priceDetailPrice = chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? priceDetail.Price + priceDetail.FixedTax : priceDetail.Price) : (chPMSInfo.FixedTaxIncluded.Value ? priceDetail.PriceBeforeTax + priceDetail.FixedTax : priceDetail.PriceBeforeTax);
                            // Example: child prices 20 for 1, 35 for 2 and 35 for 3 give 20, 15
                            // and 0. A negative step is sent as 0, and a zero amount does not move
                            // the reference price.
                            decimal extraPriceAmount = guestNumber == minFromAdult ? priceDetailPrice : priceDetailPrice - beforePriceDetailPrice;
                            if (extraPriceAmount < decimal.Zero)
                                extraAdultDetail.Amount = decimal.Zero;
                            else
                                extraAdultDetail.Amount = extraPriceAmount;
                            //Se agrega el precio anterior para calcular por diferencia
                            if (extraAdultDetail.Amount > decimal.Zero)
                                beforePriceDetailPrice = priceDetailPrice;
                        }
                        else
                        {
                            // A fill price is sent as is and does not change the reference used
                            // for the next step.
                            extraAdultDetail.Amount = _hotel.FillChildPrice.Value;
                        }
                        // Unlike the extra adult amount, child entries are kept even when their
                        // amount is zero.
                        additionalGuest.Add(extraAdultDetail);
                    }
                    guestNumber++;
                }
            }



            // Base amounts replace the placeholder only when some were produced. Additional
            // amounts stay unset when there are none.
            if (baseGuest.Any())
                result.Rates[0].BaseByGuestAmts = baseGuest.ToArray();
            if (additionalGuest.Any())
                result.Rates[0].AdditionalGuestAmounts = additionalGuest.ToArray();
            return result;
        }

        /// <summary>
        /// Fills an additional-guest amount from one occupancy price. Count 1 carries its full
        /// price; higher counts carry the difference from priorGuestAmount. The code is ADULTCODE
        /// for ExtraAdult and CHILDCODE for anything else. Example: count 2 priced 50 with
        /// priorGuestAmount 30 gives 20, with MaxAdditionalGuests 2.
        /// </summary>
        private void FillAdditionalGuest(RateUploadTypeAdditionalGuestAmount additionalGuestAmt, decimal priorGuestAmount, ExternalChannel.Data.OccupancyPrice occupation, ExportPMSInfo chPMSInfo)
        {
            decimal occupationPrice = chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? occupation.Price + occupation.FixedTax : occupation.Price) : (chPMSInfo.FixedTaxIncluded.Value ? occupation.PriceBeforeTax + occupation.FixedTax : occupation.PriceBeforeTax);
            additionalGuestAmt.AmountSpecified = true;
            additionalGuestAmt.Amount = occupation.OcupancyCount == 1 ? occupationPrice : occupationPrice - priorGuestAmount;
            additionalGuestAmt.AgeQualifyingCode = occupation.OcupancyType == EOcupancyType.ExtraAdult ? ADULTCODE : CHILDCODE;
            additionalGuestAmt.MaxAdditionalGuestsSpecified = true;
            additionalGuestAmt.MaxAdditionalGuests = occupation.OcupancyCount;
        }

        /// <summary>
        /// Starts a restriction message for one period with Start and End dates and the room and
        /// rate codes when present. Every weekday flag is on, which holds because
        /// BuilParticularMessage already split weekday masks into full-week runs. BookingRules is
        /// left for AnalyzeIncludeOnRestrictionsMessage to fill.
        /// </summary>
        private OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage CreateGenericRuleMessageType(ExportPMSInfo chPMSInfo)
        {
            OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage restrictionsMessage = new OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage();
            restrictionsMessage.StatusApplicationControl = new StatusApplicationControlType();
            restrictionsMessage.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            restrictionsMessage.StatusApplicationControl.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (!String.IsNullOrEmpty(chPMSInfo.Room))
            {
                restrictionsMessage.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
                // The room code is sent as an inventory code. InvCodeApplication is set only
                // together with it.
                restrictionsMessage.StatusApplicationControl.InvCodeApplication = "InvCode";
            }
            if (!String.IsNullOrEmpty(chPMSInfo.Rate))
            {
                restrictionsMessage.StatusApplicationControl.RatePlanCode = chPMSInfo.Rate;
                restrictionsMessage.StatusApplicationControl.RatePlanCodeType = "RatePlanCode";
            }
            // Each flag is paired with its Specified twin; without the twin the serializer would
            // leave the flag out.
            restrictionsMessage.StatusApplicationControl.MonSpecified = true;
            restrictionsMessage.StatusApplicationControl.Mon = true;
            restrictionsMessage.StatusApplicationControl.TueSpecified = true;
            restrictionsMessage.StatusApplicationControl.Tue = true;
            restrictionsMessage.StatusApplicationControl.WedsSpecified = true;
            restrictionsMessage.StatusApplicationControl.Weds = true;
            restrictionsMessage.StatusApplicationControl.ThurSpecified = true;
            restrictionsMessage.StatusApplicationControl.Thur = true;
            restrictionsMessage.StatusApplicationControl.FriSpecified = true;
            restrictionsMessage.StatusApplicationControl.Fri = true;
            restrictionsMessage.StatusApplicationControl.SatSpecified = true;
            restrictionsMessage.StatusApplicationControl.Sat = true;
            restrictionsMessage.StatusApplicationControl.SunSpecified = true;
            restrictionsMessage.StatusApplicationControl.Sun = true;
            return restrictionsMessage;
        }

        /// <summary>
        /// Metodo que genera la estructura del mensaje para enviar la disponibilidad.
        /// </summary>
        /// <returns></returns>
        protected OTA_HotelInvCountNotifRQ CreateAvailabilityMessage(
        out Guid channelMessageId
            )
        {
            // The new Guid goes back to the caller, and its ToHex form becomes the
            // TransactionIdentifier, so the ChannelMessage record and the request carry the same
            // id.
            OTA_HotelInvCountNotifRQ message = new OTA_HotelInvCountNotifRQ();
            channelMessageId = Guid.NewGuid();
            message.TransactionIdentifier = channelMessageId.ToHex();
            message.POS = new SourceType2[] { new SourceType2() };
            // POS holds a fixed AgentSine and a RequestorID of Type "10" with the hotel's
            // communication user and password.
            message.POS[0].AgentSine = "ALMEVO";
            message.POS[0].RequestorID = new SourceTypeRequestorID2 { Type = "10", ID = _hotel.CommunicationUser, MessagePassword = _hotel.CommunicationPassword };
            message.Version = 1.0m;
            // Only the chain and hotel codes are set here; SendParticularData fills the Inventory
            // array afterwards.
            message.Inventories = new InvCountType { ChainCode = _hotel.ChannelHotelChainCode, HotelCode = _hotel.ChannelHotelCode };

            return message;
        }

        /// <summary>
        /// Metodo que genera la estructura del mensaje para enviar las restricciones.
        /// </summary>
        /// <returns></returns>
        protected OTA_HotelBookingRuleNotifRQ CreateRestrictionsMessage(
        out Guid channelMessageId
            )
        {
            // Same header layout as the availability request, with its own generated types.
            // SendParticularData fills the RuleMessage array.
            OTA_HotelBookingRuleNotifRQ message = new OTA_HotelBookingRuleNotifRQ();
            channelMessageId = Guid.NewGuid();
            message.TransactionIdentifier = channelMessageId.ToHex();
            message.POS = new SourceType1[] { new SourceType1() };
            message.POS[0].AgentSine = "ALMEVO";
            message.POS[0].RequestorID = new SourceTypeRequestorID1 { Type = "10", ID = _hotel.CommunicationUser, MessagePassword = _hotel.CommunicationPassword };
            message.Version = 1.0m;
            message.RuleMessages = new OTA_HotelBookingRuleNotifRQRuleMessages { ChainCode = _hotel.ChannelHotelChainCode, HotelCode = _hotel.ChannelHotelCode };

            return message;
        }

        /// <summary>
        /// Metodo que genera la estructura para enviar los precios.
        /// </summary>
        /// <returns></returns>
        protected OTA_HotelRatePlanNotifRQ CreatePricesMessage(
        out Guid channelMessageId
            )
        {
            // Same header layout for rate plans. SendParticularData fills the RatePlan array.
            OTA_HotelRatePlanNotifRQ message = new OTA_HotelRatePlanNotifRQ();
            channelMessageId = Guid.NewGuid();
            message.TransactionIdentifier = channelMessageId.ToHex();
            message.POS = new IdisoMessages.Idiso.SourceType[] { new IdisoMessages.Idiso.SourceType() };
            message.POS[0].AgentSine = "ALMEVO";
            message.POS[0].RequestorID = new SourceTypeRequestorID { Type = "10", ID = _hotel.CommunicationUser, MessagePassword = _hotel.CommunicationPassword };
            message.Version = 1.0m;
            message.RatePlans = new OTA_HotelRatePlanNotifRQRatePlans { ChainCode = _hotel.ChannelHotelChainCode, HotelCode = _hotel.ChannelHotelCode };

            return message;
        }

        /// <summary>
        /// Establece el estado de la comunicacion
        /// </summary>
        protected override void SetSendProcessState()
        {
            // Marks the export request as sent to the channel.
            this.InformedRequestStatus = EExportRequestStatus.SendToChannel;
        }

        /// <summary>
        /// Envia el correo del resultado del proceso
        /// </summary>

        protected override void SendExportResultMail()
        {
            // Keeps the base behaviour unchanged.
            base.SendExportResultMail();
        }

        /// <summary>
        /// Fills ExportMessageInformation first, then hands it to ManagePMSExportedData to store
        /// the per-message export data.
        /// </summary>
        protected override void UpdateExportedData()
        {
            CommonTraceLog.GeneralLog.TraceVerbose("Entro al UpdateExportedData");

            this.FillExportMessageInformation();
            ManagePMSExportedData exportedDataMgr = new ManagePMSExportedData();
            exportedDataMgr.UpdateChannelMessageExportedData(this.ExportMessageInformation);
        }


        /// <summary>
        /// Adds one rate plan per period element. Plans are grouped by AvailStatusRateKey, which
        /// becomes one prices request, and then by AvailStatusRegimenMessageKey. Plans are never
        /// merged, so two periods with the same keys become two plans in one request.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod,
            Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> rateMessagesByRoomRate
            , EDataUpdateType exportConcept)
        {
            Dictionary<string, List<HotelRatePlanType>> availStatusRegimenMessagesByRoomRate = null;
            List<HotelRatePlanType> availStatusRegimenMessages = null;
            HotelRatePlanType availStatusRegimenMessage = null;

            foreach (ExportPMSInfo elementPMS in elementPMSByPeriod)
            {
                rateMessagesByRoomRate.TryGetValue(elementPMS.AvailStatusRateKey, out availStatusRegimenMessagesByRoomRate);
                if (availStatusRegimenMessagesByRoomRate == null)
                {
                    availStatusRegimenMessagesByRoomRate = new Dictionary<string, List<HotelRatePlanType>>();
                    rateMessagesByRoomRate.Add(elementPMS.AvailStatusRateKey, availStatusRegimenMessagesByRoomRate);
                }
                availStatusRegimenMessagesByRoomRate.TryGetValue(elementPMS.AvailStatusRegimenMessageKey, out availStatusRegimenMessages);
                if (availStatusRegimenMessages == null)
                {
                    availStatusRegimenMessages = new List<HotelRatePlanType>();
                    availStatusRegimenMessagesByRoomRate.Add(elementPMS.AvailStatusRegimenMessageKey, availStatusRegimenMessages);
                }
                // Each period becomes a separate plan built by CreateGenericRateMessageType.
                availStatusRegimenMessage = CreateGenericRateMessageType(elementPMS);
                availStatusRegimenMessages.Add(availStatusRegimenMessage);
            }
        }

        /// <summary>
        /// Returns one copy per input element with FromDate and ToDate both set to its Date, so
        /// each element stays a one-day period. The inputs themselves are left untouched.
        /// </summary>
        protected List<ExportPMSInfo> GetExportPMSInfoByDay(List<ExportPMSInfo> elementList)
        {
            List<ExportPMSInfo> result = new List<ExportPMSInfo>();

            foreach (ExportPMSInfo itemExp in elementList)
            {
                // Cloning keeps the day store's objects from being changed by the date rewrite.
                ExportPMSInfo auxElementPMSInformation = itemExp.Clone();
                auxElementPMSInformation.FromDate = new DateTime?(itemExp.Date);
                auxElementPMSInformation.ToDate = new DateTime?(itemExp.Date);
                result.Add(auxElementPMSInformation);
            }

            return result;
        }

        /// <summary>
        /// Turns the grouped day data into channel requests and posts them: availability first,
        /// restrictions only if availability succeeded, then prices. The return value is true only
        /// if every HTTP post succeeded at transport level. externalResponse is true only if every
        /// parsed reply had Success and no Errors. A reply with errors to a post that went through
        /// throws ChannelResponseException.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            externalResponse = true;
            error = string.Empty;
            ECode code = ECode.None;
            object response = null;
            List<ExportPMSInfo> elementPMSByPeriod = null;
            // Each map has two levels: the outer key picks the request a message is sent in, and
            // the inner key groups entries within it.
            Dictionary<string, Dictionary<string, List<BaseInvCountType>>> availStatusMessagesByRoomRate =
                new Dictionary<string, Dictionary<string, List<BaseInvCountType>>>();

            Dictionary<string, Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>> ruleMessagesByRoomRate =
                new Dictionary<string, Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>>();

            Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> rateMessagesByRoomRate =
                new Dictionary<string, Dictionary<string, List<HotelRatePlanType>>>();

            #region Preparo estructuras de Canal

            // With no room data, every section below finds nothing to send and the method returns
            // true for both results.
            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData exportRoomData in _exportPMSDataByRoom.Values)
                {
                    #region Rate Data

                    // Rate plans are built only from the meal-plan store, and only for days that
                    // have at least one price.
                    if (exportRoomData.RoomRateData != null && exportRoomData.RoomRateRegimenData.Values.Any())
                    {
                        foreach (Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> exportRateData in exportRoomData.RoomRateRegimenData.Values)
                        {
                            foreach (Dictionary<DateTime, ExportPMSInfo> exportPMSInfoByDate in exportRateData.Values)
                            {
                                // Prices go through the base GetExportPMSInfoByPeriod with
                                // RPRates, while availability is split per day.
                                elementPMSByPeriod = GetExportPMSInfoByPeriod(
                                    exportPMSInfoByDate.Values.Where(x => x.Price != null && x.Price.Any())
                                    .ToList(),
                                    null,
                                    EDataUpdateType.RPRates);
                                AnalyzeIncludeOnRateMessage(elementPMSByPeriod, rateMessagesByRoomRate, EDataUpdateType.RPRates);
                            }
                        }
                    }

                    #endregion

                    #region Availability Data

                    // Room-level availability: only days with a value, one entry per day.
                    if (exportRoomData.RoomData != null && exportRoomData.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        elementPMSByPeriod = GetExportPMSInfoByDay(
                           exportRoomData.RoomData.Values.Where(x => x.Availability.HasValue)
                           .ToList());

                        IncludeAvailabilityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate);
                    }

                    // Rate-level availability and all restrictions come from RoomRateData.
                    // RoomData and the meal-plan store supply no restrictions.
                    if (exportRoomData.RoomRateData != null && exportRoomData.RoomRateData.Values.Any())
                    {
                        foreach (Dictionary<DateTime, ExportPMSInfo> exportRateData in exportRoomData.RoomRateData.Values)
                        {

                            elementPMSByPeriod = GetExportPMSInfoByDay(
                               exportRateData.Values.Where(x => x.Availability.HasValue)
                               .ToList());

                            IncludeAvailabilityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate);

                            #endregion

                            #region Restrictions

                            // Each restriction concept is filtered on its own field, so a day
                            // lacking one value still contributes the others.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(
                                exportRateData.Values.Where(x => x.Close.HasValue)
                                .ToList(),
                                null,
                                EDataUpdateType.RPClosed);
                            // Close concepts each produce their own messages, as
                            // AnalyzeIncludeOnRestrictionsMessage never reuses a message for them.
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPClosed);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(
                                exportRateData.Values.Where(x => x.CloseArrival.HasValue)
                                .ToList(),
                                null,
                                EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPArriveClosed);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(
                                exportRateData.Values.Where(x => x.CloseDeparture.HasValue)
                                .ToList(),
                                null,
                                EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPDepartureClosed);

                            // The four length-of-stay passes fill messages that pair a min and a
                            // max of the same kind, arrival-based or stay-through.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(
                                exportRateData.Values.Where(x => x.ArrivalMaxLOS.HasValue)
                                .ToList(),
                                null,
                                EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPArriveMaxNights);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(
                                exportRateData.Values.Where(x => x.ArrivalMinLOS.HasValue)
                                .ToList(),
                                null,
                                EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPArriveMinNights);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(
                                exportRateData.Values.Where(x => x.MaxLOS.HasValue)
                                .ToList(),
                                null,
                                EDataUpdateType.RPMaxNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPMaxNights);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(
                                exportRateData.Values.Where(x => x.MinLOS.HasValue)
                                .ToList(),
                                null,
                                EDataUpdateType.RPMinNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPMinNights);
                            #endregion
                        }
                    }
                }
            }

            #endregion

            #region Availability

            // Both start true, so a section with nothing to send counts as successful.
            bool availabilityResponse = true;
            bool availOk = true;
            OTA_HotelInvCountNotifRS availStatusResponse = null;

            List<AvailabilityMessageInformation> availabilityMessagesInformation = new List<AvailabilityMessageInformation>();

            //Construccion de los mensajes
            if (availStatusMessagesByRoomRate.Values != null && availStatusMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose(
                    "Hay datos de disponibilidad, a enviar ");
                AvailabilityMessageInformation availabilityMessage = null;
                // One OTA_HotelInvCountNotifRQ per outer key. All non-empty inner lists are
                // flattened into its Inventory array.
                foreach (Dictionary<string, List<BaseInvCountType>> availStatusMessagesByRoomRateAux in availStatusMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    Guid channelMessageId;
                    availabilityMessage = new AvailabilityMessageInformation();
                    availabilityMessage.AvailabilityMessage = CreateAvailabilityMessage(out channelMessageId);
                    // Each record starts as Fail and changes to SendToChannel only after a
                    // successful reply.
                    availabilityMessage.AvailabilityChannelMessage = new ChannelMessage
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier = ((IdisoMessages.Idiso.OTA_HotelInvCountNotifRQ)availabilityMessage.AvailabilityMessage).TransactionIdentifier,
                        ExportState = EChannelExportState.Fail
                    };
                    // Availability records join MessagesIncluded when they are built, so a message
                    // not sent because an earlier one failed stays recorded as Fail.
                    ExportMessageInformation.MessagesIncluded.Add(availabilityMessage.AvailabilityChannelMessage);
                    availabilityMessagesInformation.Add(availabilityMessage);
                    List<BaseInvCountType> auxAvailStatusMessages = new List<BaseInvCountType>();
                    foreach (List<BaseInvCountType> availStatusMessages in availStatusMessagesByRoomRateAux.Values.Where(x => x.Any()))
                    {
                        auxAvailStatusMessages.AddRange(availStatusMessages);
                    }
                    ((IdisoMessages.Idiso.OTA_HotelInvCountNotifRQ)availabilityMessage.AvailabilityMessage).Inventories.Inventory = auxAvailStatusMessages.ToArray();
                }

                #region Envio de disponibilidad

                foreach (AvailabilityMessageInformation availabilityMessageAux in availabilityMessagesInformation)
                {
                    availStatusResponse = null;
                    availabilityMessageAux.AvailabilityChannelMessage.ExportDateUtc = DateTime.UtcNow;
                    // The call reports transport success as its result and gives back the parsed
                    // reply through response.
                    availabilityResponse = HTTPPost(
                        this.UrlIdisoSendExportAvailability,
                        this.AvailabilityTimeOut,
                        (object)availabilityMessageAux.AvailabilityMessage,
                        ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                        out response,
                        out error,
                        out code);

                    // A reply of another type leaves availStatusResponse null, which counts as
                    // failure.
                    if (response != null)
                        availStatusResponse = response as OTA_HotelInvCountNotifRS;

                    // A reply counts as success only if it parsed, has a Success element and has
                    // no Errors. An empty Errors array counts as no errors.
                    availOk =
                        availStatusResponse != null
                        && availStatusResponse.Success != null
                        && (availStatusResponse.Errors == null || !availStatusResponse.Errors.Any());

                    if (availOk)
                        availabilityMessageAux.AvailabilityChannelMessage.ExportState = EChannelExportState.SendToChannel;
                    // The first failure of either kind stops the remaining availability messages
                    // from being sent.
                    if (!availOk || !availabilityResponse)
                        break;
                }

                // Errors in the reply to a post that went through become an exception; a transport
                // failure just returns with availabilityResponse false. Example message:
                // "Availability:<br></br>textA<br></br>textB", made from distinct, non-empty,
                // trimmed ShortText values.
                if (availabilityResponse && !availOk && availStatusResponse != null && availStatusResponse.Errors != null && availStatusResponse.Errors.Any())
                {
                    List<string> errors = new List<string>();
                    errors.AddRange(availStatusResponse.Errors.Distinct().Select(x => x.ShortText));
                    error = "Availability:<br></br>" + string.Join("<br></br>",
                        errors.Where(x => !string.IsNullOrEmpty(x))
                        .Distinct()
                        .Select(x => x.Trim()));
                    throw new ChannelResponseException(error);
                }

                #endregion
            }

            #endregion

            #region Restrictions

            // Restriction requests are built only when availability succeeded or had nothing to
            // send. Otherwise restOk stays true and no restrictions are posted.
            bool restrictionsResponse = true;
            bool restOk = true;
            MessageAcknowledgementType restrictionsStatusResponse = null;

            List<RestrictionMessageInformation> restrictionMessagesInformation = new List<RestrictionMessageInformation>();

            //Construccion de los mensajes
            if (availOk && ruleMessagesByRoomRate.Values != null && ruleMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose(
                    "Hay datos de  restricciones");
                RestrictionMessageInformation ruleMessage = null;
                foreach (Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>> ruleMessagesByRoomRateAux in ruleMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    Guid channelMessageId;
                    ruleMessage = new RestrictionMessageInformation();
                    ruleMessage.RestrictionMessage = CreateRestrictionsMessage(out channelMessageId);
                    ruleMessage.RestrictionChannelMessage = new ChannelMessage
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier = ((IdisoMessages.Idiso.OTA_HotelBookingRuleNotifRQ)ruleMessage.RestrictionMessage).TransactionIdentifier,
                        ExportState = EChannelExportState.Fail
                    };
                    // The record is kept in the local list here, but it joins MessagesIncluded
                    // only when its post starts.
                    restrictionMessagesInformation.Add(ruleMessage);
                    List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage> auxAvailStatusMessages = new List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>();
                    foreach (List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage> availStatusMessages in ruleMessagesByRoomRateAux.Values.Where(x => x.Any()))
                    {
                        auxAvailStatusMessages.AddRange(availStatusMessages);
                    }
                    ((IdisoMessages.Idiso.OTA_HotelBookingRuleNotifRQ)ruleMessage.RestrictionMessage).RuleMessages.RuleMessage = auxAvailStatusMessages.ToArray();
                }

                #region Envio de restricciones

                foreach (RestrictionMessageInformation availabilityMessageAux in restrictionMessagesInformation)
                {
                    restrictionsStatusResponse = null;
                    availabilityMessageAux.RestrictionChannelMessage.ExportDateUtc = DateTime.UtcNow;
                    // Restriction messages skipped after an earlier failure are therefore never
                    // recorded in MessagesIncluded.
                    ExportMessageInformation.MessagesIncluded.Add(availabilityMessageAux.RestrictionChannelMessage);
                    restrictionsResponse = HTTPPost(
                    this.UrlIdisoSendExportRestrictions,
                        this.RestrictionsTimeOut,
                        (object)availabilityMessageAux.RestrictionMessage,
                        ChannelComunicationBase.EPostType.RestrictionsUpdateRQ,
                        out response,
                        out error,
                        out code);
                    // The reply is read as MessageAcknowledgementType; anything else leaves
                    // restrictionsStatusResponse null, and the message counts as failed.
                    if (response != null)
                        restrictionsStatusResponse = response as MessageAcknowledgementType;

                    restOk =
                        restrictionsStatusResponse != null
                        && restrictionsStatusResponse.Success != null
                        && (restrictionsStatusResponse.Errors == null || !restrictionsStatusResponse.Errors.Any());

                    if (restOk)
                        availabilityMessageAux.RestrictionChannelMessage.ExportState = EChannelExportState.SendToChannel;
                    // As with availability, the first failure stops the remaining restriction
                    // messages.
                    if (!restOk || !restrictionsResponse)
                        break;
                }

                // Same error-to-exception rule as availability, with a "Restrictions:" prefix.
                if (restrictionsResponse && !restOk && restrictionsStatusResponse != null && restrictionsStatusResponse.Errors != null && restrictionsStatusResponse.Errors.Any())
                {
                    List<string> errors = new List<string>();
                    errors.AddRange(restrictionsStatusResponse.Errors.Distinct().Select(x => x.ShortText));
                    error = "Restrictions:<br></br>" + string.Join("<br></br>",
                        errors.Where(x => !string.IsNullOrEmpty(x))
                        .Distinct()
                        .Select(x => x.Trim()));
                    throw new ChannelResponseException(error);
                }


                #endregion
            }

            #endregion

            #region Prices

            // Prices are sent whatever happened to availability and restrictions, provided no
            // exception was thrown before this point.
            bool priceResponse = true;
            bool priceOk = true;
            OTA_HotelRatePlanNotifRS pricesStatusResponse = null;

            //Envio de los mensajes de precios
            List<PriceMessageInformation> priceMessagesInformation = new List<PriceMessageInformation>();
            if (rateMessagesByRoomRate.Values != null && rateMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose(
                    "Hay datos de  precios");
                PriceMessageInformation priceMessage = null;
                // One OTA_HotelRatePlanNotifRQ per AvailStatusRateKey group, holding every plan of
                // its inner lists.
                foreach (Dictionary<string, List<HotelRatePlanType>> rateMessagesByRoomRateAux in rateMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    Guid channelMessageId;
                    priceMessage = new PriceMessageInformation();
                    priceMessage.PriceMessage = CreatePricesMessage(out channelMessageId);
                    priceMessage.PriceChannelMessage = new ChannelMessage
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier = ((IdisoMessages.Idiso.OTA_HotelRatePlanNotifRQ)priceMessage.PriceMessage).TransactionIdentifier,
                        ExportState = EChannelExportState.Fail
                    };
                    priceMessagesInformation.Add(priceMessage);
                    List<HotelRatePlanType> auxRateMessages = new List<HotelRatePlanType>();
                    foreach (List<HotelRatePlanType> rateMessages in rateMessagesByRoomRateAux.Values.Where(x => x.Any()))
                    {
                        auxRateMessages.AddRange(rateMessages);
                    }
                    ((IdisoMessages.Idiso.OTA_HotelRatePlanNotifRQ)priceMessage.PriceMessage).RatePlans.RatePlan = auxRateMessages.ToArray();
                }

                foreach (PriceMessageInformation priceMessageAux in priceMessagesInformation)
                {
                    pricesStatusResponse = null;
                    priceMessageAux.PriceChannelMessage.ExportDateUtc = DateTime.UtcNow;
                    // Price records, like restriction records, are recorded only when their post
                    // starts.
                    ExportMessageInformation.MessagesIncluded.Add(priceMessageAux.PriceChannelMessage);
                    priceResponse = HTTPPost(
                        this.UrlIdisoSendExportPrices,
                        this.PricesTimeOut,
                        (object)priceMessageAux.PriceMessage,
                        ChannelComunicationBase.EPostType.RateUpdateRQ,
                        out response,
                        out error,
                        out code);
                    // A reply of another type leaves pricesStatusResponse null and counts as
                    // failure.
                    if (response != null)
                        pricesStatusResponse = response as OTA_HotelRatePlanNotifRS;

                    priceOk =
                        pricesStatusResponse != null
                        && pricesStatusResponse.Success != null
                        && (pricesStatusResponse.Errors == null || !pricesStatusResponse.Errors.Any());

                    // Only a clean reply changes the record from Fail to SendToChannel.
                    if (priceOk)
                        priceMessageAux.PriceChannelMessage.ExportState = EChannelExportState.SendToChannel;
                    if (!priceOk || !priceResponse)
                        break;
                }

                // Same error-to-exception rule, with a "Prices:" prefix.
                if (priceResponse && !priceOk && pricesStatusResponse != null && pricesStatusResponse.Errors != null && pricesStatusResponse.Errors.Any())
                {
                    List<string> errors = new List<string>();
                    errors.AddRange(pricesStatusResponse.Errors.Distinct().Select(x => x.ShortText));
                    error = "Prices:<br></br>" + string.Join("<br></br>",
                        errors.Where(x => !string.IsNullOrEmpty(x))
                        .Distinct()
                        .Select(x => x.Trim()));
                    throw new ChannelResponseException(error);
                }
            }

            #endregion

            // Example: the availability post goes through but its reply has no Success element and
            // no Errors. availOk is false, so no exception is thrown, restrictions are skipped and
            // prices are still sent. externalResponse ends up false.
            externalResponse = availOk && restOk && priceOk;
            // Reports only transport results. In the example above it is true if the availability
            // and price posts both went through.
            return availabilityResponse && restrictionsResponse && priceResponse;
        }

        /// <summary>
        /// Busca si existen datos de los nuevos Conceptos (Dispo, Precios, Restricciones) para exportar
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            // Hands the search for new availability, price and restriction data to a base routine.
            FindAlmeVoDataToExport();
        }
        #endregion
    }
}
