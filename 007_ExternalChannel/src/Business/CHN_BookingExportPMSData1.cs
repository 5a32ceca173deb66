/*
 * Turns exported hotel data (availability, close states, length-of-stay limits and prices) into
 * OTA availability and rate-amount notification requests, posts them, and sorts the replies into
 * errors or communication failures. The constructor resolves per-hotel settings against channel
 * defaults. BuilParticularMessage splits each queued item by its weekday mask and folds the pieces
 * into _exportPMSDataByRoom, keyed by room, rate plan, meal plan and date. SendParticularData
 * groups those per-date entries, builds status and rate elements, cuts them into requests capped
 * by the element-count settings, and registers each request before CallExternalMethodAsync.
 * SendMessageToChannel posts one request, and GetErrors formats the collected failures.
 */
#region namespaces

using BookingMessages;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using AuxMessages = BookingMessages;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

#endregion


namespace ExternalChannel.Business
{
    /// <summary>
    /// Fills in the channel-specific hooks of ExportPMSDataGeneral: serialization, length-of-stay
    /// candidates for the three service models, delete elements for missing stay limits, message
    /// building, sending and response analysis. Shared state such as PMSDataInformation,
    /// _exportPMSDataByRoom, DataToExport, ExternalRequestListByIdentifier and the error lists
    /// lives in the base class, and these overrides read and fill it in the order the base class
    /// calls them.
    /// </summary>
    public class CHN_BookingExportPMSData1 : ExportPMSDataGeneral
    {
        #region Constants

        /// <summary>
        /// Written as the Time of a SetMinLOS element when the minimum stay is 1, and DELETEMAXLOS
        /// below when the maximum equals DEFAULTMAXLOS. So the default value goes out as "0"
        /// instead of its number: an ArrivalMinLOS of 1 is sent as "0", while 3 is sent as "3".
        /// </summary>
        private const string DELETEMINLOS = "0";
        private const string DELETEMAXLOS = "0";

        #endregion

        #region Properties

        /// <summary>
        /// Used as CommunicatorPost.Timeout for price posts, while AvailabilityTimeOut is used for
        /// availability and restriction posts. GetExternalAsyncTimeout adds
        /// GeneralConfiguration.WSAsyncTimeOut to the larger of the two.
        /// </summary>
        protected int PricesTimeOut { get; set; }
        protected int AvailabilityTimeOut { get; set; }
        /// <summary>
        /// Target of every AvailRateUpdateRQ post. The constructor takes the hotel's
        /// SendAvailability URL when it is non-empty, otherwise the default UrlExportAvailability.
        /// UrlBookingHotelExportPrices follows the same rule for RateUpdateRQ posts.
        /// </summary>
        protected string UrlBookingSendHotelExportData { get; set; }
        protected string UrlBookingHotelExportPrices { get; set; }
        /// <summary>
        /// Taken only from the channel defaults, with no per-hotel override, and handed out through
        /// GetComunicationUser and GetComunicationPassword as the network credentials of each
        /// CommunicatorPost.
        /// </summary>
        protected string FixUserComunication { get; set; }
        protected string FixPasswordComunication { get; set; }
        /// <summary>
        /// Caps how many AvailStatusMessage elements one availability request carries.
        /// SendParticularData closes a request when its counter equals this value, so with 100 and
        /// 250 elements in one group the group yields requests of 100, 100 and 50. A value of 0 or
        /// less is never equalled by the counter, which starts at 1, so the whole group then goes
        /// into a single request.
        /// </summary>
        protected int MaxBookingMessageAvailabilityElementCount { get; set; }
        protected int MaxBookingMessagePriceElementCount { get; set; }
        /// <summary>
        /// When greater than 0, SendParticularData fills a period list with FillExportPeriodList
        /// and appends a period key to every price grouping key, so elements from different periods
        /// land in different requests. At 0 or less the list stays null and only the room and rate
        /// keys decide the grouping. MaxAvailabilityPeriodDaysCount does the same for inventory and
        /// restrictions.
        /// </summary>
        protected int MaxPricePeriodDaysCount { get; set; }
        protected int MaxAvailabilityPeriodDaysCount { get; set; }
        /// <summary>
        /// Returned by GetCommunicationRetry. BookingAsyncQuantity is returned by
        /// GetExternalAsyncQuantity, and both feed the base class's sending loop.
        /// </summary>
        protected int MaxCommunicationRetry { get; set; }
        protected int BookingAsyncQuantity { get; set; }
        #endregion

        #region Initialize

        protected override string GetComunicationUser()
        {
            return FixUserComunication;
        }

        protected override string GetComunicationPassword()
        {
            return FixPasswordComunication;
        }

        /// <summary>
        /// Each nullable hotel setting wins over its channel default through ??, so with
        /// hotel.AvailabilityTimeOut null and a default of 30 the timeout becomes 30, while a hotel
        /// value of 45 gives 45. The two URLs use a string test instead: a hotel URL that is
        /// missing or empty falls back to the default URL.
        /// </summary>
        public CHN_BookingExportPMSData1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations,
            DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // Both start empty so that the IsNullOrEmpty fallbacks further down still choose the
            // default URLs when the hotel has no specific URLs at all.
            string pmsUrlHotelSendAvailability = string.Empty;
            string pmsUrlHotelSendPrices = string.Empty;
            // SpecificUrls is only read when it exists and holds entries; otherwise both URLs keep
            // the empty start values.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out pmsUrlHotelSendAvailability);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendPrices, out pmsUrlHotelSendPrices);
            }

            FixUserComunication = defaultConfigurations.FixUserComunication;
            FixPasswordComunication = defaultConfigurations.FixPasswordComunication;

