/*
 * Turns hotel availability, restriction and price records into OTA availability and rate-amount
 * notification requests for one external channel, and posts them as SOAP messages.
 * BuilParticularMessage splits each record by its weekday mask and merges it day by day into
 * per-room, per-rate and per-rate-and-meal-plan date tables held in _exportPMSDataByRoom.
 * SendParticularData groups those days into periods and builds AvailStatus and RateAmount entries.
 * It packs them into requests capped by the configured element counts and registers each request
 * under its echo token before the asynchronous send starts. SendMessageToChannel serializes one
 * registered request into a SOAP envelope with a username-token header and posts it with the
 * timeout for its kind; the Analize methods sort the reply into errors, communication problems and
 * warnings, which GetErrors later joins into one text.
 */
#region using directives

using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Collections.Concurrent;
using System.Threading;
using System.Globalization;

using ExternalChannelsCommon;
using ExternalChannel.Data;
using CommonCulture;
using System.Data;
using CommonTraceLog;
using DataObjects;
using Newtonsoft.Json;

using SiteMinderMessages.WSSiteMinder;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;
#endregion

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific exporter on top of ExportPMSDataGeneral. It fills the base hooks for
    /// message building, serialization, response parsing and retry and timeout settings. The
    /// inherited collections PMSDataInformation, DataToExport, ExternalRequestListByIdentifier and
    /// ExportMessageInformation are what these overrides read and write.
    /// </summary>
    public class CHN_SiteMinderExportPMSData2 : ExportPMSDataGeneral
    {
        #region Members

        /// <summary>
        /// AgeQualifyingCode written into the single guest-count entry that ParticularGetGuestCount
        /// builds when the hotel exports prices per guest.
        /// </summary>
        protected const string ADULTCODE = "10";
        /// <summary>
        /// Requestor ID type placed in the POS source of every availability and price request.
        /// Unlike the neighbouring constants it is an instance field, so a derived class can assign
        /// another value before messages are built.
        /// </summary>
        protected string SOURCEREQUESTORIDTYPE = "22";
        /// <summary>
        /// Requestor ID placed next to SOURCEREQUESTORIDTYPE in the POS source of each outgoing
        /// request.
        /// </summary>
        protected const string SOURCEREQUESTORIDID = "ALMEVO";
        private const string DELETEMINLOS = "1";
        /// <summary>
        /// Time value sent for a maximum length of stay when the stored value is missing or equals
        /// DEFAULTMAXLOS; see AnalyzeIncludeOnAvailStatusMessage.
        /// </summary>
        private const string DELETEMAXLOS = "999";

        /// <summary>
        /// Endpoint for availability and restriction requests. It is the hotel's SendAvailability
        /// URL when that is set and non-empty, otherwise the channel default.
        /// </summary>
        protected string UrlSiteMinderExportHotelAvailability
        {
            get;
            set;
        }

        /// <summary>
        /// Endpoint for rate-amount requests, also used by ExportRateFromFile. It is resolved like
        /// the availability URL, from the SendPrices entry or the default.
        /// </summary>
        protected string UrlSiteMinderExportHotelPrices
        {
            get;
            set;
        }

        /// <summary>
        /// Length in days of the windows that price entries are split into. When it is greater than
        /// zero, SendParticularData builds a period list with FillExportPeriodList, and price
        /// entries that fall in different windows go to different requests. When it is zero or
        /// negative, no window split is applied.
        /// </summary>
        protected int PricePeriodDaysCount
        {
            get;
            set;
        }

        /// <summary>
        /// Same as PricePeriodDaysCount, but for inventory, close and length-of-stay entries.
        /// </summary>
        protected int AvailabilityPeriodDaysCount
        {
            get;
            set;
        }

        /// <summary>
        /// Retry count handed to the base through GetCommunicationRetry.
        /// </summary>
        protected int MaxCommunicationRetry
        {
            get;
            set;
        }

        /// <summary>
        /// Number of concurrent external calls, reported through GetExternalAsyncQuantity.
        /// </summary>
        protected int SiteMinderAsyncQuantity
        {
            get;
            set;
        }

        /// <summary>
        /// Upper bound of AvailStatusMessage entries per availability request. SendParticularData
        /// closes a request when its counter equals this value, so with a bound of 100 and 250
        /// entries in one group it emits requests of 100, 100 and 50. The counter starts at one, so
        /// a bound of zero or less is never reached and each group then ends up in a single
        /// request.
        /// </summary>
        protected int MaxMessageAvailabilityElementCount
        {
            get;
            set;
        }

        /// <summary>
        /// Upper bound of RateAmountMessage entries per price request, applied the same way as the
        /// availability bound.
        /// </summary>
        protected int MaxMessagePriceElementCount
        {
            get;
            set;
        }


        /// <summary>
        /// Timeout set on the post for price requests; it also feeds GetExternalAsyncTimeout.
        /// </summary>
        protected int PricesTimeOut
        {
            get;
            set;
        }

        /// <summary>
        /// Timeout set on the post for availability requests; it also feeds
        /// GetExternalAsyncTimeout.
        /// </summary>
        protected int AvailabilityTimeOut
        {
            get;
            set;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Resolves every setting once. Each nullable per-hotel value is used when it has a value,
        /// and the channel default is used otherwise. For example, a hotel AvailabilityTimeOut of
        /// null with a default of 60 gives 60.
        /// </summary>
        public CHN_SiteMinderExportPMSData2(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, 
                                      DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // Start empty so that a hotel without specific URLs falls through to the defaults
            // below.
            string urlSiteMinderExportHotelAvailability = string.Empty;
            string urlSiteMinderExportHotelPrices = string.Empty;
            if(hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // TryGetValue leaves the out value null for a missing key. The IsNullOrEmpty
                // checks below treat null and empty alike, so a missing or blank entry selects the
                // default URL.
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out urlSiteMinderExportHotelAvailability);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendPrices, out urlSiteMinderExportHotelPrices);
            }
            // The username and password for the security header come only from the channel
            // defaults, never from the hotel.
            FixUserComunication = defaultConfigurations.FixUserComunication;
            FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
            // The ?? operator only falls back on null, so a hotel value of 0 still overrides the
            // default.
            AvailabilityTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
            PricesTimeOut = hotel.PriceTimeOut ?? defaultConfigurations.TimeOutExportPrices;
            UrlSiteMinderExportHotelAvailability = !string.IsNullOrEmpty(urlSiteMinderExportHotelAvailability) ? urlSiteMinderExportHotelAvailability : defaultConfigurations.UrlExportAvailability;
            UrlSiteMinderExportHotelPrices = !string.IsNullOrEmpty(urlSiteMinderExportHotelPrices) ? urlSiteMinderExportHotelPrices : defaultConfigurations.UrlExportPrices;
            // These caps decide how many entries SendParticularData packs into one request of each
            // kind.
            MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
            MaxMessagePriceElementCount = hotel.MaxPriceElementCount ?? defaultConfigurations.PricesMessageElementCount;
            PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount ?? defaultConfigurations.PricesPeriodDaysCount;
            AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;
            MaxCommunicationRetry = hotel.ExportCommunicationRetry ?? defaultConfigurations.MaxCommunicationRetry;
            SiteMinderAsyncQuantity = hotel.ExportExternalAsyncQuantity ?? defaultConfigurations.ThreadExternalAsyncQuantity;
        }
        #endregion
        
        #region Public Methods
        /// <summary>
        /// Posts a prepared rate request file to the price URL as a RateUpdateRQ. The parsed
        /// response and the error text from HttpPostFromFile are discarded, so callers only learn
        /// the boolean result.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {
            object response = null;
            string error;
            return HttpPostFromFile(exportFile, this.UrlSiteMinderExportHotelPrices, ChannelComunicationBase.EPostType.RateUpdateRQ, out response, out error);
        }
        #endregion
        #region Overriden Methods

        /// <summary>
        /// Set in the constructor and returned through GetComunicationUser and
        /// GetComunicationPassword. SerializeObject writes both into the WS-Security header of
        /// every request.
        /// </summary>
        protected string FixUserComunication
        {
            get;
            set;
        }

        protected string FixPasswordComunication
        {
            get;
            set;
        }

        protected override string GetComunicationUser()
        {
            return FixUserComunication;
        }

        protected override string GetComunicationPassword()
        {
            return FixPasswordComunication;
        }

        /// <summary>
        /// Builds the outgoing SOAP text. The request object is serialized with XmlSerializer and
        /// reloaded into an XmlDocument, and only its root element is copied into the envelope
        /// body. Post types other than AvailRateUpdateRQ and RateUpdateRQ get no serializer and
        /// yield an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string requestXml = string.Empty;


            XmlSerializer serializer = null;
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode bodyNode = null;
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                serializer = new XmlSerializer(typeof(SiteMinderMessages.WSSiteMinder.OTA_HotelAvailNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                serializer = new XmlSerializer(typeof(SiteMinderMessages.WSSiteMinder.OTA_HotelRateAmountNotifRQ));
            
            if (serializer != null)
            {

                MemoryStream memoryStreamProp = new MemoryStream();
                // XmlSerializer writes a complete document, including an XML declaration, into the
                // stream. Rewinding to position 0 lets the reader read it from the start.
                serializer.Serialize(memoryStreamProp, requestObj);
                memoryStreamProp.Position = 0;
                StreamReader input = new StreamReader(memoryStreamProp);
                string xmlRequest = input.ReadToEnd();
                // Reparsing lets the code take the root element's OuterXml, which leaves out the
                // XML declaration; a declaration may not appear inside the SOAP body.
                xmlDoc.LoadXml(xmlRequest);

                // The root element is looked up by the name of the serialized type. If the names
                // differ, bodyNode stays null and the method returns an empty string.
                if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                {
                    bodyNode = xmlDoc["OTA_HotelAvailNotifRQ"];
                }
                else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                {
                    bodyNode = xmlDoc["OTA_HotelRateAmountNotifRQ"];
                }

                if (bodyNode != null)
                {
                    // The envelope carries a WS-Security UsernameToken with the password sent as
                    // PasswordText. SecurityElement.Escape replaces ampersands, angle brackets,
                    // quotes and apostrophes, so credentials that contain them keep the XML well
                    // formed.
                    requestXml =
                        "<SOAP-ENV:Envelope xmlns:SOAP-ENV='http://schemas.xmlsoap.org/soap/envelope/'> " +
                        "<SOAP-ENV:Header>" +
                        "  <wsse:Security xmlns:wsse='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd' xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' soapenv:mustUnderstand='1'>" +
                        "    <wsse:UsernameToken>" +
                        "      <wsse:Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</wsse:Username>" +
                        "     <wsse:Password Type='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText'>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</wsse:Password>" +
                        "    </wsse:UsernameToken>" +
                        "  </wsse:Security>" +
                        "</SOAP-ENV:Header>" +
                        "<SOAP-ENV:Body>" + bodyNode.OuterXml + "</SOAP-ENV:Body>" +
                        "</SOAP-ENV:Envelope>";
                }
            }
            return requestXml;
        }

        /// <summary>
        /// Finds the response element inside a SOAP reply. It looks for a root named exactly
        /// "SOAP-ENV:Envelope", takes the first child named "SOAP-ENV:Body", and returns that
        /// body's first direct child whose Name equals elementName. XmlNode.Name is the qualified
        /// name, so a reply that uses another prefix for the envelope or the payload yields null.
        /// </summary>
        protected override XmlNode GetBodyElement(string elementName, XmlDocument doc)
        {
            XmlNode retorno = null;
            XmlNode envelopeNode = doc["SOAP-ENV:Envelope"];
            if (envelopeNode != null)
            {
                foreach (XmlNode node in envelopeNode.ChildNodes)
                {
                   
                    if (node.Name == "SOAP-ENV:Body")
                    {
                        foreach (XmlNode parametersNode in node.ChildNodes)
                            if (parametersNode.Name == elementName)
                            {
                                retorno = parametersNode;
                                break;
                            }
                        // Only the first Body child is searched; the loop ends whether or not a
                        // match was found in it.
                        break;
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Turns a SOAP reply into the response object for the post type. GetBodyElement finds the
        /// payload element, which is encoded to UTF-8 bytes and passed to a serializer for
        /// OTA_HotelAvailNotifRS or OTA_HotelRateAmountNotifRS. Null is returned for other post
        /// types or when the element is missing, and malformed XML makes LoadXml throw.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources such as DTDs that the reply refers to are not
            // fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(responseObj);
            XmlNode responseMessageNode = null;
            object retorno = null;
            XmlSerializer serializer = null;
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelAvailNotifRS));
                responseMessageNode = GetBodyElement("OTA_HotelAvailNotifRS", xmlDoc);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelRateAmountNotifRS));
                responseMessageNode = GetBodyElement("OTA_HotelRateAmountNotifRS", xmlDoc);
            }
            UTF8Encoding encoding = new UTF8Encoding();
            // Both the serializer and the element are needed; either one missing leaves the result
            // null.
            if (serializer != null && responseMessageNode != null)
            {
                // The serializer reads from a stream, so the element's OuterXml is re-encoded as
                // UTF-8 bytes for it.
                MemoryStream ms = new MemoryStream(encoding.GetBytes(responseMessageNode.OuterXml));
                XmlTextWriter tw = new XmlTextWriter(ms, Encoding.UTF8);
                retorno = serializer.Deserialize(ms);
            }
            return retorno;
        }

        /// <summary>
        /// Builds the guest count for price elements. A per-guest hotel gets exactly one entry, for
        /// one guest with ADULTCODE. Every other hotel is flagged as per-room.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            ExternalChannel.DralaTec.GuestCountType retorno = new ExternalChannel.DralaTec.GuestCountType();
            if (_hotel.ExportPriceType == EExpediaExportPriceType.PerGuest)
            {
                // XmlSerializer only writes an optional value-type member when its Specified flag
                // is true, so false here keeps IsPerRoom out of the message.
                retorno.IsPerRoomSpecified = false;
                retorno.GuestCount = new ExternalChannel.DralaTec.GuestCountTypeGuestCount[1] { new ExternalChannel.DralaTec.GuestCountTypeGuestCount() { AgeQualifyingCode = ADULTCODE, Count = 1 } };
            }
            else
            {
                
                // Both flags are needed, because without IsPerRoomSpecified the true value would
                // not be serialized.
                retorno.IsPerRoomSpecified = true;
                retorno.IsPerRoom = true;
            }
                 
            return retorno;
        }

        /// <summary>
        /// Splits one PMS record into runs of consecutive active weekdays, merges each run into the
        /// per-day tables of _exportPMSDataByRoom, and queues the run in DataToExport. The mask has
        /// seven characters indexed by DayOfWeek, so index 0 is Sunday and '1' marks an active day.
        /// With mask "0111110" from a Monday to the next Sunday, Monday opens a clone and Saturday
        /// closes it with ToDate on Friday. The Saturday run then dropped, being inactive, leaving
        /// one all-active run from Monday to Friday.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            List<PMSDataInfo> pmsList = new List<PMSDataInfo>();
            // A record that is active on all seven days is used as it is, without cloning.
            if (pmsData.WeekDays != "1111111")
            {
                PMSDataInfo newPms = null;
                bool anterior = false;
                bool actual = false;
                // Each day is checked against the mask. A new run starts only when a day's active
                // state differs from the state of the open run.
                for (DateTime pmsDate = pmsData.FromDate.Date; pmsDate <= pmsData.ToDate.Date; pmsDate = pmsDate.AddDays(1))
                {
                    // This assumes WeekDays has at least seven characters, because DayOfWeek
                    // values run from 0 to 6.
                    actual = (pmsData.WeekDays[(int)pmsDate.DayOfWeek] == '1' ? true : false);
                    // The first day always opens a run, active or not. Its state is stored in
                    // anterior so that later days can be compared with it.
                    if (newPms == null)
                    {
                        newPms = pmsData.Clone();
                        newPms.WeekDays = "1111111";
                        newPms.FromDate = pmsDate.Date;
                        anterior = (pmsData.WeekDays[(int)pmsDate.DayOfWeek] == '1' ? true : false);
                    }
                    else if (anterior != actual)
                    {
                        // Only an active run is kept, and it ends the day before the state change.
                        // An inactive run is discarded, and a new run of the opposite state starts
                        // on this day.
                        if (anterior)
                        {
                            newPms.ToDate = pmsDate.AddDays(-1);
                            pmsList.Add(newPms);
                        }
                        newPms = pmsData.Clone();
                        newPms.WeekDays = "1111111";
                        newPms.FromDate = pmsDate.Date;
                        anterior = (pmsData.WeekDays[(int)pmsDate.DayOfWeek] == '1' ? true : false);
                    }
                }
                // The last run is kept only when it is active, and it ends on the record's ToDate.
                // A range with no active day yields no run, so nothing of the record is exported.
                if (newPms != null && anterior)
                {
                    newPms.ToDate = pmsData.ToDate.Date;
                    pmsList.Add(newPms);
                }
            }
            else
            {
                // The record itself is merged and queued, without cloning.
                pmsList.Add(pmsData);
            }
            ExportData exportRoom = null;
            ExportPMSInfo exportPeriodInfo = null;
            Dictionary<DateTime, ExportPMSInfo> expData = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> exportRateRegimen = null;
            int availValue = 0;
            int availValueAux = 0;
            foreach (PMSDataInfo pms in pmsList)
            {
                // Records whose concept the base does not accept for this channel are skipped
                // entirely, including their DataToExport entry.
                if (base.ValidExportConceptByChannel(pms))
                {
                    // There is one ExportData per channel room type code. It is created on first
                    // use and reused by later records of the same room.
                    this._exportPMSDataByRoom.TryGetValue(pms.ChannelRoomTypeCode, out exportRoom);
                    if (exportRoom == null)
                    {
                        exportRoom = new ExportData();
                        this._exportPMSDataByRoom.Add(pms.ChannelRoomTypeCode, exportRoom);
                    }
                    // The target table depends on which codes are present. No rate plan goes to
                    // RoomData, a rate plan without a meal plan goes to RoomRateData[rate], and a
                    // rate plan with a meal plan goes to RoomRateRegimenData[rate][meal]. A meal
                    // plan without a rate plan still lands in RoomData.
                    if (string.IsNullOrEmpty(pms.ChannelRatePlanCode))
                    {
                        expData = exportRoom.RoomData;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(pms.ChannelMealPlanCode))
                        {
                            exportRoom.RoomRateData.TryGetValue(pms.ChannelRatePlanCode, out expData);
                            if (expData == null)
                            {
                                expData = new Dictionary<DateTime, ExportPMSInfo>();
                                exportRoom.RoomRateData.Add(pms.ChannelRatePlanCode, expData);
                            }
                        }
                        else
                        {
                            exportRoom.RoomRateRegimenData.TryGetValue(pms.ChannelRatePlanCode, out exportRateRegimen);
                            if (exportRateRegimen == null)
                            {
                                exportRateRegimen = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                exportRoom.RoomRateRegimenData.Add(pms.ChannelRatePlanCode, exportRateRegimen);
                            }
                            exportRateRegimen.TryGetValue(pms.ChannelMealPlanCode, out expData);
                            if (expData == null)
                            {
                                expData = new Dictionary<DateTime, ExportPMSInfo>();
                                exportRateRegimen.Add(pms.ChannelMealPlanCode, expData);
                            }
                        }
                    }
                    // Each calendar day of the run has a single ExportPMSInfo per table, so
                    // several records that cover the same day update the same object.
                    for (DateTime currentDate = pms.FromDate.Date; currentDate <= pms.ToDate.Date; currentDate = currentDate.AddDays(1))
                    {
                        expData.TryGetValue(currentDate, out exportPeriodInfo);
                        if (exportPeriodInfo == null)
                        {
                            exportPeriodInfo = CreateExportPMSInfo(currentDate, pms);
                            expData.Add(currentDate, exportPeriodInfo);
                        }
                        // A record contributes exactly one concept, checked in this order:
                        // availability, then restrictions, then prices.
                        if (base.ExportAvailabilityConceptByChannel(pms))
                        {
                            // The transformed value must parse as an integer, or int.Parse throws.
                            // The out value is not used here.
                            availValue = int.Parse(TransformAvailabilityValue(pms.ValuePMS, out availValueAux));
                            // When several records fill the same day, the lowest availability
                            // wins. Values 5 then 3 leave 3, and 3 then 5 also leave 3.
                            if (!exportPeriodInfo.Availability.HasValue || availValue < exportPeriodInfo.Availability.GetValueOrDefault())
                                exportPeriodInfo.Availability = availValue;
                        }
                        else if (base.ExportRestrictionsConceptByChannel(pms))
                        {
                            // The base merges the record's length-of-stay and close values into
                            // the day entry.
                            base.ProcessLOSRestrictions(exportPeriodInfo, pms);
                            base.ProcessCloseRestrictions(exportPeriodInfo, pms);
                        }
                        else if (base.ExportPricesConceptByChannel(pms))
                        {

                            // Price fields are overwritten, so for one day the last price record
                            // processed wins. CreateGenericRateMessageType later reads TaxIncluded
                            // and FixedTaxIncluded with Value, so these must carry values.
                            exportPeriodInfo.Price = pms.ListOccupancyPrice;
                            exportPeriodInfo.TaxIncluded = pms.PMSTaxIncluded;
                            exportPeriodInfo.FixedTaxIncluded = pms.PMSFixedTaxIncluded;
                            exportPeriodInfo.Currency = pms.ChannelCurrencyCode;
                            exportPeriodInfo.ExportElementAction = pms.ExportElementAction;
                            
                        }
                    }
                    // Each accepted run is queued rather than the original record, so a record
                    // split into two runs adds two entries.
                    this.DataToExport.Add(new ChannelDataToExport { ElemenType = pms.ElemenType, ParticularElementMessage = pms });
                }
            }
        }

        /// <summary>
        /// Chooses which length-of-stay kinds to request for an element type. Restrictions asks for
        /// both MinLOS and MaxLOS, while ArrivalMinLOS and ArrivalMaxLOS ask for one kind each, and
        /// all of them are arrival-based. Any other type gets an empty candidate array rather than
        /// null.
        /// </summary>
        protected override ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            
            ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates retorno = new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengths = new List<ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            // The Specified flags are set so that the serializer writes the enum and boolean
            // values.
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
            {
                lengths.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                }); 
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
            {
                lengths.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            retorno.LengthOfStayCandidate = lengths.ToArray();
            return retorno;
        }

        /// <summary>
        /// Same selection as GetNHLengthsOfStayCandidates, built with the WSCloud proxy types.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates retorno = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengths = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
            {
                lengths.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
            {
                lengths.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            retorno.LengthOfStayCandidate = lengths.ToArray();
            return retorno;
        }

        /// <summary>
        /// Same selection again, built with the WSHTML5Support model types.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates retorno = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengths = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
            {
                lengths.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,                   
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
            {
                lengths.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            retorno.LengthOfStayCandidate = lengths.ToArray();
            return retorno;
        }

        /// <summary>
        /// Compares the length-of-stay data returned for a room and rate with the kinds requested
        /// for elementType, and queues a delete for each kind that came back absent. A missing
        /// MinLOS queues RPArriveMinNights and a missing MaxLOS queues RPArriveMaxNights. Both are
        /// Restrictions records with the DELETELENGTHOFSTAY value over the same dates and weekday
        /// mask. Nothing is queued when the reply is not arrival-based.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate,
                                                 string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityprojectionCode, string pmsPriceRateCode, string pmsPackageCode,
                                                 string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, ExternalChannel.DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> pmsDataList = new List<PMSDataInfo>();
            
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
                {
                    // A null LengthOfStay counts as having no entries, so both kinds can be queued
                    // for a Restrictions element.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        // The currency and several other codes are passed as null or empty. The
                        // resulting records go into PMSDataInformation through AddRangeSafe.
                        pmsDataList = base.CreatePMSDataInfo(ExternalChannel.Data.EExportElementType.Restrictions, ExternalChannel.Data.EDataUpdateType.RPArriveMinNights, this.DateTimeNow, pmsDataIdentifier,
                                                                 pmsFromDate, pmsToDate,
                                                                 pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode,
                                                                 pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays,
                                                                 DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(pmsDataList);
                    }
                }

                if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsDataList = base.CreatePMSDataInfo(ExternalChannel.Data.EExportElementType.Restrictions, ExternalChannel.Data.EDataUpdateType.RPArriveMaxNights, this.DateTimeNow, pmsDataIdentifier,
                                                                 pmsFromDate, pmsToDate,
                                                                 pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode,
                                                                 pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays,
                                                                 DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(pmsDataList);
                    }
                }
            }
            
        }

        /// <summary>
        /// Same logic as InsertNHDeleteLenthOfStayElementsByType, for the WSCloud length-of-stay
        /// type.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate,
                                                string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityprojectionCode, string pmsPriceRateCode, string pmsPackageCode,
                                                string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> pmsDataList = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        pmsDataList = base.CreatePMSDataInfo(ExternalChannel.Data.EExportElementType.Restrictions, ExternalChannel.Data.EDataUpdateType.RPArriveMinNights, this.DateTimeNow, pmsDataIdentifier,
                                                                 pmsFromDate, pmsToDate,
                                                                 pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode,
                                                                 pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays,
                                                                 DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(pmsDataList);
                    }
                }

                if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsDataList = base.CreatePMSDataInfo(ExternalChannel.Data.EExportElementType.Restrictions, ExternalChannel.Data.EDataUpdateType.RPArriveMaxNights, this.DateTimeNow, pmsDataIdentifier,
                                                                 pmsFromDate, pmsToDate,
                                                                 pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode,
                                                                 pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays,
                                                                 DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(pmsDataList);
                    }
                }
            }
        }



        /// <summary>
        /// Same logic as InsertNHDeleteLenthOfStayElementsByType, for the WSHTML5Support
        /// length-of-stay type.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate,
                                                string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityprojectionCode, string pmsPriceRateCode, string pmsPackageCode,
                                                string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> pmsDataList = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        pmsDataList = base.CreatePMSDataInfo(ExternalChannel.Data.EExportElementType.Restrictions, ExternalChannel.Data.EDataUpdateType.RPArriveMinNights, this.DateTimeNow, pmsDataIdentifier,
                                                                 pmsFromDate, pmsToDate,
                                                                 pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode,
                                                                 pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays,
                                                                 DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(pmsDataList);
                    }
                }

                if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsDataList = base.CreatePMSDataInfo(ExternalChannel.Data.EExportElementType.Restrictions, ExternalChannel.Data.EDataUpdateType.RPArriveMaxNights, this.DateTimeNow, pmsDataIdentifier,
                                                                 pmsFromDate, pmsToDate,
                                                                 pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityprojectionCode, pmsPriceRateCode, pmsPackageCode,
                                                                 pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays,
                                                                 DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(pmsDataList);
                    }
                }
            }
        }

        /// <summary>
        /// Drops repeated availability records from PMSDataInformation and rebuilds it in this
        /// order: availability, then restrictions, then prices, each in its original order. Records
        /// of any other element type are not carried into the rebuilt list.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            #region Optimize for repeated in AvailStatus Messages
            List <PMSDataInfo> pmsOptimize = new List<PMSDataInfo>();
            // Where plus AddRange takes a copy of the availability records, so the loop below
            // walks a list of its own.
            pmsOptimize.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));
            Dictionary<string, PMSDataInfo> pmsBySucursal = new Dictionary<string, PMSDataInfo>();
            string sucursalKey = string.Empty;
            List<PMSDataInfo> pmsDataInfo = new List<PMSDataInfo>();
            foreach (PMSDataInfo pmsData in pmsOptimize)
            {
                // An availability record without operator, allotment and virtual projection codes
                // has its channel rate plan cleared in place. Records that differ only by rate
                // plan then share a key and are merged.
                if (string.IsNullOrEmpty(pmsData.PMSOperatorCode) && string.IsNullOrEmpty(pmsData.PMSAllotmentCode) && string.IsNullOrEmpty(pmsData.PMSVirtualAvailabilityProjectionCode))
                    pmsData.ChannelRatePlanCode = string.Empty;

                // The key is built from room, rate plan, from and to date with time, PMS value and
                // WeekDay, with "_" for each empty string. For example, room "DBL" with no rate
                // and value "5" gives "DBL|_|<from>|<to>|5|<weekday>".
                sucursalKey = string.Concat((!string.IsNullOrEmpty(pmsData.ChannelRoomTypeCode) ? pmsData.ChannelRoomTypeCode : "_"), "|",
                                            (!string.IsNullOrEmpty(pmsData.ChannelRatePlanCode) ? pmsData.ChannelRatePlanCode : "_"), "|",
                                            pmsData.FromDate.ToString("dd-MM-yyyy HH:mm:ss"), "|",
                                            pmsData.ToDate.ToString("dd-MM-yyyy HH:mm:ss"), "|",
                                            (!string.IsNullOrEmpty(pmsData.ValuePMS) ? pmsData.ValuePMS : "_"), "|",
                                            pmsData.WeekDay.ToString()
                                            );
                // Only the first record with a given key is kept; later duplicates are dropped.
                if (!pmsBySucursal.ContainsKey(sucursalKey))
                {
                    pmsBySucursal.Add(sucursalKey, pmsData);
                    pmsDataInfo.Add(pmsData);
                }
            }
            pmsDataInfo.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            pmsDataInfo.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));
            // PMSDataInformation is set from the rebuilt list through AssignSafe.
            PMSDataInformation.AssignSafe(pmsDataInfo);
            #endregion Optimize for repeated in AvailStatus Messages
        }
        #endregion Overriden Methods

        #region Private methods
        /// <summary>
        /// Starts an AvailStatusMessage for one period. All seven weekday flags are on, Start and
        /// End are the period dates as yyyy-MM-dd, and room and rate codes are set only when
        /// non-empty. FromDate and ToDate must have values, or Value throws.
        /// </summary>
        private AvailStatusMessageType CreateGenericAvailStatusMessageType(ExportPMSInfo gcPMSInfo)
        {

            AvailStatusMessageType availStatusMessageType = new AvailStatusMessageType();

            #region StatusApplicationControl
            // Weekday filtering already happened in BuilParticularMessage, which writes only days
            // inside active runs into the tables.
            availStatusMessageType.StatusApplicationControl = new StatusApplicationControlType()
            {
                Mon = true,
                Tue = true,
                Weds = true,
                Thur = true,
                Fri = true,
                Sat = true,
                Sun = true
            };
            
            availStatusMessageType.StatusApplicationControl.Start = gcPMSInfo.FromDate.Value.ToString("yyyy-MM-dd");
            availStatusMessageType.StatusApplicationControl.End = gcPMSInfo.ToDate.Value.ToString("yyyy-MM-dd");
            // An empty room or rate leaves the attribute null, so the serializer leaves it out.
            if (!string.IsNullOrEmpty(gcPMSInfo.Room))
                availStatusMessageType.StatusApplicationControl.InvTypeCode = gcPMSInfo.Room;
            if (!string.IsNullOrEmpty(gcPMSInfo.Rate))
                availStatusMessageType.StatusApplicationControl.RatePlanCode = gcPMSInfo.Rate;


            #endregion StatusApplicationControl

            return availStatusMessageType;

        }

        /// <summary>
        /// Adds one inventory entry per period, with BookingLimit set to its availability. Entries
        /// are grouped first by AvailStatusRoomRateKey, extended with the export period key of the
        /// start date when a period list is used, and then by AvailStatusMessageKey.
        /// SendParticularData never packs entries of different outer groups into the same request.
        /// </summary>
        private void IncludeQuantityPeriods(List<ExportPMSInfo> quantityByPeriod
            , Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<AvailStatusMessageType>> availStatusByRoom = null;
            List<AvailStatusMessageType> availStatusList = null;
            AvailStatusMessageType availStatusMessageType = null;
            string availStatusRoomRateKey = string.Empty;
            foreach (ExportPMSInfo qpInfo in quantityByPeriod)
            {
                availStatusRoomRateKey = qpInfo.AvailStatusRoomRateKey;
                // For example, if two periods of the same room and rate start in different export
                // windows, they get different outer keys and therefore end up in separate
                // requests.
                if (exportPeriodList != null)
                    availStatusRoomRateKey = string.Concat(qpInfo.AvailStatusRoomRateKey, "|", this.GetExportPeriodKey(exportPeriodList, qpInfo.FromDate.Value));
                // Missing group levels are created on first use.
                availStatusMessagesByRoomRate.TryGetValue(availStatusRoomRateKey, out availStatusByRoom);
                if (availStatusByRoom == null)
                {
                    availStatusByRoom = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(availStatusRoomRateKey, availStatusByRoom);
                }

                availStatusByRoom.TryGetValue(qpInfo.AvailStatusMessageKey, out availStatusList);
                if (availStatusList == null)
                {
                    availStatusList = new List<AvailStatusMessageType>();
                    availStatusByRoom.Add(qpInfo.AvailStatusMessageKey, availStatusList);
                }

                // An inventory period always gets a new message. Closes and lengths of stay added
                // later may attach to it.
                availStatusMessageType = this.CreateGenericAvailStatusMessageType(qpInfo);

                // A null availability leaves BookingLimit unset.
                if (qpInfo.Availability != null)
                {
                    availStatusMessageType.BookingLimit = qpInfo.Availability.Value.ToString();
                }

                availStatusList.Add(availStatusMessageType);
            }
        }

        /// <summary>
        /// Adds a close or length-of-stay value to the availability groups, using the same keys as
        /// IncludeQuantityPeriods. It first looks for a message to reuse in the target list and
        /// creates a new one only when none fits. It then writes the value for exportConcept into
        /// that message.
        /// </summary>
        private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate, EDataUpdateType exportConcept,
            List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<AvailStatusMessageType>> availStatusByRoom = null;
            List<AvailStatusMessageType> availStatusList = null;
            AvailStatusMessageType availStatusMessageType = null;
            string availStatusRoomRateKey = string.Empty;            
            foreach (ExportPMSInfo qpInfo in elementPMSByPeriod)
            {
                availStatusRoomRateKey = qpInfo.AvailStatusRoomRateKey;
                if (exportPeriodList != null)
                    availStatusRoomRateKey = string.Concat(qpInfo.AvailStatusRoomRateKey, "|", this.GetExportPeriodKey(exportPeriodList, qpInfo.FromDate.Value));
                availStatusMessagesByRoomRate.TryGetValue(availStatusRoomRateKey, out availStatusByRoom);
                if (availStatusByRoom == null)
                {
                    availStatusByRoom = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(availStatusRoomRateKey, availStatusByRoom);
                }

                availStatusByRoom.TryGetValue(qpInfo.AvailStatusMessageKey, out availStatusList);
                if (availStatusList == null)
                {
                    availStatusList = new List<AvailStatusMessageType>();
                    availStatusByRoom.Add(qpInfo.AvailStatusMessageKey, availStatusList);
                }

                // Reset for each period, so that a match found for the previous period is not
                // reused.
                availStatusMessageType = null;
                foreach (AvailStatusMessageType listed in availStatusList)
                {
                    switch (exportConcept)
                    {
                        case EDataUpdateType.RPClosed:
                        case EDataUpdateType.RPArriveClosed:
                        case EDataUpdateType.RPDepartureClosed:
                            // A close reuses the first message without a RestrictionStatus, so
                            // each message carries at most one close kind. A second close kind for
                            // the same list gets its own message.
                            if (listed.RestrictionStatus == null)
                                availStatusMessageType = listed;
                            break;
                        case EDataUpdateType.RPArriveMinNights:
                        case EDataUpdateType.RPArriveMaxNights:
                            // A length of stay reuses the first message in the list, whatever that
                            // message already holds. The dates of that message are not compared,
                            // so the list key alone decides which dates share a message.
                            availStatusMessageType = listed;
                            break;                        
                    }
                    if (availStatusMessageType != null)
                        break;
                }
                // When no usable message was found, or the list was empty, a fresh one is created
                // and appended.
                if (availStatusMessageType == null)
                {
                    availStatusMessageType = this.CreateGenericAvailStatusMessageType(qpInfo);
                    availStatusList.Add(availStatusMessageType);
                }
                // Concepts other than the five handled cases leave the chosen message unchanged.
                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:
                        // A new RestrictionStatus replaces any existing one on the message.
                        availStatusMessageType.RestrictionStatus = new AvailStatusMessageTypeRestrictionStatus();
                        availStatusMessageType.RestrictionStatus.StatusSpecified = true;
                        // Close, CloseArrival and CloseDeparture are read with Value, so
                        // SendParticularData passes only periods whose matching field is non-null.
                        // RPClosed sends no Restriction attribute, while the other two mark
                        // Arrival or Departure.
                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = false;
                            availStatusMessageType.RestrictionStatus.Status = qpInfo.Close.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageType.RestrictionStatus.Restriction = RatePlanTypeRestrictionStatusRestriction.Arrival;
                            availStatusMessageType.RestrictionStatus.Status = qpInfo.CloseArrival.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            availStatusMessageType.RestrictionStatus.RestrictionSpecified = true;
                            availStatusMessageType.RestrictionStatus.Restriction = RatePlanTypeRestrictionStatusRestriction.Departure;
                            availStatusMessageType.RestrictionStatus.Status = qpInfo.CloseDeparture.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                        if (availStatusMessageType.LengthsOfStay == null)
                        {
                            availStatusMessageType.LengthsOfStay = new LengthsOfStayType();
                        }
                        List<LengthsOfStayTypeLengthOfStay> losList = new List<LengthsOfStayTypeLengthOfStay>();
                        // Existing entries are copied into a list so the new one can be appended,
                        // which lets a min and a max share one message.
                        if (availStatusMessageType.LengthsOfStay.LengthOfStay != null && availStatusMessageType.LengthsOfStay.LengthOfStay.Any())
                            losList = availStatusMessageType.LengthsOfStay.LengthOfStay.ToList();
                        LengthsOfStayTypeLengthOfStay schedulerLengths = new LengthsOfStayTypeLengthOfStay()
                        {
                            MinMaxMessageTypeSpecified = true
                        };
                        losList.Add(schedulerLengths);
                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // For example, an ArrivalMinLOS of 3 gives "3", and 1 or null gives
                            // "1".
                            schedulerLengths.Time = (qpInfo.ArrivalMinLOS ?? 1) != 1 ? qpInfo.ArrivalMinLOS.Value.ToString() : "1";
                            schedulerLengths.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            // For example, an ArrivalMaxLOS of 14 gives "14" when 14 differs from
                            // DEFAULTMAXLOS. Null or DEFAULTMAXLOS gives DELETEMAXLOS, which is
                            // "999".
                            schedulerLengths.Time = (qpInfo.ArrivalMaxLOS ?? DEFAULTMAXLOS) != DEFAULTMAXLOS ? qpInfo.ArrivalMaxLOS.Value.ToString() : DELETEMAXLOS;
                            schedulerLengths.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS;
                        }

                        // Writes the combined array back onto the message.
                        availStatusMessageType.LengthsOfStay.LengthOfStay = losList.ToArray();
                        break;
                }
            }
        }
        /// <summary>
        /// Builds one RateAmountMessage for a period, with room and rate codes when non-empty and a
        /// single Rate holding currency, start and end. An amount is added only when prices exist
        /// and the action is not Delete. A delete therefore sends the dates without any amount.
        /// </summary>
        private RateAmountMessageType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            RateAmountMessageType rateMessageType = new RateAmountMessageType();

            #region StatusApplicationControl
            // No weekday flags are set on the rate control.
            rateMessageType.StatusApplicationControl = new StatusApplicationControlType();
           
            if (!string.IsNullOrEmpty(chPMSInfo.Room))
                rateMessageType.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;

            if (!string.IsNullOrEmpty(chPMSInfo.Rate))
                rateMessageType.StatusApplicationControl.RatePlanCode = chPMSInfo.Rate;

            #endregion StatusApplicationControl

            #region Rates
            rateMessageType.Rates = new RateAmountMessageTypeRate[1];
            rateMessageType.Rates[0] = new RateAmountMessageTypeRate();
            
            rateMessageType.Rates[0].CurrencyCode = chPMSInfo.Currency;
            // Invariant culture keeps the date text independent of the thread culture.
            rateMessageType.Rates[0].Start = chPMSInfo.FromDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            rateMessageType.Rates[0].End = chPMSInfo.ToDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && chPMSInfo.ExportElementAction != EExportElementAction.Delete)
            {
                List<RateUploadTypeBaseByGuestAmt> priceList = new List<RateUploadTypeBaseByGuestAmt>();
                
                RateUploadTypeBaseByGuestAmt priceLine = null;                
                // Only the first occupancy price is exported; further occupancies in the list are
                // ignored.
                OccupancyPrice price = chPMSInfo.Price[0];
                priceLine = new RateUploadTypeBaseByGuestAmt();
                priceList.Add(priceLine);
                priceLine.AmountAfterTaxSpecified = true;
                // The amount depends on two flags read with Value, which BuilParticularMessage
                // copies from the record. For example, with Price 100, PriceBeforeTax 90 and
                // FixedTax 5: both flags set give 105, tax only gives 100, fixed tax only gives
                // 95, and neither gives 90.
                priceLine.AmountAfterTax = chPMSInfo.TaxIncluded.Value ?
                                           (chPMSInfo.FixedTaxIncluded.Value ? price.Price + price.FixedTax : price.Price) :
                                           (chPMSInfo.FixedTaxIncluded.Value ? price.PriceBeforeTax + price.FixedTax : price.PriceBeforeTax);
                if (priceList.Any())
                    rateMessageType.Rates[0].BaseByGuestAmts = priceList.ToArray();
            }
            #endregion Rates

            return rateMessageType;
        }

        /// <summary>
        /// Adds one rate message per price period. Grouping differs from availability: the outer
        /// key is AvailStatusRateKey, extended with the price period key when a period list is
        /// used, and the inner key is AvailStatusRoomKey. Each period gets a new message, and
        /// nothing is merged.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<RateAmountMessageType>>> rateMessagesByRoomRate, EDataUpdateType exportConcept,
            List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<RateAmountMessageType>> rateMessageByRate = null;
            List<RateAmountMessageType> rateMessageList = null;
            RateAmountMessageType rateMessageType = null;
            string rateAmountRoomRateKey = string.Empty;
            foreach (ExportPMSInfo qpInfo in elementPMSByPeriod)
            {
                rateAmountRoomRateKey = qpInfo.AvailStatusRateKey;
                if (exportPeriodList != null)
                    rateAmountRoomRateKey = string.Concat(qpInfo.AvailStatusRateKey, "|", this.GetExportPeriodKey(exportPeriodList, qpInfo.FromDate.Value));
                rateMessagesByRoomRate.TryGetValue(rateAmountRoomRateKey, out rateMessageByRate);
                
                if (rateMessageByRate == null)
                {
                    rateMessageByRate = new Dictionary<string, List<RateAmountMessageType>>();
                    rateMessagesByRoomRate.Add(rateAmountRoomRateKey, rateMessageByRate);
                }

                rateMessageByRate.TryGetValue(qpInfo.AvailStatusRoomKey, out rateMessageList);
                if (rateMessageList == null)
                {
                    rateMessageList = new List<RateAmountMessageType>();
                    rateMessageByRate.Add(qpInfo.AvailStatusRoomKey, rateMessageList);
                }

                rateMessageType = this.CreateGenericRateMessageType(qpInfo);
                rateMessageList.Add(rateMessageType);
            }
        }
        
        /// <summary>
        /// Creates an empty availability request with a new message Guid, returned through
        /// channelMessageId. Its EchoToken later becomes the request identifier and the key in
        /// ExternalRequestListByIdentifier, so a fresh Guid per request keeps those keys distinct.
        /// </summary>
        protected OTA_HotelAvailNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            channelMessageId = Guid.NewGuid();
            OTA_HotelAvailNotifRQ availMessage = new OTA_HotelAvailNotifRQ();
            availMessage.Version = 2.0m;
            // The token is ToHex of the export process ID, then " - ", then ToHex of the message
            // Guid.
            availMessage.EchoToken = string.Concat(GalreNex.GuidExt.ToHex(ExportMessageInformation.ExportProcessID), " - ", GalreNex.GuidExt.ToHex(channelMessageId));
            // Without TimeStampSpecified the serializer would leave TimeStamp out.
            availMessage.TimeStampSpecified = true;
            availMessage.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);

            // A single POS source holds the fixed requestor type and ID.
            List<SourceType> posesList = new List<SourceType>();
            SourceType poseType = null;
            poseType = new SourceType();
            poseType.RequestorID = new SourceTypeRequestorID();
            poseType.RequestorID.Type = SOURCEREQUESTORIDTYPE;
            poseType.RequestorID.ID = SOURCEREQUESTORIDID;
            posesList.Add(poseType);
            availMessage.POS = posesList.ToArray();            

            #region AvailStatusMessages
            // The AvailStatusMessage array stays empty here; SendParticularData assigns it once a
            // batch is complete.
            availMessage.AvailStatusMessages = new OTA_HotelAvailNotifRQAvailStatusMessages();
            availMessage.AvailStatusMessages.HotelCode = this._hotel.ChannelHotelCode;

            #endregion AvailStatusMessages

            return availMessage;
        }

        /// <summary>
        /// Creates an empty price request the same way as CreateAvailabilityMessage;
        /// SendParticularData fills RateAmountMessage later.
        /// </summary>
        protected OTA_HotelRateAmountNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            OTA_HotelRateAmountNotifRQ pricesMessage = new OTA_HotelRateAmountNotifRQ();
            pricesMessage.Version = 2.0m;
            channelMessageId = Guid.NewGuid();
            pricesMessage.EchoToken = string.Concat(GalreNex.GuidExt.ToHex(ExportMessageInformation.ExportProcessID), " - ", GalreNex.GuidExt.ToHex(channelMessageId));
            pricesMessage.TimeStampSpecified = true;
            pricesMessage.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);

            List<SourceType> posesList = new List<SourceType>();
            SourceType poseType = null;
            poseType = new SourceType();
            poseType.RequestorID = new SourceTypeRequestorID();
            poseType.RequestorID.Type = SOURCEREQUESTORIDTYPE;
            poseType.RequestorID.ID = SOURCEREQUESTORIDID;
            posesList.Add(poseType);
            pricesMessage.POS = posesList.ToArray();

            #region RateAmountMessages
            pricesMessage.RateAmountMessages = new OTA_HotelRateAmountNotifRQRateAmountMessages()
            {
                HotelCode = this._hotel.ChannelHotelCode
            };
            #endregion RateAmountMessages

            return pricesMessage;
        }

        /// <summary>
        /// Builds every request for this export and starts sending. First all per-day tables are
        /// turned into grouped availability and rate entries. Each outer group is then cut into
        /// requests of at most the configured size, and each request is registered in
        /// MessagesIncluded and ExternalRequestListByIdentifier. CallExternalMethodAsync runs only
        /// when that dictionary has entries. error is left empty.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            // Returned unchanged when ExternalRequestListByIdentifier is null or empty.
            externalResponse = true;
            error = string.Empty;

            #region Availability Initial variables
            List<ExportPMSInfo> elementPMSByPeriod = null;
            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
            #endregion Availability

            #region Price Initial variables
            Dictionary<string, Dictionary<string, List<RateAmountMessageType>>> rateMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<RateAmountMessageType>>>();
            #endregion Price

            #region Availability Create XML Messages
            Guid channelMessageId;
            List<ExportPeriodDefinition> availExportPeriodList = null;
            // A null list means no window split, so no period key is appended to the group keys.
            if (AvailabilityPeriodDaysCount > 0)
            {
                availExportPeriodList = new List<ExportPeriodDefinition>();
                this.FillExportPeriodList(this.AvailabilityPeriodDaysCount, availExportPeriodList);
            }
            List<ExportPeriodDefinition> pricesExportPeriodList = null;
            if (PricePeriodDaysCount > 0)
            {
                pricesExportPeriodList = new List<ExportPeriodDefinition>();
                this.FillExportPeriodList(this.PricePeriodDaysCount, pricesExportPeriodList);
            }
            // Nothing is built when BuilParticularMessage gathered no data.
            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData expData in _exportPMSDataByRoom.Values)
                {
                    #region Initial Quantities Parse
                    // Room-level data, which has no rate plan, contributes only inventory. Closes
                    // or lengths of stay stored in RoomData are not sent by this method.
                    if (expData.RoomData != null && expData.RoomData.Values.Any(x => x.Availability != null))
                    {

                        elementPMSByPeriod = this.GetExportPMSInfoByPeriod(expData.RoomData.Values.Where(x => x.Availability != null).ToList(), availExportPeriodList, EDataUpdateType.RTInventory);
                        this.IncludeQuantityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate, availExportPeriodList);
                    }
                    if ((expData.RoomRateData != null && expData.RoomRateData.Values.Any()) || (expData.RoomRateRegimenData != null && expData.RoomRateRegimenData.Values.Any()))
                    {
                        // Rate-level and rate-plus-meal-plan tables are flattened into one
                        // sequence of per-day tables and handled identically.
                        IEnumerable<Dictionary<DateTime, ExportPMSInfo>> rateDataByDate = expData.RoomRateData != null ? expData.RoomRateData.Values : Enumerable.Empty<Dictionary<DateTime, ExportPMSInfo>>();
                        if (expData.RoomRateRegimenData != null)
                            rateDataByDate = rateDataByDate.Concat(expData.RoomRateRegimenData.Values.SelectMany(x => x.Values));
                        foreach (Dictionary<DateTime, ExportPMSInfo> expInfoByDate in rateDataByDate)
                        {
                            // Order matters here, because AnalyzeIncludeOnAvailStatusMessage
                            // attaches values to messages already in the list. Closes can land on
                            // the inventory message created just before, and lengths of stay on
                            // whichever message is first in the list.
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(expInfoByDate.Values.Where(x => x.Availability != null).ToList(), availExportPeriodList, EDataUpdateType.RTInventory);
                            this.IncludeQuantityPeriods(elementPMSByPeriod, availStatusMessagesByRoomRate, availExportPeriodList);

                            #region Include closes
                            // Each call gets only days whose field is non-null, which the Value
                            // reads in AnalyzeIncludeOnAvailStatusMessage rely on.
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(expInfoByDate.Values.Where(x => x.Close != null).ToList(), availExportPeriodList, EDataUpdateType.RPClosed);
                            this.AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPClosed, availExportPeriodList);
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(expInfoByDate.Values.Where(x => x.CloseArrival != null).ToList(), availExportPeriodList, EDataUpdateType.RPArriveClosed);
                            this.AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPArriveClosed, availExportPeriodList);
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(expInfoByDate.Values.Where(x => x.CloseDeparture != null).ToList(), availExportPeriodList, EDataUpdateType.RPDepartureClosed);
                            this.AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPDepartureClosed, availExportPeriodList);
                            #endregion Include closes

                            #region Include LOS

                            // Minimum and maximum stays are added separately and end up as entries
                            // in the same LengthsOfStay array when they share a message.
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(expInfoByDate.Values.Where(x => x.ArrivalMinLOS != null).ToList(), availExportPeriodList, EDataUpdateType.RPArriveMinNights);

                            this.AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPArriveMinNights, availExportPeriodList);
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(expInfoByDate.Values.Where(x => x.ArrivalMaxLOS != null).ToList(), availExportPeriodList, EDataUpdateType.RPArriveMaxNights);
                            this.AnalyzeIncludeOnAvailStatusMessage(elementPMSByPeriod, availStatusMessagesByRoomRate, EDataUpdateType.RPArriveMaxNights, availExportPeriodList);

                            #endregion Include LOS

                            #region Include Prices
                            // Price entries use the price period list and include deletes even
                            // without prices. CreateGenericRateMessageType turns those deletes
                            // into rates without amounts.
                            elementPMSByPeriod = this.GetExportPMSInfoByPeriod(expInfoByDate.Values.Where(x => (x.Price != null && x.Price.Any()) || x.ExportElementAction == EExportElementAction.Delete).ToList(), pricesExportPeriodList, EDataUpdateType.RPRates);
                            this.AnalyzeIncludeOnRateMessage(elementPMSByPeriod, rateMessagesByRoomRate, EDataUpdateType.RPRates, pricesExportPeriodList);
                            
                            #endregion Include Prices
                        }
                    }

                    #endregion Initial Quantities Parse
                }
            }
            #region Availability Messages
            // Packs the availability entries. Counter, current request and buffer restart for each
            // outer group, so a request never holds entries of two groups.
            if (availStatusMessagesByRoomRate.Values != null && availStatusMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                AvailabilityMessageInformation availabilityMessageInformation = null;
                int availStatusCounter = 0;
                List<AvailStatusMessageType> availStatusMsgTypeList = null;
                foreach (Dictionary<string, List<AvailStatusMessageType>> availStatusByRoomRate in availStatusMessagesByRoomRate.Values)
                {
                    availStatusCounter = 0;
                    availabilityMessageInformation = null;
                    availStatusMsgTypeList = new List<AvailStatusMessageType>();


                    // Empty lists are skipped.
                    foreach (List<AvailStatusMessageType> availStatusList in availStatusByRoomRate.Values.Where(x => x.Any()))
                    {
                        foreach (AvailStatusMessageType gcMessage in availStatusList)
                        {
                            availStatusCounter++;
                            // Requests are created lazily, on the first entry of a group or after
                            // a full batch, so no request is registered without entries.
                            if (availabilityMessageInformation == null)
                            {
                                availabilityMessageInformation = new AvailabilityMessageInformation();
                                availabilityMessageInformation.AvailabilityMessage = this.CreateAvailabilityMessage(out channelMessageId);
                                // Each ChannelMessage starts as Fail and is listed in
                                // MessagesIncluded before any send takes place.
                                availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).EchoToken,
                                    ExportState = EChannelExportState.Fail
                                };
                                this.ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);
                                // The key is the EchoToken, which contains the new Guid, so each
                                // request gets its own key.
                                this.ExternalRequestListByIdentifier.Add(availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest()
                                {
                                    Identifier = availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                    RequestMessage = availabilityMessageInformation
                                });
                                // A fresh buffer is made for each request.
                                availStatusMsgTypeList = new List<AvailStatusMessageType>();
                            }
                            availStatusMsgTypeList.Add(gcMessage);

                            // A full batch is copied with ToArray before Clear, so the array
                            // stored in the request is not affected by the clear.
                            if (availStatusCounter == this.MaxMessageAvailabilityElementCount)
                            {
                                ((OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = availStatusMsgTypeList.ToArray();
                                availabilityMessageInformation = null;
                                availStatusCounter = 0;
                                availStatusMsgTypeList.Clear();
                            }
                        }
                    }
                    // Entries left under the cap go into the last request of the group. For
                    // example, a cap of 100 and 250 entries give 100, 100 and 50.
                    if (availStatusMsgTypeList.Any())
                    {
                        if (availabilityMessageInformation == null)
                        {
                            availabilityMessageInformation = new AvailabilityMessageInformation();
                            availabilityMessageInformation.AvailabilityMessage = this.CreateAvailabilityMessage(out channelMessageId);

                            availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).EchoToken,
                                ExportState = EChannelExportState.Fail
                            };
                            this.ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);
                            this.ExternalRequestListByIdentifier.Add(availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest()
                            {
                                Identifier = availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                RequestMessage = availabilityMessageInformation
                            });
                        }
                        ((OTA_HotelAvailNotifRQ)availabilityMessageInformation.AvailabilityMessage).AvailStatusMessages.AvailStatusMessage = availStatusMsgTypeList.ToArray();
                    }

                }
                

            }
            #endregion Availability Messages
            #region Messages
            // Same packing for price entries, using MaxMessagePriceElementCount and the
            // RateUpdateRQ post type. Outer groups with no inner lists are skipped.
            if (rateMessagesByRoomRate.Values != null && rateMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                PriceMessageInformation priceMessageInformation = null;
                int rateAmountCounter = 0;
                List<RateAmountMessageType> rateAmountMsgTypeList = null;
                foreach (Dictionary<string, List<RateAmountMessageType>> rateAmount in rateMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    // Counter and current request reset per group. The buffer is replaced when the
                    // next request is created.
                    rateAmountCounter = 0;
                    priceMessageInformation = null;

                    foreach (List<RateAmountMessageType> rateAmountList in rateAmount.Values.Where(x => x.Any()))
                    {
                        foreach (RateAmountMessageType rateMsg in rateAmountList)
                        {
                            rateAmountCounter++;
                            if (priceMessageInformation == null)
                            {
                                priceMessageInformation = new PriceMessageInformation();
                                priceMessageInformation.PriceMessage = this.CreatePricesMessage(out channelMessageId);
                                priceMessageInformation.PriceChannelMessage = new ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((OTA_HotelRateAmountNotifRQ)priceMessageInformation.PriceMessage).EchoToken,
                                    ExportState = EChannelExportState.Fail
                                };
                                this.ExportMessageInformation.MessagesIncluded.Add(priceMessageInformation.PriceChannelMessage);
                                this.ExternalRequestListByIdentifier.Add(priceMessageInformation.PriceChannelMessage.MessageIdentifier, new ExternalRequest()
                                {
                                    Identifier = priceMessageInformation.PriceChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.RateUpdateRQ,
                                    RequestMessage = priceMessageInformation
                                });
                                rateAmountMsgTypeList = new List<RateAmountMessageType>();
                            }
                            rateAmountMsgTypeList.Add(rateMsg);

                            // A full price batch is copied before Clear, as for availability.
                            if (rateAmountCounter == this.MaxMessagePriceElementCount)
                            {
                                ((OTA_HotelRateAmountNotifRQ)priceMessageInformation.PriceMessage).RateAmountMessages.RateAmountMessage = rateAmountMsgTypeList.ToArray();
                                priceMessageInformation = null;
                                rateAmountCounter = 0;
                                rateAmountMsgTypeList.Clear();
                            }
                        }

                    }
                    // Price entries left under the cap go into the last request of the group.
                    if (rateAmountMsgTypeList.Any())
                    {
                        if (priceMessageInformation == null)
                        {
                            priceMessageInformation = new PriceMessageInformation();
                            priceMessageInformation.PriceMessage = this.CreatePricesMessage(out channelMessageId);
                        

                            priceMessageInformation.PriceChannelMessage = new ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((OTA_HotelRateAmountNotifRQ)priceMessageInformation.PriceMessage).EchoToken,
                                ExportState = EChannelExportState.Fail
                            };
                            this.ExportMessageInformation.MessagesIncluded.Add(priceMessageInformation.PriceChannelMessage);
                            this.ExternalRequestListByIdentifier.Add(priceMessageInformation.PriceChannelMessage.MessageIdentifier, new ExternalRequest()
                            {
                                Identifier = priceMessageInformation.PriceChannelMessage.MessageIdentifier,
                                ErrorCode = null,
                                PostType = ChannelComunicationBase.EPostType.RateUpdateRQ,
                                RequestMessage = priceMessageInformation
                            });
                        }
                        ((OTA_HotelRateAmountNotifRQ)priceMessageInformation.PriceMessage).RateAmountMessages.RateAmountMessage = rateAmountMsgTypeList.ToArray();
                    }
                }               
            }            
            #endregion Messages

            #endregion Availability Create XML Message

            #region Async

            // The asynchronous call runs only when at least one request is registered.
            if (this.ExternalRequestListByIdentifier != null && this.ExternalRequestListByIdentifier.Any())
            {
                GeneralLog.TraceVerbose("Hay datos para enviar e SiteMinder");
                GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", this.MaxMessageAvailabilityElementCount.ToString());
                GeneralLog.TraceVerbose("MaxMessagePriceElementCount={0}", this.MaxMessagePriceElementCount.ToString());
                GeneralLog.TraceVerbose("Messages to send = {0}", this.ExternalRequestListByIdentifier.Count.ToString());
                externalResponse = this.CallExternalMethodAsync();
            }
            #endregion Async
            
            return externalResponse;            
        }

        /// <summary>
        /// Retry count resolved in the constructor from hotel or default.
        /// </summary>
        protected override int GetCommunicationRetry()
        {
            return MaxCommunicationRetry;
        }

        /// <summary>
        /// Concurrency resolved in the constructor from hotel or default.
        /// </summary>
        protected override int GetExternalAsyncQuantity()
        {
            return SiteMinderAsyncQuantity;
        }

        /// <summary>
        /// Overall async timeout: the larger of the two request timeouts plus the general WS async
        /// timeout. For example, 60 and 120 with 30 give 150.
        /// </summary>
        protected override int GetExternalAsyncTimeout()
        {
            return Math.Max(AvailabilityTimeOut, PricesTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
        }

        /// <summary>
        /// Sends one registered request: it serializes the request, picks URL and timeout by post
        /// type, posts it and analyses the reply. Problems are recorded under the request's root
        /// element name, so GetErrors can split them into availability and price sections. The
        /// returned ECode tells the caller how the send ended.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            #region Call Channel
            CommunicatorPost post = new CommunicatorPost();
            string requestXml = string.Empty;
            string url = string.Empty;
            // Default name used for error grouping when the post type matches neither branch.
            string elementName = "OTA_HotelAvailNotifRQ";
            #region Serialize Object
            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                // The request payload is cast to AvailabilityMessageInformation, the type
                // SendParticularData stores for this post type.
                requestXml = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                url = this.UrlSiteMinderExportHotelAvailability;
                post.Timeout = AvailabilityTimeOut;
                elementName = "OTA_HotelAvailNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                // The request payload is cast to PriceMessageInformation, the type stored for
                // price requests.
                requestXml = SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage, externalRequest.PostType);
                url = this.UrlSiteMinderExportHotelPrices;
                post.Timeout = PricesTimeOut;
                elementName = "OTA_HotelRateAmountNotifRQ";
            }
            #endregion Serialize Object
            ECode eCodeResult = ECode.None;
            string resultError = string.Empty;
            string responseXml = null;
            AddExternalInvoquedCall(post);
            post.Call(url, requestXml, externalRequest.Identifier, messagePosition, out responseXml, out resultError, out eCodeResult);

            // A reply is analysed only when the post itself reported no error and returned some
            // text.
            if (eCodeResult == ECode.None && !string.IsNullOrEmpty(responseXml))
            {
                eCodeResult = AnalizeChannelResponse(externalRequest, responseXml, errorList, communicationList,  warningList);
            }
            else if (eCodeResult == ECode.ChannelComunication)
            {
                // Transport failures go to the communication list and replies rejected by the
                // channel go to the error list. Other codes are returned without an entry.
                communicationList.Add(Tuple.Create(elementName, resultError));
            }
            else if (eCodeResult == ECode.ChannelResponse)
            {
                errorList.Add(Tuple.Create(elementName, resultError));
            }

            #endregion
            return eCodeResult;
        }

        /// <summary>
        /// Joins collected errors and communication problems into one text with
        /// "&lt;br&gt;&lt;/br&gt;" separators, availability items first and price items second.
        /// Each section has a heading and appears only when it has non-empty messages. For example,
        /// availability errors "E1" and "E2" with price error "P1" give
        /// "Availability/Restrictions:&lt;br&gt;&lt;/br&gt;E1&lt;br&gt;&lt;/br&gt;E2&lt;br&gt;&lt;/br&gt;Prices:&lt;br&gt;&lt;/br&gt;P1".
        /// </summary>
        protected override string GetErrors()
        {
            string retorno = string.Empty;
            List<Tuple<string, string>> max = new List<Tuple<string, string>>();
            max.AddRange(ErrorListAll);
            max.AddRange(ComunicationListAll);
            List<string> finalErrorSend = new List<string>();

            // Distinct compares element name and message before trimming, so messages that differ
            // only by outer spaces can both appear.
            if (max.Any(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                finalErrorSend.Add("Availability/Restrictions:<br></br>" + string.Join("<br></br>", max.Where(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim()).ToList()));
            if (max.Any(x => x.Item1 == "OTA_HotelRateAmountNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                finalErrorSend.Add("Prices:<br></br>" + string.Join("<br></br>", max.Where(x => x.Item1 == "OTA_HotelRateAmountNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim()).ToList()));

            // An empty string is returned when neither section has a message.
            if (finalErrorSend.Any())
                retorno = string.Join("<br></br>", finalErrorSend.Select(x => x.Trim()).ToList());

            return retorno;
        }

        /// <summary>
        /// Passes the deserialized reply to the availability or the price analyser. Other post
        /// types return ECode.None.
        /// </summary>
        protected override ECode AnalizeParticularChannelResponse(object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode retorno = ECode.None;
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                retorno = AnalizeAvailabilityChannelResponse(responseObj,errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                retorno = AnalizePriceChannelResponse(responseObj, errorList, communicationList, warningList);
            }
            return retorno;
        }

        /// <summary>
        /// Classifies an availability acknowledgement. It counts as success when its Items include
        /// a SuccessType and no ErrorsType, and any warnings are then added as "Code Value". With
        /// errors, the result is ChannelComunication if any error code equals "CommunicationError",
        /// and ChannelResponse otherwise. A null reply, a reply of another type, or one with
        /// neither success nor errors returns ECode.None with nothing recorded.
        /// </summary>
        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode retorno = ECode.None;

            MessageAcknowledgementType messageResponse = null;
            if (retrievalResponse != null)
            {
                // The as operator gives null for any other type, which falls through to
                // ECode.None.
                messageResponse = retrievalResponse as MessageAcknowledgementType;
                
            }

            if (messageResponse != null && messageResponse.Items != null && messageResponse.Items.FirstOrDefault(x=>x is SuccessType)!=null && messageResponse.Items.Any(x => x is ErrorsType) == false)
            {
                retorno = ECode.None;
                if (messageResponse.Items.Any(x => x is WarningsType))
                {
                    warningList.AddRange(messageResponse.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x=>string.Concat(x.Code, " ", x.Value)).ToList());                    
                }         
            }
            else if(messageResponse != null && messageResponse.Items != null && messageResponse.Items.Any() && messageResponse.Items.Any(x => x is ErrorsType))
            {
                // A single "CommunicationError" code moves every error of the reply to the
                // communication list.
                if(messageResponse.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Any(x=>x.Code == "CommunicationError"))
                {
                    // Each message is "Code - Value", or just the value when the code is empty.
                    // For example, code "CommunicationError" with value "timeout" gives
                    // "CommunicationError - timeout".
                    communicationList.AddRange(messageResponse.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelAvailNotifRQ", string.Concat(!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty, !string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))).ToList());
                    
                    retorno = ECode.ChannelComunication;
                }
                else
                {
                    // Entries are tagged "OTA_HotelAvailNotifRQ" so GetErrors lists them under
                    // Availability/Restrictions.
                    errorList.AddRange(messageResponse.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelAvailNotifRQ", string.Concat(!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty, !string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))).ToList());
                    retorno = ECode.ChannelResponse;
                }
                
            }
            return retorno;
        }

        /// <summary>
        /// Same rules as AnalizeAvailabilityChannelResponse. Errors are recorded under
        /// "OTA_HotelRateAmountNotifRQ", so GetErrors lists them under Prices.
        /// </summary>
        protected virtual ECode AnalizePriceChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode retorno = ECode.None;

            MessageAcknowledgementType messageResponse = null;
            if (retrievalResponse != null)
            {
                messageResponse = retrievalResponse as MessageAcknowledgementType;

            }

            if (messageResponse != null && messageResponse.Items != null && messageResponse.Items.FirstOrDefault(x => x is SuccessType) != null && messageResponse.Items.Any(x => x is ErrorsType) == false)
            {
                retorno = ECode.None;
                if (messageResponse.Items.Any(x => x is WarningsType))
                {
                    warningList.AddRange(messageResponse.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => string.Concat(x.Code, " ", x.Value)).ToList());
                }
            }
            else if (messageResponse != null && messageResponse.Items != null && messageResponse.Items.Any() && messageResponse.Items.Any(x => x is ErrorsType))
            {
                if (messageResponse.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(messageResponse.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelRateAmountNotifRQ", string.Concat(!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty, !string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))).ToList());
                    
                    retorno = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(messageResponse.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelRateAmountNotifRQ", string.Concat(!string.IsNullOrEmpty(x.Code) ? x.Code + " - " : string.Empty, !string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))).ToList());
                    retorno = ECode.ChannelResponse;
                }

            }
            return retorno;
        }

        /// <summary>
        /// Hands the search for data to export to the inherited FindAlmeVoDataToExport.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
           this.FindAlmeVoDataToExport();
        }

        #endregion Private methods
    }
}
