/*
 * Turns PMS availability, restriction and price rows into SynXis OTA notification requests and
 * posts them as SOAP calls. BuilParticularMessage splits each row into runs of days and merges
 * them into per-day ExportPMSInfo values in _exportPMSDataByRoom, keyed by room, rate and meal
 * plan. SendParticularData first applies the stop-sale check, then groups those days into
 * inventory, rule, sell-limit and rate messages. It batches them by the configured element counts
 * and registers each one in ExternalRequestListByIdentifier under its echo token.
 * SendMessageToChannel posts one request per call using SerializeObject, and replies are read
 * through DeserializeObject and the Analize*ChannelResponse methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using SynXisMessages;
using GalreNex;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Specializes ExportPMSDataGeneral for SynXis. It overrides the base hooks for serialization,
    /// length-of-stay cleanup, day aggregation, message building, sending and response analysis.
    /// Every channel setting it needs is resolved once, in the constructor.
    /// </summary>
    public class CHN_SynXisExportPMSData2:ExportPMSDataGeneral {
        #region Constants
        /// <summary>
        /// Time value sent for a minimum-stay rule when the PMS value equals the default of 1.
        /// AnalyzeIncludeOnRestrictionsMessage writes it in place of the number.
        /// </summary>
        private const string DELETEMINLOS = "1";
        /// <summary>
        /// Time value sent for a maximum-stay rule when the PMS value equals DEFAULTMAXLOS.
        /// AnalyzeIncludeOnRestrictionsMessage writes it instead of the default itself.
        /// </summary>
        private const string DELETEMAXLOS = "0";
        /// <summary>
        /// AgeQualifyingCode written on adult base amounts and extra-adult amounts; childCode plays
        /// the same role for children in FillBasePriceElement and FillExtraElement.
        /// </summary>
        private const string adultCode = "10";
        private const string childCode = "8";
        private const string babyCode = "7";
        #endregion
        #region Constructors
        /// <summary>
        /// Resolves every channel setting once. Each URL comes from the hotel's SpecificUrls when
        /// that entry exists and is non-empty, otherwise from defaultConfigurations. Each numeric
        /// setting uses the hotel's nullable value when it is set. Example: hotel.PriceTimeOut null
        /// with a default of 60 gives PricesTimeOut 60, while a hotel value of 90 wins over the
        /// default.
        /// </summary>
        public CHN_SynXisExportPMSData2(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version) {
            // Obtengo las urls propias del hotel
            String urlEspecificaDisponibilidad = String.Empty;
            String urlEspecificaPrecios = String.Empty;
            String urlEspecificaReglas = String.Empty;

            // TryGetValue sets the out string to null on a miss, so a missing entry and an empty
            // entry both fall through to the default in the assignments below.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any()) {
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out urlEspecificaDisponibilidad);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendPrices, out urlEspecificaPrecios);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendRestrictions, out urlEspecificaReglas);
            }

            // Set urls for general restrictions
            UrlExportHotelAvailability = !String.IsNullOrEmpty(urlEspecificaDisponibilidad) ? urlEspecificaDisponibilidad : defaultConfigurations.UrlExportAvailability;
            UrlExportHotelPrices = !String.IsNullOrEmpty(urlEspecificaPrecios) ? urlEspecificaPrecios : defaultConfigurations.UrlExportPrices;
            UrlExportHotelRestrictions = !String.IsNullOrEmpty(urlEspecificaReglas) ? urlEspecificaReglas : defaultConfigurations.UrlExportRestrictions;
            //Timeouts
            AvailabilityTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
            PricesTimeOut = hotel.PriceTimeOut ?? defaultConfigurations.TimeOutExportPrices;
            RestrictionsTimeOut = hotel.RestrictionsTimeOut ?? defaultConfigurations.TimeOutExportRestrictions;
            // Maximum message size
            MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
            MaxMessagePriceElementCount = hotel.MaxPriceElementCount ?? defaultConfigurations.PricesMessageElementCount;
            MaxMessageRestrictionsElementCount = hotel.RestrictionsMaxElementCount ?? defaultConfigurations.RestrictionsMessageElementCount;
            // Max of days to sent by messages
            PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount ?? defaultConfigurations.PricesPeriodDaysCount;
            // A period count of 0 or less turns off period splitting for that data kind.
            // SendParticularData only builds a period list when the count is positive.
            AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;
            RestrictionPeriodDaysCount = hotel.RestrictionsMaxPeriodDaysCount ?? defaultConfigurations.RestrictionsPeriodDaysCount;
            // Max of communication retries
            MaxCommunicationRetry = hotel.ExportCommunicationRetry ?? defaultConfigurations.MaxCommunicationRetry;
            // Stored here and returned by GetExternalAsyncQuantity; MaxCommunicationRetry is
            // likewise returned by GetCommunicationRetry.
            SynxisAsyncQuantity = hotel.ExportExternalAsyncQuantity ?? defaultConfigurations.ThreadExternalAsyncQuantity;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Endpoint for inventory requests. Sell-limit requests are also posted here with
        /// AvailabilityTimeOut, in SendMessageToChannel.
        /// </summary>
        protected String UrlExportHotelAvailability { get; set; }
        protected int AvailabilityTimeOut { get; set; }
        /// <summary>
        /// Largest number of inventory entries per OTA_HotelInvCountNotifRQ; also used as the batch
        /// size for sell-limit rate messages. The running count starts at 1, so a value of 0 or
        /// less never matches it and a whole group goes into a single message.
        /// </summary>
        protected int MaxMessageAvailabilityElementCount { get; set; }
        protected int AvailabilityPeriodDaysCount { get; set; }
        protected String UrlExportHotelPrices { get; set; }
        protected int PricesTimeOut { get; set; }
        /// <summary>
        /// Batch size for price rate amount messages in BuildRoomRateAmountMessage.
        /// </summary>
        protected int MaxMessagePriceElementCount { get; set; }
        protected int PricePeriodDaysCount { get; set; }
        protected String UrlExportHotelRestrictions { get; set; }
        protected int RestrictionsTimeOut { get; set; }
        /// <summary>
        /// Batch size for restriction requests, counted in rule messages rather than in the booking
        /// rules they carry.
        /// </summary>
        protected int MaxMessageRestrictionsElementCount { get; set; }
        protected int RestrictionPeriodDaysCount { get; set; }
        /// <summary>
        /// Number of requests processed asynchronously, returned by GetExternalAsyncQuantity.
        /// </summary>
        private Int32 SynxisAsyncQuantity { get; set; }
        public Int32 MaxCommunicationRetry { get; set; }
        #endregion
        /// <summary>
        /// Room|rate keys (channel room code, a bar, channel rate plan code) seen with availability
        /// or a Master close during this run. AnalizeAvailabilityWithStopSale loads stored
        /// stop-sale data only for these pairs. A key is added only when absent, so each pair
        /// appears once; room-level rows give a key with an empty rate part.
        /// </summary>
        protected List<string> _roomRatesProcessedBySellLimit = new List<string>();

        /// <summary>
        /// Posts a prepared file to the prices endpoint as a rate update. The parsed response and
        /// the error label are thrown away; only the success flag from HttpPostFromFile is
        /// returned.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile) {
            object responseObj = null;
            String _lblError;
            return HttpPostFromFile(exportFile, UrlExportHotelPrices, ChannelComunicationBase.EPostType.RateUpdateRQ, out responseObj, out _lblError);
        }

        /// <summary>
        /// Builds the SOAP text for one request. The message object is serialized with
        /// XmlSerializer and reloaded as XML, and its root element is placed in an envelope whose
        /// HTNG header carries the hotel credentials and the action name. Sell-limit requests use
        /// the same OTA_HotelRateAmountNotifRQ type as prices. Any other post type, or a root
        /// element with an unexpected name, leaves the result as an empty string.
        /// </summary>
        protected override String SerializeObject(Object requestObj, ChannelComunicationBase.EPostType postType) {
            string xmlRQ = string.Empty;
            string action = string.Empty;

            // Se definen los espacios por los que se busca recuperar la respuesta
            System.Xml.Serialization.XmlSerializer serializer = null;
            System.Xml.XmlDocument soapDoc = new System.Xml.XmlDocument();
            System.Xml.XmlNode bodyXml = null;
            if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(SynXisMessages.OTA_HotelBookingRuleNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ || postType == ChannelComunicationBase.EPostType.SellLimitUpdateRQ)
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(SynXisMessages.OTA_HotelRateAmountNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(SynXisMessages.OTA_HotelInvCountNotifRQ));

            // Serializing into memory and reloading the text lets only the root element's OuterXml
            // go into the body, without the serializer's XML declaration.
            if (serializer != null) {
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                serializer.Serialize(memoryStream, requestObj);
                // Rewinds the stream so the reader starts at the first serialized byte instead of
                // at the end where Serialize left it.
                memoryStream.Position = 0;
                System.IO.StreamReader reader = new System.IO.StreamReader(memoryStream);
                string xmlResponse = reader.ReadToEnd();
                soapDoc.LoadXml(xmlResponse);

                // Get the body of the response obtained from the service
                if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ) {
                    bodyXml = soapDoc["OTA_HotelBookingRuleNotifRQ"];
                    action = "OTA_HotelBookingRuleNotifRQ";
                } else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ || postType == ChannelComunicationBase.EPostType.SellLimitUpdateRQ) {
                    bodyXml = soapDoc["OTA_HotelRateAmountNotifRQ"];
                    action = "OTA_HotelRateAmountNotifRQ";
                } else if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ) {
                    bodyXml = soapDoc["OTA_HotelInvCountNotifRQ"];
                    action = "OTA_HotelInvCountNotifRQ";
                }
                
                // Credentials pass through SecurityElement.Escape, so characters such as & or < in
                // the user name or password do not break the XML. The header's echoToken and
                // transactionId are new GUIDs on every call, separate from the EchoToken inside
                // the message body. The timestamp is local time without an offset.
                if (bodyXml != null)
                    xmlRQ = "<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'> <soap:Header> " +
                            "<HTNGHeader xmlns='http://htng.org/1.1/Header/'> <From><systemId>SynxisCrs</systemId><Credential><userName>" + System.Security.SecurityElement.Escape(_hotel.CommunicationUser) + "</userName>" +
                            "<password>" + System.Security.SecurityElement.Escape(_hotel.CommunicationPassword) + "</password></Credential></From><To><systemId>Pms</systemId></To>" +
                            "<timeStamp>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "</timeStamp><echoToken>" + Guid.NewGuid().ToString() + "</echoToken>" +
                            "<transactionId>" + Guid.NewGuid().ToString() + "</transactionId><action>" + action + "</action></HTNGHeader></soap:Header><soap:Body>" +
                            bodyXml.OuterXml + "</soap:Body></soap:Envelope>";
            }

            return xmlRQ;
        }

        /// <summary>
        /// Reads a channel reply into either an OTA_ErrorRS or the response type expected for the
        /// post type. An OTA_ErrorRS element found by GetBodyElement takes priority, and the
        /// expected response is then not read. Returns null when the post type is not one of the
        /// four handled types or the expected element is absent. The Analize*ChannelResponse
        /// methods treat null as a missing success element.
        /// </summary>
        protected override object DeserializeObject(String responseObj, ChannelComunicationBase.EPostType postType) {
            System.Xml.XmlDocument soapDoc = new System.Xml.XmlDocument();
            // With no resolver, external DTDs or entities named in the reply are not fetched while
            // it loads.
            soapDoc.XmlResolver = null;
            // Loads body of the response
            soapDoc.LoadXml(responseObj);

            // Define the tags to be recovered on the xml response
            System.Xml.XmlNode bodyResponse = null;
            object responseMsg = null;
            System.Xml.Serialization.XmlSerializer deserializer = null;
            
            // The error element is checked first, so a reply containing both an error and a typed
            // response is always read as an error.
            bodyResponse = GetBodyElement("OTA_ErrorRS", soapDoc);
            if (bodyResponse != null){
                deserializer = new System.Xml.Serialization.XmlSerializer(typeof(SynXisMessages.OTA_ErrorRS));
            }else{
                // Get the response from the service
                if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ) {
                    deserializer = new System.Xml.Serialization.XmlSerializer(typeof(SynXisMessages.OTA_HotelBookingRuleNotifRS));
                    bodyResponse = GetBodyElement("OTA_HotelBookingRuleNotifRS", soapDoc);
                } else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ || postType == ChannelComunicationBase.EPostType.SellLimitUpdateRQ) {
                    deserializer = new System.Xml.Serialization.XmlSerializer(typeof(SynXisMessages.OTA_HotelRateAmountNotifRS));
                    bodyResponse = GetBodyElement("OTA_HotelRateAmountNotifRS", soapDoc);
                } else if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ) {
                    deserializer = new System.Xml.Serialization.XmlSerializer(typeof(SynXisMessages.OTA_HotelInvCountNotifRS));
                    bodyResponse = GetBodyElement("OTA_HotelInvCountNotifRS", soapDoc);
                }                
            }
            System.Text.UTF8Encoding encod = new System.Text.UTF8Encoding();
            if (deserializer != null && bodyResponse != null) {
                // Only the selected element's OuterXml, re-encoded as UTF-8 bytes, reaches the
                // deserializer, so the SOAP envelope around it is ignored.
                System.IO.MemoryStream memoryStreamResponse = new System.IO.MemoryStream(encod.GetBytes(bodyResponse.OuterXml));
                System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStreamResponse, System.Text.Encoding.UTF8);
                responseMsg = deserializer.Deserialize(memoryStreamResponse);
            }

            return responseMsg;
        }

        /// <summary>
        /// Adds a deletion row for each length-of-stay kind the PMS did not report, so the channel
        /// clears restrictions that no longer exist. Stay-through replies (ArrivalDateBased false)
        /// map to RPMinNights and RPMaxNights, arrival-based ones to RPArriveMinNights and
        /// RPArriveMaxNights. Restrictions checks both kinds of that basis; a specific LOS type
        /// checks only its own. Example: arrival-based, only a MinLOS entry, Restrictions adds one
        /// RPArriveMaxNights row. If ArrivalDateBasedSpecified is false, nothing is added.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, String pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, String pmsRoomTypeCode, String pmsOperatorCode, String pmsAllotmentCode, 
                                                                String pmsVirtualAvailabilityProjectionCode, String pmsPriceRateCode, String pmsPackageCode, String pmsRatePlanCode, String pmsCurrencyCode, String pmsEntityCode, 
                                                                String pmsAgencyCode, String weekDays, DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay) {
            List<PMSDataInfo> pmsDataInformationList = new List<PMSDataInfo>();

            // At most one of the two outer blocks runs, since they test opposite values of
            // ArrivalDateBased.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased) {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS) {
                    // A null LengthOfStay counts as nothing reported, so a deletion row is added
                    // for every requested kind of this basis.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)) {
                        // The deletion row reuses the caller's dates, codes and week days, and
                        // carries DELETELENGTHOFSTAY as its value under the Restrictions element
                        // type.
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        // AddRangeSafe appends to the shared PMSDataInformation list, which
                        // OptimizePMSDataInformation later rebuilds in availability, restrictions,
                        // prices order.
                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }
            }

            // Arrival-based replies are checked for MaxLOS first and MinLOS second, so their
            // deletion rows are appended in that order.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased) {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }
            }
        }

        /// <summary>
        /// Same deletion rules as InsertNHDeleteLenthOfStayElementsByType, applied to the cloud
        /// service's LengthsOfStayType. The two must choose the same EDataUpdateType for each case
        /// to give the same result.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, String pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, String pmsRoomTypeCode, String pmsOperatorCode, String pmsAllotmentCode,
                                                                String pmsVirtualAvailabilityProjectionCode, String pmsPriceRateCode, String pmsPackageCode, String pmsRatePlanCode, String pmsCurrencyCode, String pmsEntityCode,
                                                                String pmsAgencyCode, String weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay) {
            List<PMSDataInfo> pmsDataInformationList = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased) {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased) {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }
            }
        }

        /// <summary>
        /// Same deletion rules again, read from the HTML5 model's LengthsOfStayType.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, String pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, String pmsRoomTypeCode, String pmsOperatorCode, String pmsAllotmentCode,
                                                                String pmsVirtualAvailabilityProjectionCode, String pmsPriceRateCode, String pmsPackageCode, String pmsRatePlanCode, String pmsCurrencyCode, String pmsEntityCode,
                                                                String pmsAgencyCode, String weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay) {
            List<PMSDataInfo> pmsDataInformationList = new List<PMSDataInfo>();

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased) {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }
            }

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased) {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS) {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)) {
                        pmsDataInformationList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode,
                            pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, String.Empty, String.Empty,
                            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);

                        PMSDataInformation.AddRangeSafe(pmsDataInformationList);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the length-of-stay candidates to request. Restrictions asks for all four kinds:
        /// arrival min, arrival max, stay-through min and stay-through max. Each LOS element type
        /// asks only for its own kind, and any other type yields an empty array. These are the
        /// kinds whose absence InsertNHDeleteLenthOfStayElementsByType turns into deletion rows.
        /// </summary>
        protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType) {
            DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthsOfStayCandidates = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthsOfStayCandidateList = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            // Arrival-based candidates set ArrivalDateBased true. The Specified flags are also set
            // to true, because with XmlSerializer a false Specified flag leaves the matching field
            // out of the XML.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS) {
                lengthsOfStayCandidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS) {
                lengthsOfStayCandidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            // Stay-through candidates are the same two kinds with ArrivalDateBased false.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS) {
                lengthsOfStayCandidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS) {
                lengthsOfStayCandidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            // ToArray on an empty list gives a zero-length array, not null.
            lengthsOfStayCandidates.LengthOfStayCandidate = lengthsOfStayCandidateList.ToArray();
            return lengthsOfStayCandidates;
        }

        /// <summary>
        /// Cloud-service version of GetNHLengthsOfStayCandidates with the same selection rules per
        /// element type.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType) {
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthsOfStayCandidates = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthsOfStayCandidateList = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS) {
                lengthsOfStayCandidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS) {
                lengthsOfStayCandidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS) {
                lengthsOfStayCandidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS) {
                lengthsOfStayCandidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengthsOfStayCandidates.LengthOfStayCandidate = lengthsOfStayCandidateList.ToArray();
            return lengthsOfStayCandidates;
        }

        /// <summary>
        /// HTML5-model version of the same candidate selection.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType) {
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates lengthsOfStayCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthsOfStayCandidateList = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS) {
                lengthsOfStayCandidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS) {
                lengthsOfStayCandidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS) {
                lengthsOfStayCandidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS) {
                lengthsOfStayCandidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate() {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengthsOfStayCandidates.LengthOfStayCandidate = lengthsOfStayCandidateList.ToArray();
            return lengthsOfStayCandidates;
        }

        #region OTA
        #region Prices
        protected override string GetPriceKey(PMSData pmsData) {
            return GetPriceKeyWithPersons(pmsData);
        }

        protected override bool AnalizePriceResponseWithPersons() {
            return true;
        }

        protected override object ParticularGetGuestCount(PMSData pmsData) {
            return ParticularGetGuestCountNHByPricePersonsRequirements(pmsData);
        }

        /// <summary>
        /// Before calling the base formatter, adds the one-adult Price, PriceBeforeTax and Tax onto
        /// every Child entry in listOccupancyPrice, changing those objects in place. Example: one
        /// adult at 80 and a child entry at 20 leave the child at 100 when the base builds its
        /// string. Without a one-adult entry, children are left unchanged. The text returned is the
        /// one base.CreateOccupancyPriceStr builds from the adjusted list.
        /// </summary>
        protected override string CreateOccupancyPriceStr(String pmsCurrencyCode, Int32 pmsRoomsCount, Boolean pmsTaxIncluded, List<OccupancyPrice> listOccupancyPrice) {
            string ocupancyPriceStr = "";
            // Only an Adult entry for exactly one person serves as the base added to child prices.
            OccupancyPrice oneOccupancyPrice = listOccupancyPrice.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == 1);
            if (oneOccupancyPrice != null) {
                ocupancyPriceStr = oneOccupancyPrice.OcupancyCount + "_" + (int)oneOccupancyPrice.OcupancyType + "_" + CommonCulture.AlternateCulture.DecimalToString(oneOccupancyPrice.Price) + "_" + CommonCulture.AlternateCulture.DecimalToString(oneOccupancyPrice.PriceBeforeTax) + "_" + CommonCulture.AlternateCulture.DecimalToString(oneOccupancyPrice.Tax) + ";";
                foreach (OccupancyPrice childOccupancyPrice in listOccupancyPrice.Where(x => x.OcupancyType == EOcupancyType.Child)) {
                    childOccupancyPrice.Price += oneOccupancyPrice.Price;
                    childOccupancyPrice.PriceBeforeTax += oneOccupancyPrice.PriceBeforeTax;
                    childOccupancyPrice.Tax += oneOccupancyPrice.Tax;
                    ocupancyPriceStr = childOccupancyPrice.OcupancyCount + "_" + (int)childOccupancyPrice.OcupancyType + "_" + CommonCulture.AlternateCulture.DecimalToString(childOccupancyPrice.Price) + "_" + CommonCulture.AlternateCulture.DecimalToString(childOccupancyPrice.PriceBeforeTax) + "_" + CommonCulture.AlternateCulture.DecimalToString(childOccupancyPrice.Tax) + ";";
                }
            }
            
            string priceStr = base.CreateOccupancyPriceStr(pmsCurrencyCode, pmsRoomsCount, pmsTaxIncluded, listOccupancyPrice);

            return priceStr;
        }
        #endregion
        #region Restrictions
        /// <summary>
        /// Runs the base close handling, then records the room|rate pair of each Master close
        /// (RPClosed). AnalizeAvailabilityWithStopSale therefore also covers pairs that only
        /// received a close. Arrival and departure closes are not recorded.
        /// </summary>
        protected override void ProcessCloseRestrictions(ExportPMSInfo exportPMSInfo, PMSDataInfo pmsDataInfo) {            
            base.ProcessCloseRestrictions(exportPMSInfo, pmsDataInfo);

            if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPClosed) {
                if (!_roomRatesProcessedBySellLimit.Contains(pmsDataInfo.ChannelRoomTypeCode + "|" + pmsDataInfo.ChannelRatePlanCode)) _roomRatesProcessedBySellLimit.Add(pmsDataInfo.ChannelRoomTypeCode + "|" + pmsDataInfo.ChannelRatePlanCode);
            }
        }
        #endregion

        /// <summary>
        /// Expands one PMS row into runs of consecutive days allowed by its WeekDays mask. It then
        /// merges each run into the per-day ExportPMSInfo tree in _exportPMSDataByRoom and queues
        /// the run in DataToExport. WeekDays is indexed by DayOfWeek, so position 0 is Sunday and
        /// position 6 Saturday, and the string needs at least seven characters.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            #region identify also days where this information is exported
            List<PMSDataInfo> pmsDataList = new List<PMSDataInfo>();
            // A mask with every day set needs no splitting, so the row is used as it is.
            if (pmsData.WeekDays == "1111111")
                pmsDataList.Add(pmsData);
            else
            {
                // Get days to send
                #region Get all days included on the message (WeekDays attribute)
                PMSDataInfo newPMSChannelData = null;
                Boolean processed = false;
                Boolean currentDayInformation = false;
                // Walks each day and starts a new clone whenever the day's flag differs from the
                // current run; a finished run is kept only if it was active. Trace: Monday to
                // Sunday with mask 0111110 opens an active run on Monday. Saturday closes it with
                // ToDate Friday and opens an inactive run for Saturday and Sunday, which is
                // dropped. The result is one Monday–Friday row.
                for (DateTime dayProcess = pmsData.FromDate.Date; dayProcess <= pmsData.ToDate.Date; dayProcess = dayProcess.AddDays(1))
                {
                    currentDayInformation = (pmsData.WeekDays[(int)dayProcess.DayOfWeek] == '1');
                    if (newPMSChannelData == null)
                    {
                        newPMSChannelData = pmsData.Clone();
                        // Each run is marked as all days, because its dates already contain only
                        // active days.
                        newPMSChannelData.WeekDays = "1111111";
                        newPMSChannelData.FromDate = dayProcess.Date;

                        // The run's state is the flag of its first day, the same test as
                        // currentDayInformation.
                        processed = (pmsData.WeekDays[(int)dayProcess.DayOfWeek] == '1');
                    }
                    else if (processed != currentDayInformation)
                    {
                        if (processed)
                        {
                            // The run ends on the day before the flag changed.
                            newPMSChannelData.ToDate = dayProcess.AddDays(-1);
                            pmsDataList.Add(newPMSChannelData);
                        }

                        newPMSChannelData = pmsData.Clone();
                        newPMSChannelData.WeekDays = "1111111";
                        newPMSChannelData.FromDate = dayProcess.Date;
                        processed = (pmsData.WeekDays[(int)dayProcess.DayOfWeek] == '1');
                    }
                }
                // A run still open after the last day is kept only if it is active, and it ends on
                // the source row's ToDate.
                if ((newPMSChannelData != null) && processed)
                {
                    newPMSChannelData.ToDate = pmsData.ToDate.Date;
                    pmsDataList.Add(newPMSChannelData);
                }
                #endregion
            }
            #endregion

            ExportData exportByChannelCode = null;
            ExportPMSInfo exportPMSInfoByDate = null;
            Dictionary<DateTime, ExportPMSInfo> dateExport = null;
            Dictionary<String, Dictionary<DateTime, ExportPMSInfo>> mealPlanCodeExport = null;
            int value;
            int valueOnMessage;
            foreach (PMSDataInfo pmsInfo in pmsDataList)
            {
                // Rows rejected by ValidExportConceptByChannel are neither merged into the tree
                // nor queued.
                if (ValidExportConceptByChannel(pmsInfo))
                {
                    // buscando lo del room type
                    _exportPMSDataByRoom.TryGetValue(pmsInfo.ChannelRoomTypeCode, out exportByChannelCode);

                    if (exportByChannelCode == null)
                    {
                        exportByChannelCode = new ExportData();
                        _exportPMSDataByRoom.Add(pmsInfo.ChannelRoomTypeCode, exportByChannelCode);
                    }
                    // A row without a rate plan goes to RoomData. A rate plan without a meal plan
                    // goes to RoomRateData, and one with a meal plan goes a level deeper, into
                    // RoomRateRegimenData. SendParticularData here builds messages from RoomData
                    // and RoomRateData.
                    if (String.IsNullOrEmpty(pmsInfo.ChannelRatePlanCode))
                    {
                        dateExport = exportByChannelCode.RoomData;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(pmsInfo.ChannelMealPlanCode))
                        {
                            exportByChannelCode.RoomRateData.TryGetValue(pmsInfo.ChannelRatePlanCode, out dateExport);
                            if (dateExport == null)
                            {
                                dateExport = new Dictionary<DateTime, ExportPMSInfo>();
                                exportByChannelCode.RoomRateData.Add(pmsInfo.ChannelRatePlanCode, dateExport);
                            }
                        }
                        else
                        {
                            exportByChannelCode.RoomRateRegimenData.TryGetValue(pmsInfo.ChannelRatePlanCode, out mealPlanCodeExport);
                            if (mealPlanCodeExport == null)
                            {
                                mealPlanCodeExport = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                exportByChannelCode.RoomRateRegimenData.Add(pmsInfo.ChannelRatePlanCode, mealPlanCodeExport);
                            }

                            mealPlanCodeExport.TryGetValue(pmsInfo.ChannelMealPlanCode, out dateExport);
                            if (dateExport == null)
                            {
                                dateExport = new Dictionary<DateTime, ExportPMSInfo>();
                                mealPlanCodeExport.Add(pmsInfo.ChannelMealPlanCode, dateExport);
                            }
                        }
                    }

                    #region identifico la data en que se comunica la infromacion del hotel
                    // Each day of the run gets one ExportPMSInfo per branch; it is created on
                    // first sight and reused by later rows for the same day.
                    for (DateTime dayProcess = pmsInfo.FromDate.Date; dayProcess <= pmsInfo.ToDate.Date; dayProcess = dayProcess.AddDays(1))
                    {
                        dateExport.TryGetValue(dayProcess, out exportPMSInfoByDate);

                        if (exportPMSInfoByDate == null)
                        {
                            exportPMSInfoByDate = CreateExportPMSInfo(dayProcess, pmsInfo);
                            dateExport.Add(dayProcess, exportPMSInfoByDate);
                        }

                        // A row feeds only the first concept it matches, in this order:
                        // availability, restrictions, prices.
                        if (this.ExportAvailabilityConceptByChannel(pmsInfo))
                        {
                            // TransformAvailabilityValue must return text that int.Parse accepts.
                            // When several rows hit the same day, the lowest value is kept: 5 then
                            // 3 stores 3, and a later 4 leaves 3.
                            value = int.Parse(TransformAvailabilityValue(pmsInfo.ValuePMS, out valueOnMessage));

                            if (!exportPMSInfoByDate.Availability.HasValue || value < exportPMSInfoByDate.Availability.Value)
                                exportPMSInfoByDate.Availability = value;

                            // Availability on a room-rate marks that pair for the stop-sale check
                            // in AnalizeAvailabilityWithStopSale.
                            if (!_roomRatesProcessedBySellLimit.Contains(pmsInfo.ChannelRoomTypeCode + "|" + pmsInfo.ChannelRatePlanCode)) _roomRatesProcessedBySellLimit.Add(pmsInfo.ChannelRoomTypeCode + "|" + pmsInfo.ChannelRatePlanCode);
                        }
                        else if (ExportRestrictionsConceptByChannel(pmsInfo))
                        {
                            // LOS values are applied before close flags; the
                            // ProcessCloseRestrictions override above also records Master closes.
                            ProcessLOSRestrictions(exportPMSInfoByDate, pmsInfo);
                            ProcessCloseRestrictions(exportPMSInfoByDate, pmsInfo);
                        }
                        else if (ExportPricesConceptByChannel(pmsInfo))
                        {
                            // The day takes this row's prices when it has none yet. It also takes
                            // them when the row has both MaxAdults and MaxChilds set and allows
                            // more adults or more children than the stored values. Example: stored
                            // 2 adults and 1 child; a row with 3 and 1 replaces them, a row with 2
                            // and 1 does not.
                            if ((exportPMSInfoByDate.Price == null || !exportPMSInfoByDate.Price.Any())
                                || (pmsInfo.MaxAdults.HasValue && pmsInfo.MaxChilds.HasValue && (pmsInfo.MaxAdults.Value > exportPMSInfoByDate.MaxAdults.GetValueOrDefault() || pmsInfo.MaxChilds.Value > exportPMSInfoByDate.MaxChilds.GetValueOrDefault()))) {
                                // Assigns the row's own list instance, so the day and the row
                                // share the same OccupancyPrice objects.
                                exportPMSInfoByDate.Price = pmsInfo.ListOccupancyPrice;
                                exportPMSInfoByDate.TaxIncluded = pmsInfo.PMSTaxIncluded;
                                exportPMSInfoByDate.FixedTaxIncluded = pmsInfo.PMSFixedTaxIncluded;
                                exportPMSInfoByDate.Currency = pmsInfo.ChannelCurrencyCode;
                                exportPMSInfoByDate.ExportElementAction = pmsInfo.ExportElementAction;
                                exportPMSInfoByDate.MinAdults = pmsInfo.MinAdults;
                                exportPMSInfoByDate.MaxAdults = pmsInfo.MaxAdults;
                                exportPMSInfoByDate.MinChilds = pmsInfo.MinChilds;
                                exportPMSInfoByDate.MaxChilds = pmsInfo.MaxChilds;
                                exportPMSInfoByDate.ExtraAdults = pmsInfo.ExtraAdults;
                                exportPMSInfoByDate.ExtraChilds = pmsInfo.ExtraChilds;
                            }
                        }
                    }
                    #endregion
                    // Each run is queued once, not once per day.
                    DataToExport.Add(new ChannelDataToExport { ElemenType = pmsInfo.ElemenType, ParticularElementMessage = pmsInfo });
                }
            }
        }

        /// <summary>
        /// Rebuilds PMSDataInformation as availability rows first, then restrictions, then prices;
        /// rows of any other element type are left out. For RoomBasedAllotment hotels, availability
        /// rows also lose their rate plan code, and exact duplicates are dropped.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            List<PMSDataInfo> tempPMSDataInformation = new List<PMSDataInfo>();
            Dictionary<string,PMSDataInfo> passWithoutDuplicates;
            string key;
            // Traigo los datos de disponibilidad
            if (_hotel.AvailabilityExportType == EFastbookingExportType.RoomBasedAllotment)
            {
                List<PMSDataInfo> availRows = new List<PMSDataInfo>();
                availRows.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

                passWithoutDuplicates = new Dictionary<string,PMSDataInfo>();
                key = string.Empty;

                foreach (PMSDataInfo info in availRows)
                {
                    // Clearing the rate code folds rate-level availability into room level, so
                    // rows that then match on every key part collapse to the first one seen.
                    if (_hotel.AvailabilityExportType == EFastbookingExportType.RoomBasedAllotment) info.ChannelRatePlanCode = string.Empty;
                    // Key parts are room, rate, from, to, value and WeekDay, with an underscore
                    // for empty text. Example: two rows for room A with an empty rate, the same
                    // dates, value 4 and the same WeekDay give one key, so the second row is
                    // dropped.
                    key = (!String.IsNullOrEmpty(info.ChannelRoomTypeCode) ? info.ChannelRoomTypeCode : "_") + "|" +
                          (!String.IsNullOrEmpty(info.ChannelRatePlanCode) ? info.ChannelRatePlanCode : "_") + "|" +
                          info.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" + info.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                          (!String.IsNullOrEmpty(info.ValuePMS) ? info.ValuePMS : "_") + "|" + info.WeekDay.ToString();

                    if (!passWithoutDuplicates.ContainsKey(key))
                    {
                        passWithoutDuplicates.Add(key, info);
                        tempPMSDataInformation.Add(info);
                    }
                }
            }
            else tempPMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));
            tempPMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            tempPMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));

            // Overwrite information
            PMSDataInformation.AssignSafe(tempPMSDataInformation);
        }

        protected override void FindPMSDataToExport() {
            FindAlmeVoDataToExport();
        }

        #region Messages
        /// <summary>
        /// Groups inventory entries by AvailStatusRoomKey, extended with the export period key when
        /// periods are set, and within that by AvailStatusMessageKey. Every element adds a new
        /// entry, so elements with the same keys all stay. SendParticularData batches each outer
        /// group on its own. FromDate, ToDate and Availability must have values.
        /// </summary>
        private void IncludeInventoryPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<String, Dictionary<String, List<BaseInvCountType>>> inventoriesByRoom, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<BaseInvCountType>> availByRoom = null;
            List<BaseInvCountType> inventoriesList = null;
            BaseInvCountType inventory = null;
            string key = string.Empty;

            foreach (ExportPMSInfo elem in quantityByPeriod)
            {
                key = elem.AvailStatusRoomKey;
                // Adding the period key puts days from different export periods into different
                // groups, so no message spans two periods.
                if (exportPeriodList != null) key = elem.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, elem.FromDate.Value);
                
                inventoriesByRoom.TryGetValue(key, out availByRoom);

                if (availByRoom == null)
                {
                    availByRoom = new Dictionary<string, List<BaseInvCountType>>();
                    inventoriesByRoom.Add(key, availByRoom);
                }

                availByRoom.TryGetValue(elem.AvailStatusMessageKey, out inventoriesList);
                if (inventoriesList == null)
                {
                    inventoriesList = new List<BaseInvCountType>();
                    availByRoom.Add(elem.AvailStatusMessageKey, inventoriesList);
                }

                inventory = CreateGenericInventory(elem);
                inventoriesList.Add(inventory);
            }
        }

        /// <summary>
        /// Maps one period to an OTA inventory entry from Start to End, with the availability as
        /// its count. InvTypeCode is set only when Room is non-empty.
        /// </summary>
        private BaseInvCountType CreateGenericInventory(ExportPMSInfo chPMSInfo)
        {
            BaseInvCountType baseInventory = new BaseInvCountType();
            baseInventory.StatusApplicationControl = new StatusApplicationControlType();
            baseInventory.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd");
            baseInventory.StatusApplicationControl.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd");
            if (!String.IsNullOrEmpty(chPMSInfo.Room)) baseInventory.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
            baseInventory.InvCounts = new BaseInvCountTypeInvCount[] { new BaseInvCountTypeInvCount {
                CountType = "1", Count = chPMSInfo.Availability.Value.ToString() } };
            return baseInventory;
        }

        /// <summary>
        /// Builds sell-limit entries nested by room-rate key (plus period), room key, rate key and
        /// message key. Each stores Start, End and NumberOfUnits from the period's availability.
        /// The first element per message key is kept and later ones with the same keys are ignored.
        /// BuildRoomRateAmountMessage walks this same nesting.
        /// </summary>
        private void IncludeAvailabilityPeriods(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<String, Dictionary<String, Dictionary<String, Dictionary<string, RateAmountMessageTypeRate>>>> rateMessagesByRoomRate, List<ExportPeriodDefinition> exportPeriodList) {
            Dictionary<string, Dictionary<string, Dictionary<string, RateAmountMessageTypeRate>>> rateByRoomRate = null;
            Dictionary<string, Dictionary<string, RateAmountMessageTypeRate>> ratesByRoom = null;
            Dictionary<string, RateAmountMessageTypeRate> rateMessages = null;
            RateAmountMessageTypeRate availRateMessg = null;
            String key = string.Empty;

            foreach (ExportPMSInfo elem in elementPMSByPeriod) {
                key = elem.AvailStatusRoomRateKey;
                if (exportPeriodList != null) key = elem.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, elem.FromDate.Value);

                rateMessagesByRoomRate.TryGetValue(key, out rateByRoomRate);

                if (rateByRoomRate == null) {
                    rateByRoomRate = new Dictionary<string, Dictionary<string, Dictionary<string, RateAmountMessageTypeRate>>>();
                    rateMessagesByRoomRate.Add(key, rateByRoomRate);
                }

                rateByRoomRate.TryGetValue(elem.AvailStatusRoomKey, out ratesByRoom);

                if (ratesByRoom == null) {
                    ratesByRoom = new Dictionary<string, Dictionary<string, RateAmountMessageTypeRate>>();
                    rateByRoomRate.Add(elem.AvailStatusRoomKey, ratesByRoom);
                }

                ratesByRoom.TryGetValue(elem.AvailStatusRateKey, out rateMessages);
                if (rateMessages == null) {
                    rateMessages = new Dictionary<string, RateAmountMessageTypeRate>();
                    ratesByRoom.Add(elem.AvailStatusRateKey, rateMessages);
                }

                rateMessages.TryGetValue(elem.AvailStatusMessageKey, out availRateMessg);
                if (availRateMessg == null) {
                    availRateMessg = new RateAmountMessageTypeRate {
                        Start = elem.FromDate.Value.ToString("yyyy-MM-dd"),
                        End = elem.ToDate.Value.ToString("yyyy-MM-dd"),
                        NumberOfUnits = elem.Availability.Value.ToString()
                    };
                    rateMessages.Add(elem.AvailStatusMessageKey, availRateMessg);
                }
            }
        }

        /// <summary>
        /// Same four-level grouping as IncludeAvailabilityPeriods, but each new entry is a price
        /// rate from CreateGenericRateMessageType. Again the first element per message key wins.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<String, Dictionary<String, Dictionary<String, Dictionary<string, RateAmountMessageTypeRate>>>> rateMessagesByRoomRate, List<ExportPeriodDefinition> exportPeriodList) {
            Dictionary<string, Dictionary<string, Dictionary<string, RateAmountMessageTypeRate>>> rateByRoomRate = null;
            Dictionary<string, Dictionary<string, RateAmountMessageTypeRate>> ratesByRoom = null;
            Dictionary<string, RateAmountMessageTypeRate> rateMessages = null;
            RateAmountMessageTypeRate availRateMessg = null;
            String key = string.Empty;
            foreach (ExportPMSInfo elem in elementPMSByPeriod) {
                key = elem.AvailStatusRoomRateKey;
                if (exportPeriodList != null) key = elem.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, elem.FromDate.Value);

                rateMessagesByRoomRate.TryGetValue(key, out rateByRoomRate);

                if (rateByRoomRate == null) {
                    rateByRoomRate = new Dictionary<string, Dictionary<string, Dictionary<string, RateAmountMessageTypeRate>>>();
                    rateMessagesByRoomRate.Add(key, rateByRoomRate);
                }

                rateByRoomRate.TryGetValue(elem.AvailStatusRoomKey, out ratesByRoom);

                if (ratesByRoom == null) {
                    ratesByRoom = new Dictionary<string, Dictionary<string, RateAmountMessageTypeRate>>();
                    rateByRoomRate.Add(elem.AvailStatusRoomKey, ratesByRoom);
                }

                ratesByRoom.TryGetValue(elem.AvailStatusRateKey, out rateMessages);
                if (rateMessages == null) {
                    rateMessages = new Dictionary<string, RateAmountMessageTypeRate>();
                    ratesByRoom.Add(elem.AvailStatusRateKey, rateMessages);
                }

                rateMessages.TryGetValue(elem.AvailStatusMessageKey, out availRateMessg);
                if (availRateMessg == null) {
                    availRateMessg = CreateGenericRateMessageType(elem);
                    rateMessages.Add(elem.AvailStatusMessageKey, availRateMessg);
                }
            }
        }

        /// <summary>
        /// Creates the rate for one period. Dates and currency are always set; guest amounts are
        /// added only when prices exist and the action is not Delete. A delete therefore yields a
        /// rate with dates and currency but no amounts. Base amounts come from FillBasePriceElement
        /// for adults and children, additional amounts from FillExtraElement. Empty lists leave
        /// those arrays unset.
        /// </summary>
        private RateAmountMessageTypeRate CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            RateAmountMessageTypeRate rate = new RateAmountMessageTypeRate();
            rate.Start = chPMSInfo.FromDate.Value.ToString("yyyy-MM-dd");
            rate.End = chPMSInfo.ToDate.Value.ToString("yyyy-MM-dd");
            RateAmountMessageTypeRate rateToSend = rate;

            rateToSend.CurrencyCode = chPMSInfo.Currency;

            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && chPMSInfo.ExportElementAction != EExportElementAction.Delete)
            {
                List<RateUploadTypeBaseByGuestAmt> basePrices = new List<RateUploadTypeBaseByGuestAmt>();
                List<RateUploadTypeAdditionalGuestAmount> additionalPrices = new List<RateUploadTypeAdditionalGuestAmount>();

                FillBasePriceElement(chPMSInfo, basePrices, EOcupancyType.Adult, chPMSInfo.MinAdults, chPMSInfo.MaxAdults, this._hotel.FillAdultPrice);
                FillBasePriceElement(chPMSInfo, basePrices, EOcupancyType.Child, chPMSInfo.MinChilds, chPMSInfo.MaxChilds, this._hotel.FillChildPrice);

                FillExtraElement(chPMSInfo, additionalPrices, EOcupancyType.ExtraAdult, chPMSInfo.MaxAdults, chPMSInfo.ExtraAdults, this._hotel.FillAdultPrice);
                FillExtraElement(chPMSInfo, additionalPrices, EOcupancyType.ExtraChild, chPMSInfo.MaxChilds, chPMSInfo.ExtraChilds, this._hotel.FillChildPrice);

                if (basePrices != null && basePrices.Any())
                    rateToSend.BaseByGuestAmts = basePrices.ToArray();
                if (additionalPrices != null && additionalPrices.Any())
                    rateToSend.AdditionalGuestAmounts = additionalPrices.ToArray();
            }

            return rateToSend;
        }

        /// <summary>
        /// Adds at most one additional-guest amount for extra adults or extra children. It uses an
        /// explicit one-person extra entry if there is one. Otherwise, when the mapping allows
        /// extras (null counts as allowed) and a maximum is known, it uses the price at max+1
        /// persons minus the price at max. Example: adults 2 at 100 and 3 at 130 with max 2 give
        /// 30. With neither price but a fill price, the fill price is sent.
        /// </summary>
        protected void FillExtraElement(ExportPMSInfo chPMSInfo, List<RateUploadTypeAdditionalGuestAmount> additionalPrices, EOcupancyType extraOccupancyType, Int32? mappingMaxPerson, Boolean? mappingExtra, decimal? fillPrice) {
            EOcupancyType occupancyType = (extraOccupancyType == EOcupancyType.ExtraAdult ? EOcupancyType.Adult : EOcupancyType.Child);
            OccupancyPrice currentExtraGuestPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == extraOccupancyType && x.OcupancyCount == 1);
            OccupancyPrice cenceledGuestPrice = null;
            // If mappingExtra is false and no explicit extra price exists, nothing is added, even
            // with a fill price.
            if (currentExtraGuestPrice != null || (mappingExtra.GetValueOrDefault(true))) {
                RateUploadTypeAdditionalGuestAmount additionalGuestAmount = new RateUploadTypeAdditionalGuestAmount();
                additionalGuestAmount.AgeQualifyingCode = extraOccupancyType == EOcupancyType.ExtraAdult ? adultCode : childCode;
                RateUploadTypeAdditionalGuestAmount additionalGuestAmountToSend = additionalGuestAmount;

                // TaxIncluded and FixedTaxIncluded are read with Value, so both must be set on the
                // period.
                additionalGuestAmountToSend.TaxInclusive = chPMSInfo.TaxIncluded.Value;
                if (currentExtraGuestPrice == null && mappingMaxPerson.HasValue && (mappingExtra.GetValueOrDefault(true))) {
                    currentExtraGuestPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == mappingMaxPerson.Value + 1);
                    cenceledGuestPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == mappingMaxPerson.Value);
                }
                if (currentExtraGuestPrice != null || fillPrice.HasValue) {
                    if (currentExtraGuestPrice != null) {
                        decimal priceOnCanceledPerson = 0;
                        if (cenceledGuestPrice != null) {
                            // Both prices use the same basis: Price when tax is included,
                            // otherwise PriceBeforeTax, plus FixedTax when FixedTaxIncluded. If
                            // there is no price for exactly max persons, nothing is subtracted and
                            // the full max+1 price is sent.
                            priceOnCanceledPerson = (!chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? cenceledGuestPrice.PriceBeforeTax + cenceledGuestPrice.FixedTax : cenceledGuestPrice.PriceBeforeTax) : (chPMSInfo.FixedTaxIncluded.Value ? cenceledGuestPrice.Price + cenceledGuestPrice.FixedTax : cenceledGuestPrice.Price));
                        }
                        additionalGuestAmountToSend.Amount = CommonCulture.AlternateCulture.DecimalToString((!chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? currentExtraGuestPrice.PriceBeforeTax + currentExtraGuestPrice.FixedTax : currentExtraGuestPrice.PriceBeforeTax) : (chPMSInfo.FixedTaxIncluded.Value ? currentExtraGuestPrice.Price + currentExtraGuestPrice.FixedTax : currentExtraGuestPrice.Price)) - priceOnCanceledPerson);
                    }
                    else additionalGuestAmountToSend.Amount = CommonCulture.AlternateCulture.DecimalToString(fillPrice.Value);
                    // additionalGuestAmount and additionalGuestAmountToSend name the same
                    // instance, so the amount set above is in the added element.
                    additionalPrices.Add(additionalGuestAmount);
                }
            }
        }

        /// <summary>
        /// Adds one base amount per person count from minPerson to maxPerson for the given
        /// occupancy type. The range starts from the counts present in Price; the mapping can
        /// narrow it, and can widen it only when a fill price exists. Example: adult prices for 1–3
        /// with mapping 1–2 and no fill give 1 and 2; mapping max 4 with fill 50 gives 1–4, with 4
        /// at 50. Counts with no price and no fill are skipped.
        /// </summary>
        protected void FillBasePriceElement(ExportPMSInfo chPMSInfo, List<RateUploadTypeBaseByGuestAmt> prices, EOcupancyType occupancyType, Int32? mappingMinPerson, Int32? mappingMaxPerson, decimal? fillPrice) {
            RateUploadTypeBaseByGuestAmt baseGuestAmountOTA = null;
            Int32 minPerson = 0;
            // With no prices for the type, both bounds start at 0, so without a mapping maximum no
            // element is added.
            if (chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Any()) minPerson = chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Min(y => y.OcupancyCount);
            // A mapping minimum below the priced minimum is used only when a fill price can cover
            // the missing counts.
            if (mappingMinPerson.HasValue && (mappingMinPerson.Value >= minPerson || (mappingMinPerson.Value < minPerson && fillPrice.HasValue)))
                minPerson = mappingMinPerson.Value;

            Int32 maxPerson = 0;
            if (chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Any()) maxPerson = chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Max(y => y.OcupancyCount);
            if (mappingMaxPerson.HasValue && (mappingMaxPerson.Value <= maxPerson || (mappingMaxPerson.Value > maxPerson && fillPrice.HasValue))) {
                maxPerson = mappingMaxPerson.Value;
            }

            Int32 count = 0;
            OccupancyPrice guestPrice = null;
            // A zero maximum or a maximum below the minimum adds nothing.
            if (maxPerson > 0 && maxPerson >= minPerson) {
                for (count = minPerson; count <= maxPerson; count++)
                {
                    guestPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == count);
                    if (guestPrice != null || fillPrice.HasValue) {
                        baseGuestAmountOTA = new RateUploadTypeBaseByGuestAmt();

                        // The element is added before its fields are set; it is the same instance,
                        // so the values assigned below still end up in the list.
                        prices.Add(baseGuestAmountOTA);

                        baseGuestAmountOTA.NumberOfGuests = count.ToString();

                        baseGuestAmountOTA.AgeQualifyingCode = occupancyType == EOcupancyType.Adult ? adultCode : childCode;

                        if (guestPrice != null) {
                            // Tax-included rates send AmountAfterTax from Price, and others send
                            // AmountBeforeTax from PriceBeforeTax; either gets FixedTax added when
                            // FixedTaxIncluded.
                            if (chPMSInfo.TaxIncluded.Value) {
                                baseGuestAmountOTA.AmountAfterTax = CommonCulture.AlternateCulture.DecimalToString((chPMSInfo.TaxIncluded.Value ? (chPMSInfo.FixedTaxIncluded.Value ? guestPrice.Price + guestPrice.FixedTax : guestPrice.Price) : (chPMSInfo.FixedTaxIncluded.Value ? guestPrice.PriceBeforeTax + guestPrice.FixedTax : guestPrice.PriceBeforeTax)));
                            } else {
                                baseGuestAmountOTA.AmountBeforeTax = CommonCulture.AlternateCulture.DecimalToString((chPMSInfo.FixedTaxIncluded.Value ? guestPrice.PriceBeforeTax + guestPrice.FixedTax : guestPrice.PriceBeforeTax));
                            }
                        }
                        else {
                            // A fill price goes out unchanged, in the field that matches the tax
                            // setting.
                            if (chPMSInfo.TaxIncluded.Value) {
                                baseGuestAmountOTA.AmountAfterTax = CommonCulture.AlternateCulture.DecimalToString(fillPrice.Value);
                            }
                            else {
                                baseGuestAmountOTA.AmountBeforeTax = CommonCulture.AlternateCulture.DecimalToString(fillPrice.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a rule message for one period with a single booking rule. Dates use the invariant
        /// culture, and room and rate codes are set only when non-empty.
        /// AnalyzeIncludeOnRestrictionsMessage adds the restriction status or the lengths of stay.
        /// </summary>
        private OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage CreateGenericRuleMessageType(ExportPMSInfo chPMSInfo)
        {
            OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage ruleType = new OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage();
            ruleType.StatusApplicationControl = new BaseStatusApplicationControl();
            if (!String.IsNullOrEmpty(chPMSInfo.Room))
            {
                ruleType.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
            }

            if (!String.IsNullOrEmpty(chPMSInfo.Rate))
            {
                ruleType.StatusApplicationControl.RatePlanCode = chPMSInfo.Rate;
            }

            ruleType.BookingRules = new BookingRulesTypeBookingRule[]{new BookingRulesTypeBookingRule{
                Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture),
                End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)
            }};

            return ruleType;
        }

        /// <summary>
        /// Adds one restriction concept for a list of periods, grouped by room-rate key (plus
        /// period) and message key. Close concepts always create a new rule message carrying a
        /// RestrictionStatus. LOS concepts reuse the first rule message already in the list,
        /// whatever concept created it, and append one LengthOfStay to its first booking rule.
        /// Because SendParticularData runs close concepts first, LOS values for a message key can
        /// end up on a close rule's booking rule.
        /// </summary>
        private void AnalyzeIncludeOnRestrictionsMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<String, Dictionary<String, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>> ruleMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<String, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>> ruleMessagesByRoom = null;
            List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage> ruleMessagesList = null;
            OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage availRuleMessg = null;
            List<LengthsOfStayTypeLengthOfStay> listLOS;
            LengthsOfStayTypeLengthOfStay auxLs;
            string key = string.Empty;

            foreach (ExportPMSInfo elem in elementPMSByPeriod)
            {
                key = elem.AvailStatusRoomRateKey;
                if (exportPeriodList != null) key = elem.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, elem.FromDate.Value);
                
                ruleMessagesByRoomRate.TryGetValue(key, out ruleMessagesByRoom);

                if (ruleMessagesByRoom == null)
                {
                    ruleMessagesByRoom = new Dictionary<String, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>();
                    ruleMessagesByRoomRate.Add(key, ruleMessagesByRoom);
                }

                ruleMessagesByRoom.TryGetValue(elem.AvailStatusMessageKey, out ruleMessagesList);

                if (ruleMessagesList == null)
                {
                    ruleMessagesList = new List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>();
                    ruleMessagesByRoom.Add(elem.AvailStatusMessageKey, ruleMessagesList);
                }

                availRuleMessg = null;
                // The search runs only for LOS concepts, so for close concepts availRuleMessg
                // stays null and a new rule message is created.
                if (exportConcept == EDataUpdateType.RPArriveMinNights || exportConcept == EDataUpdateType.RPArriveMaxNights || exportConcept == EDataUpdateType.RPMinNights || exportConcept == EDataUpdateType.RPMaxNights) {
                    foreach (OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage messageReport in ruleMessagesList)
                    {
                        if (exportConcept == EDataUpdateType.RPClosed || exportConcept == EDataUpdateType.RPArriveClosed || exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            if (messageReport.BookingRules != null && 
                                messageReport.BookingRules.Any() && 
                                messageReport.BookingRules[0].RestrictionStatus == null)
                                    availRuleMessg = messageReport;
                        }
                        else
                        {
                            availRuleMessg = messageReport;
                        }
                        if (availRuleMessg != null) break;
                    }
                }

                if (availRuleMessg == null)
                {
                    availRuleMessg = CreateGenericRuleMessageType(elem);
                    ruleMessagesList.Add(availRuleMessg);
                }

                // Each close concept sets its status from its own flag: Master from Close, Arrival
                // from CloseArrival, Departure from CloseDeparture. True sends Close and false
                // sends Open. The flag must have a value, which the HasValue filters in
                // SendParticularData ensure.
                if (exportConcept == EDataUpdateType.RPClosed || exportConcept == EDataUpdateType.RPArriveClosed || exportConcept == EDataUpdateType.RPDepartureClosed)
                {
                    availRuleMessg.BookingRules[0].RestrictionStatus = new BookingRulesTypeBookingRuleRestrictionStatus();
                    if (exportConcept == EDataUpdateType.RPClosed) {
                        availRuleMessg.BookingRules[0].RestrictionStatus.Restriction = BookingRulesTypeBookingRuleRestrictionStatusRestriction.Master;
                        availRuleMessg.BookingRules[0].RestrictionStatus.Status = elem.Close.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                    }
                    else if (exportConcept == EDataUpdateType.RPArriveClosed) {
                        availRuleMessg.BookingRules[0].RestrictionStatus.Restriction = BookingRulesTypeBookingRuleRestrictionStatusRestriction.Arrival;
                        availRuleMessg.BookingRules[0].RestrictionStatus.Status = elem.CloseArrival.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                    }
                    else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                    {
                        availRuleMessg.BookingRules[0].RestrictionStatus.Restriction = BookingRulesTypeBookingRuleRestrictionStatusRestriction.Departure;
                        availRuleMessg.BookingRules[0].RestrictionStatus.Status = elem.CloseDeparture.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                    }
                }
                else if (exportConcept == EDataUpdateType.RPArriveMinNights || exportConcept == EDataUpdateType.RPArriveMaxNights ||
                            exportConcept == EDataUpdateType.RPMinNights || exportConcept == EDataUpdateType.RPMaxNights)
                {
                    // Existing lengths of stay are copied into a list, so the new entry can be
                    // appended and the array rebuilt with it.
                    listLOS = new List<LengthsOfStayTypeLengthOfStay>();
                    if (availRuleMessg.BookingRules[0].LengthsOfStay == null)
                    {
                        availRuleMessg.BookingRules[0].LengthsOfStay = new LengthsOfStayType();
                    }
                    else if (availRuleMessg.BookingRules[0].LengthsOfStay.LengthOfStay != null && availRuleMessg.BookingRules[0].LengthsOfStay.LengthOfStay.Any())
                    {
                        listLOS = availRuleMessg.BookingRules[0].LengthsOfStay.LengthOfStay.ToList();
                    }
                    auxLs = new LengthsOfStayTypeLengthOfStay();
                    listLOS.Add(auxLs);
                    auxLs.TimeUnit = TimeUnitType.Day;
                    if (exportConcept == EDataUpdateType.RPArriveMinNights)
                    {
                        // A value equal to the default 1 is replaced by DELETEMINLOS. Example:
                        // ArrivalMinLOS 3 sends 3 with SetMinLOS, while ArrivalMinLOS 1 sends
                        // DELETEMINLOS.
                        auxLs.Time = elem.ArrivalMinLOS.GetValueOrDefault(1) != 1 ? elem.ArrivalMinLOS.Value.ToString() : DELETEMINLOS;
                        auxLs.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS;
                    }
                    if (exportConcept == EDataUpdateType.RPMinNights)
                    {
                        // A stay-through minimum uses SetForwardMinStay, with the same default
                        // rule.
                        auxLs.Time = elem.MinLOS.GetValueOrDefault(1) != 1 ? elem.MinLOS.Value.ToString() : DELETEMINLOS;
                        auxLs.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetForwardMinStay;
                    }
                    if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                    {
                        // A maximum equal to DEFAULTMAXLOS is replaced by DELETEMAXLOS; any other
                        // number is sent with SetMaxLOS.
                        auxLs.Time = elem.ArrivalMaxLOS.GetValueOrDefault(DEFAULTMAXLOS) != DEFAULTMAXLOS ? elem.ArrivalMaxLOS.Value.ToString() : DELETEMAXLOS;
                        auxLs.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS;
                    }
                    if (exportConcept == EDataUpdateType.RPMaxNights)
                    {
                        // A stay-through maximum uses SetForwardMaxStay, with the same
                        // DEFAULTMAXLOS rule.
                        auxLs.Time = elem.MaxLOS.GetValueOrDefault(DEFAULTMAXLOS) != DEFAULTMAXLOS ? elem.MaxLOS.Value.ToString() : DELETEMAXLOS;
                        auxLs.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetForwardMaxStay;
                    }
                    availRuleMessg.BookingRules[0].LengthsOfStay.LengthOfStay = listLOS.ToArray();
                }
            }
        }
        #endregion

        #region Code for create messages

        /// <summary>
        /// Creates an empty inventory request for the hotel and returns a fresh message id through
        /// channelMessageId. The EchoToken joins the hex forms of the export process id and that
        /// message id. SendParticularData uses the token as the request's key in
        /// ExternalRequestListByIdentifier, so it must differ per message, which the new GUID
        /// provides.
        /// </summary>
        protected OTA_HotelInvCountNotifRQ CreateInventoryMessage(out Guid channelMessageId)
        {
            var inventoryMessage = new OTA_HotelInvCountNotifRQ();
            inventoryMessage.TimeStamp = System.DateTime.Now;
            inventoryMessage.Version = new decimal(4);
            inventoryMessage.Inventories = new InvCountType();
            inventoryMessage.Inventories.HotelCode = _hotel.ChannelHotelCode;
            inventoryMessage.Inventories.HotelName = _hotel.ChannelHotelName;
            channelMessageId = Guid.NewGuid();
            inventoryMessage.EchoToken = ExportMessageInformation.ExportProcessID.ToHex() + " - " + channelMessageId.ToHex();
            return inventoryMessage;
        }

        /// <summary>
        /// Creates a restrictions request with one RuleMessage that copies only the
        /// StatusApplicationControl of the given rule message. Every booking rule added to it later
        /// is sent under that room and rate. UniqueID repeats the EchoToken value.
        /// </summary>
        protected OTA_HotelBookingRuleNotifRQ CreateRestrictionsMessage(OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage ruleMessage, out Guid channelMessageId)
        {
            var restrictionMessage = new OTA_HotelBookingRuleNotifRQ();
            channelMessageId = Guid.NewGuid();
            restrictionMessage.EchoToken = ExportMessageInformation.ExportProcessID.ToHex() + " - " + channelMessageId.ToHex();
            restrictionMessage.TimeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            restrictionMessage.Version = "1";
            restrictionMessage.UniqueID = new UniqueID[1];
            restrictionMessage.UniqueID[0] = new UniqueID();
            restrictionMessage.UniqueID[0].Type = "16";
            restrictionMessage.UniqueID[0].ID = ExportMessageInformation.ExportProcessID.ToHex() + " - " + channelMessageId.ToHex();
            restrictionMessage.UniqueID[0].Instance = "DeltaLoad";
            restrictionMessage.RuleMessages = new OTA_HotelBookingRuleNotifRQRuleMessages();
            restrictionMessage.RuleMessages.HotelCode = _hotel.ChannelHotelCode;
            restrictionMessage.RuleMessages.HotelName = _hotel.ChannelHotelName;
            restrictionMessage.RuleMessages.RuleMessage = new OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage[1];
            restrictionMessage.RuleMessages.RuleMessage[0] = new OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage();
            restrictionMessage.RuleMessages.RuleMessage[0].StatusApplicationControl = ruleMessage.StatusApplicationControl;
            return restrictionMessage;
        }

        /// <summary>
        /// Creates a rate amount request with hotel code, name and identifiers but no
        /// RateAmountMessage; SetRateListToMessage adds that.
        /// </summary>
        protected OTA_HotelRateAmountNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            var priceMessage = new OTA_HotelRateAmountNotifRQ();
            channelMessageId = Guid.NewGuid();
            priceMessage.EchoToken = ExportMessageInformation.ExportProcessID.ToHex() + " - " + channelMessageId.ToHex();
            priceMessage.TimeStamp = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            priceMessage.Version = "1";
            priceMessage.UniqueID = new UniqueID[1];
            priceMessage.UniqueID[0] = new UniqueID();
            priceMessage.UniqueID[0].Type = "16";
            priceMessage.UniqueID[0].ID = ExportMessageInformation.ExportProcessID.ToHex() + " - " + channelMessageId.ToHex();
            priceMessage.UniqueID[0].Instance = "DeltaLoad";
            priceMessage.RateAmountMessages = new OTA_HotelRateAmountNotifRQRateAmountMessages();
            priceMessage.RateAmountMessages.HotelCode = _hotel.ChannelHotelCode;
            priceMessage.RateAmountMessages.HotelName = _hotel.ChannelHotelName;
            return priceMessage;
        }

        #endregion
        #endregion

        /// <summary>
        /// Gets or creates the stop-sale record for one room, rate and date, in a dictionary keyed
        /// first by room|rate and then by date. Repeated calls for the same day return the same
        /// record.
        /// </summary>
        private SynXisSendAvailabilityClose GetOrInsertSendDataElement(Dictionary<String, Dictionary<DateTime, SynXisSendAvailabilityClose>> dictSendDataByRoomType, DateTime date, String room, string rate) {
            Dictionary<DateTime, SynXisSendAvailabilityClose> dictSendDataByRoomRate = null;
            SynXisSendAvailabilityClose synxisSendData = null;

            dictSendDataByRoomType.TryGetValue(room + "|" + rate, out dictSendDataByRoomRate);
            if (dictSendDataByRoomRate == null) {
                dictSendDataByRoomRate = new Dictionary<DateTime, SynXisSendAvailabilityClose>();
                dictSendDataByRoomType.Add(room + "|" + rate, dictSendDataByRoomRate);
            }

            dictSendDataByRoomRate.TryGetValue(date, out synxisSendData);
            if (synxisSendData == null) {
                synxisSendData = new SynXisSendAvailabilityClose() {
                    Date = date,
                    Rate = rate,
                    Room = room
                };
                dictSendDataByRoomRate.Add(date, synxisSendData);
            }

            return synxisSendData;
        }

        /// <summary>
        /// Checks availability against stop-sale state, for RoomRateBasedAllotment hotels only. It
        /// loads stored records for the room|rate pairs collected this run over the request's date
        /// range and overlays the current availability and close per day. Each record flagged Used
        /// then sets that day's Close: true when its quantity is 0 or its close is true, otherwise
        /// false. The records are then saved back.
        /// </summary>
        private void AnalizeAvailabilityWithStopSale() {
            ManageSynXisAvailabilityClose manageSynXisAvailabilityClose = new ManageSynXisAvailabilityClose();
            if (_hotel.AvailabilityExportType == EFastbookingExportType.RoomRateBasedAllotment) {
                Dictionary<String, Dictionary<DateTime, SynXisSendAvailabilityClose>> synxisSendDataByRoomType = new Dictionary<string, Dictionary<DateTime, SynXisSendAvailabilityClose>>();
                SynXisSendAvailabilityClose synxisSendData = null;
                if (_roomRatesProcessedBySellLimit != null && _roomRatesProcessedBySellLimit.Any()) {
                    // Nothing is loaded when no pair was collected, so the record list below stays
                    // empty and nothing is saved.
                    synxisSendDataByRoomType = manageSynXisAvailabilityClose.GetExportedAvailabilityClose(_hotel.HotelChannelRelationCode.Value, _roomRatesProcessedBySellLimit, ExportRequest.From.Date, ExportRequest.To.Date);
                    if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any()) {
                        foreach (ExportData exportPMSDataByRoom in _exportPMSDataByRoom.Values) {
                            if (exportPMSDataByRoom.RoomRateData != null && exportPMSDataByRoom.RoomRateData.Values.Any()) {
                                foreach (Dictionary<DateTime, ExportPMSInfo> exportPMSDataByRateMinType in exportPMSDataByRoom.RoomRateData.Values) {
                                    // Only days with an availability or a close value are
                                    // overlaid; a value not given this run keeps what the stored
                                    // record had.
                                    foreach (ExportPMSInfo exportPMSDataByDate in exportPMSDataByRateMinType.Values.Where(x => x.Availability.HasValue || x.Close.HasValue)) {
                                        synxisSendData = GetOrInsertSendDataElement(synxisSendDataByRoomType, exportPMSDataByDate.Date.Date, exportPMSDataByDate.Room, exportPMSDataByDate.Rate);
                                        if (exportPMSDataByDate.Availability.HasValue) synxisSendData.PMSQuantity = exportPMSDataByDate.Availability.Value;
                                        if (exportPMSDataByDate.Close.HasValue) synxisSendData.PMSClose = exportPMSDataByDate.Close.Value;
                                        // Used marks records touched here; records that were only
                                        // loaded keep the Used value they were loaded with.
                                        synxisSendData.Used = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Flattens all records flagged Used across every pair and date.
                List<SynXisSendAvailabilityClose> synxisSendAvailablityList = synxisSendDataByRoomType.Values.SelectMany(x => x.Values.Where(y => y.Used)).ToList();

                if (synxisSendAvailablityList.Any()) {
                    ExportData exportPMSDataByRoom = null;
                    ExportPMSInfo exportPMSDataByDate = null;
                    Dictionary<DateTime, ExportPMSInfo> exportPMSDataByDateList = null;
                    foreach (SynXisSendAvailabilityClose synxisSendAvailability in synxisSendAvailablityList) {
                        _exportPMSDataByRoom.TryGetValue(synxisSendAvailability.Room, out exportPMSDataByRoom);
                        if (exportPMSDataByRoom != null) {
                            exportPMSDataByRoom.RoomRateData.TryGetValue(synxisSendAvailability.Rate, out exportPMSDataByDateList);
                            if (exportPMSDataByDateList != null)
                                exportPMSDataByDateList.TryGetValue(synxisSendAvailability.Date, out exportPMSDataByDate);
                            if (exportPMSDataByDate != null) {
                                // Example: quantity 0 with no close gives Close true. Quantity 4
                                // with PMSClose false gives Close false, which
                                // AnalyzeIncludeOnRestrictionsMessage later sends as Open.
                                Boolean close = (synxisSendAvailability.PMSQuantity == 0 || synxisSendAvailability.PMSClose.GetValueOrDefault());
                                exportPMSDataByDate.Close = close;
                            }
                        }
                    }
                    // The records are written back after the Close values have been applied to the
                    // export days.
                    manageSynXisAvailabilityClose.UpdateExportedAvailabilityClose(synxisSendAvailablityList, _hotel.HotelChannelRelationCode.Value);
                }
            }
        }

        /// <summary>
        /// Builds every SynXis request for this export and hands them to CallExternalMethodAsync.
        /// The stop-sale pass runs first because it rewrites the Close values that restriction
        /// grouping reads. Room-level availability becomes inventory messages, room-rate
        /// availability becomes sell-limit rate messages, close and LOS values become booking
        /// rules, and prices, including deletions, become rate amount messages. With nothing
        /// queued, the method returns true with an empty error.
        /// </summary>
        protected override bool SendParticularData(out String error, out Boolean externalResponse) {
            externalResponse = true;
            error = String.Empty;

            List<ExportPMSInfo> elementPMSByPeriod = null;

            AnalizeAvailabilityWithStopSale();

            Dictionary<String, Dictionary<String, List<BaseInvCountType>>> invCountMessagesByRoomRate = new Dictionary<String, Dictionary<String, List<BaseInvCountType>>>();
            Dictionary<String, Dictionary<String, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>> ruleMessagesByRoomRate = new Dictionary<String, Dictionary<String, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>>();
            Dictionary<String, Dictionary<String, Dictionary<String, Dictionary<string, RateAmountMessageTypeRate>>>> rateMessagesByRoomRate = new Dictionary<String, Dictionary<String, Dictionary<String, Dictionary<string, RateAmountMessageTypeRate>>>>();
            Dictionary<String, Dictionary<String, Dictionary<String, Dictionary<string, RateAmountMessageTypeRate>>>> sellLimitMessagesByRoomRate = new Dictionary<String, Dictionary<String, Dictionary<String, Dictionary<string, RateAmountMessageTypeRate>>>>();
            List<ExportPeriodDefinition> availabilityExportPeriodList = null;
            List<ExportPeriodDefinition> pricesExportPeriodList = null;
            List<ExportPeriodDefinition> restrictionsExportPeriodList = null;

            // Set periods to measure
            if (this.AvailabilityPeriodDaysCount > 0) {
                // With a positive count, FillExportPeriodList fills period definitions from that
                // many days and the period key keeps groups apart. Otherwise the list stays null
                // and no period key is added.
                CommonTraceLog.GeneralLog.TraceVerbose("AvailabilityPeriodDaysCount={0}", AvailabilityPeriodDaysCount.ToString());
                availabilityExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(this.AvailabilityPeriodDaysCount, availabilityExportPeriodList);
            }
            if (this.PricePeriodDaysCount > 0) {
                CommonTraceLog.GeneralLog.TraceVerbose("PricePeriodDaysCount={0}", PricePeriodDaysCount.ToString());
                pricesExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(this.PricePeriodDaysCount, pricesExportPeriodList);
            }
            if (this.RestrictionPeriodDaysCount > 0) {
                CommonTraceLog.GeneralLog.TraceVerbose("RestrictionPeriodDaysCount={0}", RestrictionPeriodDaysCount.ToString());
                restrictionsExportPeriodList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(this.RestrictionPeriodDaysCount, restrictionsExportPeriodList);
            }

            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData chExportData in _exportPMSDataByRoom.Values)
                {
                    // Room-level days without an availability value are skipped.
                    if (chExportData.RoomData != null && chExportData.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        #region information of availability by room and date
                        elementPMSByPeriod = GetExportPMSInfoByPeriod(chExportData.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RTInventory);
                        IncludeInventoryPeriods(elementPMSByPeriod, invCountMessagesByRoomRate, availabilityExportPeriodList);
                        #endregion
                    }
                    if (chExportData.RoomRateData != null && chExportData.RoomRateData.Values.Any())
                    {
                        foreach (Dictionary<DateTime, ExportPMSInfo> chByDateInfo in chExportData.RoomRateData.Values)
                        {
                            #region information of availability by room rate and date
                            // Room-rate availability is sent as sell limits in rate amount
                            // messages, not as inventory counts.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(chByDateInfo.Values.Where(x => x.Availability.HasValue).ToList(), availabilityExportPeriodList, EDataUpdateType.RTInventory);
                            IncludeAvailabilityPeriods(elementPMSByPeriod, sellLimitMessagesByRoomRate, availabilityExportPeriodList);
                            #endregion

                            #region restrictions
                            #region close by date and room-rate
                            // Restriction concepts run in a fixed order: close, arrival close,
                            // departure close, arrival max, arrival min, max, min. The order
                            // matters because LOS concepts attach to the first rule message
                            // already present for the same key.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(chByDateInfo.Values.Where(x => x.Close.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPClosed);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPClosed, restrictionsExportPeriodList);
                            #endregion
                            #region close arrival by date and room-rate
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(chByDateInfo.Values.Where(x => x.CloseArrival.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPArriveClosed, restrictionsExportPeriodList);
                            #endregion
                            #region close departure by date and room-rate
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(chByDateInfo.Values.Where(x => x.CloseDeparture.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPDepartureClosed, restrictionsExportPeriodList);
                            #endregion
                            #region max arrival days by date and room-rate
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(chByDateInfo.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPArriveMaxNights, restrictionsExportPeriodList);
                            #endregion
                            #region minimun stay days by date and room-rate
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(chByDateInfo.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPArriveMinNights, restrictionsExportPeriodList);
                            #endregion
                            #region max stay days by date and room-rate
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(chByDateInfo.Values.Where(x => x.MaxLOS.HasValue).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPMaxNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPMaxNights, restrictionsExportPeriodList);
                            #endregion

                            #region min arrival days and stay days by date and room-rate
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(chByDateInfo.Values.Where(x => (x.MinLOS.HasValue)).ToList(), restrictionsExportPeriodList, EDataUpdateType.RPMinNights);
                            AnalyzeIncludeOnRestrictionsMessage(elementPMSByPeriod, ruleMessagesByRoomRate, EDataUpdateType.RPMinNights, restrictionsExportPeriodList);
                            #endregion
                            #endregion

                            #region prices by date, room, rate, ocupancy
                            // Days with prices or with a Delete action are sent; a Delete with no
                            // amounts still gives a rate with dates and currency.
                            elementPMSByPeriod = GetExportPMSInfoByPeriod(chByDateInfo.Values.Where(x => ((x.Price != null && x.Price.Any()) || (x.ExportElementAction == EExportElementAction.Delete))).ToList(), pricesExportPeriodList, EDataUpdateType.RPRates);
                            AnalyzeIncludeOnRateMessage(elementPMSByPeriod, rateMessagesByRoomRate, pricesExportPeriodList);
                            #endregion
                        }
                    }
                }
            }

            AvailabilityMessageInformation invCountMessageInformation;
            int count;
            List<BaseInvCountType> baseInventoryList;
            // Inventory batching: each room group gets its own messages. A message is created at
            // the group's first entry and closed when the count reaches
            // MaxMessageAvailabilityElementCount. Example: a limit of 3 and 7 entries in one group
            // give messages of 3, 3 and 1.
            if (invCountMessagesByRoomRate.Values != null && invCountMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                invCountMessageInformation = null;
                count = 0;
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de inventory, a enviar ");
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", MaxMessageAvailabilityElementCount.ToString());
                #region building Xml to send of OTA_HotelInvCountNotifRQ message
                Guid messageId;
                foreach (Dictionary<string, List<BaseInvCountType>> chRoomTypeInfo in invCountMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    // Counting restarts for each room group, so different groups never share a
                    // message, while entries under different message keys in one group do.
                    count = 0;
                    invCountMessageInformation = null;
                    baseInventoryList = new List<BaseInvCountType>();
                    foreach (List<BaseInvCountType> chRatePlanInfo in chRoomTypeInfo.Values.Where(x => x.Any()))
                    {
                        foreach (BaseInvCountType chByDaysInfo in chRatePlanInfo)
                        {
                            count++;
                            // Add actual element
                            if (invCountMessageInformation == null)
                            {
                                invCountMessageInformation = new AvailabilityMessageInformation();
                                invCountMessageInformation.AvailabilityMessage = CreateInventoryMessage(out messageId);
                                // Each message starts with ExportState Fail. It is keyed by its
                                // echo token in ExternalRequestListByIdentifier, the set that
                                // CallExternalMethodAsync is called for once it has entries.
                                invCountMessageInformation.AvailabilityChannelMessage = new ChannelMessage() {ChannelMessageId = messageId,
                                    ExportDateUtc = DateTime.UtcNow, MessageIdentifier = ((OTA_HotelInvCountNotifRQ)invCountMessageInformation.AvailabilityMessage).EchoToken,
                                    ExportState = EChannelExportState.Fail };
                                // MessagesIncluded gets one ChannelMessage per request created for
                                // this export process.
                                ExportMessageInformation.MessagesIncluded.Add(invCountMessageInformation.AvailabilityChannelMessage);
                                
                                // Enviamos la disonibilidad como AvailRate
                                ExternalRequestListByIdentifier.Add(invCountMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                                                    new ExternalRequest {
                                                                        Identifier = invCountMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                                                        ErrorCode = null,
                                                                        PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                                                        RequestMessage = invCountMessageInformation
                                                                    });

                                baseInventoryList = new List<BaseInvCountType>();
                            }

                            baseInventoryList.Add(chByDaysInfo);

                            // If you have more elements than can be sent, create a new message
                            if (count == MaxMessageAvailabilityElementCount)
                            {
                                ((OTA_HotelInvCountNotifRQ)invCountMessageInformation.AvailabilityMessage).Inventories.Inventory = baseInventoryList.ToArray();
                                invCountMessageInformation = null;
                                count = 0;
                                // ToArray copied the entries into the message, so clearing the
                                // list does not empty the array already assigned.
                                baseInventoryList.Clear();
                            }
                        }
                    }

                    // Entries left after the last full batch go into the message still open for
                    // this group, or into a new one.
                    if (baseInventoryList.Any())
                    {
                        if (invCountMessageInformation == null)
                        {
                            invCountMessageInformation = new AvailabilityMessageInformation();
                            invCountMessageInformation.AvailabilityMessage = CreateInventoryMessage(out messageId);
                            invCountMessageInformation.AvailabilityChannelMessage = new ChannelMessage() { ChannelMessageId = messageId,
                                ExportDateUtc = DateTime.UtcNow, MessageIdentifier = ((OTA_HotelInvCountNotifRQ)invCountMessageInformation.AvailabilityMessage).EchoToken,
                                ExportState = EChannelExportState.Fail };
                            ExportMessageInformation.MessagesIncluded.Add(invCountMessageInformation.AvailabilityChannelMessage);
                            
                            // Enviamos la disonibilidad como AvailRate
                            ExternalRequestListByIdentifier.Add(invCountMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                                                new ExternalRequest {
                                                                    Identifier = invCountMessageInformation.AvailabilityChannelMessage.MessageIdentifier,
                                                                    ErrorCode = null,
                                                                    PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                                                    RequestMessage = invCountMessageInformation
                                                                });
                        }
                        ((OTA_HotelInvCountNotifRQ)invCountMessageInformation.AvailabilityMessage).Inventories.Inventory = baseInventoryList.ToArray();
                    }
                }
                #endregion
            }

            RestrictionMessageInformation ruleMessageInformation;
            int count1;
            List<BookingRulesTypeBookingRule> bookingRuleList;
            // Restrictions are batched the same way, but the count is of rule messages and every
            // booking rule of each one is added. One request can therefore hold more booking rules
            // than MaxMessageRestrictionsElementCount.
            if (ruleMessagesByRoomRate.Values != null && ruleMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de  restricciones");
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageRestrictionsElementCount={0}", MaxMessageRestrictionsElementCount.ToString());
                #region building Xml to send of OTA_HotelBookingRuleNotifRQ message
                ruleMessageInformation = null;
                count1 = 0;
                Guid messageId;
                foreach (Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>> chRoomTypeInfo in ruleMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    count1 = 0;
                    ruleMessageInformation = null;
                    bookingRuleList = new List<BookingRulesTypeBookingRule>();
                    foreach (List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage> chRatePlanInfo in chRoomTypeInfo.Values.Where(x => x.Any()))
                    {
                        foreach (OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage chByDaysInfo in chRatePlanInfo)
                        {
                            count1++;
                            // Add actual element
                            if (ruleMessageInformation == null)
                            {
                                ruleMessageInformation = new RestrictionMessageInformation();
                                // The request's StatusApplicationControl comes from the group's
                                // first rule message, and all booking rules in that request are
                                // sent under it.
                                OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage auxiliarMessage = chRoomTypeInfo.Values.FirstOrDefault().FirstOrDefault();
                                ruleMessageInformation.RestrictionMessage = CreateRestrictionsMessage(auxiliarMessage, out messageId);
                                ruleMessageInformation.RestrictionChannelMessage = new ChannelMessage() {ChannelMessageId = messageId,
                                    ExportDateUtc = DateTime.UtcNow, MessageIdentifier = ((OTA_HotelBookingRuleNotifRQ)ruleMessageInformation.RestrictionMessage).EchoToken,
                                    ExportState = EChannelExportState.Fail };
                                ExportMessageInformation.MessagesIncluded.Add(ruleMessageInformation.RestrictionChannelMessage);
                                ExternalRequestListByIdentifier.Add(ruleMessageInformation.RestrictionChannelMessage.MessageIdentifier,
                                                                    new ExternalRequest {
                                                                        Identifier = ruleMessageInformation.RestrictionChannelMessage.MessageIdentifier,
                                                                        ErrorCode = null,
                                                                        PostType = ChannelComunicationBase.EPostType.RestrictionsUpdateRQ,
                                                                        RequestMessage = ruleMessageInformation
                                                                    });
                                bookingRuleList = new List<BookingRulesTypeBookingRule>();
                            }
                            bookingRuleList.AddRange(chByDaysInfo.BookingRules);

                            // If you have more elements than can be sent, create a new message
                            if (count1 == MaxMessageRestrictionsElementCount)
                            {
                                ((OTA_HotelBookingRuleNotifRQ)ruleMessageInformation.RestrictionMessage).RuleMessages.RuleMessage[0].BookingRules = bookingRuleList.ToArray();
                                ruleMessageInformation = null;
                                count1 = 0;
                                bookingRuleList.Clear();
                            }
                        }
                    }

                    if (bookingRuleList.Any())
                    {
                        if (ruleMessageInformation == null)
                        {
                            ruleMessageInformation = new RestrictionMessageInformation();
                            OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage auxiliarMessage = chRoomTypeInfo.Values.FirstOrDefault().FirstOrDefault();
                            ruleMessageInformation.RestrictionMessage = CreateRestrictionsMessage(auxiliarMessage, out messageId);
                            ruleMessageInformation.RestrictionChannelMessage = new ChannelMessage() {ChannelMessageId = messageId,
                                ExportDateUtc = DateTime.UtcNow, MessageIdentifier = ((OTA_HotelBookingRuleNotifRQ)ruleMessageInformation.RestrictionMessage).EchoToken,
                                ExportState = EChannelExportState.Fail };
                            this.ExportMessageInformation.MessagesIncluded.Add(ruleMessageInformation.RestrictionChannelMessage);
                            ExternalRequestListByIdentifier.Add(ruleMessageInformation.RestrictionChannelMessage.MessageIdentifier,
                                                                new ExternalRequest {
                                                                    Identifier = ruleMessageInformation.RestrictionChannelMessage.MessageIdentifier,
                                                                    ErrorCode = null,
                                                                    PostType = ChannelComunicationBase.EPostType.RestrictionsUpdateRQ,
                                                                    RequestMessage = ruleMessageInformation
                                                                });
                        }
                        ((OTA_HotelBookingRuleNotifRQ)ruleMessageInformation.RestrictionMessage).RuleMessages.RuleMessage[0].BookingRules = bookingRuleList.ToArray();
                    }
                }
                #endregion
            }

            // Send sellLimits if aplyes
            if (sellLimitMessagesByRoomRate.Values != null && sellLimitMessagesByRoomRate.Values.Any(x => x.Any())) {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de sell limits para enviar");
                // Sell limits reuse the availability batch size.
                BuildRoomRateAmountMessage(sellLimitMessagesByRoomRate, ChannelComunicationBase.EPostType.SellLimitUpdateRQ, MaxMessageAvailabilityElementCount);
            }
            
            // Send rates
            if (rateMessagesByRoomRate.Values != null && rateMessagesByRoomRate.Values.Any(x => x.Any())) {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de precios para enviar");
                // Prices use their own batch size, MaxMessagePriceElementCount.
                BuildRoomRateAmountMessage(rateMessagesByRoomRate, ChannelComunicationBase.EPostType.RateUpdateRQ, MaxMessagePriceElementCount);
            }

            if (ExternalRequestListByIdentifier != null && ExternalRequestListByIdentifier.Any())
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos para enviar a synxis ");
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", MaxMessageAvailabilityElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageRestrictionsElementCount={0}", MaxMessageRestrictionsElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessagePriceElementCount={0}", MaxMessagePriceElementCount.ToString());
                CommonTraceLog.GeneralLog.TraceVerbose("Messages to send = {0}", ExternalRequestListByIdentifier.Count.ToString());
                // The send result becomes the return value; error is never set and stays empty.
                externalResponse = CallExternalMethodAsync();
            }
            return externalResponse;
        }


        /// <summary>
        /// Turns a four-level rate grouping into OTA_HotelRateAmountNotifRQ requests. It walks
        /// outer group, room key, then rate key, and batches that pair's rates up to
        /// maxMessageElementCont per request; each request carries one RateAmountMessage for that
        /// room and rate. Sell limits are wrapped as AvailabilityMessageInformation and prices as
        /// PriceMessageInformation, matching the casts in SendMessageToChannel.
        /// </summary>
        protected void BuildRoomRateAmountMessage(Dictionary<String, Dictionary<String, Dictionary<String, Dictionary<string, RateAmountMessageTypeRate>>>> messagesByRoomRate,
            ChannelComunicationBase.EPostType postType, Int32 maxMessageElementCont) {
            CommonTraceLog.GeneralLog.TraceVerbose("Entro a BuildRoomRateAmountMessage");
            #region construyendo el Xml a enviar del mensaje OTA_HotelRateAmountNotifRQ
            Guid messageId;
            OTA_HotelRateAmountNotifRQ chRateMessageToSend = null;
            
            if (messagesByRoomRate.Values != null && messagesByRoomRate.Values.Any(x => x.Any())) {
                object rateMessageInformation = null;
                ChannelMessage chRSellLimitUpdateMessage = null;
                int count = 0;
                foreach (Dictionary<String, Dictionary<String, Dictionary<string, RateAmountMessageTypeRate>>> chRoomTypeInfo in messagesByRoomRate.Values) {
                    // This level's Key is the room key (AvailStatusRoomKey) and is passed as the
                    // room code; the next level's Key is the rate key.
                    foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, RateAmountMessageTypeRate>>> chRatePlanInfo in chRoomTypeInfo.Where(x => x.Value.Any())) {
                        count = 0;
                        foreach (KeyValuePair<string, Dictionary<string, RateAmountMessageTypeRate>> chByDaysInfo in chRatePlanInfo.Value.Where(x => x.Value.Any())) {
                            count = 0;
                            rateMessageInformation = null;
                            List<RateAmountMessageTypeRate> rates = null;
                            // Example: a limit of 2 and five rates for one room and rate give
                            // requests of 2, 2 and 1.
                            foreach (RateAmountMessageTypeRate rate in chByDaysInfo.Value.Values) {
                                count++;
                                if (rateMessageInformation == null) {
                                    chRateMessageToSend = CreatePricesMessage(out messageId);
                                    chRSellLimitUpdateMessage = new ChannelMessage() {ChannelMessageId = messageId,
                                        ExportDateUtc = DateTime.UtcNow, MessageIdentifier = chRateMessageToSend.EchoToken,
                                        ExportState = EChannelExportState.Fail};
                                    if (postType == ChannelComunicationBase.EPostType.SellLimitUpdateRQ)
                                    {
                                        rateMessageInformation = new AvailabilityMessageInformation() {
                                            AvailabilityMessage = chRateMessageToSend, AvailabilityChannelMessage = chRSellLimitUpdateMessage
                                        };
                                    }
                                    else
                                    {
                                        rateMessageInformation = new PriceMessageInformation() {
                                            PriceMessage = chRateMessageToSend, PriceChannelMessage = chRSellLimitUpdateMessage
                                        };
                                    }
                                    ExportMessageInformation.MessagesIncluded.Add(chRSellLimitUpdateMessage);
                                    ExternalRequestListByIdentifier.Add(chRateMessageToSend.EchoToken, new ExternalRequest {
                                                                            Identifier = chRateMessageToSend.EchoToken,
                                                                            ErrorCode = null,
                                                                            PostType = postType,
                                                                            RequestMessage = rateMessageInformation
                                                                        });

                                    rates = new List<RateAmountMessageTypeRate>();
                                }
                                rates.Add(rate);
                                if (count == maxMessageElementCont) {
                                    // A full batch is written to the open request, and the next
                                    // rate opens a new one.
                                    SetRateListToMessage(chRateMessageToSend, chRatePlanInfo.Key, chByDaysInfo.Key, rates);
                                    rateMessageInformation = null;
                                    count = 0;
                                    rates = null;
                                }
                            }
                            // Rates left after the loop go to the request already opened for them.
                            if (rates != null && rates.Any()) {
                                if (rateMessageInformation == null) {
                                    chRateMessageToSend = CreatePricesMessage(out messageId);
                                    chRSellLimitUpdateMessage = new ChannelMessage() {ChannelMessageId = messageId,
                                        ExportDateUtc = DateTime.UtcNow, MessageIdentifier = chRateMessageToSend.EchoToken,
                                        ExportState = EChannelExportState.Fail};
                                    if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ) {
                                        rateMessageInformation = new AvailabilityMessageInformation() {
                                            AvailabilityMessage = chRateMessageToSend, AvailabilityChannelMessage = chRSellLimitUpdateMessage
                                        };
                                    } else {
                                        rateMessageInformation = new PriceMessageInformation() {
                                            PriceMessage = chRateMessageToSend, PriceChannelMessage = chRSellLimitUpdateMessage
                                        };
                                    }
                                    ExportMessageInformation.MessagesIncluded.Add(chRSellLimitUpdateMessage);
                                    ExternalRequestListByIdentifier.Add(chRateMessageToSend.EchoToken, new ExternalRequest {
                                                                            Identifier = chRateMessageToSend.EchoToken,
                                                                            ErrorCode = null,
                                                                            PostType = postType,
                                                                            RequestMessage = rateMessageInformation
                                                                        });
                                }
                                SetRateListToMessage(chRateMessageToSend, chRatePlanInfo.Key, chByDaysInfo.Key, rates);
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Replaces the request's RateAmountMessage array with one entry for the given room and
        /// rate, valid on all seven weekdays; empty codes are left out. Each call overwrites the
        /// array, so one request carries one room-rate batch.
        /// </summary>
        protected void SetRateListToMessage(OTA_HotelRateAmountNotifRQ message, string roomCode, string rateCode, List<RateAmountMessageTypeRate> rateList) {
            RateAmountMessage newSellMessage = new RateAmountMessage();
            newSellMessage.StatusApplicationControl = new StatusApplicationControl() { Sun = true, Mon = true, Tue = true, Weds = true, Thur = true, Fri = true, Sat = true};
            if (!String.IsNullOrEmpty(roomCode)) newSellMessage.StatusApplicationControl.InvTypeCode = roomCode;
            if (!String.IsNullOrEmpty(rateCode)) newSellMessage.StatusApplicationControl.RatePlanCode = rateCode;
            newSellMessage.Rates = rateList.ToArray();

            message.RateAmountMessages.RateAmountMessage = new RateAmountMessage[1];
            message.RateAmountMessages.RateAmountMessage[0] = newSellMessage;
        }

        #region External investments
        /// <summary>
        /// Obtiene el número de reintentos en la comunicación
        /// </summary>
        /// <returns></returns>
        protected override int GetCommunicationRetry() {
            return MaxCommunicationRetry;
        }
        /// <summary>
        /// Obtiene el número de paquetes a procesar de forma asíncrona
        /// </summary>
        /// <returns></returns>
        protected override int GetExternalAsyncQuantity() {
            return SynxisAsyncQuantity;
        }        
        /// <summary>
        /// Obtiene el tiempo máximo de espera a la aplicación por los rqst
        /// </summary>
        /// <returns></returns>
        protected override int GetExternalAsyncTimeout() {
            // The async wait is the longest of the three channel timeouts plus the general
            // web-service timeout. Example: 30, 60 and 45 with 10 added give 70.
            return Math.Max(Math.Max(AvailabilityTimeOut, PricesTimeOut), RestrictionsTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
        }
        #endregion
        #region Channel comunication

        /// <summary>
        /// Sends one queued request. The post type picks the payload cast, endpoint, timeout and
        /// the label that GetErrors groups messages under. Sell limits go to the availability
        /// endpoint with the availability timeout but keep their own label. A reply without a
        /// transport error is analyzed; transport and response errors are logged under the label.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            CommunicatorPost comunicator = new CommunicatorPost();
            string requestStr = string.Empty;
            string url = String.Empty;
            string pollOperationName = "InventoryRQ";
            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ) {
                requestStr = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                url = UrlExportHotelAvailability;
                comunicator.Timeout = AvailabilityTimeOut;
                pollOperationName = "InventoryRQ";
            } else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ) {
                requestStr = SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage, externalRequest.PostType);
                url = UrlExportHotelPrices;
                comunicator.Timeout = PricesTimeOut;
                pollOperationName = "PricesRQ";
            } else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ) {
                requestStr = SerializeObject(((RestrictionMessageInformation)externalRequest.RequestMessage).RestrictionMessage, externalRequest.PostType);
                url = UrlExportHotelRestrictions;
                comunicator.Timeout = RestrictionsTimeOut;
                pollOperationName = "RestrictionsRQ";
            } else if (externalRequest.PostType == ChannelComunicationBase.EPostType.SellLimitUpdateRQ) {
                requestStr = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                url = UrlExportHotelAvailability;
                comunicator.Timeout = AvailabilityTimeOut;
                pollOperationName = "SellLimitRQ";
            }

            ECode retValue = ECode.None;
            string communicationError = String.Empty;
            string responseStr = null;

            // The communicator is registered with the base class before the call starts.
            this.AddExternalInvoquedCall(comunicator);

            comunicator.Call(url, requestStr, externalRequest.Identifier, messagePosition, out responseStr, out communicationError, out retValue);

            // A reply that is empty while the code is ECode.None is not analyzed, and None is
            // returned.
            if (retValue == ECode.None && !String.IsNullOrEmpty(responseStr))
            {
                retValue = AnalizeChannelResponse(externalRequest, responseStr, errorList, communicationList, warningList);
            }
            else if (retValue == ECode.ChannelComunication)
            {
                communicationList.Add(Tuple.Create(pollOperationName, communicationError));
            }
            else if (retValue == ECode.ChannelResponse)
            {
                errorList.Add(Tuple.Create(pollOperationName, communicationError));
            }
            return retValue;
        }

        /// <summary>
        /// Combines response and communication errors into one text, grouped by label in a fixed
        /// order: Inventory, Restrictions, Sell limits, Prices. Blank texts are skipped and
        /// repeated label-text pairs appear once. Groups and lines are joined with
        /// &lt;br&gt;&lt;/br&gt;, and the result is empty when nothing was logged.
        /// </summary>
        protected override string GetErrors()
        {
            string errors = String.Empty;
            List<Tuple<string, string>> allmessages = new List<Tuple<string, string>>();
            allmessages.AddRange(ErrorListAll);
            allmessages.AddRange(ComunicationListAll);

            // Se restuctura cuál sería la salida de los mensajes
            List<String> errorListMessage = new List<string>();
            // Example: two identical InventoryRQ errors and one PricesRQ error give an Inventory
            // block with one line and a Prices block with one line.
            if (allmessages.Any(x => x.Item1 == "InventoryRQ" && !String.IsNullOrEmpty(x.Item2))) errorListMessage.Add("Inventory:<br></br>" + String.Join("<br></br>", allmessages.Where(x => x.Item1 == "InventoryRQ" && !String.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            if (allmessages.Any(x => x.Item1 == "RestrictionsRQ" && !String.IsNullOrEmpty(x.Item2))) errorListMessage.Add("Restrictions:<br></br>" + String.Join("<br></br>", allmessages.Where(x => x.Item1 == "RestrictionsRQ" && !String.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            if (allmessages.Any(x => x.Item1 == "SellLimitRQ" && !String.IsNullOrEmpty(x.Item2))) errorListMessage.Add("Sell limits:<br></br>" + String.Join("<br></br>", allmessages.Where(x => x.Item1 == "SellLimitRQ" && !String.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            if (allmessages.Any(x => x.Item1 == "PricesRQ" && !String.IsNullOrEmpty(x.Item2))) errorListMessage.Add("Prices:<br></br>" + String.Join("<br></br>", allmessages.Where(x => x.Item1 == "PricesRQ" && !String.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            if (errorListMessage.Any()) errors = String.Join("<br></br>", errorListMessage.Select(x => x.Trim()));
                        
            return errors;
        }
        /// <summary>
        /// Routes a parsed reply to the analyzer for its post type. Sell limits use the price
        /// analyzer because they travel as rate amount messages. Unknown types return None.
        /// </summary>
        protected override ECode AnalizeParticularChannelResponse(object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode retValueEcode = ECode.None;
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                retValueEcode = AnalizeAvailabilityChannelResponse(responseObj, "InventoryRQ", errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                retValueEcode = AnalizePriceChannelResponse(responseObj, "PricesRQ", errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                retValueEcode = AnalizeRestrictionsChannelResponse(responseObj, "RestrictionsRQ", errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.SellLimitUpdateRQ)
            {
                retValueEcode = AnalizePriceChannelResponse(responseObj, "SellLimitRQ", errorList, communicationList, warningList);
            }
            return retValueEcode;
        }
        #region ParticularBehavior
        /// <summary>
        /// Success needs a Success element and no errors; warnings are then recorded as code and
        /// short text, and the result is None. An OTA_ErrorRS reply records its ErrorMessage. A
        /// null or unrecognized reply records the missing-success text in communicationList yet
        /// returns ChannelResponse.
        /// </summary>
        protected virtual ECode AnalizeRestrictionsChannelResponse(object retrievalResponse, string tupleIdentifier, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode retValue = ECode.None;
            OTA_HotelBookingRuleNotifRS channelResponse = null;
            OTA_ErrorRS channelErrorResponse = null;
            if (retrievalResponse != null)
            {
                channelResponse = retrievalResponse as OTA_HotelBookingRuleNotifRS;
                channelErrorResponse = retrievalResponse as OTA_ErrorRS;
            }
            if (channelResponse != null && channelResponse.Success != null && (channelResponse.Errors == null || !channelResponse.Errors.Any()))
            {
                retValue = ECode.None;
                if (channelResponse.Warnings != null && channelResponse.Warnings.Any())
                {
                    warningList.AddRange(channelResponse.Warnings.Distinct().Select(y => y.Code + " " + y.ShortText));
                }
            }
            else if ((channelResponse != null && channelResponse.Errors != null && channelResponse.Errors.Any()) || channelErrorResponse != null)
            {
                // When the errors include CommunicationError, only those go to communicationList
                // and the other errors in the reply are not recorded.
                if (channelErrorResponse != null)
                {
                    retValue = ECode.ChannelResponse;
                    errorList.Add(Tuple.Create(tupleIdentifier, channelErrorResponse.ErrorMessage));
                }
                else if (channelResponse.Errors.Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(channelResponse.Errors.Where(x => x.Code == "CommunicationError").Distinct().Select(x => Tuple.Create(tupleIdentifier, (!String.IsNullOrEmpty(x.ShortText) ? x.ShortText : String.Empty))));
                    retValue = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(channelResponse.Errors.Distinct().Select(x => Tuple.Create(tupleIdentifier, (!String.IsNullOrEmpty(x.ShortText) ? x.ShortText : String.Empty))));
                    retValue = ECode.ChannelResponse;
                }
            }
            else
            {
                communicationList.Add(Tuple.Create(tupleIdentifier, "Not found SuccessType element on message"));
                retValue = ECode.ChannelResponse;
            }
            return retValue;
        }
        /// <summary>
        /// Inventory replies carry a mixed Items array, so success needs a SuccessType item and no
        /// ErrorsType item. Error texts are built as code, a dash and short text, dropping either
        /// part when empty. The same CommunicationError split and fallback as the restrictions
        /// analyzer apply.
        /// </summary>
        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, string tupleIdentifier, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode retValue = ECode.None;
            OTA_HotelInvCountNotifRS channelResponse = null;
            OTA_ErrorRS channelErrorResponse = null;
            if (retrievalResponse != null)
            {
                channelResponse = retrievalResponse as OTA_HotelInvCountNotifRS;
                channelErrorResponse = retrievalResponse as OTA_ErrorRS;
            }
            if (channelResponse != null && channelResponse.Items != null && channelResponse.Items.FirstOrDefault(x => x is SuccessType) != null && !channelResponse.Items.Any(x => x is ErrorsType))
            {
                retValue = ECode.None;
                if (channelResponse.Items.Any(x => x is WarningsType))
                {
                    warningList.AddRange(channelResponse.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(y => y.Code + " " + y.ShortText));
                }
            }
            else if ((channelResponse != null && channelResponse.Items != null && channelResponse.Items.Any(x => x is ErrorsType)) || channelErrorResponse != null)
            {
                if (channelErrorResponse != null)
                {
                    retValue = ECode.ChannelResponse;
                    errorList.Add(Tuple.Create(tupleIdentifier, channelErrorResponse.ErrorMessage));
                }
                else if (channelResponse.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Any(y => y.Code == "CommunicationError"))
                {
                    communicationList.AddRange(channelResponse.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Where(y => y.Code == "CommunicationError").Distinct().Select(
                                                y => Tuple.Create(tupleIdentifier, (!String.IsNullOrEmpty(y.Code) ? y.Code + " - " : String.Empty) + (!String.IsNullOrEmpty(y.ShortText) ? y.ShortText : String.Empty)))
                                            );
                    retValue = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(channelResponse.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(
                                        y => Tuple.Create(tupleIdentifier, (!String.IsNullOrEmpty(y.Code) ? y.Code + " - " : String.Empty) + (!String.IsNullOrEmpty(y.ShortText) ? y.ShortText : String.Empty)))
                                    );
                    retValue = ECode.ChannelResponse;
                }
            }
            else
            {
                communicationList.Add(Tuple.Create(tupleIdentifier, "Not found SuccessType element on message"));
                retValue = ECode.ChannelResponse;
            }
            return retValue;
        }

        /// <summary>
        /// Rate amount replies count as success whenever Success is present, without checking
        /// Errors. Warnings use the Value text. Communication errors are built as code, a dash and
        /// Value, while other errors use ShortText only.
        /// </summary>
        protected virtual ECode AnalizePriceChannelResponse(object retrievalResponse, string tupleIdentifier, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode retValue = ECode.None;
            OTA_HotelRateAmountNotifRS channelResponse = null;
            OTA_ErrorRS channelErrorResponse = null;
            if (retrievalResponse != null)
            {
                channelResponse = retrievalResponse as OTA_HotelRateAmountNotifRS;
                channelErrorResponse = retrievalResponse as OTA_ErrorRS;
            }
            if (channelResponse != null && channelResponse.Success != null)
            {
                retValue = ECode.None;
                if (channelResponse.Warnings != null && channelResponse.Warnings.Any())
                {
                    warningList.AddRange(channelResponse.Warnings.Distinct().Select(y => y.Code + " " + y.Value));
                }
            }
            else if ((channelResponse != null && channelResponse.Errors != null && channelResponse.Errors.Any()) || channelErrorResponse != null)
            {
                if (channelErrorResponse != null)
                {
                    errorList.Add(Tuple.Create(tupleIdentifier, channelErrorResponse.ErrorMessage));
                    retValue = ECode.ChannelResponse;
                }
                else if (channelResponse.Errors.Any(x => x.Code == "CommunicationError"))
                {
                    communicationList.AddRange(channelResponse.Errors.Where(x => x.Code == "CommunicationError").Distinct().Select(
                                                y => Tuple.Create(tupleIdentifier, (!String.IsNullOrEmpty(y.Code) ? y.Code + " - " : String.Empty) + (!String.IsNullOrEmpty(y.Value) ? y.Value : String.Empty)))
                                            );
                    retValue = ECode.ChannelComunication;
                }
                else
                {
                    errorList.AddRange(channelResponse.Errors.Distinct().Select(y => Tuple.Create(tupleIdentifier, (!String.IsNullOrEmpty(y.ShortText) ? y.ShortText : String.Empty))));
                    retValue = ECode.ChannelResponse;
                }
            }
            else
            {
                communicationList.Add(Tuple.Create(tupleIdentifier, "Not found SuccessType element on message"));
                retValue = ECode.ChannelResponse;
            }
            return retValue;
        }
        #endregion
        #endregion
    }
}
