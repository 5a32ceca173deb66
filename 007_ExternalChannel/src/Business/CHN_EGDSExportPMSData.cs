/*
 * Builds OTA 2012A availability, restriction and rate-plan notification requests for one hotel
 * from PMS data, and sends them to an external channel as SOAP posts. The constructor resolves the
 * URLs, timeouts, message sizes, period lengths, retries and concurrency, using the hotel's own
 * values where set and channel defaults otherwise. CreatePMSDataInfo and CreateExportList shape
 * incoming PMS rows into PMSDataInfo items with a seven-character weekday mask.
 * BuilParticularMessage then expands each item into per-day ExportPMSInfo records stored in
 * _exportPMSDataByRoom. SendParticularData groups those days into periods, turns them into
 * AvailStatusMessage and RatePlan elements, splits them into size-limited requests registered in
 * ExternalRequestListByIdentifier, and hands them to the base sender. For each request,
 * SendMessageToChannel serializes it into a SOAP envelope, posts it and classifies the response
 * into error, communication and warning lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using GalreNex;
using OTA_EGDSMessages.OTA_2012A;
using System.Xml.Serialization;
using System.IO;
using CommonTraceLog;
using ExternalChannelsCommon;
using System.Data;
using ExternalChannel.Data;
using PMSRatePlans = OTA_EGDSMessages.OTA_2012A.PMSRatePlans;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific exporter built on ExportPMSDataGeneral. The base class drives the export
    /// and calls the overrides here to build data, messages, serialization and response handling.
    /// Shared state such as _exportPMSDataByRoom, DataToExport, ExternalRequestListByIdentifier and
    /// ExportMessageInformation belongs to the base class and is filled in by these overrides.
    /// </summary>
    public class CHN_EGDSExportPMSData : ExportPMSDataGeneral
    {
        #region Properties

        private const string DELETEMINLOS = "1";

        private const string DELETEMAXLOS = "0";

        /// <summary>
        /// Static backing field, so a value assigned through EGDSAsyncQuantityDefault is shared by
        /// every instance in the process. The constructor takes the per-instance quantity from the
        /// hotel or from ThreadExternalAsyncQuantity, not from this field.
        /// </summary>
        public static int _egdsAsyncQuantityDefault = 1;

        /// <summary>
        /// Target URL for OTA_HotelAvailNotifRQ posts, used by SendMessageToChannel for
        /// availability and restriction requests. It holds the hotel's SendAvailability URL when
        /// that URL is non-empty, and the default availability URL otherwise.
        /// </summary>
        protected string UrlEGDSExportHotelAvailability { get; set; }

        public static int EGDSAsyncQuantityDefault { get { return _egdsAsyncQuantityDefault; } set { _egdsAsyncQuantityDefault = value; } }

        /// <summary>
        /// Number of concurrent external requests reported to the base class through
        /// GetExternalAsyncQuantity. The value comes from the hotel's ExportExternalAsyncQuantity,
        /// or from the default ThreadExternalAsyncQuantity when the hotel value is null.
        /// </summary>
        private int EGDSAsyncQuantity { get; set; }

        /// <summary>
        /// Target URL for OTA_HotelRatePlanNotifRQ posts. The hotel's SendPrices URL wins when it
        /// is non-empty; otherwise the default prices URL is used.
        /// </summary>
        protected string UrlEGDSExportHotelPrices { get; set; }

        /// <summary>
        /// Retry count returned by GetCommunicationRetry, so the base sender decides how often a
        /// failed post is repeated.
        /// </summary>
        public int MaxCommunicationRetry { get; set; }

        /// <summary>
        /// Length in days of the export periods for prices. When the value is greater than zero,
        /// SendParticularData builds a period list with FillExportPeriodList and groups rate
        /// messages per period. Zero or less means no period list: rate messages are grouped only
        /// by their rate key.
        /// </summary>
        protected int PricePeriodDaysCount { get; set; }

        /// <summary>
        /// Same as PricePeriodDaysCount, but for the availability and restriction messages, which
        /// share the same period list.
        /// </summary>
        protected int AvailabilityPeriodDaysCount { get; set; }

        /// <summary>
        /// Timeout assigned to CommunicatorPost for price posts. Together with AvailabilityTimeOut
        /// it also sets the overall async timeout in GetExternalAsyncTimeout.
        /// </summary>
        private int PricesTimeOut { get; set; }

        private int AvailabilityTimeOut { get; set; }

        /// <summary>
        /// Maximum number of AvailStatusMessage elements per OTA_HotelAvailNotifRQ. A request is
        /// closed when its running count equals this value. With zero or a negative value the count
        /// never matches, so each group goes into a single request.
        /// </summary>
        private int MaxMessageAvailabilityElementCount { get; set; }

        /// <summary>
        /// Maximum number of RatePlan elements per OTA_HotelRatePlanNotifRQ, applied the same way
        /// as MaxMessageAvailabilityElementCount.
        /// </summary>
        private int MaxMessagePriceElementCount { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Resolves every per-hotel setting with the same rule: the hotel's value if present, the
        /// channel default otherwise. For URLs an empty string counts as absent; for the numeric
        /// settings only null does, so a hotel value of 0 overrides the default. Example:
        /// hotel.PriceTimeOut null and TimeOutExportPrices 30000 gives PricesTimeOut 30000.
        /// </summary>
        public CHN_EGDSExportPMSData(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            string hotelUrlAvailability = string.Empty;
            string hotelUrlPrices = string.Empty;

            // SpecificUrls may be null or empty. Both URL locals then stay empty and the defaults
            // below are chosen.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // If the key is missing, TryGetValue sets the out string to null, which the
                // IsNullOrEmpty checks below treat the same as an empty URL.
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendAvailability, out hotelUrlAvailability);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendPrices, out hotelUrlPrices);
            }

            this.UrlEGDSExportHotelAvailability = !string.IsNullOrEmpty(hotelUrlAvailability) ? hotelUrlAvailability : defaultConfigurations.UrlExportAvailability;
            this.UrlEGDSExportHotelPrices = !string.IsNullOrEmpty(hotelUrlPrices) ? hotelUrlPrices : defaultConfigurations.UrlExportPrices;
            // Nullable hotel values fall back through ??. Example: hotel.AvailabilityTimeOut 5000
            // keeps 5000 even when the default is larger.
            this.AvailabilityTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
            this.PricesTimeOut = hotel.PriceTimeOut ?? defaultConfigurations.TimeOutExportPrices;
            this.MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
            this.MaxMessagePriceElementCount = hotel.MaxPriceElementCount ?? defaultConfigurations.PricesMessageElementCount;
            this.PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount ?? defaultConfigurations.PricesPeriodDaysCount;
            this.AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;
            this.MaxCommunicationRetry = hotel.ExportCommunicationRetry ?? defaultConfigurations.MaxCommunicationRetry;
            this.EGDSAsyncQuantity = hotel.ExportExternalAsyncQuantity ?? defaultConfigurations.ThreadExternalAsyncQuantity;
        }

        #endregion

        #region SERIALIZAR

        #region SERIALIZAR

        /// <summary>
        /// Serializes an OTA request object, extracts its root element, and embeds that element's
        /// XML in a SOAP 1.1 envelope whose header carries UserCredentials. Only the two post types
        /// SendMessageToChannel sends, AvailRateUpdateRQ and RateUpdateRQ, get a serializer here.
        /// The result is an empty string when the expected root element is not found in the
        /// serialized document.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string resultXml = string.Empty;
            XmlSerializer serializer = null;

            XmlDocument xmlDoc = new XmlDocument();

            // The serializer type must match the runtime type of requestObj: an
            // OTA_HotelAvailNotifRQ for availability and restrictions, an OTA_HotelRatePlanNotifRQ
            // for prices.
            if (postType == EPostType.AvailRateUpdateRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelAvailNotifRQ));
            else if (postType == EPostType.RateUpdateRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelRatePlanNotifRQ));

            XmlNode bodyXml = null;
            MemoryStream ms1 = new MemoryStream();
            // The object is serialized into memory and the stream is rewound to position 0.
            // Without the rewind, ReadToEnd would start at the end of the stream and return
            // nothing.
            serializer.Serialize(ms1, requestObj);
            ms1.Position = 0;
            StreamReader fr = new StreamReader(ms1);
            string ms = fr.ReadToEnd();

            // Reloading the text as an XmlDocument lets the code take only the root element below.
            // The XML declaration written by the serializer is therefore not copied into the SOAP
            // body.
            xmlDoc.LoadXml(ms);

            // The root element is looked up by the OTA element name. Its OuterXml, including the
            // namespace declarations the serializer put on it, becomes the body content.
            if (postType == EPostType.AvailRateUpdateRQ)
                bodyXml = xmlDoc["OTA_HotelAvailNotifRQ"];
            else if (postType == EPostType.RateUpdateRQ)
                bodyXml = xmlDoc["OTA_HotelRatePlanNotifRQ"];


            // The envelope is built by string concatenation. GetComunicationUser and
            // GetComunicationPassword are passed through SecurityElement.Escape, so characters
            // such as &, < and > in the credentials become entities and cannot break the header
            // XML.
            if (bodyXml != null)
            {
                //Se crear  el encabezado del XML
                resultXml = @"<?xml version='1.0' encoding='utf-8'?>
   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xmlns:xsd='http://www.w3.org/2001/XMLSchema'  xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>
     <soap:Header>
       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>
         <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + @"</Username>
         <Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + @"</Password>
       </UserCredentials>
     </soap:Header>
     <soap:Body>" + bodyXml.OuterXml + @"
     </soap:Body>
   </soap:Envelope>";
            }

            // Returns the full envelope text, or string.Empty when no body element was found.
            return resultXml;
        }

        #endregion

        /// <summary>
        /// Parses the SOAP response text, locates the OTA response element with the base
        /// GetBodyElement, and deserializes it into the type the matching Analize*ChannelResponse
        /// method casts to. An availability response becomes a MessageAcknowledgementType and a
        /// rate response an OTA_HotelRatePlanNotifRS. The method returns null for any other post
        /// type or when the body element is missing. Malformed XML makes LoadXml throw.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With XmlResolver set to null, no external DTDs or entities referenced by the
            // response are fetched while it is loaded.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(responseObj);
            XmlNode bodyXml = null;
            object responseSerializedObj = null;
            XmlSerializer serializer = null;

            if (postType == EPostType.AvailRateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(MessageAcknowledgementType));
                // The availability response element is named OTA_HotelAvailNotifRS, but it is read
                // with the MessageAcknowledgementType serializer created above.
                bodyXml = GetBodyElement("OTA_HotelAvailNotifRS", xmlDoc);
            }
            else if (postType == EPostType.RateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelRatePlanNotifRS));
                bodyXml = GetBodyElement("OTA_HotelRatePlanNotifRS", xmlDoc);
            }

            UTF8Encoding u = new UTF8Encoding();

            if (serializer != null && bodyXml != null)
            {
                // The body element's OuterXml is encoded to UTF-8 bytes and wrapped in a new
                // stream, so the serializer reads only that element and none of the SOAP envelope
                // around it.
                MemoryStream ws = new MemoryStream(u.GetBytes(bodyXml.OuterXml));

                XmlTextWriter w = new XmlTextWriter(ws, Encoding.UTF8);
                responseSerializedObj = serializer.Deserialize(ws);
            }

            return responseSerializedObj;
        }
        #endregion

        #region Availability & Restriction & Price Validation    
        /// <summary>
        /// Price keys are built by the base GetPriceKeyWithPersons, so the key the base class uses
        /// to compare prices goes through its persons-aware variant.
        /// </summary>
        protected override string GetPriceKey(PMSData pmsData)
        {
            return GetPriceKeyWithPersons(pmsData);
        }

        /// <summary>
        /// Returning true tells the base class to analyse price responses in its persons-aware way,
        /// which matches the persons-based price key above.
        /// </summary>
        protected override bool AnalizePriceResponseWithPersons()
        {
            return true;
        }


        /// <summary>
        /// Delegates guest-count building to the base
        /// ParticularGetGuestCountNHByPricePersonsRequirements, so the guest count follows the
        /// price's person requirements.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestCountNHByPricePersonsRequirements(pmsData);
        }
        #endregion

        #region Data Information process
        /// <summary>
        /// Builds one PMSDataInfo from a PMS row and splits it with the base DivideByWeekDates; the
        /// pieces are returned as a new list. Channel-side codes are copied from the PMS codes
        /// without mapping. A start date in the past is moved up to now. For price rows the
        /// occupancy limits are dropped when the item has no export price requirements, and the
        /// stored value is rebuilt from the occupancy price list.
        /// </summary>
        protected override List<PMSDataInfo> CreatePMSDataInfo(EExportElementAction? exportElementAction, EExportElementType elementType, EDataUpdateType dataUpdateType,
            DateTime dateUpdate, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode,
            string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode,
            string pmsAgencyCode, string pmsSectionCode, string pmsServiceCode, string weekDays, string pmsValue, string pmsRoomTypeBaseQuantity, string pmsAllotmentNotSell,
            string pmsReservedRooms, string pmsBlockRooms, string pmsGuaranteedNotSell, string pmsOccupiedRooms, string pmsSalesStatesNotSell, bool pmsTaxIncluded, bool pmsFixedTaxIncluded,
            bool? offShorePricesWhenApply,
            int? minAdults, int? maxAdults, int? minChilds, int? maxChilds, bool? extraAdult, bool? extraChild,
            ERatePriceType? channelRatePriceType, List<OccupancyPrice> occupancyPriceList)
        {
            var pmsDataInfoResultList = new List<PMSDataInfo>();

            var pmsDataInfo = new PMSDataInfo();
            // A null exportElementAction leaves the PMSDataInfo default action untouched instead
            // of forcing one.
            if (exportElementAction != null)
                pmsDataInfo.ExportElementAction = exportElementAction.Value;
            pmsDataInfo.DateUpdate = dateUpdate;
            pmsDataInfo.PMSDataIdentifier = pmsDataIdentifier;
            pmsDataInfo.ElemenType = elementType;
            pmsDataInfo.DataUpdateType = dataUpdateType;
            // Start dates before today are moved up to DateTimeNow, which keeps its time of day;
            // later starts are cut to midnight. Example: a row starting two days ago starts at
            // DateTimeNow, while a row starting tomorrow starts at tomorrow 00:00.
            pmsDataInfo.FromDate = (pmsFromDate.Date < DateTimeNow.Date) ? DateTimeNow : pmsFromDate.Date;
            pmsDataInfo.ToDate = pmsToDate;
            pmsDataInfo.PMSRoomTypeCode = pmsRoomTypeCode;
            pmsDataInfo.PMSOperatorCode = pmsOperatorCode;
            pmsDataInfo.PMSAllotmentCode = pmsAllotmentCode;
            pmsDataInfo.PMSVirtualAvailabilityProjectionCode = pmsVirtualAvailabilityProjectionCode;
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
            // Channel room and currency codes are the PMS codes themselves; this channel gets the
            // PMS identifiers directly.
            pmsDataInfo.ChannelRoomTypeCode = pmsRoomTypeCode;
            // The price rate code is the channel rate plan when it is set, otherwise the package
            // code. Example: an empty price rate with package "P1" gives ChannelRatePlanCode "P1".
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

            if (elementType == EExportElementType.Prices)
            {
                // Without export price requirements, all six occupancy limits are cleared. In
                // BuilParticularMessage a null limit makes its comparisons false, so such an item
                // never widens or narrows the day's adult or child range.
                if (!pmsDataInfo.HasExportPriceRequirements)
                {
                    pmsDataInfo.MinAdults = null;
                    pmsDataInfo.MaxAdults = null;
                    pmsDataInfo.MinChilds = null;
                    pmsDataInfo.MaxChilds = null;
                    pmsDataInfo.ExtraAdults = null;
                    pmsDataInfo.ExtraChilds = null;
                }

                // For prices the incoming pmsValue is discarded. ValuePMS becomes the text
                // produced by the base CreateOccupancyPriceStr from the occupancy list, and the
                // list itself is kept for building messages.
                pmsDataInfo.ValuePMS = CreateOccupancyPriceStr(pmsCurrencyCode, 0, pmsTaxIncluded, occupancyPriceList);
                pmsDataInfo.ListOccupancyPrice = occupancyPriceList;
            }

            // DivideByWeekDates in the base class turns the single item into the returned pieces.
            // This method adds nothing else to the result list.
            pmsDataInfoResultList.AddRange(DivideByWeekDates(pmsDataInfo));

            return pmsDataInfoResultList;
        }
        
        /// <summary>
        /// Rate plan information is needed only when the PMS row carries a non-empty RatePlan;
        /// elementType plays no part in the decision.
        /// </summary>
        protected override bool NeedRatePlanInformation(PMSData pmsData, EExportElementType elementType)
        {
            return ((!string.IsNullOrEmpty(pmsData.RatePlan)));
        }
        #endregion

        #region Generic Export Objects Used
              
        /// <summary>
        /// Creates the per-day record that BuilParticularMessage fills with availability,
        /// restrictions or prices. Only the date, mapping codes and occupancy limits are set here.
        /// The PMS price rate code goes into Rate and the PMS rate plan code into MealPlan; the
        /// latter is later parsed as a number for MealPlanCode.
        /// </summary>
        protected override ExportPMSInfo CreateExportPMSInfo(DateTime currentDay, PMSDataInfo pmsDataInfo)
        {
            return new ExportPMSInfoMappingsOnChannelSide() { Date = currentDay.Date, Room = pmsDataInfo.PMSRoomTypeCode, Rate = pmsDataInfo.PMSPriceRateCode, MealPlan = pmsDataInfo.PMSRatePlanCode, Entity = pmsDataInfo.PMSEntityCode, 
                Agency = pmsDataInfo.PMSAgencyCode, Operator = pmsDataInfo.PMSOperatorCode, Allotment = pmsDataInfo.PMSAllotmentCode, VirtualAvailabilityProjection = pmsDataInfo.PMSVirtualAvailabilityProjectionCode,
                Package = pmsDataInfo.PMSPackageCode, Section = pmsDataInfo.PMSSectionCode, Service = pmsDataInfo.PMSServiceCode, 
                MinAdults = pmsDataInfo.MinAdults, MaxAdults = pmsDataInfo.MaxAdults, MinChilds = pmsDataInfo.MinChilds, MaxChilds = pmsDataInfo.MaxChilds, ExtraAdults = pmsDataInfo.ExtraAdults, ExtraChilds = pmsDataInfo.ExtraChilds  
            };
        } 
        #endregion

        #region Elements To Export Process
        /// <summary>
        /// Merges items that share CompareChannelSideMappingsDataKey into one entry. Each item's
        /// WeekDay sets its position in a seven-character mask, and the last merged item, carrying
        /// the combined mask, replaces the earlier one in both dictionaries. Example: an existing
        /// mask "0100000" and an item with WeekDay 3 give "0101000".
        /// </summary>
        protected override void CreateExportList(PMSDataInfo item, Dictionary<string, PMSDataInfo> listToExportObj, Dictionary<string, string> listToExport)
        {
            string weekDay = string.Empty;
            // The old entry is removed before the re-add below, because Dictionary.Add throws on a
            // duplicate key.
            if (listToExport.TryGetValue(item.CompareChannelSideMappingsDataKey, out weekDay))
            {
                listToExport.Remove(item.CompareChannelSideMappingsDataKey);
                listToExportObj.Remove(item.CompareChannelSideMappingsDataKey);
            }
            else
            {
                // The first item for a key starts from an all-zero mask, so only its own weekday
                // is set.
                weekDay = "0000000";
            }

            // WeekDay is used as a zero-based index into the mask and must be 0 to 6; any other
            // value makes Substring throw.
            var preDay = weekDay.Substring(0, item.WeekDay);
            var postDay = weekDay.Substring(item.WeekDay + 1);
            weekDay = preDay + "1" + postDay;

            // The combined mask is written onto the item itself, so the object kept in
            // listToExportObj carries all weekdays merged so far.
            item.WeekDays = weekDay;

            listToExport.Add(item.CompareChannelSideMappingsDataKey, weekDay);
            listToExportObj.Add(item.CompareChannelSideMappingsDataKey, item);
        }

        /// <summary>
        /// Works in two phases. First the item's date range is cut into runs of consecutive days
        /// whose weekday is set in the mask; each run gets the full mask "1111111". Then each run
        /// valid for the channel is spread over its days in _exportPMSDataByRoom, either room-level
        /// or per room/rate key. Each day merges availability (lowest value), restrictions (base
        /// LOS and close handlers) or prices (occupancy lists and limits). Every accepted run is
        /// also appended to DataToExport.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            var pmsDataInfoResultList = new List<PMSDataInfo>();

            #region SE DIVIDE EL RANGO DE FECHAS EN PARTES DISCONTINUAS DE MODO QUE CADA PARTE TENGA LOS MISMOS DIAS DE LA SEMANA
            // A full mask needs no splitting, so the item itself, not a clone, goes on unchanged.
            if (pmsData.WeekDays == "1111111")
                pmsDataInfoResultList.Add(pmsData);
            else
            {
                PMSDataInfo diffDatePartial = null;
                bool diffDatePartialState = false;
                bool itemState = false;

                //Se recorre todo el rango de fechas diario para formar rangos con la misma cantidad de diadas de la semana
                for (DateTime dat = pmsData.FromDate.Date; dat <= pmsData.ToDate.Date; dat = dat.AddDays(1))
                {
                    // The mask is indexed by (int)DayOfWeek, so position 0 is Sunday and position
                    // 6 is Saturday.
                    itemState = pmsData.WeekDays[(int)dat.DayOfWeek] == '1';
                    // The first day always opens a run, whether or not its weekday is selected.
                    // The run's state records whether it is a selected stretch or a skipped one.
                    if (diffDatePartial == null)
                    {
                        diffDatePartial = pmsData.Clone();
                        diffDatePartial.WeekDays = "1111111";
                        diffDatePartial.FromDate = dat.Date;
                        diffDatePartialState = (pmsData.WeekDays[(int)dat.DayOfWeek] == '1');
                    }
                    else
                    {
                        // A new run starts only when the selection state changes. Example: mask
                        // "0111110" from a Sunday to the next Sunday gives a skipped Sunday run, a
                        // selected run from Monday to Friday (closed when Saturday arrives), then
                        // a skipped weekend. The result is one range, Monday to Friday.
                        if (diffDatePartialState != itemState)
                        {
                            // Only selected runs are kept. A skipped run is dropped when the next
                            // run starts, and it never reaches the result list.
                            if (diffDatePartialState)
                            {
                                // A selected run ends on the day before the first unselected day.
                                diffDatePartial.ToDate = dat.AddDays(-1);
                                pmsDataInfoResultList.Add(diffDatePartial);
                            }
                            diffDatePartial = pmsData.Clone();
                            diffDatePartial.WeekDays = "1111111";
                            diffDatePartial.FromDate = dat.Date;
                            diffDatePartialState = (pmsData.WeekDays[(int)dat.DayOfWeek] == '1');
                        }
                    }
                }

                //Se controla que si el último rango no se incluyo en la lista de partes discontinuas (diffDatePartial) se agregue
                if (diffDatePartial != null & diffDatePartialState)
                {
                    // A selected run still open after the loop extends to the item's ToDate; a
                    // trailing skipped run is discarded.
                    diffDatePartial.ToDate = pmsData.ToDate.Date;
                    pmsDataInfoResultList.Add(diffDatePartial);
                }
            }
            #endregion

            ExportData exportData = null;
            ExportPMSInfo exportPMSInfo = null;
            Dictionary<DateTime, ExportPMSInfo> listToExportPMS = null;
            int periodPMS = 0;

            // Runs rejected by ValidExportConceptByChannel are skipped entirely; they add nothing
            // to _exportPMSDataByRoom or DataToExport.
            foreach (var pmsDataInfo in pmsDataInfoResultList)
            {
                if (ValidExportConceptByChannel(pmsDataInfo))
                {
                    // TryGetValue sets exportData to null on a miss, so the value left from the
                    // previous run cannot leak into this one.
                    _exportPMSDataByRoom.TryGetValue(pmsDataInfo.CompareRoomKey, out exportData);

                    if (exportData == null)
                    {
                        exportData = new ExportData();
                        _exportPMSDataByRoom.Add(pmsDataInfo.CompareRoomKey, exportData);
                    }

                    // Items without a PMS rate key go into the room's own day map. Items with a
                    // rate key get a separate day map per ComparePMSRateKey under the same room.
                    if (!pmsDataInfo.HasPMSRateKey)
                    {
                        listToExportPMS = exportData.RoomData;
                    }
                    else
                    {
                        exportData.RoomRateData.TryGetValue(pmsDataInfo.ComparePMSRateKey, out listToExportPMS);
                        if (listToExportPMS == null)
                        {
                            listToExportPMS = new Dictionary<DateTime, ExportPMSInfo>();
                            exportData.RoomRateData.Add(pmsDataInfo.ComparePMSRateKey, listToExportPMS);
                        }
                    }

                    #region SE CARGA EN LISTA DE EXPORTACIÓN POR POR HABITACIÓN O POR HABITACIÓN/TARIFA
                    // Both ends of the run are inclusive; a run from Monday to Friday touches five
                    // day records.
                    for (DateTime currentDate = pmsDataInfo.FromDate.Date; currentDate <= pmsDataInfo.ToDate.Date; currentDate = currentDate.AddDays(1))
                    {
                        // TryGetValue resets exportPMSInfo on each day, so a missing day always
                        // gets a fresh record.
                        listToExportPMS.TryGetValue(currentDate, out exportPMSInfo);
                        if (exportPMSInfo == null)
                        {
                            exportPMSInfo = CreateExportPMSInfo(currentDate, pmsDataInfo);
                            listToExportPMS.Add(currentDate, exportPMSInfo);
                        }

                        if (ExportAvailabilityConceptByChannel(pmsDataInfo))
                        {
                            // The value is converted by the base TransformAvailabilityValue and
                            // then parsed with int.Parse, which throws if the converted text is
                            // not an integer.
                            periodPMS = int.Parse(TransformAvailabilityValue(pmsDataInfo.ValuePMS, out periodPMS));
                            // When several inputs cover the same day, the lowest availability
                            // wins. Example: inputs of 5 then 3 leave 3; a later 7 does not change
                            // it.
                            if (exportPMSInfo.Availability == null || periodPMS < exportPMSInfo.Availability)
                                exportPMSInfo.Availability = periodPMS;
                        }
                        else if (ExportRestrictionsConceptByChannel(pmsDataInfo))
                        {
                            // Restriction merging is left to the base ProcessLOSRestrictions and
                            // ProcessCloseRestrictions. Both run on every restriction input.
                            ProcessLOSRestrictions(exportPMSInfo, pmsDataInfo);
                            ProcessCloseRestrictions(exportPMSInfo, pmsDataInfo);
                        }
                        else if (ExportPricesConceptByChannel(pmsDataInfo))
                        {
                            // A price input is applied when it has occupancy prices or is a
                            // delete. A non-delete input with an empty list leaves the day record
                            // unchanged.
                            if ((pmsDataInfo.ListOccupancyPrice != null && pmsDataInfo.ListOccupancyPrice.Any()) || pmsDataInfo.ExportElementAction == EExportElementAction.Delete)
                            {
                                // Tax flags and currency are always taken from the latest input.
                                // CreateGenericRateMessageType later reads them with .Value, so
                                // they must be set before a rate message is built.
                                exportPMSInfo.TaxIncluded = pmsDataInfo.PMSTaxIncluded;
                                exportPMSInfo.FixedTaxIncluded = pmsDataInfo.PMSFixedTaxIncluded;
                                exportPMSInfo.Currency = pmsDataInfo.ChannelCurrencyCode;
                                if (pmsDataInfo.ListOccupancyPrice != null && pmsDataInfo.ListOccupancyPrice.Any() && pmsDataInfo.ExportElementAction != EExportElementAction.Delete)
                                {
                                    List<OccupancyPrice> exportOccupancyPrices = new List<OccupancyPrice>();
                                    // The day's existing list is reused by reference, so prices
                                    // from earlier inputs for the same day stay in it and new ones
                                    // are appended.
                                    if (exportPMSInfo.Price != null)
                                        exportOccupancyPrices = exportPMSInfo.Price;

                                    // When extra adults are allowed but no ExtraAdult price was
                                    // sent, the Adult price with the highest count is retyped as
                                    // ExtraAdult. Example: Adult 1, 2, 3 becomes Adult 1, 2 plus
                                    // ExtraAdult 3. The change is made on the input's own list, so
                                    // on later days the Any check is already true and no second
                                    // entry is retyped.
                                    if (pmsDataInfo.ExtraAdults.HasValue && pmsDataInfo.ExtraAdults.Value && !pmsDataInfo.ListOccupancyPrice.Any(x => x.OcupancyType == EOcupancyType.ExtraAdult))
                                    {
                                        // Max runs only for elements already known to be Adult
                                        // because && short-circuits, so the inner Where is never
                                        // empty when Max is called.
                                        var maxAdultPrice = pmsDataInfo.ListOccupancyPrice.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == pmsDataInfo.ListOccupancyPrice.Where(z => z.OcupancyType == EOcupancyType.Adult).Max(y => y.OcupancyCount));
                                        if (maxAdultPrice != null)
                                        {
                                            maxAdultPrice.OcupancyType = EOcupancyType.ExtraAdult;
                                        }
                                    }

                                    // Same retyping for children: the Child price with the highest
                                    // count becomes the ExtraChild price when extra children are
                                    // allowed and none was sent.
                                    if (pmsDataInfo.ExtraChilds.HasValue && pmsDataInfo.ExtraChilds.Value && !pmsDataInfo.ListOccupancyPrice.Any(x => x.OcupancyType == EOcupancyType.ExtraChild))
                                    {
                                        var maxChildPrice = pmsDataInfo.ListOccupancyPrice.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Child && x.OcupancyCount == pmsDataInfo.ListOccupancyPrice.Where(z => z.OcupancyType == EOcupancyType.Child).Max(y => y.OcupancyCount));
                                        if (maxChildPrice != null)
                                        {
                                            maxChildPrice.OcupancyType = EOcupancyType.ExtraChild;
                                        }
                                    }

                                    List<OccupancyPrice> exportOccPricesByPeriod = new List<OccupancyPrice>();

                                    // New prices are merged in by type and count. A pair already
                                    // on the day keeps its earlier price, and only missing pairs
                                    // are appended. Example: existing Adult 2 = 100 and new Adult
                                    // 2 = 120 and Adult 3 = 150 leave Adult 2 = 100 and add Adult
                                    // 3 = 150.
                                    foreach (var newOccPrice in pmsDataInfo.ListOccupancyPrice)
                                    {
                                        OccupancyPrice occPriceEquivalent = null;
                                        foreach (var existingOccPrice in exportOccupancyPrices)
                                        {
                                            if (newOccPrice.OcupancyType == existingOccPrice.OcupancyType && newOccPrice.OcupancyCount == existingOccPrice.OcupancyCount)
                                            {
                                                occPriceEquivalent = existingOccPrice;
                                                break;
                                            }
                                        }
                                        if (occPriceEquivalent == null)
                                        {
                                            //ES POSIBLE QUE CON LA EXPORTACIÓN ANTERIOR SE ENVIEN MENOS OCUPACIONES QUE CON LA ACTUAL, SE ACUMULAN PERIODO A PERIODO PERO SÓLO SI NO SE EXPORTO VALOR PARA EL MISMO OCUPANCIP TYPE/COUNT
                                            exportOccPricesByPeriod.Add(newOccPrice);
                                        }
                                    }

                                    // The missing pairs are gathered first and appended only after
                                    // the scan, so the scan never runs over the list it is
                                    // extending.
                                    exportOccupancyPrices.AddRange(exportOccPricesByPeriod);
                                    exportPMSInfo.Price = exportOccupancyPrices;
                                }

                                // A delete marks the day only while it holds no prices. Once any
                                // prices were merged, the day keeps its earlier action, and a
                                // non-delete input sets its action only when prices exist.
                                if (pmsDataInfo.ExportElementAction == EExportElementAction.Delete)
                                {
                                    if (exportPMSInfo.Price == null || !exportPMSInfo.Price.Any())
                                        exportPMSInfo.ExportElementAction = pmsDataInfo.ExportElementAction;
                                }
                                else
                                {
                                    if (exportPMSInfo.Price != null && exportPMSInfo.Price.Any())
                                        exportPMSInfo.ExportElementAction = pmsDataInfo.ExportElementAction;
                                }

                                // The adult maximum only grows; a missing maximum counts as 0.
                                // Example: null then 3 gives 3, and a later 2 leaves 3. A null
                                // input maximum makes the comparison false.
                                if (pmsDataInfo.MaxAdults > (exportPMSInfo.MaxAdults ?? 0))
                                {
                                    exportPMSInfo.MaxAdults = pmsDataInfo.MaxAdults;
                                }

                                // The adult minimum only shrinks, but a missing minimum counts as
                                // 1. Example: with none stored, an input of 1 leaves it null
                                // because 1 < 1 is false, while an input of 0 stores 0.
                                if (pmsDataInfo.MinAdults < (exportPMSInfo.MinAdults ?? 1))
                                {
                                    exportPMSInfo.MinAdults = pmsDataInfo.MinAdults;
                                }
                                // The extra-adult flag can only be switched on here; a later false
                                // or null input never clears it.
                                if (pmsDataInfo.ExtraAdults.HasValue && pmsDataInfo.ExtraAdults.Value)
                                {
                                    exportPMSInfo.ExtraAdults = pmsDataInfo.ExtraAdults;
                                }
                                // Child minimum follows the adult rule: a missing minimum counts
                                // as 1, so only inputs below 1 are stored on a day that has none.
                                if (pmsDataInfo.MinChilds < (exportPMSInfo.MinChilds ?? 1))
                                {
                                    exportPMSInfo.MinChilds = pmsDataInfo.MinChilds;
                                }
                                // Child maximum only grows; a missing maximum counts as 0.
                                if (pmsDataInfo.MaxChilds > (exportPMSInfo.MaxChilds ?? 0))
                                {
                                    exportPMSInfo.MaxChilds = pmsDataInfo.MaxChilds;
                                }
                                // As with adults, the extra-child flag is only ever switched on.
                                if (pmsDataInfo.ExtraChilds.HasValue && pmsDataInfo.ExtraChilds.Value)
                                {
                                    exportPMSInfo.ExtraChilds = pmsDataInfo.ExtraChilds;
                                }
                            }
                        }
                    }
                    // Every accepted run adds one DataToExport entry, whatever concept it carried
                    // and whether or not it changed a day record.
                    DataToExport.Add(new ChannelDataToExport()
                    {
                        ElemenType = pmsDataInfo.ElemenType,
                        ParticularElementMessage = pmsDataInfo
                    });
                    #endregion
                }
            }

        }
        #endregion

        #region Build Generic Messages

        #region Availability & Restriction & Price
        /// <summary>
        /// Builds a restriction AvailStatusMessage for one period: all seven days on, start and end
        /// from the period, InvCode from the room, and RatePlanCode from the rate or else the
        /// package. The TPA mapping extension is added when any of the checked PMS codes is
        /// non-empty. All mapping codes, including empty ones, are copied into it. The Agency code
        /// is copied but does not on its own trigger the extension.
        /// </summary>
        private AvailStatusMessageType CreateGenericAvailStatusMessageTypeByRestrictions(ExportPMSInfo gcPMSInfo)
        {
            var exportPMSInfo = (ExportPMSInfoMappingsOnChannelSide)gcPMSInfo;
            var availStatus = new AvailStatusMessageType();
            availStatus.StatusApplicationControl = new StatusApplicationControlType()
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

            // FromDate and ToDate must be set on the period record, since .Value throws on a null
            // date.
            availStatus.StatusApplicationControl.Start = gcPMSInfo.FromDate.Value;
            availStatus.StatusApplicationControl.End = gcPMSInfo.ToDate.Value;
            if (!string.IsNullOrEmpty(gcPMSInfo.Room))
                availStatus.StatusApplicationControl.InvCode = gcPMSInfo.Room;
            // Example: an empty Rate with Package "P1" sends RatePlanCode "P1"; with neither set,
            // RatePlanCode stays unset.
            if (!string.IsNullOrEmpty(exportPMSInfo.Rate) || !string.IsNullOrEmpty(exportPMSInfo.Package))
                availStatus.StatusApplicationControl.RatePlanCode = !string.IsNullOrEmpty(exportPMSInfo.Rate) ? exportPMSInfo.Rate : exportPMSInfo.Package;
            List<object> itemsList = new List<object>();
            if (!string.IsNullOrEmpty(exportPMSInfo.Allotment) || !string.IsNullOrEmpty(exportPMSInfo.VirtualAvailabilityProjection) || !string.IsNullOrEmpty(exportPMSInfo.Entity) || !string.IsNullOrEmpty(exportPMSInfo.Operator)
                    || !string.IsNullOrEmpty(exportPMSInfo.Package) || !string.IsNullOrEmpty(exportPMSInfo.Section) || !string.IsNullOrEmpty(exportPMSInfo.Service) || !string.IsNullOrEmpty(exportPMSInfo.MealPlan))
            {                
                availStatus.StatusApplicationControl.TPA_Extensions = new TPA_ExtensionsType();
                List<object> tpA_ExtensionsItemList = new List<object>();
                // The mapping is tagged with the base TPAMAPPINGID and holds exactly one
                // PMSStatusApplication item.
                TPAMapping tpaMapping = new TPAMapping() { ID = TPAMAPPINGID };
                PMSStatusApplication sttsAppPMS = new PMSStatusApplication()
                {
                    EntityCode = exportPMSInfo.Entity,
                    AgencyCode = exportPMSInfo.Agency,
                    OperatorCode = exportPMSInfo.Operator,
                    AllotmentCode = exportPMSInfo.Allotment,
                    VirtualAvailabilityProjectionCode = exportPMSInfo.VirtualAvailabilityProjection,
                    PackageCode = exportPMSInfo.Package,
                    SectionCode = exportPMSInfo.Section,
                    ServiceCode = exportPMSInfo.Service
                };
                if (!string.IsNullOrEmpty(exportPMSInfo.MealPlan))
                {
                    sttsAppPMS.MealPlanCodeSpecified = true;
                    // MealPlan holds a number that is shifted down by one to pick the PMSRatePlans
                    // value. Example: "3" selects the enum member whose underlying value is 2.
                    // Non-numeric text makes int.Parse throw.
                    sttsAppPMS.MealPlanCode = (PMSRatePlans)Enum.ToObject(typeof(PMSRatePlans), (int.Parse(exportPMSInfo.MealPlan) - 1));
                }                
                itemsList.Add(sttsAppPMS);
                tpaMapping.Items = itemsList.ToArray();
                tpA_ExtensionsItemList.Add(tpaMapping);
                availStatus.StatusApplicationControl.TPA_Extensions.Items = tpA_ExtensionsItemList.ToArray();
            }
            return availStatus;
        }

        /// <summary>
        /// Builds the AvailStatusMessage used for availability quantities. It has the same shape as
        /// the restriction version, but each mapping code is copied only when non-empty, so empty
        /// codes stay null and XmlSerializer leaves them out of the XML.
        /// </summary>
        private AvailStatusMessageType CreateGenericAvailStatusMessageType(ExportPMSInfo gcPMSInfo)
        {
            var exportPMSInfo = (ExportPMSInfoMappingsOnChannelSide)gcPMSInfo;
            var availStatus = new AvailStatusMessageType();
            availStatus.StatusApplicationControl = new StatusApplicationControlType()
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

            availStatus.StatusApplicationControl.Start = gcPMSInfo.FromDate.Value;
            availStatus.StatusApplicationControl.End = gcPMSInfo.ToDate.Value;
            if (!string.IsNullOrEmpty(gcPMSInfo.Room))
                availStatus.StatusApplicationControl.InvCode = gcPMSInfo.Room;
            if (!string.IsNullOrEmpty(exportPMSInfo.Rate) || !string.IsNullOrEmpty(exportPMSInfo.Package))
                availStatus.StatusApplicationControl.RatePlanCode = !string.IsNullOrEmpty(exportPMSInfo.Rate) ? exportPMSInfo.Rate : exportPMSInfo.Package;
            List<object> itemsList = new List<object>();
            // Same trigger list as the restriction version: Agency is copied below when set but is
            // not one of the codes that create the extension.
            if (!string.IsNullOrEmpty(exportPMSInfo.Allotment) || !string.IsNullOrEmpty(exportPMSInfo.VirtualAvailabilityProjection) || !string.IsNullOrEmpty(exportPMSInfo.Entity) || !string.IsNullOrEmpty(exportPMSInfo.Operator)
                    || !string.IsNullOrEmpty(exportPMSInfo.Package) || !string.IsNullOrEmpty(exportPMSInfo.Section) || !string.IsNullOrEmpty(exportPMSInfo.Service) || !string.IsNullOrEmpty(exportPMSInfo.MealPlan))
            {                
                availStatus.StatusApplicationControl.TPA_Extensions = new TPA_ExtensionsType();
                List<object> tpA_ExtensionsItemList = new List<object>();
                TPAMapping tpaMapping = new TPAMapping() { ID = TPAMAPPINGID };
                PMSStatusApplication sttsAppPMS = new PMSStatusApplication();                
                if (!string.IsNullOrEmpty(exportPMSInfo.Allotment))
                {
                    sttsAppPMS.AllotmentCode = exportPMSInfo.Allotment;
                }
                if (!string.IsNullOrEmpty(exportPMSInfo.VirtualAvailabilityProjection))
                {
                    sttsAppPMS.VirtualAvailabilityProjectionCode = exportPMSInfo.VirtualAvailabilityProjection;
                }
                if (!string.IsNullOrEmpty(exportPMSInfo.Entity))
                {
                    sttsAppPMS.EntityCode = exportPMSInfo.Entity;
                }
                if (!string.IsNullOrEmpty(exportPMSInfo.Agency))
                {
                    sttsAppPMS.AgencyCode = exportPMSInfo.Agency;
                }
                if (!string.IsNullOrEmpty(exportPMSInfo.Operator))
                {
                    sttsAppPMS.OperatorCode = exportPMSInfo.Operator;
                }
                if (!string.IsNullOrEmpty(exportPMSInfo.Package))
                {
                    sttsAppPMS.PackageCode = exportPMSInfo.Package;
                }
                if (!string.IsNullOrEmpty(exportPMSInfo.Section))
                {
                    sttsAppPMS.SectionCode = exportPMSInfo.Section;
                }
                if (!string.IsNullOrEmpty(exportPMSInfo.Service))
                {
                    sttsAppPMS.ServiceCode = exportPMSInfo.Service;
                }
                if (!string.IsNullOrEmpty(exportPMSInfo.MealPlan))
                {
                    sttsAppPMS.MealPlanCodeSpecified = true;
                    // Same one-off shift as in the restriction version: MealPlan "1" maps to the
                    // PMSRatePlans member with underlying value 0.
                    sttsAppPMS.MealPlanCode = (PMSRatePlans)Enum.ToObject(typeof(PMSRatePlans), (int.Parse(exportPMSInfo.MealPlan) - 1));
                }
                itemsList.Add(sttsAppPMS);
                tpaMapping.Items = itemsList.ToArray();
                tpA_ExtensionsItemList.Add(tpaMapping);
                availStatus.StatusApplicationControl.TPA_Extensions.Items = tpA_ExtensionsItemList.ToArray();
            }
            return availStatus;
        }
        #endregion

        #region Availability & Restriction
        /// <summary>
        /// Adds restriction data to the grouped AvailStatusMessage lists. The outer key is the
        /// item's AvailStatusRoomKey, plus the period key when periods are used; the inner key is
        /// AvailStatusMessageKey. For close concepts an existing message is reused only if it has
        /// no RestrictionStatus yet. For LOS concepts the first message in the list is reused.
        /// Otherwise a new one is created. SendParticularData calls this after
        /// IncludeQuantityPeriods, for closed, arrival, departure, min LOS and max LOS in that
        /// order, so the reuse depends on that order.
        /// </summary>
        private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<AvailStatusMessageType>> roomAvailByService = null;
            List<AvailStatusMessageType> availabilityXmlMsgByRoomRate = null;
            AvailStatusMessageType generatedAvailabilityMessageType = null;
            var auxAvailStatusRoomKey = string.Empty;

            foreach (var item in elementPMSByPeriod)
            {
                auxAvailStatusRoomKey = item.AvailStatusRoomKey;
                // The period key from the base GetExportPeriodKey, based on FromDate, is appended
                // with "|". Items in different periods thus fall into different outer groups, and
                // SendParticularData never packs two outer groups into the same request.
                if (exportPeriodList != null)
                    auxAvailStatusRoomKey = item.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, item.FromDate.Value);

                // TryGetValue sets the out value to null on a miss, so the group from the previous
                // item is never reused by accident.
                availStatusMessagesByRoomRate.TryGetValue(auxAvailStatusRoomKey, out roomAvailByService);
                if (roomAvailByService == null)
                {
                    roomAvailByService = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(auxAvailStatusRoomKey, roomAvailByService);
                }

                roomAvailByService.TryGetValue(item.AvailStatusMessageKey, out availabilityXmlMsgByRoomRate);
                if (availabilityXmlMsgByRoomRate == null)
                {
                    availabilityXmlMsgByRoomRate = new List<AvailStatusMessageType>();
                    roomAvailByService.Add(item.AvailStatusMessageKey, availabilityXmlMsgByRoomRate);
                }

                // Reset per item; otherwise the message found for the previous item would be kept
                // when this list has nothing reusable.
                generatedAvailabilityMessageType = null;
                foreach (var existAvailMessage in availabilityXmlMsgByRoomRate)
                {
                    switch (exportConcept)
                    {
                        case EDataUpdateType.RPClosed:
                        case EDataUpdateType.RPArriveClosed:
                        case EDataUpdateType.RPDepartureClosed:

                            // Only messages with no restriction status can take a close
                            // restriction. A quantity message created under the same keys by
                            // IncludeQuantityPeriods qualifies, as does a LOS-only message. A
                            // message already holding a close status is skipped, so each close
                            // type lands on a different message.
                            if (existAvailMessage.RestrictionStatus == null)
                                generatedAvailabilityMessageType = existAvailMessage;
                            break;

                        case EDataUpdateType.RPArriveMinNights:
                        case EDataUpdateType.RPArriveMaxNights:

                            // LOS values are always added to the first message in the list,
                            // whatever it already holds, so they are appended next to existing
                            // content.
                            generatedAvailabilityMessageType = existAvailMessage;
                            break;
                    }

                    if (generatedAvailabilityMessageType != null)
                        break;
                }

                // Nothing reusable was found, so a new restriction message is created and kept in
                // the group for later concepts to reuse.
                if (generatedAvailabilityMessageType == null)
                {
                    generatedAvailabilityMessageType = CreateGenericAvailStatusMessageTypeByRestrictions(item);
                    availabilityXmlMsgByRoomRate.Add(generatedAvailabilityMessageType);
                }

                // Room-type concepts make no change; they only pass through the find-or-create
                // step above.
                switch (exportConcept)
                {
                    case EDataUpdateType.RTInventory:
                    case EDataUpdateType.RTOccupancy:
                    case EDataUpdateType.RTBlockQuantity:
                        continue;

                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:

                        // A new RestrictionStatus object is assigned, replacing any status already
                        // on a reused message.
                        generatedAvailabilityMessageType.RestrictionStatus = new AvailStatusMessageTypeRestrictionStatus()
                        {
                            StatusSpecified = true
                        };
                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            generatedAvailabilityMessageType.RestrictionStatus.RestrictionSpecified = true;
                            generatedAvailabilityMessageType.RestrictionStatus.Restriction = RatePlanTypeRestrictionStatusRestriction.Master;
                            // Close.Value must be present; SendParticularData passes only days
                            // with Close.HasValue for this concept, and likewise for CloseArrival
                            // and CloseDeparture below.
                            generatedAvailabilityMessageType.RestrictionStatus.Status = item.Close.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            generatedAvailabilityMessageType.RestrictionStatus.RestrictionSpecified = true;
                            generatedAvailabilityMessageType.RestrictionStatus.Restriction = RatePlanTypeRestrictionStatusRestriction.Arrival;
                            generatedAvailabilityMessageType.RestrictionStatus.Status = item.CloseArrival.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            generatedAvailabilityMessageType.RestrictionStatus.RestrictionSpecified = true;
                            generatedAvailabilityMessageType.RestrictionStatus.Restriction = RatePlanTypeRestrictionStatusRestriction.Departure;
                            generatedAvailabilityMessageType.RestrictionStatus.Status = item.CloseDeparture.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        continue;

                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:

                        // A reused message may already hold LOS entries. The array is copied into
                        // a list, the new entry is appended, and the array is rebuilt, so earlier
                        // min and max values are kept.
                        if (generatedAvailabilityMessageType.LengthsOfStay == null)
                        {
                            generatedAvailabilityMessageType.LengthsOfStay = new LengthsOfStayType();
                        }
                        var existLOSElements = new List<LengthsOfStayTypeLengthOfStay>();
                        if (generatedAvailabilityMessageType.LengthsOfStay.LengthOfStay != null && generatedAvailabilityMessageType.LengthsOfStay.LengthOfStay.Any())
                            existLOSElements = generatedAvailabilityMessageType.LengthsOfStay.LengthOfStay.ToList();

                        var newLOS = new LengthsOfStayTypeLengthOfStay()
                        {
                            MinMaxMessageTypeSpecified = true,
                            TimeUnitSpecified = true,
                            TimeUnit = TimeUnitType.Day
                        };
                        existLOSElements.Add(newLOS);

                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // Null or 1 is sent as "1", any other minimum as its number. Example:
                            // ArrivalMinLOS 3 sends SetMinLOS with Time "3".
                            newLOS.Time = item.ArrivalMinLOS != null && item.ArrivalMinLOS.Value != 1 ? item.ArrivalMinLOS.Value.ToString() : "1";
                            newLOS.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS;
                        }
                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            // Null or the base DEFAULTMAXLOS value is sent as "0"; any other
                            // maximum is sent as its number with SetMaxLOS.
                            newLOS.Time = item.ArrivalMaxLOS != null && item.ArrivalMaxLOS.Value != DEFAULTMAXLOS ? item.ArrivalMaxLOS.Value.ToString() : "0";
                            newLOS.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS;
                        }
                        generatedAvailabilityMessageType.LengthsOfStay.LengthOfStay = existLOSElements.ToArray();
                        continue;
                }
            }
        }

        /// <summary>
        /// Adds one new AvailStatusMessage per availability period, in the same two-level grouping
        /// used for restrictions. Quantity messages are never merged with each other; a following
        /// restriction pass may write a close status onto them.
        /// </summary>
        private void IncludeQuantityPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<AvailStatusMessageType>> roomAvailByService = null;
            List<AvailStatusMessageType> availabilityXmlMsgByRoomRate = null;
            AvailStatusMessageType generatedAvailabilityMessageType = null;
            var auxAvailStatusRoomKey = string.Empty;

            foreach (var item in quantityByPeriod)
            {
                auxAvailStatusRoomKey = item.AvailStatusRoomKey;
                if (exportPeriodList != null)
                    auxAvailStatusRoomKey = item.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, item.FromDate.Value);

                availStatusMessagesByRoomRate.TryGetValue(auxAvailStatusRoomKey, out roomAvailByService);
                if (roomAvailByService == null)
                {
                    roomAvailByService = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(auxAvailStatusRoomKey, roomAvailByService);
                }

                roomAvailByService.TryGetValue(item.AvailStatusMessageKey, out availabilityXmlMsgByRoomRate);
                if (availabilityXmlMsgByRoomRate == null)
                {
                    availabilityXmlMsgByRoomRate = new List<AvailStatusMessageType>();
                    roomAvailByService.Add(item.AvailStatusMessageKey, availabilityXmlMsgByRoomRate);
                }

                //A este punto el item de la lista a esportar debe estar en modo checkeado, es decir, en mode AND
                generatedAvailabilityMessageType = CreateGenericAvailStatusMessageType(item);

                // When Availability has a value it goes out as a SetLimit booking limit. Example:
                // Availability 4 gives BookingLimit "4".
                if (item.Availability.HasValue)
                {
                    generatedAvailabilityMessageType.BookingLimitMessageTypeSpecified = true;
                    generatedAvailabilityMessageType.BookingLimitMessageType = AvailStatusMessageTypeBookingLimitMessageType.SetLimit;
                    generatedAvailabilityMessageType.BookingLimit = item.Availability.Value.ToString();
                }

                availabilityXmlMsgByRoomRate.Add(generatedAvailabilityMessageType);
            }
        }
        #endregion

        #region Availability
        /// <summary>
        /// Creates an empty availability request for the hotel and returns a fresh message GUID.
        /// The EchoToken joins the export process id and that GUID in hex with " - ".
        /// SendParticularData uses the token as the request's MessageIdentifier and as its key in
        /// ExternalRequestListByIdentifier; the new GUID on each call keeps those keys apart.
        /// </summary>
        protected OTA_HotelAvailNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            var availabilityDocument = new OTA_HotelAvailNotifRQ();
            
            availabilityDocument.Version = 2.0M;
            channelMessageId = Guid.NewGuid();
            availabilityDocument.EchoToken = this.ExportMessageInformation.ExportProcessID.ToHex()
                + " - " + channelMessageId.ToHex();
            availabilityDocument.TimeStampSpecified = true;
            availabilityDocument.TimeStamp = DateTime.UtcNow;
            availabilityDocument.AvailStatusMessages = new OTA_HotelAvailNotifRQAvailStatusMessages();
            availabilityDocument.AvailStatusMessages.ChainCode = this._hotel.ChannelHotelChainCode;
            availabilityDocument.AvailStatusMessages.ChainName = this._hotel.ChannelHotelChainName;
            availabilityDocument.AvailStatusMessages.HotelCode = this._hotel.ChannelHotelCode;
            availabilityDocument.AvailStatusMessages.HotelName = this._hotel.ChannelHotelName;

            return availabilityDocument;
        }

        #endregion

        #region Price
        /// <summary>
        /// Age qualifying code sent for adult amounts in BaseByGuestAmt and AdditionalGuestAmount.
        /// It is virtual, so a derived channel can replace it.
        /// </summary>
        protected virtual string ADULTCODE { get { return "10"; } }

        /// <summary>
        /// Age qualifying code sent for child amounts in the same elements; also virtual.
        /// </summary>
        protected virtual string CHILDCODE { get { return "8"; } }

        protected virtual string BABYCODE { get { return "7"; } }

        /// <summary>
        /// Builds one RatePlan element for a price period. It is marked Remove when the period is a
        /// delete and Overlay otherwise, and has a single daily Rate for the room with all seven
        /// days on. When prices are present and the period is not a delete, BaseByGuestAmt entries
        /// are written for each adult and child count in range, AdditionalGuestAmounts for extra
        /// guests, and a TPA mapping extension. A delete produces the header and empty Rate only.
        /// </summary>
        private HotelRatePlanType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            var exportPMSInfo = (ExportPMSInfoMappingsOnChannelSide)chPMSInfo;
            var rateMessage = new HotelRatePlanType();

            var firstDate = DateTime.Today.Date;

            // Start and End are cut to whole dates; RatePlanCode prefers the rate and falls back
            // to the package, as in the availability messages.
            rateMessage.Start = chPMSInfo.FromDate.Value.Date;
            rateMessage.End = chPMSInfo.ToDate.Value.Date;
            rateMessage.CurrencyCode = chPMSInfo.Currency;
            rateMessage.RatePlanCode = !string.IsNullOrEmpty(exportPMSInfo.Rate) ? exportPMSInfo.Rate : exportPMSInfo.Package;
            rateMessage.RatePlanNotifTypeSpecified = true;
            rateMessage.RatePlanNotifType = chPMSInfo.ExportElementAction == EExportElementAction.Delete ? HotelRatePlanTypeRatePlanNotifType.Remove : HotelRatePlanTypeRatePlanNotifType.Overlay;

            rateMessage.Rates = new HotelRatePlanTypeRate[1];
            rateMessage.Rates[0] = new HotelRatePlanTypeRate();
            rateMessage.Rates[0].RateTimeUnitSpecified = true;
            rateMessage.Rates[0].RateTimeUnit = TimeUnitType.Day;
            rateMessage.Rates[0].UnitMultiplier = "1";
            rateMessage.Rates[0].InvCode = chPMSInfo.Room;
            rateMessage.Rates[0].CurrencyCode = chPMSInfo.Currency;
            rateMessage.Rates[0].MonSpecified = true;
            rateMessage.Rates[0].Mon = true;
            rateMessage.Rates[0].TueSpecified = true;
            rateMessage.Rates[0].Tue = true;
            rateMessage.Rates[0].WedsSpecified = true;
            rateMessage.Rates[0].Weds = true;
            rateMessage.Rates[0].ThurSpecified = true;
            rateMessage.Rates[0].Thur = true;
            rateMessage.Rates[0].FriSpecified = true;
            rateMessage.Rates[0].Fri = true;
            rateMessage.Rates[0].SatSpecified = true;
            rateMessage.Rates[0].Sat = true;
            rateMessage.Rates[0].SunSpecified = true;
            rateMessage.Rates[0].Sun = true;

            List<object> rateTPAObjects = null;

            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && chPMSInfo.ExportElementAction != EExportElementAction.Delete)
            {
                var baseByGuestList = new List<RateUploadTypeBaseByGuestAmt>();
                RateUploadTypeBaseByGuestAmt baseByGuest = null;
                var minAdults = 0;

                // The adult range starts from the lowest and highest Adult counts that have
                // prices, or 0 when there are none.
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                    minAdults = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Min(y => y.OcupancyCount);

                // The configured minimum and maximum can widen the range, but only when the hotel
                // has a FillAdultPrice. Example: prices for Adult 2 and 3, MaxAdults 4 and a fill
                // price of 50 give counts 2 to 4, with count 4 sent at 50. Without a fill price
                // the range stays 2 to 3.
                if (chPMSInfo.MinAdults.HasValue && chPMSInfo.MinAdults.Value < minAdults && _hotel.FillAdultPrice.HasValue)
                    minAdults = chPMSInfo.MinAdults.Value;

                var maxAdults = 0;
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                    maxAdults = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Max(y => y.OcupancyCount);

                if (chPMSInfo.MaxAdults.HasValue && chPMSInfo.MaxAdults.Value > maxAdults && _hotel.FillAdultPrice.HasValue)
                    maxAdults = chPMSInfo.MaxAdults.Value;

                var ocPA = 0;
                OccupancyPrice priceOccupancyForPeriod = null;

                // No amounts are written when the upper bound is 0, or when it is below the lower
                // bound.
                if (maxAdults > 0 && maxAdults >= minAdults) //maxAdults >= minAdults SÓLO SI MAXIMO PECIFICADO
                {
                    ocPA = minAdults;
                    while (ocPA <= maxAdults)
                    {
                        // FirstOrDefault runs immediately, so the lambda reads the current ocPA
                        // before the increment below.
                        priceOccupancyForPeriod = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == ocPA);

                        // Counts with no price are skipped unless a fill price exists. Example:
                        // prices for Adult 1 and 3 without a fill price give BaseByGuestAmt for 1
                        // and 3 only.
                        if (priceOccupancyForPeriod != null || _hotel.FillAdultPrice.HasValue)
                        {
                            baseByGuest = new RateUploadTypeBaseByGuestAmt();
                            baseByGuestList.Add(baseByGuest);

                            baseByGuest.CurrencyCode = chPMSInfo.Currency;
                            baseByGuest.AmountAfterTaxSpecified = true;
                            baseByGuest.AmountBeforeTaxSpecified = true;
                            baseByGuest.NumberOfGuests = ocPA.ToString();
                            baseByGuest.AgeQualifyingCode = ADULTCODE;
                            if (priceOccupancyForPeriod != null)
                            {
                                // TaxIncluded and FixedTaxIncluded are read with .Value and must
                                // be set; BuilParticularMessage sets both for every price input.
                                // The before-tax amount is PriceBeforeTax, plus FixedTax when
                                // fixed taxes are included.
                                baseByGuest.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? priceOccupancyForPeriod.PriceBeforeTax + priceOccupancyForPeriod.FixedTax : priceOccupancyForPeriod.PriceBeforeTax;
                                // The after-tax amount uses Price when taxes are included and
                                // PriceBeforeTax otherwise, adding FixedTax when fixed taxes are
                                // included. Example: TaxIncluded and FixedTaxIncluded with Price
                                // 110 and FixedTax 2 give 112. With both flags false the after-tax
                                // amount equals the before-tax amount.
                                baseByGuest.AmountAfterTax = chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? priceOccupancyForPeriod.Price + priceOccupancyForPeriod.FixedTax : priceOccupancyForPeriod.Price) : (chPMSInfo.FixedTaxIncluded.Value ? (priceOccupancyForPeriod.PriceBeforeTax + priceOccupancyForPeriod.FixedTax) : priceOccupancyForPeriod.PriceBeforeTax);
                            }
                            else
                            {
                                // Filled counts send the same fill price as both before-tax and
                                // after-tax amount.
                                baseByGuest.AmountBeforeTax = _hotel.FillAdultPrice.Value;
                                baseByGuest.AmountAfterTax = _hotel.FillAdultPrice.Value;
                            }
                        }
                        ocPA++;
                    }
                }

                // Children follow the adult rules with FillChildPrice. Example: no Child prices,
                // MaxChilds 2 and a fill price give counts 0, 1 and 2, because the lower bound
                // stays at 0 when no Child price exists.
                var minChilds = 0;
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Any())
                    minChilds = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Min(y => y.OcupancyCount);

                if (chPMSInfo.MinChilds.HasValue && chPMSInfo.MinChilds.Value < minChilds && _hotel.FillChildPrice.HasValue)
                    minChilds = chPMSInfo.MinChilds.Value;

                var maxChilds = 0;
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Any())
                    maxChilds = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Max(y => y.OcupancyCount);

                if (chPMSInfo.MaxChilds.HasValue && chPMSInfo.MaxChilds.Value > maxChilds && _hotel.FillChildPrice.HasValue)
                    maxChilds = chPMSInfo.MaxChilds.Value;

                if (maxChilds > 0 && maxChilds >= minChilds) //maxChilds >= minChilds SÓLO SI MAXIMO PECIFICADO
                {
                    ocPA = minChilds;
                    while (ocPA <= maxChilds)
                    {
                        priceOccupancyForPeriod = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Child && x.OcupancyCount == ocPA);

                        if (priceOccupancyForPeriod != null || _hotel.FillChildPrice.HasValue)
                        {
                            baseByGuest = new RateUploadTypeBaseByGuestAmt();
                            baseByGuestList.Add(baseByGuest);

                            baseByGuest.CurrencyCode = chPMSInfo.Currency;
                            baseByGuest.AmountAfterTaxSpecified = true;
                            baseByGuest.AmountBeforeTaxSpecified = true;
                            baseByGuest.NumberOfGuests = ocPA.ToString();
                            baseByGuest.AgeQualifyingCode = CHILDCODE;
                            if (priceOccupancyForPeriod != null)
                            {
                                baseByGuest.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? priceOccupancyForPeriod.PriceBeforeTax + priceOccupancyForPeriod.FixedTax : priceOccupancyForPeriod.PriceBeforeTax;
                                baseByGuest.AmountAfterTax = chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? priceOccupancyForPeriod.Price + priceOccupancyForPeriod.FixedTax : priceOccupancyForPeriod.Price) : (chPMSInfo.FixedTaxIncluded.Value ? (priceOccupancyForPeriod.PriceBeforeTax + priceOccupancyForPeriod.FixedTax) : priceOccupancyForPeriod.PriceBeforeTax);
                            }
                            else
                            {
                                baseByGuest.AmountBeforeTax = _hotel.FillChildPrice.Value;
                                baseByGuest.AmountAfterTax = _hotel.FillChildPrice.Value;
                            }
                        }
                        ocPA++;
                    }
                }

                // Extra adult amounts are added first, then extra child amounts, and they are
                // serialized in that order.
                var additionalPrices = new List<RateUploadTypeAdditionalGuestAmount>();
                this.FillExtraElement(chPMSInfo, additionalPrices, EOcupancyType.ExtraAdult);
                this.FillExtraElement(chPMSInfo, additionalPrices, EOcupancyType.ExtraChild);

                // Each array is set only when it has entries, so an empty collection leaves the
                // element out of the XML.
                if (baseByGuestList.Any())
                    rateMessage.Rates[0].BaseByGuestAmts = baseByGuestList.ToArray();
                if (additionalPrices.Any())
                    rateMessage.Rates[0].AdditionalGuestAmounts = additionalPrices.ToArray();

                // Unlike the availability messages, every priced rate gets the TPA mapping
                // extension, even when all mapping codes are empty; section and service codes are
                // not included here.
                rateMessage.Rates[0].TPA_Extensions = new TPA_ExtensionsType();
                rateTPAObjects = new List<object>();

                var tpaMapping = new TPAMapping() { ID = TPAMAPPINGID };
                var itemTPAMappingsList = new List<object>();

                var pmsStatusApPms = new PMSStatusApplication()
                {
                    AllotmentCode = exportPMSInfo.Allotment,
                    VirtualAvailabilityProjectionCode = exportPMSInfo.VirtualAvailabilityProjection,
                    EntityCode = exportPMSInfo.Entity,
                    AgencyCode = exportPMSInfo.Agency,
                    OperatorCode = exportPMSInfo.Operator,
                    PackageCode = exportPMSInfo.Package
                };
                if (!string.IsNullOrEmpty(exportPMSInfo.MealPlan))
                {
                    pmsStatusApPms.MealPlanCodeSpecified = true;
                    // Same one-off MealPlan shift as in the availability messages; non-numeric
                    // text throws.
                    pmsStatusApPms.MealPlanCode = (PMSRatePlans)Enum.ToObject(typeof(PMSRatePlans), (int.Parse(exportPMSInfo.MealPlan) - 1));
                }                
                itemTPAMappingsList.Add(pmsStatusApPms);
                tpaMapping.Items = itemTPAMappingsList.ToArray();
                rateTPAObjects.Add(tpaMapping);

                rateMessage.Rates[0].TPA_Extensions.Items = rateTPAObjects.ToArray();
            }

            return rateMessage;
        }

        /// <summary>
        /// Adds one AdditionalGuestAmount for each Extra price of the requested kind. The amount,
        /// tax and fixed tax are differences against the regular price of the same guest type at
        /// one guest fewer. Example: Adult 2 at 100 and ExtraAdult 3 at 130 give Amount 30 with
        /// MaxAdditionalGuests "3". The caller must pass a non-null Price list;
        /// CreateGenericRateMessageType calls this only inside its Price != null branch.
        /// </summary>
        protected void FillExtraElement(ExportPMSInfo chPMSInfo, List<RateUploadTypeAdditionalGuestAmount> additionalPrices, EOcupancyType extraOccupancyType)
        {
            // The base price is looked up on the regular type matching the extra type: Adult for
            // ExtraAdult, Child for ExtraChild.
            var occupancyType = extraOccupancyType == EOcupancyType.ExtraAdult ? EOcupancyType.Adult : EOcupancyType.Child;
            foreach (var occPriceElement in chPMSInfo.Price.Where(x => x.OcupancyType == extraOccupancyType))
            {
                OccupancyPrice priceElementByNight = null;

                var additionalGuestAmmount = new RateUploadTypeAdditionalGuestAmount();
                additionalGuestAmmount.CurrencyCode = chPMSInfo.Currency;
                additionalGuestAmmount.AgeQualifyingCode = extraOccupancyType == EOcupancyType.ExtraAdult ? ADULTCODE : CHILDCODE;
                // MaxAdditionalGuests carries the extra price's own occupancy count, which for a
                // retyped price is the highest count of that guest type.
                additionalGuestAmmount.MaxAdditionalGuests = occPriceElement.OcupancyCount.ToString();
                additionalGuestAmmount.AmountSpecified = true;

                

                // For a count of 1, or when no regular price exists at one guest fewer, the base
                // stays 0 and the full extra price is sent.
                if (occPriceElement.OcupancyCount > 1)
                {
                    priceElementByNight = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == occPriceElement.OcupancyCount - 1);
                }
                decimal basePriceElementByNight = 0;
                if (priceElementByNight != null)
                {
                    // The base price uses the same tax selection as the amount below, so both
                    // sides of the difference are measured alike.
                    basePriceElementByNight = chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? priceElementByNight.Price + priceElementByNight.FixedTax : priceElementByNight.Price) : (chPMSInfo.FixedTaxIncluded.Value ? (priceElementByNight.PriceBeforeTax + priceElementByNight.FixedTax) : priceElementByNight.PriceBeforeTax);
                }

                additionalGuestAmmount.Amount = (chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? occPriceElement.Price + occPriceElement.FixedTax : occPriceElement.Price) : (chPMSInfo.FixedTaxIncluded.Value ? (occPriceElement.PriceBeforeTax + occPriceElement.FixedTax) : occPriceElement.PriceBeforeTax)) - basePriceElementByNight;

                // A Taxes element is added only when taxes are included. Its amount is the tax
                // difference between the two prices, and its decimal places come from the extra
                // price.
                if (chPMSInfo.TaxIncluded.HasValue && chPMSInfo.TaxIncluded.Value)
                {
                    additionalGuestAmmount.Taxes = new TaxesType();
                    additionalGuestAmmount.Taxes.Tax = new TaxType[] {new TaxType()
                    {
                        Amount = occPriceElement.Tax - (priceElementByNight != null ? priceElementByNight.Tax : 0),
                        AmountSpecified = true,
                        CurrencyCode = chPMSInfo.Currency,
                        DecimalPlaces = occPriceElement.DecimalPlaces.ToString()
                    }};
                }
                // When fixed taxes are included, their difference is sent as a FixedTaxes item
                // inside the element's TPA extensions.
                if (chPMSInfo.FixedTaxIncluded.HasValue && chPMSInfo.FixedTaxIncluded.Value)
                {
                    additionalGuestAmmount.TPA_Extensions = new TPA_ExtensionsType();
                    var extensionsList = new List<object>();
                    extensionsList.Add(new FixedTaxes()
                    {
                        AmountSpecified = true,
                        Amount = occPriceElement.FixedTax - (priceElementByNight != null ? priceElementByNight.FixedTax : 0),
                        CurrencyCode = chPMSInfo.Currency
                    });
                    additionalGuestAmmount.TPA_Extensions.Items = extensionsList.ToArray();
                }

                additionalPrices.Add(additionalGuestAmmount);
            }
        }

        /// <summary>
        /// Groups RatePlan elements the way availability is grouped: outer key AvailStatusRateKey,
        /// plus the period key when prices use periods; inner key AvailStatusRegimenMessageKey.
        /// Every period item gets its own new RatePlan element; nothing is merged here.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> rateMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<HotelRatePlanType>> roomTypeRates = null;
            List<HotelRatePlanType> rateMessagesByElem = null;
            HotelRatePlanType rateMessageType = null;
            var auxAvailStatusRateKey = string.Empty;

            foreach (var item in elementPMSByPeriod)
            {
                auxAvailStatusRateKey = item.AvailStatusRateKey;
                if (exportPeriodList != null)
                    auxAvailStatusRateKey = item.AvailStatusRateKey + "|" + GetExportPeriodKey(exportPeriodList, item.FromDate.Value);

                rateMessagesByRoomRate.TryGetValue(auxAvailStatusRateKey, out roomTypeRates);

                if (roomTypeRates == null)
                {
                    roomTypeRates = new Dictionary<string, List<HotelRatePlanType>>();
                    rateMessagesByRoomRate.Add(auxAvailStatusRateKey, roomTypeRates);
                }

                roomTypeRates.TryGetValue(item.AvailStatusRegimenMessageKey, out rateMessagesByElem);

                if (rateMessagesByElem == null)
                {
                    rateMessagesByElem = new List<HotelRatePlanType>();
                    roomTypeRates.Add(item.AvailStatusRegimenMessageKey, rateMessagesByElem);
                }
                rateMessageType = CreateGenericRateMessageType(item);
                rateMessagesByElem.Add(rateMessageType);
            }
        }

        /// <summary>
        /// Creates an empty rate-plan request with the same EchoToken scheme as availability
        /// requests. Unlike CreateAvailabilityMessage it sets no TimeStamp, and of the hotel fields
        /// only HotelCode.
        /// </summary>
        protected OTA_HotelRatePlanNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            var rateMessageObject = new OTA_HotelRatePlanNotifRQ();
            rateMessageObject.Version = 2.0M;
            channelMessageId = Guid.NewGuid();
            rateMessageObject.EchoToken = this.ExportMessageInformation.ExportProcessID.ToHex()
                + " - " + channelMessageId.ToHex();
            rateMessageObject.RatePlans = new OTA_HotelRatePlanNotifRQRatePlans();
            rateMessageObject.RatePlans.HotelCode = this._hotel.ChannelHotelCode;

            return rateMessageObject;
        }
        #endregion

        #endregion

        /// <summary>
        /// Rebuilds PMSDataInformation in the order availability, restrictions, prices. During a
        /// synchronization (SynchronizeId set), availability items lose their entity, agency,
        /// operator, package, price rate and rate plan codes. They are then deduplicated on the
        /// remaining room-level fields, and the first item for each key is kept. Outside a
        /// synchronization every availability item is kept as it is.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            var PMSDataInfoOptimizeList = new List<PMSDataInfo>();

            //SI SE TRATA DE UNA SINCRONIZACIÓN COMPLETA SE OPTIMIZAN LOS ELEMENTOS EXCLUYENDO EN EL IDENTIFICADOR EL CONCEPTO DE MAPPINGS PARA TODO LO QUE NO SEA DISPONIBILIDAD
            if (ExportRequest.SynchronizeId.HasValue)
            {
                var partialPMSDataInformation = new List<PMSDataInfo>();
                // Only availability items are deduplicated; restrictions and prices are appended
                // unchanged below.
                partialPMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability).ToList());

                //Diccionario que se carga a la par de la lista donde se cuentan pero no salen en el XML los elementos repetidos
                Dictionary<string, PMSDataInfo> elementsLoad = new Dictionary<string, PMSDataInfo>();
                var exportKey = string.Empty;

                foreach (var availPMSDataElement in partialPMSDataInformation)
                {
                    // The codes are cleared on the shared items themselves, so the change is
                    // visible wherever these objects are referenced, not just in the optimized
                    // list.
                    availPMSDataElement.PMSEntityCode = string.Empty;
                    availPMSDataElement.PMSAgencyCode = string.Empty;
                    availPMSDataElement.PMSOperatorCode = string.Empty;  
                    availPMSDataElement.PMSPackageCode = string.Empty;                    
                    availPMSDataElement.PMSPriceRateCode = string.Empty;
                    availPMSDataElement.PMSRatePlanCode = string.Empty;

                    // The key joins room, allotment, projection, section, service, both dates to
                    // the second, the value and the weekday, using "_" for empty text. Items
                    // differing only in the cleared codes therefore share a key. Example shape:
                    // "R1|_|_|_|_|<from>|<to>|5|2".
                    exportKey = (!string.IsNullOrEmpty(availPMSDataElement.PMSRoomTypeCode) ? availPMSDataElement.PMSRoomTypeCode : "_")
                            + "|" + (!string.IsNullOrEmpty(availPMSDataElement.PMSAllotmentCode) ? availPMSDataElement.PMSAllotmentCode : "_")
                            + "|" + (!string.IsNullOrEmpty(availPMSDataElement.PMSVirtualAvailabilityProjectionCode) ? availPMSDataElement.PMSVirtualAvailabilityProjectionCode : "_")
                            + "|" + (!string.IsNullOrEmpty(availPMSDataElement.PMSSectionCode) ? availPMSDataElement.PMSSectionCode : "_")
                            + "|" + (!string.IsNullOrEmpty(availPMSDataElement.PMSServiceCode) ? availPMSDataElement.PMSServiceCode : "_")
                            + "|" + availPMSDataElement.FromDate.ToString("dd-MM-yyyy HH:mm:ss")
                            + "|" + availPMSDataElement.ToDate.ToString("dd-MM-yyyy HH:mm:ss")
                            + "|" + (!string.IsNullOrEmpty(availPMSDataElement.ValuePMS) ? availPMSDataElement.ValuePMS : "_")
                            + "|" + availPMSDataElement.WeekDay.ToString();
                                        
                    // The first item seen for a key is kept and later duplicates are dropped, so
                    // the input order decides which object survives.
                    if (!elementsLoad.ContainsKey(exportKey))
                    {
                        elementsLoad.Add(exportKey, availPMSDataElement);
                        PMSDataInfoOptimizeList.Add(availPMSDataElement);
                    }
                }
            }
            //SINO SE OPTIMIZAN LOS ELEMENTOS INCLUYENDO EN EL IDENTIFICADOR EL CONCEPTO DE MAPPINGS
            else
            {
                PMSDataInfoOptimizeList.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));
            }

            // Restrictions follow availability and prices come last, whatever their order in the
            // original list.
            PMSDataInfoOptimizeList.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            PMSDataInfoOptimizeList.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));

            // The reordered, possibly shorter list is handed back to PMSDataInformation through
            // AssignSafe.
            PMSDataInformation.AssignSafe(PMSDataInfoOptimizeList);
        }



        #region Send Data Messages

        #region Retrieve Information

        /// <summary>
        /// Classifies an availability response. A Success item with no Errors item gives ECode.None
        /// and copies any warnings. Any Errors item gives ChannelComunication if some error code is
        /// "CommunicationError", otherwise ChannelResponse, with the errors copied to the matching
        /// list. A null response, one of another type or one without Items falls through and
        /// returns ECode.None. Errors are tagged "OTA_HotelAvailNotifRQ" so GetErrors can group
        /// them.
        /// </summary>
        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            var analizeResponse = ECode.None;

            MessageAcknowledgementType tr = null;
            if (retrievalResponse != null)
            {
                tr = retrievalResponse as MessageAcknowledgementType;
            }

            // Success needs both a SuccessType item and no ErrorsType item; a response holding
            // both goes to the error branch below.
            if (tr != null && tr.Items != null && tr.Items.FirstOrDefault(x => x is SuccessType) != null && !tr.Items.Any(x => x is ErrorsType)) // Salio bien
            {
                analizeResponse = ECode.None;
                if (tr.Items.Any(x => x is WarningsType)) // Has warnings
                {
                    // Warnings are stored as "Code ShortText". Example: code 12 with text "Late"
                    // gives "12 Late".
                    warningList.AddRange(tr.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => x.Code + " " + x.ShortText));
                }
            }
            else if (tr != null && tr.Items != null && tr.Items.Any() && tr.Items.Any(x => x is ErrorsType)) // Hay errores
            {
                // A single CommunicationError code sends every error in the response to the
                // communication list instead of the error list.
                if (tr.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError")) // Error de comunicacion
                {
                    // Each entry text is "Code - ShortText", leaving out the code part or the text
                    // part when it is empty. Example: code "450" with text "Invalid" gives "450 -
                    // Invalid".
                    communicationList.AddRange(tr.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelAvailNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty))));
                    analizeResponse = ECode.ChannelComunication;
                }
                else // Respondio con error
                {
                    errorList.AddRange(tr.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelAvailNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty))));
                    analizeResponse = ECode.ChannelResponse;
                }
            }

            return analizeResponse;
        }

        /// <summary>
        /// Classifies a rate-plan response with the same rules as
        /// AnalizeAvailabilityChannelResponse, tagging entries with "OTA_HotelRatePlanNotifRQ". A
        /// null response or one of another type returns ECode.None.
        /// </summary>
        protected virtual ECode AnalizePriceChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            var analizeResponse = ECode.None;

            OTA_HotelRatePlanNotifRS pr = null;
            if (retrievalResponse != null)
            {
                pr = retrievalResponse as OTA_HotelRatePlanNotifRS;
            }

            if (pr != null && pr.Items != null && pr.Items.FirstOrDefault(x => x is SuccessType) != null && !pr.Items.Any(x => x is ErrorsType)) // Salio bien
            {
                analizeResponse = ECode.None;
                if (pr.Items.Any(x => x is WarningsType)) // Has warnings
                {
                    warningList.AddRange(pr.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => x.Code + " " + x.ShortText));
                }
            }
            else if (pr != null && pr.Items != null && pr.Items.Any() && pr.Items.Any(x => x is ErrorsType)) // Hay errores
            {
                if (pr.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError")) // Error de comunicacion
                {
                    communicationList.AddRange(pr.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelRatePlanNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty))));
                    analizeResponse = ECode.ChannelComunication;
                }
                else // Respondio con error
                {
                    errorList.AddRange(pr.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelRatePlanNotifRQ", (!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty) + (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty))));
                    analizeResponse = ECode.ChannelResponse;
                }
            }

            return analizeResponse;
        }

        /// <summary>
        /// Produces an HTML-like summary of all response and communication errors. Messages are
        /// grouped under "Availability/Restrictions:" and "Prices:" by their request tag,
        /// deduplicated, trimmed and joined with "&lt;br&gt;&lt;/br&gt;". Example: one availability
        /// error "E1" gives "Availability/Restrictions:&lt;br&gt;&lt;/br&gt;E1". With no non-empty
        /// messages the result is an empty string.
        /// </summary>
        protected override string GetErrors()
        {
            var errorsStr = string.Empty;

            var errorsList = new List<Tuple<string, string>>();
            errorsList.AddRange(ErrorListAll);
            errorsList.AddRange(ComunicationListAll);
            var getErrorsRes = new List<string>();

            // Distinct runs on the whole tuples before trimming, so texts that differ only by
            // surrounding spaces are both listed.
            if (errorsList.Any(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                getErrorsRes.Add("Availability/Restrictions:<br></br>" + string.Join("<br></br>", errorsList.Where(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            if (errorsList.Any(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                getErrorsRes.Add("Prices:<br></br>" + string.Join("<br></br>", errorsList.Where(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));

            if (getErrorsRes.Any())
                errorsStr = string.Join("<br></br>", getErrorsRes.Select(x => x.Trim()));

            return errorsStr;
        }

        /// <summary>
        /// Builds all requests for this export and sends them. Per room and per rate it collects
        /// availability quantities, then closed, arrival-closed, departure-closed, min LOS and max
        /// LOS restrictions, then prices, grouped by period where periods are configured. The
        /// grouped elements are split into requests of at most the configured element count. Each
        /// request is registered as a ChannelMessage in Fail state and as an ExternalRequest keyed
        /// by its EchoToken. externalResponse stays true when there is nothing to send; otherwise
        /// it is the result of CallExternalMethodAsync. error is always returned empty here.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            externalResponse = true;

            List<Tuple<string, string>> errorList = new List<Tuple<string, string>>();
            List<Tuple<string, string>> communicationList = new List<Tuple<string, string>>();
            List<string> warningList = new List<string>();
            List<Tuple<string, string>> retrievalExceptionList = new List<Tuple<string, string>>();
            List<ECode> checkRequestResponseList = new List<ECode>();
            error = string.Empty;
            List<ExportPMSInfo> pmsInfoList = null;

            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> rateMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<HotelRatePlanType>>>();
            System.Guid channelMessageId;

            List<ExportPeriodDefinition> availabilityPeriodList = null;
            List<ExportPeriodDefinition> pricePeriodList = null;

            // Period lists exist only for a positive day count. A null list makes the
            // Include/Analyze methods skip the period suffix, so a single group covers all dates
            // of a key.
            if (this.AvailabilityPeriodDaysCount > 0)
            {
                availabilityPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(this.AvailabilityPeriodDaysCount, availabilityPeriodList);
            }
            if (this.PricePeriodDaysCount > 0)
            {
                pricePeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(this.PricePeriodDaysCount, pricePeriodList);
            }

            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (var dicItem in _exportPMSDataByRoom.Values)
                {
                    #region CONCEPTOS RT (DISPONIBILIDAD)
                    // Room-level days are exported only for availability, and only days that
                    // actually carry a quantity.
                    if (dicItem.RoomData != null && dicItem.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        // The base GetExportPMSInfoByPeriod turns the per-day records into ranges
                        // per period for the given concept, and those ranges are used as messages.
                        pmsInfoList = GetExportPMSInfoByPeriod(dicItem.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RTInventory);

                        IncludeQuantityPeriods(pmsInfoList, availStatusMessagesByRoomRate, availabilityPeriodList);
                    }
                    #endregion

                    if (dicItem.RoomRateData != null && dicItem.RoomRateData.Values.Any())
                    {
                        foreach (var dicRateItem in dicItem.RoomRateData.Values)
                        {
                            #region CONCEPTOS RT (DISPONIBILIDAD)

                            // Per-rate availability goes through the same path; a rate without
                            // quantities yields an empty list and adds nothing.
                            pmsInfoList = GetExportPMSInfoByPeriod(dicRateItem.Values.Where(x => x.Availability.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RTInventory);
                            IncludeQuantityPeriods(pmsInfoList, availStatusMessagesByRoomRate, availabilityPeriodList);

                            #endregion

                            #region  CONCEPTOS RP (TARIFA)

                            // The order below matters because AnalyzeIncludeOnAvailStatusMessage
                            // reuses messages already in the group: quantities first, then the
                            // three close concepts, then the two LOS concepts.
                            pmsInfoList = GetExportPMSInfoByPeriod(dicRateItem.Values.Where(x => x.Close.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RPClosed);
                            AnalyzeIncludeOnAvailStatusMessage(pmsInfoList, availStatusMessagesByRoomRate, EDataUpdateType.RPClosed, availabilityPeriodList);

                            pmsInfoList = GetExportPMSInfoByPeriod(dicRateItem.Values.Where(x => x.CloseArrival.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnAvailStatusMessage(pmsInfoList, availStatusMessagesByRoomRate, EDataUpdateType.RPArriveClosed, availabilityPeriodList);

                            pmsInfoList = GetExportPMSInfoByPeriod(dicRateItem.Values.Where(x => x.CloseDeparture.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnAvailStatusMessage(pmsInfoList, availStatusMessagesByRoomRate, EDataUpdateType.RPDepartureClosed, availabilityPeriodList);

                            pmsInfoList = GetExportPMSInfoByPeriod(dicRateItem.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(pmsInfoList, availStatusMessagesByRoomRate, EDataUpdateType.RPArriveMinNights, availabilityPeriodList);

                            pmsInfoList = GetExportPMSInfoByPeriod(dicRateItem.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), availabilityPeriodList, EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(pmsInfoList, availStatusMessagesByRoomRate, EDataUpdateType.RPArriveMaxNights, availabilityPeriodList);

                            // Prices use the price period list, which may differ from the
                            // availability periods, and go into their own grouping.
                            pmsInfoList = GetExportPMSInfoByPeriod(dicRateItem.Values.Where(x => x.Price != null && x.Price.Any()).ToList(), pricePeriodList, EDataUpdateType.RPRates);
                            AnalyzeIncludeOnRateMessage(pmsInfoList, rateMessagesByRoomRate, EDataUpdateType.RPRates, pricePeriodList);

                            #endregion
                        }
                    }
                }
            }

            List<AvailabilityMessageInformation> availRQList = new List<AvailabilityMessageInformation>();
            List<OTA_HotelAvailNotifRQ> availMsgsByElemList = new List<OTA_HotelAvailNotifRQ>();
            // Each outer group (room key plus period) is packed into its own requests. Within a
            // group, elements fill a request until the count reaches
            // MaxMessageAvailabilityElementCount. Example: a maximum of 100 and 250 elements give
            // requests of 100, 100 and 50.
            if (availStatusMessagesByRoomRate.Values != null && availStatusMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                AvailabilityMessageInformation availRQMessageInformation = null;
                var numCont = 0;
                List<AvailStatusMessageType> itemsListByMessage = null;
                foreach (var dicRet in availStatusMessagesByRoomRate.Values)
                {
                    // Counters and the open request are reset for each group, so elements of
                    // different groups never share a request.
                    numCont = 0;
                    availRQMessageInformation = null;
                    itemsListByMessage = new List<AvailStatusMessageType>();

                    foreach (var dicVal in dicRet.Values.Where(x => x.Any()))
                    {
                        foreach (var availMge in dicVal)
                        {
                            numCont++;
                            if (availRQMessageInformation == null)
                            {
                                // A request is created lazily on the first element it receives.
                                // Its ChannelMessage starts in Fail state and changes only when
                                // SetOKExportState marks it as sent.
                                availRQMessageInformation = new AvailabilityMessageInformation();
                                availRQMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out channelMessageId);
                                availRQMessageInformation.AvailabilityChannelMessage = new ExternalChannel.Data.ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((OTA_HotelAvailNotifRQ)availRQMessageInformation.AvailabilityMessage).EchoToken,
                                    ExportState = EChannelExportState.Fail
                                };
                                this.ExportMessageInformation.MessagesIncluded.Add(availRQMessageInformation.AvailabilityChannelMessage);
                                availRQList.Add(availRQMessageInformation);

                                // The EchoToken is the dictionary key, so each request must have a
                                // distinct token; CreateAvailabilityMessage gives each one a new
                                // GUID.
                                ExternalRequestListByIdentifier.Add(availRQMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest()
                                {
                                    Identifier = availRQMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = EPostType.AvailRateUpdateRQ,
                                    RequestMessage = availRQMessageInformation
                                });
                                // A new list per request, so each request holds only its own
                                // elements.
                                itemsListByMessage = new List<AvailStatusMessageType>();
                            }

                            itemsListByMessage.Add(availMge);

                            // The request receives a copy made by ToArray before the list is
                            // cleared, so clearing for the next request does not empty the one
                            // just completed.
                            if (numCont == this.MaxMessageAvailabilityElementCount)
                            {
                                ((OTA_HotelAvailNotifRQ)availRQMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = itemsListByMessage.ToArray();
                                availRQMessageInformation = null;
                                numCont = 0;
                                itemsListByMessage.Clear();
                            }
                        }
                    }

                    // Elements left after the last full request go into the request that is still
                    // open.
                    if (itemsListByMessage.Any())
                    {
                        if (availRQMessageInformation == null)
                        {
                            availRQMessageInformation = new AvailabilityMessageInformation();
                            availRQMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out channelMessageId);
                            availRQMessageInformation.AvailabilityChannelMessage = new ExternalChannel.Data.ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((OTA_HotelAvailNotifRQ)availRQMessageInformation.AvailabilityMessage).EchoToken,
                                ExportState = EChannelExportState.Fail
                            };
                            this.ExportMessageInformation.MessagesIncluded.Add(availRQMessageInformation.AvailabilityChannelMessage);
                            availRQList.Add(availRQMessageInformation);

                            ExternalRequestListByIdentifier.Add(availRQMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest()
                            {
                                Identifier = availRQMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = EPostType.AvailRateUpdateRQ,
                                RequestMessage = availRQMessageInformation
                            });
                        }
                        ((OTA_HotelAvailNotifRQ)availRQMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = itemsListByMessage.ToArray();
                    }
                }
            }

            // Rate-plan requests are packed the same way, per outer group and up to
            // MaxMessagePriceElementCount RatePlan elements each.
            List<PriceMessageInformation> rateRQList = new List<PriceMessageInformation>();
            if (rateMessagesByRoomRate.Values != null && rateMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                List<HotelRatePlanType> rateMessagesByElemList = null;
                PriceMessageInformation rateRQConceptItem = null;
                int numCont = 0;
                // Only non-empty groups are visited, so every visited group creates at least one
                // request and its element list.
                foreach (var dicRet in rateMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    numCont = 0;
                    rateRQConceptItem = null;

                    foreach (var dicVal in dicRet.Values.Where(x => x.Any()))
                    {
                        foreach (var rateMsge in dicVal)
                        {
                            numCont++;
                            if (rateRQConceptItem == null)
                            {
                                rateRQConceptItem = new PriceMessageInformation();
                                rateRQConceptItem.PriceMessage = CreatePricesMessage(out channelMessageId);
                                rateRQConceptItem.PriceChannelMessage = new ExternalChannel.Data.ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((OTA_HotelRatePlanNotifRQ)rateRQConceptItem.PriceMessage).EchoToken,
                                    ExportState = EChannelExportState.Fail
                                };
                                this.ExportMessageInformation.MessagesIncluded.Add(rateRQConceptItem.PriceChannelMessage);
                                rateRQList.Add(rateRQConceptItem);

                                ExternalRequestListByIdentifier.Add(rateRQConceptItem.PriceChannelMessage.MessageIdentifier, new ExternalRequest()
                                {
                                    Identifier = rateRQConceptItem.PriceChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = EPostType.RateUpdateRQ,
                                    RequestMessage = rateRQConceptItem
                                });
                                rateMessagesByElemList = new List<HotelRatePlanType>();
                            }

                            // The same copy-before-clear rule as for availability keeps completed
                            // rate requests intact.
                            rateMessagesByElemList.Add(rateMsge);
                            if (numCont == this.MaxMessagePriceElementCount)
                            {
                                ((OTA_HotelRatePlanNotifRQ)rateRQConceptItem.PriceMessage).RatePlans.RatePlan = rateMessagesByElemList.ToArray();
                                rateRQConceptItem = null;
                                numCont = 0;
                                rateMessagesByElemList.Clear();
                            }
                        }
                    }

                    // Leftover RatePlan elements of the group are assigned to its open request.
                    if (rateMessagesByElemList.Any())
                    {
                        if (rateRQConceptItem == null)
                        {
                            rateRQConceptItem = new PriceMessageInformation();
                            rateRQConceptItem.PriceMessage = CreatePricesMessage(out channelMessageId);
                            rateRQConceptItem.PriceChannelMessage = new ExternalChannel.Data.ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((OTA_HotelRatePlanNotifRQ)rateRQConceptItem.PriceMessage).EchoToken,
                                ExportState = EChannelExportState.Fail
                            };
                            this.ExportMessageInformation.MessagesIncluded.Add(rateRQConceptItem.PriceChannelMessage);
                            rateRQList.Add(rateRQConceptItem);

                            ExternalRequestListByIdentifier.Add(rateRQConceptItem.PriceChannelMessage.MessageIdentifier, new ExternalRequest()
                            {
                                Identifier = rateRQConceptItem.PriceChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = EPostType.RateUpdateRQ,
                                RequestMessage = rateRQConceptItem
                            });
                        }

                        ((OTA_HotelRatePlanNotifRQ)rateRQConceptItem.PriceMessage).RatePlans.RatePlan = rateMessagesByElemList.ToArray();
                    }
                }
            }

            // Nothing is posted when no request was registered; externalResponse then keeps its
            // initial true.
            if (ExternalRequestListByIdentifier != null && ExternalRequestListByIdentifier.Any())
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos para enviar a EGDS");

                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", MaxMessageAvailabilityElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessagePriceElementCount={0}", MaxMessagePriceElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("Messages to send = {0}", ExternalRequestListByIdentifier.Count.ToString());
                // The base CallExternalMethodAsync processes the registered requests; its result
                // becomes this method's return value.
                externalResponse = CallExternalMethodAsync();
            }

            return externalResponse;
        }

        protected override void FindPMSDataToExport()
        {
            // Finding the PMS data to export is left entirely to the base FindAlmeVoDataToExport.
            FindAlmeVoDataToExport();
        }
        #endregion

        #region Common Methods
        /// <summary>
        /// Routes a deserialized response to the analyser for its post type. Any other post type
        /// returns ECode.None without touching the lists.
        /// </summary>
        protected override ECode AnalizeParticularChannelResponse(object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode analizeResponse = ECode.None;
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                analizeResponse = AnalizeAvailabilityChannelResponse(responseObj, errorList, communicationList, warningList);
            }

            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                analizeResponse = AnalizePriceChannelResponse(responseObj, errorList, communicationList, warningList);
            }
            return analizeResponse;
        }

        /// <summary>
        /// Serializes one registered request, posts it to the URL and timeout for its type, and
        /// classifies the outcome. A successful call with a non-empty response goes to the base
        /// AnalizeChannelResponse. Communication and response failures reported by the post itself
        /// are recorded with the message text under the request's tag. A successful call with an
        /// empty response returns ECode.None and records nothing.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            #region SE CONSTRUYE MENSAJE PARA ENVIAR
            CommunicatorPost communicadorPost = new CommunicatorPost();
            string reqString = string.Empty;

            string urlField = string.Empty;
            // The tag defaults to the availability request name and is overwritten for price
            // requests; it becomes Item1 of any failure recorded below, which GetErrors uses for
            // grouping.
            var method = "OTA_HotelAvailNotifRQ";
            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                // RequestMessage must be the AvailabilityMessageInformation registered in
                // SendParticularData for this post type, or the cast throws.
                reqString = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                urlField = UrlEGDSExportHotelAvailability;
                communicadorPost.Timeout = AvailabilityTimeOut;
                method = "OTA_HotelAvailNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                reqString = SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage, externalRequest.PostType);
                urlField = UrlEGDSExportHotelPrices;
                communicadorPost.Timeout = PricesTimeOut;
                method = "OTA_HotelRatePlanNotifRQ";
            }
            #endregion

            var exportECodeInProcess = ECode.None;
            var eventStr = string.Empty;
            string resString = null;
            // The post is registered with the base class before the call is made.
            this.AddExternalInvoquedCall(communicadorPost);
            communicadorPost.Call(urlField, reqString, externalRequest.Identifier, messagePosition, out resString, out eventStr, out exportECodeInProcess);

            if (exportECodeInProcess == ECode.None && !string.IsNullOrEmpty(resString))
            {
                exportECodeInProcess = AnalizeChannelResponse(externalRequest, resString, errorList, communicationList, warningList);
            }
            else if (exportECodeInProcess == ECode.ChannelComunication)
            {
                // Failures from the post itself carry eventStr as their text; ChannelComunication
                // goes to the communication list and ChannelResponse to the error list.
                communicationList.Add(Tuple.Create(method, eventStr));
            }
            else if (exportECodeInProcess == ECode.ChannelResponse)
            {
                errorList.Add(Tuple.Create(method, eventStr));
            }

            return exportECodeInProcess;
        }

        protected override int GetCommunicationRetry()
        {
            // Reports the retry count resolved in the constructor to the base sender.
            return MaxCommunicationRetry;
        }

        protected override int GetExternalAsyncQuantity()
        {
            // Reports the per-instance concurrency resolved in the constructor.
            return EGDSAsyncQuantity;
        }

        protected override int GetExternalAsyncTimeout()
        {
            // The async wait covers the slower of the two post timeouts plus the general
            // WSAsyncTimeOut. Example: timeouts of 30000 and 60000 give 60000 + WSAsyncTimeOut.
            return Math.Max(AvailabilityTimeOut, PricesTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
        }

        /// <summary>
        /// Marks the ChannelMessage of a request that went through as SendToChannel, replacing the
        /// Fail state it was given when created. The post type decides which message information
        /// type the request is cast to.
        /// </summary>
        protected override void SetOKExportState(ExternalRequest externalRequest)
        {
            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ) ((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityChannelMessage.ExportState = ExternalChannel.Data.EChannelExportState.SendToChannel;
            if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ) ((PriceMessageInformation)externalRequest.RequestMessage).PriceChannelMessage.ExportState = ExternalChannel.Data.EChannelExportState.SendToChannel;
        } 
        #endregion

        #endregion
    }
}
