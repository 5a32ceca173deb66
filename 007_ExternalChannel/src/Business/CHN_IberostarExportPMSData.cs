#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Globalization;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using CommonCulture;
using CommonTraceLog;
using IberostarMessages;
using PMSRatePlans = IberostarMessages.PMSRatePlans;
using GalreNex;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

#endregion

namespace  ExternalChannel.Business
{
    /// <summary>
    /// Specialisation of ExportPMSDataGeneral for this channel; it overrides serialisation, per-day
    /// accumulation, message building, sending and response analysis, and reuses the base class for
    /// period grouping, week splitting and the asynchronous send loop.
    /// </summary>
    public class CHN_IberostarExportPMSData : ExportPMSDataGeneral
    {
        /// <summary>
        /// Sent as the LengthOfStay Time of a MinLOS entry when the day has no minimum or its value
        /// equals DEFAULTMINLOS; see AnalyzeIncludeOnAvailStatusMessage.
        /// </summary>
        private const string DELETEMINLOS = "1";
        /// <summary>
        /// Sent as the LengthOfStay Time of a MaxLOS entry when the day has no maximum or its value
        /// equals DEFAULTMAXLOS.
        /// </summary>
        private const string DELETEMAXLOS = "0";
        // Every day of the week, Sunday first, as in PMSDataInfo.WeekDays.
        private const string DAYSWEEK = "1111111";

        // Propiedades generales para el hotel
        protected Int32 AvailabilityTimeOut {get; set;}        
        /// <summary>
        /// The constructor copies AvailabilityTimeOut into this and into PricesTimeOut, so all
        /// three timeouts hold the same value unless a derived class changes them.
        /// </summary>
        protected Int32 RestrictionsTimeOut {get; set;}        
        protected Int32 PricesTimeOut {get; set;}
        /// <summary>
        /// Batch size for BuildRoomRateMessage: a request is closed once it holds this many
        /// AvailStatusMessage elements. A value of zero or below is never reached by the counter,
        /// so every element of one room key then goes into a single request.
        /// </summary>
        protected Int32 MaxIberostarMessageAvailabilityElementCount { get; set; }
        /// <summary>
        /// Read in the constructor from the same hotel setting (MaxAvailElementCount) and the same
        /// default as the availability batch size, so both batch sizes start equal.
        /// </summary>
        protected Int32 MaxIberostarMessageRestrictionsElementCount { get; set; }
        protected Int32 MaxIberostarMessagePriceElementCount { get; set; }
        /// <summary>
        /// Sent as the Ocp-Apim-Subscription-Key header on every post in SendMessageToChannel; it
        /// comes from the hotel's CallerId or the default CallerID.
        /// </summary>
        protected string OcpApimSubscriptionKey { get; set; }
        /// <summary>
        /// Value of the SOAPAction header for availability posts; restrictions posts use the same
        /// value because the constructor copies it into SoapActionRestrictions.
        /// </summary>
        protected string SoapActionAvail { get; set; }
        protected string SoapActionRestrictions { get; set; }
        protected string SoapActionPrice { get; set; }
        /// <summary>
        /// Endpoint for availability posts; the constructor points the restrictions and prices URLs
        /// at this same address.
        /// </summary>
        protected string UrlIberostarExportAvailability { get; set; }
        protected string UrlIberostarExportRestrictions { get; set; }
        protected string UrlIberostarExportPrices { get; set; }
        /// <summary>
        /// Number of days per export period; when greater than zero SendParticularData builds
        /// period definitions and the period key becomes part of each message grouping key.
        /// </summary>
        protected Int32 AvailabilityPeriodDaysCount { get; set; }
        protected Int32 RestrictionsPeriodDaysCount { get; set; }
        protected Int32 PricesPeriodDaysCount { get; set; }
        /// <summary>
        /// Returned by GetCommunicationRetry for the base send loop.
        /// </summary>
        protected Int32 MaxCommunicationRetry { get; set; }
        /// <summary>
        /// Returned by GetExternalAsyncQuantity for the base asynchronous send loop.
        /// </summary>
        protected Int32 IberostarAsyncQuantity { get; set; } 

        //! Constructor
        public CHN_IberostarExportPMSData(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // Set PMS specific information
            string availabilityUrl = string.Empty;
            // The action variables start as null so the ?? fallbacks below pick the default when
            // the hotel has no specific action; the URL is tested with IsNullOrEmpty instead, so
            // an empty configured URL also falls back to the default.
            string updateAvailabilityAction = null;
            string updatePricesAction = null;

            // Hotel-specific URLs and actions are consulted only when the hotel has at least one
            // entry; otherwise all three variables keep their initial values and the defaults are
            // used.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out availabilityUrl);
                hotel.SpecificUrls.TryGetValue(EUrlType.ActionSendAvailability, out updateAvailabilityAction);
                hotel.SpecificUrls.TryGetValue(EUrlType.ActionSendPrices, out updatePricesAction);
            }

            // A single endpoint is resolved and reused for restrictions and prices, so a
            // hotel-specific SendAvailability URL redirects all three kinds of post.
            UrlIberostarExportAvailability = !string.IsNullOrEmpty(availabilityUrl) ? availabilityUrl : defaultConfigurations.UrlExportAvailability;
            UrlIberostarExportRestrictions = UrlIberostarExportAvailability;
            UrlIberostarExportPrices = UrlIberostarExportAvailability;
            // A null hotel timeout falls back to the default; restrictions and prices then share
            // the resolved value.
            AvailabilityTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
            RestrictionsTimeOut = AvailabilityTimeOut;
            PricesTimeOut = AvailabilityTimeOut;
            MaxIberostarMessageAvailabilityElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
            // Restrictions batching reads MaxAvailElementCount and the availability default, not a
            // restrictions-specific setting.
            MaxIberostarMessageRestrictionsElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
            MaxIberostarMessagePriceElementCount = hotel.MaxPriceElementCount ?? defaultConfigurations.PricesMessageElementCount;
            // Period length is resolved once and shared by availability, restrictions and prices.
            AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;
            RestrictionsPeriodDaysCount = AvailabilityPeriodDaysCount;
            PricesPeriodDaysCount = AvailabilityPeriodDaysCount;
            MaxCommunicationRetry = hotel.ExportCommunicationRetry ?? defaultConfigurations.MaxCommunicationRetry;
            IberostarAsyncQuantity = hotel.ExportExternalAsyncQuantity ?? defaultConfigurations.ThreadExternalAsyncQuantity;
            // The hotel's CallerId, when set, overrides the default subscription key sent in the
            // header.
            OcpApimSubscriptionKey = hotel.CallerId ?? defaultConfigurations.CallerID;
            // Restrictions posts reuse the availability SOAP action; prices get their own action
            // from ActionSendPrices or the default.
            SoapActionAvail = updateAvailabilityAction ?? defaultConfigurations.ActionExportAvailability;
            SoapActionRestrictions = SoapActionAvail;
            SoapActionPrice = updatePricesAction ?? defaultConfigurations.ActionExportPrices;
        }

        // Sobrecarga del procedimiento que serializa los mensajes, para asegurarnos de que se utilizan los atributos del Iberostar
        protected override string SerializeObject(Object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Builds the full SOAP request text: the OTA object is serialised with XmlSerializer,
            // reloaded into an XmlDocument, and its root element's outer XML is placed inside a
            // hand-written envelope whose header carries the user credentials.
            string serializedRequest = string.Empty;
            string echoToken = string.Empty;
            XmlSerializer xmlSerializer = null;
                            
            var doc = new XmlDocument();

            // Availability and restrictions share the OTA_HotelAvailNotifRQ type; only
            // RateUpdateRQ uses OTA_HotelRatePlanNotifRQ. Any other post type leaves the
            // serializer null and the method returns an empty string.
            if (postType == EPostType.AvailRateUpdateRQ || postType == EPostType.RestrictionsUpdateRQ)
            {
                xmlSerializer = new XmlSerializer(typeof(OTA_HotelAvailNotifRQ));
            }
            else
            {
                if (postType == EPostType.RateUpdateRQ)
                {
                    xmlSerializer = new XmlSerializer(typeof(OTA_HotelRatePlanNotifRQ));
                }
            }

            if (xmlSerializer != null)
            {
                var ms = new MemoryStream();
                
                // Serialising to memory and reloading it lets the code take only the root
                // element's OuterXml, which drops the XML declaration XmlSerializer writes, so the
                // body can be nested inside the envelope.
                xmlSerializer.Serialize(ms, requestObj);
                
                // The stream must be rewound after writing, otherwise ReadToEnd starts at the end
                // and returns an empty string, which LoadXml rejects.
                ms.Position = 0;
                var sr = new StreamReader(ms);
                var output = sr.ReadToEnd();

                doc.LoadXml(output);
                XmlNode nodeBodyRequest = null;
                
                if (postType == EPostType.AvailRateUpdateRQ || postType == EPostType.RestrictionsUpdateRQ)
                {
                    // doc[name] selects the document's root element by name; if the serialised
                    // root had a different name this stays null and an empty string is returned.
                    nodeBodyRequest = doc["OTA_HotelAvailNotifRQ"];
                    echoToken = ((OTA_HotelAvailNotifRQ)requestObj).EchoToken;
                } else if (postType == EPostType.RateUpdateRQ)
                {
                    nodeBodyRequest = doc["OTA_HotelRatePlanNotifRQ"];
                    echoToken = ((OTA_HotelRatePlanNotifRQ)requestObj).EchoToken;
                }
                
                if (nodeBodyRequest != null)
                {
                    // The credentials are passed through SecurityElement.Escape so characters such
                    // as &, <, > and quotes cannot break the envelope; for example a password a&b
                    // is written as a&amp;b.
                    serializedRequest = "<?xml version='1.0' encoding='utf-8'?>"+ 
                    "   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " + 
                    "  xmlns:xsd='http://www.w3.org/2001/XMLSchema' " + 
                    "  xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'> " + 
                    "    <soap:Header> " + 
                    "      <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'> " + 
                    "        <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</Username> " + 
                    "        <Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</Password> " + 
                    "      </UserCredentials> " + 
                    "    </soap:Header> " + 
                    "    <soap:Body>" + 
                    nodeBodyRequest.OuterXml + 
                    "     </soap:Body> " + 
                    "   </soap:Envelope>";
                }
            }
            // Empty when the post type is not handled or the expected root element was not found;
            // callers post whatever string comes back.
            return serializedRequest;            
        }

        protected override XmlNode GetBodyElement(String elementName, XmlDocument doc)
        {
            // Walks the reply by qualified names: root s:Envelope, then the first s:Body child,
            // then the first child named elementName. Matching is on the literal prefix, so a
            // reply that uses another envelope prefix yields null.
            XmlNode bodyElement = null;
            XmlNode ResponseElementSchemaSetName = doc["s:Envelope"];

            if (ResponseElementSchemaSetName != null)
            {
                // Only the first s:Body is examined; the outer break leaves the loop after it
                // whether or not the element was found.
                foreach (XmlNode x in ResponseElementSchemaSetName.ChildNodes)
                {
                    if (x.Name == "s:Body")
                    {

                        foreach (XmlNode y in x.ChildNodes)
                        {
                            if (y.Name == elementName)
                            {
                                bodyElement = y;
                                break;
                            }
                        }

                        break;
                    }
                }
            }

            return bodyElement;
        }