            AvailabilityTimeOut = (hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability);
            PricesTimeOut = (hotel.PriceTimeOut ?? defaultConfigurations.TimeOutExportPrices);
            UrlBookingSendHotelExportData = (!string.IsNullOrEmpty(pmsUrlHotelSendAvailability) ? pmsUrlHotelSendAvailability : defaultConfigurations.UrlExportAvailability);
            UrlBookingHotelExportPrices = (!string.IsNullOrEmpty(pmsUrlHotelSendPrices) ? pmsUrlHotelSendPrices : defaultConfigurations.UrlExportPrices);
            MaxBookingMessageAvailabilityElementCount = (hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount);
            MaxBookingMessagePriceElementCount = (hotel.MaxPriceElementCount ?? defaultConfigurations.PricesMessageElementCount);
            MaxPricePeriodDaysCount = (hotel.PriceMaxPeriodDaysCount ?? defaultConfigurations.PricesPeriodDaysCount);
            MaxAvailabilityPeriodDaysCount = (hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount);
            MaxCommunicationRetry = (hotel.ExportCommunicationRetry ?? defaultConfigurations.MaxCommunicationRetry);
            BookingAsyncQuantity = (hotel.ExportExternalAsyncQuantity ?? defaultConfigurations.ThreadExternalAsyncQuantity);
        }
        #endregion

        #region Serialization - Deserialization Methods
        /// <summary>
        /// Only AvailRateUpdateRQ and RateUpdateRQ get a serializer; any other post type returns an
        /// empty string. The object goes through XmlSerializer into memory, is reloaded into an
        /// XmlDocument, and the OuterXml of the expected root element is returned. This gives the
        /// element alone, without the XML declaration the serializer writes. If the serialized root
        /// does not carry the expected name, the result is also empty.
        /// </summary>
        protected override string SerializeObject(Object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string xmlString = string.Empty;
            System.Xml.Serialization.XmlSerializer serializer = null;
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            System.Xml.XmlNode xmlNode = null;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(AuxMessages.OTA_HotelAvailNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(AuxMessages.OTA_HotelRateAmountNotifRQ));

            if (serializer != null)
            {
                System.IO.MemoryStream memStream = new System.IO.MemoryStream();
                serializer.Serialize(memStream, requestObj);
                // The serializer leaves the stream positioned at its end, so it is rewound before
                // the reader takes the whole text.
                memStream.Position = 0;
                System.IO.StreamReader sReader = new System.IO.StreamReader(memStream);
                string xmlSource = sReader.ReadToEnd();
                xmlDoc.LoadXml(xmlSource);

                // The root is looked up by element name, so it must match the root name the
                // serializer writes for the chosen type.
                if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                    xmlNode = xmlDoc["OTA_HotelAvailNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                    xmlNode = xmlDoc["OTA_HotelRateAmountNotifRQ"];
                if (xmlNode != null)
                {
                    xmlString = xmlNode.OuterXml;
                }
            }

            return xmlString;
        }

        /// <summary>
        /// Maps the raw reply text back to OTA_HotelAvailNotifRS or OTA_HotelRateAmountNotifRS by
        /// post type. Other post types leave the result null. The string is encoded as UTF-8 bytes
        /// and read by the serializer from a memory stream; malformed XML makes Deserialize throw.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            object response = null;
            XmlSerializer serializer = null;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(AuxMessages.OTA_HotelAvailNotifRS));
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(AuxMessages.OTA_HotelRateAmountNotifRS));
            }

            UTF8Encoding utf8 = new UTF8Encoding();
            if (serializer != null)
            {
                MemoryStream memStream = new MemoryStream(utf8.GetBytes(responseObj));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memStream, Encoding.UTF8);
                response = serializer.Deserialize(memStream);
            }

            return response;
        }
        #endregion

        #region Build Data To Export

        #region Service Channel
        /// <summary>
        /// Builds the LengthOfStayCandidate list for the NH service model. Restrictions asks for
        /// all four combinations of MinLOS or MaxLOS with ArrivalDateBased true or false, in that
        /// order. Each single LOS element type adds only its own entry, for example
        /// StayThroughMaxLOS gives one MaxLOS entry with ArrivalDateBased false. Any other element
        /// type yields an empty array. GetHTML5LengthsOfStayCandidates and
        /// GetCloudLengthsOfStayCandidates repeat this rule over their own model types, so a change
        /// here has to be made in all three.
        /// </summary>
        protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            var lengOfStayCandidates = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            var candidateList = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                candidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                candidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                candidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                candidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengOfStayCandidates.LengthOfStayCandidate = candidateList.ToArray();

            return lengOfStayCandidates;
        }

        /// <summary>
        /// Same four-candidate rule as GetNHLengthsOfStayCandidates, built over the HTML5 model
        /// types.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            var lengOfStayCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            var candidateList = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                candidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                candidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                candidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                candidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengOfStayCandidates.LengthOfStayCandidate = candidateList.ToArray();

            return lengOfStayCandidates;
        }

        /// <summary>
        /// Same four-candidate rule as GetNHLengthsOfStayCandidates, built over the cloud service
        /// model types.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            var lengOfStayCandidates = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            var candidateList = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                candidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                candidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                candidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                candidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengOfStayCandidates.LengthOfStayCandidate = candidateList.ToArray();

            return lengOfStayCandidates;
        }

        /// <summary>
        /// Receives one LengthsOfStay block read back for the NH model. It queues a delete element
        /// carrying DELETELENGTHOFSTAY for each requested limit the block does not contain. When
        /// ArrivalDateBasedSpecified is false, nothing is queued. Example: ArrivalDateBased false,
        /// elementType Restrictions, and LengthOfStay holding only a MinLOS entry queues a single
        /// RPMaxNights delete. A null LengthOfStay queues both limits of the block's side. The
        /// queued items always carry the element type Restrictions and a null currency, whatever
        /// elementType was passed.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate,
            string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode,
            string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays,
            DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            var exportElementList = new List<PMSDataInfo>();

            // Blocks that are not arrival-based map to the stay-through update types RPMinNights
            // and RPMaxNights; the branch below maps arrival-based blocks to RPArriveMinNights and
            // RPArriveMaxNights.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                              EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                              pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                              null, weekDays, DELETELENGTHOFSTAY);
                        // Each CreatePMSDataInfo result is appended to the shared
                        // PMSDataInformation through AddRangeSafe. exportElementList is only a
                        // holder for the latest result.
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if ( (availStatusMessageLengthsOfStay.LengthOfStay == null)
                        || (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                            EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                            pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
            }
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                            EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                            pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                            null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                            EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                            pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                            null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
            }
        }

        /// <summary>
        /// Cloud-model copy of InsertNHDeleteLenthOfStayElementsByType: the same branches on
        /// ArrivalDateBased, the same missing-limit test and the same delete elements, read from
        /// WSCloud.LengthsOfStayType.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate,
            string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode,
            string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, 
            WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            var exportElementList = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                              EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                              pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                              null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if ((availStatusMessageLengthsOfStay.LengthOfStay == null)
                        || (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                            EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                            pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
            }
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                            EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                            pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                            null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                            EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                            pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                            null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
            }
        }

        /// <summary>
        /// HTML5-model copy of InsertNHDeleteLenthOfStayElementsByType with identical branching and
        /// delete elements, read from WSHTML5Support.Models.LengthsOfStayType.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate,
            string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode,
            string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, 
            WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            var exportElementList = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                              EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                              pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                              pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                              null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if ((availStatusMessageLengthsOfStay.LengthOfStay == null)
                        || (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                            EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                            pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
            }
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                            EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                            pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                            null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        (!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        exportElementList = CreatePMSDataInfo(EExportElementType.Restrictions,
                            EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate,
                            pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null,
                            null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(exportElementList);
                    }
                }
            }
        }

        /// <summary>
        /// Removes duplicate availability items and rebuilds PMSDataInformation in the order
        /// availability, then restrictions, then prices. Items of any other element type are not
        /// carried into the rebuilt list. Restrictions and prices are kept as they are, without
        /// de-duplication.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            var optimizedAvailability = new List<PMSDataInfo>();

            optimizedAvailability.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

            var availabilityAdded = new Dictionary<string, PMSDataInfo>();
            string key = string.Empty;
            List<PMSDataInfo> tempPMSDataInformation = new List<PMSDataInfo>();
            foreach (PMSDataInfo availability in optimizedAvailability)
            {
                // Availability with no operator, allotment or virtual projection code loses its
                // channel rate plan. This changes the shared item itself, so it is both keyed here
                // and later stored by BuilParticularMessage at room level, in RoomData.
                if ((string.IsNullOrEmpty(availability.PMSOperatorCode)) &&
                    (string.IsNullOrEmpty(availability.PMSAllotmentCode)) &&
                    (string.IsNullOrEmpty(availability.PMSVirtualAvailabilityProjectionCode)))
                    availability.ChannelRatePlanCode = string.Empty;

                // Key shape: room|rate|from|to|value|weekday, with "_" for an empty room, rate or
                // value. Two items for room DBL with no rate, the same dates, value 5 and the same
                // weekday field both give "DBL|_|<from>|<to>|5|<weekday>". Only the first of them
                // is kept.
                key = (!string.IsNullOrEmpty(availability.ChannelRoomTypeCode) ? availability.ChannelRoomTypeCode : "_") + "|" +
                        (!string.IsNullOrEmpty(availability.ChannelRatePlanCode) ? availability.ChannelRatePlanCode : "_") + "|" +
                        availability.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" + availability.ToDate.ToString("dd-MM-yyyy HH:mm:ss")
                         + "|" + (!string.IsNullOrEmpty(availability.ValuePMS) ? availability.ValuePMS : "_")
                         + "|" + availability.WeekDay.ToString();

                // The first item with a given key is kept and later duplicates are dropped, so the
                // order of PMSDataInformation decides which of two equal entries survives.
                if (!availabilityAdded.ContainsKey(key))
                {
                    availabilityAdded.Add(key, availability);
                    tempPMSDataInformation.Add(availability);
                }
            }

            // Build Optimized List removing availability if exists to the same date
            tempPMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            tempPMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));
            // AssignSafe replaces the shared list's contents with the rebuilt list.
            PMSDataInformation.AssignSafe(tempPMSDataInformation);
        }

        /// <summary>
        /// Splits one item into runs of consecutive active days, each with WeekDays "1111111", and
        /// then folds every run into _exportPMSDataByRoom one date at a time. WeekDays is indexed
        /// by (int)DayOfWeek, so position 0 is Sunday and position 6 is Saturday. Example: mask
        /// "0111110" from a Saturday through the Sunday nine days later yields a single
        /// Monday-to-Friday copy. The leading weekend and the trailing weekend are inactive runs
        /// and are never added.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            List<PMSDataInfo> normalizedByWeekDayMessages = new List<PMSDataInfo>();
            if (pmsData.WeekDays == "1111111")
                normalizedByWeekDayMessages.Add(pmsData);
            else
            {
                PMSDataInfo actualMessage = null;
                bool activePeriod = false;
                bool todayActive = false;
                // Walks every date of the range. A FromDate later than ToDate skips the loop,
                // leaves actualMessage null and adds no message.
                for (DateTime dateToAnalyze = pmsData.FromDate.Date; dateToAnalyze <= pmsData.ToDate.Date; dateToAnalyze = dateToAnalyze.AddDays(1))
                {
                    // Compares the current day with the state of the run in progress. A change of
                    // state ends the run; only an active run is kept, ending on the previous day.
                    todayActive = (pmsData.WeekDays[(int)dateToAnalyze.DayOfWeek] == '1');
                    if (actualMessage == null)
                    {
                        actualMessage = pmsData.Clone();
                        actualMessage.WeekDays = "1111111";
                        actualMessage.FromDate = dateToAnalyze.Date;
                        activePeriod = pmsData.WeekDays[(int)dateToAnalyze.DayOfWeek] == '1';
                    }
                    else if (activePeriod != todayActive)
                    {
                        if (activePeriod)
                        {
                            actualMessage.ToDate = dateToAnalyze.AddDays(-1);
                            normalizedByWeekDayMessages.Add(actualMessage);
                        }
                        // Every run, active or inactive, starts from a fresh clone. This way the
                        // next active run never shares an object with one already added.
                        actualMessage = pmsData.Clone();
                        actualMessage.WeekDays = "1111111";
                        actualMessage.FromDate = dateToAnalyze.Date;
                        activePeriod = pmsData.WeekDays[(int)dateToAnalyze.DayOfWeek] == '1';
                    }
                }

                // Closes the final run at the item's own ToDate, but only when that run is active.
                if (actualMessage != null && activePeriod)
                {
                    actualMessage.ToDate = pmsData.ToDate.Date;
                    normalizedByWeekDayMessages.Add(actualMessage);
                }
            }

            ExportData exportPMSByRoom = null;
            ExportPMSInfo exportPMSDateElement = null;
            Dictionary<DateTime, ExportPMSInfo> exportPMSData = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> exportPMSRegimenData = null;
            DateTime currentExportDate;
            int intValue;
            int intProcessValue;

            foreach (PMSDataInfo pmsWeekDayData in normalizedByWeekDayMessages)
            {
                // Only items that ValidExportConceptByChannel accepts are stored and recorded in
                // DataToExport. Rejected ones are dropped here without a trace.
                if (ValidExportConceptByChannel(pmsWeekDayData))
                {
                    // Storage has three levels. Items with no rate plan go to the room's RoomData.
                    // Items with a rate plan but no meal plan go to RoomRateData[rate]. Items with
                    // both go to RoomRateRegimenData[rate][meal]. Every level ends in a dictionary
                    // keyed by date, and missing levels are created on first use.
                    _exportPMSDataByRoom.TryGetValue(pmsWeekDayData.ChannelRoomTypeCode, out exportPMSByRoom);
                    if (exportPMSByRoom == null)
                    {
                        exportPMSByRoom = new ExportData();
                        _exportPMSDataByRoom.Add(pmsWeekDayData.ChannelRoomTypeCode, exportPMSByRoom);
                    }

                    if (string.IsNullOrEmpty(pmsWeekDayData.ChannelRatePlanCode))
                    {
                        exportPMSData = exportPMSByRoom.RoomData;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(pmsWeekDayData.ChannelMealPlanCode))
                        {
                            exportPMSByRoom.RoomRateData.TryGetValue(pmsWeekDayData.ChannelRatePlanCode, out exportPMSData);
                            if (exportPMSData == null)
                            {
                                exportPMSData = new Dictionary<DateTime,ExportPMSInfo>();
                                exportPMSByRoom.RoomRateData.Add(pmsWeekDayData.ChannelRatePlanCode, exportPMSData);
                            }
                        }
                        else
                        { 
                            exportPMSByRoom.RoomRateRegimenData.TryGetValue(pmsWeekDayData.ChannelRatePlanCode, out exportPMSRegimenData);

                            if (exportPMSRegimenData == null)
                            {
                                exportPMSRegimenData = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                exportPMSByRoom.RoomRateRegimenData.Add(pmsWeekDayData.ChannelRatePlanCode, exportPMSRegimenData);
                            }
                            exportPMSRegimenData.TryGetValue(pmsWeekDayData.ChannelMealPlanCode, out exportPMSData);
                            if (exportPMSData == null)
                            {
                                exportPMSData = new Dictionary<DateTime, ExportPMSInfo>();
                                exportPMSRegimenData.Add(pmsWeekDayData.ChannelMealPlanCode, exportPMSData);
                            }
                        }
                    }
                    // One ExportPMSInfo exists per date in the chosen dictionary. It is created on
                    // first use by CreateExportPMSInfo, and every later item for that date updates
                    // the same object.
                    for (currentExportDate = pmsWeekDayData.FromDate.Date; currentExportDate <= pmsWeekDayData.ToDate.Date; currentExportDate = currentExportDate.AddDays(1))
                    {
                        exportPMSData.TryGetValue(currentExportDate, out exportPMSDateElement);
                        if (exportPMSDateElement == null)
                        {
                            exportPMSDateElement = CreateExportPMSInfo(currentExportDate, pmsWeekDayData);
                            exportPMSData.Add(currentExportDate, exportPMSDateElement);
                        }

                        if (ExportAvailabilityConceptByChannel(pmsWeekDayData))
                        {
                            // TransformAvailabilityValue converts ValuePMS and int.Parse reads the
                            // result, throwing on text that is not a number. The lowest value per
                            // date wins: 5 then 3 stores 3, and 3 then 5 also stores 3.
                            intValue = int.Parse(TransformAvailabilityValue(pmsWeekDayData.ValuePMS, out intProcessValue));
                            if (!exportPMSDateElement.Availability.HasValue || intValue < exportPMSDateElement.Availability.GetValueOrDefault())
                                exportPMSDateElement.Availability = intValue;
                        }
                        else if (ExportRestrictionsConceptByChannel(pmsWeekDayData))
                        {
                            // Restrictions are applied by the base helpers, LOS values first and
                            // close states second, on the same per-date object.
                            ProcessLOSRestrictions(exportPMSDateElement, pmsWeekDayData);
                            ProcessCloseRestrictions(exportPMSDateElement, pmsWeekDayData);
                        }
                        else if (ExportPricesConceptByChannel(pmsWeekDayData))
                        {
                            // For prices the last item processed for a date overwrites the price
                            // list, tax flags, currency and action.
                            exportPMSDateElement.Price = pmsWeekDayData.ListOccupancyPrice;
                            exportPMSDateElement.TaxIncluded = pmsWeekDayData.PMSTaxIncluded;
                            exportPMSDateElement.FixedTaxIncluded = pmsWeekDayData.PMSFixedTaxIncluded;
                            exportPMSDateElement.Currency = pmsWeekDayData.ChannelCurrencyCode;
                            exportPMSDateElement.ExportElementAction = pmsWeekDayData.ExportElementAction;
                        }
                    }

                    // Recorded once per normalized run, after all of its dates have been stored.
                    DataToExport.Add(new ChannelDataToExport() {ElemenType = pmsWeekDayData.ElemenType, ParticularElementMessage = pmsWeekDayData});
                }
            }
        }
        #endregion
        #region Generate Message
        /// <summary>
        /// Creates an empty status element for the date range of one grouped entry, with dates
        /// formatted as yyyy-MM-dd. InvTypeCode and RatePlanCode are set only when Room or Rate is
        /// non-empty, so room-level inventory goes out without a rate plan. FromDate and ToDate
        /// must have values, since .Value throws on a null Nullable. Every element gets a LocatorID
        /// made from a new Guid.
        /// </summary>
        private AvailStatusMessageType  CreateGenericAvailStatusMessageType(ExportPMSInfo gcPMSInfo)
        {
            AvailStatusMessageType availStatusMessage = new AvailStatusMessageType();
            availStatusMessage.StatusApplicationControl = new StatusApplicationControlType();
            availStatusMessage.StatusApplicationControl.Start = gcPMSInfo.FromDate.Value.ToString("yyyy-MM-dd");
            availStatusMessage.StatusApplicationControl.End = gcPMSInfo.ToDate.Value.ToString("yyyy-MM-dd");

            if (!string.IsNullOrEmpty(gcPMSInfo.Room))
                availStatusMessage.StatusApplicationControl.InvTypeCode = gcPMSInfo.Room;
            if (!string.IsNullOrEmpty(gcPMSInfo.Rate))
                availStatusMessage.StatusApplicationControl.RatePlanCode = gcPMSInfo.Rate;

            availStatusMessage.LocatorID = GuidExt.ToHex(Guid.NewGuid());

            return availStatusMessage;
        }


        

        /// <summary>
        /// Adds one new status element with BookingLimit per grouped inventory entry; it never
        /// merges. The outer key is AvailStatusRoomKey, plus "|" and the period key when a period
        /// list is given. The inner key is AvailStatusMessageKey. SendParticularData later batches
        /// each outer entry into its own requests, so the outer key decides which elements can
        /// share a request.
        /// </summary>
        private void IncludeQuantityPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<AvailStatusMessageType>> availStatusMessageByRoom = null;
            List<AvailStatusMessageType> availStatusMessageList = null;
            AvailStatusMessageType genericMessage = null;
            string exportRatePeriodKey = string.Empty;
            foreach (ExportPMSInfo pmsElement in quantityByPeriod)
            {
                exportRatePeriodKey = pmsElement.AvailStatusRoomKey;

                if (exportPeriodList != null)
                    exportRatePeriodKey = pmsElement.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, pmsElement.FromDate.Value);
                availStatusMessagesByRoomRate.TryGetValue(exportRatePeriodKey, out availStatusMessageByRoom);
                if (availStatusMessageByRoom == null)
                {
                    availStatusMessageByRoom = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(exportRatePeriodKey, availStatusMessageByRoom);
                }

                availStatusMessageByRoom.TryGetValue(pmsElement.AvailStatusMessageKey, out availStatusMessageList);
                if (availStatusMessageList == null)
                {
                    availStatusMessageList = new List<AvailStatusMessageType>();
                    availStatusMessageByRoom.Add(pmsElement.AvailStatusMessageKey, availStatusMessageList);
                }

                genericMessage = CreateGenericAvailStatusMessageType(pmsElement);
                if (pmsElement.Availability.HasValue)
                {
                    genericMessage.BookingLimit = pmsElement.Availability.Value.ToString();
                }

                availStatusMessageList.Add(genericMessage);       
            }
        }

        /// <summary>
        /// Puts a close state or LOS value onto an existing element in the same bucket when it
        /// fits, otherwise onto a new one. Close states reuse the first element with no
        /// RestrictionStatus. Arrival LOS values reuse the first element with no LengthsOfStay or
        /// with ArrivalDateBased "1". Stay LOS values reuse the first with none or "0". Inventory
        /// elements from IncludeQuantityPeriods qualify, so with the call order in
        /// SendParticularData an RPClosed status lands on the inventory element of the same key.
        /// The RPArriveClosed status that follows needs a new element, and RPMinNights then goes
        /// back to the inventory element.
        /// </summary>
        private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<AvailStatusMessageType>> availStatusMessageByRoom = null;
            List<AvailStatusMessageType> availStatusMessageList = null;
            AvailStatusMessageType genericMessage = null;
            string exportRatePeriodKey = string.Empty;
            foreach (ExportPMSInfo pmsElement in elementPMSByPeriod)
            {
                exportRatePeriodKey = pmsElement.AvailStatusRoomKey;

                if (exportPeriodList != null)
                    exportRatePeriodKey = pmsElement.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, pmsElement.FromDate.Value);

                availStatusMessagesByRoomRate.TryGetValue(exportRatePeriodKey, out availStatusMessageByRoom);
                if (availStatusMessageByRoom == null)
                {
                    availStatusMessageByRoom = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(exportRatePeriodKey, availStatusMessageByRoom);
                }

                availStatusMessageByRoom.TryGetValue(pmsElement.AvailStatusMessageKey, out availStatusMessageList);
                if (availStatusMessageList == null)
                {
                    availStatusMessageList = new List<AvailStatusMessageType>();
                    availStatusMessageByRoom.Add(pmsElement.AvailStatusMessageKey, availStatusMessageList);
                }

                // Reset for each entry; without it the match found for the previous entry would
                // carry over and skip the search.
                genericMessage = null;
                foreach (AvailStatusMessageType messageToAnalyze in availStatusMessageList)
                {
                    switch (exportConcept)
                    {
                        case EDataUpdateType.RPClosed:
                        case EDataUpdateType.RPArriveClosed:
                        case EDataUpdateType.RPDepartureClosed:
                            // Build Generic
                            if (messageToAnalyze.RestrictionStatus == null)
                                genericMessage = messageToAnalyze;
                            break;
                        case EDataUpdateType.RPArriveMinNights:
                        case EDataUpdateType.RPArriveMaxNights:
                            if (messageToAnalyze.LengthsOfStay == null || (messageToAnalyze.LengthsOfStay != null && messageToAnalyze.LengthsOfStay.ArrivalDateBased == "1"))

                                genericMessage = messageToAnalyze;
                            break;
                        case EDataUpdateType.RPMinNights:
                        case EDataUpdateType.RPMaxNights:
                            if (messageToAnalyze.LengthsOfStay == null || (messageToAnalyze.LengthsOfStay != null && messageToAnalyze.LengthsOfStay.ArrivalDateBased == "0"))
                                genericMessage = messageToAnalyze;
                            break;
                    }

                    if (genericMessage != null)
                    {
                        break;
                    }
                }

                if (genericMessage == null)
                {
                    genericMessage = CreateGenericAvailStatusMessageType(pmsElement);
                    availStatusMessageList.Add(genericMessage);
                }

                List<LengthsOfStayTypeLengthOfStay> addLengthOfStay;
                LengthsOfStayTypeLengthOfStay newLengthOfStay;
                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:
                        // The close states are exclusive per element: RestrictionStatus is
                        // replaced whole, and that is why the search above skips elements that
                        // already have one. Close.Value, CloseArrival.Value and
                        // CloseDeparture.Value are read without checks. SendParticularData only
                        // passes entries where the matching value HasValue.
                        genericMessage.RestrictionStatus = new AvailStatusMessageTypeRestrictionStatus() { StatusSpecified = true };
                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            genericMessage.RestrictionStatus.RestrictionSpecified = false;
                            genericMessage.RestrictionStatus.Status = pmsElement.Close.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            genericMessage.RestrictionStatus.RestrictionSpecified = true;
                            genericMessage.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Arrival;
                            genericMessage.RestrictionStatus.Status = pmsElement.CloseArrival.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            genericMessage.RestrictionStatus.RestrictionSpecified = true;
                            genericMessage.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Departure;
                            genericMessage.RestrictionStatus.Status = pmsElement.CloseDeparture.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                    case EDataUpdateType.RPMinNights:
                    case EDataUpdateType.RPMaxNights:
                        // LengthsOfStay is created once per element, and its ArrivalDateBased flag
                        // is fixed by the first LOS value placed on it. Later values are appended
                        // by copying the array into a list, adding the new item and turning it
                        // back into an array.
                        if (genericMessage.LengthsOfStay == null)
                        {
                            genericMessage.LengthsOfStay = new LengthsOfStayType();
                            // If arrival deadline
                            if (exportConcept == EDataUpdateType.RPArriveMaxNights || exportConcept == EDataUpdateType.RPArriveMinNights)
                            {
                                genericMessage.LengthsOfStay.ArrivalDateBased = "1";
                            }
                            else  
                            {
                                genericMessage.LengthsOfStay.ArrivalDateBased = "0";
                            }
                        }
                        addLengthOfStay = new List<LengthsOfStayTypeLengthOfStay>();
                        if (genericMessage.LengthsOfStay.LengthOfStay != null && genericMessage.LengthsOfStay.LengthOfStay.Any()) 
                            addLengthOfStay = genericMessage.LengthsOfStay.LengthOfStay.ToList();
                        newLengthOfStay = new LengthsOfStayTypeLengthOfStay() {MinMaxMessageTypeSpecified = true};
                        addLengthOfStay.Add(newLengthOfStay);
                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // A minimum of 1, or a null value through ?? 1, is sent as
                            // DELETEMINLOS; any other value is sent as its number. A maximum equal
                            // to DEFAULTMAXLOS is sent as DELETEMAXLOS in the same way.
                            newLengthOfStay.Time = (pmsElement.ArrivalMinLOS ?? 1) != 1 ? pmsElement.ArrivalMinLOS.Value.ToString() : DELETEMINLOS;
                            newLengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS;
                        }
                        if (exportConcept == EDataUpdateType.RPMinNights)
                        {
                            newLengthOfStay.Time = (pmsElement.MinLOS ?? 1) != 1 ? pmsElement.MinLOS.Value.ToString() : DELETEMINLOS;
                            newLengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS;
                        }
                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            newLengthOfStay.Time = (pmsElement.ArrivalMaxLOS ?? DEFAULTMAXLOS) != DEFAULTMAXLOS ? pmsElement.ArrivalMaxLOS.Value.ToString() : DELETEMAXLOS;
                            newLengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS;
                        }
                        if (exportConcept == EDataUpdateType.RPMaxNights)
                        {
                            newLengthOfStay.Time = (pmsElement.MaxLOS ?? DEFAULTMAXLOS) != DEFAULTMAXLOS ? pmsElement.MaxLOS.Value.ToString() : DELETEMAXLOS;
                            newLengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS;
                        }

                        genericMessage.LengthsOfStay.LengthOfStay = addLengthOfStay.ToArray();
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one rate element with a single Rate in the given currency. Amounts are added only
        /// when prices exist and the action is not Delete; otherwise the rate carries no
        /// BaseByGuestAmts. The main amount comes from the adult price whose count equals
        /// MaxAdults, or from the per-room price when MaxAdults is missing or 0. A second amount
        /// with NumberOfGuests is added for MinAdults when MinAdults is positive and differs from
        /// the main price's count. With MaxAdults 2 and MinAdults 1 two amounts are sent; with
        /// MinAdults 2 only one is sent.
        /// </summary>
        private RateAmountMessageType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            var rateMessage = new RateAmountMessageType();

            rateMessage.LocatorID = GuidExt.ToHex(Guid.NewGuid());

            rateMessage.StatusApplicationControl = new StatusApplicationControlType();
            if (!string.IsNullOrEmpty(chPMSInfo.Room))
                rateMessage.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
            if (!string.IsNullOrEmpty(chPMSInfo.Rate))
                rateMessage.StatusApplicationControl.RatePlanCode = chPMSInfo.Rate;
            rateMessage.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            rateMessage.StatusApplicationControl.End = chPMSInfo.ToDate.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            rateMessage.Rates = new RateAmountMessageTypeRate[1];
            rateMessage.Rates[0] = new RateAmountMessageTypeRate();
            rateMessage.Rates[0].CurrencyCode = chPMSInfo.Currency;

            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && !(chPMSInfo.ExportElementAction == EExportElementAction.Delete))
            {
                List<RateUploadTypeBaseByGuestAmt> amounts = new List<RateUploadTypeBaseByGuestAmt>();
                RateUploadTypeBaseByGuestAmt newAmount = null;
                OccupancyPrice amountPrice = null;

                if ((chPMSInfo.MaxAdults ?? 0) > 0)
                    amountPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == chPMSInfo.MaxAdults.Value);
                else amountPrice = chPMSInfo.Price.FirstOrDefault(x => x.IsPerRoom);

                int sendSingleRoomRate = 0;
                if (amountPrice != null)
                {
                    newAmount = new RateUploadTypeBaseByGuestAmt();
                    // TaxIncluded picks the amount field. Tax included gives AmountAfterTax from
                    // Price; otherwise AmountBeforeTax from PriceBeforeTax. FixedTaxIncluded adds
                    // FixedTax in either case: Price 100 with FixedTax 2 and both flags set gives
                    // 102. TaxIncluded and FixedTaxIncluded are read with .Value and must be set.
                    if (chPMSInfo.TaxIncluded.Value)
                    {
                        newAmount.AmountAfterTaxSpecified = true;
                        newAmount.AmountAfterTax = chPMSInfo.TaxIncluded.Value ? 
                            (chPMSInfo.FixedTaxIncluded.Value ? (amountPrice.Price + amountPrice.FixedTax) : amountPrice.Price) : 
                            (chPMSInfo.FixedTaxIncluded.Value ? (amountPrice.PriceBeforeTax + amountPrice.FixedTax) : amountPrice.PriceBeforeTax);
                    }
                    else
                    {
                        newAmount.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? (amountPrice.PriceBeforeTax + amountPrice.FixedTax) : amountPrice.PriceBeforeTax;
                        newAmount.AmountBeforeTaxSpecified = true;
                    }
                    amounts.Add(newAmount);
                    // The single-occupancy amount is only requested when the main price's
                    // occupancy count differs from MinAdults. A room priced per room, whose count
                    // does not match, also qualifies.
                    sendSingleRoomRate = (chPMSInfo.MinAdults.HasValue && chPMSInfo.MinAdults.Value > 0 && amountPrice.OcupancyCount != chPMSInfo.MinAdults.Value ? chPMSInfo.MinAdults.Value : 0);
                }

                if (sendSingleRoomRate > 0)
                {
                    amountPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == sendSingleRoomRate);
                    if (amountPrice != null)
                    {
                        newAmount = new RateUploadTypeBaseByGuestAmt()
                        {
                            NumberOfGuests = amountPrice.OcupancyCount.ToString()
                        };

                        if (chPMSInfo.TaxIncluded.Value)
                        {
                            newAmount.AmountAfterTaxSpecified = true;
                            newAmount.AmountAfterTax = chPMSInfo.TaxIncluded.Value ?
                                (chPMSInfo.FixedTaxIncluded.Value ? (amountPrice.Price + amountPrice.FixedTax) : amountPrice.Price) :
                                (chPMSInfo.FixedTaxIncluded.Value ? (amountPrice.PriceBeforeTax + amountPrice.FixedTax) : amountPrice.PriceBeforeTax);
                        }
                        else
                        {
                            newAmount.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? (amountPrice.PriceBeforeTax + amountPrice.FixedTax) : amountPrice.PriceBeforeTax;
                            newAmount.AmountBeforeTaxSpecified = true;
                        }
                        amounts.Add(newAmount);
                    }    
                }

                if (amounts.Any()) rateMessage.Rates[0].BaseByGuestAmts = amounts.ToArray();
            }

            return rateMessage;
        }

        /// <summary>
        /// Adds one new rate element per grouped price entry, with no merging. The outer key is
        /// AvailStatusRateKey plus the period key when prices are split into periods, and the inner
        /// key is AvailStatusRoomKey. So one price request only groups elements that share a rate
        /// and a period.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<RateAmountMessageType>>> rateMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<RateAmountMessageType>> rateMessageByRoom = null;
            List<RateAmountMessageType> genericMessagePeriodList = null;
            RateAmountMessageType genericMessage = null;
            string exportRatePeriodKey = string.Empty;
            foreach (ExportPMSInfo pmsElement in elementPMSByPeriod)
            {
                exportRatePeriodKey = pmsElement.AvailStatusRateKey;
                if (exportPeriodList != null)
                    exportRatePeriodKey = pmsElement.AvailStatusRateKey + "|" + GetExportPeriodKey(exportPeriodList, pmsElement.FromDate.Value);

                rateMessagesByRoomRate.TryGetValue(exportRatePeriodKey, out rateMessageByRoom);
                if (rateMessageByRoom == null)
                {
                    rateMessageByRoom = new Dictionary<string, List<RateAmountMessageType>>();
                    rateMessagesByRoomRate.Add(exportRatePeriodKey, rateMessageByRoom);
                }

                rateMessageByRoom.TryGetValue(pmsElement.AvailStatusRoomKey, out genericMessagePeriodList);
                if (genericMessagePeriodList == null)
                {
                    genericMessagePeriodList = new List<RateAmountMessageType>();
                    rateMessageByRoom.Add(pmsElement.AvailStatusRoomKey, genericMessagePeriodList);
                }

                genericMessage = CreateGenericRateMessageType(pmsElement);
                genericMessagePeriodList.Add(genericMessage);
            }
        }
        #endregion
               
        #endregion

        #region Send Data To External Channel

        /// <summary>
        /// Sending runs in three phases. First, the stored per-date data is grouped and turned into
        /// status and rate elements in two dictionaries. Next, the elements are cut into requests.
        /// Last, the asynchronous send runs when any request exists. error is always returned
        /// empty, and the result is true when nothing has to be sent, otherwise whatever
        /// CallExternalMethodAsync returns.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            externalResponse = true;
            error = string.Empty;
            List<ExportPMSInfo> elementPMSByPeriod = null;
            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<RateAmountMessageType>>> rateMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<RateAmountMessageType>>>();
            Guid availabilityMessageId;
            List<ExportPeriodDefinition> quantityPeriodList = null;
            List<ExportPeriodDefinition> pricesPeriodList = null;

            // When a day count is 0 or less its period list stays null. GetExportPMSInfoByPeriod
            // then receives null, and the grouping keys carry no period suffix.
            if (MaxAvailabilityPeriodDaysCount > 0)
            {
                quantityPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(MaxAvailabilityPeriodDaysCount, quantityPeriodList);
            }
            if (MaxPricePeriodDaysCount > 0)
            {
                pricesPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(MaxPricePeriodDaysCount, pricesPeriodList);
            }

            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData exportPMSRoomData in _exportPMSDataByRoom.Values)
                {
                    // Room-level data is sent only as inventory. Room-rate data, including
                    // meal-plan data, is sent as inventory, the three close states, the four LOS
                    // values and prices.
                    if (exportPMSRoomData.RoomData != null && exportPMSRoomData.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        // Only dates that carry an availability value are grouped, as RTInventory,
                        // for the room-level data.
                        elementPMSByPeriod = GetExportPMSInfoByPeriod(exportPMSRoomData.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), quantityPeriodList, EDataUpdateType.RTInventory);
                        IncludeQuantityPeriods(elementPMSByPeriod, availMessagesByRoomRate, quantityPeriodList);
                    }

                    if ((exportPMSRoomData.RoomRateData != null && exportPMSRoomData.RoomRateData.Values.Any()) || (exportPMSRoomData.RoomRateRegimenData != null && exportPMSRoomData.RoomRateRegimenData.Values.Any()))
                    {
                        // Rate-level data with no meal plan and data per meal plan are handled
                        // alike: the meal-plan dictionaries of every rate plan are flattened and
                        // appended to the plain rate dictionaries.
                        IEnumerable<Dictionary<DateTime, ExportPMSInfo>> exportPMSRateRoomDataList = exportPMSRoomData.RoomRateData != null ? exportPMSRoomData.RoomRateData.Values : Enumerable.Empty<Dictionary<DateTime, ExportPMSInfo>>();
                        if (exportPMSRoomData.RoomRateRegimenData != null)
                            exportPMSRateRoomDataList = exportPMSRateRoomDataList.Concat(exportPMSRoomData.RoomRateRegimenData.Values.SelectMany(x => x.Values));
                        foreach (Dictionary<DateTime, ExportPMSInfo> exportPMSRateRoomData in exportPMSRateRoomDataList)
                        {
                            // Inventory has to come first, then the close states and then the LOS
                            // values. AnalyzeIncludeOnAvailStatusMessage reuses elements created
                            // earlier in the same bucket, so a different order would change how
                            // many elements are sent and which values share one.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportPMSRateRoomData.Values.Where(x => x.Availability.HasValue).ToList(), quantityPeriodList, EDataUpdateType.RTInventory);
                            IncludeQuantityPeriods(elementPMSByPeriod, availMessagesByRoomRate, quantityPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportPMSRateRoomData.Values.Where(x => x.Close.HasValue).ToList(), quantityPeriodList, EDataUpdateType.RPClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availMessagesByRoomRate, EDataUpdateType.RPClosed, quantityPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportPMSRateRoomData.Values.Where(x => x.CloseArrival.HasValue).ToList(), quantityPeriodList, EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availMessagesByRoomRate, EDataUpdateType.RPArriveClosed, quantityPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportPMSRateRoomData.Values.Where(x => x.CloseDeparture.HasValue).ToList(), quantityPeriodList, EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availMessagesByRoomRate, EDataUpdateType.RPDepartureClosed, quantityPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportPMSRateRoomData.Values.Where(x => x.MinLOS.HasValue).ToList(), quantityPeriodList, EDataUpdateType.RPMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availMessagesByRoomRate, EDataUpdateType.RPMinNights, quantityPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportPMSRateRoomData.Values.Where(x => x.MaxLOS.HasValue).ToList(), quantityPeriodList, EDataUpdateType.RPMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availMessagesByRoomRate, EDataUpdateType.RPMaxNights, quantityPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportPMSRateRoomData.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), quantityPeriodList, EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availMessagesByRoomRate, EDataUpdateType.RPArriveMinNights, quantityPeriodList);

                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportPMSRateRoomData.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), quantityPeriodList, EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availMessagesByRoomRate, EDataUpdateType.RPArriveMaxNights, quantityPeriodList);

                            // Prices use their own period list, and entries whose action is Delete
                            // are left out, so deletions produce no rate element.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(exportPMSRateRoomData.Values.Where(x => x.Price != null && x.Price.Any() && !(x.ExportElementAction == EExportElementAction.Delete)).ToList(), pricesPeriodList, EDataUpdateType.RPRates);
                            AnalyzeIncludeOnRateMessage(elementPMSByPeriod, rateMessagesByRoomRate, EDataUpdateType.RPRates, pricesPeriodList);
                        }
                    }
                }
            }

            List<AvailabilityMessageInformation> availabilityMessageList = new List<AvailabilityMessageInformation>();
            List<OTA_HotelAvailNotifRQ> availabilityMessages = new List<OTA_HotelAvailNotifRQ>();
            // Each outer entry of availMessagesByRoomRate is batched on its own: the counter and
            // the open request are reset per entry, so one request never mixes elements from two
            // outer keys.
            if (availMessagesByRoomRate.Values != null && availMessagesByRoomRate.Values.Any(x => x.Any()))
            {

                AvailabilityMessageInformation actualClientMessage = null;
                int countel = 0;
                foreach (Dictionary<string, List<AvailStatusMessageType>> actualAvailabilityStatusMessagesByRoom in availMessagesByRoomRate.Values)
                {
                    countel = 0;
                    actualClientMessage = null;
                    List<AvailStatusMessageType> MessagesClientAvai = new List<AvailStatusMessageType>();
                    foreach (List<AvailStatusMessageType> pendingMessageList in actualAvailabilityStatusMessagesByRoom.Values.Where(x => x.Any()))
                    {
                        foreach (AvailStatusMessageType availability in pendingMessageList)
                        {
                            countel++;
                            // A request is opened lazily for the first element of a batch. It is
                            // immediately listed in MessagesIncluded with ExportState Fail and
                            // registered in ExternalRequestListByIdentifier under its EchoToken,
                            // with AvailRateUpdateRQ as post type.
                            if (actualClientMessage == null)
                            {
                                actualClientMessage = new AvailabilityMessageInformation();
                                actualClientMessage.AvailabilityMessage = CreateAvailabilityMessage(out availabilityMessageId);
                                actualClientMessage.AvailabilityChannelMessage = new ChannelMessage()
                                {
                                    ChannelMessageId = availabilityMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier =
                                        ((OTA_HotelAvailNotifRQ)actualClientMessage.AvailabilityMessage).EchoToken,
                                    ExportState = EChannelExportState.Fail
                                };
                                ExportMessageInformation.MessagesIncluded.Add(actualClientMessage
                                    .AvailabilityChannelMessage);
                                availabilityMessageList.Add(actualClientMessage);
                                ExternalRequestListByIdentifier.Add(actualClientMessage.AvailabilityChannelMessage.MessageIdentifier,
                                     new ExternalRequest()
                                    {
                                        Identifier = actualClientMessage.AvailabilityChannelMessage.MessageIdentifier,
                                        ErrorCode = null,
                                        PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                        RequestMessage = actualClientMessage
                                    });
                                MessagesClientAvai = new List<AvailStatusMessageType>();   
                            
                            }

                            MessagesClientAvai.Add(availability);

                            // A full batch gets its array assigned and the open request is closed.
                            // ToArray copies the elements, so clearing the list afterwards leaves
                            // the assigned array intact, and the next element opens a new request.
                            if (countel == MaxBookingMessageAvailabilityElementCount)
                            {
                                ((OTA_HotelAvailNotifRQ) actualClientMessage.AvailabilityMessage)
                                    .AvailStatusMessages.AvailStatusMessage = MessagesClientAvai.ToArray();

                                actualClientMessage = null;
                                countel = 0;
                                                MessagesClientAvai.Clear();
                            
                            }
                        }
                    }
                    // Leftover elements of the outer entry, fewer than the cap, go into the open
                    // request, and a new one is created if none is open.
                    if (MessagesClientAvai.Any())
                    {
                        if (actualClientMessage == null)
                        {
                            actualClientMessage = new AvailabilityMessageInformation();
                            actualClientMessage.AvailabilityMessage = CreateAvailabilityMessage(out availabilityMessageId);
                            actualClientMessage.AvailabilityChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = availabilityMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier =
                                    ((OTA_HotelAvailNotifRQ)actualClientMessage.AvailabilityMessage).EchoToken,
                                ExportState = EChannelExportState.Fail
                            };
                            ExportMessageInformation.MessagesIncluded.Add(actualClientMessage.AvailabilityChannelMessage);
                            ExternalRequestListByIdentifier.Add(actualClientMessage.AvailabilityChannelMessage.MessageIdentifier,
                                new ExternalRequest()
                                {
                                    Identifier = actualClientMessage.AvailabilityChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                    RequestMessage = actualClientMessage
                                });
                            availabilityMessageList.Add(actualClientMessage);
                        }

                        ((OTA_HotelAvailNotifRQ)actualClientMessage.AvailabilityMessage).AvailStatusMessages
                            .AvailStatusMessage = MessagesClientAvai.ToArray();
                    }
                }
            }

            List<PriceMessageInformation> priceMessageList = new List<PriceMessageInformation>();
            // Prices are batched exactly as availability above, capped by
            // MaxBookingMessagePriceElementCount, with the counter and open request reset per
            // outer key. Each request is registered as RateUpdateRQ.
            if (rateMessagesByRoomRate.Values != null && rateMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                List<RateAmountMessageType> pendingMessages2 = null;
                PriceMessageInformation actualClientPriceMessage = null;
                int priceElementCount = 0;

                foreach (Dictionary<string, List<RateAmountMessageType>> actualRateAmountMessagesByRoom in
                    rateMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    priceElementCount = 0;
                    actualClientPriceMessage = null;
                    foreach (List<RateAmountMessageType> pendingMessageList in
                        actualRateAmountMessagesByRoom.Values.Where(x => x.Any()))
                    {
                        foreach (RateAmountMessageType rateAmount in pendingMessageList)
                        {
                            priceElementCount++;
                            if (actualClientPriceMessage == null)
                            {
                                actualClientPriceMessage = new PriceMessageInformation();
                                // The out value becomes the ChannelMessageId of the price request,
                                // while its EchoToken is the identifier used as the dictionary
                                // key.
                                actualClientPriceMessage.PriceMessage = CreatePricesMessage(out availabilityMessageId);
                                actualClientPriceMessage.PriceChannelMessage = new ChannelMessage()
                                {
                                    ChannelMessageId = availabilityMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier =
                                        ((OTA_HotelRateAmountNotifRQ)actualClientPriceMessage.PriceMessage).EchoToken,
                                    ExportState = EChannelExportState.Fail
                                };
                                ExportMessageInformation.MessagesIncluded.Add(actualClientPriceMessage.PriceChannelMessage);
                                priceMessageList.Add(actualClientPriceMessage);
                                ExternalRequestListByIdentifier.Add(actualClientPriceMessage.PriceChannelMessage.MessageIdentifier,
                                    new ExternalRequest()
                                    {
                                        Identifier = actualClientPriceMessage.PriceChannelMessage.MessageIdentifier,
                                        ErrorCode = null,
                                        PostType = ChannelComunicationBase.EPostType.RateUpdateRQ,
                                        RequestMessage = actualClientPriceMessage
                                    });
                                pendingMessages2 = new List<RateAmountMessageType>();
                            }

                            pendingMessages2.Add(rateAmount);
                            if (priceElementCount == MaxBookingMessagePriceElementCount)
                            {
 
                                ((OTA_HotelRateAmountNotifRQ)actualClientPriceMessage.PriceMessage).RateAmountMessages
                                    .RateAmountMessage = pendingMessages2.ToArray();
                                actualClientPriceMessage = null;
                                priceElementCount = 0;
                                pendingMessages2.Clear();
                            }
                        }
                    }
                    // Whatever is left after the last full batch of this outer entry goes into the
                    // open request, or into a new one.
                    if (pendingMessages2.Any())
                    {
                        if (actualClientPriceMessage == null)
                        {
                            actualClientPriceMessage = new PriceMessageInformation();
                            actualClientPriceMessage.PriceMessage = CreatePricesMessage(out availabilityMessageId);
                            actualClientPriceMessage.PriceChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = availabilityMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier =
                                    ((OTA_HotelRateAmountNotifRQ)actualClientPriceMessage.PriceMessage).EchoToken,
                                ExportState = EChannelExportState.Fail
                            };
                            ExportMessageInformation.MessagesIncluded.Add(actualClientPriceMessage.PriceChannelMessage);
                            priceMessageList.Add(actualClientPriceMessage);
                            ExternalRequestListByIdentifier.Add(actualClientPriceMessage.PriceChannelMessage.MessageIdentifier,
                                new ExternalRequest()
                                {
                                    Identifier = actualClientPriceMessage.PriceChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.RateUpdateRQ,
                                    RequestMessage = actualClientPriceMessage
                                });
                        }

                        ((OTA_HotelRateAmountNotifRQ)actualClientPriceMessage.PriceMessage).RateAmountMessages
                            .RateAmountMessage = pendingMessages2.ToArray();
                    }
                }
            }

            // The verbose traces log the two batch caps and the number of requests. The
            // asynchronous call happens only when at least one request was registered.
            if (ExternalRequestListByIdentifier != null && ExternalRequestListByIdentifier.Any())
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos para enviar e SiteMinder", new object[0]);
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", MaxBookingMessageAvailabilityElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessagePriceElementCount={0}", MaxBookingMessagePriceElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("Messages to send = {0}", ExternalRequestListByIdentifier.Count.ToString());

                externalResponse = CallExternalMethodAsync();
            }

            return externalResponse;
        }

        /// <summary>
        /// Creates an empty availability request. channelMessageId and EchoToken come from two
        /// different new Guids: the first is stored as ChannelMessageId, and the second becomes the
        /// MessageIdentifier used as the request key. HotelCode comes from the hotel's channel
        /// code, and SendParticularData fills AvailStatusMessage afterwards.
        /// </summary>
        protected OTA_HotelAvailNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {

            channelMessageId = Guid.NewGuid();

            var availabilityMessage = new OTA_HotelAvailNotifRQ();

            availabilityMessage.Version = 1.005M;
            availabilityMessage.TargetSpecified = true;
            availabilityMessage.Target = MessageAcknowledgementTypeTarget.Production;
            availabilityMessage.EchoToken = GuidExt.ToHex(Guid.NewGuid());
            availabilityMessage.TimeStampSpecified = true;
            availabilityMessage.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);

            List<SourceType> AvailSource = new List<SourceType>();
            availabilityMessage.AvailStatusMessages = new OTA_HotelAvailNotifRQAvailStatusMessages();
            availabilityMessage.AvailStatusMessages.HotelCode = _hotel.ChannelHotelCode;
            return availabilityMessage;
        }

        /// <summary>
        /// Same pattern for price requests: version 2.0, no Target, a separate Guid for
        /// channelMessageId and the EchoToken, and RateAmountMessage filled in later by
        /// SendParticularData.
        /// </summary>
        protected OTA_HotelRateAmountNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            OTA_HotelRateAmountNotifRQ pricesMessage = new OTA_HotelRateAmountNotifRQ();

            channelMessageId = Guid.NewGuid();

            pricesMessage.Version = 2.0M;
            pricesMessage.EchoToken = GuidExt.ToHex(Guid.NewGuid());
            pricesMessage.TimeStampSpecified = true;
            pricesMessage.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);
            pricesMessage.RateAmountMessages = new OTA_HotelRateAmountNotifRQRateAmountMessages();
            pricesMessage.RateAmountMessages.HotelCode = _hotel.ChannelHotelCode;

            return pricesMessage;
        }

        protected override int GetCommunicationRetry()
        {
            return MaxCommunicationRetry;
        }

        protected override int GetExternalAsyncQuantity()
        {
            return BookingAsyncQuantity;
        }

        protected override int GetExternalAsyncTimeout()
        {
            // Example: AvailabilityTimeOut 30, PricesTimeOut 60 and WSAsyncTimeOut 10 give 70, so
            // the async wait covers the slower of the two post types.
            return Math.Max(AvailabilityTimeOut, PricesTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
        }

        /// <summary>
        /// Chooses payload, URL, timeout and error label from the post type; the label is the
        /// request root name that GetErrors filters on. After the post, a reply with ECode.None and
        /// non-empty output goes to the base AnalizeChannelResponse. A communication failure is
        /// added to communicationList and a channel response failure to errorList. None with empty
        /// output returns None and records nothing.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition,
            List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            CommunicatorPost comunication = new CommunicatorPost();
           
            string messageXMLString = string.Empty;

            string pmsUrlHotelExport = string.Empty;

            string requestMessage = "OTA_HotelAvailNotifRQ";

            // A fresh CommunicatorPost is used for each request, and each one gets the fixed
            // credentials.
            comunication.UserNetworkCredential = GetComunicationUser();
            comunication.PasswordNetworkCredential = GetComunicationPassword();
            
            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                messageXMLString = SerializeObject( ((AvailabilityMessageInformation) externalRequest.RequestMessage).AvailabilityMessage,
                externalRequest.PostType);

                pmsUrlHotelExport = UrlBookingSendHotelExportData;
                comunication.Timeout = AvailabilityTimeOut;
                requestMessage = "OTA_HotelAvailNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                messageXMLString = SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage,
                   externalRequest.PostType);
                pmsUrlHotelExport = UrlBookingHotelExportPrices;
                comunication.Timeout = PricesTimeOut;
                requestMessage = "OTA_HotelRateAmountNotifRQ";
            }

            ECode exportDataWSResult = ECode.None;
            string responseErrorMessage = string.Empty;
            string rawOutput = null;
            // The communicator is handed to the base class through AddExternalInvoquedCall before
            // Call runs.
            AddExternalInvoquedCall(comunication);
            comunication.Call(pmsUrlHotelExport, messageXMLString, externalRequest.Identifier, messagePosition, out rawOutput  , out responseErrorMessage, out exportDataWSResult);
            if (exportDataWSResult == ECode.None && !string.IsNullOrEmpty(rawOutput))

            {
                exportDataWSResult = AnalizeChannelResponse(externalRequest, rawOutput, errorList, communicationList, warningList);
            }
            else if (exportDataWSResult == ECode.ChannelComunication)
            {
                communicationList.Add(new Tuple<string, string>(requestMessage, responseErrorMessage));
            }
            else if (exportDataWSResult == ECode.ChannelResponse)
            {
                errorList.Add(new Tuple<string, string>(requestMessage, responseErrorMessage));
            }

            return exportDataWSResult;
        }

        /// <summary>
        /// Joins the collected errors and communication failures into two sections, one per request
        /// type, each present only when it has non-empty texts. Duplicates are removed on the label
        /// and text pair before trimming, so texts that differ only in surrounding spaces are both
        /// kept. Example: availability errors "E1" and "E2" and no price errors give
        /// "Availability/Restrictions:&lt;br&gt;&lt;/br&gt;E1&lt;br&gt;&lt;/br&gt;E2". With nothing
        /// collected the result is empty.
        /// </summary>
        protected override string GetErrors()
        {
            var errorString = string.Empty;
            List<Tuple<string, string>> messages = new List<Tuple<string, string>>();
            messages.AddRange(ErrorListAll);
            messages.AddRange(ComunicationListAll);
            List<string> messagesFormated = new List<string>();

            if (messages.Any(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                messagesFormated.Add("Availability/Restrictions:<br></br>" + string.Join("<br></br>",
                    messages.Where(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));

            if (messages.Any(x => x.Item1 == "OTA_HotelRateAmountNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                messagesFormated.Add("Prices:<br></br>" + string.Join("<br></br>",
                    messages.Where(x => x.Item1 == "OTA_HotelRateAmountNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));

            if (messagesFormated.Any())
                errorString = string.Join("<br></br>", messagesFormated.Select(x => x.Trim()));
            return errorString;
        }

        /// <summary>
        /// Dispatches by post type. Any other type returns ECode.None without inspecting the
        /// response.
        /// </summary>
        protected override ECode AnalizeParticularChannelResponse(object responseObj, ChannelComunicationBase.EPostType postType,
          List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode responseResult = ECode.None;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                responseResult = AnalizeAvailabilityChannelResponse(responseObj, errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                responseResult = AnalizePriceChannelResponse(responseObj, errorList, communicationList, warningList);
            }

            return responseResult;
        }

        /// <summary>
        /// A reply counts as success when it contains a SuccessType item and no errors or warnings.
        /// A null reply, one that is not a MessageAcknowledgementType, or one with no items also
        /// returns ECode.None. If any error or warning has the code "CommunicationError", all
        /// errors and warnings go to communicationList as ChannelComunication. Otherwise they go to
        /// errorList as ChannelResponse. Error texts read "Code - ShortText", and warning texts
        /// insert the RecordID before ShortText.
        /// </summary>
        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode availabilityExportResult = ECode.None;
            MessageAcknowledgementType responseObj = null;
            if (retrievalResponse != null)
            {
                responseObj = retrievalResponse as MessageAcknowledgementType;
            }

            if (responseObj != null && responseObj.Items != null && responseObj.Items.FirstOrDefault(x => x is SuccessType) != null
                && !responseObj.Items.Any(x => x is ErrorsType) && !responseObj.Items.Any(x => x is WarningsType))
            {
                availabilityExportResult = ECode.None;
            }
            else if (responseObj != null && responseObj.Items != null && responseObj.Items.Any() && (responseObj.Items.Any(x => x is ErrorsType) || responseObj.Items.Any(x => x is WarningsType)))
            {
                if ((responseObj.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError")) ||
                    responseObj.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(responseObj.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(y =>
                        new Tuple<string, string>("OTA_HotelAvailNotifRQ",
                            (!string.IsNullOrEmpty(y.Code) ? (y.Code + " - ") : string.Empty) + (!string.IsNullOrEmpty(y.ShortText) ? y.ShortText : string.Empty))).ToList());
                    communicationList.AddRange(responseObj.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(y =>
                        new Tuple<string, string>("OTA_HotelAvailNotifRQ",
                            (!string.IsNullOrEmpty(y.Code) ? (y.Code + " - ") : string.Empty) + (!string.IsNullOrEmpty(y.ShortText) ? (y.RecordID + " " + y.ShortText) : string.Empty))).ToList());
                    availabilityExportResult = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(responseObj.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(y =>
                        new Tuple<string, string>("OTA_HotelAvailNotifRQ",
                            (!string.IsNullOrEmpty(y.Code) ? (y.Code + " - ") : string.Empty) + (!string.IsNullOrEmpty(y.ShortText) ? y.ShortText : string.Empty))).ToList());
                    // In this branch a warning's text is only built when its Value is non-empty,
                    // but what gets printed is RecordID followed by ShortText.
                    errorList.AddRange(responseObj.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(y =>
                        new Tuple<string, string>("OTA_HotelAvailNotifRQ",
                            (!string.IsNullOrEmpty(y.Code) ? (y.Code + " - ") : string.Empty) + (!string.IsNullOrEmpty(y.Value) ? (y.RecordID + " " + y.ShortText) : string.Empty))).ToList());

                    availabilityExportResult = ECode.ChannelResponse;
                }
            }
            return availabilityExportResult;
        }

        /// <summary>
        /// Same rules as AnalizeAvailabilityChannelResponse, labelled "OTA_HotelRateAmountNotifRQ".
        /// In the errorList branch, error texts use Value instead of ShortText, and warnings need a
        /// non-empty Value before their RecordID and ShortText are printed.
        /// </summary>
        protected virtual ECode AnalizePriceChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode priceExportResult = ECode.None;
            MessageAcknowledgementType responseObj = null;

            if (retrievalResponse != null)
            {
                responseObj = (retrievalResponse as MessageAcknowledgementType);
            }

            if (responseObj != null && responseObj.Items != null && responseObj.Items.FirstOrDefault(x => x is SuccessType) != null
                && !responseObj.Items.Any(x => x is ErrorsType) && !responseObj.Items.Any(x => x is WarningsType))
            {
                priceExportResult = ECode.None;
            }
            else if (responseObj != null && responseObj.Items != null && responseObj.Items.Any() && (responseObj.Items.Any(x => x is ErrorsType) || responseObj.Items.Any(x => x is WarningsType)))
            {
                if ((responseObj.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError")) ||
                    responseObj.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(responseObj.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(y =>
                        new Tuple<string, string>("OTA_HotelRateAmountNotifRQ",
                            (!string.IsNullOrEmpty(y.Code) ? (y.Code + " - ") : string.Empty) + (!string.IsNullOrEmpty(y.ShortText) ? y.ShortText : string.Empty))).ToList());
                    communicationList.AddRange(responseObj.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(y =>
                        new Tuple<string, string>("OTA_HotelRateAmountNotifRQ",
                            (!string.IsNullOrEmpty(y.Code) ? (y.Code + " - ") : string.Empty) + (!string.IsNullOrEmpty(y.ShortText) ? (y.RecordID + " " + y.ShortText) : string.Empty))).ToList());
                    priceExportResult = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(responseObj.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(y =>
                        new Tuple<string, string>("OTA_HotelRateAmountNotifRQ",
                            (!string.IsNullOrEmpty(y.Code) ? (y.Code + " - ") : string.Empty) + (!string.IsNullOrEmpty(y.Value) ? y.Value : string.Empty))).ToList());
                    errorList.AddRange(responseObj.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(y =>
                        new Tuple<string, string>("OTA_HotelRateAmountNotifRQ",
                            (!string.IsNullOrEmpty(y.Code) ? (y.Code + " - ") : string.Empty) + (!string.IsNullOrEmpty(y.Value) ? (y.RecordID + " " + y.ShortText) : string.Empty))).ToList());
                    priceExportResult = ECode.ChannelResponse;
                }
            }

            return priceExportResult;
        }

        #endregion

        /// <summary>
        /// Collecting the data to export is left entirely to the base FindAlmeVoDataToExport.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
           FindAlmeVoDataToExport();
        }
    }
}
