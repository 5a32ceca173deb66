/*
 * Exports hotel availability, restrictions and prices taken from PMS records to an AvailPro
 * channel, sending them as InventoryRateUpdateRQ XML posts. OptimizePMSDataInformation first
 * reduces the shared PMSDataInformation list. BuilParticularMessage then splits each record into
 * runs of full-week dates and merges them per room, rate plan, meal plan and day into the
 * inherited _exportPMSDataByRoom. SendParticularData reads that structure, groups entries by room,
 * rate and optional date window, and chunks them into messages of MaxMessageElementCount elements.
 * It registers each message under its EchoToken in ExternalRequestListByIdentifier and then calls
 * CallExternalMethodAsync. Each post goes through SendMessageToChannel, and its outcome is filed
 * in error, communication or warning lists, which GetErrors turns into one summary.
 */
using ExternalChannel.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ExternalChannelsCommon;
using VellaRel;
using CommonTraceLog;
using GalreNex;

using ExternalChannel.DralaTec;
using WSCloudSupport.WSAlmeVoCloud;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;


namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific exporter that overrides the generic export steps with AvailPro message
    /// building, serialization, sending and response classification, and holds the per-hotel limits
    /// the constructor reads.
    /// </summary>
    public class CHN_AvailProExportPMSData1 : ExportPMSDataGeneral
    {
        protected const string SYSTEMID = "ALMEVO";
        private const int DELETEMINLOS = 1;
        /// <summary>
        /// Maximum stay sent when an entry's arrival max LOS equals the inherited DEFAULTMAXLOS;
        /// see the RPArriveMaxNights case in AnalyzeIncludeOnAvailStatusMessage.
        /// </summary>
        private const int DELETEMAXLOS = 99;


        /// <summary>
        /// Endpoint used for every post in SendMessageToChannel and by ExportRateFromFile; its
        /// value is settled by the SpecificUrls lookup in the constructor.
        /// </summary>
        protected string UrlAvailProSendExportData { get; set; }

        /// <summary>
        /// Timeout given to each CommunicatorPost call; GetExternalAsyncTimeout also adds it to the
        /// general asynchronous timeout.
        /// </summary>
        private int SendDataTimeOut { get; set; } 

        /// <summary>
        /// Length in days of the date windows that split messages. When it is greater than zero,
        /// SendParticularData builds period lists with FillExportPeriodList and grouping keys get a
        /// period suffix. At zero or below, no splitting by date happens.
        /// </summary>
        protected int MessagePeriodDaysCount { get; set; }

        /// <summary>
        /// Number of Availability or Planning elements a message takes before a new message is
        /// started. The running count starts at 1, so a value of zero or less never matches it, and
        /// each group then goes into a single message.
        /// </summary>
        private int MaxMessageElementCount { get; set; }

        /// <summary>
        /// Retry count handed to the base class through GetCommunicationRetry.
        /// </summary>
        public int MaxCommunicationRetry { get; set; } 

        /// <summary>
        /// Number of parallel sends handed to the base class through GetExternalAsyncQuantity.
        /// </summary>
        private int AsyncQuantity { get; set; }
        

        /// <summary>
        /// Each setting comes from the hotel channel and falls back to the default configuration
        /// through ?? only when the hotel value is null. A hotel value of 0 is therefore kept
        /// rather than replaced by the default.
        /// </summary>
        public CHN_AvailProExportPMSData1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            UrlAvailProSendExportData = !string.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? hotel.ExternalTwoWayEndPoint : UrlAvailProSendExportData;

            // The send URL is the hotel's SpecificUrls entry for SendAvailability. When there is
            // no such entry, or it is empty, the default UrlExportAvailability is assigned below
            // instead.
            string urlFromHotelChannel = string.Empty;
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // When the key is missing, TryGetValue sets urlFromHotelChannel to null, which
                // IsNullOrEmpty below treats the same as an empty string.
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out urlFromHotelChannel);
            }

            SendDataTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
            UrlAvailProSendExportData = !string.IsNullOrEmpty(urlFromHotelChannel) ? urlFromHotelChannel : defaultConfigurations.UrlExportAvailability;

            // Example: MaxAvailElementCount 50 on the hotel gives 50 elements per message; when it
            // is null, AvailabilityMessageElementCount from the defaults is used.
            MaxMessageElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
            MessagePeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;
            MaxCommunicationRetry = hotel.ExportCommunicationRetry ?? defaultConfigurations.MaxCommunicationRetry;
            AsyncQuantity = hotel.ExportExternalAsyncQuantity ?? defaultConfigurations.ThreadExternalAsyncQuantity;
        }

        /// <summary>
        /// Posts a prepared file to the send URL as a RateUpdateRQ. The parsed response object and
        /// the error text are discarded, and only the success flag from HttpPostFromFile is
        /// returned.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {
            object responseObject = null;
            string error;
            return HttpPostFromFile(exportFile , UrlAvailProSendExportData, ChannelComunicationBase.EPostType.RateUpdateRQ, out responseObject, out error);
        }

        /// <summary>
        /// All three AvailPro post types carry an InventoryRateUpdateRQ, so for them requestObj
        /// must be of that type or the cast throws. Any other post type yields an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string channelMessageString = string.Empty;
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ ||
                                        postType == ChannelComunicationBase.EPostType.RateUpdateRQ ||
                                        postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                channelMessageString = ((InventoryRateUpdateRQ)requestObj).ToXml(Encoding.UTF8);
            }
            return channelMessageString;
        }

        /// <summary>
        /// For the three AvailPro post types, the reply text is turned into UTF-8 bytes and
        /// deserialized as an InventoryRateUpdateRS. For any other post type no serializer is built
        /// and null is returned.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            object availProResponse = null;
            System.Xml.Serialization.XmlSerializer xml = null;
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ ||
                                        postType == ChannelComunicationBase.EPostType.RateUpdateRQ ||
                                        postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                xml = new System.Xml.Serialization.XmlSerializer(typeof(InventoryRateUpdateRS));
            }
            UTF8Encoding encoding = new UTF8Encoding();
            if (xml != null)
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream(encoding.GetBytes(responseObj));
                System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(stream, Encoding.UTF8);
                // XmlSerializer throws InvalidOperationException when the text is not a readable
                // InventoryRateUpdateRS document, and the exception propagates to the caller.
                availProResponse = xml.Deserialize(stream);
            }
            return availProResponse;
        }

        #region methods to built PMSDataInformation when IsMappingOnLevelNHMaster is true
        /// <summary>
        /// For an arrival-date-based lengths-of-stay message, adds delete records for each stay
        /// bound the message does not carry. Example: elementType Restrictions with a LengthOfStay
        /// holding only a MaxLOS entry gives one RPArriveMinNights record whose value is
        /// DELETELENGTHOFSTAY. A null LengthOfStay gives both records. A message whose
        /// ArrivalDateBased is not set produces nothing.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityprojectionCode,
            string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> elementList = new List<PMSDataInfo>();

            // Both the Specified flag and the value must be true; when ArrivalDateBasedSpecified
            // is false, ArrivalDateBased was not present in the message.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                // Restrictions covers both stay bounds, while ArrivalMinLOS covers only the
                // minimum. Any MinLOS entry in the message suppresses the minimum-stay delete.
                if ((elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS) &&
                    (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                {
                    // The record is always created as a Restrictions element with
                    // RPArriveMinNights, whatever elementType was passed in. It is therefore kept
                    // by OptimizePMSDataInformation along with the other restrictions.
                    elementList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
                        pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                    // The records are appended to the shared PMSDataInformation list, where later
                    // steps treat them like any other restriction record.
                    PMSDataInformation.AddRangeSafe(elementList);
                }
                if ((elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS) &&
                    (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                {
                    // Maximum-stay counterpart: Restrictions or ArrivalMaxLOS with no MaxLOS entry
                    // in the message gives an RPArriveMaxNights delete record.
                    elementList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
                        pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                    PMSDataInformation.AddRangeSafe(elementList);
                }
            }
        }

        /// <summary>
        /// Same delete-record logic as InsertNHDeleteLenthOfStayElementsByType, applied to the
        /// WSCloud lengths-of-stay model; only the enum type used in the MinLOS and MaxLOS checks
        /// differs.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(ExternalChannel.Data.EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityprojectionCode,
            string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> elementList = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if ((elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS) &&
                    (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                {
                    elementList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
                        pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                    PMSDataInformation.AddRangeSafe(elementList);
                }
                if ((elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS) &&
                    (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                {
                    elementList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
                        pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                    PMSDataInformation.AddRangeSafe(elementList);
                }
            }
        }

        /// <summary>
        /// Same delete-record logic once more, for the HTML5 model types, with identical
        /// element-type and message-type conditions.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(ExternalChannel.Data.EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityprojectionCode,
            string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> elementList = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if ((elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS) &&
                    (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                {
                    elementList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
                        pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                    PMSDataInformation.AddRangeSafe(elementList);
                }
                if ((elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS) &&
                    (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                {
                    elementList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
                        pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                    PMSDataInformation.AddRangeSafe(elementList);
                }
            }
        }

        /// <summary>
        /// Construye las restricciones para el connector AlmeVo
        /// </summary>
        /// <param name="elementType"></param>
        /// <returns></returns>
        protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates GetNHRestrictionStatusCandidates(ExternalChannel.Data.EExportElementType elementType)
        {
            // The list starts empty. An elementType that is none of Restrictions, Master, Arrival
            // or Departure returns a candidates object holding a zero-length array, not null.
            DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates restrictionList=new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates();
            List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate> aux=new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate>();
            // These are independent checks, so Restrictions requests the Master, Arrival and
            // Departure candidates.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Master)
            {
                // RestrictionSpecified is set because the XML serializer omits Restriction while
                // its Specified flag is false.
                aux.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Master });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Arrival)
            {
                aux.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Arrival });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Departure)
            {
                aux.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Departure });
            }
            restrictionList.RestrictionStatusCandidate = aux.ToArray();
            return restrictionList;
        }

        /// <summary>
        /// Construye las restricciones LOS para el connector AlmeVo
        /// </summary>
        /// <param name="elementType"></param>
        /// <returns></returns>
        protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(ExternalChannel.Data.EExportElementType elementType)
        {
            // Builds the arrival-date-based MinLOS and MaxLOS candidates. Restrictions asks for
            // both, ArrivalMinLOS or ArrivalMaxLOS asks for one, and any other type gives an empty
            // array. This matches the elementType rule in InsertNHDeleteLenthOfStayElementsByType.
            DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates restrictionList=new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> restrictions = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                // Both Specified flags are set so the serializer writes the values.
                // ArrivalDateBased true matches the arrival-date-based filter in the delete-record
                // methods.
                restrictions.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() { MinMaxMessageTypeSpecified = true, MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                restrictions.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() { MinMaxMessageTypeSpecified = true, MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            }
            restrictionList.LengthOfStayCandidate = restrictions.ToArray();
            return restrictionList;
        }

        /// <summary>
        /// HTML5 model version of GetNHRestrictionStatusCandidates with the same elementType rule;
        /// the result is never null but may hold an empty array.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates GetHTML5RestrictionStatusCandidates(ExternalChannel.Data.EExportElementType elementType)
        {

            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates restrictionList = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate> aux = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate>();
            // These are independent checks, as in the NH variant, so Restrictions requests the
            // Master, Arrival and Departure candidates.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Master)
            {
                aux.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Master });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Arrival)
            {
                aux.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Arrival });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Departure)
            {
                aux.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Departure });
            }
            restrictionList.RestrictionStatusCandidate = aux.ToArray();
            return restrictionList;
        }

        /// <summary>
        /// Construye las restricciones para el connector Cloud
        /// </summary>
        /// <param name="elementType"></param>
        /// <returns></returns>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates GetCloudRestrictionStatusCandidates(ExternalChannel.Data.EExportElementType elementType)
        {
            // WSCloud model version of the restriction candidates; other element types again give
            // a zero-length array.
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates restrictionList = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate> aux = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate>();
            // These are independent checks, as in the NH variant, so Restrictions requests the
            // Master, Arrival and Departure candidates.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Master)
            {
                aux.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Master });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Arrival)
            {
                aux.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Arrival });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Departure)
            {
                aux.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate() { RestrictionSpecified = true, Restriction = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Departure });
            }
            restrictionList.RestrictionStatusCandidate = aux.ToArray();
            return restrictionList;
        }

        /// <summary>
        /// Construye las restricciones LOS para el connector Cloud
        /// </summary>
        /// <param name="elementType"></param>
        /// <returns></returns>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(ExternalChannel.Data.EExportElementType elementType)
        {
            // WSCloud model version of GetNHLengthsOfStayCandidates, built with the same
            // Restrictions, ArrivalMinLOS and ArrivalMaxLOS rule.
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates restrictionList = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> restrictions = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                restrictions.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                restrictions.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            }
            restrictionList.LengthOfStayCandidate = restrictions.ToArray();
            return restrictionList;
        }

        /// <summary>
        /// HTML5 model version of GetNHLengthsOfStayCandidates, built with the same rule.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(ExternalChannel.Data.EExportElementType elementType)
        {
            
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates restrictionList = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> restrictions = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                restrictions.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                restrictions.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            }
            restrictionList.LengthOfStayCandidate = restrictions.ToArray();
            return restrictionList;
        }

        #endregion

        #region methods to insert particularities in PMSDataInfo info

        /// <summary>
        /// Per-person pricing uses keys that include the occupancy, so records for different person
        /// counts stay apart. Every other price type, including a null one (the lifted ==
        /// comparison is false), uses the key without persons.
        /// </summary>
        protected override string GetPriceKey(PMSData pmsData)
        {
            if (pmsData.ChannelRatePriceType == ExternalChannelsCommon.ERatePriceType.PricePerPerson)
                return GetPriceKeyWithPersons(pmsData);

            return GetPriceKeyWithoutPersons(pmsData);
        }

        /// <summary>
        /// Builds the guest count sent with a price. Per-room pricing returns a GuestCountType
        /// marked IsPerRoom. Otherwise, when the record has price requirements and a MaxAdults
        /// value, it lists one adult GuestCount per count from MinAdults (default 1) up to
        /// MaxAdults. In every other case it returns null.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            DralaTec.GuestCountType guestCountType = null;
            if (pmsData.ChannelRatePriceType.GetValueOrDefault() == ExternalChannelsCommon.ERatePriceType.PricePerRoom)
            {
                guestCountType = new DralaTec.GuestCountType();
                guestCountType.IsPerRoomSpecified = true;
                guestCountType.IsPerRoom = true;
            }
            else
            {
                if (pmsData.HasExportPriceRequirements)
                {
                    List<DralaTec.GuestCountTypeGuestCount> listGuestCount = new List<DralaTec.GuestCountTypeGuestCount>();
                    if (pmsData.MaxAdults.HasValue)
                    {
                        int adults;
                        // Example: MinAdults null and MaxAdults 3 gives counts 1, 2 and 3, while
                        // MinAdults 4 with MaxAdults 3 gives none. After the loop, adults holds
                        // MaxAdults + 1, or MinAdults if the loop never ran.
                        for (adults = pmsData.MinAdults ?? 1; adults <= pmsData.MaxAdults.Value; adults++)
                        {
                            // "10" is the OTA age-qualifying code for an adult.
                            listGuestCount.Add(new DralaTec.GuestCountTypeGuestCount { AgeQualifyingCode = "10", Count = adults });
                        }
                        // With ExtraAdults true, one more entry is added using the value left
                        // after the loop: 4 after a 1 to 3 loop, or MinAdults itself when the loop
                        // ran zero times.
                        if (pmsData.ExtraAdults.HasValue && pmsData.ExtraAdults.Value)
                            listGuestCount.Add(new DralaTec.GuestCountTypeGuestCount { AgeQualifyingCode = "10", Count = adults });

                        // guestCountType stays null when no entry was made, so no GuestCount
                        // element is sent.
                        if (listGuestCount.Any())
                        {
                            guestCountType = new DralaTec.GuestCountType();
                            guestCountType.GuestCount = listGuestCount.ToArray();
                        }
                    }
                }
            }
            return guestCountType;
        }

        protected override bool AnalizePriceResponseWithPersons()
        {
            //AvailPro recibe un precio con todas las ocupaciones en un solo price
            return true;
        }
        #endregion

        #region Methods to convert the PMSDataInformation into a valid predecessor to build a channel message by number of elements

        /// <summary>
        /// AvailPro envia por cada cambio una sola vez y para los rangos de fechas, valida que no haya un cambio en ese rango para poder seguir agrupando
        /// </summary>
        /// <param name="pmsData"></param>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            // When WeekDays is not all ones, the record is first cut into runs of consecutive
            // active days, and each run is cloned with WeekDays "1111111". Later steps therefore
            // only see full-week ranges. Each run is then merged day by day into
            // _exportPMSDataByRoom.
            List<PMSDataInfo> pmsDataList = new List<PMSDataInfo>();
            // WeekDays is indexed by DayOfWeek, so character 0 is Sunday and character 6 is
            // Saturday.
            if (pmsData.WeekDays == "1111111")
                pmsDataList.Add(pmsData);
            else
            {
                PMSDataInfo lastPMSDataInfo = null;
                bool activeLastPMSDataInfo = false;
                bool activePMSDataInfo = false;
                // Trace: Monday to Sunday with WeekDays "0111110" (Sunday and Saturday off).
                // Monday opens an active run and Tuesday to Friday match it. Saturday differs, so
                // the run is closed on Friday and stored, and an inactive run opens, which Sunday
                // matches. The open run at the end is inactive and is dropped, leaving one Monday
                // to Friday clone.
                for (DateTime aDate = pmsData.FromDate.Date; aDate <= pmsData.ToDate.Date; aDate = aDate.AddDays(1))
                {
                    activePMSDataInfo = pmsData.WeekDays[(int)aDate.DayOfWeek] == '1';
                    if (lastPMSDataInfo == null)
                    {
                        // The first day always opens a run, active or not. Inactive runs are
                        // tracked only so that the next active day can start a fresh clone.
                        lastPMSDataInfo = pmsData.Clone();
                        lastPMSDataInfo.WeekDays = "1111111";
                        lastPMSDataInfo.FromDate = aDate.Date;
                        activeLastPMSDataInfo = pmsData.WeekDays[(int)aDate.DayOfWeek] == '1';
                    }
                    else
                    {
                        // A run changes only when the day's state differs from that of the open
                        // run. Only an active run is stored, and it ends the day before the
                        // change.
                        if (activeLastPMSDataInfo != activePMSDataInfo)
                        {
                            if (activeLastPMSDataInfo)
                            {
                                lastPMSDataInfo.ToDate = aDate.AddDays(-1);
                                pmsDataList.Add(lastPMSDataInfo);
                            }

                            lastPMSDataInfo = pmsData.Clone();
                            lastPMSDataInfo.WeekDays = "1111111";
                            lastPMSDataInfo.FromDate = aDate.Date;
                            activeLastPMSDataInfo = pmsData.WeekDays[(int)aDate.DayOfWeek] == '1';
                            
                        }
                    }
                }
                // The open run at the end is stored only if it is active, and it ends on the
                // record's ToDate. A range with no active day, or with FromDate after ToDate,
                // produces no entries.
                if (lastPMSDataInfo != null && activeLastPMSDataInfo)
                {
                    lastPMSDataInfo.ToDate = pmsData.ToDate.Date;
                    pmsDataList.Add(lastPMSDataInfo);
                }

            }

            ExportData exportDataByRoom = null;
            ExportPMSInfo exportPMS = null;
            Dictionary<DateTime, ExportPMSInfo> exportDataByPeriod = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> exportDataByPeriodRegimen = null;
            int value;
            int aux;
            foreach (PMSDataInfo item in pmsDataList)
            {
                // Records rejected by ValidExportConceptByChannel are neither merged nor added to
                // DataToExport.
                if (ValidExportConceptByChannel(item))
                {
                    _exportPMSDataByRoom.TryGetValue(item.ChannelRoomTypeCode, out exportDataByRoom);
                    if (exportDataByRoom == null)
                    {
                        exportDataByRoom = new ExportData();
                        _exportPMSDataByRoom.Add(item.ChannelRoomTypeCode, exportDataByRoom);
                    }

                    // The storage slot is chosen by codes. No rate plan puts the data in RoomData
                    // (room level). A rate plan without a meal plan puts it in RoomRateData[rate].
                    // A rate plan with a meal plan puts it in RoomRateRegimenData[rate][meal].
                    // Missing levels are created on first use, and every slot is keyed by day.
                    if (string.IsNullOrEmpty(item.ChannelRatePlanCode))
                    {
                        exportDataByPeriod = exportDataByRoom.RoomData;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(item.ChannelMealPlanCode))
                        {
                            exportDataByRoom.RoomRateData.TryGetValue(item.ChannelRatePlanCode, out exportDataByPeriod);
                            if (exportDataByPeriod == null)
                            {
                                exportDataByPeriod = new Dictionary<DateTime, ExportPMSInfo>();
                                exportDataByRoom.RoomRateData.Add(item.ChannelRatePlanCode, exportDataByPeriod);
                            }
                        }
                        else
                        {
                            // One rate plan can hold both a RoomRateData map and
                            // RoomRateRegimenData maps when its records differ in meal plan code;
                            // SendParticularData reads both.
                            exportDataByRoom.RoomRateRegimenData.TryGetValue(item.ChannelRatePlanCode, out exportDataByPeriodRegimen);
                            if (exportDataByPeriodRegimen == null)
                            {
                                exportDataByPeriodRegimen = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                exportDataByRoom.RoomRateRegimenData.Add(item.ChannelRatePlanCode, exportDataByPeriodRegimen);
                            }
                            exportDataByPeriodRegimen.TryGetValue(item.ChannelMealPlanCode, out exportDataByPeriod);
                            if (exportDataByPeriod == null)
                            {
                                exportDataByPeriod = new Dictionary<DateTime, ExportPMSInfo>();
                                exportDataByPeriodRegimen.Add(item.ChannelMealPlanCode, exportDataByPeriod);
                            }
                        }
                    }

                    // Each day in the run gets one ExportPMSInfo per storage slot. Records
                    // covering the same day update the same entry, so the rules below decide which
                    // record's values are kept.
                    for (DateTime aDate = item.FromDate.Date; aDate <= item.ToDate.Date; aDate = aDate.AddDays(1))
                    {
                        exportDataByPeriod.TryGetValue(aDate, out exportPMS);
                        if (exportPMS == null)
                        {
                            // The day's entry is built by CreateExportPMSInfo from the first
                            // record that reaches it; later records only update fields on it.
                            exportPMS = CreateExportPMSInfo(aDate, item);
                            exportDataByPeriod.Add(aDate, exportPMS);
                        }

                        // A record is checked as availability, then restrictions, then prices, so
                        // it is applied under at most one of these concepts.
                        if (ExportAvailabilityConceptByChannel(item))
                        {
                            // Availability keeps the lowest value seen for the day. Example:
                            // records of 5 and 3 for the same slot and day leave 3, in either
                            // order. int.Parse throws FormatException if
                            // TransformAvailabilityValue returns text that is not an integer.
                            value = int.Parse(TransformAvailabilityValue(item.ValuePMS, out aux));
                            if (!exportPMS.Availability.HasValue || value < exportPMS.Availability.Value)
                                exportPMS.Availability = value;
                        }
                        else if (ExportRestrictionsConceptByChannel(item))
                        {
                            // Restriction values are merged into the day's entry by these two
                            // helpers, LOS first and closures second.
                            ProcessLOSRestrictions(exportPMS, item);
                            ProcessCloseRestrictions(exportPMS, item);
                        }
                        else if (ExportPricesConceptByChannel(item))
                        {
                            // The price data is replaced as a whole when the day has none yet, or
                            // when the new record has both MaxAdults and MaxChilds and either one
                            // exceeds the stored value. Example: with stored 2 adults and 1 child,
                            // a record with 3 and 0 replaces it and a record with 2 and 1 does
                            // not. Once a price exists, a record whose MaxChilds is null never
                            // replaces it.
                            if (exportPMS.Price == null || !exportPMS.Price.Any() ||
                                (item.MaxAdults != null && item.MaxChilds != null &&
                                ((item.MaxAdults.Value > (exportPMS.MaxAdults ?? 0)) || (item.MaxChilds.Value > (exportPMS.MaxChilds ?? 0)))))
                            {
                                // Prices, tax flags, currency, action and occupancy limits are all
                                // taken from the same record, because
                                // AnalyzeIncludeOnAvailStatusMessage reads them together when
                                // building rates.
                                exportPMS.Price = item.ListOccupancyPrice;
                                exportPMS.TaxIncluded = item.PMSTaxIncluded;
                                exportPMS.FixedTaxIncluded = item.PMSFixedTaxIncluded;
                                exportPMS.Currency = item.ChannelCurrencyCode;

                                exportPMS.ExportElementAction = item.ExportElementAction; //si el valor no existe hay que dejar el mismo, es decir, delete
                                exportPMS.MinAdults = item.MinAdults;
                                exportPMS.MaxAdults = item.MaxAdults;
                                exportPMS.MinChilds = item.MinChilds;
                                exportPMS.MaxChilds = item.MaxChilds;
                                exportPMS.ExtraAdults = item.ExtraAdults;
                                exportPMS.ExtraChilds = item.ExtraChilds;
                                exportPMS.RatePriceType = item.RatePriceType;
                            }
                        }
                    }
                    // Every accepted run is also listed in DataToExport, one entry per run,
                    // whether its day entries were new or already existed.
                    DataToExport.Add(new ChannelDataToExport{ ElemenType = item.ElemenType, ParticularElementMessage = item});
                }

            }
        }
        #endregion

        /// <summary>
        /// Reduces PMSDataInformation before messages are built. Availability records lose their
        /// rate plan code and are deduplicated. Restrictions and Prices records are appended
        /// unchanged after them. Records of any other element type are not kept, and the result
        /// replaces the shared list's content.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            
            List<PMSDataInfo> pmsDataInformationFilter = new List<PMSDataInfo>();
            pmsDataInformationFilter.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

            Dictionary<string, PMSDataInfo> optimizedDiccionary = new Dictionary<string,PMSDataInfo>();
            string key = string.Empty;
            List<PMSDataInfo> optimizedPMSDataInformation = new List<PMSDataInfo>();
            foreach (PMSDataInfo item in pmsDataInformationFilter)
            {
                // Clearing the rate plan makes every availability record room-level, because an
                // empty ChannelRatePlanCode sends it to RoomData in BuilParticularMessage. It also
                // makes the rate part of the key below always "_".
                item.ChannelRatePlanCode = string.Empty;

                // Key example: room R1, range A to B, value 5 and weekday W give "R1|_|A|B|5|W",
                // with both dates written as dd-MM-yyyy HH:mm:ss. An empty room code or value
                // becomes "_". Records that differ only in rate plan therefore collapse into one.
                key = string.Concat((!string.IsNullOrEmpty(item.ChannelRoomTypeCode) ? item.ChannelRoomTypeCode : "_"), "|", (!string.IsNullOrEmpty(item.ChannelRatePlanCode) ? item.ChannelRatePlanCode : "_"), "|",
                                    item.FromDate.ToString("dd-MM-yyyy HH:mm:ss"), "|", item.ToDate.ToString("dd-MM-yyyy HH:mm:ss"), "|", (!string.IsNullOrEmpty(item.ValuePMS) ? item.ValuePMS : "_"), "|",
                                    item.WeekDay.ToString());
                // The first record with a given key is kept, in its original position; later
                // duplicates are dropped.
                if (!optimizedDiccionary.ContainsKey(key))
                {
                    optimizedDiccionary.Add(key, item);
                    optimizedPMSDataInformation.Add(item);
                }
            }
            // Restrictions are appended before Prices, so the final order is availability, then
            // restrictions, then prices, each in its original relative order.
            optimizedPMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            optimizedPMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));

            
            PMSDataInformation.AssignSafe(optimizedPMSDataInformation);
        }

        #region Methods to build message objects for the Export interface

        /// <summary>
        /// Builds and queues every message for this export, then sends them. Availability entries
        /// become Availability elements grouped by room and period. Restriction and price entries
        /// become Planning elements grouped by room, rate and period. Each group is chunked into
        /// InventoryRateUpdateRQ messages. Returns true without sending when nothing was queued;
        /// error is always left empty here.
        /// </summary>
        protected override bool SendParticularData(out String error, out bool externalResponse)
        {
            externalResponse = true;
            error = string.Empty;
            List<ExportPMSInfo> exportPMSInfoList = null;
            // Availability map: room key with an optional period suffix, then AvailStatusRoomKey,
            // then AvailStatusMessageKey, leading to one Availability element.
            Dictionary<string, Dictionary<string, Dictionary<string, Availability>>> availStatusMessagesByRoomPeriod = new Dictionary<string, Dictionary<string, Dictionary<string, Availability>>>();
            // Restriction map: room key with an optional period suffix, then AvailStatusRoomKey,
            // then AvailStatusRateKey, then AvailStatusMessageKey, leading to one Planning
            // element. The price map below has the same shape and is kept separate, so prices and
            // restrictions travel in different messages.
            Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string,Planning>>>> availStatusMessagesByRoomRatePeriodRestrictions = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, Planning>>>>();
            Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, Planning>>>> availStatusMessagesByRoomRatePeriodPrices = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, Planning>>>>();
            Guid channelMsgId;
            List<ExportPeriodDefinition> exportPeiodList = null;
            List<ExportPeriodDefinition> exportPeiodListRestri = null;
            List<ExportPeriodDefinition> exportPeiodListPrices = null;
            // Three separate but identical period lists are built. When MessagePeriodDaysCount is
            // 0 or less they stay null and grouping keys carry no period suffix.
            // GetExportPeriodKey picks the window that a date falls in.
            if (MessagePeriodDaysCount > 0)
            {
                exportPeiodList = new List<ExportPeriodDefinition>();
                exportPeiodListRestri = new List<ExportPeriodDefinition>();
                exportPeiodListPrices = new List<ExportPeriodDefinition>();
                FillExportPeriodList(MessagePeriodDaysCount, exportPeiodList);
                FillExportPeriodList(MessagePeriodDaysCount, exportPeiodListRestri);
                FillExportPeriodList(MessagePeriodDaysCount, exportPeiodListPrices);
            }
            
            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData exportData in _exportPMSDataByRoom.Values)
                {
                    // RoomData holds only room-level availability. Rate-level availability,
                    // restrictions and prices are all read from RoomRateData and
                    // RoomRateRegimenData below.
                    if (exportData.RoomData != null && exportData.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        // Only days with an availability value are passed.
                        // GetExportPMSInfoByPeriod with RTInventory returns entries whose FromDate
                        // and ToDate become the Availability ranges.
                        exportPMSInfoList = GetExportPMSInfoByPeriod(exportData.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), exportPeiodList, EDataUpdateType.RTInventory);
                        IncludeQuantityPeriods(exportPMSInfoList, availStatusMessagesByRoomPeriod, exportPeiodList);
                    }

                    if ((exportData.RoomRateData != null && exportData.RoomRateData.Values.Any()) || (exportData.RoomRateRegimenData != null && exportData.RoomRateRegimenData.Values.Any()))
                    {
                        // The per-rate maps of RoomRateData and every meal-plan map inside
                        // RoomRateRegimenData are walked as one sequence, so meal-plan data is
                        // exported in the same way as rate-only data.
                        IEnumerable<Dictionary<DateTime, ExportPMSInfo>> rateDataByDate = exportData.RoomRateData != null ? exportData.RoomRateData.Values : Enumerable.Empty<Dictionary<DateTime, ExportPMSInfo>>();
                        if (exportData.RoomRateRegimenData != null)
                            rateDataByDate = rateDataByDate.Concat(exportData.RoomRateRegimenData.Values.SelectMany(x => x.Values));
                        foreach (Dictionary<DateTime, ExportPMSInfo> dictExportData in rateDataByDate)
                        {
                            // Each concept is filtered and grouped on its own, so one day can
                            // contribute to several concepts. The five restriction concepts share
                            // one map and one period list, so ranges with equal keys end up in the
                            // same Planning element with several fields set.
                            exportPMSInfoList = GetExportPMSInfoByPeriod(dictExportData.Values.Where(x => x.Availability.HasValue).ToList(), exportPeiodList, EDataUpdateType.RTInventory);
                            IncludeQuantityPeriods(exportPMSInfoList, availStatusMessagesByRoomPeriod, exportPeiodList);

                            exportPMSInfoList = GetExportPMSInfoByPeriod(dictExportData.Values.Where(x => x.Close.HasValue).ToList(), exportPeiodListRestri, EDataUpdateType.RPClosed);
                            AnalyzeIncludeOnAvailStatusMessage(exportPMSInfoList, availStatusMessagesByRoomRatePeriodRestrictions, EDataUpdateType.RPClosed, exportPeiodListRestri);

                            exportPMSInfoList = GetExportPMSInfoByPeriod(dictExportData.Values.Where(x => x.CloseArrival.HasValue).ToList(), exportPeiodListRestri, EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnAvailStatusMessage(exportPMSInfoList, availStatusMessagesByRoomRatePeriodRestrictions, EDataUpdateType.RPArriveClosed, exportPeiodListRestri);

                            exportPMSInfoList = GetExportPMSInfoByPeriod(dictExportData.Values.Where(x => x.CloseDeparture.HasValue).ToList(), exportPeiodListRestri, EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnAvailStatusMessage(exportPMSInfoList, availStatusMessagesByRoomRatePeriodRestrictions, EDataUpdateType.RPDepartureClosed, exportPeiodListRestri);

                            exportPMSInfoList = GetExportPMSInfoByPeriod(dictExportData.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), exportPeiodListRestri, EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(exportPMSInfoList, availStatusMessagesByRoomRatePeriodRestrictions, EDataUpdateType.RPArriveMinNights, exportPeiodListRestri);

                            exportPMSInfoList = GetExportPMSInfoByPeriod(dictExportData.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), exportPeiodListRestri, EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(exportPMSInfoList, availStatusMessagesByRoomRatePeriodRestrictions, EDataUpdateType.RPArriveMaxNights, exportPeiodListRestri);

                            // Price entries marked Delete are left out, so no rate is sent for
                            // them.
                            exportPMSInfoList = GetExportPMSInfoByPeriod(dictExportData.Values.Where(x => x.Price != null && x.Price.Any() && x.ExportElementAction != EExportElementAction.Delete).ToList(), exportPeiodListPrices, EDataUpdateType.RPRates);
                            AnalyzeIncludeOnAvailStatusMessage(exportPMSInfoList, availStatusMessagesByRoomRatePeriodPrices, EDataUpdateType.RPRates, exportPeiodListPrices);
                        }
                    }
                }
            }


            //Se finaliza de incluir los elementos en los mensajes, se procede a contruir el mensaje y a guardar los registros en el log de envio y 
            //Generar las listas de los requerimientos que se enviaran
            //Primero las disponibilidades
            List<InventoryRateUpdateRQ> inventoryRateUpdateRQList = new List<InventoryRateUpdateRQ>();
            // Each inner group, meaning one room within one period key, is chunked on its own. Its
            // key, the AvailStatusRoomKey, becomes the Room id written into the message.
            if (availStatusMessagesByRoomPeriod.Values != null && availStatusMessagesByRoomPeriod.Values.Any(x => x.Any()))
            {
                AvailabilityMessageInformation availabilityMessage = null;
                int count = 0;
                string periodKey;
                foreach (Dictionary<string, Dictionary<string, Availability>> availStatusMessageListByPeriod in availStatusMessagesByRoomPeriod.Values)
                {
                    foreach (KeyValuePair<string, Dictionary<string, Availability>> availStatusMessagesByIndexRoom in availStatusMessageListByPeriod.Where(x => x.Value.Any()))
                    {
                        count = 0;
                        periodKey = availStatusMessagesByIndexRoom.Key;
                        availabilityMessage = null;
                        List<Availability> availList = new List<Availability>();
                        foreach (Availability availStatus in availStatusMessagesByIndexRoom.Value.Values)
                        {
                            count++;

                            // A message is created when the first element of a chunk arrives. Its
                            // ChannelMessage starts with ExportState Fail and is registered in
                            // MessagesIncluded and, under its EchoToken, in
                            // ExternalRequestListByIdentifier. Dictionary.Add would throw on a
                            // repeated token, and each token contains a fresh Guid.
                            if (availabilityMessage == null)
                            {
                                availabilityMessage = new AvailabilityMessageInformation();
                                availabilityMessage.AvailabilityMessage = CreateInventoryRateUpdateMessage(out channelMsgId);
                                availabilityMessage.AvailabilityChannelMessage = new ChannelMessage
                                {
                                    ChannelMessageId = channelMsgId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((InventoryRateUpdateRQ)availabilityMessage.AvailabilityMessage).EchoToken,
                                    ExportState = EChannelExportState.Fail
                                };

                                ExportMessageInformation.MessagesIncluded.Add(availabilityMessage.AvailabilityChannelMessage);
                                ExternalRequestListByIdentifier.Add(availabilityMessage.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest { Identifier = availabilityMessage.AvailabilityChannelMessage.MessageIdentifier, ErrorCode = null, PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ, RequestMessage = availabilityMessage });

                                availList = new List<Availability>();
                            }
                            availList.Add(availStatus);

                            // Chunk trace with MaxMessageElementCount 2 and five elements: the
                            // first two fill message A, which is written and closed. Elements
                            // three and four fill message B. The fifth opens message C and is
                            // written after the loop. Clearing availList is harmless because
                            // SetAvailabilityListToMessage has already copied it with ToArray.
                            if (count == MaxMessageElementCount)
                            {
                                SetAvailabilityListToMessage((InventoryRateUpdateRQ)availabilityMessage.AvailabilityMessage, periodKey, availList);
                                availabilityMessage = null;
                                count = 0;
                                availList.Clear();
                            }
                        }

                        // Writes the last, partly filled chunk into the message that was opened
                        // for its first element.
                        if (availList.Any())
                        {
                            if (availabilityMessage == null)
                            {
                                availabilityMessage = new AvailabilityMessageInformation();
                                availabilityMessage.AvailabilityMessage = CreateInventoryRateUpdateMessage(out channelMsgId);
                                availabilityMessage.AvailabilityChannelMessage = new ChannelMessage
                                {
                                    ChannelMessageId = channelMsgId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((InventoryRateUpdateRQ)availabilityMessage.AvailabilityMessage).EchoToken,
                                    ExportState = EChannelExportState.Fail
                                };

                                ExportMessageInformation.MessagesIncluded.Add(availabilityMessage.AvailabilityChannelMessage);
                                ExternalRequestListByIdentifier.Add(availabilityMessage.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest { Identifier = availabilityMessage.AvailabilityChannelMessage.MessageIdentifier, ErrorCode = null, PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ, RequestMessage = availabilityMessage });
                            }
                            SetAvailabilityListToMessage((InventoryRateUpdateRQ)availabilityMessage.AvailabilityMessage, periodKey, availList);
                        }
                    }
                }
            }

            // Restriction messages are built before price messages, each with its own post type,
            // so SendMessageToChannel and GetErrors can tell them apart.
            if (availStatusMessagesByRoomRatePeriodRestrictions.Values != null && availStatusMessagesByRoomRatePeriodRestrictions.Values.Any(x => x.Any()))
            {
                BuildRoomRateMessage(availStatusMessagesByRoomRatePeriodRestrictions, ChannelComunicationBase.EPostType.RestrictionsUpdateRQ);
            }
            if (availStatusMessagesByRoomRatePeriodPrices.Values != null && availStatusMessagesByRoomRatePeriodPrices.Values.Any(x => x.Any()))
            {
                BuildRoomRateMessage(availStatusMessagesByRoomRatePeriodPrices, ChannelComunicationBase.EPostType.RateUpdateRQ);
            }
            // When no message was queued nothing is sent, and externalResponse keeps its initial
            // value of true.
            if (ExternalRequestListByIdentifier != null && ExternalRequestListByIdentifier.Any())
            {
                GeneralLog.TraceVerbose("Hay datos para enviar e AvailPro");
                GeneralLog.TraceVerbose("MaxMessageElementCount={0}", MaxMessageElementCount.ToString());
                GeneralLog.TraceVerbose("Messages to send = {0}", ExternalRequestListByIdentifier.Count.ToString());
                // The result of the asynchronous send becomes both externalResponse and the return
                // value.
                externalResponse = CallExternalMethodAsync();
            }
            return externalResponse;
        }

        /// <summary>
        /// Chunks Planning elements into InventoryRateUpdateRQ messages in the same way as the
        /// availability loop, with one chunk series per room and rate inside each period key.
        /// RestrictionsUpdateRQ wraps each message in RestrictionMessageInformation. Any other post
        /// type wraps it in PriceMessageInformation, the type SendMessageToChannel casts to for
        /// RateUpdateRQ.
        /// </summary>
        protected void BuildRoomRateMessage(Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, Planning>>>> messagesByRoomRate, ChannelComunicationBase.EPostType postType)
        {
            GeneralLog.TraceVerbose("Entro a BuildRoomRateMessage");
            Guid channelMsgId;
            InventoryRateUpdateRQ availProRQ = null;
            if (messagesByRoomRate.Values != null && messagesByRoomRate.Values.Any(x => x.Any()))
            {
                object AuxRoomRateMessage = null;
                ChannelMessage channelMessage = null;
                int count = 0;
                string roomCode;
                string rateCode;
                foreach (Dictionary<string, Dictionary<string, Dictionary<string, Planning>>> restritionListByRoomRate in messagesByRoomRate.Values)
                {
                    foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, Planning>>> restrictionListByRoom in restritionListByRoomRate.Where(x => x.Value.Any()))
                    {
                        foreach (KeyValuePair<string, Dictionary<string, Planning>> restrictionByPeriod in restrictionListByRoom.Value.Where(x => x.Value.Any()))
                        {
                            // For every chunk of this group, the room-level key
                            // (AvailStatusRoomKey) becomes the Room id and the rate-level key
                            // (AvailStatusRateKey) becomes the rate code.
                            count = 0;
                            roomCode = restrictionListByRoom.Key;
                            rateCode = restrictionByPeriod.Key;

                            AuxRoomRateMessage = null;
                            List<Planning> messageElementList = null;
                            foreach (Planning messageElement in restrictionByPeriod.Value.Values)
                            {
                                count++;
                                if (AuxRoomRateMessage == null)
                                {
                                    availProRQ = CreateInventoryRateUpdateMessage(out channelMsgId);
                                    channelMessage = new ChannelMessage
                                    {
                                        ChannelMessageId = channelMsgId,
                                        ExportDateUtc = DateTime.UtcNow,
                                        MessageIdentifier = availProRQ.EchoToken,
                                        ExportState = EChannelExportState.Fail
                                    };

                                    if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                                    {
                                        AuxRoomRateMessage = new RestrictionMessageInformation();
                                        ((RestrictionMessageInformation)AuxRoomRateMessage).RestrictionMessage = availProRQ;
                                        ((RestrictionMessageInformation)AuxRoomRateMessage).RestrictionChannelMessage = channelMessage;
                                    }
                                    else
                                    {
                                        AuxRoomRateMessage = new PriceMessageInformation();
                                        ((PriceMessageInformation)AuxRoomRateMessage).PriceMessage = availProRQ;
                                        ((PriceMessageInformation)AuxRoomRateMessage).PriceChannelMessage = channelMessage;
                                    }
                                    
                                    ExportMessageInformation.MessagesIncluded.Add(channelMessage);
                                    // The request's Identifier and the message's EchoToken are the
                                    // same string, and SendMessageToChannel passes that Identifier
                                    // to the communicator.
                                    ExternalRequestListByIdentifier.Add(availProRQ.EchoToken, new ExternalRequest { Identifier = availProRQ.EchoToken, ErrorCode = null, PostType = postType, RequestMessage = AuxRoomRateMessage });

                                    messageElementList = new List<Planning>();
                                }
                                messageElementList.Add(messageElement);

                                // Same flush rule as for availability: when count reaches
                                // MaxMessageElementCount the chunk is written, and
                                // messageElementList is set to null so the next element opens a
                                // new message and list.
                                if (count == MaxMessageElementCount)
                                {
                                    SetPlanningListToMessage(availProRQ, roomCode, rateCode, messageElementList);
                                    AuxRoomRateMessage = null;
                                    count = 0;
                                    messageElementList = null;
                                }
                            }

                            // Writes the remaining elements of the group into the message opened
                            // for them.
                            if (messageElementList != null && messageElementList.Any())
                            {
                                if (AuxRoomRateMessage == null)
                                {
                                    availProRQ = CreateInventoryRateUpdateMessage(out channelMsgId);
                                    channelMessage = new ChannelMessage
                                    {
                                        ChannelMessageId = channelMsgId,
                                        ExportDateUtc = DateTime.UtcNow,
                                        MessageIdentifier = availProRQ.EchoToken,
                                        ExportState = EChannelExportState.Fail
                                    };

                                    if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                                    {
                                        AuxRoomRateMessage = new RestrictionMessageInformation();
                                        ((RestrictionMessageInformation)AuxRoomRateMessage).RestrictionMessage = availProRQ;
                                        ((RestrictionMessageInformation)AuxRoomRateMessage).RestrictionChannelMessage = channelMessage;
                                    }
                                    else
                                    {
                                        AuxRoomRateMessage = new PriceMessageInformation();
                                        ((PriceMessageInformation)AuxRoomRateMessage).PriceMessage = availProRQ;
                                        ((PriceMessageInformation)AuxRoomRateMessage).PriceChannelMessage = channelMessage;
                                    }

                                    ExportMessageInformation.MessagesIncluded.Add(channelMessage);
                                    ExternalRequestListByIdentifier.Add(availProRQ.EchoToken, new ExternalRequest { Identifier = availProRQ.EchoToken, ErrorCode = null, PostType = postType, RequestMessage = AuxRoomRateMessage });
                                }
                                SetPlanningListToMessage(availProRQ, roomCode, rateCode, messageElementList);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the message's inventoryUpdate.Items to a single Room holding the availability list,
        /// so each message carries one room; a second call on the same message would replace the
        /// first room.
        /// </summary>
        protected void SetAvailabilityListToMessage(InventoryRateUpdateRQ message, string roomCode, List<Availability> availList)
        {
            List<Room> roomList = new List<Room>();
            Room room = new Room();
            roomList.Add(room);
            room.id = roomCode;
            room.inventory = new Inventory();
            room.inventory.Items = availList.ToArray();

            
            if (roomList != null && roomList.Any())
            {
                
                message.inventoryUpdate.Items = roomList.ToArray();
            }
        }

        /// <summary>
        /// Builds one Room holding one Rate, whose Items are the Planning elements, and puts that
        /// Room into the message as its only item.
        /// </summary>
        protected void SetPlanningListToMessage(InventoryRateUpdateRQ message, string roomCode, string rateCode, List<Planning> planningList)
        {
            List<Room> roomList = new List<Room>();
            Room room = new Room();
            roomList.Add(room);
            room.id = roomCode;
            List<Rate> rateList = new List<Rate>();
            Rate rate = new Rate();
            rateList.Add(rate);
            rate.rateCode = rateCode;
           

            rate.Items = planningList.ToArray();
            room.Items = rateList.ToArray();
            if (roomList != null && roomList.Any())
            {
                
                message.inventoryUpdate.Items = roomList.ToArray();
            }
        }

        /// <summary>
        /// Creates an empty update request for this hotel, with login and password from
        /// GetComunicationUser and GetComunicationPassword. The new Guid is returned through
        /// channelMessageId for the ChannelMessage record. It is also part of the EchoToken, joined
        /// to the export process id with " - ".
        /// </summary>
        protected InventoryRateUpdateRQ CreateInventoryRateUpdateMessage(out System.Guid channelMessageId)
        {
            channelMessageId = Guid.NewGuid();
            
            InventoryRateUpdateRQ channelMessage = new InventoryRateUpdateRQ();
            channelMessage.authentication = new Authentication();
            channelMessage.authentication.login = GetComunicationUser();
            channelMessage.authentication.password = GetComunicationPassword();
            channelMessage.inventoryUpdate = new InventoryUpdate();
            channelMessage.inventoryUpdate.hotelId = _hotel.ChannelHotelCode;

            
            channelMessage.EchoToken = string.Concat(ExportMessageInformation.ExportProcessID.ToHex(), " - ", channelMessageId.ToHex());
            return channelMessage;
        }

        /// <summary>
        /// Merges one concept's entries into the Planning map. The outer key is AvailStatusRoomKey,
        /// plus "|" and the period key when periods are used; below it come the room, rate and
        /// message keys. A Planning is created once per message key, and each concept sets only its
        /// own fields, so the closed, arrival, departure and LOS passes can fill the same Planning.
        /// </summary>
        private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, Planning>>>> availStatusMessagesByRoomRatePeriod, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, Dictionary<string, Dictionary<string, Planning>>> availStatusMessageListByRoomPeriod = null;
            Dictionary<string, Dictionary<string, Planning>> availStatusMessageListByRoomRate = null;
            Dictionary<string, Planning> availStatusMessagesByRate = null;
            Planning availMessage = null;
            string roomRatePeriod = string.Empty;
            foreach (ExportPMSInfo element in elementPMSByPeriod)
            {
                roomRatePeriod = element.AvailStatusRoomKey;
                // Example: room key R1 with period key P gives the outer key "R1|P"; without
                // period lists the outer key is just "R1".
                if (exportPeriodList != null)
                    roomRatePeriod = element.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, element.FromDate.Value);

                availStatusMessagesByRoomRatePeriod.TryGetValue(roomRatePeriod, out availStatusMessageListByRoomPeriod);
                if (availStatusMessageListByRoomPeriod == null)
                {
                    availStatusMessageListByRoomPeriod = new Dictionary<string, Dictionary<string, Dictionary<string, Planning>>>();
                    availStatusMessagesByRoomRatePeriod.Add(roomRatePeriod, availStatusMessageListByRoomPeriod);
                }

                availStatusMessageListByRoomPeriod.TryGetValue(element.AvailStatusRoomKey, out availStatusMessageListByRoomRate);
                if (availStatusMessageListByRoomRate == null)
                {
                    availStatusMessageListByRoomRate = new Dictionary<string, Dictionary<string, Planning>>();
                    availStatusMessageListByRoomPeriod.Add(element.AvailStatusRoomKey, availStatusMessageListByRoomRate);
                }

                availStatusMessageListByRoomRate.TryGetValue(element.AvailStatusRateKey, out availStatusMessagesByRate);
                if (availStatusMessagesByRate == null)
                {
                    availStatusMessagesByRate = new Dictionary<string, Planning>();
                    availStatusMessageListByRoomRate.Add(element.AvailStatusRateKey, availStatusMessagesByRate);
                }

                availStatusMessagesByRate.TryGetValue(element.AvailStatusMessageKey, out availMessage);
                // An existing Planning keeps the from and to values of the entry that created it;
                // later entries with the same message key only add or overwrite concept fields.
                if (availMessage == null)
                {
                    availMessage = new Planning { fromValue = element.FromDate.Value, toValue = element.ToDate.Value };
                    availStatusMessagesByRate.Add(element.AvailStatusMessageKey, availMessage);
                }

                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                        availMessage.isClosedSpecified = true;
                        availMessage.isClosed = element.Close.Value;
                        break;
                    case EDataUpdateType.RPDepartureClosed:
                        availMessage.noDepartureSpecified = true;
                        availMessage.noDeparture = element.CloseDeparture.Value;
                        break;
                    case EDataUpdateType.RPArriveClosed:
                        availMessage.noArrivalSpecified = true;
                        availMessage.noArrival = element.CloseArrival.Value;
                        break;
                    case EDataUpdateType.RPArriveMaxNights:
                        availMessage.maximumStaySpecified = true;
                        // Example: ArrivalMaxLOS 7 sends 7, while a value equal to DEFAULTMAXLOS
                        // sends DELETEMAXLOS, which is 99. SendParticularData passes only entries
                        // with ArrivalMaxLOS set for this concept.
                        availMessage.maximumStay = (element.ArrivalMaxLOS ?? DEFAULTMAXLOS) != DEFAULTMAXLOS ? element.ArrivalMaxLOS.Value : DELETEMAXLOS;
                        break;
                    case EDataUpdateType.RPArriveMinNights:
                        availMessage.minimumStaySpecified = true;
                        // Sends the stored minimum stay. The null fallback is not reached, because
                        // only entries with ArrivalMinLOS set are passed for this concept.
                        availMessage.minimumStay = (element.ArrivalMinLOS ?? 1) != 1 ? element.ArrivalMinLOS.Value : 1;
                        break;
                    case EDataUpdateType.RPRates:
                        if (element.Price != null && element.Price.Any() &&  element.ExportElementAction != EExportElementAction.Delete)
                        {
                            GeneralLog.TraceVerbose("occupancy count: {0}", element.Price.Count);
                            // Per-room prices send one unitPrice, taken from the first occupancy
                            // price. The flags pick the amount: TaxIncluded with FixedTaxIncluded
                            // gives Price + FixedTax, TaxIncluded alone gives Price,
                            // FixedTaxIncluded alone gives PriceBeforeTax + FixedTax, and neither
                            // gives PriceBeforeTax. Both flags must have values, since .Value is
                            // read.
                            if (element.RatePriceType.GetValueOrDefault() == ExternalChannelsCommon.ERatePriceType.PricePerRoom)
                            {
                                GeneralLog.TraceVerbose("enviar precio base");

                                OccupancyPrice basePrice = element.Price[0];
                                availMessage.unitPriceSpecified = true;
                                availMessage.unitPrice = element.TaxIncluded.Value ?
                                                            element.FixedTaxIncluded.Value ?
                                                                basePrice.Price + basePrice.FixedTax
                                                                :  basePrice.Price
                                                        :
                                                            element.FixedTaxIncluded.Value ?
                                                                basePrice.PriceBeforeTax + basePrice.FixedTax
                                                                : basePrice.PriceBeforeTax;
                            }
                            else
                            {
                                GeneralLog.TraceVerbose("enviar precios por ocupacion");
                                // The adult range starts from the lowest and highest adult counts
                                // in the price list, or 0 when there are none. The record's
                                // MinAdults replaces the lowest count only when it is not below
                                // it, unless FillAdultPrice is set. MaxAdults replaces the highest
                                // count only when it is not above it, unless FillAdultPrice is
                                // set.
                                int minAdults = 0;
                                if (element.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                                    minAdults = element.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Min(y => y.OcupancyCount);

                                if (element.MinAdults != null && (element.MinAdults >= minAdults || (element.MinAdults < minAdults && _hotel.FillAdultPrice.HasValue)))
                                    minAdults = element.MinAdults.Value;

                                int maxAdults = 0;
                                if (element.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                                    maxAdults = element.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Max(y => y.OcupancyCount);

                                if (element.MaxAdults != null && (element.MaxAdults <= maxAdults || (element.MaxAdults > maxAdults && _hotel.FillAdultPrice.HasValue)))
                                    maxAdults = element.MaxAdults.Value;

                                int adultCount = 0;
                                List<Occupancy> occupancyList = new List<Occupancy>();
                                Occupancy occupancy = null;
                                OccupancyPrice occupancyPriceItem = null;
                                // Example: prices for 1, 2 and 3 adults, with MinAdults 2 and
                                // MaxAdults 4. Without FillAdultPrice the range is 2 to 3 and both
                                // counts get priced occupancies. With it the range is 2 to 4, and
                                // 4 adults gets the FillAdultPrice value. Child prices are not
                                // read here, and a maxAdults of 0 adds nothing.
                                if (maxAdults > 0 && maxAdults >= minAdults)
                                {
                                    for (adultCount = minAdults; adultCount <= maxAdults; adultCount++)
                                    {
                                        occupancyPriceItem = element.Price.FirstOrDefault(y => y.OcupancyType == EOcupancyType.Adult && y.OcupancyCount == adultCount);
                                        // Counts with no adult price are skipped unless
                                        // FillAdultPrice is set, so prices for 1 and 3 adults send
                                        // only those two occupancies.
                                        if (occupancyPriceItem != null || _hotel.FillAdultPrice.HasValue)
                                        {
                                            occupancy = new Occupancy();
                                            occupancy.adultCount = adultCount;
                                            occupancyList.Add(occupancy);
                                            if (occupancyPriceItem != null)
                                            {
                                                // Same four-way tax rule as for the per-room base
                                                // price, applied to this occupancy's price.
                                                occupancy.unitPrice = element.TaxIncluded.Value ?
                                                                        element.FixedTaxIncluded.Value ?
                                                                            occupancyPriceItem.Price + occupancyPriceItem.FixedTax
                                                                            :  occupancyPriceItem.Price
                                                                    :
                                                                        element.FixedTaxIncluded.Value ?
                                                                            occupancyPriceItem.PriceBeforeTax + occupancyPriceItem.FixedTax
                                                                            : occupancyPriceItem.PriceBeforeTax;
                                            }
                                            else
                                            {
                                                occupancy.unitPrice = _hotel.FillAdultPrice.Value;
                                            }
                                        }

                                    }
                                }
                                // Items is left unset when no occupancy qualifies.
                                if (occupancyList.Any())
                                    availMessage.Items = occupancyList.ToArray();
                                
                                GeneralLog.TraceVerbose(availMessage.ToXml(System.Text.Encoding.UTF8));
                                
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Adds availability entries to the availability map, using the same outer-key rule as
        /// AnalyzeIncludeOnAvailStatusMessage. The first entry for a message key creates the
        /// Availability with its quantity (0 when null) and its dates. A later entry with the same
        /// keys is ignored, not merged.
        /// </summary>
        private void IncludeQuantityPeriods(List<ExportPMSInfo> quantityByPeriod,
                                          Dictionary<string, Dictionary<string, Dictionary<string, Availability>>> availStatusMessagesByRoomPeriod, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, Dictionary<string, Availability>> availStatusMessageListByRoomPeriod = null;
            Dictionary<string, Availability> availStatusMessagesByRoom = null;
            Availability availMessage = null;
            string roomRatePeriod = string.Empty;
            foreach (ExportPMSInfo element in quantityByPeriod)
            {
                roomRatePeriod = element.AvailStatusRoomKey;
                if (exportPeriodList != null)
                    roomRatePeriod = element.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, element.FromDate.Value);

                availStatusMessagesByRoomPeriod.TryGetValue(roomRatePeriod, out availStatusMessageListByRoomPeriod);
                if (availStatusMessageListByRoomPeriod == null)
                {
                    availStatusMessageListByRoomPeriod = new Dictionary<string, Dictionary<string, Availability>>();
                    availStatusMessagesByRoomPeriod.Add(roomRatePeriod, availStatusMessageListByRoomPeriod);
                }

                availStatusMessageListByRoomPeriod.TryGetValue(element.AvailStatusRoomKey, out availStatusMessagesByRoom);
                if (availStatusMessagesByRoom == null)
                {
                    availStatusMessagesByRoom = new Dictionary<string, Availability>();
                    availStatusMessageListByRoomPeriod.Add(element.AvailStatusRoomKey, availStatusMessagesByRoom);
                }

                availStatusMessagesByRoom.TryGetValue(element.AvailStatusMessageKey, out availMessage);
                if (availMessage == null)
                {
                    // GetValueOrDefault turns a missing availability into quantity 0, but
                    // SendParticularData passes only entries that have a value.
                    availMessage = new Availability { quantity = element.Availability.GetValueOrDefault(), fromValue = element.FromDate.Value, toValue = element.ToDate.Value };
                    availStatusMessagesByRoom.Add(element.AvailStatusMessageKey, availMessage);
                }
            }
        }

        #endregion

        protected override int GetCommunicationRetry()
        {
            return MaxCommunicationRetry;
        }

        protected override int GetExternalAsyncQuantity()
        {
            return AsyncQuantity;
        }

        /// <summary>
        /// Example: SendDataTimeOut 30 plus WSAsyncTimeOut 10 gives 40, so the asynchronous wait
        /// exceeds a single post's timeout by the general margin.
        /// </summary>
        protected override int GetExternalAsyncTimeout()
        {
            return SendDataTimeOut + GeneralConfiguration.WSAsyncTimeOut;
        }

        /// <summary>
        /// Sends one queued request. The post type decides which wrapper RequestMessage is cast to
        /// and which log identifier failures are filed under, while all three types use the same
        /// URL and SendDataTimeOut. The wrapper must match the one created in SendParticularData or
        /// BuildRoomRateMessage, or the cast throws InvalidCastException.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            
            CommunicatorPost communicator = new CommunicatorPost();
            string serializeObject = string.Empty;
            string urlToCall = string.Empty;
            string logIdentifier = "InventoryRateUpdateRQ_Avail";
            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                serializeObject = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                urlToCall = UrlAvailProSendExportData;
                communicator.Timeout = SendDataTimeOut;
                logIdentifier = "InventoryRateUpdateRQ_Avail";
                
            }else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                serializeObject = SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage, externalRequest.PostType);
                urlToCall = UrlAvailProSendExportData;
                communicator.Timeout = SendDataTimeOut;
                logIdentifier = "InventoryRateUpdateRQ_Price";
            }else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                serializeObject = SerializeObject(((RestrictionMessageInformation)externalRequest.RequestMessage).RestrictionMessage, externalRequest.PostType);
                urlToCall = UrlAvailProSendExportData;
                communicator.Timeout = SendDataTimeOut;
                logIdentifier = "InventoryRateUpdateRQ_Rest";
            }
            
            ECode internalResult = ECode.None;
            string error = string.Empty;
            string response = null;
            // The communicator is handed to AddExternalInvoquedCall before the call is made.
            AddExternalInvoquedCall( communicator);
            communicator.Call(urlToCall, serializeObject, externalRequest.Identifier, messagePosition, out response, out error, out internalResult);
            // A response is analysed only when the call reports no internal error and returns a
            // non-empty body. A call that returns ECode.None with an empty body records nothing
            // and returns None.
            if (internalResult == ECode.None && !string.IsNullOrEmpty(response))
            {
                internalResult = AnalizeChannelResponse(externalRequest, response, errorList, communicationList, warningList);
            }
            else
            {
                // Communication failures go to communicationList and channel-reported failures go
                // to errorList, both tagged with the identifier GetErrors groups by. Any other
                // code is returned without a log entry.
                if (internalResult == ECode.ChannelComunication)
                {
                    communicationList.Add(Tuple.Create(logIdentifier, error));
                }
                else if (internalResult == ECode.ChannelResponse)
                {
                    errorList.Add(Tuple.Create(logIdentifier, error));
                }
            }

            return internalResult;
        }

        /// <summary>
        /// Builds the user-facing error text from every error and communication entry. Entries are
        /// grouped under Availability, Prices and Restrictions by identifier, empty texts are
        /// skipped, exact duplicates removed and each text trimmed, all joined with
        /// "&lt;br&gt;&lt;/br&gt;". Example: two identical price errors "E1" give
        /// "Prices:&lt;br&gt;&lt;/br&gt;E1". With no entries the result is an empty string.
        /// </summary>
        protected override string GetErrors()
        {
            string messageToReturn = string.Empty;
            List<Tuple<string, string>> pmsDataList = new List<Tuple<string, string>>();
            pmsDataList.AddRange(ErrorListAll);
            pmsDataList.AddRange(ComunicationListAll);

            List<string> errorsList = new List<string>();

            // Distinct compares whole tuples before Trim is applied, so texts that differ only by
            // surrounding spaces both appear.
            if(pmsDataList.Any(x => x.Item1 == "InventoryRateUpdateRQ_Avail" && !string.IsNullOrEmpty(x.Item2)))
                errorsList.Add(string.Concat("Availability:<br></br>" ,  string.Join("<br></br>", pmsDataList.Where(x => x.Item1 == "InventoryRateUpdateRQ_Avail" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim()))));

            if (pmsDataList.Any(x => x.Item1 == "InventoryRateUpdateRQ_Price" && !string.IsNullOrEmpty(x.Item2)))
                errorsList.Add(string.Concat("Prices:<br></br>", string.Join("<br></br>", pmsDataList.Where(x => x.Item1 == "InventoryRateUpdateRQ_Price" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim()))));

            if (pmsDataList.Any(x => x.Item1 == "InventoryRateUpdateRQ_Rest" && !string.IsNullOrEmpty(x.Item2)))
                errorsList.Add(string.Concat("Restrictions:<br></br>", string.Join("<br></br>", pmsDataList.Where(x => x.Item1 == "InventoryRateUpdateRQ_Rest" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim()))));
            
            if(errorsList.Any())
                messageToReturn = string.Join("<br></br>", errorsList.Select(x => x.Trim()));

            return messageToReturn;
        }

        /// <summary>
        /// Forwards to AnalizeSpecificChannelResponse with the log identifier for the post type;
        /// other post types return ECode.None without analysis. The identifiers are the same
        /// strings SendMessageToChannel and GetErrors use.
        /// </summary>
        protected override ECode AnalizeParticularChannelResponse(object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode analizeErrorCode = ECode.None;
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                analizeErrorCode = AnalizeSpecificChannelResponse(responseObj, "InventoryRateUpdateRQ_Avail", errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                analizeErrorCode = AnalizeSpecificChannelResponse(responseObj, "InventoryRateUpdateRQ_Price", errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                analizeErrorCode = AnalizeSpecificChannelResponse(responseObj, "InventoryRateUpdateRQ_Rest", errorList, communicationList, warningList);
            }
            return analizeErrorCode;
        }

        /// <summary>
        /// Classifies a parsed InventoryRateUpdateRS. With no FailureType item it returns
        /// ECode.None and adds any WarningType items to warningList. If any failure has type
        /// "CommunicationError", all failures go to communicationList with
        /// ECode.ChannelComunication; otherwise they go to errorList with ECode.ChannelResponse. A
        /// null or other object, or null Items, gives ECode.None and logs nothing.
        /// </summary>
        protected ECode AnalizeSpecificChannelResponse(object retrievalResponse, string tupleIdentifier, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode errorCode = ECode.None;
            
            InventoryRateUpdateRS availProResponse = null;
            
            if (retrievalResponse != null)
            {
                availProResponse = retrievalResponse as InventoryRateUpdateRS;
            }

            // An empty Items array also takes this branch and counts as success.
            if (availProResponse != null && availProResponse.Items != null && !availProResponse.Items.Any(x => x is FailureType))
            {
                errorCode = ECode.None;
                if (availProResponse.Items.Any(x => x is WarningType))
                {
                    // Each text is built as "type - message: comment", leaving out empty parts.
                    // Example: type "W1", an empty message and comment "x" give "W1 - : x".
                    warningList.AddRange(availProResponse.Items.OfType<WarningType>().Distinct().Select(x => ((!string.IsNullOrEmpty(x.type) ? x.type + " - " : string.Empty) +
                          (!string.IsNullOrEmpty(x.message) ? x.message : string.Empty) +
                          (!string.IsNullOrEmpty(x.comment) ? ": " + x.comment : string.Empty))));
                }
            }
            else if (availProResponse != null && availProResponse.Items != null && availProResponse.Items.Any() && availProResponse.Items.Any(x => x is FailureType))
            {
                // One CommunicationError among the failures is enough to file every failure of
                // this response as a communication problem.
                if (availProResponse.Items.OfType<FailureType>().Any(x => x.type == "CommunicationError"))
                {
                    communicationList.AddRange(availProResponse.Items.OfType<FailureType>().Distinct().Select(x => Tuple.Create(tupleIdentifier, 
                        ((!string.IsNullOrEmpty(x.type) ? x.type + " - " : string.Empty) +
                          (!string.IsNullOrEmpty(x.message) ? x.message : string.Empty) +
                          (!string.IsNullOrEmpty(x.comment) ? ": " + x.comment : string.Empty)))));
                    errorCode = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(availProResponse.Items.OfType<FailureType>().Distinct().Select(x => Tuple.Create(tupleIdentifier, 
                        ((!string.IsNullOrEmpty(x.type) ? x.type + " - " : string.Empty) +
                          (!string.IsNullOrEmpty(x.message) ? x.message : string.Empty) +
                          (!string.IsNullOrEmpty(x.comment) ? ": " + x.comment : string.Empty)))));
                    errorCode = ECode.ChannelResponse;
                }
            }
            return errorCode;
        }

        protected override void FindPMSDataToExport()
        {
            // The search for data is delegated entirely to the shared AlmeVo lookup.
            FindAlmeVoDataToExport();

            
        }
    }
}