        // Sobrecarga del procedimiento que deserializa las respuestas, para asegurarnos de que se utilizan los atributos del
        // Iberostar
        protected override object DeserializeObject(String responseObj, ChannelComunicationBase.EPostType postType)
        {
            // The reply is parsed with no XmlResolver, so no external resource referenced by the
            // document is fetched; malformed XML makes LoadXml throw, which this method does not
            // catch.
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(responseObj);

            XmlNode ResponseElementSchemaSetName = null;
            object retrievalResponse = null;
            string deserializedResponse = string.Empty;
            XmlSerializer xmlSerializer = null;
        
            // Availability and restrictions replies are read as OTA_HotelAvailNotifRS, price
            // replies as OTA_HotelRatePlanNotifRS; the body element must carry exactly that name
            // for GetBodyElement to find it.
            if (postType == EPostType.AvailRateUpdateRQ || postType == EPostType.RestrictionsUpdateRQ)
            {
                
                xmlSerializer = new XmlSerializer(typeof(OTA_HotelAvailNotifRS));
                ResponseElementSchemaSetName = GetBodyElement("OTA_HotelAvailNotifRS", doc);
                if (ResponseElementSchemaSetName != null)
                {
                    deserializedResponse = ResponseElementSchemaSetName.OuterXml;
                }
            }
            else if (postType == EPostType.RateUpdateRQ)
            {
                xmlSerializer = new XmlSerializer(typeof(OTA_HotelRatePlanNotifRS));
                ResponseElementSchemaSetName = GetBodyElement("OTA_HotelRatePlanNotifRS", doc);
                if (ResponseElementSchemaSetName != null)
                {
                    deserializedResponse = ResponseElementSchemaSetName.OuterXml;
                }
            }

            var utf8Encoding = new UTF8Encoding();
            // Null is returned when the post type is not handled or the expected body element is
            // missing; AnalizeAvailabilityChannelResponse treats a null object as a
            // ChannelResponse error.
            if ((xmlSerializer != null) && !string.IsNullOrEmpty(deserializedResponse))
            {
                // The extracted fragment is re-encoded as UTF-8 bytes so XmlSerializer reads just
                // the body element as a standalone document.
                var ms_current = new MemoryStream(utf8Encoding.GetBytes(deserializedResponse));
                var newXmlReader_subchild = new XmlTextWriter(ms_current, Encoding.UTF8);

                // XmlSerializer.Deserialize throws InvalidOperationException when the fragment
                // does not match the target type.
                retrievalResponse = xmlSerializer.Deserialize(ms_current);
            }

            return retrievalResponse;
        }

        protected override List<PMSDataInfo> CreatePMSDataInfo(EExportElementAction? exportElementAction, 
                                                               EExportElementType elementType, EDataUpdateType dataUpdateType, 
                                                               DateTime dateUpdate, string pmsDataIdentifier,
                                                               DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, 
                                                               string pmsOperatorCode, string pmsAllotmentCode, 
                                                               string pmsVirtualAvailabilityProjection,  string pmsPriceRateCode, 
                                                               string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, 
                                                               string pmsEntityCode, string pmsAgencyCode, string pmsSectionCode, 
                                                               string pmsServiceCode, string weekDays, string pmsValue, 
                                                               string pmsRoomTypeBaseQuantity, string pmsAllotmentNotSell,
                                                               string pmsReservedRooms, string pmsBlockRooms, string pmsGuaranteedNotSell,
                                                               string pmsOccupiedRooms, string pmsSalesStatesNotSell,
                                                               bool pmsTaxIncluded, bool pmsFixedTaxIncluded,
                                                               bool? offShorePricesWhenApply, int? minAdults, int? maxAdults, int? minChilds, int? maxChilds,
                                                               bool? extraAdult, bool? extraChild, ERatePriceType? channelRatePriceType, 
                                                               List<OccupancyPrice> occupancyPriceList)
        {
            // Builds one PMSDataInfo from the arguments and returns the list produced by
            // DivideByWeekDates, so one call can yield several elements.
            List<PMSDataInfo> returnList = new List<PMSDataInfo>();
            PMSDataInfo pmsDataInfo = new PMSDataInfo();

            // When no action is supplied the element keeps the default ExportElementAction of
            // PMSDataInfo.
            if (exportElementAction.HasValue)
                pmsDataInfo.ExportElementAction = exportElementAction.Value;
            pmsDataInfo.DateUpdate = dateUpdate;
            pmsDataInfo.PMSDataIdentifier = pmsDataIdentifier;
            pmsDataInfo.ElemenType = elementType;
            pmsDataInfo.DataUpdateType = dataUpdateType;
            // Start dates earlier than today are moved forward to DateTimeNow itself, including
            // its time of day, while today or later start dates are truncated to midnight; ToDate
            // is kept as given, so a range that ended before today becomes empty for the later day
            // loops.
            pmsDataInfo.FromDate = pmsFromDate.Date < DateTimeNow.Date ? DateTimeNow : pmsFromDate.Date;
            pmsDataInfo.ToDate = pmsToDate;
            pmsDataInfo.PMSRoomTypeCode = pmsRoomTypeCode;
            pmsDataInfo.PMSOperatorCode = pmsOperatorCode;
            pmsDataInfo.PMSAllotmentCode = pmsAllotmentCode;
            pmsDataInfo.PMSVirtualAvailabilityProjectionCode = pmsVirtualAvailabilityProjection;
            pmsDataInfo.PMSRatePlanCode = pmsRatePlanCode;
            pmsDataInfo.PMSCurrencyCode = pmsCurrencyCode;
            pmsDataInfo.PMSTaxIncluded = pmsTaxIncluded;
            pmsDataInfo.PMSFixedTaxIncluded = pmsFixedTaxIncluded;
            pmsDataInfo.PMSPriceRateCode = pmsPriceRateCode;
            pmsDataInfo.PMSPackageCode = pmsPackageCode;
            pmsDataInfo.PMSSectionCode = pmsSectionCode;
            pmsDataInfo.PMSServiceCode = pmsServiceCode;
            pmsDataInfo.WeekDays = weekDays;
            pmsDataInfo.ValuePMS = pmsValue;
            pmsDataInfo.RoomTypeBaseQuantity = pmsRoomTypeBaseQuantity;
            pmsDataInfo.AllotmentNotSell = pmsAllotmentNotSell;
            pmsDataInfo.ReservedRooms = pmsReservedRooms;
            pmsDataInfo.BlockRooms = pmsBlockRooms;
            pmsDataInfo.GuaranteedNotSell = pmsGuaranteedNotSell;
            pmsDataInfo.OccupiedRooms = pmsOccupiedRooms;
            pmsDataInfo.SalesStatesNotSell = pmsSalesStatesNotSell;
            // The channel room and currency codes are the PMS codes unchanged; channel-side
            // mappings in this class carry PMS codes throughout.
            pmsDataInfo.ChannelRoomTypeCode = pmsRoomTypeCode;
            // The channel rate plan is the price rate code, or the package code when the rate code
            // is empty; for example rate "" and package P1 give P1.
            pmsDataInfo.ChannelRatePlanCode = !string.IsNullOrEmpty(pmsPriceRateCode) ? pmsPriceRateCode : pmsPackageCode;
            pmsDataInfo.ChannelCurrencyCode = pmsCurrencyCode;
            pmsDataInfo.PMSEntityCode = pmsEntityCode;
            pmsDataInfo.PMSAgencyCode = pmsAgencyCode;
            pmsDataInfo.MinAdults = minAdults;
            pmsDataInfo.MaxAdults = maxAdults;
            pmsDataInfo.MinChilds = minChilds;
            pmsDataInfo.MaxChilds = maxChilds;
            pmsDataInfo.ExtraAdults = extraAdult;
            pmsDataInfo.ExtraChilds = extraChild;
            pmsDataInfo.RatePriceType = channelRatePriceType;
            // For prices, ValuePMS is replaced by the string CreateOccupancyPriceStr builds from
            // the occupancy list, and the list itself is kept for CreateGenericRateMessageType.
            if (elementType == EExportElementType.Prices)
            {
                pmsDataInfo.ValuePMS = CreateOccupancyPriceStr(pmsCurrencyCode, 0, pmsTaxIncluded, occupancyPriceList);
                pmsDataInfo.ListOccupancyPrice = occupancyPriceList;
            }

            returnList.AddRange(DivideByWeekDates(pmsDataInfo));

            return returnList;
        }

        protected override bool NeedRatePlanInformation(PMSData pmsData, EExportElementType elementType)
        {
            // Rate plan information is needed exactly when the PMS data has a non-empty RatePlan;
            // the element type plays no part.
            return !string.IsNullOrEmpty(pmsData.RatePlan);
        }

        protected override ExportPMSInfo CreateExportPMSInfo(DateTime currentDay, PMSDataInfo pmsDataInfo)
        {
            // The concrete type must be ExportPMSInfoMappingsOnChannelSide:
            // CreateGenericAvailStatusMessageType and CreateGenericRateMessageType cast to it and
            // would throw InvalidCastException on any other ExportPMSInfo.
            return new ExportPMSInfoMappingsOnChannelSide() { Date = currentDay.Date,
                                                              Room = pmsDataInfo.PMSRoomTypeCode,
                                                              Rate = pmsDataInfo.PMSPriceRateCode,
                                                              MealPlan = pmsDataInfo.PMSRatePlanCode,
                                                              Entity = pmsDataInfo.PMSEntityCode,
                                                              Agency = pmsDataInfo.PMSAgencyCode,
                                                              Operator = pmsDataInfo.PMSOperatorCode,
                                                              Allotment = pmsDataInfo.PMSAllotmentCode,
                                                              VirtualAvailabilityProjection = pmsDataInfo.PMSVirtualAvailabilityProjectionCode,
                                                              Package = pmsDataInfo.PMSPackageCode,
                                                              Section = pmsDataInfo.PMSSectionCode,
                                                              Service = pmsDataInfo.PMSServiceCode
                                                              
            };
        }

