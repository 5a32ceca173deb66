/*
 * Sends a hotel's PMS availability, inventory, restriction and price data to an external channel
 * as XML notification requests wrapped in a SOAP envelope. BuilParticularMessage splits each
 * record on its weekday mask into runs of applicable days. It then merges those runs, through
 * InsertDataForeachDay, into per-date entries in the inherited _exportPMSDataByRoom, keyed by room
 * code and then by rate plan. SendParticularData turns those entries into inventory, availability,
 * restriction and rate elements and builds one request per outer grouping key. It posts the groups
 * in a fixed order: prices, inventory, availability, then restrictions, and a group runs only if
 * the earlier groups did not fail at transport level. SerializeObject and DeserializeObject map
 * each post type to its request and response types, and static properties hold defaults that the
 * constructor combines with each hotel's settings.
 */
namespace ExternalChannel.Business
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using CommonTraceLog;
    using ExternalChannel.CHNExceptions;
    using ExternalChannel.Data;
    using ExternalChannelsCommon;
    using GalreNex;
    using com = OmnibeesMessages2014B.com;
    using AvailabilityStatusType = OmnibeesMessages2014B.com.omnibees.pmscert.AvailabilityStatusType;
    using AvailStatusMessageType = OmnibeesMessages2014B.com.omnibees.pmscert.AvailStatusMessageType;
    using AvailStatusMessageTypeBookingLimitMessageType = OmnibeesMessages2014B.com.omnibees.pmscert.AvailStatusMessageTypeBookingLimitMessageType;
    using AvailStatusMessageTypeRestrictionStatus = OmnibeesMessages2014B.com.omnibees.pmscert.AvailStatusMessageTypeRestrictionStatus;
    using AvailStatusMessageTypeRestrictionStatusRestriction = OmnibeesMessages2014B.com.omnibees.pmscert.AvailStatusMessageTypeRestrictionStatusRestriction;
    using BaseInvCountType = OmnibeesMessages2014B.com.omnibees.pmscert.BaseInvCountType;
    using OTA_HotelAvailNotifRQ = OmnibeesMessages2014B.com.omnibees.pmscert.OTA_HotelAvailNotifRQ;
    using OTA_HotelAvailNotifRS = OmnibeesMessages2014B.com.omnibees.pmscert.OTA_HotelAvailNotifRS;
    using OTA_HotelInvCountNotifRQ = OmnibeesMessages2014B.com.omnibees.pmscert.OTA_HotelInvCountNotifRQ;
    using OTA_HotelInvCountNotifRS = OmnibeesMessages2014B.com.omnibees.pmscert.OTA_HotelInvCountNotifRS;
    using OTA_HotelRateAmountNotifRQ = OmnibeesMessages2014B.com.omnibees.pmscert.OTA_HotelRateAmountNotifRQ;
    using OTA_HotelRateAmountNotifRS = OmnibeesMessages2014B.com.omnibees.pmscert.OTA_HotelRateAmountNotifRS;
    using RateAmountMessageType = OmnibeesMessages2014B.com.omnibees.pmscert.RateAmountMessageType;

    /// <summary>
    ///  business class for export PMS data to Omnibees channel type 1,  certification version
    /// </summary>
    public class CHN_OmnibeesExportPMSData1 : ExportPMSDataGeneral
    {
        /// <summary>
        /// Static, so every instance shares one value. Only the inventory posts pass it to
        /// HTTPPost, and they read it at send time, so a change through ExternalTimeOut affects the
        /// next inventory post of every instance.
        /// </summary>
        private static int _externalTimeOut = 100000;

        /// <summary>
        /// Last fallback for both the availability and the price URL. The constructor uses it only
        /// when the hotel has neither a type-specific URL nor an ExternalTwoWayEndPoint. The
        /// constructor copies it, so changing it affects only instances built afterwards.
        /// </summary>
        private static string _urlOmnibeesSendExportDataDefault = "http://pmscert.omnibees.com/OTA2014B/PullwebService.asmx";

        /// <summary>
        /// Used for PricePeriodDaysCount when the hotel's PriceMaxPeriodDaysCount is null. If the
        /// resulting count is zero or negative, SendParticularData passes a null price period list
        /// to GetExportPMSInfoByPeriod.
        /// </summary>
        private static int _maxPricePeriodDaysCount = 184;

        /// <summary>
        /// Used for AvailabilityPeriodDaysCount when the hotel's AvailabilityMaxPeriodDaysCount is
        /// null. If the resulting count is zero or negative, SendParticularData passes a null
        /// availability period list for inventory, availability and restrictions.
        /// </summary>
        private static int _maxAvailabilityPeriodDaysCount = 184;

        /// <summary>
        /// Written into the UserCode header element when the hotel does not use reservation pull
        /// (ReservationPull false).
        /// </summary>
        private static string _omnibeesUserCodePushDefault = "PmsVendorPush";

        /// <summary>
        /// Written into the UserCode header element when the hotel's ReservationPull flag is true.
        /// </summary>
        private static string _omnibeesUserCodePullDefault = "PmsVendorPull";

        /// <summary>
        /// Time value sent for a minimum length of stay that is null or equal to 1. For example, an
        /// ArrivalMinLOS of 3 is sent as "3", while null or 1 is sent as this constant.
        /// </summary>
        private const string DELETEMINLOS = "1";

        /// <summary>
        /// Time value sent for a maximum length of stay that is null or equal to DEFAULTMAXLOS; any
        /// other value is sent as its own number.
        /// </summary>
        private const string DELETEMAXLOS = "0";

        /// <summary>
        /// Channel external time out
        /// </summary>
        public static int ExternalTimeOut
        {
            get
            {
                return _externalTimeOut;
            }

            // Takes effect at once for all instances, because the inventory post in
            // SendParticularData reads the static value each time.
            set
            {
                _externalTimeOut = value;
            }
        }

        /// <summary>
        /// channel URL
        /// </summary>
        public static string UrlOmnibeesSendExportDataDefault
        {
            get
            {
                return _urlOmnibeesSendExportDataDefault;
            }

            // The constructor copies this value into the instance URLs, so existing instances keep
            // the URL they were built with.
            set
            {
                _urlOmnibeesSendExportDataDefault = value;
            }
        }

        /// <summary>
        /// Maximu price periods days.
        /// </summary>
        public static int MaxPricePeriodDaysCount
        {
            get
            {
                return _maxPricePeriodDaysCount;
            }

            // Read only by the constructor, as the fallback when the hotel sets no price day
            // count.
            set
            {
                _maxPricePeriodDaysCount = value;
            }
        }

        /// <summary>
        /// Maximum availability periods days
        /// </summary>
        public static int MaxAvailabilityPeriodDaysCount
        {
            get
            {
                return _maxAvailabilityPeriodDaysCount;
            }

            // Read only by the constructor, as the fallback when the hotel sets no availability
            // day count.
            set
            {
                _maxAvailabilityPeriodDaysCount = value;
            }
        }

        /// <summary>
        /// Omnibees UserCode for push property.
        /// </summary>
        public static string OmnibeesUserCodePushDefault
        {
            get
            {
                return _omnibeesUserCodePushDefault;
            }

            // Copied into OmnibeesUserCode at construction for hotels whose ReservationPull is
            // false.
            set
            {
                _omnibeesUserCodePushDefault = value;
            }
        }

        /// <summary>
        /// Omnibees UserCode for pull property.
        /// </summary>
        public static string OmnibeesUserCodePullDefault
        {
            get
            {
                return _omnibeesUserCodePullDefault;
            }

            // Copied into OmnibeesUserCode at construction for hotels whose ReservationPull is
            // true.
            set
            {
                _omnibeesUserCodePullDefault = value;
            }
        }

        /// <summary>
        /// gets or sets omnibees user code.
        /// </summary>
        protected string OmnibeesUserCode { get; set; }

        /// <summary>
        /// Gets or sets the number of days to export on PriceUpdateRQ messages
        /// </summary>
        protected int PricePeriodDaysCount { get; set; }

        /// <summary>
        /// Gets or sets the number of days to export on AvailabilityUpdateRQ messages
        /// </summary>
        protected int AvailabilityPeriodDaysCount { get; set; }

        /// <summary>
        /// Availability URL
        /// </summary>
        protected string UrlOmnibeesExportAvailability { get; set; }

        /// <summary>
        /// Prices URL
        /// </summary>
        protected string UrlOmnibeesExportPrices { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CHN_OmnibeesExportPMSData1" /> class.
        /// constructor
        /// </summary>
        /// <param name="hotel"> hotel business data</param>
        /// <param name="dateTimeNow">date time now</param>
        /// <param name="exportRequest">Export request</param>
        /// <param name="lblVersion">label version</param>
        /// <param name="version">application version</param>
        public CHN_OmnibeesExportPMSData1(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // Both URLs start empty so that, when the hotel has no SpecificUrls or a type has no
            // entry, the IsNullOrEmpty checks below fall through to the next source.
            string avaiUrl = string.Empty;
            string ratesUrl = string.Empty;
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // The availability URL is looked up separately from the price URL, so a hotel can
                // point the two request kinds at different endpoints.
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out avaiUrl);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendPrices, out ratesUrl);
            }

            // Precedence is: type-specific URL, then the hotel's ExternalTwoWayEndPoint, then the
            // static default. For example, with no SendAvailability entry but a two-way endpoint
            // set, both availability and restriction posts go to that endpoint.
            this.UrlOmnibeesExportAvailability = !string.IsNullOrEmpty(avaiUrl) ? avaiUrl : !string.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? hotel.ExternalTwoWayEndPoint : UrlOmnibeesSendExportDataDefault;            
            this.UrlOmnibeesExportPrices = !string.IsNullOrEmpty(ratesUrl) ? ratesUrl : !string.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? hotel.ExternalTwoWayEndPoint : UrlOmnibeesSendExportDataDefault;
            // A hotel value, including zero, overrides the default. Only a null hotel value falls
            // back to the static default.
            this.PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount ?? MaxPricePeriodDaysCount;
            this.AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? MaxAvailabilityPeriodDaysCount;
            // The chosen code goes into every request header that SerializeObject builds for this
            // instance.
            this.OmnibeesUserCode = hotel.ReservationPull ? OmnibeesUserCodePullDefault : OmnibeesUserCodePushDefault;
        }

        /// <summary>
        /// exports file data.
        /// </summary>
        /// <param name="exportFile">file to export</param>
        /// <returns>
        /// operation result
        /// </returns>
        public override bool ExportRateFromFile(string exportFile)
        {
            // The channel response and the error text are discarded; the caller gets only the
            // boolean result of HttpPostFromFile.
            object respObj = null;
            string error = string.Empty;
            // The file content is posted as a rate update to the price URL, so the response is
            // read with the rate-amount response type in DeserializeObject.
            return this.HttpPostFromFile(exportFile, this.UrlOmnibeesExportPrices, ChannelComunicationBase.EPostType.RateUpdateRQ, out respObj, out error);
        }

        /// <summary>
        /// serializes the object
        /// </summary>
        /// <param name="requestObj">request object</param>
        /// <param name="postType">post type of message</param>
        /// <returns>object serialized</returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Stays empty for a post type that has no request type mapped here. The same happens
            // when the serialized XML lacks the expected root element.
            string serializedStr = string.Empty;
            XmlSerializer serializer = null;
            XmlDocument doc = new XmlDocument();

            // Only availability/restriction, inventory and rate updates have request types, so
            // these three post types are the only ones this class can serialize.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelAvailNotifRQ));
            }
            else if (postType == ChannelComunicationBase.EPostType.InventoryUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelInvCountNotifRQ));
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelRateAmountNotifRQ));
            }

            if (serializer != null)
            {
                // The object is serialized to memory, read back as text and loaded into an
                // XmlDocument. Taking only the root element's OuterXml drops the XML declaration,
                // which XML allows only at the very start of a document, not inside the SOAP body.
                MemoryStream ms = new MemoryStream();
                serializer.Serialize(ms, requestObj);
                ms.Position = 0;
                StreamReader sr = new StreamReader(ms);
                string inStr = sr.ReadToEnd();
                doc.LoadXml(inStr);
                XmlNode inNode = null;

                // doc[name] returns the root element only if its name matches. A mismatch leaves
                // inNode null, and the method then returns an empty string.
                if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                {
                    inNode = doc["OTA_HotelAvailNotifRQ"];
                }
                else if (postType == ChannelComunicationBase.EPostType.InventoryUpdateRQ)
                {
                    inNode = doc["OTA_HotelInvCountNotifRQ"];
                }
                else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                {
                    inNode = doc["OTA_HotelRateAmountNotifRQ"];
                }

                if (inNode != null)
                {
                    // The serialized request's root element is wrapped in a SOAP envelope whose
                    // header carries the channel credentials. The user name and password are
                    // XML-escaped before concatenation. An unknown post type, or a missing root element,
                    // yields an empty string.
                    serializedStr = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                                    "  <soapenv:Header>" +
                                    "    <OmnibeesCredentials xmlns=\"http://connectors.omnibees.com/\">" +
                                    "    <UserCode>" + this.OmnibeesUserCode + "</UserCode> " +
                                    "    <UserName>" + System.Security.SecurityElement.Escape(this.GetComunicationUser()) + "</UserName> " +
                                    "    <UserPassword>" + System.Security.SecurityElement.Escape(this.GetComunicationPassword()) + "</UserPassword> " +
                                    "   </OmnibeesCredentials>" +
                                    "   </soapenv:Header>" +
                                    "  <soapenv:Body> " + inNode.OuterXml + " </soapenv:Body>" +
                                    "  </soapenv:Envelope> ";
                }
            }

            return serializedStr;
        }

        /// <summary>
        /// deserializes the object
        /// </summary>
        /// <param name="responseObj">response object</param>
        /// <param name="postType">post type of message</param>
        /// <returns>object deserialized</returns>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument doc = new XmlDocument();
            // Clearing the resolver stops the document from fetching any external resource, such
            // as a DTD, while the response is parsed.
            doc.XmlResolver = null;
            // LoadXml throws on a response that is not well-formed XML; that exception is not
            // caught here.
            doc.LoadXml(responseObj);
            XmlNode respNode = null;
            object retResp = null;
            XmlSerializer serializer = null;
            // The response type and element name follow the request post type. Restriction
            // messages are posted as AvailRateUpdateRQ, so they are also read as
            // OTA_HotelAvailNotifRS.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelAvailNotifRS));
                respNode = this.GetBodyElement("OTA_HotelAvailNotifRS", doc);
            }
            else if (postType == ChannelComunicationBase.EPostType.InventoryUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelInvCountNotifRS));
                respNode = this.GetBodyElement("OTA_HotelInvCountNotifRS", doc);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelRateAmountNotifRS));
                respNode = this.GetBodyElement("OTA_HotelRateAmountNotifRS", doc);
            }

            UTF8Encoding utf8Encoding = new UTF8Encoding();
            // Returns null when the post type is unmapped or GetBodyElement finds no element.
            // SendParticularData treats a null response as an unsuccessful post for that message.
            if (serializer != null && respNode != null)
            {
                string respStr = respNode.OuterXml;
                // The element's XML is re-encoded as UTF-8 bytes so the serializer can read it as
                // a stand-alone document.
                MemoryStream memStream = new MemoryStream(utf8Encoding.GetBytes(respStr));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memStream, Encoding.UTF8);
                retResp = serializer.Deserialize(memStream);
            }

            return retResp;
        }

        /// <summary>
        /// gets the price key
        /// </summary>
        /// <param name="pmsData">Pms data</param>
        /// <returns>price key to search</returns>
        protected override string GetPriceKey(PMSData pmsData)
        {
            // Prices are keyed including the person count, which matches
            // AnalizePriceResponseWithPersons returning true.
            return this.GetPriceKeyWithPersons(pmsData);
        }

        /// <summary>
        /// patricular method to analyze the prices responses.
        /// </summary>
        /// <returns>true if Channel use price per persons concept.</returns>
        protected override bool AnalizePriceResponseWithPersons()
        {
            // Returning true makes the base price-response analysis work with per-person prices
            // for this channel.
            return true;
        }

        /// <summary>
        /// Gets the guest count
        /// </summary>
        /// <param name="pmsData">PMS data</param>
        /// <returns>object of type guest count.</returns>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            // Delegates to the inherited guest-count builder based on price-person requirements,
            // so the guest count follows the same per-person model as the price key.
            return this.ParticularGetGuestCountNHByPricePersonsRequirements(pmsData);
        }

        /// <summary>
        /// Merges one record into the per-date dictionary of its room or room/rate, creating an
        /// entry for each date it covers that is not yet present. Overlapping records combine per
        /// date according to the concept rules below.
        /// </summary>
        private void InsertDataForeachDay(PMSDataInfo pmsDataInfo, Dictionary<DateTime, ExportPMSInfo> dictPMSInfoByDate)
        {
            int availVal = 0;
            ExportPMSInfo exportPMSInfo = null;
            // Both ends are included and the time of day is dropped. A record from Monday to
            // Wednesday therefore touches three dates, and a record whose ToDate is before its
            // FromDate touches none.
            for (DateTime date = pmsDataInfo.FromDate.Date; date <= pmsDataInfo.ToDate.Date; date = date.AddDays(1))
            {
                // Reuses an existing entry for the date, so several records covering the same day
                // update one ExportPMSInfo.
                dictPMSInfoByDate.TryGetValue(date, out exportPMSInfo);
                if (exportPMSInfo == null)
                {
                    exportPMSInfo = this.CreateExportPMSInfo(date, pmsDataInfo);
                    dictPMSInfoByDate.Add(date, exportPMSInfo);
                }

                // The three concept checks are tried in this order and only the first that matches
                // applies. A record is therefore treated as availability, restriction or price,
                // never more than one.
                if (this.ExportAvailabilityConceptByChannel(pmsDataInfo))
                {
                    // int.Parse throws if the transformed availability value is not an integer
                    // string. The out value availVal is not used here.
                    int availToday = int.Parse(this.TransformAvailabilityValue(pmsDataInfo.ValuePMS, out availVal));
                    // When several records cover a day, the lowest availability wins. For example,
                    // records giving 5 and 3 rooms for the same date leave 3.
                    if (!exportPMSInfo.Availability.HasValue || availToday < exportPMSInfo.Availability.GetValueOrDefault())
                    {
                        exportPMSInfo.Availability = availToday;
                    }
                }
                else if (this.ExportRestrictionsConceptByChannel(pmsDataInfo))
                {
                    // Length-of-stay and close restrictions are applied to the same entry one
                    // after the other, so one record can set both kinds.
                    this.ProcessLOSRestrictions(exportPMSInfo, pmsDataInfo);
                    this.ProcessCloseRestrictions(exportPMSInfo, pmsDataInfo);
                }
                else if (this.ExportPricesConceptByChannel(pmsDataInfo))
                {
                    // Prices are taken when the entry has none yet. They are also taken when the
                    // new record has both MaxAdults and MaxChilds and either exceeds the entry's
                    // value, with a null entry value counting as 0. For example, an entry with max
                    // 2 adults and 1 child is replaced by a record with 3 and 1.
                    if ((exportPMSInfo.Price == null || !exportPMSInfo.Price.Any()) || (pmsDataInfo.MaxAdults.HasValue && pmsDataInfo.MaxChilds.HasValue && (pmsDataInfo.MaxAdults.Value > exportPMSInfo.MaxAdults.GetValueOrDefault() || pmsDataInfo.MaxChilds.Value > exportPMSInfo.MaxChilds.GetValueOrDefault())))
                    {
                        // All price-related fields are overwritten together, so the price list,
                        // tax flags, currency, action and occupancy limits of an entry always come
                        // from one record.
                        exportPMSInfo.Price = pmsDataInfo.ListOccupancyPrice;
                        exportPMSInfo.TaxIncluded = pmsDataInfo.PMSTaxIncluded;
                        exportPMSInfo.FixedTaxIncluded = pmsDataInfo.PMSFixedTaxIncluded;
                        exportPMSInfo.Currency = pmsDataInfo.ChannelCurrencyCode;
                        exportPMSInfo.ExportElementAction = pmsDataInfo.ExportElementAction;
                        exportPMSInfo.MinAdults = pmsDataInfo.MinAdults;
                        exportPMSInfo.MaxAdults = pmsDataInfo.MaxAdults;
                        exportPMSInfo.MinChilds = pmsDataInfo.MinChilds;
                        exportPMSInfo.MaxChilds = pmsDataInfo.MaxChilds;
                        exportPMSInfo.ExtraAdults = pmsDataInfo.ExtraAdults;
                        exportPMSInfo.ExtraChilds = pmsDataInfo.ExtraChilds;
                    }
                }
            }
        }

        /// <summary>
        /// Builds particular message for ExportRQ
        /// </summary>
        /// <param name="pmsData">pms data with export information.</param>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            // Collects the records to merge. Each has the mask "1111111" and covers one contiguous
            // run of applicable days.
            List<PMSDataInfo> rsDailyList = new List<PMSDataInfo>();

            // The mask is indexed by (int)DayOfWeek, so index 0 is Sunday and index 6 is Saturday.
            // A record with every day applicable is used as is.
            if (pmsData.WeekDays == "1111111")
            {
                rsDailyList.Add(pmsData);
            }
            else
            {
                PMSDataInfo newPMSData = null;
                bool existAplicativeDay = false;
                bool existAplicativeDayToday = false;
                // Walks the range day by day and cuts a new run each time applicability changes.
                // For example, a mask "0111110" over Sunday to Saturday: Sunday opens a
                // non-applicable run; Monday starts an applicable run; Saturday closes it as
                // Monday to Friday. The result is one record from Monday to Friday.
                for (DateTime sendDate = pmsData.FromDate.Date; sendDate <= pmsData.ToDate.Date; sendDate = sendDate.AddDays(1))
                {
                    // Whether the current day applies under the original mask, compared with the
                    // state of the open run.
                    existAplicativeDayToday = pmsData.WeekDays[(int)sendDate.DayOfWeek] == '1';
                    if (newPMSData == null)
                    {
                        // The first day of the range opens a run. The clone gets an all-days mask,
                        // because a run holds only days of one applicability.
                        newPMSData = pmsData.Clone();
                        newPMSData.WeekDays = "1111111";
                        newPMSData.FromDate = sendDate.Date;
                        existAplicativeDay = pmsData.WeekDays[(int)sendDate.DayOfWeek] == '1';
                    }
                    else
                    {
                        // At a boundary, the open run is kept only if it was applicable, ending
                        // the day before. In either case a new run starts today.
                        if (existAplicativeDay != existAplicativeDayToday)
                        {
                            if (existAplicativeDay)
                            {
                                newPMSData.ToDate = sendDate.AddDays(-1);
                                rsDailyList.Add(newPMSData);
                            }

                            newPMSData = pmsData.Clone();
                            newPMSData.WeekDays = "1111111";
                            newPMSData.FromDate = sendDate.Date;
                            existAplicativeDay = pmsData.WeekDays[(int)sendDate.DayOfWeek] == '1';
                        }
                    }
                }

                // Closes the last run at the record's ToDate if it is applicable. A range with no
                // applicable day adds nothing, so such a record is not exported.
                if (newPMSData != null & existAplicativeDay)
                {
                    newPMSData.ToDate = pmsData.ToDate.Date;
                    rsDailyList.Add(newPMSData);
                }
            }

            ExportData exportDataByRoom = null;
            Dictionary<DateTime, ExportPMSInfo> exportPMSDataByDate = null;
            foreach (PMSDataInfo dailyPMSData in rsDailyList)
            {
                // Records whose concept this channel does not export are skipped entirely: they
                // are not merged and not added to DataToExport.
                if (this.ValidExportConceptByChannel(dailyPMSData))
                {
                    // _exportPMSDataByRoom is the inherited store that SendParticularData later
                    // reads. The first record for a room code creates its ExportData.
                    this._exportPMSDataByRoom.TryGetValue(dailyPMSData.ChannelRoomTypeCode, out exportDataByRoom);
                    if (exportDataByRoom == null)
                    {
                        exportDataByRoom = new ExportData();
                        this._exportPMSDataByRoom.Add(dailyPMSData.ChannelRoomTypeCode, exportDataByRoom);
                    }

                    // A record without a rate plan merges into the room-level RoomData. In
                    // SendParticularData, room-level entries feed only the inventory messages.
                    if (string.IsNullOrEmpty(dailyPMSData.ChannelRatePlanCode))
                    {
                        exportPMSDataByDate = exportDataByRoom.RoomData;
                    }
                    else
                    {
                        // Each rate plan gets its own per-date dictionary, created on first use,
                        // so restrictions and prices of different rate plans never merge.
                        exportDataByRoom.RoomRateData.TryGetValue(dailyPMSData.ChannelRatePlanCode, out exportPMSDataByDate);
                        if (exportPMSDataByDate == null)
                        {
                            exportPMSDataByDate = new Dictionary<DateTime, ExportPMSInfo>();
                            exportDataByRoom.RoomRateData.Add(dailyPMSData.ChannelRatePlanCode, exportPMSDataByDate);
                        }
                    }

                    // The merge must follow the lookups above, because it writes into whichever
                    // dictionary was chosen.
                    this.InsertDataForeachDay(dailyPMSData, exportPMSDataByDate);

                    // One DataToExport entry is added per run, not per original record. A record
                    // split into three runs adds three entries.
                    this.DataToExport.Add(new ChannelDataToExport
                    {
                        ElemenType = dailyPMSData.ElemenType,
                        ParticularElementMessage = dailyPMSData
                    });
                }
            }
        }

        /// <summary>
        /// optimizes all PMSData information,
        /// this method is for erase duplicated data or analyze overlaps.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            /* Quita los duplicados que no tienen configurado tarifa en el availability  */
            List<PMSDataInfo> availPMSDataInfoList = new List<PMSDataInfo>();
            // Only availability records are de-duplicated; restriction and price records are
            // appended untouched further down.
            availPMSDataInfoList.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

            Dictionary<string, PMSDataInfo> visitedAvailPMSDataInfo = new Dictionary<string, PMSDataInfo>();

            string availKey = string.Empty;
            List<PMSDataInfo> optimizedPMSDataList = new List<PMSDataInfo>();
            // The rate plan code is cleared on the record itself before the key is built. As a
            // result the key's rate segment is always "_", and any of these records later passed
            // to BuilParticularMessage is stored under its room's RoomData.
            foreach (PMSDataInfo pmsData in availPMSDataInfoList)
            {
                /* don't make difference by rate because availability aplies to all rates related in the channel  */
                pmsData.ChannelRatePlanCode = string.Empty;
                // Key fields are joined with "|", and "_" stands in for an empty value. For
                // example, room "DBL", value "5" and WeekDay 3 give "DBL|_|" followed by both
                // dates in dd-MM-yyyy HH:mm:ss form, then "|5|3".
                availKey =
                        (!string.IsNullOrEmpty(pmsData.ChannelRoomTypeCode) ? pmsData.ChannelRoomTypeCode : "_") + "|" +
                        (!string.IsNullOrEmpty(pmsData.ChannelRatePlanCode) ? pmsData.ChannelRatePlanCode : "_") + "|" +
                        pmsData.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                        pmsData.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                        (!string.IsNullOrEmpty(pmsData.ValuePMS) ? pmsData.ValuePMS : "_") + "|" +
                        pmsData.WeekDay.ToString();

                // The first record with a given key is kept and later identical records are
                // dropped. The kept records stay in their original order.
                if (!visitedAvailPMSDataInfo.ContainsKey(availKey))
                {
                    visitedAvailPMSDataInfo.Add(availKey, pmsData);
                    optimizedPMSDataList.Add(pmsData);
                }
            }

            // The final order is de-duplicated availability, then restrictions, then prices.
            // Records of any other ElemenType are not carried into the new list.
            optimizedPMSDataList.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            optimizedPMSDataList.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));
            // The rebuilt list replaces the contents of PMSDataInformation through AssignSafe.
            this.PMSDataInformation.AssignSafe(optimizedPMSDataList);
        }

        /// <summary>
        /// Builds one inventory element for a period entry. Callers pass only entries whose
        /// Availability has a value, which Availability.Value requires.
        /// </summary>
        private BaseInvCountType CreateGenericInventory(ExportPMSInfo chPMSInfo)
        {
            BaseInvCountType baseInvCount = new BaseInvCountType();

            //// availability status information
            baseInvCount.StatusApplicationControl = new com.omnibees.pmscert.StatusApplicationControlType();
            // Start and End are truncated to whole dates here, unlike the availability,
            // restriction and rate elements, which keep the entry's full DateTime.
            baseInvCount.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date;
            baseInvCount.StatusApplicationControl.End = chPMSInfo.ToDate.Value.Date;
            baseInvCount.StatusApplicationControl.IsRoomSpecified = true;
            baseInvCount.StatusApplicationControl.IsRoom = true;

            // The room code is set only when non-empty, so an entry without a room produces an
            // element without InvCode.
            if (!string.IsNullOrEmpty(chPMSInfo.Room))
            {
                baseInvCount.StatusApplicationControl.InvCode = chPMSInfo.Room;
            }

            //// For now always apply the Periods in a independent way.
            baseInvCount.InvCounts = new com.omnibees.pmscert.ArrayOfInvCountInvCount[1];
            // Each element carries exactly one count, with the Set action and the period's
            // availability as its value.
            baseInvCount.InvCounts[0] = new com.omnibees.pmscert.ArrayOfInvCountInvCount
            {
                ActionTypeSpecified = true,
                ActionType = com.omnibees.pmscert.ArrayOfInvCountInvCountActionType.Set,
                Count = chPMSInfo.Availability.Value.ToString()
            };

            return baseInvCount;
        }

        /// <summary>
        /// Groups inventory elements by AvailStatusRoomKey and then AvailStatusMessageKey.
        /// SendParticularData later builds one inventory request per room key, with all message-key
        /// lists of that room joined together.
        /// </summary>
        private void IncludeInventoryPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string, List<BaseInvCountType>>> inventoriesByRoom)
        {
            Dictionary<string, List<BaseInvCountType>> messagesByStatus = null;
            List<BaseInvCountType> inventories = null;
            BaseInvCountType base_inv_count;

            foreach (ExportPMSInfo pms_info in quantityByPeriod)
            {
                // Get-or-create for both dictionary levels, so entries that share a key add to the
                // same list instead of replacing it.
                inventoriesByRoom.TryGetValue(pms_info.AvailStatusRoomKey, out messagesByStatus);
                if (messagesByStatus == null)
                {
                    messagesByStatus = new Dictionary<string, List<BaseInvCountType>>();
                    inventoriesByRoom.Add(pms_info.AvailStatusRoomKey, messagesByStatus);
                }

                messagesByStatus.TryGetValue(pms_info.AvailStatusMessageKey, out inventories);
                if (inventories == null)
                {
                    inventories = new List<BaseInvCountType>();
                    messagesByStatus.Add(pms_info.AvailStatusMessageKey, inventories);
                }

                // One element per period entry. No merging happens here, so two entries with equal
                // keys give two elements.
                base_inv_count = this.CreateGenericInventory(pms_info);
                inventories.Add(base_inv_count);
            }
        }

        /// <summary>
        /// Builds availability elements for rate-plan entries, grouped by AvailStatusRoomRateKey
        /// and then AvailStatusMessageKey. Each outer key later becomes one availability request.
        /// </summary>
        private void IncludeAvailabilityPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate)
        {
            Dictionary<string, List<AvailStatusMessageType>> messagesByStatus = null;
            List<AvailStatusMessageType> availabilityStatus = null;
            AvailStatusMessageType avail_status_message = null;

            foreach (ExportPMSInfo pms_info in quantityByPeriod)
            {
                // Get-or-create for both levels, as for inventory, so same-key entries share one
                // list.
                availStatusMessagesByRoomRate.TryGetValue(pms_info.AvailStatusRoomRateKey, out messagesByStatus);
                if (messagesByStatus == null)
                {
                    messagesByStatus = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(pms_info.AvailStatusRoomRateKey, messagesByStatus);
                }

                messagesByStatus.TryGetValue(pms_info.AvailStatusMessageKey, out availabilityStatus);
                if (availabilityStatus == null)
                {
                    availabilityStatus = new List<AvailStatusMessageType>();
                    messagesByStatus.Add(pms_info.AvailStatusMessageKey, availabilityStatus);
                }

                avail_status_message = this.CreateGenericAvailStatusMessageType(pms_info);
                // The booking limit is written only when the entry has an availability value.
                // Otherwise the element carries just the dates and codes from
                // CreateGenericAvailStatusMessageType.
                if (pms_info.Availability.HasValue)
                {
                    avail_status_message.BookingLimitMessageTypeSpecified = true;
                    avail_status_message.BookingLimitMessageType = AvailStatusMessageTypeBookingLimitMessageType.SetLimit;
                    avail_status_message.BookingLimit = pms_info.Availability.Value.ToString();
                }

                availabilityStatus.Add(avail_status_message);
            }
        }

        /// <summary>
        /// generates the inventory message.
        /// </summary>
        /// <param name="channelMessageId">Message id to generate.</param>
        /// <returns>generated message</returns>
        protected OTA_HotelInvCountNotifRQ CreateInventoryMessage(out Guid channelMessageId)
        {
            OTA_HotelInvCountNotifRQ invCountNotif = new OTA_HotelInvCountNotifRQ();
            channelMessageId = Guid.NewGuid();
            invCountNotif.TimeStampSpecified = true;
            invCountNotif.TimeStamp = DateTime.UtcNow;
            invCountNotif.Version = 3.0M;
            // The chain and hotel codes of the channel hotel identify the target property for the
            // whole inventory request.
            invCountNotif.Inventories = new com.omnibees.pmscert.InvCountType
            {
                ChainCode = _hotel.ChannelHotelChainCode,
                HotelCode = _hotel.ChannelHotelCode
            };

            // this attribute will be used on response to indentify the
            // message that response to.
            invCountNotif.EchoToken = this.ExportMessageInformation.ExportProcessID.ToHex()
                                       + " - " + channelMessageId.ToHex();

            return invCountNotif;
        }

        /// <summary>
        /// generates the restriction message.
        /// </summary>
        /// <param name="channelMessageId">Message id to generate.</param>
        /// <returns>generated message</returns>
        protected OTA_HotelAvailNotifRQ CreateRestrictionMessage(out Guid channelMessageId)
        {
            OTA_HotelAvailNotifRQ avaRestNotitf = new OTA_HotelAvailNotifRQ();
            avaRestNotitf.Version = 3.0M;
            // The EchoToken joins the export process id and this message's new id in hex,
            // separated by " - ". SendParticularData copies it into the ChannelMessage as
            // MessageIdentifier, and it is also shown in thrown error texts.
            channelMessageId = Guid.NewGuid();
            avaRestNotitf.EchoToken = this.ExportMessageInformation.ExportProcessID.ToHex()
                                      + " - " + channelMessageId.ToHex();
            avaRestNotitf.TimeStampSpecified = true;
            avaRestNotitf.TimeStamp = DateTime.UtcNow;
            avaRestNotitf.AvailStatusMessages = new com.omnibees.pmscert.OTA_HotelAvailNotifRQAvailStatusMessages();
            avaRestNotitf.AvailStatusMessages.HotelCode = this._hotel.ChannelHotelCode;
            avaRestNotitf.AvailStatusMessages.HotelName = this._hotel.ChannelHotelName;

            // MessageContentCode Então Refere-se a quais dados estão a ser inseridos na atualização de inventário 
            avaRestNotitf.MessageContentCode = "99";

            return avaRestNotitf;
        }

        /// <summary>
        /// generates the availability messages.
        /// </summary>
        /// <param name="channelMessageId">Message id to generate.</param>
        /// <returns>generated message</returns>
        protected OTA_HotelAvailNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            // Built the same way as the restriction request: same version, token format, timestamp
            // and hotel fields. Only MessageContentCode differs.
            OTA_HotelAvailNotifRQ avaRestNotitf = new OTA_HotelAvailNotifRQ();
            avaRestNotitf.Version = 3.0M;
            channelMessageId = Guid.NewGuid();
            avaRestNotitf.EchoToken = this.ExportMessageInformation.ExportProcessID.ToHex()
                                      + " - " + channelMessageId.ToHex();
            avaRestNotitf.TimeStampSpecified = true;
            avaRestNotitf.TimeStamp = DateTime.UtcNow;
            avaRestNotitf.AvailStatusMessages = new com.omnibees.pmscert.OTA_HotelAvailNotifRQAvailStatusMessages();
            avaRestNotitf.AvailStatusMessages.HotelCode = this._hotel.ChannelHotelCode;
            avaRestNotitf.AvailStatusMessages.HotelName = this._hotel.ChannelHotelName;

            // MessageContentCode Então Refere-se a quais dados estão a ser inseridos na atualização de inventário 
            avaRestNotitf.MessageContentCode = "3";

            return avaRestNotitf;
        }

        /// <summary>
        /// generates the prices messages.
        /// </summary>
        /// <param name="channelMessageId">Message id to generate.</param>
        /// <returns>generated message</returns>
        protected OTA_HotelRateAmountNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            OTA_HotelRateAmountNotifRQ rsRQ = new OTA_HotelRateAmountNotifRQ();
            // The out id is generated before the EchoToken is built because the token embeds it.
            rsRQ.Version = 3.0M;
            channelMessageId = Guid.NewGuid();

            //// this attribute will be used on response to indentify the
            //// message that response to.
            rsRQ.EchoToken = this.ExportMessageInformation.ExportProcessID.ToHex() + " - " + channelMessageId.ToHex();
            rsRQ.TimeStampSpecified = true;
            rsRQ.TimeStamp = DateTime.UtcNow;
            // The container is created empty; SendParticularData later fills RateAmountMessage
            // with that request's elements.
            rsRQ.RateAmountMessages = new com.omnibees.pmscert.OTA_HotelRateAmountNotifRQRateAmountMessages();
            rsRQ.RateAmountMessages.HotelCode = this._hotel.ChannelHotelCode;
            rsRQ.RateAmountMessages.HotelName = this._hotel.ChannelHotelName;
            return rsRQ;
        }

        private AvailStatusMessageType CreateGenericAvailStatusMessageType(ExportPMSInfo gcPMSInfo)
        {
            // Shared by availability and restriction elements. Start and End keep the entry's full
            // DateTime values.
            AvailStatusMessageType availPriceMessageInformation = new AvailStatusMessageType();
            availPriceMessageInformation.StatusApplicationControl = new com.omnibees.pmscert.StatusApplicationControlType();
            availPriceMessageInformation.StatusApplicationControl.Start = gcPMSInfo.FromDate.Value;
            availPriceMessageInformation.StatusApplicationControl.End = gcPMSInfo.ToDate.Value;
            // Room and rate plan codes are set only when non-empty, so a missing code is left out
            // of the element.
            if (!string.IsNullOrEmpty(gcPMSInfo.Room))
            {
                availPriceMessageInformation.StatusApplicationControl.InvTypeCode = gcPMSInfo.Room;
            }

            if (!string.IsNullOrEmpty(gcPMSInfo.Rate))
            {
                availPriceMessageInformation.StatusApplicationControl.RatePlanCode = gcPMSInfo.Rate;
            }

            return availPriceMessageInformation;
        }

        /// <summary>
        /// Adds restriction data to availability-status elements grouped by AvailStatusRoomRateKey
        /// and AvailStatusMessageKey. It may reuse an element already in the group, so one element
        /// can carry several restrictions.
        /// </summary>
        private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate, EDataUpdateType exportConcept)
        {
            Dictionary<string, List<AvailStatusMessageType>> messagesByStatus = null;
            List<AvailStatusMessageType> availabilityStatus = null;
            AvailStatusMessageType avail_status_message = null;

            foreach (ExportPMSInfo pms_info in elementPMSByPeriod)
            {
                // Get-or-create for both levels, so every restriction concept for the same keys
                // looks in one shared list.
                availStatusMessagesByRoomRate.TryGetValue(pms_info.AvailStatusRoomRateKey, out messagesByStatus);
                if (messagesByStatus == null)
                {
                    messagesByStatus = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(pms_info.AvailStatusRoomRateKey, messagesByStatus);
                }

                messagesByStatus.TryGetValue(pms_info.AvailStatusMessageKey, out availabilityStatus);
                if (availabilityStatus == null)
                {
                    availabilityStatus = new List<AvailStatusMessageType>();
                    messagesByStatus.Add(pms_info.AvailStatusMessageKey, availabilityStatus);
                }

                // Reset for every entry, so an element chosen for the previous entry is never
                // reused by accident.
                avail_status_message = null;
                foreach (AvailStatusMessageType avsmType in availabilityStatus)
                {
                    // For close concepts, the first element in the list with no RestrictionStatus
                    // is reused. For length-of-stay concepts, the first element in the list is
                    // reused whatever it already holds.
                    switch (exportConcept)
                    {
                        case EDataUpdateType.RPClosed:
                        case EDataUpdateType.RPArriveClosed:
                        case EDataUpdateType.RPDepartureClosed:
                            if (avsmType.RestrictionStatus != null)
                            {
                                // An element that already has a close status is skipped, so each
                                // close restriction ends up on a separate element. For example, a
                                // master close followed by an arrival close for the same keys
                                // gives two elements.
                                continue;
                            }

                            avail_status_message = avsmType;
                            break;
                        case EDataUpdateType.RPArriveMinNights:
                        case EDataUpdateType.RPArriveMaxNights:
                            avail_status_message = avsmType;
                            break;
                        default:
                            break;
                    }

                    if (avail_status_message != null)
                    {
                        break;
                    }
                }

                // If no element qualified, a new one is created and appended to the group.
                if (avail_status_message == null)
                {
                    avail_status_message = this.CreateGenericAvailStatusMessageType(pms_info);
                    availabilityStatus.Add(avail_status_message);
                }

                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:
                        // Creates a fresh status; the chosen element had none when selected for a
                        // close concept, so no earlier restriction is lost.
                        avail_status_message.RestrictionStatus = new AvailStatusMessageTypeRestrictionStatus
                        {
                            StatusSpecified = true
                        };

                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            avail_status_message.RestrictionStatus.RestrictionSpecified = true;
                            avail_status_message.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Master;
                            // Close.Value requires a value. SendParticularData passes only entries
                            // filtered on Close.HasValue; the arrival and departure branches rely
                            // on the same filtering.
                            avail_status_message.RestrictionStatus.Status = (pms_info.Close.Value) ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            avail_status_message.RestrictionStatus.RestrictionSpecified = true;
                            avail_status_message.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Arrival;
                            avail_status_message.RestrictionStatus.Status = (pms_info.CloseArrival.Value) ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            avail_status_message.RestrictionStatus.RestrictionSpecified = true;
                            avail_status_message.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Departure;
                            avail_status_message.RestrictionStatus.Status = (pms_info.CloseDeparture.Value) ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }

                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                        // Length-of-stay entries accumulate on one element. SendParticularData
                        // sends the maximum before the minimum, so an element can carry both.
                        if (avail_status_message.LengthsOfStay == null)
                        {
                            avail_status_message.LengthsOfStay = new com.omnibees.pmscert.LengthsOfStayType();
                        }

                        // The existing array is copied into a list so a new entry can be appended
                        // and the array rebuilt.
                        List<com.omnibees.pmscert.LengthsOfStayTypeLengthOfStay> loss = new List<com.omnibees.pmscert.LengthsOfStayTypeLengthOfStay>();
                        if (avail_status_message.LengthsOfStay.LengthOfStay != null && avail_status_message.LengthsOfStay.LengthOfStay.Any())
                        {
                            loss = avail_status_message.LengthsOfStay.LengthOfStay.ToList();
                        }

                        com.omnibees.pmscert.LengthsOfStayTypeLengthOfStay los = new com.omnibees.pmscert.LengthsOfStayTypeLengthOfStay();
                        los.MinMaxMessageTypeSpecified = true;
                        loss.Add(los);
                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            los.TimeUnitSpecified = true;
                            los.TimeUnit = com.omnibees.pmscert.TimeUnitType.Day;
                            // A minimum of null or 1 is sent as DELETEMINLOS; any other value is
                            // sent as its own number. For example, 4 gives "4".
                            los.Time = (pms_info.ArrivalMinLOS.GetValueOrDefault(1) != 1 ? pms_info.ArrivalMinLOS.ToString() : DELETEMINLOS);
                            los.MinMaxMessageType = com.omnibees.pmscert.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Minimum;
                        }

                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            los.TimeUnitSpecified = true;
                            los.TimeUnit = com.omnibees.pmscert.TimeUnitType.Day;
                            // A maximum of null or equal to DEFAULTMAXLOS is sent as DELETEMAXLOS;
                            // any other value is sent as its own number. For example, 14 gives
                            // "14".
                            los.Time = (pms_info.ArrivalMaxLOS.GetValueOrDefault(DEFAULTMAXLOS) != DEFAULTMAXLOS ? pms_info.ArrivalMaxLOS.ToString() : DELETEMAXLOS);
                            los.MinMaxMessageType = com.omnibees.pmscert.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Maximum;
                        }

                        // The rebuilt array replaces the old one and contains the old entries plus
                        // the new one.
                        avail_status_message.LengthsOfStay.LengthOfStay = loss.ToArray();
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds rate elements grouped by AvailStatusRateKey first and AvailStatusRoomKey second.
        /// SendParticularData makes one price request per outer key, so one request holds every
        /// room sharing that rate key.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<RateAmountMessageType>>> rateMessagesByRoomRate, EDataUpdateType exportConcept)
        {
            Dictionary<string, List<RateAmountMessageType>> messagesByStatus = null;
            List<RateAmountMessageType> rateMessages = null;
            RateAmountMessageType rateMessage = null;

            foreach (ExportPMSInfo pms_info in elementPMSByPeriod)
            {
                // The nesting is rate first, room second, which is the reverse of the room-first
                // grouping used for inventory.
                rateMessagesByRoomRate.TryGetValue(pms_info.AvailStatusRateKey, out messagesByStatus);
                if (messagesByStatus == null)
                {
                    messagesByStatus = new Dictionary<string, List<RateAmountMessageType>>();
                    rateMessagesByRoomRate.Add(pms_info.AvailStatusRateKey, messagesByStatus);
                }

                messagesByStatus.TryGetValue(pms_info.AvailStatusRoomKey, out rateMessages);
                if (rateMessages == null)
                {
                    rateMessages = new List<RateAmountMessageType>();
                    messagesByStatus.Add(pms_info.AvailStatusRoomKey, rateMessages);
                }

                // One rate element per period entry, appended to the room list under its rate key.
                rateMessage = this.CreateGenericRateMessageType(pms_info);
                rateMessages.Add(rateMessage);
            }
        }

        /// <summary>
        /// Age-qualifying code written on adult price rows. It is virtual so a derived channel
        /// class can supply a different code.
        /// </summary>
        protected virtual string ADULTCODE
        {
            get
            {
                return "10";
            }
        }

        /// <summary>
        /// Age-qualifying code for child price rows; it can also be overridden.
        /// </summary>
        protected virtual string CHILDCODE
        {
            get
            {
                return "8";
            }
        }

        /// <summary>
        /// Age-qualifying code for the extra-adult row, which is sent with NumberOfGuests "0".
        /// </summary>
        protected virtual string EXTRAADULTCODE
        {
            get
            {
                return "12";
            }
        }

        private RateAmountMessageType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            // Builds one rate element with per-guest amounts: a row per adult count, a row per
            // child count, and one extra-adult row. Counts come from the price list and the
            // entry's limits, and the hotel's fill prices cover counts that have no price.
            RateAmountMessageType rAmountMessage = new RateAmountMessageType();
            rAmountMessage.StatusApplicationControl = new com.omnibees.pmscert.StatusApplicationControlType();
            rAmountMessage.StatusApplicationControl.Start = chPMSInfo.FromDate.Value;
            rAmountMessage.StatusApplicationControl.End = chPMSInfo.ToDate.Value;
            if (!string.IsNullOrEmpty(chPMSInfo.Room))
            {
                rAmountMessage.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
            }

            if (!string.IsNullOrEmpty(chPMSInfo.Rate))
            {
                rAmountMessage.StatusApplicationControl.RatePlanCode = chPMSInfo.Rate;
            }

            // Each element carries exactly one rate, whose currency is set even when no amounts
            // follow.
            rAmountMessage.Rates = new com.omnibees.pmscert.ArrayOfRateRate[1];
            rAmountMessage.Rates[0] = new com.omnibees.pmscert.ArrayOfRateRate();

            rAmountMessage.Rates[0].CurrencyCode = chPMSInfo.Currency;
            // With no prices, or when the action is Delete, the rate carries only its currency and
            // no guest amounts.
            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && chPMSInfo.ExportElementAction != EExportElementAction.Delete)
            {
                List<com.omnibees.pmscert.ArrayOfBaseByGuestAmtBaseByGuestAmt> amts = new List<com.omnibees.pmscert.ArrayOfBaseByGuestAmtBaseByGuestAmt>();
                com.omnibees.pmscert.ArrayOfBaseByGuestAmtBaseByGuestAmt price_guest = null;

                //Min adults ocupancy
                int min = 0;
                // The starting point is the smallest adult count that has a price, or 0 when there
                // are no adult prices.
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                {
                    min = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Min(x => x.OcupancyCount);
                }

                //Min adults to export
                if (chPMSInfo.MinAdults.HasValue)
                {
                    // MinAdults replaces the priced minimum when it is not lower, or when it is
                    // lower and FillAdultPrice exists to cover the missing counts. For example,
                    // prices from 2 adults and MinAdults 1 give 1 only with a fill price.
                    if (chPMSInfo.MinAdults.Value >= min || (chPMSInfo.MinAdults.Value < min && _hotel.FillAdultPrice.HasValue))
                    {
                        min = chPMSInfo.MinAdults.Value;
                    }
                }

                //Max adults ocupancy
                int max = 0;
                // The starting point is the largest adult count that has a price, or 0 when there
                // are none.
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                {
                    max = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Max(x => x.OcupancyCount);
                }

                //Max adultos to export
                if (chPMSInfo.MaxAdults.HasValue)
                {
                    // MaxAdults lowers the maximum freely but raises it only when FillAdultPrice
                    // exists. For example, prices for 1 and 2, MaxAdults 3 and a fill of 50 give
                    // rows 1, 2 and 3, with 50 for 3; without the fill, rows stop at 2.
                    if (chPMSInfo.MaxAdults.Value <= max || (chPMSInfo.MaxAdults.Value > max && _hotel.FillAdultPrice.HasValue))
                    {
                        max = chPMSInfo.MaxAdults.Value;
                    }
                }

                OccupancyPrice daily_adultPriceInfo = null;
                OccupancyPrice daily_childPriceInfo = null;
                // No adult rows are produced when the maximum is 0 or below the minimum.
                if (max > 0 && (max >= min))
                {
                    for (int i = min; i <= max; i++)
                    {
                        // Counts with neither a price nor a fill value are skipped, so the rows
                        // can have gaps.
                        daily_adultPriceInfo = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == i);
                        if (daily_adultPriceInfo != null || _hotel.FillAdultPrice.HasValue)
                        {
                            price_guest = new com.omnibees.pmscert.ArrayOfBaseByGuestAmtBaseByGuestAmt();
                            amts.Add(price_guest);
                            price_guest.AmountAfterTaxSpecified = true;
                            price_guest.NumberOfGuests = i.ToString();
                            price_guest.AgeQualifyingCode = this.ADULTCODE;
                            if (daily_adultPriceInfo != null)
                            {
                                // Amount is PriceBeforeTax when TaxIncluded is false, otherwise
                                // Price, plus FixedTax when FixedTaxIncluded is true. For example,
                                // Price 100 and FixedTax 5 with both flags true give 105. Both
                                // flags must have values.
                                price_guest.AmountAfterTax = (!chPMSInfo.TaxIncluded.Value) ? ((chPMSInfo.FixedTaxIncluded.Value) ? daily_adultPriceInfo.PriceBeforeTax + daily_adultPriceInfo.FixedTax : daily_adultPriceInfo.PriceBeforeTax) : ((chPMSInfo.FixedTaxIncluded.Value) ? daily_adultPriceInfo.Price + daily_adultPriceInfo.FixedTax : daily_adultPriceInfo.Price);
                            }
                            else
                            {
                                // A count without a price but inside the range gets the hotel's
                                // adult fill amount.
                                price_guest.AmountAfterTax = _hotel.FillAdultPrice.Value;
                            }
                        }
                    }
                }

                #region Child  Ocupancy

                //Min childs ocupancy
                min = 0;
                // Child rows repeat the adult logic with child prices, MinChilds, MaxChilds and
                // FillChildPrice; min and max are reset first.
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Any())
                {
                    min = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Min(x => x.OcupancyCount);
                }

                //Min child to export
                if (chPMSInfo.MinChilds.HasValue)
                {
                    // A lower MinChilds is accepted only when FillChildPrice exists to cover the
                    // missing counts.
                    if (chPMSInfo.MinChilds.Value >= min || (chPMSInfo.MinChilds.Value < min && _hotel.FillChildPrice.HasValue))
                    {
                        min = chPMSInfo.MinChilds.Value;
                    }
                }

                //Max childs ocupancy
                max = 0;
                if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Any())
                {
                    max = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Child).Max(x => x.OcupancyCount);
                }

                //Max child to export
                if (chPMSInfo.MaxChilds.HasValue)
                {
                    // A higher MaxChilds is accepted only with FillChildPrice. && binds tighter
                    // than ||, so the condition groups the same way as in the adult case.
                    if (chPMSInfo.MaxChilds.Value <= max || chPMSInfo.MaxChilds.Value > max && _hotel.FillChildPrice.HasValue)
                    {
                        max = chPMSInfo.MaxChilds.Value;
                    }
                }

                if (max > 0 && (max >= min))
                {
                    for (int i = min; i <= max; i++)
                    {
                        // Each child count from min to max gets its own row, using the same tax
                        // rules as adults, or the child fill price.
                        daily_childPriceInfo = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Child && x.OcupancyCount == i);
                        if (daily_childPriceInfo != null || _hotel.FillChildPrice.HasValue)
                        {
                            price_guest = new com.omnibees.pmscert.ArrayOfBaseByGuestAmtBaseByGuestAmt();
                            amts.Add(price_guest);
                            price_guest.AmountAfterTaxSpecified = true;
                            price_guest.NumberOfGuests = i.ToString();
                            price_guest.AgeQualifyingCode = this.CHILDCODE;
                            if (daily_childPriceInfo != null)
                            {
                                price_guest.AmountAfterTax = (!chPMSInfo.TaxIncluded.Value) ? ((chPMSInfo.FixedTaxIncluded.Value) ? daily_childPriceInfo.PriceBeforeTax + daily_childPriceInfo.FixedTax : daily_childPriceInfo.PriceBeforeTax) : ((chPMSInfo.FixedTaxIncluded.Value) ? daily_childPriceInfo.Price + daily_childPriceInfo.FixedTax : daily_childPriceInfo.Price);
                            }
                            else
                            {
                                price_guest.AmountAfterTax = _hotel.FillChildPrice.Value;
                            }
                        }
                    }
                }

                #endregion

                #region Extra adult occupancy

                // An explicit extra-adult price for one extra person is looked up first.
                var ocupancyNoHab1_1 = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.ExtraAdult && x.OcupancyCount == 1);
                OccupancyPrice ocupancyNoHab2_0 = null;

                // A null ExtraAdults flag counts as true. The block is skipped only when there is
                // no explicit price and ExtraAdults is false.
                if (ocupancyNoHab1_1 != null || chPMSInfo.ExtraAdults.GetValueOrDefault(true))
                {
                    price_guest = new com.omnibees.pmscert.ArrayOfBaseByGuestAmtBaseByGuestAmt();
                    price_guest.AmountAfterTaxSpecified = true;
                    // Without an explicit price, the extra-adult amount is derived from adult
                    // prices at MaxAdults+1 and MaxAdults, subtracting the second from the first
                    // further down.
                    if (ocupancyNoHab1_1 == null && chPMSInfo.MaxAdults.HasValue && chPMSInfo.ExtraAdults.GetValueOrDefault(true))
                    {
                        ocupancyNoHab1_1 = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == chPMSInfo.MaxAdults.Value + 1);
                        ocupancyNoHab2_0 = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == chPMSInfo.MaxAdults.Value);
                    }

                    // If neither a price nor FillAdultPrice is available, the element created above
                    // is not added to the list.
                    if ((ocupancyNoHab1_1 != null || _hotel.FillAdultPrice.HasValue))
                    {
                        amts.Add(price_guest);
                        decimal daily_extraAdultPrice = decimal.Zero;
                        // The base for subtraction is set only in the derived case. An explicit
                        // extra-adult price therefore has 0 subtracted.
                        if (ocupancyNoHab2_0 != null)
                        {
                            daily_extraAdultPrice = (!chPMSInfo.TaxIncluded.Value) ? ((chPMSInfo.FixedTaxIncluded.Value) ? ocupancyNoHab2_0.PriceBeforeTax + ocupancyNoHab2_0.FixedTax : ocupancyNoHab2_0.PriceBeforeTax) : ((chPMSInfo.FixedTaxIncluded.Value) ? ocupancyNoHab2_0.Price + ocupancyNoHab2_0.FixedTax : ocupancyNoHab2_0.Price);
                        }

                        if (ocupancyNoHab1_1 != null)
                        {
                            // The subtraction applies in both tax branches. For example, MaxAdults
                            // 2 with prices of 130 for 3 adults and 100 for 2 gives 30. If the
                            // price for 2 is missing, the full 130 is sent.
                            price_guest.AmountAfterTax = (!chPMSInfo.TaxIncluded.Value) ? ((chPMSInfo.FixedTaxIncluded.Value) ? ocupancyNoHab1_1.PriceBeforeTax + ocupancyNoHab1_1.FixedTax : ocupancyNoHab1_1.PriceBeforeTax) - daily_extraAdultPrice : ((chPMSInfo.FixedTaxIncluded.Value) ? ocupancyNoHab1_1.Price + ocupancyNoHab1_1.FixedTax : ocupancyNoHab1_1.Price) - daily_extraAdultPrice;
                        }
                        else
                        {
                            // Without any usable price, the adult fill price is sent as the
                            // extra-adult amount.
                            price_guest.AmountAfterTax = _hotel.FillAdultPrice.Value;
                        }

                        price_guest.AgeQualifyingCode = this.EXTRAADULTCODE;
                        price_guest.NumberOfGuests = "0";
                    }
                }

                #endregion

                // BaseByGuestAmts is set only when at least one row was built. Otherwise the rate
                // keeps just its currency.
                if (amts.Any())
                {
                    rAmountMessage.Rates[0].BaseByGuestAmts = amts.ToArray();
                }
            }

            return rAmountMessage;
        }

        /// <summary>
        /// Updates the data to export
        /// </summary>
        protected override void UpdateExportedData()
        {
            CommonTraceLog.GeneralLog.TraceVerbose("Entro al UpdateExportedData");
            // Fills ExportMessageInformation before saving it, including the ChannelMessage
            // entries and states that SendParticularData adds to MessagesIncluded.
            this.FillExportMessageInformation();
            ManagePMSExportedData manager = new ManagePMSExportedData();
            manager.UpdateChannelMessageExportedData(this.ExportMessageInformation);
        }

        /// <summary>
        /// Sends patricular Message.
        /// </summary>
        /// <param name="error">out Error</param>
        /// <param name="externalResponse">if true error comes from exernal Channel</param>
        /// <returns>bool if the operation was succesfully.</returns>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            // Defaults to true; at the end it becomes true only if every group that ran got a
            // successful response.
            externalResponse = true;
            error = string.Empty;
            ECode exceptionCode = ECode.None;
            object _wsresponse = null;
            List<ExportPMSInfo> elementPMSByPeriod = null;
            Dictionary<string, Dictionary<string, List<BaseInvCountType>>> inventoriesByRoom = new Dictionary<string, Dictionary<string, List<BaseInvCountType>>>();
            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> restrictionsByRoomRate = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<RateAmountMessageType>>> rateMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<RateAmountMessageType>>>();
            Guid channelMessageId;
            List<ExportPeriodDefinition> availabilityPeriods = null;
            List<ExportPeriodDefinition> pricesPeriods = null;

            // A non-positive day count leaves the period list null, and null is what
            // GetExportPMSInfoByPeriod then receives.
            if (this.AvailabilityPeriodDaysCount > 0)
            {
                availabilityPeriods = new List<ExportPeriodDefinition>();
                this.FillExportPeriodList(this.AvailabilityPeriodDaysCount, availabilityPeriods);
            }

            if (this.PricePeriodDaysCount > 0)
            {
                pricesPeriods = new List<ExportPeriodDefinition>();
                this.FillExportPeriodList(this.PricePeriodDaysCount, pricesPeriods);
            }

            //// Create inventory messages 
            if (this._exportPMSDataByRoom != null && this._exportPMSDataByRoom.Any())
            {
                foreach (ExportData exportData in this._exportPMSDataByRoom.Values)
                {
                    // Room-level entries with availability feed only the inventory messages;
                    // restrictions and prices come from the rate-plan dictionaries below.
                    if (exportData.RoomData != null && exportData.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        elementPMSByPeriod = this.GetExportPMSInfoByPeriod(exportData.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), availabilityPeriods, EDataUpdateType.RTInventory);
                        this.IncludeInventoryPeriods(elementPMSByPeriod, inventoriesByRoom);
                    }

                    if (exportData.RoomRateData != null && exportData.RoomRateData.Values.Any())
                    {
                        // Each rate plan's per-date entries are filtered once per concept. Only
                        // entries holding that concept's value go to GetExportPMSInfoByPeriod.
                        foreach (Dictionary<DateTime, ExportPMSInfo> exportPMSBydateData in exportData.RoomRateData.Values)
                        {
                            //// INVOTADA  ************   attributes of the new pull model or obligated for availability availability.

                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(exportPMSBydateData.Values.Where(x => x.Availability.HasValue).ToList(), availabilityPeriods, EDataUpdateType.RTInventory);
                            // Rate-plan entries with availability become availability-status
                            // elements with a booking limit, separate from the inventory elements.
                            this.IncludeAvailabilityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate);

                            //// Restrictions

                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(exportPMSBydateData.Values.Where(x => x.Close.HasValue).ToList(), availabilityPeriods, EDataUpdateType.RPClosed);
                            // Close restrictions are added before length-of-stay ones. This order
                            // decides which element a length-of-stay entry attaches to, because
                            // those reuse the first element of their group.
                            this.AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, restrictionsByRoomRate, EDataUpdateType.RPClosed);

                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(exportPMSBydateData.Values.Where(x => x.CloseArrival.HasValue).ToList(), availabilityPeriods, EDataUpdateType.RPArriveClosed);
                            this.AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, restrictionsByRoomRate, EDataUpdateType.RPArriveClosed);

                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(exportPMSBydateData.Values.Where(x => x.CloseDeparture.HasValue).ToList(), availabilityPeriods, EDataUpdateType.RPDepartureClosed);
                            this.AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, restrictionsByRoomRate, EDataUpdateType.RPDepartureClosed);

                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(exportPMSBydateData.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), availabilityPeriods, EDataUpdateType.RPArriveMaxNights);
                            // The maximum is added before the minimum, so on a shared element the
                            // maximum entry comes first in LengthsOfStay.
                            this.AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, restrictionsByRoomRate, EDataUpdateType.RPArriveMaxNights);

                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(exportPMSBydateData.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), availabilityPeriods, EDataUpdateType.RPArriveMinNights);
                            this.AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, restrictionsByRoomRate, EDataUpdateType.RPArriveMinNights);

                            //// Prices
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(exportPMSBydateData.Values.Where(x => (x.Price != null && x.Price.Any()) || x.ExportElementAction == EExportElementAction.Delete).ToList(),
                                                            pricesPeriods, EDataUpdateType.RPRates);
                            // Entries are included when they have prices or a Delete action, so
                            // deletions reach CreateGenericRateMessageType and go out without
                            // amounts.
                            this.AnalyzeIncludeOnRateMessage(elementPMSByPeriod, rateMessagesByRoomRate, EDataUpdateType.RPRates);
                        }
                    }
                }
            }

            // Each group keeps a transport flag and a response-success flag. A group with no data
            // leaves both true.
            bool responseSatisfactory = true;
            OTA_HotelRateAmountNotifRS priceAmntRest = null;
            bool availStatusSuccess = true;
            var priceMessageInformationList = new List<PriceMessageInformation>();

            if (rateMessagesByRoomRate.Values != null &&
                rateMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de  precios para enviar");

                PriceMessageInformation priceMessageInformation = null;

                // One price request per outer rate key, holding every room list under that key.
                foreach (Dictionary<string, List<RateAmountMessageType>> rateMessagesByRoom in
                    rateMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    priceMessageInformation = new PriceMessageInformation();
                    priceMessageInformation.PriceMessage = this.CreatePricesMessage(out channelMessageId);

                    // Each ChannelMessage starts as Fail and becomes SendToChannel only after a
                    // successful response, so messages never posted or rejected stay Fail.
                    priceMessageInformation.PriceChannelMessage = new ChannelMessage
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier = ((OTA_HotelRateAmountNotifRQ)priceMessageInformation.PriceMessage).EchoToken,
                        ExportState = EChannelExportState.Fail
                    };

                    priceMessageInformationList.Add(priceMessageInformation);

                    List<RateAmountMessageType> rateMessages = new List<RateAmountMessageType>();
                    foreach (List<RateAmountMessageType> roomRateList in rateMessagesByRoom.Values.Where(x => x.Any()))
                    {
                        rateMessages.AddRange(roomRateList);
                    }

                    // LocatorID numbering restarts at 1 in each request, so identifiers are unique
                    // only within one request.
                    int uniqueId = 1;
                    foreach (RateAmountMessageType rateMessageRow in rateMessages)
                    {
                        rateMessageRow.LocatorID = uniqueId.ToString();
                        uniqueId++;
                    }

                    ((OTA_HotelRateAmountNotifRQ)priceMessageInformation.PriceMessage).RateAmountMessages.RateAmountMessage = rateMessages.ToArray();
                }

                int messageIndex = 0;
                object requestObj = null;

                // Requests go one at a time and the loop stops at the first transport failure or
                // unsuccessful response. Later price requests are then not sent.
                while (responseSatisfactory && availStatusSuccess && messageIndex < priceMessageInformationList.Count)
                {
                    priceAmntRest = null;
                    requestObj = (OTA_HotelRateAmountNotifRQ)priceMessageInformationList[messageIndex].PriceMessage;
                    // Unlike the other groups, a price message is added to MessagesIncluded only
                    // when it is about to be posted, so unsent price messages are not recorded.
                    this.ExportMessageInformation.MessagesIncluded.Add(priceMessageInformationList[messageIndex].PriceChannelMessage);
                    responseSatisfactory = this.HTTPPost(this.UrlOmnibeesExportPrices, requestObj, ChannelComunicationBase.EPostType.RateUpdateRQ, out _wsresponse, out error, out exceptionCode);
                    if (_wsresponse != null)
                    {
                        priceAmntRest = _wsresponse as OTA_HotelRateAmountNotifRS;
                    }

                    // A response counts as successful only if it parsed as the rate response type,
                    // has Success, and has no errors. A null or unparsed response is a failure.
                    availStatusSuccess =
                        priceAmntRest != null && priceAmntRest.Success != null &&
                        (priceAmntRest.Errors == null || !priceAmntRest.Errors.Any());
                    
                    if (availStatusSuccess)
                    {
                        priceMessageInformationList[messageIndex].PriceChannelMessage.ExportState = EChannelExportState.SendToChannel;
                        // Warnings with code "PriceUpdateRequestAlreadyExist" are ignored; all
                        // other warning values are added to Warnings.
                        if (priceAmntRest.Warnings != null && priceAmntRest.Warnings.Any(x => x.Code != "PriceUpdateRequestAlreadyExist"))
                        {
                            foreach (com.omnibees.pmscert.WarningType warning in priceAmntRest.Warnings.Where(x => x.Code != "PriceUpdateRequestAlreadyExist"))
                            {
                                this.Warnings.AddSafe(warning.Value);
                            }
                        }
                    }

                    messageIndex++;
                }

                // Throws only when the post itself worked and the channel returned error entries.
                // A transport failure instead leaves result false with HTTPPost's error text.
                if (!availStatusSuccess && responseSatisfactory &&
                    priceAmntRest != null && priceAmntRest.Errors != null && priceAmntRest.Errors.Any())
                {
                    List<string> errorsStr = new List<string>();
                    if (priceAmntRest.Errors != null)
                    {
                        errorsStr.AddRange(priceAmntRest.Errors.Distinct().Select(x => x.Value));
                    }

                    // Errors are trimmed, blanks dropped and duplicates removed. For example,
                    // errors "A" and " B " give "Prices (token):<br></br>A<br></br>B".
                    error = "Prices" +
                            (!string.IsNullOrEmpty(priceAmntRest.EchoToken) ? " (" + priceAmntRest.EchoToken + ")" : string.Empty) +
                            ":<br></br>" +
                            string.Join("<br></br>", errorsStr.Distinct().Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    throw new ChannelResponseException(error);
                }
            }

            bool availStatusSuccessInv = true;
            bool respAvailInv = true;
            OTA_HotelInvCountNotifRS availInvenRest = null;
            OTA_HotelInvCountNotifRQ restNotifInven = null;
            var inventoryMessageInformationList = new List<AvailabilityMessageInformation>();

            // Inventory runs only if the price posts did not fail at transport level.
            if (responseSatisfactory && inventoriesByRoom.Values != null && inventoriesByRoom.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de inventario a enviar {0} ");

                AvailabilityMessageInformation inventoryMessageInformation = null;

                foreach (Dictionary<string, List<BaseInvCountType>> inventoriesByStatus in
                    inventoriesByRoom.Values.Where(x => x.Any()))
                {
                    inventoryMessageInformation = new AvailabilityMessageInformation();
                    inventoryMessageInformation.AvailabilityMessage = this.CreateInventoryMessage(out channelMessageId);

                    inventoryMessageInformation.AvailabilityChannelMessage = new ChannelMessage
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier =
                            ((OTA_HotelInvCountNotifRQ)inventoryMessageInformation.AvailabilityMessage).EchoToken,
                        ExportState = EChannelExportState.Fail
                    };

                    // Inventory messages are recorded at build time, so one built but never posted
                    // stays in MessagesIncluded as Fail.
                    this.ExportMessageInformation.MessagesIncluded.Add(inventoryMessageInformation.AvailabilityChannelMessage);

                    inventoryMessageInformationList.Add(inventoryMessageInformation);

                    List<BaseInvCountType> inventories = new List<BaseInvCountType>();
                    foreach (List<BaseInvCountType> row in inventoriesByStatus.Values.Where(x => x.Any()))
                    {
                        inventories.AddRange(row);
                    }

                    // Each inventory element gets an "Other" UniqueID numbered from 1 within its
                    // request.
                    int uniqueId = 1;
                    foreach (BaseInvCountType basInvCt in inventories)
                    {
                        basInvCt.UniqueID = new com.omnibees.pmscert.UniqueID_Type
                        {
                            Type = "Other",
                            ID = uniqueId.ToString()
                        };
                        uniqueId++;
                    }

                    ((OTA_HotelInvCountNotifRQ)inventoryMessageInformation.AvailabilityMessage).Inventories.Inventory = inventories.ToArray();
                }

                int messageIndex = 0;
                restNotifInven = null;

                while (respAvailInv && availStatusSuccessInv && messageIndex < inventoryMessageInformationList.Count)
                {
                    availInvenRest = null;
                    restNotifInven = (OTA_HotelInvCountNotifRQ)inventoryMessageInformationList[messageIndex].AvailabilityMessage;
                    // Inventory is the only group posted with the ExternalTimeOut overload; it
                    // uses the availability URL.
                    respAvailInv = this.HTTPPost(this.UrlOmnibeesExportAvailability, ExternalTimeOut, restNotifInven, ChannelComunicationBase.EPostType.InventoryUpdateRQ, out _wsresponse, out error, out exceptionCode);
                    if (_wsresponse != null)
                    {
                        availInvenRest = _wsresponse as OTA_HotelInvCountNotifRS;
                    }

                    // Same success rule as prices. On success, every warning is collected, with no
                    // code excluded.
                    availStatusSuccessInv = availInvenRest != null && availInvenRest.Success != null &&
                                            (availInvenRest.Errors == null || !availInvenRest.Errors.Any());

                    if (availStatusSuccessInv)
                    {
                        inventoryMessageInformationList[messageIndex].AvailabilityChannelMessage.ExportState = EChannelExportState.SendToChannel;
                        if (availInvenRest.Warnings != null && availInvenRest.Warnings.Any())
                        {
                            foreach (com.omnibees.pmscert.WarningType warning in availInvenRest.Warnings)
                            {
                                this.Warnings.AddSafe(warning.Value);
                            }
                        }
                    }

                    messageIndex++;
                }

                // The thrown inventory error text includes the response's warnings as well as its
                // errors.
                if (!availStatusSuccessInv && respAvailInv &&
                    availInvenRest != null && availInvenRest.Errors != null && availInvenRest.Errors.Any())
                {
                    List<string> errorsStr = new List<string>();
                    if (availInvenRest.Errors != null && availInvenRest.Errors.Any())
                    {
                        errorsStr.AddRange(availInvenRest.Errors.Where(x => !string.IsNullOrEmpty(x.Value)).Distinct().Select(x => x.Value));
                    }

                    if (availInvenRest.Warnings != null && availInvenRest.Warnings.Any())
                    {
                        errorsStr.AddRange(availInvenRest.Warnings.Where(x => !string.IsNullOrEmpty(x.Value)).Distinct().Select(x => x.Value));
                    }

                    error = "Inventory" +
                            (!string.IsNullOrEmpty(availInvenRest.EchoToken)
                                ? " (" + availInvenRest.EchoToken + ")"
                                : string.Empty) +
                            ":<br></br>" +
                            string.Join("<br></br>", errorsStr.Distinct().Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    throw new ChannelResponseException(error);
                }
            }

            bool availStatusSuccessLa = true;
            bool respAvail = true;
            OTA_HotelAvailNotifRS availResp = null;
            var availabilityMessageInformationList = new List<AvailabilityMessageInformation>();

            // Availability runs only if both the price and the inventory posts succeeded at
            // transport level.
            if (responseSatisfactory && respAvailInv &&
                availStatusMessagesByRoomRate.Values != null &&
                availStatusMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de disponibilidad, para enviar ");

                AvailabilityMessageInformation availabilityMessageInformation = null;

                foreach (Dictionary<string, List<AvailStatusMessageType>> availStatusMessagesByRoom in
                    availStatusMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    availabilityMessageInformation = new AvailabilityMessageInformation();
                    availabilityMessageInformation.AvailabilityMessage = this.CreateAvailabilityMessage(out channelMessageId);

                    availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier = ((OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).EchoToken,
                        ExportState = EChannelExportState.Fail
                    };

                    this.ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);

                    availabilityMessageInformationList.Add(availabilityMessageInformation);

                    List<AvailStatusMessageType> availStatusMessages = new List<AvailStatusMessageType>();
                    foreach (List<AvailStatusMessageType> availStatusMessagesList in availStatusMessagesByRoom.Values.Where(x => x.Any()))
                    {
                        availStatusMessages.AddRange(availStatusMessagesList);
                    }

                    // UniqueID numbering restarts at 1 in each availability request.
                    int uniqueId = 1;
                    foreach (AvailStatusMessageType avStMsType in availStatusMessages)
                    {
                        avStMsType.UniqueID = new com.omnibees.pmscert.UniqueID_Type
                        {
                            Type = "Other",
                            ID = uniqueId.ToString()
                        };
                        uniqueId++;
                    }

                    ((OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = availStatusMessages.ToArray();
                }

                object requestObj = null;
                int messageIndex = 0;
                availResp = null;

                // Stops at the first transport failure or unsuccessful response, leaving the
                // remaining availability requests unsent and marked Fail.
                while (respAvail && availStatusSuccessLa && messageIndex < availabilityMessageInformationList.Count)
                {
                    availResp = null;
                    requestObj = (OTA_HotelAvailNotifRQ)availabilityMessageInformationList[messageIndex].AvailabilityMessage;
                    respAvail = this.HTTPPost(this.UrlOmnibeesExportAvailability, requestObj, ChannelComunicationBase.EPostType.AvailRateUpdateRQ, out _wsresponse, out error, out exceptionCode);
                    if (_wsresponse != null)
                    {
                        availResp = _wsresponse as OTA_HotelAvailNotifRS;
                    }

                    availStatusSuccessLa = availResp != null && availResp.Success != null &&
                                           (availResp.Errors == null || !availResp.Errors.Any());

                    // On success, warnings from availability responses are not collected.
                    if (availStatusSuccessLa)
                    {
                        availabilityMessageInformationList[messageIndex].AvailabilityChannelMessage.ExportState = EChannelExportState.SendToChannel;
                    }

                    messageIndex++;
                }

                // Non-ignored warnings alone are enough to throw here, unlike the price and
                // restriction groups, which need error entries.
                if (!availStatusSuccessLa && respAvail && availResp != null 
                    && (
                    (availResp.Errors != null && availResp.Errors.Any()) ||
                    (availResp.Warnings != null && availResp.Warnings.Any(x => x.Code != "PriceUpdateRequestAlreadyExist")))
                    )
                {
                    List<string> errorsStr = new List<string>();
                    if (availResp.Errors != null)
                    {
                        errorsStr.AddRange(availResp.Errors.Where(x => !string.IsNullOrEmpty(x.Value)).Distinct().Select(x => x.Value));
                    }
                    if (availResp.Warnings != null)
                    {
                        errorsStr.AddRange(availResp.Warnings.Where(x => x.Code != "PriceUpdateRequestAlreadyExist").Distinct().Select(x => x.Value));
                    }

                    error = "Availability" +
                            (!string.IsNullOrEmpty(availResp.EchoToken) ? " (" + availResp.EchoToken + ")" : string.Empty) +
                            ":<br></br>" +
                            string.Join("<br></br>", errorsStr.Distinct().Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    throw new ChannelResponseException(error);                    
                }
            }

            bool availStatusSuccessRes = true;
            bool respAvailRes = true;
            OTA_HotelAvailNotifRS availRespRes = null;
            var restrictionMessageInformationList = new List<AvailabilityMessageInformation>();

            // Restrictions run last and only if prices, inventory and availability all succeeded
            // at transport level.
            if (responseSatisfactory && respAvailInv && respAvail &&
                restrictionsByRoomRate.Values != null && restrictionsByRoomRate.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de restricciones, para enviar ");

                AvailabilityMessageInformation restrictionMessageInformation = null;
                foreach (Dictionary<string, List<AvailStatusMessageType>> restrictionsByRoom in
                    restrictionsByRoomRate.Values.Where(x => x.Any()))
                {
                    restrictionMessageInformation = new AvailabilityMessageInformation();
                    restrictionMessageInformation.AvailabilityMessage = this.CreateRestrictionMessage(out channelMessageId);

                    restrictionMessageInformation.AvailabilityChannelMessage = new ChannelMessage
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier = ((OTA_HotelAvailNotifRQ)restrictionMessageInformation.AvailabilityMessage).EchoToken,
                        ExportState = EChannelExportState.Fail
                    };

                    this.ExportMessageInformation.MessagesIncluded.Add(restrictionMessageInformation.AvailabilityChannelMessage);

                    restrictionMessageInformationList.Add(restrictionMessageInformation);

                    List<AvailStatusMessageType> availStatusRestMessages = new List<AvailStatusMessageType>();
                    foreach (List<AvailStatusMessageType> availStatusMessagesList in restrictionsByRoom.Values.Where(x => x.Any()))
                    {
                        availStatusRestMessages.AddRange(availStatusMessagesList);
                    }

                    int uniqueId = 1;
                    foreach (AvailStatusMessageType avStMsType in availStatusRestMessages)
                    {
                        avStMsType.UniqueID = new com.omnibees.pmscert.UniqueID_Type
                        {
                            Type = "Other",
                            ID = uniqueId.ToString()
                        };
                        uniqueId++;
                    }

                    ((OTA_HotelAvailNotifRQ)restrictionMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = availStatusRestMessages.ToArray();
                }

                object requestObj = null;
                int messageIndex = 0;
                availRespRes = null;

                while (respAvailRes && availStatusSuccessRes && messageIndex < restrictionMessageInformationList.Count)
                {
                    availRespRes = null;
                    requestObj = (OTA_HotelAvailNotifRQ)restrictionMessageInformationList[messageIndex].AvailabilityMessage;
                    // Restriction requests use the same request type as availability and go to the
                    // availability URL, so their responses are read as OTA_HotelAvailNotifRS.
                    respAvailRes = this.HTTPPost(this.UrlOmnibeesExportAvailability, requestObj, ChannelComunicationBase.EPostType.AvailRateUpdateRQ, out _wsresponse, out error, out exceptionCode);
                    if (_wsresponse != null)
                    {
                        availRespRes = _wsresponse as OTA_HotelAvailNotifRS;
                    }

                    availStatusSuccessRes = availRespRes != null && availRespRes.Success != null &&
                                            (availRespRes.Errors == null || !availRespRes.Errors.Any());

                    if (availStatusSuccessRes)
                    {
                        restrictionMessageInformationList[messageIndex].AvailabilityChannelMessage.ExportState = EChannelExportState.SendToChannel;
                        if (availRespRes.Warnings != null && availRespRes.Warnings.Any())
                        {
                            foreach (com.omnibees.pmscert.WarningType warning in availRespRes.Warnings.Where(x => x.Code != "PriceUpdateRequestAlreadyExist"))
                            {
                                this.Warnings.AddSafe(warning.Value);
                            }
                        }
                    }

                    messageIndex++;
                }

                // Throws only on error entries from a post that worked at transport level;
                // warnings do not cause a throw here.
                if (!availStatusSuccessRes && respAvailRes && availRespRes != null && availRespRes.Errors != null && availRespRes.Errors.Any())
                {
                    List<string> errorsStr = new List<string>();
                    if (availRespRes.Errors != null)
                    {
                        errorsStr.AddRange(availRespRes.Errors.Where(x => !string.IsNullOrEmpty(x.Value)).Distinct().Select(x => x.Value));
                    }

                    error = "Restriction" + (!string.IsNullOrEmpty(availRespRes.EchoToken) ? " (" + availRespRes.EchoToken + ")" : string.Empty) + ":<br></br>" + string.Join("<br></br>", errorsStr.Distinct().Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    throw new ChannelResponseException(error);
                }
            }

            // True only if every group that ran had all its posts accepted without errors. Groups
            // with no data do not lower it.
            externalResponse = availStatusSuccessInv && availStatusSuccessLa && availStatusSuccess && availStatusSuccessRes;

            // The return value reflects only transport results. The error text left in error comes
            // from the last HTTPPost call made.
            bool result = respAvailInv && respAvail && responseSatisfactory && respAvailRes;

            return result;
        }

        /// <summary>
        /// finds PMS data to export according with this specific type CHN implementatio
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            // Collects the data to export through the inherited FindAlmeVoDataToExport; this class
            // adds nothing to that step.
            this.FindAlmeVoDataToExport();
        }
    }
}
