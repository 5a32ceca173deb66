/*
 * Turns one hotel's PMS availability, restriction and price changes into OTA_HotelAvailNotifRQ XML
 * requests and sends them to the channel through CommunicatorPost. BuilParticularMessage splits
 * each PMS item by its weekday mask. It then folds the pieces into per-room, per-rate and
 * per-meal-plan dictionaries of day entries held in _exportPMSDataByRoom, which must be filled
 * before SendParticularData reads them. SendParticularData turns those day entries into
 * AvailStatusMessage elements grouped by room-rate key and export period. BuildRoomRateMessage
 * packs them into requests capped by the configured element counts. Each request is registered in
 * ExternalRequestListByIdentifier under its echo token and sent by SendMessageToChannel. Its
 * acknowledgement is sorted into warning, communication and channel-error lists, which GetErrors
 * formats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using ExternalChannel.Business;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ExternalChannel.DralaTec;
using WSCloudSupport.WSAlmeVoCloud;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;
using WSHTML5Support.Models;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific exporter built on ExportPMSDataGeneral. It overrides the hooks for
    /// serialization, response parsing, message building and sending. The Get* overrides near the
    /// end hand the retry count, parallel request count and timeout back to the base class.
    /// </summary>
    public class CHN_CubilisExportPMSData1 : ExportPMSDataGeneral
    {
        #region Fields

        protected const string ADULTCODE = "10";
        /// <summary>
        /// Requestor type codes written into the two POS sources of every request by
        /// CreateAvailabilityMessage. Type HOTELSOURCEID carries the hotel's user and password, and
        /// type PMSSOURCEID carries the fixed PMSREQUESTORID.
        /// </summary>
        private const string HOTELSOURCEID = "1";
        private const string PMSSOURCEID = "2";
        private const string PMSREQUESTORID = "30";
        /// <summary>
        /// Length-of-stay values sent when a restriction is reset rather than set.
        /// AnalyzeIncludeOnAvailStatusMessage writes "1" for a minimum of 1 or none, and "99" for a
        /// maximum equal to DEFAULTMAXLOS or none. The channel therefore receives an explicit bound
        /// instead of an omitted length-of-stay entry.
        /// </summary>
        private const string DELETEMINLOS = "1";
        private const string DELETEMAXLOS = "99";
        private const string DELETEARRIVALMINLOS = "1";
        private const string DELETEARRIVALMAXLOS = "99";
        /// <summary>
        /// Closed-to-arrival and closed-to-departure flags travel as length-of-stay Time values:
        /// "-1" when closed and "0" when open. Arrival uses the MinLOS type and departure the
        /// MaxLOS type.
        /// </summary>
        private const string ARRIVALCLOSE = "-1";
        private const string ARRIVALOPEN = "0";
        private const string DEPARTURECLOSE = "-1";
        private const string DEPARTUREOPEN = "0";


        #endregion

        #region Properties

        /// <summary>
        /// Endpoint and tuning values for availability requests, resolved once in the constructor.
        /// The element count caps how many AvailStatusMessage entries BuildRoomRateMessage puts in
        /// one request. A period day count above zero makes SendParticularData add a period key to
        /// each group, so no request mixes export periods.
        /// </summary>
        protected string UrlCubilisSendHotelExportAvailability { get; set; }
        protected int AvailabilityTimeOut { get; set; }
        private int MaxMessageAvailabilityElementCount { get; set; }
        protected int AvailabilityPeriodDaysCount { get; set; }

        /// <summary>
        /// Price request settings with the same meaning as the availability ones: endpoint, period
        /// length used for grouping, per-request element cap, and the timeout set on the
        /// communicator in SendMessageToChannel.
        /// </summary>
        protected string UrlCubilisSendHotelExportPrices { get; set; }
        protected int PricePeriodDaysCount { get; set; }
        protected int MaxMessagePriceElementCount { get; set; }
        protected int PricesTimeOut { get; set; }

        /// <summary>
        /// Restriction request settings, used the same way as the availability and price ones when
        /// restriction messages are grouped, packed and sent.
        /// </summary>
        protected string UrlCubilisSendHotelExportRestrictions { get; set; }
        protected int RestrictionsPeriodDaysCount { get; set; }
        protected int MaxMessageRestrictionsElementCount { get; set; }
        protected int RestrictionsTimeOut { get; set; }

        /// <summary>
        /// Retry count and parallel request count, handed back to the base class through
        /// GetCommunicationRetry and GetExternalAsyncQuantity.
        /// </summary>
        protected int MaxCommunicationRetry { get; set; }
        protected int CubilisAsyncQuantity { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Resolves every setting, with the hotel value taking precedence over the channel default.
        /// URLs come from hotel.SpecificUrls only when present and non-empty. Numeric settings use
        /// the hotel value whenever its nullable holds a value, even zero, so a hotel PriceTimeOut
        /// of 0 overrides a default of 60. GetValueOrDefault only unwraps a value already known to
        /// be present.
        /// </summary>
        public CHN_CubilisExportPMSData1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            :
            base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            string availUrl = string.Empty;
            string pricesUrl = string.Empty;
            string restrictUrl = string.Empty;

            // SpecificUrls may be null or empty, and then all three URLs come from the defaults.
            // TryGetValue sets the out string to null when a key is absent, which IsNullOrEmpty
            // below treats the same as an empty URL.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out availUrl);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendPrices, out pricesUrl);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendRestrictions, out restrictUrl);
            }

            this.UrlCubilisSendHotelExportAvailability = !string.IsNullOrEmpty(availUrl) ? availUrl : defaultConfigurations.UrlExportAvailability;
            this.AvailabilityTimeOut = hotel.AvailabilityTimeOut != null ? hotel.AvailabilityTimeOut.GetValueOrDefault() : defaultConfigurations.TimeOutExportAvailability;
            this.MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount != null ? hotel.MaxAvailElementCount.GetValueOrDefault() : defaultConfigurations.AvailabilityMessageElementCount;
            this.AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount != null ? hotel.AvailabilityMaxPeriodDaysCount.GetValueOrDefault() : defaultConfigurations.AvailabilityPeriodDaysCount;

            this.UrlCubilisSendHotelExportPrices = !string.IsNullOrEmpty(pricesUrl) ? pricesUrl : defaultConfigurations.UrlExportPrices;
            this.PricesTimeOut = hotel.PriceTimeOut != null ? hotel.PriceTimeOut.GetValueOrDefault() : defaultConfigurations.TimeOutExportPrices;
            this.MaxMessagePriceElementCount = hotel.MaxPriceElementCount != null ? hotel.MaxPriceElementCount.GetValueOrDefault() : defaultConfigurations.PricesMessageElementCount;
            this.PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount != null ? hotel.PriceMaxPeriodDaysCount.GetValueOrDefault() : defaultConfigurations.PricesPeriodDaysCount;

            this.UrlCubilisSendHotelExportRestrictions = !string.IsNullOrEmpty(restrictUrl) ? restrictUrl : defaultConfigurations.UrlExportRestrictions;
            this.RestrictionsTimeOut = hotel.RestrictionsTimeOut != null ? hotel.RestrictionsTimeOut.GetValueOrDefault() : defaultConfigurations.TimeOutExportRestrictions;
            this.MaxMessageRestrictionsElementCount = hotel.RestrictionsMaxElementCount != null ? hotel.RestrictionsMaxElementCount.GetValueOrDefault() : defaultConfigurations.RestrictionsMessageElementCount;
            this.RestrictionsPeriodDaysCount = hotel.RestrictionsMaxPeriodDaysCount != null ? hotel.RestrictionsMaxPeriodDaysCount.GetValueOrDefault() : defaultConfigurations.RestrictionsPeriodDaysCount;

            this.MaxCommunicationRetry = hotel.ExportCommunicationRetry != null ? hotel.ExportCommunicationRetry.GetValueOrDefault() : defaultConfigurations.MaxCommunicationRetry;

            this.CubilisAsyncQuantity = hotel.ExportExternalAsyncQuantity != null ? hotel.ExportExternalAsyncQuantity.GetValueOrDefault() : defaultConfigurations.ThreadExternalAsyncQuantity;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Guest-count extraction is delegated unchanged to the base helper that works from the
        /// price's person requirements; its result is passed straight back.
        /// </summary>
        protected override Object ParticularGetGuestCount(PMSData pmsData)
        {
            return this.ParticularGetGuestCountNHByPricePersonsRequirements(pmsData);
        }

        /// <summary>
        /// Re-sends a saved price request from disk to the price endpoint with the price timeout.
        /// The response object and error text filled by HttpPostFromFile are discarded, so callers
        /// only see the boolean it returns.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {
            Object responseObj;
            string error;
            return this.HttpPostFromFile(exportFile, this.UrlCubilisSendHotelExportPrices, this.PricesTimeOut, ChannelComunicationBase.EPostType.RateUpdateRQ, out responseObj, out error);
        }

        /// <summary>
        /// Only the three post types this exporter builds get a serializer, all for the same
        /// OTA_HotelAvailNotifRQ root type. Any other post type leaves xmlSerializer null, and the
        /// method then returns an empty string.
        /// </summary>
        protected override string SerializeObject(Object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string strRequest = String.Empty;
            XmlSerializer xmlSerializer = null;
            XmlDocument xmlDoc = new XmlDocument();
            switch (postType)
            {
                case ChannelComunicationBase.EPostType.AvailRateUpdateRQ:
                case ChannelComunicationBase.EPostType.RateUpdateRQ:
                case ChannelComunicationBase.EPostType.RestrictionsUpdateRQ:
                    xmlSerializer = new XmlSerializer(typeof(CubilisMessages.OTA_HotelAvailNotifRQ));
                    break;
            }

            if (xmlSerializer != null)
            {
                // Rewinding to position 0 is needed because Serialize leaves the stream positioned
                // at its end. Without it, ReadToEnd would return an empty request body.
                MemoryStream reqStream = new MemoryStream();
                xmlSerializer.Serialize(reqStream, requestObj);
                reqStream.Position = 0;
                StreamReader rdrRequest = new StreamReader(reqStream);
                string requestOut = rdrRequest.ReadToEnd();
                strRequest = requestOut;
            }
            return strRequest;
        }

        /// <summary>
        /// Parses the channel reply into a MessageAcknowledgementType for the three supported post
        /// types. It returns null when the post type is different or the document root is not
        /// OTA_HotelAvailNotifRS. Malformed XML makes LoadXml throw rather than return null, so the
        /// caller sees an exception.
        /// </summary>
        protected override Object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument responseXmlDoc = new XmlDocument();
            // A null XmlResolver stops XmlDocument from fetching external DTDs or entities
            // referenced in the response text.
            responseXmlDoc.XmlResolver = null;
            responseXmlDoc.LoadXml(responseObj);
            XmlNode responseXmlNode = null;
            object response = null;

            XmlSerializer responseXmlSerializer = null;
            switch (postType)
            {
                case ChannelComunicationBase.EPostType.AvailRateUpdateRQ:
                case ChannelComunicationBase.EPostType.RateUpdateRQ:
                case ChannelComunicationBase.EPostType.RestrictionsUpdateRQ:
                    responseXmlSerializer = new XmlSerializer(typeof(CubilisMessages.MessageAcknowledgementType));
                    // The document indexer returns the first child element with that name, which
                    // can only be the root. A response with any other root leaves the node null,
                    // and null is returned.
                    responseXmlNode = responseXmlDoc["OTA_HotelAvailNotifRS"];
                    break;
            }

            var enc = new System.Text.UTF8Encoding();
            if (responseXmlSerializer != null && responseXmlNode != null)
            {
                // The byte stream holds only the root element's markup, so the serializer, built
                // for the acknowledgement type, reads exactly that element.
                MemoryStream responseStream = new MemoryStream(enc.GetBytes(responseXmlNode.OuterXml));
                XmlTextWriter objXmlTextWriter = new XmlTextWriter(responseStream, System.Text.Encoding.UTF8);
                response = responseXmlSerializer.Deserialize(responseStream);
            }
            return response;
        }

        /// <summary>
        /// Splits one PMS item into runs of consecutive open weekdays, folds each run day by day
        /// into _exportPMSDataByRoom, and records it in DataToExport. A mask of all ones is passed
        /// through as a single run. Otherwise closed-day runs are dropped, and each kept run gets a
        /// mask of all ones so later steps treat it as a plain date range.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            List<Data.PMSDataInfo> pmsDataElementList = new List<Data.PMSDataInfo>();
            // WeekDays is indexed with DayOfWeek, so character 0 stands for Sunday and character 6
            // for Saturday.
            if (pmsData.WeekDays == "1111111")
            {
                pmsDataElementList.Add(pmsData);
            }
            else
            {
                Data.PMSDataInfo pmsDataOcupancy = null;
                bool? initOcupancyOpen = null;
                bool ocupancyOpen = false;

                // Example: mask 0111110, with Sunday and Saturday off, from a Monday to the Sunday
                // thirteen days later. Monday opens a run. The first Saturday differs, so the run
                // ends on Friday and is kept, and a closed run starts. The next Monday differs,
                // the closed run is discarded, and a new open run starts; it ends on the second
                // Friday. The result is two Monday-to-Friday runs.
                for (var day = pmsData.FromDate.Date; day <= pmsData.ToDate.Date; day = day.AddDays(1))
                {
                    ocupancyOpen = pmsData.WeekDays[(Int32)day.DayOfWeek] == '1';

                    // The first day always opens a run, whether that day is open or closed.
                    if (pmsDataOcupancy == null)
                    {
                        // Each run is a clone of the source item with a full weekday mask.
                        // FromDate is set now, and ToDate only when the run is closed.
                        pmsDataOcupancy = pmsData.Clone();
                        pmsDataOcupancy.WeekDays = "1111111";
                        pmsDataOcupancy.FromDate = day.Date;
                        initOcupancyOpen = pmsData.WeekDays[(Int32)day.DayOfWeek] == '1';
                    }
                    else if (initOcupancyOpen != ocupancyOpen)
                    {
                        // Only an open run is closed off and saved when the state flips. A closed
                        // run is simply replaced, so its days never reach the export dictionaries.
                        if (initOcupancyOpen.Value)
                        {
                            pmsDataOcupancy.ToDate = day.AddDays(-1);
                            pmsDataElementList.Add(pmsDataOcupancy);
                        }
                        pmsDataOcupancy = pmsData.Clone();
                        pmsDataOcupancy.WeekDays = "1111111";
                        pmsDataOcupancy.FromDate = day.Date;
                        initOcupancyOpen = pmsData.WeekDays[(Int32)day.DayOfWeek] == '1';
                    }
                }

                // After the loop the last run is still pending and is saved only when open. When
                // FromDate is after ToDate the loop never runs, pmsDataOcupancy stays null, and
                // nothing is added.
                if (pmsDataOcupancy != null && initOcupancyOpen.Value)
                {
                    pmsDataOcupancy.ToDate = pmsData.ToDate.Date;
                    pmsDataElementList.Add(pmsDataOcupancy);
                }
            }


            // These locals are reused across iterations. Each TryGetValue overwrites them with
            // null when the key is missing, so the create-if-missing checks below never see a
            // value left over from an earlier item.
            ExportData exportData = null;
            ExportPMSInfo periodPMSInfo = null;
            Dictionary<DateTime, ExportPMSInfo> periodPMSInfoByDate = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> periodPMSInfoByRegimenDate = null;

            Int32 roomCode = 0;

            foreach (Data.PMSDataInfo pmsDataElement in pmsDataElementList)
            {
                // Items rejected by ValidExportConceptByChannel are skipped entirely, including
                // the DataToExport entry below.
                if (ValidExportConceptByChannel(pmsDataElement))
                {
                    this._exportPMSDataByRoom.TryGetValue(pmsDataElement.ChannelRoomTypeCode, out exportData);
                    if (exportData == null)
                    {
                        exportData = new ExportData();
                        this._exportPMSDataByRoom.Add(pmsDataElement.ChannelRoomTypeCode, exportData);
                    }

                    // Day entries are bucketed by key depth. No rate plan goes to the room's
                    // RoomData, a rate plan without a meal plan goes to RoomRateData[rate], and
                    // both go to RoomRateRegimenData[rate][meal]. Example: room DBL, rate BAR,
                    // meal HB lands in RoomRateRegimenData["BAR"]["HB"] of the DBL entry.
                    if (String.IsNullOrEmpty(pmsDataElement.ChannelRatePlanCode))
                    {
                        periodPMSInfoByDate = exportData.RoomData;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(pmsDataElement.ChannelMealPlanCode))
                        {
                            exportData.RoomRateData.TryGetValue(pmsDataElement.ChannelRatePlanCode, out periodPMSInfoByDate);
                            if (periodPMSInfoByDate == null)
                            {
                                periodPMSInfoByDate = new Dictionary<DateTime, ExportPMSInfo>();
                                exportData.RoomRateData.Add(pmsDataElement.ChannelRatePlanCode, periodPMSInfoByDate);
                            }
                        }
                        else
                        {
                            exportData.RoomRateRegimenData.TryGetValue(pmsDataElement.ChannelRatePlanCode, out periodPMSInfoByRegimenDate);
                            if (periodPMSInfoByRegimenDate == null)
                            {
                                periodPMSInfoByRegimenDate = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                exportData.RoomRateRegimenData.Add(pmsDataElement.ChannelRatePlanCode, periodPMSInfoByRegimenDate);
                            }

                            periodPMSInfoByRegimenDate.TryGetValue(pmsDataElement.ChannelMealPlanCode, out periodPMSInfoByDate);
                            if (periodPMSInfoByDate == null)
                            {
                                periodPMSInfoByDate = new Dictionary<DateTime, ExportPMSInfo>();
                                periodPMSInfoByRegimenDate.Add(pmsDataElement.ChannelMealPlanCode, periodPMSInfoByDate);
                            }
                        }
                    }


                    for (var day = pmsDataElement.FromDate.Date; day <= pmsDataElement.ToDate.Date; day = day.AddDays(1))
                    {
                        // One ExportPMSInfo exists per calendar day per bucket.
                        // CreateExportPMSInfo seeds it from the first item that touches that day,
                        // and later items for the same day update that same instance.
                        periodPMSInfoByDate.TryGetValue(day, out periodPMSInfo);

                        if (periodPMSInfo == null)
                        {
                            periodPMSInfo = CreateExportPMSInfo(day, pmsDataElement);

                            periodPMSInfoByDate.Add(day, periodPMSInfo);
                        }

                        // Each item feeds exactly one concept, tested in this order: availability,
                        // then restrictions, then prices.
                        if (ExportAvailabilityConceptByChannel(pmsDataElement))
                        {
                            // The transformed availability is parsed as an Int32, so a non-numeric
                            // result throws FormatException. When several items cover the same day
                            // the smallest value wins: inputs 5 then 3 leave 3, and inputs 3 then
                            // 5 also leave 3.
                            roomCode = Int32.Parse(TransformAvailabilityValue(pmsDataElement.ValuePMS, out roomCode));
                            if (!periodPMSInfo.Availability.HasValue || roomCode < periodPMSInfo.Availability.Value)
                                periodPMSInfo.Availability = (int)roomCode;
                        }
                        else if (this.ExportRestrictionsConceptByChannel(pmsDataElement))
                        {
                            // Restriction items are handed to the base helpers, length-of-stay
                            // values first and open/close flags second. Both write onto the shared
                            // day entry.
                            this.ProcessLOSRestrictions(periodPMSInfo, pmsDataElement);

                            this.ProcessCloseRestrictions(periodPMSInfo, pmsDataElement);
                        }
                        else if (this.ExportPricesConceptByChannel(pmsDataElement))
                        {
                            // Price fields are assigned, not merged. The last price item processed
                            // for a day replaces the occupancy prices, tax flags, currency and
                            // action written by earlier ones.
                            periodPMSInfo.Price = pmsDataElement.ListOccupancyPrice;
                            periodPMSInfo.TaxIncluded = pmsDataElement.PMSTaxIncluded;
                            periodPMSInfo.FixedTaxIncluded = pmsDataElement.PMSFixedTaxIncluded;
                            periodPMSInfo.Currency = pmsDataElement.ChannelCurrencyCode;
                            periodPMSInfo.ExportElementAction = pmsDataElement.ExportElementAction;
                        }
                    }

                    // Every valid item is recorded once with its element type and the split item,
                    // whichever concept branch ran above.
                    this.DataToExport.Add(new ChannelDataToExport
                        {
                            ElemenType = pmsDataElement.ElemenType,
                            ParticularElementMessage = pmsDataElement
                        });
                }
            }
        }

        /// <summary>
        /// Builds the length-of-stay candidate list for the cloud web-service request. Restrictions
        /// asks for all three kinds: arrival-based minimum, arrival-based maximum, and stay-through
        /// minimum with ArrivalDateBased false. ArrivalMinLOS, ArrivalMaxLOS and StayThroughMinLOS
        /// each ask only for their own kind. Any other element type yields an empty array rather
        /// than null.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            var lengthOfStayCandidate = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            var candidatesList = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                candidatesList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                candidatesList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                candidatesList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengthOfStayCandidate.LengthOfStayCandidate = candidatesList.ToArray();

            return lengthOfStayCandidate;
        }

        /// <summary>
        /// Same selection as the cloud variant, built on the HTML5 model types. Their
        /// MinMaxMessageType enum uses Items10_2010 and Items11_2010 where the other variants use
        /// MinLOS and MaxLOS.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            var lengthOfStayCandidate = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            var candidatesList = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                candidatesList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.Items10_2010,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                candidatesList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.Items11_2010,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                candidatesList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.Items10_2010, 
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengthOfStayCandidate.LengthOfStayCandidate = candidatesList.ToArray();

            return lengthOfStayCandidate;
        }

        /// <summary>
        /// When the lengths of stay read back from the channel lack a kind this export handles,
        /// queues a Restrictions PMS item that resets that kind for the same room, rate and date
        /// range. ArrivalDateBased false covers stay-through min and max, ArrivalDateBased true
        /// covers arrival min and max, and DepartureDateBased true covers departure min and max.
        /// Because the first two blocks need ArrivalDateBasedSpecified with opposite values, at
        /// most one of them runs per call.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, ExternalChannel.DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<Data.PMSDataInfo> foundPMSDataItems = new List<Data.PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // A null LengthOfStay counts as missing every kind, so all reset items allowed
                    // by elementType are created. Example: elementType Restrictions,
                    // ArrivalDateBased false, and a LengthOfStay holding only a MaxLOS entry gives
                    // one RPMinNights item.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        // Every call passes the constant DEPARTURECLOSE as its value argument, a
                        // null currency and empty strings for the trailing fields. The returned
                        // list is appended to PMSDataInformation through AddRangeSafe.
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.DepartureDateBasedSpecified && availStatusMessageLengthsOfStay.DepartureDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }
            }
        }

        /// <summary>
        /// Cloud web-service twin of the method above, with the same branch structure and reset
        /// items. It compares only against the cloud LengthsOfStayType and its MinLOS and MaxLOS
        /// members.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<Data.PMSDataInfo> foundPMSDataItems = new List<Data.PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // Matching uses MinMaxMessageType alone, so an existing entry of the right
                    // kind suppresses the reset whatever its Time value.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.DepartureDateBasedSpecified && availStatusMessageLengthsOfStay.DepartureDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }
            }
        }

        /// <summary>
        /// HTML5 twin of the same logic. Items10_2010 takes the place of MinLOS and Items11_2010
        /// the place of MaxLOS in every check, matching GetHTML5LengthsOfStayCandidates.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<Data.PMSDataInfo> foundPMSDataItems = new List<Data.PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Items10_2010))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Items11_2010))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Items11_2010))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Items10_2010))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.DepartureDateBasedSpecified && availStatusMessageLengthsOfStay.DepartureDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Items11_2010))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Items10_2010))
                    {
                        foundPMSDataItems = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DEPARTURECLOSE, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                                string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(foundPMSDataItems);
                    }
                }
            }
        }

        /// <summary>
        /// Candidate list for the remaining web-service variant, with the same three kinds and the
        /// same element-type selection as GetCloudLengthsOfStayCandidates.
        /// </summary>
        protected override ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            var lengthOfStayCandidate = new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            var candidatesList = new List<ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                candidatesList.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                candidatesList.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                candidatesList.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengthOfStayCandidate.LengthOfStayCandidate = candidatesList.ToArray();

            return lengthOfStayCandidate;
        }

        /// <summary>
        /// Removes repeated availability items and rebuilds PMSDataInformation as availability
        /// first, then restrictions, then prices. Items of any other element type are not copied
        /// into the new list. Restriction and price items keep their relative order and are not
        /// deduplicated.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            List<Data.PMSDataInfo> availabilityPMSDataItems = new List<Data.PMSDataInfo>();

            // Availability items are copied into a separate list before PMSDataInformation is
            // reassigned at the end.
            availabilityPMSDataItems.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

            // se eliminan elementos dobles (solo afecta a elementos de últimas diabilidades)
            Dictionary<string, Data.PMSDataInfo> pmsItemsInformationDicc = new Dictionary<string, Data.PMSDataInfo>();
            string key = string.Empty;
            List<Data.PMSDataInfo> pmsItemsInformationOptim = new List<Data.PMSDataInfo>();
            // The rate plan code is blanked on the item itself, before the key is built. An item
            // with no operator, allotment or virtual projection code therefore merges with a
            // room-level item that has the same room, dates, value and weekday, and it keeps the
            // blank code afterwards.
            foreach (var pmsItem in availabilityPMSDataItems)
            {
                // Normalize package room and master room.
                if (string.IsNullOrEmpty(pmsItem.PMSOperatorCode) && string.IsNullOrEmpty(pmsItem.PMSAllotmentCode) && string.IsNullOrEmpty(pmsItem.PMSVirtualAvailabilityProjectionCode))
                    pmsItem.ChannelRatePlanCode = string.Empty;

                // The key joins room, rate plan, both dates to the second, the PMS value and
                // WeekDay with "|", using "_" for empty parts. Example: room DBL with no rate and
                // value 5 gives DBL|_|from|to|5|weekday. The first item with a given key is kept
                // and later ones are dropped.
                key = (!string.IsNullOrEmpty(pmsItem.ChannelRoomTypeCode) ? pmsItem.ChannelRoomTypeCode : "_") + "|" +
                        (!string.IsNullOrEmpty(pmsItem.ChannelRatePlanCode) ? pmsItem.ChannelRatePlanCode : "_") + "|" +
                        pmsItem.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" + pmsItem.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                        ((!string.IsNullOrEmpty(pmsItem.ValuePMS)) ? pmsItem.ValuePMS : "_") + "|" +
                        pmsItem.WeekDay.ToString();

                if (pmsItemsInformationDicc.ContainsKey(key) == false)
                {
                    pmsItemsInformationDicc.Add(key, pmsItem);
                    pmsItemsInformationOptim.Add(pmsItem);
                }
            }

            List<Data.PMSDataInfo> pmsItemsInformationTotalOptim = new List<Data.PMSDataInfo>();
            pmsItemsInformationTotalOptim.AddRange(pmsItemsInformationOptim);
            pmsItemsInformationTotalOptim.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            pmsItemsInformationTotalOptim.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));
            this.PMSDataInformation.AssignSafe(pmsItemsInformationTotalOptim);
        }

        /// <summary>
        /// Creates the common skeleton of one AvailStatusMessage: dates, room and rate. End is
        /// ToDate plus one day, so an entry covering days D through D+2 is sent with Start D and
        /// End D+3. FromDate and ToDate must hold values because .Value is read. InvCode and
        /// RatePlanID stay unset when the room or rate string is empty.
        /// </summary>
        private CubilisMessages.AvailStatusMessageType CreateGenericAvailStatusMessageType(ExportPMSInfo element)
        {
            var availStatusMessageType = new CubilisMessages.AvailStatusMessageType();

            availStatusMessageType.StatusApplicationControl = new CubilisMessages.StatusApplicationControlType();
            availStatusMessageType.StatusApplicationControl.Start = element.FromDate.Value;
            availStatusMessageType.StatusApplicationControl.End = element.ToDate.Value.AddDays(1);

            if (!string.IsNullOrEmpty(element.Room))
                availStatusMessageType.StatusApplicationControl.InvCode = element.Room;

            if (!string.IsNullOrEmpty(element.Rate))
                availStatusMessageType.StatusApplicationControl.RatePlanID = element.Rate;

            return availStatusMessageType;
        }

        /// <summary>
        /// Adds one availability AvailStatusMessage per period entry into a two-level grouping. The
        /// outer key is AvailStatusRoomRateKey, with "|" and the period key appended when export
        /// periods exist; the inner key is AvailStatusMessageKey. Entries are never merged here;
        /// each produces its own message. BookingLimit carries the availability as text and stays
        /// unset when Availability is empty.
        /// </summary>
        private void IncludeQuantityPeriods(List<ExportPMSInfo> quantityByPeriod, 
            Dictionary<string, Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>> availStatusMessagesByRoomRate,
            List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<CubilisMessages.AvailStatusMessageType>> availStatusMessagesByKey = null;
            List<CubilisMessages.AvailStatusMessageType> availStatusMessages = null;
            CubilisMessages.AvailStatusMessageType availStatusMessage = null;
            string avaliStatusRoomRateKey = string.Empty;
            foreach (var item in quantityByPeriod)
            {
                avaliStatusRoomRateKey = item.AvailStatusRoomRateKey;

                // Appending the period key keeps entries from different export periods in separate
                // outer groups. BuildRoomRateMessage never puts two outer groups in one request,
                // so periods end up in separate requests.
                if (exportPeriodList != null)
                    avaliStatusRoomRateKey = item.AvailStatusRoomRateKey + "|" + this.GetExportPeriodKey(exportPeriodList, item.FromDate.Value);

                availStatusMessagesByRoomRate.TryGetValue(avaliStatusRoomRateKey, out availStatusMessagesByKey);
                if (availStatusMessagesByKey == null)
                {
                    availStatusMessagesByKey = new Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(avaliStatusRoomRateKey, availStatusMessagesByKey);
                }

                availStatusMessagesByKey.TryGetValue(item.AvailStatusMessageKey, out availStatusMessages);
                if (availStatusMessages == null)
                {
                    availStatusMessages = new List<CubilisMessages.AvailStatusMessageType>();
                    availStatusMessagesByKey.Add(item.AvailStatusMessageKey, availStatusMessages);
                }

                availStatusMessage = this.CreateGenericAvailStatusMessageType(item);

                if (item.Availability.HasValue)
                {
                    availStatusMessage.BookingLimit = item.Availability.Value.ToString();
                }

                availStatusMessages.Add(availStatusMessage);
            }
        }

        /// <summary>
        /// Merges restriction or price values into AvailStatusMessage entries, grouped the same way
        /// as in IncludeQuantityPeriods. For each entry and each requested concept, it reuses a
        /// suitable message from the group or creates one, then writes that concept's data onto it.
        /// Several concepts for the same entry can therefore share one message.
        /// </summary>
        private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>> availStatusMessagesByRoomRate, List<ExportPeriodDefinition> exportPeriodList, params EDataUpdateType[] exportConcepts)
        {
            Dictionary<string, List<CubilisMessages.AvailStatusMessageType>> availStatusMessagesByKey = null;
            List<CubilisMessages.AvailStatusMessageType> availStatusMessages = null;
            CubilisMessages.AvailStatusMessageType availStatusMessage = null;
            string avaliStatusRoomRateKey = string.Empty;

            foreach (var element in elementPMSByPeriod)
            {
                foreach (var exportConcept in exportConcepts)
                {
                    // Outer and inner keys are recomputed for each concept, but for one entry they
                    // always lead to the same group.
                    avaliStatusRoomRateKey = element.AvailStatusRoomRateKey;

                    if (exportPeriodList != null)
                        avaliStatusRoomRateKey = element.AvailStatusRoomRateKey + "|" + this.GetExportPeriodKey(exportPeriodList, element.FromDate.Value);

                    availStatusMessagesByRoomRate.TryGetValue(avaliStatusRoomRateKey, out availStatusMessagesByKey);
                    if (availStatusMessagesByKey == null)
                    {
                        availStatusMessagesByKey = new Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>();
                        availStatusMessagesByRoomRate.Add(avaliStatusRoomRateKey, availStatusMessagesByKey);
                    }

                    availStatusMessagesByKey.TryGetValue(element.AvailStatusMessageKey, out availStatusMessages);

                    if (availStatusMessages == null)
                    {
                        availStatusMessages = new List<CubilisMessages.AvailStatusMessageType>();
                        availStatusMessagesByKey.Add(element.AvailStatusMessageKey, availStatusMessages);
                    }

                    // RPClosed reuses the first message without a RestrictionStatus, and RPRates
                    // the first without BestAvailableRates. Every length-of-stay or
                    // arrival/departure-closed concept takes the first message in the list
                    // whatever it holds. Any other concept finds nothing and gets a fresh message.
                    // Example: RPClosed then RPMinNights for one entry in an empty group creates
                    // one message and adds the LOS entry to it.
                    availStatusMessage = null;
                    foreach (var item in availStatusMessages)
                    {
                        switch (exportConcept)
                        {
                            case EDataUpdateType.RPClosed:

                                if (item.RestrictionStatus == null)
                                {
                                    availStatusMessage = item;
                                }

                                break;
                            case EDataUpdateType.RPArriveClosed:
                            case EDataUpdateType.RPDepartureClosed:
                            case EDataUpdateType.RPArriveMinNights:
                            case EDataUpdateType.RPArriveMaxNights:
                            case EDataUpdateType.RPMinNights:
                            case EDataUpdateType.RPMaxNights:

                                availStatusMessage = item;

                                break;
                            case EDataUpdateType.RPRates:

                                if (item.BestAvailableRates == null)
                                {
                                    availStatusMessage = item;
                                }

                                break;
                        }

                        if (availStatusMessage != null)
                        {
                            break;
                        }
                    }

                    // A new message starts from the entry's own dates, room and rate through
                    // CreateGenericAvailStatusMessageType, and is appended to the group so later
                    // concepts can reuse it.
                    if (availStatusMessage == null)
                    {
                        availStatusMessage = this.CreateGenericAvailStatusMessageType(element);
                        availStatusMessages.Add(availStatusMessage);
                    }


                    switch (exportConcept)
                    {
                        // The restriction status is replaced, not merged. Status is Close when
                        // element.Close is true and Open otherwise. RestrictionSpecified false
                        // keeps the serializer from writing the Restriction value. element.Close
                        // must hold a value for this concept.
                        case EDataUpdateType.RPClosed:

                            availStatusMessage.RestrictionStatus = new CubilisMessages.AvailStatusMessageTypeRestrictionStatus { StatusSpecified = true };
                            if (exportConcept == EDataUpdateType.RPClosed)
                            {
                                availStatusMessage.RestrictionStatus.RestrictionSpecified = false;
                                availStatusMessage.RestrictionStatus.Status = element.Close.Value ? CubilisMessages.AvailabilityStatusType.Close : CubilisMessages.AvailabilityStatusType.Open;
                            }

                            break;
                        case EDataUpdateType.RPArriveClosed:
                        case EDataUpdateType.RPDepartureClosed:
                        case EDataUpdateType.RPArriveMinNights:
                        case EDataUpdateType.RPArriveMaxNights:
                        case EDataUpdateType.RPMinNights:
                        case EDataUpdateType.RPMaxNights:

                            // Existing LengthOfStay entries are copied into a list and the new one
                            // is appended. Each concept therefore adds one entry to the array
                            // instead of replacing earlier ones.
                            if (availStatusMessage.LengthsOfStay == null)
                            {
                                availStatusMessage.LengthsOfStay = new CubilisMessages.LengthsOfStayType();
                            }

                            var candidatesList = new List<CubilisMessages.LengthsOfStayTypeLengthOfStay>();

                            if (availStatusMessage.LengthsOfStay.LengthOfStay != null && availStatusMessage.LengthsOfStay.LengthOfStay.Any())
                                candidatesList = availStatusMessage.LengthsOfStay.LengthOfStay.ToList();

                            var lengthOfStay = new CubilisMessages.LengthsOfStayTypeLengthOfStay { MinMaxMessageTypeSpecified = true };
                            candidatesList.Add(lengthOfStay);

                            if (exportConcept == EDataUpdateType.RPArriveMinNights)
                            {
                                // A missing ArrivalMinLOS, or one equal to 1, is sent as
                                // DELETEARRIVALMINLOS; any other value is sent as its own number.
                                // So 3 is sent as "3", while 1 or no value is sent as "1". The
                                // value is read only when it differs from 1, so a missing one is
                                // never dereferenced.
                                lengthOfStay.Time = (element.ArrivalMinLOS.HasValue ? element.ArrivalMinLOS.Value : 1) != 1 ? element.ArrivalMinLOS.Value.ToString() : DELETEARRIVALMINLOS;
                                lengthOfStay.MinMaxMessageType = CubilisMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Items10_2010;
                            }

                            if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                            {
                                // The arrival maximum follows the same pattern. A missing value,
                                // or one equal to DEFAULTMAXLOS, is sent as DELETEARRIVALMAXLOS;
                                // any other value is sent as its own number, under Items11_2010.
                                lengthOfStay.Time = (element.ArrivalMaxLOS.HasValue ? element.ArrivalMaxLOS.Value : DEFAULTMAXLOS) != DEFAULTMAXLOS ? element.ArrivalMaxLOS.Value.ToString() : DELETEARRIVALMAXLOS;
                                lengthOfStay.MinMaxMessageType = CubilisMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Items11_2010;
                            }

                            // Stay-through minimum and maximum follow the same rules under the
                            // MinLOS and MaxLOS members. MinLOS of 1 or none becomes "1", MaxLOS
                            // equal to DEFAULTMAXLOS or none becomes "99", and anything else is
                            // sent as is.
                            if (exportConcept == EDataUpdateType.RPMinNights)
                            {
                                lengthOfStay.Time = (element.MinLOS.HasValue ? element.MinLOS.Value : 1) != 1 ? element.MinLOS.Value.ToString() : DELETEMINLOS;
                                lengthOfStay.MinMaxMessageType = CubilisMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS;
                            }

                            if (exportConcept == EDataUpdateType.RPMaxNights)
                            {
                                lengthOfStay.Time = (element.MaxLOS.HasValue ? element.MaxLOS.Value : DEFAULTMAXLOS) != DEFAULTMAXLOS ? element.MaxLOS.Value.ToString() : DELETEMAXLOS;
                                lengthOfStay.MinMaxMessageType = CubilisMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS;
                            }

                            // Arrival closure reads CloseArrival.Value, which must be set for this
                            // concept. It uses the same MinLOS type as the stay-through minimum,
                            // so within the message only its Time of -1 or 0 tells the two apart.
                            if (exportConcept == EDataUpdateType.RPArriveClosed)
                            {
                                //Se expresa con valor "-1"
                                lengthOfStay.Time = element.CloseArrival.Value ? ARRIVALCLOSE : ARRIVALOPEN;
                                lengthOfStay.MinMaxMessageType = CubilisMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS;
                            }

                            // Departure closure likewise needs CloseDeparture set. It is written
                            // with the MaxLOS type and a Time of -1 when closed or 0 when open.
                            if (exportConcept == EDataUpdateType.RPDepartureClosed)
                            {
                                //Se expresa con valor "-1"
                                lengthOfStay.Time = element.CloseDeparture.Value ? DEPARTURECLOSE : DEPARTUREOPEN;
                                lengthOfStay.MinMaxMessageType = CubilisMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS;
                            }

                            availStatusMessage.LengthsOfStay.LengthOfStay = candidatesList.ToArray();
                            break;
                        case EDataUpdateType.RPRates:

                            // Rates are written only when the entry has at least one occupancy
                            // price and its action is not Delete. Otherwise the message keeps
                            // dates, room and rate but no BestAvailableRates, and the next RPRates
                            // concept in the same group can still reuse it.
                            if (element.Price != null && element.Price.Any() && element.ExportElementAction != EExportElementAction.Delete)
                            {
                                var bestAvailableRates = new List<CubilisMessages.AvailStatusMessageTypeBestAvailableRate>();
                                CubilisMessages.AvailStatusMessageTypeBestAvailableRate bestAvailableRate = null;

                                // The base rate is the adult price whose count equals MaxAdults
                                // when MaxAdults is above zero, otherwise the first per-room
                                // price. If none matches, no base rate is sent, and the
                                // single-rate step below is also skipped because
                                // sendSingleRoomRate stays 0.
                                ExternalChannel.Data.OccupancyPrice firstPrice;

                                //In Cubilis the rate and guests are associated (GuestCount -> RateCode). Dispatch as single and double rate.
                                //Ej. GuestCount -> RateCode :: 1 -> Single, 2 -> NONDOBLE
                                if (element.MaxAdults.HasValue && element.MaxAdults.Value > 0)
                                    firstPrice = element.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == element.MaxAdults.Value); //Max
                                else
                                    firstPrice = element.Price.FirstOrDefault(x => x.IsPerRoom);  // Por habitacion.

                                int sendSingleRoomRate = 0;

                                if (firstPrice != null)
                                {
                                    bestAvailableRate = new CubilisMessages.AvailStatusMessageTypeBestAvailableRate { AmountSpecified = true };

                                    // Amount picks the tax-inclusive or pre-tax price by
                                    // TaxIncluded and adds FixedTax when FixedTaxIncluded is set.
                                    // Example with Price 120, PriceBeforeTax 100 and FixedTax 2:
                                    // both flags give 122, only TaxIncluded gives 120, only
                                    // FixedTaxIncluded gives 102, and neither gives 100. Both
                                    // flags must hold values.
                                    bestAvailableRate.Amount = element.TaxIncluded.Value ? (element.FixedTaxIncluded.Value ? firstPrice.Price + firstPrice.FixedTax : firstPrice.Price)
                                                                                         : (element.FixedTaxIncluded.Value ? firstPrice.PriceBeforeTax + firstPrice.FixedTax : firstPrice.PriceBeforeTax);

                                    bestAvailableRates.Add(bestAvailableRate);

                                    // A second rate coded Single is added only when MinAdults is
                                    // above zero and differs from the base price's occupancy
                                    // count. Example: MaxAdults 2 and MinAdults 1 send the
                                    // two-adult amount without a rate code plus the one-adult
                                    // amount coded Single. MinAdults 2 sends only the base rate.
                                    sendSingleRoomRate = (element.MinAdults.HasValue && element.MinAdults.Value > 0 && firstPrice.OcupancyCount != element.MinAdults.Value) ?
                                                                        element.MinAdults.Value : 0;
                                }

                                if (sendSingleRoomRate > 0)
                                {
                                    // If no adult price exists for MinAdults, only the base rate
                                    // is sent.
                                    firstPrice = element.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == sendSingleRoomRate); //Min
                                    if (firstPrice != null)
                                    {
                                        bestAvailableRate = new CubilisMessages.AvailStatusMessageTypeBestAvailableRate { RatePlanCode = "Single", AmountSpecified = true };

                                        bestAvailableRate.Amount = element.TaxIncluded.Value ? (element.FixedTaxIncluded.Value ? firstPrice.Price + firstPrice.FixedTax : firstPrice.Price)
                                                                                             : (element.FixedTaxIncluded.Value ? firstPrice.PriceBeforeTax + firstPrice.FixedTax : firstPrice.PriceBeforeTax);

                                        bestAvailableRates.Add(bestAvailableRate);
                                    }
                                }

                                if (bestAvailableRates.Any())
                                    availStatusMessage.BestAvailableRates = bestAvailableRates.ToArray();

                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates an empty request envelope with version 2.0, two POS sources (hotel credentials,
        /// then the fixed PMS requestor) and a UTC timestamp. Its AvailStatusMessages container
        /// starts empty and is filled by BuildRoomRateMessage. The new message Guid comes back
        /// through channelMessageId so the caller can record it in the ChannelMessage.
        /// </summary>
        protected CubilisMessages.OTA_HotelAvailNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            var availabilityElement = new CubilisMessages.OTA_HotelAvailNotifRQ();

            availabilityElement.Version = 2.0M;
            var listSourceType = new List<CubilisMessages.SourceType>();
            CubilisMessages.SourceType sourceType = null;
            sourceType = new CubilisMessages.SourceType();
            sourceType.RequestorID = new CubilisMessages.SourceTypeRequestorID();
            sourceType.RequestorID.Type = HOTELSOURCEID;
            sourceType.RequestorID.ID = _hotel.CommunicationUser;
            sourceType.RequestorID.MessagePassword = _hotel.CommunicationPassword;

            listSourceType.Add(sourceType);

            sourceType = new CubilisMessages.SourceType();
            sourceType.RequestorID = new CubilisMessages.SourceTypeRequestorID();
            sourceType.RequestorID.Type = PMSSOURCEID;
            sourceType.RequestorID.ID = PMSREQUESTORID;

            listSourceType.Add(sourceType);

            availabilityElement.POS = listSourceType.ToArray();
            channelMessageId = Guid.NewGuid();
            // The echo token joins the export process id and the new message id, each in hex, with
            // " - " between them. Because the message id is new on each call, every request gets
            // its own token. The token identifies the request in ExternalRequestListByIdentifier
            // and in its ChannelMessage.
            availabilityElement.EchoToken = GalreNex.GuidExt.ToHex(this.ExportMessageInformation.ExportProcessID) + " - " + GalreNex.GuidExt.ToHex(channelMessageId);
            availabilityElement.TimeStampSpecified = true;
            availabilityElement.TimeStamp = System.DateTime.UtcNow;

            availabilityElement.AvailStatusMessages = new CubilisMessages.OTA_HotelAvailNotifRQAvailStatusMessages();
            List<CubilisMessages.AvailStatusMessageType> listAvailStatusMessageType = new List<CubilisMessages.AvailStatusMessageType>();

            return availabilityElement;
        }
        #endregion

        /// <summary>
        /// Packs grouped AvailStatusMessage entries into requests of at most maxMessageElmentCount
        /// entries. Each outer group starts a new request, so a request never mixes room-rate keys
        /// or export periods. Example: with a cap of 3, a group of 7 entries gives requests of 3, 3
        /// and 1, and a second group of 2 entries gives a fourth request of 2.
        /// </summary>
        protected void BuildRoomRateMessage(Dictionary<string, Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>> messagesByRoomRate, int maxMessageElmentCount, ChannelComunicationBase.EPostType postType)
        {
            if (messagesByRoomRate.Values != null && messagesByRoomRate.Values.Any(x => x.Any()))
            {
                Guid channelMessageId;
                Object messageInformation = null;
                CubilisMessages.OTA_HotelAvailNotifRQ availabilityMessage = null;
                ChannelMessage channelMessage = null;
                List<CubilisMessages.AvailStatusMessageType> newAvailStatusMessages = null;

                Int32 elementCount = 0;

                foreach (var RoomRateKVP in messagesByRoomRate.Values)
                {
                    elementCount = 0;
                    messageInformation = null;

                    newAvailStatusMessages = new List<CubilisMessages.AvailStatusMessageType>();
                    // Inner lists are walked in dictionary enumeration order, and empty lists are
                    // skipped so they create no request.
                    foreach (var availEls in RoomRateKVP.Values.Where(x => x.Any()))
                    {
                        foreach (var item in availEls)
                        {
                            elementCount++;

                            // A request is created lazily at the first entry of a group, or at the
                            // first entry after a full request, so a registered request always
                            // receives at least one entry.
                            if (messageInformation == null)
                            {
                                availabilityMessage = this.CreateAvailabilityMessage(out channelMessageId);

                                // The ChannelMessage starts in the Fail state. Only
                                // SetOKExportState moves it to SendToChannel, so a request that
                                // never succeeds stays recorded as failed.
                                channelMessage = new ChannelMessage
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = availabilityMessage.EchoToken,
                                    ExportState = EChannelExportState.Fail
                                };
                                
                                // The wrapper type chosen here must match the casts in
                                // SendMessageToChannel and SetOKExportState for the same post
                                // type.
                                if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                                {
                                    messageInformation = new RestrictionMessageInformation
                                    {
                                        RestrictionMessage = availabilityMessage,
                                        RestrictionChannelMessage = channelMessage
                                    };
                                }
                                else if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                                {
                                    messageInformation = new AvailabilityMessageInformation
                                    {
                                        AvailabilityMessage = availabilityMessage,
                                        AvailabilityChannelMessage = channelMessage
                                    };
                                }
                                else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                                {
                                    messageInformation = new PriceMessageInformation
                                    {
                                        PriceMessage = availabilityMessage,
                                        PriceChannelMessage = channelMessage
                                    };
                                }

                                // The request is registered when it is created, before any entry
                                // is attached. Its entries array is assigned later, when the
                                // request fills or the group ends.
                                this.ExportMessageInformation.MessagesIncluded.Add(channelMessage);

                                // The ExternalRequest, keyed by the echo token, carries the post
                                // type and the wrapper that SendMessageToChannel and
                                // SetOKExportState later cast back.
                                this.ExternalRequestListByIdentifier.Add(availabilityMessage.EchoToken, new ExternalRequest() { Identifier = availabilityMessage.EchoToken, ErrorCode = null, PostType = postType, RequestMessage = messageInformation });

                                newAvailStatusMessages = new List<CubilisMessages.AvailStatusMessageType>();
                            }

                            newAvailStatusMessages.Add(item);

                            // When the cap is reached, the collected entries are copied into the
                            // request, and the counter and list are reset. A cap of zero or below
                            // never matches, so each group then goes out as a single request.
                            if (elementCount == maxMessageElmentCount)
                            {
                                availabilityMessage.AvailStatusMessages.AvailStatusMessage = newAvailStatusMessages.ToArray();

                                messageInformation = null;
                                elementCount = 0;
                                newAvailStatusMessages.Clear();
                            }
                        }
                    }

                    // Entries left after the loop are attached to the request still open for this
                    // group.
                    if (newAvailStatusMessages.Any())
                    {
                        if (messageInformation == null)
                        {
                            availabilityMessage = this.CreateAvailabilityMessage(out channelMessageId);

                            channelMessage = new ChannelMessage
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = availabilityMessage.EchoToken,
                                ExportState = EChannelExportState.Fail
                            };

                            if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                            {
                                messageInformation = new RestrictionMessageInformation
                                {
                                    RestrictionMessage = availabilityMessage,
                                    RestrictionChannelMessage = channelMessage
                                };
                            }
                            else if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                            {
                                messageInformation = new AvailabilityMessageInformation
                                {
                                    AvailabilityMessage = availabilityMessage,
                                    AvailabilityChannelMessage = channelMessage
                                };
                            }
                            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                            {
                                messageInformation = new PriceMessageInformation
                                {
                                    PriceMessage = availabilityMessage,
                                    PriceChannelMessage = channelMessage
                                };
                            }

                            this.ExportMessageInformation.MessagesIncluded.Add(channelMessage);

                            this.ExternalRequestListByIdentifier.Add(availabilityMessage.EchoToken, new ExternalRequest() { Identifier = availabilityMessage.EchoToken, ErrorCode = null, PostType = postType, RequestMessage = messageInformation });
                        }

                        availabilityMessage.AvailStatusMessages.AvailStatusMessage = newAvailStatusMessages.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Converts the day entries in _exportPMSDataByRoom into grouped messages, builds the
        /// capped requests and sends them. Room-level data without a rate plan contributes only
        /// availability. Per-rate and per-meal-plan data contributes availability, restrictions and
        /// prices. When no request was built, nothing is sent and the method returns true with an
        /// empty error.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            externalResponse = true;
            error = string.Empty;

            List<ExportPMSInfo> elementPMSByPeriod = null;
            Dictionary<string, Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>> availStatusMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>> restrictionsStatusMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>> pricesStatusMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<CubilisMessages.AvailStatusMessageType>>>();


            List<ExportPeriodDefinition> restrictionExportPeriodList = null;
            List<ExportPeriodDefinition> pricesExportPeriodList = null;
            List<ExportPeriodDefinition> availabilityExportPeriodList = null;

            // A period list is built only for a positive day count. With zero or less it stays
            // null, and the grouping keys carry no period suffix. Prices and restrictions are
            // handled the same way with their own day counts.
            if (this.AvailabilityPeriodDaysCount > 0)
            {
                availabilityExportPeriodList = new List<ExportPeriodDefinition>();
                this.FillExportPeriodList(this.AvailabilityPeriodDaysCount, availabilityExportPeriodList);
            }

            if (this.PricePeriodDaysCount > 0)
            {
                pricesExportPeriodList = new List<ExportPeriodDefinition>();
                this.FillExportPeriodList(this.PricePeriodDaysCount, pricesExportPeriodList);
            }

            if (this.RestrictionsPeriodDaysCount > 0)
            {
                restrictionExportPeriodList = new List<ExportPeriodDefinition>();
                this.FillExportPeriodList(this.RestrictionsPeriodDaysCount, restrictionExportPeriodList);
            }

            if (this._exportPMSDataByRoom != null && this._exportPMSDataByRoom.Any())
            {
                foreach (var roomInfo in this._exportPMSDataByRoom.Values)
                {
                    // Only days that carry an availability value are used, and a room whose
                    // RoomData has none is skipped here.
                    if (roomInfo.RoomData != null && roomInfo.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        elementPMSByPeriod = this.GetExportPMSInfoByPeriod(roomInfo.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RTInventory);

                        this.IncludeQuantityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate, availabilityExportPeriodList);
                    }

                    if ((roomInfo.RoomRateData != null && roomInfo.RoomRateData.Values.Any()) || (roomInfo.RoomRateRegimenData != null && roomInfo.RoomRateRegimenData.Values.Any()))
                    {
                        // Rate-level and meal-plan-level dictionaries are concatenated, so a
                        // meal-plan bucket is exported exactly like a plain rate bucket. Each set
                        // of filtered day entries goes through GetExportPMSInfoByPeriod with its
                        // period list and concepts before conversion.
                        IEnumerable<Dictionary<DateTime, ExportPMSInfo>> roomRateInfoList = roomInfo.RoomRateData != null ? roomInfo.RoomRateData.Values : Enumerable.Empty<Dictionary<DateTime, ExportPMSInfo>>();
                        if (roomInfo.RoomRateRegimenData != null)
                            roomRateInfoList = roomRateInfoList.Concat(roomInfo.RoomRateRegimenData.Values.SelectMany(x => x.Values));
                        foreach (var roomRateInfo in roomRateInfoList)
                        {
                            //Availabilities
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(roomRateInfo.Values.Where(x => x.Availability.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RTInventory);

                            this.IncludeQuantityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate, availabilityExportPeriodList);

                            //Restrictions
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(roomRateInfo.Values.Where(x => x.Close.HasValue || x.CloseArrival.HasValue || x.CloseDeparture.HasValue
                                                                                                        || x.MinLOS.HasValue || x.MaxLOS.HasValue
                                                                                                        || x.ArrivalMinLOS.HasValue || x.ArrivalMaxLOS.HasValue).ToList(), restrictionExportPeriodList,
                                                                                                            EDataUpdateType.RPClosed, EDataUpdateType.RPArriveClosed, EDataUpdateType.RPDepartureClosed,
                                                                                                            EDataUpdateType.RPMinNights, EDataUpdateType.RPMaxNights, EDataUpdateType.RPArriveMinNights, EDataUpdateType.RPArriveMaxNights);
                            // A day entry joins the restriction pass if any of the seven
                            // restriction fields has a value. All seven concepts are then applied
                            // to it by AnalyzeIncludeOnAvailStatusMessage.
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, restrictionsStatusMessagesByRoomRate, restrictionExportPeriodList,
                                                                                        EDataUpdateType.RPClosed, EDataUpdateType.RPArriveClosed, EDataUpdateType.RPDepartureClosed,
                                                                                        EDataUpdateType.RPMinNights, EDataUpdateType.RPMaxNights, EDataUpdateType.RPArriveMinNights, EDataUpdateType.RPArriveMaxNights);

                            //Prices
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(roomRateInfo.Values.Where(x => x.Price != null && x.Price.Any() || x.ExportElementAction == EExportElementAction.Delete).ToList(), pricesExportPeriodList, EDataUpdateType.RPRates);

                            // Price entries are those with at least one occupancy price or with a
                            // Delete action. Delete entries produce messages without rates.
                            AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, pricesStatusMessagesByRoomRate, pricesExportPeriodList, EDataUpdateType.RPRates);

                        }
                    }
                }
            }

            // The three kinds are packed separately with their own caps and post types, so one
            // request never mixes availability, restrictions and prices.
            if (availStatusMessagesByRoomRate.Values != null && availStatusMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                BuildRoomRateMessage(availStatusMessagesByRoomRate, this.MaxMessageAvailabilityElementCount, ChannelComunicationBase.EPostType.AvailRateUpdateRQ);
            }

            if (restrictionsStatusMessagesByRoomRate.Values != null && restrictionsStatusMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                BuildRoomRateMessage(restrictionsStatusMessagesByRoomRate, this.MaxMessageRestrictionsElementCount, ChannelComunicationBase.EPostType.RestrictionsUpdateRQ);
            }

            if (pricesStatusMessagesByRoomRate.Values != null && pricesStatusMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                BuildRoomRateMessage(pricesStatusMessagesByRoomRate, this.MaxMessagePriceElementCount, ChannelComunicationBase.EPostType.RateUpdateRQ);
            }


            // Sending starts only if at least one request was registered. The result of
            // CallExternalMethodAsync then becomes externalResponse and the return value.
            if (this.ExternalRequestListByIdentifier != null && this.ExternalRequestListByIdentifier.Any())
            {
                // Verbose trace of the availability and price caps and of the number of requests
                // about to be sent.
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos para enviar para Cubilis");
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", this.MaxMessageAvailabilityElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessagePriceElementCount={0}", this.MaxMessagePriceElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("Messages to send = {0}", this.ExternalRequestListByIdentifier.Count.ToString());

                externalResponse = CallExternalMethodAsync();
            }

            return externalResponse;
        }

        /// <summary>
        /// Sends one registered request. The post type selects which wrapper to cast, which
        /// endpoint and timeout to use, and which identifier tags any recorded problem. Any other
        /// post type leaves the body and URL empty and keeps the availability identifier.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            CommunicatorPost communicator = new CommunicatorPost();
            string messageContent = string.Empty;
            string url = string.Empty;
            string tupleIdentifier = "AvailabilityNotifRQ";

            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                messageContent = this.SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                url = this.UrlCubilisSendHotelExportAvailability;
                communicator.Timeout = this.AvailabilityTimeOut;
                tupleIdentifier = "AvailabilityNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                messageContent = this.SerializeObject(((RestrictionMessageInformation)externalRequest.RequestMessage).RestrictionMessage, externalRequest.PostType);
                url = this.UrlCubilisSendHotelExportRestrictions;
                communicator.Timeout = this.RestrictionsTimeOut;
                tupleIdentifier = "RestrictionsNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                messageContent = this.SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage, externalRequest.PostType);
                url = this.UrlCubilisSendHotelExportPrices;
                communicator.Timeout = this.PricesTimeOut;
                tupleIdentifier = "PricesNotifRQ";
            }

            ECode processCode = ECode.None;
            string loggedMessage = string.Empty;
            string response;
            this.AddExternalInvoquedCall(communicator);

            communicator.Call(url, messageContent, externalRequest.Identifier, messagePosition, out response, out loggedMessage, out processCode);

            // A successful call with a non-empty body is parsed by AnalizeChannelResponse, while
            // an empty body leaves processCode at None. On communication or channel-response
            // failures the logged message is recorded under the tuple identifier, so GetErrors can
            // group it.
            if (processCode == ECode.None)
            {
                if (!string.IsNullOrEmpty(response))
                {
                    processCode = this.AnalizeChannelResponse(externalRequest, response, errorList, communicationList, warningList);
                }
            }
            else if (processCode == ECode.ChannelComunication)
            {
                communicationList.Add(new Tuple<string, string>(tupleIdentifier, loggedMessage));
            }
            else if (processCode == ECode.ChannelResponse)
            {
                errorList.Add(new Tuple<string, string>(tupleIdentifier, loggedMessage));
            }

            return processCode;
        }

        /// <summary>
        /// Passes the response to the shared acknowledgement parser with an identifier for the post
        /// type. An unknown post type returns None without inspecting the response.
        /// </summary>
        protected override ECode AnalizeParticularChannelResponse(Object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode processCode = ECode.None;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                processCode = this.AnalizeAvailabilityChannelResponse(responseObj, "AvailabilityNotifRQ", errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                processCode = this.AnalizeAvailabilityChannelResponse(responseObj, "RestrictionsNotifRQ", errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                processCode = this.AnalizeAvailabilityChannelResponse(responseObj, "PricesNotifRQ", errorList, communicationList, warningList);
            }

            return processCode;
        }

        /// <summary>
        /// Validation of message as per XSD https://cubilis.blob.core.windows.net/shared/OTA/OTA_HotelAvailNotifRQ.xsd
        /// </summary>
        /// <param name="retrievalResponse">Message response structure as per XSD https://cubilis.blob.core.windows.net/shared/OTA/OTA_HotelAvailNotifRQ.xsd </param>
        protected virtual ECode AnalizeAvailabilityChannelResponse(Object retrievalResponse, string tupleIdentifier,
            List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            // None is returned when the acknowledgement holds a SuccessType and no ErrorsType, and
            // any warnings are added as "Code ShortText". ChannelComunication is returned when the
            // errors include the code CommunicationError, and ChannelResponse for other errors. A
            // null or different object, or one with neither success nor errors, also returns None.
            ECode response = ECode.None;

            CubilisMessages.MessageAcknowledgementType msgAcknowledgementType = null;
            if (retrievalResponse != null)
            {
                msgAcknowledgementType = retrievalResponse as CubilisMessages.MessageAcknowledgementType;
            }

            if (msgAcknowledgementType != null && msgAcknowledgementType.Items != null
                && msgAcknowledgementType.Items.FirstOrDefault(x => x is CubilisMessages.SuccessType) != null
                && !msgAcknowledgementType.Items.Any(x => x is CubilisMessages.ErrorsType))
            {
                response = ECode.None;

                if (msgAcknowledgementType.Items.Any(x => x is CubilisMessages.WarningsType))
                {
                    warningList.AddRange(msgAcknowledgementType.Items.OfType<CubilisMessages.WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => string.Format("{0} {1}", x.Code, x.ShortText)));
                }
            }
            else if (msgAcknowledgementType != null && msgAcknowledgementType.Items != null && msgAcknowledgementType.Items.Any()
                        && msgAcknowledgementType.Items.Any(x => x is CubilisMessages.ErrorsType))
            {
                // If any one error has the code CommunicationError, every error in the reply goes
                // to communicationList, not just that one. Each line reads "Code - ShortText",
                // with the code part dropped when empty: code 321 with text Invalid room becomes
                // "321 - Invalid room".
                if (msgAcknowledgementType.Items.OfType<CubilisMessages.ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(msgAcknowledgementType.Items.OfType<CubilisMessages.ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => new Tuple<string, string>(tupleIdentifier, ((!string.IsNullOrEmpty(x.Code)) ? x.Code + " - " : string.Empty) + ((!string.IsNullOrEmpty(x.ShortText)) ? x.ShortText : string.Empty))));
                    response = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(msgAcknowledgementType.Items.OfType<CubilisMessages.ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => new Tuple<string, string>(tupleIdentifier, ((!string.IsNullOrEmpty(x.Code)) ? x.Code + " - " : string.Empty) + ((!string.IsNullOrEmpty(x.ShortText)) ? x.ShortText : string.Empty))));
                    response = ECode.ChannelResponse;
                }
            }

            return response;
        }

        /// <summary>
        /// Builds an HTML fragment from every recorded error and communication problem. It has
        /// sections Availability, Restrictions and Prices in that order, each heading followed by
        /// its distinct trimmed messages, all joined by &lt;br&gt;&lt;/br&gt;. Example:
        /// availability error A and price error P give
        /// "Availability:&lt;br&gt;&lt;/br&gt;A&lt;br&gt;&lt;/br&gt;Prices:&lt;br&gt;&lt;/br&gt;P".
        /// Empty messages and unknown identifiers are left out, and no problems yields an empty
        /// string.
        /// </summary>
        protected override string GetErrors()
        {
            string errors = string.Empty;
            var allErrors = new List<Tuple<string, string>>();
            allErrors.AddRange(this.ErrorListAll);
            allErrors.AddRange(this.ComunicationListAll);
            var errorsToInclude = new List<string>();
            if (allErrors.Any(x => x.Item1 == "AvailabilityNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                errorsToInclude.Add("Availability:<br></br>" + string.Join("<br></br>", allErrors.Where(x => x.Item1 == "AvailabilityNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));

            if (allErrors.Any(x => x.Item1 == "RestrictionsNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                errorsToInclude.Add("Restrictions:<br></br>" + string.Join("<br></br>", allErrors.Where(x => x.Item1 == "RestrictionsNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));

            if (allErrors.Any(x => x.Item1 == "PricesNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                errorsToInclude.Add("Prices:<br></br>" + string.Join("<br></br>", allErrors.Where(x => x.Item1 == "PricesNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));

            if (errorsToInclude.Any())
                errors = string.Join("<br></br>", errorsToInclude.Select(x => x.Trim()));

            return errors;
        }

        /// <summary>
        /// Returns the retry count resolved in the constructor from the hotel override or the
        /// channel default.
        /// </summary>
        protected override int GetCommunicationRetry()
        {
            return this.MaxCommunicationRetry;
        }

        /// <summary>
        /// Returns the parallel request count, resolved the same way in the constructor.
        /// </summary>
        protected override int GetExternalAsyncQuantity()
        {
            return this.CubilisAsyncQuantity;
        }

        /// <summary>
        /// Takes the longest of the three request timeouts plus the general asynchronous margin, so
        /// the wait covers the slowest request type. Example: timeouts of 30, 60 and 45 with
        /// WSAsyncTimeOut 10 give 70.
        /// </summary>
        protected override int GetExternalAsyncTimeout()
        {
            return Math.Max(Math.Max(AvailabilityTimeOut, RestrictionsTimeOut), PricesTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
        }

        /// <summary>
        /// Called for an accepted request. Each cast relies on the wrapper type that
        /// BuildRoomRateMessage created for that post type; a mismatch would throw
        /// InvalidCastException.
        /// </summary>
        protected override void SetOKExportState(ExternalRequest externalRequest)
        {
            // Availability, restriction and price requests are moved to SendToChannel here.
            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                ((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityChannelMessage.ExportState = EChannelExportState.SendToChannel;

            if (externalRequest.PostType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                ((RestrictionMessageInformation)externalRequest.RequestMessage).RestrictionChannelMessage.ExportState = EChannelExportState.SendToChannel;

            if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                ((PriceMessageInformation)externalRequest.RequestMessage).PriceChannelMessage.ExportState = EChannelExportState.SendToChannel;
        }

        #region Find Information to Export
        /// <summary>
        /// Collection of PMS data to export is delegated entirely to the base
        /// FindAlmeVoDataToExport.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            this.FindAlmeVoDataToExport();
        }
        #endregion
    }
}