        protected override void CreateExportList(PMSDataInfo item, 
                                                 Dictionary<string, PMSDataInfo> listToExportObj,
                                                 Dictionary<string, string> listToExport)
        {
            // Items sharing CompareChannelSideMappingsDataKey are merged into one entry whose
            // seven-character mask gains a 1 at the item's WeekDay; for example an entry "0100000"
            // plus an item with WeekDay 3 becomes "0101000".
            string weekday = string.Empty;
            //Indicamos día a día las reglas con la semana
            if (listToExport.TryGetValue(item.CompareChannelSideMappingsDataKey, out weekday))
            {
                // The old entry is removed before the Add calls below, which would otherwise throw
                // on the duplicate key; the newest item replaces the stored object but inherits
                // the accumulated mask.
                listToExport.Remove(item.CompareChannelSideMappingsDataKey);                
                listToExportObj.Remove(item.CompareChannelSideMappingsDataKey);                
            }
            else
            {
                // A key seen for the first time starts from a mask with no days set.
                weekday = "0000000";
            }
            // WeekDay must be between 0 and 6 and the mask must be seven characters long,
            // otherwise Substring throws ArgumentOutOfRangeException; the item's own WeekDays is
            // overwritten with the merged mask.
            string leftDays = weekday.Substring(0, item.WeekDay);
            string rightDays = weekday.Substring(item.WeekDay + 1);
            weekday = leftDays + "1" + rightDays;
            item.WeekDays =  weekday;

            listToExport.Add(item.CompareChannelSideMappingsDataKey, weekday);
            listToExportObj.Add(item.CompareChannelSideMappingsDataKey, item);
        }

        protected override ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            // Builds the length-of-stay candidates for an availability query: Restrictions asks
            // for all four kinds, each specific LOS type asks for its own one, and any other
            // element type yields an empty array. Arrival kinds carry ArrivalDateBased true,
            // stay-through kinds false.
            ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates list = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> restrictionsList = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            // Arrival-based minimum stay.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                restrictionsList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true, 
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            }

            // Arrival-based maximum stay.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                restrictionsList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            // Stay-through minimum stay, marked by ArrivalDateBased false with the flag still
            // specified.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                restrictionsList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            // Stay-through maximum stay.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                restrictionsList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            // The array is always assigned, possibly empty, so callers never see a null
            // LengthOfStayCandidate.
            list.LengthOfStayCandidate = restrictionsList.ToArray();

            return list;
        }

        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            // Same selection as GetNHLengthsOfStayCandidates, built with the WSCloud proxy types.
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates list = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> restrictionsList = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                restrictionsList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                restrictionsList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                restrictionsList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, 
                    ArrivalDateBasedSpecified = true, 
                    ArrivalDateBased = false
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                restrictionsList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true, 
                    ArrivalDateBased = false
                });
            }

            // Always assigned, empty for element types outside the four LOS kinds and
            // Restrictions.
            list.LengthOfStayCandidate = restrictionsList.ToArray();

            return list;
        }

        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            // Same selection again, built with the WSHTML5Support model types.
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates list = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> restrictionsList = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                restrictionsList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                restrictionsList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                restrictionsList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, 
                    ArrivalDateBasedSpecified = true, 
                    ArrivalDateBased = false
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                restrictionsList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true, 
                    ArrivalDateBased = false
                });
            }

            // Always assigned, empty for element types outside the four LOS kinds and
            // Restrictions.
            list.LengthOfStayCandidate = restrictionsList.ToArray();

            return list;
        }

        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier,
                                                         DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, 
                                                         string pmsOperatorCode, string pmsAllotmentCode, 
                                                         string pmsVirtualAvailabilityProjection, string pmsPriceRateCode, string pmsPackageCode, 
                                                         string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode,  
                                                         string weekDays, DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            // For a LengthsOfStay block read back from the channel, queues a delete element (value
            // DELETELENGTHOFSTAY) for each requested LOS kind the block does not contain, so the
            // channel's value for that kind is cleared. Elements go into PMSDataInformation
            // through the shorter CreatePMSDataInfo overload, with a null currency.
            List<PMSDataInfo> listToAdd = new List<PMSDataInfo>();

            // Blocks whose ArrivalDateBasedSpecified is false match neither branch and add
            // nothing; false with the flag specified means stay-through, true means arrival-based.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // A null LengthOfStay array counts as missing every kind, so both minimum and
                    // maximum deletes are queued when the element type allows them.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow,
                                                           pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                                           pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection, 
                                                           pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                                           pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                                           string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 
                                                           string.Empty, string.Empty);

                        // listToAdd is reassigned by each call and never accumulated, so every
                        // branch appends only its own result.
                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow,
                                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection, 
                                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                            pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                            string.Empty);

                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                // Arrival-based maximum is checked before arrival-based minimum; the order only
                // affects the order elements are appended.
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow,
                                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection, 
                                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                            pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                            string.Empty);

                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow,
                                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection, 
                                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                            pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                            string.Empty);

                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
            }
        }

        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier,
                                                         DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode,
                                                         string pmsOperatorCode, string pmsAllotmentCode,
                                                         string pmsVirtualAvailabilityProjection, string pmsPriceRateCode, string pmsPackageCode,
                                                         string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode,
                                                         string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            // Same rules as InsertNHDeleteLenthOfStayElementsByType, applied to the WSCloud
            // length-of-stay type.
            List<PMSDataInfo> listToAdd = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                // Stay-through branch: ArrivalDateBased specified and false.
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow,
                                                           pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                                           pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection,
                                                           pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                                           pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                                           string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                                           string.Empty, string.Empty);

                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow,
                                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection,
                                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                            pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                            string.Empty);

                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
            }

            // Arrival-based branch: ArrivalDateBased specified and true.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow,
                                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection,
                                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                            pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                            string.Empty);
            
                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow,
                                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection,
                                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                            pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                            string.Empty);

                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
            }
        }

        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier,
                                                         DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, 
                                                         string pmsOperatorCode, string pmsAllotmentCode, 
                                                         string pmsVirtualAvailabilityProjection, string pmsPriceRateCode, string pmsPackageCode,
                                                         string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode,
                                                         string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            // Same rules again for the WSHTML5Support model type.
            List<PMSDataInfo> listToAdd = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                // Stay-through branch: ArrivalDateBased specified and false.
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow,
                                                           pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                                           pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection,
                                                           pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                                           pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                                           string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 
                                                           string.Empty, string.Empty);

                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow,
                                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection, 
                                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                            pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                            string.Empty);

                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
            }

            // Arrival-based branch: ArrivalDateBased specified and true.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow,
                                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection, 
                                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                            pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                            string.Empty);

                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        listToAdd = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow,
                                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjection,
                                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null,
                                            pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
                                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                            string.Empty);

                        this.PMSDataInformation.AddRangeSafe(listToAdd);
                    }
                }
            }
        }

        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            // First turns the element into contiguous runs of selected days, each marked as valid
            // every day; then, for every run that passes ValidExportConceptByChannel, merges its
            // values into one ExportPMSInfo per day in _exportPMSDataByRoom.
            List<PMSDataInfo> listElements = new List<PMSDataInfo>();            

            // A mask with every day set needs no splitting and is used as it is.
            if (pmsData.WeekDays == DAYSWEEK)
            {
                listElements.Add(pmsData);
            }
            else
            {
                // Example: mask "0111110" (Monday to Friday, Sunday first) over nine days starting
                // on a Saturday. Saturday opens an inactive run and Sunday continues it; Monday
                // flips it, and the inactive run is discarded; the next Saturday flips it back and
                // closes Monday to Friday as one element. The final inactive run is not added, so
                // the result is one element. An empty range, From after To, yields no elements.
                PMSDataInfo dayElementMessage = null;
                bool beginElement = false;
                bool dayWorking = false;
                //Dividir elementos en base a que sean o no el mismo día de la semana
                for (DateTime currentDay = pmsData.FromDate.Date; currentDay <= pmsData.ToDate.Date; currentDay = currentDay.AddDays(1))
                {
                    // The mask is indexed by (int)DayOfWeek, where Sunday is 0, which matches the
                    // Sunday-first order of the mask; a mask shorter than seven characters throws
                    // IndexOutOfRangeException.
                    dayWorking = pmsData.WeekDays[(int)currentDay.DayOfWeek] == '1';
                    if (dayElementMessage == null)
                    {
                        // Each run is a clone of the source element, so fields other than the
                        // dates and WeekDays are shared values copied from pmsData.
                        dayElementMessage = pmsData.Clone();
                        dayElementMessage.WeekDays = DAYSWEEK;
                        dayElementMessage.FromDate = currentDay.Date;
                        beginElement = pmsData.WeekDays[(int)currentDay.DayOfWeek] == '1';
                    }
                    else
                    {
                        if (beginElement != dayWorking)
                        {
                            if (beginElement)
                            {
                                // A run ends on the day before the one that changed state; only
                                // active runs are kept, inactive ones are replaced without being
                                // stored.
                                dayElementMessage.ToDate = currentDay.AddDays(-1);
                                listElements.Add(dayElementMessage);
                            }

                            dayElementMessage = pmsData.Clone();
                            dayElementMessage.WeekDays = DAYSWEEK;
                            dayElementMessage.FromDate = currentDay.Date;
                            beginElement = pmsData.WeekDays[(int)currentDay.DayOfWeek] == '1';
                        }
                    }
                }

                // The last run reaches the source ToDate and is kept only if its days are active.
                if (dayElementMessage != null && beginElement)
                {
                    dayElementMessage.ToDate = pmsData.ToDate.Date;
                    listElements.Add(dayElementMessage);
                }
                
            }

            ExportData exportDataChannel = null;
            ExportPMSInfo exportPMSInfo = null;
            Dictionary<DateTime, ExportPMSInfo> channelPMSInfo = null;
            int valueAvailabilityPMS;
            int freeSaleAux;
            foreach (PMSDataInfo item in listElements)
            {
                if (ValidExportConceptByChannel(item))
                {
                    // Room buckets are created lazily on first use, keyed by CompareRoomKey.
                    _exportPMSDataByRoom.TryGetValue(item.CompareRoomKey, out exportDataChannel);
                    if (exportDataChannel == null)
                    {
                        exportDataChannel = new ExportData();
                        _exportPMSDataByRoom.Add(item.CompareRoomKey, exportDataChannel);
                    }

                    // Elements without a PMS rate key update the room-level dictionary; those with
                    // one update a per-rate dictionary under the same room, created on first use.
                    if (!item.HasPMSRateKey)
                    {
                        channelPMSInfo = exportDataChannel.RoomData;
                    }
                    else
                    {
                        exportDataChannel.RoomRateData.TryGetValue(item.ComparePMSRateKey, out channelPMSInfo);
                        if (channelPMSInfo == null)
                        {
                            channelPMSInfo = new Dictionary<DateTime, ExportPMSInfo>();
                            exportDataChannel.RoomRateData.Add(item.ComparePMSRateKey, channelPMSInfo);
                        }
                    }

                    // One ExportPMSInfo per day and bucket: the first element to touch a day
                    // creates it with its own codes through CreateExportPMSInfo, and later
                    // elements only merge values into it.
                    for (DateTime currentDay = item.FromDate.Date; currentDay <= item.ToDate.Date; currentDay = currentDay.AddDays(1))
                    {
                        channelPMSInfo.TryGetValue(currentDay, out exportPMSInfo);

                        if (exportPMSInfo == null)
                        {
                            exportPMSInfo = this.CreateExportPMSInfo(currentDay, item);
                            channelPMSInfo.Add(currentDay, exportPMSInfo);
                        }

                        if (ExportAvailabilityConceptByChannel(item))
                        {
                            // Each availability counter keeps the lowest value seen for that day;
                            // for example values 5 and then 3 for the same day leave 3. int.Parse
                            // throws FormatException if TransformAvailabilityValue returns a
                            // non-integer, and the free-sale output is discarded.
                            valueAvailabilityPMS = int.Parse(TransformAvailabilityValue(item.ValuePMS, out freeSaleAux));
                            if (!exportPMSInfo.Availability.HasValue || valueAvailabilityPMS < exportPMSInfo.Availability.Value)
                                exportPMSInfo.Availability = valueAvailabilityPMS;
                            valueAvailabilityPMS = int.Parse(TransformAvailabilityValue(item.RoomTypeBaseQuantity, out freeSaleAux));
                            if (!exportPMSInfo.RoomTypeBaseQuantity.HasValue || valueAvailabilityPMS < exportPMSInfo.RoomTypeBaseQuantity.Value)
                                exportPMSInfo.RoomTypeBaseQuantity = valueAvailabilityPMS;
                            valueAvailabilityPMS = int.Parse(TransformAvailabilityValue(item.AllotmentNotSell, out freeSaleAux));
                            if (!exportPMSInfo.AllotmentNotSell.HasValue || valueAvailabilityPMS < exportPMSInfo.AllotmentNotSell.Value)
                                exportPMSInfo.AllotmentNotSell = valueAvailabilityPMS;
                            valueAvailabilityPMS = int.Parse(TransformAvailabilityValue(item.ReservedRooms, out freeSaleAux));
                            if (!exportPMSInfo.ReservedRooms.HasValue || valueAvailabilityPMS < exportPMSInfo.ReservedRooms.Value)
                                exportPMSInfo.ReservedRooms = valueAvailabilityPMS;
                            valueAvailabilityPMS = int.Parse(TransformAvailabilityValue(item.BlockRooms, out freeSaleAux));
                            if (!exportPMSInfo.BlockRooms.HasValue || valueAvailabilityPMS < exportPMSInfo.BlockRooms.Value)
                                exportPMSInfo.BlockRooms = valueAvailabilityPMS;
                            valueAvailabilityPMS = int.Parse(TransformAvailabilityValue(item.GuaranteedNotSell, out freeSaleAux));
                            if (!exportPMSInfo.GuaranteedNotSell.HasValue || valueAvailabilityPMS < exportPMSInfo.GuaranteedNotSell.Value)
                                exportPMSInfo.GuaranteedNotSell = valueAvailabilityPMS;
                            valueAvailabilityPMS = int.Parse(TransformAvailabilityValue(item.OccupiedRooms, out freeSaleAux));
                            if (!exportPMSInfo.OccupiedRooms.HasValue || valueAvailabilityPMS < exportPMSInfo.OccupiedRooms.Value)
                                exportPMSInfo.OccupiedRooms = valueAvailabilityPMS;
                            valueAvailabilityPMS = int.Parse(TransformAvailabilityValue(item.SalesStatesNotSell, out freeSaleAux));
                            if (!exportPMSInfo.SalesStatesNotSell.HasValue || valueAvailabilityPMS < exportPMSInfo.SalesStatesNotSell.Value)
                                exportPMSInfo.SalesStatesNotSell = valueAvailabilityPMS;
                        }
                        else if(ExportRestrictionsConceptByChannel(item))
                        {
                            // Restriction values are merged by the base LOS and close handlers.
                            ProcessLOSRestrictions(exportPMSInfo, item);
                            ProcessCloseRestrictions(exportPMSInfo, item);
                        }
                        else if (ExportPricesConceptByChannel(item))
                        {
                            // For prices the last element processed for a day overwrites the
                            // previous price list, tax flags, currency and action.
                            exportPMSInfo.Price = item.ListOccupancyPrice;
                            exportPMSInfo.TaxIncluded = item.PMSTaxIncluded;
                            exportPMSInfo.FixedTaxIncluded = item.PMSFixedTaxIncluded;
                            exportPMSInfo.Currency = item.ChannelCurrencyCode;
                            exportPMSInfo.ExportElementAction = item.ExportElementAction;
                        }
                    }
                    // One entry per valid run is recorded, not one per day.
                    DataToExport.Add(new ChannelDataToExport() { ElemenType = item.ElemenType, ParticularElementMessage = item });   
                }
            }            
        }

        private AvailStatusMessageType CreateGenericAvailStatusMessageType(ExportPMSInfo gcPMSInfo)
        {
            // Builds the base element shared by inventory and restriction messages: date range,
            // room, rate or package code and a TPA mapping with the PMS codes; callers then add
            // the booking limit, restriction status or lengths of stay.
            ExportPMSInfoMappingsOnChannelSide mappingExportPMSInfo = (ExportPMSInfoMappingsOnChannelSide)gcPMSInfo;
            AvailStatusMessageType availStatusMessageType = new AvailStatusMessageType();
            // All seven days are enabled because BuilParticularMessage has already reduced week
            // masks to contiguous runs of valid days.
            availStatusMessageType.StatusApplicationControl = new StatusApplicationControlType()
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
            StatusApplicationControlType statApCont = availStatusMessageType.StatusApplicationControl;
            // FromDate and ToDate must be set; reading Value on an empty nullable throws
            // InvalidOperationException. Dates use the invariant yyyy-MM-dd format.
            statApCont.Start = gcPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            statApCont.End = gcPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(gcPMSInfo.Room))
                availStatusMessageType.StatusApplicationControl.InvTypeCode = gcPMSInfo.Room;
            // RatePlanCode is the rate code, or the package code when the rate is empty, and is
            // left unset when both are empty.
            if (!string.IsNullOrEmpty(mappingExportPMSInfo.Rate) || !string.IsNullOrEmpty(mappingExportPMSInfo.Package))
                availStatusMessageType.StatusApplicationControl.RatePlanCode = !string.IsNullOrEmpty(mappingExportPMSInfo.Rate) ? mappingExportPMSInfo.Rate : mappingExportPMSInfo.Package;
            availStatusMessageType.StatusApplicationControl.TPA_Extensions = new TPA_ExtensionsType();
            List<object> lTPAMappings = new List<object>();
            TPAMapping tpaMapping = new TPAMapping() { ID = TPAMAPPINGID };
            List<object> lPmsStatusApplication = new List<object>();
            PMSStatusApplication pmsStatusApplication = new PMSStatusApplication()
            {
                AllotmentCode = mappingExportPMSInfo.Allotment,
                EntityCode = mappingExportPMSInfo.Entity,
                OperatorCode = mappingExportPMSInfo.Operator,
                PackageCode = mappingExportPMSInfo.Package,
                SectionCode = mappingExportPMSInfo.Section,
                ServiceCode = mappingExportPMSInfo.Service
            };

            if (!string.IsNullOrEmpty(mappingExportPMSInfo.MealPlan))
            {
                pmsStatusApplication.MealPlanCodeSpecified = true;
                // The meal plan code is numeric and shifted down by one to an enum value; for
                // example "3" becomes value 2. A non-numeric code makes int.Parse throw, and
                // Enum.ToObject accepts numbers that match no named value.
                pmsStatusApplication.MealPlanCode = (PMSRatePlans)Enum.ToObject(typeof(PMSRatePlans), int.Parse(mappingExportPMSInfo.MealPlan) - 1);
            }
            // Each inventory counter is written as text only when the day has a value for it;
            // absent counters stay unset in the mapping.
            if (mappingExportPMSInfo.RoomTypeBaseQuantity.HasValue || mappingExportPMSInfo.AllotmentNotSell.HasValue
                || mappingExportPMSInfo.ReservedRooms.HasValue || mappingExportPMSInfo.BlockRooms.HasValue
                || mappingExportPMSInfo.GuaranteedNotSell.HasValue || mappingExportPMSInfo.OccupiedRooms.HasValue
                || mappingExportPMSInfo.SalesStatesNotSell.HasValue)
            {
                if (mappingExportPMSInfo.RoomTypeBaseQuantity.HasValue)
                    pmsStatusApplication.Capacity = mappingExportPMSInfo.RoomTypeBaseQuantity.Value.ToString();
                if (mappingExportPMSInfo.AllotmentNotSell.HasValue)
                    pmsStatusApplication.AllotmentNS = mappingExportPMSInfo.AllotmentNotSell.Value.ToString();
                if (mappingExportPMSInfo.ReservedRooms.HasValue)
                    pmsStatusApplication.Reserved = mappingExportPMSInfo.ReservedRooms.Value.ToString();
                if (mappingExportPMSInfo.OccupiedRooms.HasValue)
                    pmsStatusApplication.Occupied = mappingExportPMSInfo.OccupiedRooms.Value.ToString();
                if (mappingExportPMSInfo.BlockRooms.HasValue)
                    pmsStatusApplication.Blocked = mappingExportPMSInfo.BlockRooms.Value.ToString();
                if (mappingExportPMSInfo.GuaranteedNotSell.HasValue)
                    pmsStatusApplication.GuaranteedNS = mappingExportPMSInfo.GuaranteedNotSell.Value.ToString();
                if (mappingExportPMSInfo.SalesStatesNotSell.HasValue)
                    pmsStatusApplication.StatusSalesNS = mappingExportPMSInfo.SalesStatesNotSell.Value.ToString();
            }
             
            lPmsStatusApplication.Add(pmsStatusApplication);
            tpaMapping.Items = lPmsStatusApplication.ToArray();
            lTPAMappings.Add(tpaMapping);
            availStatusMessageType.StatusApplicationControl.TPA_Extensions.Items = lTPAMappings.ToArray();

            return availStatusMessageType;
        }

        private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, 
                                                        Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate,
                                                        EDataUpdateType exportConcept,
                                                        List<ExportPeriodDefinition> exportPeriodList)
        {
            // Merges restriction periods into AvailStatusMessage elements, grouped first by room
            // key (plus "|" and the period key when periods are configured) and then by
            // AvailStatusMessageKey, reusing a compatible existing element so several restriction
            // kinds can share one element.
            Dictionary<string, List<AvailStatusMessageType>> availStatusMessagesByRegimen = null;
            List<AvailStatusMessageType> availStatusMessages = null;
            AvailStatusMessageType availStatusMessageType = null;
            string keyToSave = string.Empty;
            foreach (ExportPMSInfo availabilityElementPMS in elementPMSByPeriod)
            {
                keyToSave = availabilityElementPMS.AvailStatusRoomKey;
                // With no period list the room key alone is used, so all periods of a room fall
                // into the same outer group and the same request.
                if (exportPeriodList != null)
                    keyToSave = availabilityElementPMS.AvailStatusRoomKey + "|" + this.GetExportPeriodKey(exportPeriodList,
                        availabilityElementPMS.FromDate.Value);

                availStatusMessagesByRoomRate.TryGetValue(keyToSave, out availStatusMessagesByRegimen);
                if (availStatusMessagesByRegimen == null)
                {
                    availStatusMessagesByRegimen = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(keyToSave, availStatusMessagesByRegimen);
                }
                availStatusMessagesByRegimen.TryGetValue(availabilityElementPMS.AvailStatusMessageKey, out availStatusMessages);
                if (availStatusMessages == null)
                {
                    availStatusMessages = new List<AvailStatusMessageType>();
                    availStatusMessagesByRegimen.Add(availabilityElementPMS.AvailStatusMessageKey, availStatusMessages);
                }

                availStatusMessageType = null;
                // The first compatible element wins. Close kinds reuse an element that has no
                // RestrictionStatus yet; arrival LOS kinds reuse one with no lengths of stay or
                // arrival-based ones; stay-through kinds reuse one with no lengths of stay or with
                // ArrivalDateBasedSpecified false.
                foreach (AvailStatusMessageType availabilityMessageTypeElement in availStatusMessages)
                {
                    switch (exportConcept)
                    {
                        case EDataUpdateType.RPClosed:
                        case EDataUpdateType.RPArriveClosed:
                        case EDataUpdateType.RPDepartureClosed:
                            if (availabilityMessageTypeElement.RestrictionStatus == null)
                                availStatusMessageType = availabilityMessageTypeElement;
                            break;
                        case EDataUpdateType.RPArriveMinNights:
                        case EDataUpdateType.RPArriveMaxNights:
                            if (availabilityMessageTypeElement.LengthsOfStay == null || ( availabilityMessageTypeElement.LengthsOfStay != null 
                                && availabilityMessageTypeElement.LengthsOfStay.ArrivalDateBasedSpecified && availabilityMessageTypeElement.LengthsOfStay.ArrivalDateBased))
                                availStatusMessageType = availabilityMessageTypeElement;
                            break;
                        case EDataUpdateType.RPMinNights:
                        case EDataUpdateType.RPMaxNights:
                            if (availabilityMessageTypeElement.LengthsOfStay == null || (availabilityMessageTypeElement.LengthsOfStay != null 
                                && !availabilityMessageTypeElement.LengthsOfStay.ArrivalDateBasedSpecified))
                                availStatusMessageType = availabilityMessageTypeElement;
                            break;
                    }
                    if (availStatusMessageType != null)
                        break;
                }

                // When nothing is compatible a new element is created and appended to the list for
                // that key.
                if (availStatusMessageType == null)
                {
                    availStatusMessageType = this.CreateGenericAvailStatusMessageType(availabilityElementPMS);
                    availStatusMessages.Add(availStatusMessageType);
                }

                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:                        
                        // A new RestrictionStatus is assigned each time. The matching Close,
                        // CloseArrival or CloseDeparture must have a value, which the HasValue
                        // filters in SendParticularData ensure; true sends Close and false sends
                        // Open.
                        availStatusMessageType.RestrictionStatus = new AvailStatusMessageTypeRestrictionStatus()
                        {
                            StatusSpecified = true
                        };
                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageType.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Master;
                            availStatusMessageType.RestrictionStatus.Status = availabilityElementPMS.Close.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageType.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Arrival;
                            availStatusMessageType.RestrictionStatus.Status = availabilityElementPMS.CloseArrival.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageType.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Departure;
                            availStatusMessageType.RestrictionStatus.Status = availabilityElementPMS.CloseDeparture.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                    case EDataUpdateType.RPMinNights:
                    case EDataUpdateType.RPMaxNights:
                        // The lengths-of-stay block is created on first use; arrival kinds mark it
                        // arrival-based, stay-through kinds leave ArrivalDateBasedSpecified false,
                        // which is what the reuse test above looks for.
                        if (availStatusMessageType.LengthsOfStay == null)
                        {
                            availStatusMessageType.LengthsOfStay = new LengthsOfStayType();
                            if (exportConcept == EDataUpdateType.RPArriveMaxNights || exportConcept == EDataUpdateType.RPArriveMinNights)
                            {
                                availStatusMessageType.LengthsOfStay.ArrivalDateBasedSpecified = true;
                                availStatusMessageType.LengthsOfStay.ArrivalDateBased = true;
                            }
                            else
                                availStatusMessageType.LengthsOfStay.ArrivalDateBasedSpecified = false;
                        }
                        List<LengthsOfStayTypeLengthOfStay> loses = new List<LengthsOfStayTypeLengthOfStay>();
                        // The existing entries are copied and the new one appended, so a minimum
                        // and a maximum of the same base can share one element.
                        if (availStatusMessageType.LengthsOfStay.LengthOfStay != null && availStatusMessageType.LengthsOfStay.LengthOfStay.Any())
                                loses = availStatusMessageType.LengthsOfStay.LengthOfStay.ToList();

                        LengthsOfStayTypeLengthOfStay los = new LengthsOfStayTypeLengthOfStay()
                        {
                            MinMaxMessageTypeSpecified = true,
                            TimeUnitSpecified = true,
                            TimeUnit = TimeUnitType.Nights
                        };
                        // The entry is added before its Time and type are set; it is a reference,
                        // so the assignments below still reach the stored entry.
                        loses.Add(los);
                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // A missing value or one equal to DEFAULTMINLOS is sent as
                            // DELETEMINLOS; any other value is sent as is, for example an arrival
                            // minimum of 4 becomes "4".
                            los.Time = availabilityElementPMS.ArrivalMinLOS.HasValue && availabilityElementPMS.ArrivalMinLOS.Value != DEFAULTMINLOS ?
                                availabilityElementPMS.ArrivalMinLOS.Value.ToString() : DELETEMINLOS;
                            los.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS;
                        }
                        if (exportConcept == EDataUpdateType.RPMinNights)
                        {
                            los.Time = availabilityElementPMS.MinLOS.HasValue && availabilityElementPMS.MinLOS.Value != DEFAULTMINLOS ?
                                availabilityElementPMS.MinLOS.Value.ToString() : DELETEMINLOS;
                            los.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS;
                        }
                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            // A missing value or one equal to DEFAULTMAXLOS is sent as
                            // DELETEMAXLOS.
                            los.Time = availabilityElementPMS.ArrivalMaxLOS.HasValue && availabilityElementPMS.ArrivalMaxLOS.Value != DEFAULTMAXLOS ?
                                availabilityElementPMS.ArrivalMaxLOS.Value.ToString() : DELETEMAXLOS;
                            los.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS;
                        }
                        if (exportConcept == EDataUpdateType.RPMaxNights)
                        {
                            los.Time = availabilityElementPMS.MaxLOS.HasValue && availabilityElementPMS.MaxLOS.Value != DEFAULTMAXLOS ?
                                availabilityElementPMS.MaxLOS.Value.ToString() : DELETEMAXLOS;
                            los.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS;
                        }

                        // The array is rebuilt from the list so the added entry becomes part of
                        // the element.
                        availStatusMessageType.LengthsOfStay.LengthOfStay = loses.ToArray();
                        break;

                }                
            }
        }

        private void IncludeQuantityPeriods(List<ExportPMSInfo> quantityByPeriod, 
                                            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate,
                                            List<ExportPeriodDefinition> exportPeriodList)
        {
            // Uses the same two-level grouping as AnalyzeIncludeOnAvailStatusMessage, but each
            // period always gets its own new element, so inventory elements are never merged.
            Dictionary<string, List<AvailStatusMessageType>> availStatusMessagesByRegimen = null;
            List<AvailStatusMessageType> availStatusMessages = null;
            AvailStatusMessageType availStatusMessageType = null;
            string keyToSave = string.Empty;
            foreach (ExportPMSInfo quantityElementPMS in quantityByPeriod)
            {
                keyToSave = quantityElementPMS.AvailStatusRoomKey;
                if (exportPeriodList != null)
                    keyToSave = quantityElementPMS.AvailStatusRoomKey + "|" + this.GetExportPeriodKey(exportPeriodList,
                        quantityElementPMS.FromDate.Value);

                availStatusMessagesByRoomRate.TryGetValue(keyToSave, out availStatusMessagesByRegimen);
                if (availStatusMessagesByRegimen == null)
                {
                    availStatusMessagesByRegimen = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(keyToSave, availStatusMessagesByRegimen);
                }
                availStatusMessagesByRegimen.TryGetValue(quantityElementPMS.AvailStatusMessageKey, out availStatusMessages);
                if (availStatusMessages == null)
                {
                    availStatusMessages = new List<AvailStatusMessageType>();
                    availStatusMessagesByRegimen.Add(quantityElementPMS.AvailStatusMessageKey, availStatusMessages);
                }
                
                availStatusMessageType = this.CreateGenericAvailStatusMessageType(quantityElementPMS);

                // The booking limit is set with SetLimit only when the period has an availability
                // value; for example 7 rooms gives BookingLimit "7".
                if (quantityElementPMS.Availability.HasValue)
                {
                    availStatusMessageType.BookingLimitMessageTypeSpecified = true;                    
                    availStatusMessageType.BookingLimitMessageType = AvailStatusMessageTypeBookingLimitMessageType.SetLimit;
                    availStatusMessageType.BookingLimit = quantityElementPMS.Availability.Value.ToString();
                }

                availStatusMessages.Add(availStatusMessageType);
            }
        }

        protected OTA_HotelAvailNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            // Creates an empty availability request; BuildRoomRateMessage fills the element array
            // afterwards.
            OTA_HotelAvailNotifRQ req = new OTA_HotelAvailNotifRQ();
            req.Version = 2.0m;
            channelMessageId = Guid.NewGuid();
            // The echo token joins the export process id and a fresh message id, so each request
            // gets its own token; it serves as the key in ExternalRequestListByIdentifier and as
            // MessageIdentifier on the ChannelMessage.
            req.EchoToken = ExportMessageInformation.ExportProcessID.ToHex() + " - " + channelMessageId.ToHex();
            req.TimeStampSpecified = true;
            req.TimeStamp = DateTime.UtcNow;
            req.AvailStatusMessages = new OTA_HotelAvailNotifRQAvailStatusMessages();

            //Lista de cadenas de los elementos
            List<AvailStatusMessageType> listElements = new List<AvailStatusMessageType>();

            //Indicamos los datos del hotel
            req.AvailStatusMessages.ChainCode = _hotel.ChannelHotelChainCode;
            // Chain and hotel identity come from the hotel's channel codes.
            req.AvailStatusMessages.ChainName = _hotel.ChannelHotelChainName;
            req.AvailStatusMessages.HotelCode = _hotel.ChannelHotelCode;
            req.AvailStatusMessages.HotelName = _hotel.ChannelHotelName;

            return req;
        }

        /// <summary>
        /// Age qualifying code written for adult and extra-adult prices in
        /// CreateGenericRateMessageType; virtual, so a derived class can return another code.
        /// </summary>
        protected virtual string ADULTCODE { get { return "10"; } }

        /// <summary>
        /// Age qualifying code written for child and extra-child prices.
        /// </summary>
        protected virtual string CHILDCODE {get {return "8";}}
            
        protected virtual string BABYCODE {get {return "7";}}
        
        private HotelRatePlanType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            // Builds one rate plan element for a period: a single rate valid on all days, with
            // per-guest amounts unless the period is a delete, and a TPA mapping carrying
            // allotment, entity, operator, package and meal plan.
            ExportPMSInfoMappingsOnChannelSide mappingExportPMSInfo = (ExportPMSInfoMappingsOnChannelSide)chPMSInfo;
            HotelRatePlanType ratePlanType = new HotelRatePlanType();
            DateTime today = DateTime.Today.Date;
            ratePlanType.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            ratePlanType.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            ratePlanType.CurrencyCode = chPMSInfo.Currency;
            ratePlanType.RatePlanCode = !string.IsNullOrEmpty(mappingExportPMSInfo.Rate) ? mappingExportPMSInfo.Rate : mappingExportPMSInfo.Package;
            ratePlanType.RatePlanNotifTypeSpecified = true;
            // A delete action is sent as remove, anything else as delta.
            ratePlanType.RatePlanNotifType = chPMSInfo.ExportElementAction == EExportElementAction.Delete ? 
                HotelRatePlanTypeRatePlanNotifType.remove : HotelRatePlanTypeRatePlanNotifType.delta;
            // One rate covers the whole period because periods are already contiguous runs of
            // valid days.
            ratePlanType.Rates = new HotelRatePlanTypeRate[1];
            ratePlanType.Rates[0] = new HotelRatePlanTypeRate()
            {
                RateTimeUnitSpecified = true,
                RateTimeUnit = TimeUnitType.Nights,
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
            List<object> taxes = null;
            // Sólo se mandan precios si se ha de actualizar. En borrado no se manda nada de precios
            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && chPMSInfo.ExportElementAction != EExportElementAction.Delete)
            {
                // A single empty entry is placed first; it is replaced only when at least one
                // adult or child price exists, otherwise it is what remains in the message.
                ratePlanType.Rates[0].BaseByGuestAmts = new RateUploadTypeBaseByGuestAmt[1];
                ratePlanType.Rates[0].BaseByGuestAmts[0] = new RateUploadTypeBaseByGuestAmt();
                List<RateUploadTypeBaseByGuestAmt> baseByGuestAmts = new List<RateUploadTypeBaseByGuestAmt>();
                List<RateUploadTypeAdditionalGuestAmount> additionalGuestAmounts = new List<RateUploadTypeAdditionalGuestAmount>();
                RateUploadTypeBaseByGuestAmt baseByGuestAmt = null;
                RateUploadTypeAdditionalGuestAmount additionalGuestAmount;
                // One base amount per adult or child occupancy entry; extra-guest entries are
                // handled in the loop further down.
                foreach (OccupancyPrice occPrice in chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult || x.OcupancyType == EOcupancyType.Child))
                {

                    baseByGuestAmt = new RateUploadTypeBaseByGuestAmt();
                    baseByGuestAmts.Add(baseByGuestAmt);

                    baseByGuestAmt.CurrencyCode = chPMSInfo.Currency;
                    baseByGuestAmt.AmountAfterTaxSpecified = true;
                    baseByGuestAmt.AmountBeforeTaxSpecified = true;
                    // The before-tax amount adds the fixed tax only when FixedTaxIncluded is true;
                    // FixedTaxIncluded must have a value or reading Value throws.
                    baseByGuestAmt.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? occPrice.PriceBeforeTax + occPrice.FixedTax : occPrice.PriceBeforeTax;
                    // Four cases, with Price 110, PriceBeforeTax 100 and FixedTax 2: both flags
                    // give 112, tax only gives 110, fixed tax only gives 102, neither gives 100.
                    // TaxIncluded must have a value here.
                    baseByGuestAmt.AmountAfterTax = chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? occPrice.Price + occPrice.FixedTax : occPrice.Price : chPMSInfo.FixedTaxIncluded.Value ? occPrice.PriceBeforeTax + occPrice.FixedTax : occPrice.PriceBeforeTax;
                    baseByGuestAmt.DecimalPlaces = occPrice.DecimalPlaces.ToString();
                    // The tax amount is attached only when tax is included.
                    if (chPMSInfo.TaxIncluded.HasValue && chPMSInfo.TaxIncluded.Value)
                    {
                        baseByGuestAmt.Taxes = new TaxesType() { };
                        baseByGuestAmt.Taxes.AmountSpecified = true;
                        baseByGuestAmt.Taxes.Amount = occPrice.Tax;
                        baseByGuestAmt.Taxes.CurrencyCode = chPMSInfo.Currency;
                        baseByGuestAmt.Taxes.DecimalPlaces = occPrice.DecimalPlaces.ToString();
                    }
                    // The fixed tax travels as a FixedTaxes item inside the amount's TPA
                    // extensions.
                    if (chPMSInfo.FixedTaxIncluded.HasValue && chPMSInfo.FixedTaxIncluded.Value)
                    {
                        baseByGuestAmt.TPA_Extensions = new TPA_ExtensionsType();
                        taxes = new List<object>();
                        taxes.Add(new FixedTaxes()
                        {
                            AmountSpecified = true,
                            Amount = occPrice.FixedTax,
                            CurrencyCode = chPMSInfo.Currency
                        });
                        baseByGuestAmt.TPA_Extensions.Items = taxes.ToArray();
                    }
                    // NumberOfGuests is the occupancy count, and the age code depends on whether
                    // the entry is adult or child.
                    baseByGuestAmt.NumberOfGuests = occPrice.OcupancyCount.ToString();
                    baseByGuestAmt.AgeQualifyingCode = (occPrice.OcupancyType == EOcupancyType.Adult) ? ADULTCODE : CHILDCODE;

                }

                // && binds tighter than ||, so only extra adults and extra children with an
                // occupancy count of 1 are sent; entries for further extra guests are skipped.
                foreach (OccupancyPrice extraPrice in chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.ExtraAdult && x.OcupancyCount == 1 || x.OcupancyType == EOcupancyType.ExtraChild && x.OcupancyCount == 1))
                {
                    additionalGuestAmount = new RateUploadTypeAdditionalGuestAmount();
                    additionalGuestAmount.CurrencyCode = chPMSInfo.Currency;
                    additionalGuestAmount.AmountSpecified = true;
                    // Same four-case formula as the base amounts, with no separate before-tax
                    // amount.
                    additionalGuestAmount.Amount = chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? extraPrice.Price + extraPrice.FixedTax : extraPrice.Price : chPMSInfo.FixedTaxIncluded.Value ? extraPrice.PriceBeforeTax + extraPrice.FixedTax : extraPrice.PriceBeforeTax;
                    if (chPMSInfo.TaxIncluded.HasValue && chPMSInfo.TaxIncluded.Value)
                    {
                        // Here the tax goes into a Tax array entry, unlike base amounts, which set
                        // Amount directly on Taxes.
                        additionalGuestAmount.Taxes = new TaxesType()
                        {
                            Tax = new TaxType[] { new TaxType() { Amount = extraPrice.Tax, AmountSpecified = true, CurrencyCode = chPMSInfo.Currency, DecimalPlaces = extraPrice.DecimalPlaces.ToString() } }
                        };                        
                    }
                    if (chPMSInfo.FixedTaxIncluded.HasValue && chPMSInfo.FixedTaxIncluded.Value)
                    {
                        additionalGuestAmount.TPA_Extensions = new TPA_ExtensionsType();
                        taxes = new List<object>();
                        taxes.Add(new FixedTaxes()
                        {
                            AmountSpecified = true,
                            Amount = extraPrice.FixedTax,
                            CurrencyCode = chPMSInfo.Currency
                        });
                        additionalGuestAmount.TPA_Extensions.Items = taxes.ToArray();
                    }
                    additionalGuestAmount.AgeQualifyingCode = (extraPrice.OcupancyType == EOcupancyType.ExtraAdult) ? ADULTCODE : CHILDCODE;
                    additionalGuestAmounts.Add(additionalGuestAmount);
                }

                // Lists are assigned only when non-empty, leaving the properties as they were
                // otherwise.
                if (baseByGuestAmts.Any())
                    ratePlanType.Rates[0].BaseByGuestAmts = baseByGuestAmts.ToArray();
                if(additionalGuestAmounts.Any())
                    ratePlanType.Rates[0].AdditionalGuestAmounts = additionalGuestAmounts.ToArray();
            }
            ratePlanType.Rates[0].TPA_Extensions = new TPA_ExtensionsType();
            List<object> lTPAMappings = new List<object>();
            TPAMapping tpaMapping = new TPAMapping() { ID = TPAMAPPINGID };
            List<object> lPmsStatusApplication = new List<object>();
            // The rate mapping carries no section or service code, unlike the availability
            // mapping.
            PMSStatusApplication pmsStatusApplication = new PMSStatusApplication()
            {
                AllotmentCode = mappingExportPMSInfo.Allotment,
                EntityCode = mappingExportPMSInfo.Entity,
                OperatorCode = mappingExportPMSInfo.Operator,
                PackageCode = mappingExportPMSInfo.Package
            };

            if (!string.IsNullOrEmpty(mappingExportPMSInfo.MealPlan))
            {
                pmsStatusApplication.MealPlanCodeSpecified = true;
                // Same meal-plan shift as in the availability mapping: the numeric code minus one.
                pmsStatusApplication.MealPlanCode = (PMSRatePlans)Enum.ToObject(typeof(PMSRatePlans), int.Parse(mappingExportPMSInfo.MealPlan) - 1);
            }

            lPmsStatusApplication.Add(pmsStatusApplication);
            tpaMapping.Items = lPmsStatusApplication.ToArray();
            lTPAMappings.Add(tpaMapping);
            ratePlanType.Rates[0].TPA_Extensions.Items = lTPAMappings.ToArray();

            return ratePlanType;
        }

        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod,
                                                 Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> rateMessagesByRoomRate, EDataUpdateType exportConcept)
        {
            // Groups rate plan elements by AvailStatusRoomRateKey and then by
            // AvailStatusRegimenMessageKey, appending a new element for every period without
            // merging.
            Dictionary<string, List<HotelRatePlanType>> ratesMessagesByRoomRate = null;
            List<HotelRatePlanType> ratePlanTypeList = null;
            HotelRatePlanType ratePlanType = null;                
            foreach (ExportPMSInfo chPMSInfo in elementPMSByPeriod)
            {
                rateMessagesByRoomRate.TryGetValue(chPMSInfo.AvailStatusRoomRateKey, out ratesMessagesByRoomRate);
                if (ratesMessagesByRoomRate == null)
                {
                    ratesMessagesByRoomRate = new Dictionary<string, List<HotelRatePlanType>>();
                    rateMessagesByRoomRate.Add(chPMSInfo.AvailStatusRoomRateKey, ratesMessagesByRoomRate);
                }
                ratesMessagesByRoomRate.TryGetValue(chPMSInfo.AvailStatusRegimenMessageKey, out ratePlanTypeList);
                if (ratePlanTypeList == null)
                {
                    ratePlanTypeList = new List<HotelRatePlanType>();
                    ratesMessagesByRoomRate.Add(chPMSInfo.AvailStatusRegimenMessageKey, ratePlanTypeList);
                }

                ratePlanType = this.CreateGenericRateMessageType(chPMSInfo);                
                ratePlanTypeList.Add(ratePlanType);
            }
        }

        protected OTA_HotelRatePlanNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            // Price requests carry version, echo token and hotel code only; no timestamp is set,
            // unlike availability requests.
            OTA_HotelRatePlanNotifRQ req = new OTA_HotelRatePlanNotifRQ();
            req.Version = 2.0m;
            channelMessageId = Guid.NewGuid();
            req.EchoToken = ExportMessageInformation.ExportProcessID.ToHex() + " - " + channelMessageId.ToHex();

            req.RatePlans = new OTA_HotelRatePlanNotifRQRatePlans();
            req.RatePlans.HotelCode = _hotel.ChannelHotelCode;
            return req;
        }

        protected void BuildRoomRateMessage(Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> messagesByRoomRate, Int32 maxMessageElmentCount, EPostType postType)
        {
            // Packs grouped elements into requests: counting restarts for every outer group, so a
            // request never mixes groups, and a new request is opened and registered before its
            // first element. Example: batch size 3 and 7 elements in one group give requests of 3,
            // 3 and 1.
            if (messagesByRoomRate.Values != null && messagesByRoomRate.Values.Any(x => x.Any()))
            {
                Guid ChannelMessageId;
                object messageInformation = null;
                OTA_HotelAvailNotifRQ req = null;
                ChannelMessage messageStart = null;
                int itemsCount = 0;
                foreach (Dictionary<string, List<AvailStatusMessageType>> elementToProcess in messagesByRoomRate.Values)
                {
                    itemsCount = 0;
                    messageInformation = null;
                    List<AvailStatusMessageType> listElements = new List<AvailStatusMessageType>();
                    foreach (List<AvailStatusMessageType> modifications in elementToProcess.Values.Where(x => x.Any()))
                    {
                        foreach (AvailStatusMessageType itemtoSend in modifications)
                        {
                            ++itemsCount;
                            if (messageInformation == null)
                            {
                                req = CreateAvailabilityMessage(out ChannelMessageId);

                                // Messages start in the Fail state; SetOKExportState moves them to
                                // SendToChannel after a successful post.
                                messageStart = new ChannelMessage()
                                {
                                    ChannelMessageId = ChannelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = req.EchoToken,
                                    ExportState = EChannelExportState.Fail
                                };

                                // The post type selects the wrapper class, which
                                // SendMessageToChannel and SetOKExportState cast back to.
                                if (postType == EPostType.RestrictionsUpdateRQ)
                                {
                                    messageInformation = new RestrictionMessageInformation()
                                    {
                                        RestrictionMessage = req,
                                        RestrictionChannelMessage = messageStart
                                    };
                                }
                                else
                                {
                                    messageInformation = new AvailabilityMessageInformation()
                                    {
                                        AvailabilityMessage = req,
                                        AvailabilityChannelMessage = messageStart
                                    };
                                }
                                ExportMessageInformation.MessagesIncluded.Add(messageStart);
                                // The echo token is the request key; a duplicate token would make
                                // Add throw, which the fresh Guid in each token avoids.
                                this.ExternalRequestListByIdentifier.Add(req.EchoToken,
                                    new ExternalRequest() { Identifier = req.EchoToken, 
                                        ErrorCode = null, PostType = postType, RequestMessage = messageInformation });

                                listElements = new List<AvailStatusMessageType>();
                            }
                            listElements.Add(itemtoSend);

                            // When the batch is full, the elements are copied into the request
                            // with ToArray, then the list is cleared and the request closed so the
                            // next element opens a new one.
                            if (itemsCount == maxMessageElmentCount)
                            {
                                req.AvailStatusMessages.AvailStatusMessage = listElements.ToArray();
                                messageInformation = null;
                                itemsCount = 0;
                                listElements.Clear();
                            }
                        }
                    }
                    // Elements left after the last full batch go into the request that is still
                    // open for this group.
                    if (listElements.Any())
                    {
                        if (messageInformation == null)
                        {
                            req = CreateAvailabilityMessage(out ChannelMessageId);

                            messageStart = new ChannelMessage()
                            {
                                ChannelMessageId = ChannelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = req.EchoToken,
                                ExportState = EChannelExportState.Fail
                            };

                            if (postType == EPostType.RestrictionsUpdateRQ)
                            {
                                messageInformation = new RestrictionMessageInformation()
                                {
                                    RestrictionMessage = req,
                                    RestrictionChannelMessage = messageStart
                                };
                            }
                            else
                            {
                                messageInformation = new AvailabilityMessageInformation()
                                {
                                    AvailabilityMessage = req,
                                    AvailabilityChannelMessage = messageStart
                                };
                            }
                            ExportMessageInformation.MessagesIncluded.Add(messageStart);
                            this.ExternalRequestListByIdentifier.Add(req.EchoToken,
                                new ExternalRequest()
                                {
                                    Identifier = req.EchoToken,
                                    ErrorCode = null, PostType = postType, RequestMessage = messageInformation
                                });
                        }
                        req.AvailStatusMessages.AvailStatusMessage = listElements.ToArray();
                    }
                }
            }
        }

        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            // externalResponse stays true when nothing is queued, so an empty export reports
            // success; error is always returned empty.
            externalResponse = true;

            List<Tuple<string, string>> errorListc = new List<Tuple<string, string>>();                   
            List<Tuple<string, string>> communicationListc = new List<Tuple<string, string>>(); 
            List<string> warningListc = new List<string>();
            List<Tuple<string, string>> errorList = new List<Tuple<string, string>>();                    
            List<ECode> railTerminalCodes = new List<ECode>();

            error = string.Empty;

            List<ExportPMSInfo> quantityByPeriod = null;

            //Key: HotelAvailableMessage - Values: es una lista de los resultados a exportar por regimen.
            //Key de quantityByRoomRateByRegime: código de la tarifa - Values: Lista de los elementos que tendrán la misma Room y la misma tarifa, cada uno con su regimen
            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> quantityByRoomRateByRegime = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
            // Restriction elements use the same two-level grouping as inventory but are sent as
            // RestrictionsUpdateRQ.
            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> restrictionsByRoomRateByRegime = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> pricesByRoomRate = new Dictionary<string, Dictionary<string, List<HotelRatePlanType>>>();           

            Guid channelMessageId;
            List<ExportPeriodDefinition> availExportPeriodList = null;
            List<ExportPeriodDefinition> restrictionsExportPeriodList = null;
            // Period definitions exist only when the day count is positive; otherwise null is
            // passed on and grouping keys carry no period suffix.
            if (this.AvailabilityPeriodDaysCount > 0)
            {
                availExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(this.AvailabilityPeriodDaysCount, availExportPeriodList);
            }
            if (this.RestrictionsPeriodDaysCount > 0)
            {
                restrictionsExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(this.RestrictionsPeriodDaysCount, restrictionsExportPeriodList);
            }
            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData exportDataChannel in _exportPMSDataByRoom.Values)
                {                                        
                    // Room-level data contributes inventory only, taken from days that have an
                    // availability value.
                    if (exportDataChannel.RoomData != null && exportDataChannel.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        quantityByPeriod = GetExportPMSInfoByPeriod(exportDataChannel.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), availExportPeriodList, EDataUpdateType.RTInventory);
                        IncludeQuantityPeriods(quantityByPeriod, quantityByRoomRateByRegime, availExportPeriodList);
                    }

                    if (exportDataChannel.RoomRateData != null && exportDataChannel.RoomRateData.Values.Any())
                    {
                        foreach (Dictionary<DateTime, ExportPMSInfo> modifierByRoomTypeData in exportDataChannel.RoomRateData.Values)
                        {
                            // Per-rate data contributes inventory, then the three close kinds,
                            // then the four LOS kinds; the order decides which existing element
                            // each restriction kind is merged into.
                            quantityByPeriod = GetExportPMSInfoByPeriod(modifierByRoomTypeData.Values.Where(x => x.Availability.HasValue).ToList(), availExportPeriodList, EDataUpdateType.RTInventory);
                            IncludeQuantityPeriods(quantityByPeriod, quantityByRoomRateByRegime, availExportPeriodList);

                            // Restrictions are grouped with the restrictions period list, while
                            // inventory above uses the availability list.
                            quantityByPeriod = GetExportPMSInfoByPeriod(modifierByRoomTypeData.Values.Where(x => x.Close.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPClosed);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, restrictionsByRoomRateByRegime, EDataUpdateType.RPClosed, restrictionsExportPeriodList);

                            quantityByPeriod = GetExportPMSInfoByPeriod(modifierByRoomTypeData.Values.Where(x => x.CloseArrival.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, restrictionsByRoomRateByRegime, EDataUpdateType.RPArriveClosed, restrictionsExportPeriodList);

                            quantityByPeriod = GetExportPMSInfoByPeriod(modifierByRoomTypeData.Values.Where(x => x.CloseDeparture.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, restrictionsByRoomRateByRegime, EDataUpdateType.RPDepartureClosed, restrictionsExportPeriodList);

                            quantityByPeriod = GetExportPMSInfoByPeriod(modifierByRoomTypeData.Values.Where(x => x.MinLOS.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, restrictionsByRoomRateByRegime, EDataUpdateType.RPMinNights, restrictionsExportPeriodList);

                            quantityByPeriod = GetExportPMSInfoByPeriod(modifierByRoomTypeData.Values.Where(x => x.MaxLOS.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, restrictionsByRoomRateByRegime, EDataUpdateType.RPMaxNights, restrictionsExportPeriodList);

                            quantityByPeriod = GetExportPMSInfoByPeriod(modifierByRoomTypeData.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, restrictionsByRoomRateByRegime, EDataUpdateType.RPArriveMinNights, restrictionsExportPeriodList);

                            quantityByPeriod = GetExportPMSInfoByPeriod(modifierByRoomTypeData.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(quantityByPeriod, restrictionsByRoomRateByRegime, EDataUpdateType.RPArriveMaxNights, restrictionsExportPeriodList);
                        }
                    }                   
                }
            }    

            // Inventory requests are built and registered before restriction requests.
            if (quantityByRoomRateByRegime.Values != null && quantityByRoomRateByRegime.Values.Any(x => x.Any()))
            {
                BuildRoomRateMessage(quantityByRoomRateByRegime, this.MaxIberostarMessageAvailabilityElementCount, EPostType.AvailRateUpdateRQ);
            }

            if (restrictionsByRoomRateByRegime.Values != null && restrictionsByRoomRateByRegime.Values.Any(x => x.Any()))
            {
                BuildRoomRateMessage(restrictionsByRoomRateByRegime, this.MaxIberostarMessageRestrictionsElementCount, EPostType.RestrictionsUpdateRQ);
            }

            if (this.ExternalRequestListByIdentifier != null && this.ExternalRequestListByIdentifier.Any())
            {
                // Logging only; the send itself happens in CallExternalMethodAsync.
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos para enviar a Iberostar");
                CommonTraceLog.GeneralLog.TraceVerbose("MaxIberostarMessageRestrictionsElementCount=" + this.MaxIberostarMessageRestrictionsElementCount);
                CommonTraceLog.GeneralLog.TraceVerbose("MaxIberostarMessageAvailabilityElementCount=" + this.MaxIberostarMessageAvailabilityElementCount);
                CommonTraceLog.GeneralLog.TraceVerbose("Messages to send = " + this.ExternalRequestListByIdentifier.Count);
                // The result of the asynchronous send becomes the method's return value and
                // externalResponse.
                externalResponse = CallExternalMethodAsync();
            }
            return externalResponse;
        }

        protected override void ParticularFillAvailabilityRequestTPAExtensions(PMSAlmeVoAvailabilityRequest hotelAvailRequest)
        {
            // Keeps any TPA extension items already on the request and makes sure one
            // AvailRequestType asks for availability details; the extensions object is then
            // replaced by a new one holding the full list.
            List<object> requestTPAExtensions = new List<object>();
            if (hotelAvailRequest.WSRequest.TPA_Extensions != null &&
                hotelAvailRequest.WSRequest.TPA_Extensions.Items != null && hotelAvailRequest.WSRequest.TPA_Extensions.Items.Any())
            {
                requestTPAExtensions = hotelAvailRequest.WSRequest.TPA_Extensions.Items.ToList();
            }
            // Only the first AvailRequestType found is updated; a new one is added when none
            // exists.
            DralaTec.AvailRequestType availRequestType = (DralaTec.AvailRequestType)requestTPAExtensions.FirstOrDefault(x => x is DralaTec.AvailRequestType);
            if (availRequestType == null)
            {
                availRequestType = new DralaTec.AvailRequestType();
                requestTPAExtensions.Add(availRequestType);
            }
            availRequestType.ReturnAvailabilityDetailsSpecified = true;
            availRequestType.ReturnAvailabilityDetails = true;
            // By this point the list holds at least the AvailRequestType, so the extensions are
            // always rewritten.
            if (requestTPAExtensions != null && requestTPAExtensions.Count > 0)
            {
                hotelAvailRequest.WSRequest.TPA_Extensions = new DralaTec.TPA_ExtensionsType();
                hotelAvailRequest.WSRequest.TPA_Extensions.Items = requestTPAExtensions.ToArray();
            }
        }

        protected override void FindPMSDataToExport()
        {
            // The data search is the one inherited from the base class.
            FindAlmeVoDataToExport();
        }

        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            //Enviar el bloque de datos al PMS                 
            CommunicatorPost httpCommunicator = new CommunicatorPost();

            // Post types other than availability and restrictions leave url and body empty and the
            // tag at AvailabilityNotifRQ.
            string requestString = string.Empty;
            string url = string.Empty;
            // The tag labels entries in the error and communication lists; GetErrors groups
            // messages by it.
            string ccName = "AvailabilityNotifRQ";
            if (externalRequest.PostType == EPostType.AvailRateUpdateRQ)
            {
                requestString = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                url = this.UrlIberostarExportAvailability;
                httpCommunicator.Timeout = AvailabilityTimeOut;
                ccName = "AvailabilityNotifRQ";
                // The SOAPAction header must match the configured action for the request to be
                // routed.
                httpCommunicator.AddHeaders("SOAPAction", this.SoapActionAvail);
            }
            else if (externalRequest.PostType == EPostType.RestrictionsUpdateRQ)
            {
                requestString = SerializeObject(((RestrictionMessageInformation)externalRequest.RequestMessage).RestrictionMessage, externalRequest.PostType);
                url = this.UrlIberostarExportRestrictions;
                httpCommunicator.Timeout = RestrictionsTimeOut;
                ccName = "RestrictionsNotifRQ";
                httpCommunicator.AddHeaders("SOAPAction", this.SoapActionRestrictions);
            }

            // Every post carries the subscription key header, whatever its type.
            httpCommunicator.AddHeaders("Ocp-Apim-Subscription-Key", this.OcpApimSubscriptionKey);

            ECode typeResult = ECode.None;
            string infoResult = string.Empty;
            string response = null;
            // The communicator is registered with the base class before the call.
            AddExternalInvoquedCall(httpCommunicator);
            httpCommunicator.Call(url, requestString, externalRequest.Identifier, messagePosition, out response, out infoResult, out typeResult);
            // The reply is analysed only when the transport reported no error and returned text.
            // An empty reply with ECode.None returns None without any list entry, and other
            // transport codes are returned unchanged.
            if (typeResult == ECode.None && !string.IsNullOrEmpty(response))
            {
                typeResult = AnalizeChannelResponse(externalRequest, response, errorList, communicationList, warningList);
            }
            else
            {
                if (typeResult == ECode.ChannelComunication)
                    communicationList.Add(Tuple.Create(ccName, infoResult));
                else if (typeResult == ECode.ChannelResponse)
                    errorList.Add(Tuple.Create(ccName, infoResult));
            }

            return typeResult;
        }

        protected override ECode AnalizeParticularChannelResponse(object responseObj, EPostType postType, 
            List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            // Both handled post types share one analysis and differ only in the tag; any other
            // type returns ECode.None.
            ECode responseCode = ECode.None;

            if (postType == EPostType.AvailRateUpdateRQ)
            {
                responseCode = AnalizeAvailabilityChannelResponse(responseObj, "AvailabilityNotifRQ", errorList, communicationList, warningList);
            }
            else if (postType == EPostType.RestrictionsUpdateRQ)
            {
                responseCode = AnalizeAvailabilityChannelResponse(responseObj, "RestrictionsNotifRQ", errorList, communicationList, warningList);
            }
    
            return responseCode;
        }

        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, string tupleIdentifier,
            List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode typeResult = ECode.None;
            MessageAcknowledgementType ack = null;
            if (retrievalResponse != null)
            {                
                // The as-cast gives null for any other object type, which then falls through to
                // ECode.ChannelResponse.
                ack = retrievalResponse as MessageAcknowledgementType;
            }
            // A reply counts as accepted only when it contains a Success item and no Errors item.
            // Warnings are still collected. A null or unrecognised reply gives ECode.ChannelResponse.
            if (ack != null
                    && ack.Items != null
                    && ack.Items.FirstOrDefault(x => x is SuccessType) != null
                    && !ack.Items.Any(x => x is ErrorsType))
            {
                // Warnings do not change the success result; each is recorded as code, space,
                // short text, after Distinct on the warning objects.
                typeResult = ECode.None;
                if (ack.Items.Any(x => x is WarningsType))
                {
                    warningList.AddRange(((IEnumerable<WarningType>)ack.Items.OfType<WarningsType>().SelectMany(x => x.Warning)).Distinct().Select(x => x.Code + " " + x.ShortText));
                }
            }
            else if (ack != null
                    && ack.Items != null
                    && ack.Items.Any()
                    && ack.Items.Any(x => x is ErrorsType))
            {
                // If any error has Code CommunicationError, every error of the reply goes to the
                // communication list and the result is ChannelComunication; otherwise all go to
                // the error list as ChannelResponse. Example: errors X and CommunicationError both
                // become communication entries.
                if (ack.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError"))
                {
                    // Entries read "code - text", dropping whichever part is empty.
                    communicationList.AddRange(ack.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create(tupleIdentifier, 
                        (!string.IsNullOrEmpty(x.Code) ? x.Code + " - ": string.Empty) + 
                        (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty))));
                    typeResult = ECode.ChannelComunication;
                }
                else
                {

                    errorList.AddRange(ack.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create(tupleIdentifier,
                    (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) +
                    (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty))));
                    typeResult = ECode.ChannelResponse;
                }
            }
            else
            {
                // Reached for a null or non-acknowledgement object and for an acknowledgement with
                // no Success item and no Errors item.
                typeResult = ECode.ChannelResponse;
            }
            return typeResult;
        }
    
        protected override string GetErrors()
        {
            // Builds one text from error and communication entries: availability messages first,
            // then restrictions, each group deduplicated with Distinct on the tuples and joined
            // with <br></br>. Example: availability A and B plus restriction C give
            // Availability:<br></br>A<br></br>B<br></br>Restrictions:<br></br>C. Entries with
            // other tags or empty text are left out.
            string result = string.Empty;
            List<Tuple<string, string>> listErrors = new List<Tuple<string, string>>();
            listErrors.AddRange(ErrorListAll);
            listErrors.AddRange(ComunicationListAll);
            List<string> errorStr = new List<string>();
            //Se juntan primero todos los de availability y luego los de restrictions
            if (listErrors.Any(x => x.Item1 == "AvailabilityNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                errorStr.Add("Availability:<br></br>" + string.Join("<br></br>", listErrors.Where(x => x.Item1 == "AvailabilityNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            // Restriction entries follow availability entries, regardless of list order.
            if (listErrors.Any(x => x.Item1 == "RestrictionsNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                errorStr.Add("Restrictions:<br></br>" + string.Join("<br></br>", listErrors.Where(x => x.Item1 == "RestrictionsNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            // Empty when no entry qualified.
            if (errorStr.Any())
                result = string.Join("<br></br>", errorStr.Select(x => x.Trim()));
            return result;
        }

        protected override int GetCommunicationRetry()
        {
            // Retry count resolved in the constructor.
            return MaxCommunicationRetry;
        }

        protected override int GetExternalAsyncQuantity()
        {
            // Number of parallel sends resolved in the constructor.
            return this.IberostarAsyncQuantity;
        }

        protected override int GetExternalAsyncTimeout()
        {
            // The asynchronous wait covers the slower of the two post types plus the general async
            // allowance; for example timeouts 30000 and 20000 with an allowance of 5000 give
            // 35000.
            return Math.Max(AvailabilityTimeOut, RestrictionsTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
        }

        protected override void SetOKExportState(ExternalRequest externalRequest)
        {
            // Marks the sent message by post type; other post types leave the state unchanged.
            if (externalRequest.PostType == EPostType.AvailRateUpdateRQ)
                ((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityChannelMessage.ExportState = EChannelExportState.SendToChannel;
            if (externalRequest.PostType == EPostType.RestrictionsUpdateRQ)
                ((RestrictionMessageInformation)externalRequest.RequestMessage).RestrictionChannelMessage.ExportState = EChannelExportState.SendToChannel;
        }        
    }    
}
