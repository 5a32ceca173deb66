/*
 * Builds OTA availability, restriction and rate messages for one hotel from PMS data, wraps them
 * in SOAP envelopes and posts them to the SynXis channel. BuilParticularMessage expands each PMS
 * item into per-day ExportPMSInfo entries in _exportPMSDataByRoom, keyed by room, then rate plan
 * (and meal plan when present), then date. SendParticularData first runs
 * AnalizeAvailabilityWithStopSale to turn sell-limit state into close flags. It then groups the
 * daily entries into messages and posts four stages in a fixed order: room inventory,
 * restrictions, room-rate sell limits, then prices. A stage runs only if the earlier ones were
 * accepted. SerializeObject and DeserializeObject convert between these message objects and the
 * SOAP text for each post type.
 */
namespace ExternalChannel.Business
{
	using ExternalChannel.CHNExceptions;
	using ExternalChannel.Data;
	using ExternalChannelsCommon;
	using GalreNex;
	using SynXisMessages;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml;
	using System.Xml.Serialization;
	using WSCloud = WSCloudSupport.WSAlmeVoCloud;

	/// <summary>
	/// SynXis-specific export. The endpoints, timeouts, element limits and period lengths below are
	/// resolved once in the constructor and then read by the send stages in SendParticularData.
	/// </summary>
	public class CHN_SynXisExportPMSData1 : ExportPMSDataGeneral
	{
		/// <summary>
		/// HTTP timeout passed to HTTPPost for the price stage; the two timeouts below serve the
		/// availability/sell-limit and restriction stages.
		/// </summary>
		protected int PricesTimeOut { get; set; }

		protected int AvailabilityTimeOut { get; set; }

		protected int RestrictionsTimeOut { get; set; }

		/// <summary>
		/// Maximum element counts per message, resolved from the hotel override or the channel
		/// default; SendParticularData writes the availability one to the trace log.
		/// </summary>
		protected int MaxMessageAvailabilityElementCount { get; set; }

		protected int MaxMessageRestrictionsElementCount { get; set; }

		protected int MaxMessagePriceElementCount { get; set; }

		/// <summary>
		/// Endpoint for both room inventory (OTA_HotelInvCountNotifRQ) and room-rate sell limits,
		/// which are posted as OTA_HotelRateAmountNotifRQ; restrictions and prices have their own
		/// endpoints.
		/// </summary>
		protected string UrlExportHotelAvailability { get; set; }

		protected string UrlExportHotelRestrictions { get; set; }

		protected string UrlExportHotelPrices { get; set; }

		/// <summary>
		/// Period lengths in days. SendParticularData builds a period list only when a value is
		/// greater than zero. With a list, grouping keys get a period suffix, so one message is
		/// built per room or room-rate per period instead of one for the whole range.
		/// </summary>
		protected int AvailabilityPeriodDaysCount { get; set; }

		protected int PricePeriodDaysCount { get; set; }

		protected int RestrictionPeriodDaysCount { get; set; }

        /// <summary>
        /// Length-of-stay literals for rule messages: DELETEMAXLOS is written as the max-stay time
        /// when the max stay is unset or equals DEFAULTMAXLOS.
        /// </summary>
        private const string DELETEMINLOS = "1";
        private const string DELETEMAXLOS = "0";
        /// <summary>
        /// AgeQualifyingCode values written on base and additional guest amounts; adultCode for
        /// adult and extra-adult rows, childCode for child and extra-child rows.
        /// </summary>
        private const string adultCode = "10";
        private const string childCode = "8";
        private const string babyCode = "7";

        /// <summary>
        /// Keys of the form "room|rate" for room-rate pairs whose sell limit or close status was
        /// processed in this run. BuilParticularMessage and ProcessCloseRestrictions fill it, a
        /// Contains check keeps each key once, and AnalizeAvailabilityWithStopSale reads it to load
        /// the stored state it reconciles.
        /// </summary>
        protected List<string> _roomRatesProcessedBySellLimit = new List<string>();

		/// <summary>
		/// Resolves every channel setting by taking the hotel's own value when present and the
		/// channel-wide default otherwise; the remaining state is set up by the base constructor.
		/// </summary>
		public CHN_SynXisExportPMSData1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
			: base(hotel, dateTimeNow, exportRequest, lblVersion, version)
		{
			// Empty starting values, so that when the hotel has no specific URL dictionary the
			// IsNullOrEmpty checks below choose the defaults.
			string exportSellLimitUrl = string.Empty;
			string exportRestrictionsUrl = string.Empty;
			string exportPricesUrl = string.Empty;
			if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
			{
				// TryGetValue leaves the out value null for a missing key, so a URL type the hotel
				// does not list also falls back to the default below.
				hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out exportSellLimitUrl);
				hotel.SpecificUrls.TryGetValue(EUrlType.SendPrices, out exportPricesUrl);
				hotel.SpecificUrls.TryGetValue(EUrlType.SendRestrictions, out exportRestrictionsUrl);
			}
			// A hotel URL that exists but is empty is treated like a missing one and replaced by
			// the default endpoint.
			this.UrlExportHotelAvailability = !string.IsNullOrEmpty(exportSellLimitUrl) ? exportSellLimitUrl : defaultConfigurations.UrlExportAvailability;
			this.UrlExportHotelPrices = !string.IsNullOrEmpty(exportPricesUrl) ? exportPricesUrl : defaultConfigurations.UrlExportPrices;
			this.UrlExportHotelRestrictions = !string.IsNullOrEmpty(exportRestrictionsUrl) ? exportRestrictionsUrl : defaultConfigurations.UrlExportRestrictions;
			// Each numeric setting is a nullable hotel value, and ?? falls back to the configured
			// default only when the hotel value is null; an explicit zero from the hotel is kept.
			this.AvailabilityTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
			this.PricesTimeOut = hotel.PriceTimeOut ?? defaultConfigurations.TimeOutExportPrices;
			this.RestrictionsTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportRestrictions;
			this.MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
			this.MaxMessagePriceElementCount = hotel.MaxPriceElementCount ?? defaultConfigurations.PricesMessageElementCount;
			this.MaxMessageRestrictionsElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.RestrictionsMessageElementCount;
            // A period count of zero or less resolved here disables period splitting for that
            // stage in SendParticularData.
            this.PricePeriodDaysCount = hotel.PriceMaxPeriodDaysCount ?? defaultConfigurations.PricesPeriodDaysCount;
			this.AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;
			this.RestrictionPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.RestrictionsPeriodDaysCount;
		}

		/// <summary>
		/// Posts the contents of a prepared file to the prices endpoint as a rate update. The
		/// response object and channel error text are discarded, and the result of HttpPostFromFile
		/// is returned.
		/// </summary>
		public override bool ExportRateFromFile(string exportFile)
		{
			object responseObject = null;
			string errorMessageChannel;
			return this.HttpPostFromFile(exportFile, this.UrlExportHotelPrices, ChannelComunicationBase.EPostType.RateUpdateRQ, out responseObject, out errorMessageChannel);
		}

		#region "Serialize"

		/// <summary>
		/// Turns a request object into the SOAP text sent to the channel. The serializer type is
		/// chosen from the post type, the object is serialized, and the root element is re-read
		/// through an XmlDocument and placed into an envelope with an HTNG header. Post types other
		/// than the three handled here produce an empty string.
		/// </summary>
		protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
		{
			string xmlMsg = string.Empty;
			string postTiltle = string.Empty;
			XmlSerializer xSer = null;
            XmlDocument xdMsgInventory = new XmlDocument();
            XmlNode msgRestriction = null;

			// Each post type maps to exactly one OTA request class; requestObj must be an instance
			// of that class or Serialize throws.
			if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                xSer = new XmlSerializer(typeof(OTA_HotelBookingRuleNotifRQ));
			else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                xSer = new XmlSerializer(typeof(OTA_HotelRateAmountNotifRQ));
			else if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                xSer = new XmlSerializer(typeof(OTA_HotelInvCountNotifRQ));

			// Serializing into a MemoryStream and rewinding it to position 0 lets the StreamReader
			// read the whole XML document from the start.
			if (xSer != null)
			{
				MemoryStream memStr = new MemoryStream();
				xSer.Serialize(memStr, requestObj);
				memStr.Position = 0;
				StreamReader reader = new StreamReader(memStr);
				var response = reader.ReadToEnd();
				// Loading into an XmlDocument lets the code take only the root element's OuterXml,
				// leaving out the XML declaration, so it can be embedded inside the SOAP body.
				xdMsgInventory.LoadXml(response);

				// The root element name doubles as the header's action value, so each branch sets
				// both the node and the title to the same request name.
				if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
				{
                    msgRestriction = xdMsgInventory["OTA_HotelBookingRuleNotifRQ"];
					postTiltle = "OTA_HotelBookingRuleNotifRQ";
				}
				else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
				{
                    msgRestriction = xdMsgInventory["OTA_HotelRateAmountNotifRQ"];
					postTiltle = "OTA_HotelRateAmountNotifRQ";
				}
				else if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
				{
                    msgRestriction = xdMsgInventory["OTA_HotelInvCountNotifRQ"];
					postTiltle = "OTA_HotelInvCountNotifRQ";
				}

                // The envelope carries the hotel credentials escaped with SecurityElement.Escape,
                // so characters such as & and < in them become XML entities. It also carries a
                // local-time timestamp without offset and two fresh GUIDs for echoToken and
                // transactionId, so every post has its own identifiers. The serialized request
                // becomes the only child of the body.
                if (msgRestriction != null)
				{
					xmlMsg = "<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>"
						+ " <soap:Header>"
						+ " <HTNGHeader xmlns='http://htng.org/1.1/Header/'>"
						+ " <From><systemId>SynxisCrs</systemId><Credential><userName>" + System.Security.SecurityElement.Escape(this._hotel.CommunicationUser) + "</userName><password>" + System.Security.SecurityElement.Escape(this._hotel.CommunicationPassword) + "</password></Credential></From><To><systemId>Pms</systemId></To><timeStamp>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "</timeStamp><echoToken>" + Guid.NewGuid().ToString() + "</echoToken><transactionId>" + Guid.NewGuid().ToString() + "</transactionId><action>" + postTiltle + "</action></HTNGHeader>"
						+ "</soap:Header>"
                        + "<soap:Body>" + msgRestriction.OuterXml + "</soap:Body>"
						+ "</soap:Envelope>";
				}
			}
			// Returns an empty string when the post type has no serializer or the root element was
			// not found.
			return xmlMsg;
		}

		/// <summary>
		/// Parses a channel response into a typed object. An OTA_ErrorRS in the body takes
		/// priority. Otherwise the expected response type follows the post type of the request. The
		/// result is null when no matching body element exists or the post type is not handled.
		/// </summary>
		protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// Clearing the XmlResolver keeps LoadXml from resolving external DTDs or entities
			// referenced by the response.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(responseObj);
			XmlNode xmlResponse = null;
			object Result = null;
			XmlSerializer xSer = null;
			// GetBodyElement looks the element up by name in the SOAP body; checking for the error
			// response first means an error reply is returned as OTA_ErrorRS, whatever the post
			// type.
			xmlResponse = this.GetBodyElement("OTA_ErrorRS", xmlDoc);
			if (xmlResponse != null)
			{
				xSer = new XmlSerializer(typeof(OTA_ErrorRS));
			}
			else
			{
				// Restrictions, rates and inventory each have their own response class and element
				// name; a post type outside these leaves xSer null, so the method returns null.
				if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
				{
                    xSer = new XmlSerializer(typeof(OTA_HotelBookingRuleNotifRS));
                    xmlResponse = this.GetBodyElement("OTA_HotelBookingRuleNotifRS", xmlDoc);
				}
				else
				{
					if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
					{
                        xSer = new XmlSerializer(typeof(OTA_HotelRateAmountNotifRS));
                        xmlResponse = this.GetBodyElement("OTA_HotelRateAmountNotifRS", xmlDoc);
					}
					else if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
					{
                        xSer = new XmlSerializer(typeof(OTA_HotelInvCountNotifRS));
                        xmlResponse = this.GetBodyElement("OTA_HotelInvCountNotifRS", xmlDoc);
					}
				}
			}
			System.Text.UTF8Encoding uTF8Encode = new System.Text.UTF8Encoding();
			// Only the selected body element is deserialized, taken as UTF-8 bytes of its
			// OuterXml, so the SOAP envelope around it does not reach the XmlSerializer.
			if (xSer != null && xmlResponse != null)
			{
				MemoryStream inputStream = new MemoryStream(uTF8Encode.GetBytes(xmlResponse.OuterXml));
				XmlTextWriter writer = new XmlTextWriter(inputStream, Encoding.UTF8);
				Result = xSer.Deserialize(inputStream);
			}
			// Callers tell the outcome apart with "as" casts, so a null result counts as neither
			// success nor error.
			return Result;
		}
		#endregion

		#region Restricciones
		/// <summary>
		/// Adds delete entries for length-of-stay concepts that the given LengthsOfStay block does
		/// not contain, using this message model. Each entry is a Restrictions PMSDataInfo whose
		/// value is DELETELENGTHOFSTAY, so the missing minimum or maximum is sent as a reset.
		/// Nothing is added when ArrivalDateBasedSpecified is false. Restrictions covers every
		/// concept; a specific element type covers only its own.
		/// </summary>
		protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode,
            string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
		{
			List<PMSDataInfo> listPMSInfo = new List<PMSDataInfo>();
			// ArrivalDateBased false selects the stay-through concepts, RPMinNights and
			// RPMaxNights; the block further down handles the arrival-based ones.
			if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
			{
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
				{
                    // A null LengthOfStay array counts as "no MinLOS present", so a delete entry
                    // is added. For example, a block that carries only a MaxLOS entry gets an
                    // RPMinNights delete when elementType is Restrictions or StayThroughMinLOS.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
					{
                        // The created entry is always typed Restrictions, whatever elementType was
                        // passed, and carries no currency and no occupancy values.
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
				{
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
			}
			// ArrivalDateBased true selects the arrival concepts: a missing MaxLOS entry yields
			// RPArriveMaxNights and a missing MinLOS entry yields RPArriveMinNights.
			if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
			{
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
				{
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
				{
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
			}
		}

		/// <summary>
		/// Same rules as InsertNHDeleteLenthOfStayElementsByType, applied to the WSCloud
		/// LengthsOfStayType model.
		/// </summary>
		protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode,
            string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
		{
			List<PMSDataInfo> listPMSInfo = new List<PMSDataInfo>();
			if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
			{
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
				{
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
				{
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
                            pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
			}
			if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
			{
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
				{
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
				{
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
			}
		}

		/// <summary>
		/// Same rules as InsertNHDeleteLenthOfStayElementsByType, applied to the WSHTML5Support
		/// LengthsOfStayType model.
		/// </summary>
		protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode,
            string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
		{
			List<PMSDataInfo> listPMSInfo = new List<PMSDataInfo>();
			if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
			{
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
				{
					if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
				{
					if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
                            pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
			}
			if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
			{
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
				{
					if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
				{
					if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
					{
                        listPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                            pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						this.PMSDataInformation.AddRangeSafe(listPMSInfo);
					}
				}
			}
		}

		/// <summary>
		/// Builds the length-of-stay candidates to ask about in an availability request.
		/// Restrictions yields all four, in this order: arrival MinLOS, arrival MaxLOS,
		/// stay-through MinLOS, stay-through MaxLOS. Each specific LOS element type yields only its
		/// own candidate, and any other type yields an empty array.
		/// </summary>
		protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
		{
			DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthOfStayCandidates = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
			List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthsOfStayCandidates = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
			// Every candidate sets both Specified flags to true so the serializer writes
			// MinMaxMessageType and ArrivalDateBased; without them the attributes would be left
			// out.
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
			{
				lengthsOfStayCandidates.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = true,
				});
			}
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
			{
				lengthsOfStayCandidates.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = true,
				});
			}
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
			{
				lengthsOfStayCandidates.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = false,
				});
			}
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
			{
				lengthsOfStayCandidates.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = false,
				});
			}
			// The array is assigned even when empty, so the caller always receives a non-null
			// candidate container.
			lengthOfStayCandidates.LengthOfStayCandidate = lengthsOfStayCandidates.ToArray();
			return lengthOfStayCandidates;
		}

		/// <summary>
		/// Same candidate selection as GetNHLengthsOfStayCandidates, built with the WSCloud request
		/// model.
		/// </summary>
		protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
		{
			WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates arrayOfLengthsOfStayCandidates = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
			List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthsOfStayCandidates = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
			{
				lengthsOfStayCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = true,
				});
			}
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
			{
				lengthsOfStayCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = true,
				});
			}
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
			{
				lengthsOfStayCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = false,
				});
			}
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
			{
				lengthsOfStayCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = false,
				});
			}
			arrayOfLengthsOfStayCandidates.LengthOfStayCandidate = lengthsOfStayCandidates.ToArray();
			return arrayOfLengthsOfStayCandidates;
		}

		/// <summary>
		/// Same candidate selection as GetNHLengthsOfStayCandidates, built with the WSHTML5Support
		/// request model.
		/// </summary>
		protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
		{
			WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates arrayOfLengthsOfStayCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
			List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthsOfStayCandidates = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
			{
				lengthsOfStayCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = true,
				});
			}
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
			{
				lengthsOfStayCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = true,
				});
			}
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
			{
				lengthsOfStayCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = false,
				});
			}
			if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
			{
				lengthsOfStayCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
				{
					MinMaxMessageTypeSpecified = true,
					MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
					ArrivalDateBasedSpecified = true,
					ArrivalDateBased = false,
				});
			}
			arrayOfLengthsOfStayCandidates.LengthOfStayCandidate = lengthsOfStayCandidates.ToArray();
			return arrayOfLengthsOfStayCandidates;
		}

		/// <summary>
		/// Price keys include the person counts, so prices for different occupancies of the same
		/// room and rate are kept apart.
		/// </summary>
		protected override string GetPriceKey(PMSData pmsData)
		{
			return this.GetPriceKeyWithPersons(pmsData);
		}

		/// <summary>
		/// Tells the shared price analysis to compare responses per person count, consistent with
		/// GetPriceKey above.
		/// </summary>
		protected override bool AnalizePriceResponseWithPersons()
		{
			return true;
		}

		/// <summary>
		/// Guest counts come from the shared helper that reads the price's person requirements.
		/// </summary>
		protected override object ParticularGetGuestCount(PMSData pmsData)
		{
			return this.ParticularGetGuestCountNHByPricePersonsRequirements(pmsData);
		}

		/// <summary>
		/// Before the base class builds the occupancy string, each child price is raised by the
		/// single-adult price when one exists. The change is made in place on the OccupancyPrice
		/// objects of the list that is passed in. For example, adult count 1 at Price 100/Tax 10
		/// and a child entry at 20/2 leave the child at 120/12 when the base string is built.
		/// </summary>
		protected override string CreateOccupancyPriceStr(string pmsCurrencyCode, int pmsRoomsCount, bool pmsTaxIncluded, List<OccupancyPrice> listOccupancyPrice)
		{
			// Only the adult entry with OcupancyCount 1 is used as the base; without it, child
			// prices are left unchanged.
			var adultsPriceTotal = listOccupancyPrice.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == 1);
			string occupancyStr;
			if (adultsPriceTotal != null)
			{
				occupancyStr = adultsPriceTotal.OcupancyCount.ToString() + "_" + ((int)adultsPriceTotal.OcupancyType).ToString() + "_" + CommonCulture.AlternateCulture.DecimalToString(adultsPriceTotal.Price) + "_"
					+ CommonCulture.AlternateCulture.DecimalToString(adultsPriceTotal.PriceBeforeTax) + "_" + CommonCulture.AlternateCulture.DecimalToString(adultsPriceTotal.Tax) + ";";
				// Adding child ocupation to adults prices
				foreach (var ocupanciesChild in listOccupancyPrice.Where(x => x.OcupancyType == EOcupancyType.Child))
				{
					// Price, PriceBeforeTax and Tax are all increased, so the three amounts of
					// each child entry stay consistent with each other.
					ocupanciesChild.Price += adultsPriceTotal.Price;
					ocupanciesChild.PriceBeforeTax += adultsPriceTotal.PriceBeforeTax;
					ocupanciesChild.Tax += adultsPriceTotal.Tax;
					occupancyStr = ocupanciesChild.OcupancyCount.ToString() + "_" + ((int)ocupanciesChild.OcupancyType).ToString() + "_" + CommonCulture.AlternateCulture.DecimalToString(ocupanciesChild.Price) + "_"
					+ CommonCulture.AlternateCulture.DecimalToString(ocupanciesChild.PriceBeforeTax) + "_" + CommonCulture.AlternateCulture.DecimalToString(ocupanciesChild.Tax) + ";";

				}
			}

			// The returned string comes entirely from the base implementation, which sees the
			// adjusted child prices.
			string result = base.CreateOccupancyPriceStr(pmsCurrencyCode, pmsRoomsCount, pmsTaxIncluded, listOccupancyPrice);

			return result;

		}

        /// <summary>
        /// Runs the shared close handling, then records the room-rate key for full-close (RPClosed)
        /// updates. AnalizeAvailabilityWithStopSale can then load and rewrite the stored close
        /// state for that pair; arrival and departure closes are not recorded.
        /// </summary>
        protected override void ProcessCloseRestrictions(ExportPMSInfo exportPMSInfo, PMSDataInfo pmsDataInfo)
		{
 			base.ProcessCloseRestrictions(exportPMSInfo, pmsDataInfo);
            if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPClosed)
			{
				if (!this._roomRatesProcessedBySellLimit.Contains(pmsDataInfo.ChannelRoomTypeCode + "|" + pmsDataInfo.ChannelRatePlanCode))
					this._roomRatesProcessedBySellLimit.Add(pmsDataInfo.ChannelRoomTypeCode + "|" + pmsDataInfo.ChannelRatePlanCode);
			}
		}
		#endregion

		#region Obtener Datos PMS

        /// <summary>
        /// Files one PMS item into the per-day export tree. A partial weekday mask is first split
        /// into continuous date runs of selected days, each with mask "1111111". Each run that
        /// passes ValidExportConceptByChannel is then written into a daily ExportPMSInfo under
        /// room, rate and optional meal plan, and registered in DataToExport.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
		{
			List<PMSDataInfo> pmsDataList = new List<PMSDataInfo>();
			// WeekDays is indexed by DayOfWeek, with Sunday at index 0. Example: mask "0111110"
			// over a Sunday-to-Saturday range. Sunday opens an unselected run; Monday starts a
			// selected run; Saturday closes it at Friday and opens another unselected run. The
			// final run is unselected, so one clone, Monday to Friday, is produced.
			if (pmsData.WeekDays != "1111111")
			{
				PMSDataInfo pmsDataClone = null;
				bool tmpValue = false;
				bool currentValue = false;
				for (var d = pmsData.FromDate.Date; d <= pmsData.ToDate.Date; d = d.AddDays(1))
				{
					// currentValue is the selection flag of the day being visited; tmpValue is the
					// flag of the run currently open in pmsDataClone.
					currentValue = pmsData.WeekDays[(int)d.DayOfWeek] == '1';
					if (pmsDataClone == null)
					{
						pmsDataClone = pmsData.Clone();
						pmsDataClone.WeekDays = "1111111";
						pmsDataClone.FromDate = d.Date;
						tmpValue = pmsData.WeekDays[(int)d.DayOfWeek] == '1';
					}
					else
					{
						// A flag change ends the open run. Only selected runs are kept, ending the
						// day before d, and a new run then starts on d with the new flag.
						if (tmpValue != currentValue)
						{
							if (tmpValue)
							{
								pmsDataClone.ToDate = d.AddDays(-1);
								pmsDataList.Add(pmsDataClone);
							}
							pmsDataClone = pmsData.Clone();
							pmsDataClone.WeekDays = "1111111";
							pmsDataClone.FromDate = d.Date;
							tmpValue = pmsData.WeekDays[(int)d.DayOfWeek] == '1';
						}
					}
				}
				// The last open run is added only if it is a selected one, and it ends on the
				// item's own ToDate.
				if (pmsDataClone != null && tmpValue)
				{
					pmsDataClone.ToDate = pmsData.ToDate.Date;
					pmsDataList.Add(pmsDataClone);
				}
			}
			else
				pmsDataList.Add(pmsData);
			ExportData roomData = null;
			ExportPMSInfo chPMSInfo = null;
			Dictionary<DateTime, ExportPMSInfo> genericPMSData = null;
			Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> genericPMSDataRegimen = null;
			int auxNum = 0;
			foreach (var pmsDataItem in pmsDataList)
			{
				// Items rejected by ValidExportConceptByChannel are dropped entirely: they are not
				// stored by day and not added to DataToExport.
				if (this.ValidExportConceptByChannel(pmsDataItem))
				{
					#region nivel habitacion
					// TryGetValue sets roomData to null when the room is not yet present, so a new
					// ExportData is created and registered once per room code.
					this._exportPMSDataByRoom.TryGetValue(pmsDataItem.ChannelRoomTypeCode, out roomData);
					if (roomData == null)
					{
						roomData = new ExportData();
						this._exportPMSDataByRoom.Add(pmsDataItem.ChannelRoomTypeCode, roomData);
					}
					// Three storage levels: no rate plan goes to RoomData (room-level inventory);
					// a rate plan without a meal plan goes to RoomRateData; a rate plan with a
					// meal plan goes to RoomRateRegimenData, keyed by rate and then meal plan.
					// SendParticularData reads only RoomData and RoomRateData.
					if (string.IsNullOrEmpty(pmsDataItem.ChannelRatePlanCode))
						genericPMSData = roomData.RoomData;
					else
					{
                        if (string.IsNullOrEmpty(pmsDataItem.ChannelMealPlanCode))
						{
							#region nivel affectado
							roomData.RoomRateData.TryGetValue(pmsDataItem.ChannelRatePlanCode, out genericPMSData);
							if (genericPMSData == null)
							{
								genericPMSData = new Dictionary<DateTime, ExportPMSInfo>();
								roomData.RoomRateData.Add(pmsDataItem.ChannelRatePlanCode, genericPMSData);
							}
							#endregion
						}
						else
						{
							#region second Level
							// Both dictionary levels are created on first use, so several items
							// for the same rate and meal plan share one date dictionary.
							roomData.RoomRateRegimenData.TryGetValue(pmsDataItem.ChannelRatePlanCode, out genericPMSDataRegimen);
							if (genericPMSDataRegimen == null)
							{
								genericPMSDataRegimen = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
								roomData.RoomRateRegimenData.Add(pmsDataItem.ChannelRatePlanCode, genericPMSDataRegimen);
							}
							genericPMSDataRegimen.TryGetValue(pmsDataItem.ChannelMealPlanCode, out genericPMSData);
							if (genericPMSData == null)
							{
								genericPMSData = new Dictionary<DateTime, ExportPMSInfo>();
								genericPMSDataRegimen.Add(pmsDataItem.ChannelMealPlanCode, genericPMSData);
							}
							#endregion
						}
					}
					#endregion

					// Each calendar day of the run gets its own ExportPMSInfo; CreateExportPMSInfo
					// builds it only the first time that date is seen, and later items update the
					// same object.
					for (DateTime d = pmsDataItem.FromDate.Date; d <= pmsDataItem.ToDate.Date; d = d.AddDays(1))
					{
						#region Nivel fecha
						genericPMSData.TryGetValue(d, out chPMSInfo);
						if (chPMSInfo == null)
						{
							chPMSInfo = this.CreateExportPMSInfo(d, pmsDataItem);
							genericPMSData.Add(d, chPMSInfo);
						}

						// The three concept checks are exclusive: an item is treated as
						// availability, restriction or price, in that order of precedence.
						if (this.ExportAvailabilityConceptByChannel(pmsDataItem))
						{
							// TransformAvailabilityValue gives the channel value as text;
							// int.Parse throws a FormatException if it is not an integer.
							int numAvailability = int.Parse(this.TransformAvailabilityValue(pmsDataItem.ValuePMS, out auxNum));
							// Several availability items for the same day keep the lowest value: 5
							// then 3 leaves 3, and 3 then 5 also leaves 3.
							if (!chPMSInfo.Availability.HasValue || numAvailability < chPMSInfo.Availability.Value)
								chPMSInfo.Availability = numAvailability;
                            // Recording the room-rate key lets AnalizeAvailabilityWithStopSale
                            // reconcile stored sell-limit state for this pair; for room-level
                            // items the rate part of the key is empty.
                            if (!this._roomRatesProcessedBySellLimit.Contains(pmsDataItem.ChannelRoomTypeCode + "|" + pmsDataItem.ChannelRatePlanCode))
								this._roomRatesProcessedBySellLimit.Add(pmsDataItem.ChannelRoomTypeCode + "|" + pmsDataItem.ChannelRatePlanCode);
						}

						else if (this.ExportRestrictionsConceptByChannel(pmsDataItem))
						{
							// Length-of-stay values are set first, then close flags;
							// ProcessCloseRestrictions is the override above, so full closes also
							// record the room-rate key.
							this.ProcessLOSRestrictions(chPMSInfo, pmsDataItem);
							this.ProcessCloseRestrictions(chPMSInfo, pmsDataItem);
						}

						else if (this.ExportPricesConceptByChannel(pmsDataItem))
						{
							// The day's price set is replaced when empty, or when the new item has
							// both person limits set and either exceeds the stored one. Example:
							// stored MaxAdults 2; an item with MaxAdults 3 and MaxChilds 0
							// replaces it. An item with MaxAdults 3 but no MaxChilds value does
							// not.
							if (chPMSInfo.Price == null || !chPMSInfo.Price.Any() ||
								(pmsDataItem.MaxAdults.HasValue && pmsDataItem.MaxChilds.HasValue && (pmsDataItem.MaxAdults.Value > chPMSInfo.MaxAdults.GetValueOrDefault() || pmsDataItem.MaxChilds.Value > chPMSInfo.MaxChilds.GetValueOrDefault())))
							{
								// Currency, tax flags, action and every occupancy limit are copied
								// together with the price list, so CreateGenericRateMessageType
								// always reads limits that match the prices.
								chPMSInfo.Price = pmsDataItem.ListOccupancyPrice;
								chPMSInfo.TaxIncluded = pmsDataItem.PMSTaxIncluded;
							    chPMSInfo.FixedTaxIncluded = pmsDataItem.PMSFixedTaxIncluded;
								chPMSInfo.Currency = pmsDataItem.ChannelCurrencyCode;
								chPMSInfo.ExportElementAction = pmsDataItem.ExportElementAction;
								chPMSInfo.MinAdults = pmsDataItem.MinAdults;
								chPMSInfo.MaxAdults = pmsDataItem.MaxAdults;
								chPMSInfo.MinChilds = pmsDataItem.MinChilds;
								chPMSInfo.MaxChilds = pmsDataItem.MaxChilds;
								chPMSInfo.ExtraAdults = pmsDataItem.ExtraAdults;
								chPMSInfo.ExtraChilds = pmsDataItem.ExtraChilds;
							}
						}
						#endregion
					}
					// The item as filtered and split is kept in DataToExport, one entry per
					// weekday run.
					this.DataToExport.Add(new ChannelDataToExport() { ElemenType = pmsDataItem.ElemenType, ParticularElementMessage = pmsDataItem });
				}
			}
		}


        /// <summary>
        /// Rebuilds PMSDataInformation ordered as availability, then restrictions, then prices;
        /// items of any other element type are not carried over. For room-based allotment,
        /// availability items are first reduced to room level and exact duplicates are dropped.
        /// </summary>
        protected override void OptimizePMSDataInformation()
		{
			List<PMSDataInfo> optimizedPmsInformation = new List<PMSDataInfo>();
            // Only room-based allotment gets deduplication; for other export types availability
            // items pass through unchanged and in their original order.
            if (this._hotel.AvailabilityExportType == EFastbookingExportType.RoomBasedAllotment)
			{
				List<PMSDataInfo> availabilityMessages = new List<PMSDataInfo>();
				availabilityMessages.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));
				Dictionary<string, PMSDataInfo> pmsAvailabilityIncluded = new Dictionary<string, PMSDataInfo>();
				string strKey = string.Empty;
				foreach (PMSDataInfo item in availabilityMessages)
				{
                    // Clearing the rate plan code changes the item itself, so later processing
                    // sees it as a room-level availability entry.
                    if (this._hotel.AvailabilityExportType == EFastbookingExportType.RoomBasedAllotment)
						item.ChannelRatePlanCode = string.Empty;
					// The key joins room, rate, both dates, value and weekday, with "_" for empty
					// parts. Two items such as "R1|_|<from>|<to>|5|<weekday>" are duplicates only
					// if every part matches; a different value or weekday keeps both.
					strKey = (!string.IsNullOrEmpty(item.ChannelRoomTypeCode) ? item.ChannelRoomTypeCode : "_")
					+ "|" + (!string.IsNullOrEmpty(item.ChannelRatePlanCode) ? item.ChannelRatePlanCode : "_")
					+ "|" + item.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" + item.ToDate.ToString("dd-MM-yyyy HH:mm:ss")
					+ "|" + (!string.IsNullOrEmpty(item.ValuePMS) ? item.ValuePMS : "_") + "|" + item.WeekDay.ToString();
					// The first item with a given key wins; later duplicates are skipped.
					if (!pmsAvailabilityIncluded.ContainsKey(strKey))
					{
						pmsAvailabilityIncluded.Add(strKey, item);
						optimizedPmsInformation.Add(item);
					}
				}
			}
			else
				optimizedPmsInformation.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));
			// Restrictions and prices are appended without any deduplication.
			optimizedPmsInformation.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
			optimizedPmsInformation.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));
			// AssignSafe replaces the shared collection's contents with the reordered list.
			this.PMSDataInformation.AssignSafe(optimizedPmsInformation);
		}
		#endregion

		#region Exportar Datos

		/// <summary>
		/// Data collection is delegated to the shared FindAlmeVoDataToExport routine.
		/// </summary>
		protected override void FindPMSDataToExport()
		{
			this.FindAlmeVoDataToExport();
		}

		/// <summary>
		/// Files room-level inventory entries into a two-level map: the outer key is
		/// AvailStatusRoomKey, followed by the period key when a period list is given, and the
		/// inner key is AvailStatusMessageKey. SendParticularData builds one
		/// OTA_HotelInvCountNotifRQ per outer key. Both levels are created on first use, so every
		/// inner list has at least one element.
		/// </summary>
		private void IncludeInventoryPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string, List<BaseInvCountType>>> inventoriesByRoom, List<ExportPeriodDefinition> exportPeriodList)
		{
			Dictionary<string, List<BaseInvCountType>> inventoriesByRateMessage = null;
			List<BaseInvCountType> inventories = null;
			BaseInvCountType genericInventory = null;
            string strKey = string.Empty;
            foreach (var dData in quantityByPeriod)
            {
                strKey = dData.AvailStatusRoomKey;
                // With a period list, entries of the same room falling in different periods go
                // into separate outer groups and so into separate messages.
                if (exportPeriodList != null)
                    strKey = dData.AvailStatusRoomKey + "|" + this.GetExportPeriodKey(exportPeriodList, dData.FromDate.Value);
                inventoriesByRoom.TryGetValue(strKey, out inventoriesByRateMessage);
                if (inventoriesByRateMessage == null)
                {
                    inventoriesByRateMessage = new Dictionary<string, List<BaseInvCountType>>();
                    inventoriesByRoom.Add(strKey, inventoriesByRateMessage);
                }
                inventoriesByRateMessage.TryGetValue(dData.AvailStatusMessageKey, out inventories);
                if (inventories == null)
                {
                    inventories = new List<BaseInvCountType>();
                    inventoriesByRateMessage.Add(dData.AvailStatusMessageKey, inventories);
                }
                // Each period entry becomes one inventory element; entries are never merged here.
                genericInventory = this.CreateGenericInventory(dData);
                inventories.Add(genericInventory);
            }
		}

		/// <summary>
		/// Builds one inventory element from a period entry. FromDate, ToDate and Availability must
		/// all have values, since Nullable.Value throws InvalidOperationException otherwise.
		/// SendParticularData only passes entries selected for a non-null Availability.
		/// </summary>
		private BaseInvCountType CreateGenericInventory(ExportPMSInfo chPMSInfo)
		{
            BaseInvCountType GenericInventory = new BaseInvCountType();

            GenericInventory.StatusApplicationControl = new StatusApplicationControlType();
            // Only the date part is sent, in yyyy-MM-dd form; the time of day is discarded.
            GenericInventory.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd");
            GenericInventory.StatusApplicationControl.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd");
			// InvTypeCode is left out for an empty room code rather than sent as an empty
			// attribute.
			if (!string.IsNullOrEmpty(chPMSInfo.Room))
			{
				GenericInventory.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
			}
            // A single count element carries the availability number as text.
            GenericInventory.InvCounts = new BaseInvCountTypeInvCount[1];
            GenericInventory.InvCounts[0] = new BaseInvCountTypeInvCount() { CountType = "1", Count = chPMSInfo.Availability.Value.ToString() };

			return GenericInventory;
		}

		/// <summary>
		/// Files room-rate sell-limit entries into the same two-level map shape as
		/// IncludeInventoryPeriods, keyed by AvailStatusRoomRateKey with an optional period suffix.
		/// Each outer key later becomes one OTA_HotelRateAmountNotifRQ posted to the availability
		/// endpoint.
		/// </summary>
		private void IncludeAvailabilityPeriods(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<RateAmountMessage>>> rateMessagesByRoomRate, List<ExportPeriodDefinition> exportPeriodList)
		{
			Dictionary<string, List<RateAmountMessage>> rateMessagesByRateMessage = null;
			List<RateAmountMessage> rateMessagesVendible = null;
			RateAmountMessage rateMessage = null;
			string strKey = string.Empty;
			foreach (var dData in elementPMSByPeriod)
			{
				strKey = dData.AvailStatusRoomRateKey;
				if (exportPeriodList != null)
					strKey = dData.AvailStatusRoomRateKey + "|" + this.GetExportPeriodKey(exportPeriodList, dData.FromDate.Value);
				rateMessagesByRoomRate.TryGetValue(strKey, out rateMessagesByRateMessage);
				if (rateMessagesByRateMessage == null)
				{
					rateMessagesByRateMessage = new Dictionary<string, List<RateAmountMessage>>();
					rateMessagesByRoomRate.Add(strKey, rateMessagesByRateMessage);
				}
				rateMessagesByRateMessage.TryGetValue(dData.AvailStatusMessageKey, out rateMessagesVendible);
				if (rateMessagesVendible == null)
				{
					rateMessagesVendible = new List<RateAmountMessage>();
					rateMessagesByRateMessage.Add(dData.AvailStatusMessageKey, rateMessagesVendible);
				}
				rateMessage = this.CreateGenericRateNumberOfUnitsMessageType(dData);
                rateMessagesVendible.Add(rateMessage);
			}
		}

		/// <summary>
		/// Expresses a sell limit as a rate amount message whose single rate carries NumberOfUnits
		/// and no prices. Every weekday flag is set, because weekday selection was already applied
		/// when BuilParticularMessage split items into daily entries.
		/// </summary>
		private RateAmountMessage CreateGenericRateNumberOfUnitsMessageType(ExportPMSInfo chPMSInfo)
		{
            RateAmountMessage rateNumberOfUnitsMessageType = new RateAmountMessage();
            rateNumberOfUnitsMessageType.StatusApplicationControl = new StatusApplicationControl()
            {
                Sun = true, Mon = true, Tue = true, Weds = true,
                Thur = true, Fri = true, Sat = true,
            };

			// Room and rate codes are set only when non-empty, so a message for a room-level entry
			// has no RatePlanCode.
			if (!string.IsNullOrEmpty(chPMSInfo.Room))
			{
                rateNumberOfUnitsMessageType.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
			}
			if (!string.IsNullOrEmpty(chPMSInfo.Rate))
			{
                rateNumberOfUnitsMessageType.StatusApplicationControl.RatePlanCode = chPMSInfo.Rate;
			}

            // Dates are formatted straight from the DateTime values, and Availability.Value must
            // be set for the call to succeed.
            rateNumberOfUnitsMessageType.Rates = new RateAmountMessageTypeRate[1];
            rateNumberOfUnitsMessageType.Rates[0] = new RateAmountMessageTypeRate()
                {
                    Start = chPMSInfo.FromDate.Value.ToString("yyyy-MM-dd"),
                    End = chPMSInfo.ToDate.Value.ToString("yyyy-MM-dd"),
                    NumberOfUnits = chPMSInfo.Availability.Value.ToString(),
                };

			return rateNumberOfUnitsMessageType;
		}

		/// <summary>
		/// Files price entries into the price map, with the same key scheme as
		/// IncludeAvailabilityPeriods. The map is kept separate from the sell-limit map, so prices
		/// are posted in their own stage to the prices endpoint.
		/// </summary>
		private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<RateAmountMessage>>> rateMessagesByRoomRate, List<ExportPeriodDefinition> exportPeriodList)
		{
			Dictionary<string, List<RateAmountMessage>> rateMessagesByRateMessage = null;
			List<RateAmountMessage> rateMessagesVendible = null;
			RateAmountMessage rateMessage = null;
			string strKey = string.Empty;
            foreach (var dData in elementPMSByPeriod)
            {
                strKey = dData.AvailStatusRoomRateKey;
                if (exportPeriodList != null)
                    strKey = dData.AvailStatusRoomRateKey + "|" + this.GetExportPeriodKey(exportPeriodList, dData.FromDate.Value);
                rateMessagesByRoomRate.TryGetValue(strKey, out rateMessagesByRateMessage);
                if (rateMessagesByRateMessage == null)
                {
                    rateMessagesByRateMessage = new Dictionary<string, List<RateAmountMessage>>();
                    rateMessagesByRoomRate.Add(strKey, rateMessagesByRateMessage);
                }
                rateMessagesByRateMessage.TryGetValue(dData.AvailStatusMessageKey, out rateMessagesVendible);
                if (rateMessagesVendible == null)
                {
                    rateMessagesVendible = new List<RateAmountMessage>();
                    rateMessagesByRateMessage.Add(dData.AvailStatusMessageKey, rateMessagesVendible);
                }
                rateMessage = this.CreateGenericRateMessageType(dData);
                rateMessagesVendible.Add(rateMessage);
            }
		}

		/// <summary>
		/// Builds one rate amount message for a period entry. The single rate always carries the
		/// dates and currency. Guest amounts are added only when prices exist and the action is not
		/// Delete, so a delete is sent as a rate with dates but no amounts.
		/// </summary>
		private RateAmountMessage CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
		{
            RateAmountMessage rateMessageType = new RateAmountMessage();
            rateMessageType.StatusApplicationControl = new StatusApplicationControl()
            {
                Sun = true, Mon = true, Tue = true, Weds = true,
                Thur = true, Fri = true, Sat = true,
            };

			if (!string.IsNullOrEmpty(chPMSInfo.Room))
			{
                rateMessageType.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
			}
			if (!string.IsNullOrEmpty(chPMSInfo.Rate))
			{
                rateMessageType.StatusApplicationControl.RatePlanCode = chPMSInfo.Rate;
			}
			// All weekday flags are set, for the same reason as in
			// CreateGenericRateNumberOfUnitsMessageType.
			rateMessageType.Rates = new RateAmountMessageTypeRate[1];
                rateMessageType.Rates[0] = new RateAmountMessageTypeRate() { Start = chPMSInfo.FromDate.Value.ToString("yyyy-MM-dd"), End = chPMSInfo.ToDate.Value.ToString("yyyy-MM-dd") };
                rateMessageType.Rates[0].CurrencyCode = chPMSInfo.Currency;
                //pon solo precios si es distinto de eliminar
                if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && !(chPMSInfo.ExportElementAction == EExportElementAction.Delete) )
				{
					// Base amounts cover the adult, then the child occupancy range, and extra
					// amounts cover extra adults, then extra children. The hotel's FillAdultPrice
					// and FillChildPrice are used for counts that have no price.
					List<RateUploadTypeBaseByGuestAmt> rateUploadBaseGuestList = new List<RateUploadTypeBaseByGuestAmt>();
					List<RateUploadTypeAdditionalGuestAmount> rateAditionalGuestList = new List<RateUploadTypeAdditionalGuestAmount>();
					this.FillBasePriceElement(chPMSInfo, rateUploadBaseGuestList, EOcupancyType.Adult, chPMSInfo.MinAdults, chPMSInfo.MaxAdults, this._hotel.FillAdultPrice);
					this.FillBasePriceElement(chPMSInfo, rateUploadBaseGuestList, EOcupancyType.Child, chPMSInfo.MinChilds, chPMSInfo.MaxChilds, this._hotel.FillChildPrice);

					// Each extra list is assigned only when non-empty, so the message has no empty
					// BaseByGuestAmts or AdditionalGuestAmounts arrays.
					this.FillExtraElement(chPMSInfo, rateAditionalGuestList, EOcupancyType.ExtraAdult, chPMSInfo.MaxAdults, chPMSInfo.ExtraAdults, this._hotel.FillAdultPrice);
					this.FillExtraElement(chPMSInfo, rateAditionalGuestList, EOcupancyType.ExtraChild, chPMSInfo.MaxChilds, chPMSInfo.ExtraChilds, this._hotel.FillChildPrice);
                    if (rateUploadBaseGuestList != null && rateUploadBaseGuestList.Any())
                        rateMessageType.Rates[0].BaseByGuestAmts = rateUploadBaseGuestList.ToArray();
                    if (rateAditionalGuestList != null && rateAditionalGuestList.Any())
                        rateMessageType.Rates[0].AdditionalGuestAmounts = rateAditionalGuestList.ToArray();
				}

			return rateMessageType;
		}
				
		/// <summary>
		/// Adds one additional-guest amount for extra adults or extra children. An explicit extra
		/// price at count 1 is used first. Failing that, and when extras are allowed (mappingExtra
		/// null or true), the extra is taken as the base price at max persons + 1 minus the price
		/// at max persons. Failing both, fillPrice is used, and without it nothing is added.
		/// </summary>
		protected void FillExtraElement(ExportPMSInfo chPMSInfo, List<RateUploadTypeAdditionalGuestAmount> additionalPrices, EOcupancyType extraOccupancyType, int? mappingMaxPerson, bool? mappingExtra, decimal? fillPrice)
		{
			// Maps the extra type to its base type, which is needed to look up occupancy prices
			// one above and at the mapped maximum.
			var occupancyType = extraOccupancyType == EOcupancyType.ExtraAdult ? EOcupancyType.Adult : EOcupancyType.Child;
			var adultPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == extraOccupancyType && x.OcupancyCount == 1);
			OccupancyPrice fixedAdultPrice = null;
			// An explicit extra price is used even when mappingExtra is false; without one,
			// mappingExtra false stops here.
			if (adultPrice != null || (mappingExtra ?? true))
			{
				var rateUploadExtra = new RateUploadTypeAdditionalGuestAmount();
                rateUploadExtra.AgeQualifyingCode = extraOccupancyType == EOcupancyType.ExtraAdult ? adultCode : childCode;
				rateUploadExtra.TaxInclusive = chPMSInfo.TaxIncluded.Value;

				// Derived case. Example: max adults 2, adult price for 3 persons 130, for 2
				// persons 100, so the extra adult amount is 30. If the price at the maximum is
				// missing, fixedPrice stays 0 and the full price at max + 1 is sent.
				if (adultPrice == null && mappingMaxPerson.HasValue && (mappingExtra ?? true))
				{
					adultPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == mappingMaxPerson.Value + 1);
					fixedAdultPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == mappingMaxPerson.Value);
				}
				// A fill price alone is enough to emit an element, with the flat fillPrice as its
				// amount.
				if (adultPrice != null || fillPrice.HasValue)
				{
					if (adultPrice != null)
					{
						// fixedPrice stays 0 for an explicit extra price, whose amount is sent as
						// is.
						decimal fixedPrice = 0;
						if (fixedAdultPrice != null)
						{
							fixedPrice = chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? fixedAdultPrice.Price + fixedAdultPrice.FixedTax : fixedAdultPrice.Price :
								chPMSInfo.FixedTaxIncluded.Value ? fixedAdultPrice.PriceBeforeTax + fixedAdultPrice.FixedTax : fixedAdultPrice.PriceBeforeTax;
						}
						// Amount basis follows the tax flags: after-tax Price or PriceBeforeTax,
						// plus FixedTax when FixedTaxIncluded. Both flags are read with .Value and
						// must be set. The subtraction uses the same basis for both prices.
						rateUploadExtra.Amount = CommonCulture.AlternateCulture.DecimalToString((chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? adultPrice.Price + adultPrice.FixedTax : adultPrice.Price : chPMSInfo.FixedTaxIncluded.Value ? adultPrice.PriceBeforeTax + adultPrice.FixedTax : adultPrice.PriceBeforeTax) - fixedPrice);
					}
					else
						rateUploadExtra.Amount = CommonCulture.AlternateCulture.DecimalToString(fillPrice.Value);
					additionalPrices.Add(rateUploadExtra);
				}
			}
		}

		/// <summary>
		/// Adds one base amount per person count from min to max for an occupancy type. Limits come
		/// from the counts that have prices, widened or narrowed by the mapping. Example: adult
		/// prices for 1, 2 and 3, mapping 2 to 4, fill price 50. The minimum becomes 2, and since a
		/// fill price exists the maximum becomes 4. Counts 2 and 3 use their prices and 4 uses 50;
		/// without the fill price the range is 2 to 3.
		/// </summary>
		protected void FillBasePriceElement(ExportPMSInfo chPMSInfo, List<RateUploadTypeBaseByGuestAmt> prices, EOcupancyType occupancyType, int? mappingMinPerson, int? mappingMaxPerson, decimal? fillPrice)
		{
			RateUploadTypeBaseByGuestAmt baseByGuestAmt = null;
			// Starts from the lowest priced count, or 0 when the type has no prices at all.
			int minOccupancy = 0;
			if (chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Any())
				minOccupancy = chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Min(y => y.OcupancyCount);
			// A mapped minimum at or above the priced minimum always applies; a lower one applies
			// only when a fill price can cover the unpriced counts.
			if (mappingMinPerson.HasValue && (mappingMinPerson.Value >= minOccupancy || (mappingMinPerson.Value < minOccupancy && fillPrice.HasValue)))
				minOccupancy = mappingMinPerson.Value;
			int maxOccupancy = 0;
			if (chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Any())
				maxOccupancy = chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Max(y => y.OcupancyCount);
			// A mapped maximum at or below the priced maximum always applies; a higher one applies
			// only with a fill price. With no prices and no usable mapping, the maximum stays 0
			// and nothing is emitted.
			if (mappingMaxPerson.HasValue && (mappingMaxPerson.Value <= maxOccupancy || (mappingMaxPerson.Value > maxOccupancy && fillPrice.HasValue)))
				maxOccupancy = mappingMaxPerson.Value;
			int currentOccupancy = 0;
			OccupancyPrice currentPrice = null;
			if (maxOccupancy > 0 && maxOccupancy >= minOccupancy)
			{
				for (currentOccupancy = minOccupancy; currentOccupancy <= maxOccupancy; currentOccupancy++)
				{
					// Counts with no price and no fill price are skipped, so the emitted counts
					// can have gaps.
					currentPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == currentOccupancy);
					if (currentPrice != null || fillPrice.HasValue)
					{
						baseByGuestAmt = new RateUploadTypeBaseByGuestAmt();
						prices.Add(baseByGuestAmt);
						baseByGuestAmt.NumberOfGuests = currentOccupancy.ToString();
                        baseByGuestAmt.AgeQualifyingCode = occupancyType == EOcupancyType.Adult ? adultCode : childCode;
						if (currentPrice != null)
						{
							// Tax-included prices go to AmountAfterTax as Price (plus FixedTax
							// when FixedTaxIncluded); otherwise AmountBeforeTax gets
							// PriceBeforeTax (plus FixedTax when included). Both flags are read
							// with .Value and must be set.
							if (chPMSInfo.TaxIncluded.Value)
							{
								baseByGuestAmt.AmountAfterTax = CommonCulture.AlternateCulture.DecimalToString(chPMSInfo.TaxIncluded.Value ? chPMSInfo.FixedTaxIncluded.Value ? currentPrice.Price + currentPrice.FixedTax : currentPrice.Price : chPMSInfo.FixedTaxIncluded.Value ? currentPrice.PriceBeforeTax + currentPrice.FixedTax : currentPrice.PriceBeforeTax);
							}
							else
							{
								baseByGuestAmt.AmountBeforeTax = CommonCulture.AlternateCulture.DecimalToString(chPMSInfo.FixedTaxIncluded.Value ? currentPrice.PriceBeforeTax + currentPrice.FixedTax : currentPrice.PriceBeforeTax);
							}

						}
						else
						{
							// A fill price is sent unchanged in whichever amount field the tax
							// flag selects; no fixed tax is added to it.
							if (chPMSInfo.TaxIncluded.Value)
							{
								baseByGuestAmt.AmountAfterTax = CommonCulture.AlternateCulture.DecimalToString(fillPrice.Value);
							}
							else
							{
								baseByGuestAmt.AmountBeforeTax = CommonCulture.AlternateCulture.DecimalToString(fillPrice.Value);
							}
						}
					}
				}
			}
		}
		#endregion

		#region Create messages
		/// <summary>
		/// Creates a rule message with one booking rule covering the entry's dates, formatted with
		/// the invariant culture. Room and rate codes are set only when non-empty.
		/// RestrictionStatus and LengthsOfStay are left for AnalyzeIncludeOnRestrictionsMessage to
		/// fill.
		/// </summary>
		private OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage CreateGenericRuleMessageType(ExportPMSInfo chPMSInfo)
		{
            OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage ota_HotelBookingRuleNotifRQRuleMessagesRuleMessage = new OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage();
            ota_HotelBookingRuleNotifRQRuleMessagesRuleMessage.StatusApplicationControl = new BaseStatusApplicationControl();

			if (!string.IsNullOrEmpty(chPMSInfo.Room))
			{
                ota_HotelBookingRuleNotifRQRuleMessagesRuleMessage.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
			}
			if (!string.IsNullOrEmpty(chPMSInfo.Rate))
			{
                ota_HotelBookingRuleNotifRQRuleMessagesRuleMessage.StatusApplicationControl.RatePlanCode = chPMSInfo.Rate;
			}

            // Exactly one booking rule is created; callers write only to BookingRules[0].
            ota_HotelBookingRuleNotifRQRuleMessagesRuleMessage.BookingRules = new BookingRulesTypeBookingRule[1];
                ota_HotelBookingRuleNotifRQRuleMessagesRuleMessage.BookingRules[0] = new BookingRulesTypeBookingRule() { Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture), End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) };

			return ota_HotelBookingRuleNotifRQRuleMessagesRuleMessage;
		}

		/// <summary>
		/// Files restriction period entries into rule messages under the same two-level key scheme
		/// as the other maps. For each entry it chooses or creates a rule message, then writes
		/// either a close status or one length-of-stay element into it, depending on exportConcept.
		/// </summary>
		private void AnalyzeIncludeOnRestrictionsMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>> ruleMessagesByRoomRate, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
		{
			Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>> ruleMessagesDictionary = null;
			List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage> ruleMessages = null;
			string strKey = string.Empty;
			OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage ruleMessage = null;
            foreach (var dData in elementPMSByPeriod)
            {
                // The period suffix uses the exportPeriodList argument; SendParticularData passes
                // the availability period list here.
                strKey = dData.AvailStatusRoomRateKey;
                if (exportPeriodList != null)
                    strKey = dData.AvailStatusRoomRateKey + "|" + this.GetExportPeriodKey(exportPeriodList, dData.FromDate.Value);
                ruleMessagesByRoomRate.TryGetValue(strKey, out ruleMessagesDictionary);
                if (ruleMessagesDictionary == null)
                {
                    ruleMessagesDictionary = new Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>();
                    ruleMessagesByRoomRate.Add(strKey, ruleMessagesDictionary);
                }
                ruleMessagesDictionary.TryGetValue(dData.AvailStatusMessageKey, out ruleMessages);
                if (ruleMessages == null)
                {
                    ruleMessages = new List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>();
                    ruleMessagesDictionary.Add(dData.AvailStatusMessageKey, ruleMessages);
                }
				// Reset for each entry, so a message chosen for the previous entry is never
				// written by mistake.
				ruleMessage = null;
                // Only length-of-stay concepts look for a message to reuse. They take the first
                // message already in the list for this message key, so min and max stays from
                // different calls build up in the same booking rule. Close concepts do not enter
                // this block and always get a new message.
                if (exportConcept == EDataUpdateType.RPArriveMaxNights || exportConcept == EDataUpdateType.RPArriveMinNights || exportConcept == EDataUpdateType.RPMinNights || exportConcept == EDataUpdateType.RPMaxNights)
                {
                    foreach (var rm in ruleMessages)
                    {
                        switch (exportConcept)
                        {
                            case EDataUpdateType.RPClosed:
                            case EDataUpdateType.RPArriveClosed:
                            case EDataUpdateType.RPDepartureClosed:
                                if (rm.BookingRules != null && rm.BookingRules.Any() && rm.BookingRules[0].RestrictionStatus == null)
                                    ruleMessage = rm;
                                break;
                            case EDataUpdateType.RPArriveMinNights:
                            case EDataUpdateType.RPArriveMaxNights:
                            case EDataUpdateType.RPMinNights:
                            case EDataUpdateType.RPMaxNights:
                                ruleMessage = rm;
                                break;
                        }
						if (ruleMessage != null)
						{
							break;
						}
                    }
                }
				// No reusable message found: a new one is created from this entry's dates and
				// codes and added to the list.
				if (ruleMessage == null)
				{
					ruleMessage = this.CreateGenericRuleMessageType(dData);
					ruleMessages.Add(ruleMessage);
				}
				// Close concepts overwrite RestrictionStatus with a single restriction kind
				// (Master, Arrival or Departure). Status comes from the matching flag via .Value,
				// so that flag must be set, as the caller's non-null filter ensures.
				switch (exportConcept)
				{
					case EDataUpdateType.RPClosed:
					case EDataUpdateType.RPArriveClosed:
					case EDataUpdateType.RPDepartureClosed:
						ruleMessage.BookingRules[0].RestrictionStatus = new BookingRulesTypeBookingRuleRestrictionStatus();
                        if (exportConcept == EDataUpdateType.RPClosed)
						{
                            ruleMessage.BookingRules[0].RestrictionStatus.Restriction = BookingRulesTypeBookingRuleRestrictionStatusRestriction.Master;
							ruleMessage.BookingRules[0].RestrictionStatus.Status = dData.Close.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
						}
						else if (exportConcept == EDataUpdateType.RPArriveClosed)
						{
                            ruleMessage.BookingRules[0].RestrictionStatus.Restriction = BookingRulesTypeBookingRuleRestrictionStatusRestriction.Arrival;
							ruleMessage.BookingRules[0].RestrictionStatus.Status = dData.CloseArrival.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
						}
						else if (exportConcept == EDataUpdateType.RPDepartureClosed)
						{
                            ruleMessage.BookingRules[0].RestrictionStatus.Restriction = BookingRulesTypeBookingRuleRestrictionStatusRestriction.Departure;
							ruleMessage.BookingRules[0].RestrictionStatus.Status = dData.CloseDeparture.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
						}
						break;
					case EDataUpdateType.RPArriveMinNights:
					case EDataUpdateType.RPArriveMaxNights:
					case EDataUpdateType.RPMinNights:
					case EDataUpdateType.RPMaxNights:
                        // The existing LengthOfStay array is copied into a list, extended by one
                        // element and written back, so earlier min/max entries in the same rule
                        // are kept.
                        List<LengthsOfStayTypeLengthOfStay> lengthOfStayTypeList = new List<LengthsOfStayTypeLengthOfStay>();
						if (ruleMessage.BookingRules[0].LengthsOfStay == null)
						{
                            ruleMessage.BookingRules[0].LengthsOfStay = new LengthsOfStayType();
						}
                        else if (ruleMessage.BookingRules[0].LengthsOfStay.LengthOfStay != null && ruleMessage.BookingRules[0].LengthsOfStay.LengthOfStay.Any())
						{
                            lengthOfStayTypeList = ruleMessage.BookingRules[0].LengthsOfStay.LengthOfStay.ToList();
						}
                        LengthsOfStayTypeLengthOfStay lengthOfStayType = new LengthsOfStayTypeLengthOfStay();
						lengthOfStayTypeList.Add(lengthOfStayType);
                        lengthOfStayType.TimeUnit = TimeUnitType.Day;
						if (exportConcept == EDataUpdateType.RPArriveMinNights)
						{
                            // Minimum stays default to "1": null or 1 sends "1", and any other
                            // value, for example 3, sends "3".
                            lengthOfStayType.Time = (dData.ArrivalMinLOS ?? 1) != 1 ? dData.ArrivalMinLOS.Value.ToString() : "1";
                            lengthOfStayType.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.ArriveMinLOS;
						}
						if (exportConcept == EDataUpdateType.RPMinNights)
						{
                            lengthOfStayType.Time = (dData.MinLOS ?? 1) != 1 ? dData.MinLOS.Value.ToString() : "1";
                            lengthOfStayType.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS;
						}
						if (exportConcept == EDataUpdateType.RPArriveMaxNights)
						{
                            // Maximum stays send DELETEMAXLOS when the value is null or equal to
                            // DEFAULTMAXLOS; any other value is sent as its number.
                            lengthOfStayType.Time = (dData.ArrivalMaxLOS ?? DEFAULTMAXLOS) != DEFAULTMAXLOS ? dData.ArrivalMaxLOS.Value.ToString() : DELETEMAXLOS;
                            lengthOfStayType.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.ArriveMaxLOS;
						}
						if (exportConcept == EDataUpdateType.RPMaxNights)
						{
                            lengthOfStayType.Time = (dData.MaxLOS ?? DEFAULTMAXLOS) != DEFAULTMAXLOS ? dData.MaxLOS.Value.ToString() : DELETEMAXLOS;
                            lengthOfStayType.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS;
						}
                        // Writing the array back is required because the list above is a copy, not
                        // the array itself.
                        ruleMessage.BookingRules[0].LengthsOfStay.LengthOfStay = lengthOfStayTypeList.ToArray();
						break;
				}
            }
		}

		/// <summary>
		/// Creates an empty inventory request for the hotel and returns a new channel message id.
		/// The EchoToken joins the export process id and this message id, both as hex, which lets
		/// replies be matched to the export run. Inventories.Inventory is filled in later by
		/// SendParticularData.
		/// </summary>
		protected OTA_HotelInvCountNotifRQ CreateInventoryMessage(out Guid channelMessageId)
		{
            OTA_HotelInvCountNotifRQ availRateUpdateMessage = new OTA_HotelInvCountNotifRQ();
            availRateUpdateMessage.TimeStamp = System.DateTime.Now;
            availRateUpdateMessage.Version = 4;
            availRateUpdateMessage.Inventories = new InvCountType();
            availRateUpdateMessage.Inventories.HotelCode = this._hotel.ChannelHotelCode;
			availRateUpdateMessage.Inventories.HotelName = this._hotel.ChannelHotelName;
			channelMessageId = Guid.NewGuid();
            // The same string is stored as the ChannelMessage's MessageIdentifier in
            // SendParticularData.
            availRateUpdateMessage.EchoToken = GuidExt.ToHex(this.ExportMessageInformation.ExportProcessID) + " - " + GuidExt.ToHex(channelMessageId);

			return availRateUpdateMessage;
		}

        /// <summary>
        /// Creates a restrictions request whose UniqueID and EchoToken both join the export process
        /// id and a new message id. It holds one RuleMessage that takes only the
        /// StatusApplicationControl of the rule message passed in. The caller attaches the
        /// BookingRules of the whole group under that single control.
        /// </summary>
        protected OTA_HotelBookingRuleNotifRQ CreateRestrictionsMessage(OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage ruleMessage, out Guid channelMessageId)
		{
            OTA_HotelBookingRuleNotifRQ availRateUpdateMessage = new OTA_HotelBookingRuleNotifRQ();
            channelMessageId = Guid.NewGuid();
            availRateUpdateMessage.EchoToken = GuidExt.ToHex(this.ExportMessageInformation.ExportProcessID) + " - " + GuidExt.ToHex(channelMessageId);
            availRateUpdateMessage.TimeStamp = System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            availRateUpdateMessage.Version = "1";
            availRateUpdateMessage.UniqueID = new UniqueID[1];
            availRateUpdateMessage.UniqueID[0] = new UniqueID();
            availRateUpdateMessage.UniqueID[0].Type = "16";
            availRateUpdateMessage.UniqueID[0].ID = GuidExt.ToHex(this.ExportMessageInformation.ExportProcessID) + " - " + GuidExt.ToHex(channelMessageId);
            availRateUpdateMessage.UniqueID[0].Instance = "DeltaLoad";
            availRateUpdateMessage.RuleMessages = new OTA_HotelBookingRuleNotifRQRuleMessages();
            availRateUpdateMessage.RuleMessages.HotelCode = this._hotel.ChannelHotelCode;
            availRateUpdateMessage.RuleMessages.HotelName = this._hotel.ChannelHotelName;
            availRateUpdateMessage.RuleMessages.RuleMessage = new OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage[1];
            availRateUpdateMessage.RuleMessages.RuleMessage[0] = new OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage();
            // The control object is shared with the source rule message, not copied, so later
            // changes to it appear in both places.
            availRateUpdateMessage.RuleMessages.RuleMessage[0].StatusApplicationControl = ruleMessage.StatusApplicationControl;
			return availRateUpdateMessage;
		}

        /// <summary>
        /// Creates a rate amount request with the same identifier scheme as
        /// CreateRestrictionsMessage; the caller fills RateAmountMessages.RateAmountMessage. It is
        /// used both for sell limits and for prices.
        /// </summary>
        protected OTA_HotelRateAmountNotifRQ CreatePricesMessage(out Guid channelMessageId)
		{
            OTA_HotelRateAmountNotifRQ pricesUpdateMessage = new OTA_HotelRateAmountNotifRQ();
            channelMessageId = Guid.NewGuid();
            pricesUpdateMessage.EchoToken = GuidExt.ToHex(this.ExportMessageInformation.ExportProcessID) + " - " + GuidExt.ToHex(channelMessageId);
            pricesUpdateMessage.TimeStamp = System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            pricesUpdateMessage.Version = "1";
            pricesUpdateMessage.UniqueID = new UniqueID[1];
            pricesUpdateMessage.UniqueID[0] = new UniqueID();
            pricesUpdateMessage.UniqueID[0].Type = "16";
            pricesUpdateMessage.UniqueID[0].ID = GuidExt.ToHex(this.ExportMessageInformation.ExportProcessID) + " - " + GuidExt.ToHex(channelMessageId);
            pricesUpdateMessage.UniqueID[0].Instance = "DeltaLoad";
            pricesUpdateMessage.RateAmountMessages = new OTA_HotelRateAmountNotifRQRateAmountMessages();
            pricesUpdateMessage.RateAmountMessages.HotelCode = this._hotel.ChannelHotelCode;
            pricesUpdateMessage.RateAmountMessages.HotelName = this._hotel.ChannelHotelName;
			return pricesUpdateMessage;
		}
		#endregion

		#region Send Data

        /// <summary>
        /// Returns the sell-limit state for one room, rate and date, creating the "room|rate"
        /// bucket and the date entry on first access. Later calls for the same triple get the same
        /// object.
        /// </summary>
        private SynXisSendAvailabilityClose GetOrInsertSendDataElement(Dictionary<string, Dictionary<DateTime, SynXisSendAvailabilityClose>> dictSendDataByRoomType, DateTime date, string room, string rate)
        {
            Dictionary<DateTime, SynXisSendAvailabilityClose> dictSendDataByRate = null;
            SynXisSendAvailabilityClose sendDataByRate = null;
            dictSendDataByRoomType.TryGetValue(room + "|" + rate, out dictSendDataByRate);
            if (dictSendDataByRate == null)
            {
                dictSendDataByRate = new Dictionary<DateTime, SynXisSendAvailabilityClose>();
                dictSendDataByRoomType.Add(room + "|" + rate, dictSendDataByRate);
            }
            dictSendDataByRate.TryGetValue(date, out sendDataByRate);
            if (sendDataByRate == null)
            {
                sendDataByRate = new SynXisSendAvailabilityClose() { Date = date, Rate = rate, Room = room };
                dictSendDataByRate.Add(date, sendDataByRate);
            }
            return sendDataByRate;
        }

		/// <summary>
		/// Only for room-rate based allotment. Loads the stored sell-limit and close state for the
		/// processed room-rate pairs over the request's date range, and overlays this run's daily
		/// availability and close values. Matching daily entries are then set to closed when the
		/// quantity is 0 or a close is stored, and the merged state is saved back.
		/// SendParticularData runs it first, so restriction messages already use the adjusted Close
		/// values.
		/// </summary>
		private void AnalizeAvailabilityWithStopSale()
		{
			ManageSynXisAvailabilityClose manageSynXisAvailabilityClose= new ManageSynXisAvailabilityClose();
            if (this._hotel.AvailabilityExportType == EFastbookingExportType.RoomRateBasedAllotment)
			{
				Dictionary<string, Dictionary<DateTime, SynXisSendAvailabilityClose>> dictSendDataByRoomType = new Dictionary<string, Dictionary<DateTime, SynXisSendAvailabilityClose>>();
				SynXisSendAvailabilityClose sendData = null;
                // With no processed room-rate pairs nothing is loaded, the map stays empty and
                // nothing is sent or saved.
                if (this._roomRatesProcessedBySellLimit != null && this._roomRatesProcessedBySellLimit.Any())
				{
                    // The lookup uses only the date part of the export request range and the
                    // hotel-channel relation code, which must have a value.
                    dictSendDataByRoomType = manageSynXisAvailabilityClose.GetExportedAvailabilityClose(this._hotel.HotelChannelRelationCode.Value,
                        this._roomRatesProcessedBySellLimit, this.ExportRequest.From.Date, this.ExportRequest.To.Date);
                    if (this._exportPMSDataByRoom != null && this._exportPMSDataByRoom.Any())
                    {
                        foreach (ExportData roomData in this._exportPMSDataByRoom.Values)
                        {
                            if (roomData.RoomRateData != null && roomData.RoomRateData.Values.Any())
                            {
                                foreach (var dictDatesByExportPMSInfo in roomData.RoomRateData.Values)
                                {
                                    // Only days that carry an availability or a close value take
                                    // part; prices and length-of-stay values are ignored here.
                                    foreach (var currExportPMSInfo in dictDatesByExportPMSInfo.Values.Where(x => x.Availability != null || x.Close != null))
                                    {
                                        sendData = GetOrInsertSendDataElement(dictSendDataByRoomType, currExportPMSInfo.Date.Date, currExportPMSInfo.Room, currExportPMSInfo.Rate);
                                        if (currExportPMSInfo.Availability != null)
                                            sendData.PMSQuantity = currExportPMSInfo.Availability.Value;
                                        if (currExportPMSInfo.Close.HasValue)
                                            sendData.PMSClose = currExportPMSInfo.Close;
                                        // Used marks the entries touched in this run; only those
                                        // go on to be applied and saved.
                                        sendData.Used = true;
                                    }
                                }
                            }
                        }
                    }
				}
				// Flattens the used entries of every room-rate pair into one list.
				List<SynXisSendAvailabilityClose> dataToSend = dictSendDataByRoomType.Values.SelectMany(x => x.Values.Where(y => y.Used)).ToList();
				if (dataToSend.Any())
				{
					ExportData roomData = null;
					ExportPMSInfo exportPMSInfo = null;
					Dictionary<DateTime, ExportPMSInfo> genericPMSData = null;
					foreach (var sendInfo in dataToSend)
					{
						this._exportPMSDataByRoom.TryGetValue(sendInfo.Room, out roomData);
						if (roomData != null)
						{
							roomData.RoomRateData.TryGetValue(sendInfo.Rate, out genericPMSData);
							if (genericPMSData != null)
								genericPMSData.TryGetValue(sendInfo.Date, out exportPMSInfo);
							// Close becomes true when the merged quantity is 0 or the merged close
							// flag is true, and false otherwise. Example: availability 0 with no
							// close gives true, while availability 4 with close false gives false.
							if (exportPMSInfo != null)
                                exportPMSInfo.Close = sendInfo.PMSQuantity == 0 || sendInfo.PMSClose.GetValueOrDefault() ? true : false;
						}
					}
                    // The merged state is saved after the daily entries are updated, so the next
                    // run starts from the values used here.
                    manageSynXisAvailabilityClose.UpdateExportedAvailabilityClose(dataToSend, this._hotel.HotelChannelRelationCode.Value);
				}
			}
		}

		/// <summary>
		/// Sends everything gathered in _exportPMSDataByRoom. It reconciles stop-sale state, groups
		/// daily entries into messages, and posts inventory, restrictions, sell limits and prices
		/// in that order. The return value is true only if every post got through at the transport
		/// level; externalResponse reports whether the channel accepted them. If the transport
		/// succeeds but the channel rejects a message, a ChannelResponseException is thrown.
		/// </summary>
		protected override bool SendParticularData(out string error, out bool externalResponse)
		{
			bool paramOk = true;
			externalResponse = true;
			error = string.Empty;
			ECode channelResult = ECode.None;
			object responseObject = null;
			List<ExportPMSInfo> exportPMSInfoByPeriod = null;
			OTA_ErrorRS errors = null;
			Guid channelMessageId;

			// Must run before grouping, because it rewrites the Close values that the restriction
			// grouping below reads.
			this.AnalizeAvailabilityWithStopSale();

            Dictionary<string, Dictionary<string, List<BaseInvCountType>>> pmsDataInventoryByRoom = new Dictionary<string, Dictionary<string, List<BaseInvCountType>>>();
            Dictionary<string, Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>> pmsDataRestrictionsByRoom = new Dictionary<string, Dictionary<string, List<OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage>>>();
            Dictionary<string, Dictionary<string, List<RateAmountMessage>>> pmsDataRateByRoom = new Dictionary<string, Dictionary<string, List<RateAmountMessage>>>();
            Dictionary<string, Dictionary<string, List<RateAmountMessage>>> sellLimitsDataRateByRoom = new Dictionary<string, Dictionary<string, List<RateAmountMessage>>>();

			List<ExportPeriodDefinition> availabilityPeriodList = null;
			List<ExportPeriodDefinition> pricesPeriodExportList = null;
			List<ExportPeriodDefinition> restrictionsPeriodExportList = null;

			// A period list is built only for a positive day count; otherwise the list stays null
			// and grouping keys get no period suffix.
			if (this.AvailabilityPeriodDaysCount > 0)
			{
				CommonTraceLog.GeneralLog.TraceVerbose("AvailabilityPeriodDaysCount={0}", this.AvailabilityPeriodDaysCount.ToString());
				availabilityPeriodList = new List<ExportPeriodDefinition>();
				this.FillExportPeriodList(this.AvailabilityPeriodDaysCount, availabilityPeriodList);
			}
			if (this.PricePeriodDaysCount > 0)
			{
				CommonTraceLog.GeneralLog.TraceVerbose("PricePeriodDaysCount={0}", this.PricePeriodDaysCount.ToString());
				pricesPeriodExportList = new List<ExportPeriodDefinition>();
				this.FillExportPeriodList(this.PricePeriodDaysCount, pricesPeriodExportList);
			}
			if (this.RestrictionPeriodDaysCount > 0)
			{
				CommonTraceLog.GeneralLog.TraceVerbose("RestrictionPeriodDaysCount={0}", this.RestrictionPeriodDaysCount.ToString());
                restrictionsPeriodExportList = new List<ExportPeriodDefinition>();
                this.FillExportPeriodList(this.RestrictionPeriodDaysCount, restrictionsPeriodExportList);
			}

			// Room-level entries (RoomData) feed inventory messages; room-rate entries
			// (RoomRateData) feed sell limits, the seven restriction concepts and prices.
			// Meal-plan entries are not read here.
			if (this._exportPMSDataByRoom != null && this._exportPMSDataByRoom.Any())
			{
				foreach (var roomData in this._exportPMSDataByRoom.Values)
				{
					// Only days with an availability value become inventory elements.
					if (roomData.RoomData != null && roomData.RoomData.Values.Any(x => x.Availability != null))
					{
						exportPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(roomData.RoomData.Values.Where(x => x.Availability != null).ToList(), availabilityPeriodList, EDataUpdateType.RTInventory );
						this.IncludeInventoryPeriods(exportPMSInfoByPeriod, pmsDataInventoryByRoom, availabilityPeriodList);
					}
					// Each rate's date dictionary is processed on its own; one call per concept
					// keeps each restriction kind in its own period entries.
					if (roomData.RoomRateData != null && roomData.RoomRateData.Values.Any())
					{
                        foreach (var priceGroup in roomData.RoomRateData.Values)
                        {
                            // Room-rate availability goes to the sell-limit map and is later sent
                            // as rate amount messages with NumberOfUnits.
                            exportPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(priceGroup.Values.Where(x => x.Availability != null).ToList(), availabilityPeriodList, EDataUpdateType.RTInventory);
                            this.IncludeAvailabilityPeriods(exportPMSInfoByPeriod, sellLimitsDataRateByRoom, availabilityPeriodList);

							// Each concept selects only the days where that concept has a value,
							// so a period never mixes days that have the value with days that lack
							// it.
							exportPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(priceGroup.Values.Where(x => x.Close != null).ToList(), restrictionsPeriodExportList, EDataUpdateType.RPClosed);
                            this.AnalyzeIncludeOnRestrictionsMessage(exportPMSInfoByPeriod, pmsDataRestrictionsByRoom, EDataUpdateType.RPClosed, availabilityPeriodList);

							exportPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(priceGroup.Values.Where(x => x.CloseArrival != null).ToList(), restrictionsPeriodExportList, EDataUpdateType.RPArriveClosed);
                            this.AnalyzeIncludeOnRestrictionsMessage(exportPMSInfoByPeriod, pmsDataRestrictionsByRoom, EDataUpdateType.RPArriveClosed, availabilityPeriodList);

							exportPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(priceGroup.Values.Where(x => x.CloseDeparture != null).ToList(), restrictionsPeriodExportList, EDataUpdateType.RPDepartureClosed);
							this.AnalyzeIncludeOnRestrictionsMessage(exportPMSInfoByPeriod, pmsDataRestrictionsByRoom, EDataUpdateType.RPDepartureClosed, availabilityPeriodList);

							exportPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(priceGroup.Values.Where(x => x.ArrivalMaxLOS != null).ToList(), restrictionsPeriodExportList, EDataUpdateType.RPArriveMaxNights);
							this.AnalyzeIncludeOnRestrictionsMessage(exportPMSInfoByPeriod, pmsDataRestrictionsByRoom, EDataUpdateType.RPArriveMaxNights, availabilityPeriodList);

							exportPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(priceGroup.Values.Where(x => x.ArrivalMinLOS != null).ToList(), restrictionsPeriodExportList, EDataUpdateType.RPArriveMinNights);
                            this.AnalyzeIncludeOnRestrictionsMessage(exportPMSInfoByPeriod, pmsDataRestrictionsByRoom, EDataUpdateType.RPArriveMinNights, availabilityPeriodList);

							exportPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(priceGroup.Values.Where(x => x.MaxLOS != null).ToList(), restrictionsPeriodExportList, EDataUpdateType.RPMaxNights);
							this.AnalyzeIncludeOnRestrictionsMessage(exportPMSInfoByPeriod, pmsDataRestrictionsByRoom, EDataUpdateType.RPMaxNights, availabilityPeriodList);

							exportPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(priceGroup.Values.Where(x => x.MinLOS != null).ToList(), restrictionsPeriodExportList, EDataUpdateType.RPMinNights);
							this.AnalyzeIncludeOnRestrictionsMessage(exportPMSInfoByPeriod, pmsDataRestrictionsByRoom, EDataUpdateType.RPMinNights, availabilityPeriodList);

                            // Days with prices, or marked for deletion, become price messages;
                            // deleted days are sent without amounts.
                            exportPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(priceGroup.Values.Where(x => (x.Price != null && x.Price.Any()) || x.ExportElementAction == EExportElementAction.Delete).ToList(), pricesPeriodExportList, EDataUpdateType.RPRates);
                            this.AnalyzeIncludeOnRateMessage(exportPMSInfoByPeriod, pmsDataRateByRoom, pricesPeriodExportList);
                        }
					}
				}
			}
			
			// Transport flags (availChannelResponseOk, restrictionsChannelResponseOk,
			// sellLimitsChannelResponseOk, priceChannelResponseOkkOk) are kept apart from
			// channel-acceptance flags. All start true, so a stage with nothing to send counts as
			// successful.
			bool priceChannelResponseOk = true;
			bool restrictionsChannelResponseOk = true;
			bool availChannelResponseOk = true;
			bool priceSellLimitsChannelResponseOk = true;
			bool sellLimitsChannelResponseOk = true;

			OTA_HotelInvCountNotifRS responseMessageInvCount = null;
			List<AvailabilityMessageInformation> availabilityInformation = new List<AvailabilityMessageInformation>();

			// One inventory request is built per outer group, holding the inventories of all its
			// message keys.
			if (pmsDataInventoryByRoom.Values != null && pmsDataInventoryByRoom.Values.Any(x=>x.Any()))
			{
				CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de inventory, a enviar ");
				CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount={0}", this.MaxMessageAvailabilityElementCount.ToString());
				AvailabilityMessageInformation availabilityInfo = null;
				foreach (var pmsInventoriesByRoomGroup in pmsDataInventoryByRoom.Values.Where(x => x.Any()))
				{
					availabilityInformation.Add(availabilityInfo = new AvailabilityMessageInformation() { AvailabilityMessage = this.CreateInventoryMessage(out channelMessageId) });
					// Every inventory ChannelMessage starts as Fail and is registered in
					// MessagesIncluded when it is built. Messages left unsent after an early stop
					// therefore stay recorded as Fail, whereas later stages register a message
					// only when it is posted.
					availabilityInfo.AvailabilityChannelMessage = new ChannelMessage() { ChannelMessageId = channelMessageId, ExportDateUtc = DateTime.UtcNow, MessageIdentifier = ((OTA_HotelInvCountNotifRQ)availabilityInfo.AvailabilityMessage).EchoToken, ExportState = EChannelExportState.Fail };
					this.ExportMessageInformation.MessagesIncluded.Add(availabilityInfo.AvailabilityChannelMessage);
					List<BaseInvCountType> pmsInventoriesBulk = new List<BaseInvCountType>();
					// All inventories of the group are gathered into one flat array.
					foreach (var inventories in pmsInventoriesByRoomGroup.Values.Where(x=>x.Any()))
						pmsInventoriesBulk.AddRange(inventories);
					((OTA_HotelInvCountNotifRQ)availabilityInfo.AvailabilityMessage).Inventories.Inventory = pmsInventoriesBulk.ToArray();
				}
				int auxpointer = 0;
				object request = null;
				CommonTraceLog.GeneralLog.TraceVerbose("Inventory messages={0}", availabilityInformation.Count.ToString());
				// Posting stops after the first transport failure or the first reply without a
				// success element; the remaining messages are not sent.
				while (availChannelResponseOk && priceChannelResponseOk && auxpointer < availabilityInformation.Count)
				{
					responseMessageInvCount = null;
					request = availabilityInformation[auxpointer].AvailabilityMessage;
					availabilityInformation[auxpointer].AvailabilityChannelMessage.ExportDateUtc = DateTime.UtcNow;
					availChannelResponseOk = this.HTTPPost(this.UrlExportHotelAvailability, this.AvailabilityTimeOut, request, ChannelComunicationBase.EPostType.AvailRateUpdateRQ, out responseObject, out error, out channelResult);
					if (responseObject != null)
					{
						responseMessageInvCount = responseObject as OTA_HotelInvCountNotifRS;
						errors = responseObject as OTA_ErrorRS;
					}
					// priceChannelResponseOk holds this stage's acceptance result: it requires a
					// SuccessType among the reply items. It also gates every later stage.
					priceChannelResponseOk = responseMessageInvCount != null && responseMessageInvCount.Items != null && responseMessageInvCount.Items.FirstOrDefault(x => x is SuccessType) != null;
					if (priceChannelResponseOk)
						availabilityInformation[auxpointer].AvailabilityChannelMessage.ExportState = EChannelExportState.SendToChannel;
					auxpointer++;
				}
				// Channel rejection with working transport raises an exception; a transport
				// failure instead leaves availChannelResponseOk false and shows in the return
				// value.
				if (!priceChannelResponseOk && availChannelResponseOk)
				{
					// An OTA_ErrorRS reply contributes its ErrorMessage; otherwise every
					// ErrorsType item's errors are joined as "Code ShortText" with duplicates and
					// blanks removed.
					if ((responseMessageInvCount != null && responseMessageInvCount.Items != null && responseMessageInvCount.Items.Length != 0 && responseMessageInvCount.Items.Any(x => x is ErrorsType))
						|| errors != null)
					{
						if (errors != null)
							error += errors.ErrorMessage;
						else
						{
							List<string> messageErrors = new List<string>();
							messageErrors.AddRange(responseMessageInvCount.Items
                                .Where(x => x is ErrorsType).SelectMany(x => ((ErrorsType)x).Error)
								.Distinct().Select(x => (!string.IsNullOrEmpty(x.Code) ? x.Code + ' ' : string.Empty) + (!string.IsNullOrEmpty(x.ShortText) ? x.ShortText : string.Empty)));
                            error = string.Join("<br></br>", messageErrors.Where(x => !string.IsNullOrEmpty(x)).Distinct().Select(x => x.Trim()));
						}
						// The error text at this point begins with whatever HTTPPost put into
						// error for the last post.
						throw new ChannelResponseException(error);
					}
					// A reply that has neither success nor errors is still treated as a failure.
					error += "Not found SuccessType element on message ";
					throw new ChannelResponseException(error);
				}
			}

			bool ReqstrictionsChannelResponseOk = true;
            restrictionsChannelResponseOk = true;
			OTA_HotelBookingRuleNotifRS responseMessageRestrictions = null;
			List<RestrictionMessageInformation> restrictionsInformation = new List<RestrictionMessageInformation>();
			// Restrictions run only if inventory was accepted or had nothing to send.
			if (priceChannelResponseOk && pmsDataRestrictionsByRoom.Values != null && pmsDataRestrictionsByRoom.Values.Any(x => x.Any()))
			{
				CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de  restricciones");
                RestrictionMessageInformation restrictionsMessage = null;
				foreach (var pmsRestrictionsGroup in pmsDataRestrictionsByRoom.Values.Where(x => x.Any()))
				{
					restrictionsMessage = new RestrictionMessageInformation();
					// Each inner list was created only when a rule message was added to it, so the
					// first list of a non-empty group always has a first message; its status
					// control becomes the control of the whole request.
					OTA_HotelBookingRuleNotifRQRuleMessagesRuleMessage bulkRestrictions = pmsRestrictionsGroup.Values.FirstOrDefault().FirstOrDefault();
					restrictionsMessage.RestrictionMessage = this.CreateRestrictionsMessage(bulkRestrictions, out channelMessageId);
					restrictionsMessage.RestrictionChannelMessage = new ChannelMessage() { ChannelMessageId = channelMessageId, ExportDateUtc = DateTime.UtcNow, MessageIdentifier = ((OTA_HotelBookingRuleNotifRQ)restrictionsMessage.RestrictionMessage).EchoToken, ExportState = EChannelExportState.Fail };
					restrictionsInformation.Add(restrictionsMessage);
					List<BookingRulesTypeBookingRule> restrictionsMessagesBulk = new List<BookingRulesTypeBookingRule>();
					// The BookingRules of every rule message in the group are merged into the
					// single RuleMessage of the request.
					foreach (var roomRateindividualMessages in pmsRestrictionsGroup.Values.Where(x => x.Any()))
						foreach (var individualMessage in roomRateindividualMessages)
							restrictionsMessagesBulk.AddRange(individualMessage.BookingRules);
					((OTA_HotelBookingRuleNotifRQ)restrictionsMessage.RestrictionMessage).RuleMessages.RuleMessage[0].BookingRules = restrictionsMessagesBulk.ToArray();
				}
				int auxpointer = 0;
				object request = null;
				CommonTraceLog.GeneralLog.TraceVerbose("restriction messages={0}", restrictionsInformation.Count.ToString());
				// As with inventory, the loop stops after the first transport failure or rejected
				// reply.
				while (restrictionsChannelResponseOk && ReqstrictionsChannelResponseOk && auxpointer < restrictionsInformation.Count)
				{
					responseMessageRestrictions = null;
					request = restrictionsInformation[auxpointer].RestrictionMessage;
					restrictionsInformation[auxpointer].RestrictionChannelMessage.ExportDateUtc = DateTime.UtcNow;
					// Restriction messages are registered only when actually posted.
					this.ExportMessageInformation.MessagesIncluded.Add(restrictionsInformation[auxpointer].RestrictionChannelMessage);
					restrictionsChannelResponseOk = this.HTTPPost(this.UrlExportHotelRestrictions, this.RestrictionsTimeOut, request, ChannelComunicationBase.EPostType.RestrictionsUpdateRQ, out responseObject, out error, out channelResult);
					if (responseObject != null)
					{
						responseMessageRestrictions = responseObject as OTA_HotelBookingRuleNotifRS;
						errors = responseObject as OTA_ErrorRS;
					}
					// Acceptance needs a Success element and an empty or missing Errors
					// collection; a reply with both counts as rejected.
					ReqstrictionsChannelResponseOk = responseMessageRestrictions != null && responseMessageRestrictions.Success != null && (responseMessageRestrictions.Errors == null || !responseMessageRestrictions.Errors.Any());
					if (ReqstrictionsChannelResponseOk)
						restrictionsInformation[auxpointer].RestrictionChannelMessage.ExportState = EChannelExportState.SendToChannel;
					auxpointer++;
				}
				// Same error handling as inventory, with the error texts prefixed by a
				// "Restrictions:" heading.
				if (!ReqstrictionsChannelResponseOk && restrictionsChannelResponseOk)
				{
					if ((responseMessageRestrictions != null && responseMessageRestrictions.Errors != null && responseMessageRestrictions.Errors.Any())
						|| errors != null)
					{
						if (errors != null)
							error += errors.ErrorMessage;
						else
						{
							List<string> messageErrors = new List<string>();
							messageErrors.AddRange(responseMessageRestrictions.Errors.Distinct().Select(x => x.ShortText));
							error = "Restrictions:<br></br>" + string.Join("<br></br>", messageErrors.Where(x => !string.IsNullOrEmpty(x)).Distinct().Select(x => x.Trim()));
						}
						throw new ChannelResponseException(error);
					}
					error += "Not found SuccessType element on message ";
					throw new ChannelResponseException(error);
				}
			}
			
            OTA_HotelRateAmountNotifRS sellLimitsResponseMessage = null;
			List<AvailabilityMessageInformation> sellLimitsInformation = new List<AvailabilityMessageInformation>();
			// Sell limits run only after inventory and restrictions were accepted.
			if (priceChannelResponseOk && ReqstrictionsChannelResponseOk && sellLimitsDataRateByRoom.Values != null && sellLimitsDataRateByRoom.Values.Any(x => x.Any()))
			{
				CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de  precios para enviar");
				AvailabilityMessageInformation pricesMessage = null;
				foreach (var sellLimitsByRoomGroup in sellLimitsDataRateByRoom.Values.Where(x => x.Any()))
				{
					// A sell-limit request is a rate amount request, created like a price request
					// but posted to the availability endpoint with the availability timeout.
					pricesMessage = new AvailabilityMessageInformation() { AvailabilityMessage = this.CreatePricesMessage(out channelMessageId) };
					pricesMessage.AvailabilityChannelMessage = new ChannelMessage() { ChannelMessageId = channelMessageId, ExportDateUtc = DateTime.UtcNow, MessageIdentifier = ((OTA_HotelRateAmountNotifRQ)pricesMessage.AvailabilityMessage).EchoToken, ExportState = EChannelExportState.Fail };
					sellLimitsInformation.Add(pricesMessage);
					List<RateAmountMessage> pricesMessagesBulk = new List<RateAmountMessage>();
					foreach (var pricesIndividualMessages in sellLimitsByRoomGroup.Values.Where(x => x.Any()))
						pricesMessagesBulk.AddRange(pricesIndividualMessages);
					((OTA_HotelRateAmountNotifRQ)pricesMessage.AvailabilityMessage).RateAmountMessages.RateAmountMessage = pricesMessagesBulk.ToArray();
				}
				int auxpointer = 0;
				object request = null;
				CommonTraceLog.GeneralLog.TraceVerbose("sell limits messages={0}", sellLimitsInformation.Count.ToString());
				while (sellLimitsChannelResponseOk && priceSellLimitsChannelResponseOk && auxpointer < sellLimitsInformation.Count)
				{
					sellLimitsResponseMessage = null;
					request = sellLimitsInformation[auxpointer].AvailabilityMessage;
					this.ExportMessageInformation.MessagesIncluded.Add(sellLimitsInformation[auxpointer].AvailabilityChannelMessage);
					// RateUpdateRQ makes SerializeObject and DeserializeObject use the rate amount
					// request and response types, even though the availability endpoint is the
					// target.
					sellLimitsChannelResponseOk = this.HTTPPost(this.UrlExportHotelAvailability, this.AvailabilityTimeOut, request, ChannelComunicationBase.EPostType.RateUpdateRQ, out responseObject, out error, out channelResult);
					if (responseObject != null)
					{
						sellLimitsResponseMessage = responseObject as OTA_HotelRateAmountNotifRS;
						errors = responseObject as OTA_ErrorRS;
					}
					// Acceptance only needs a Success element here.
					priceSellLimitsChannelResponseOk = sellLimitsResponseMessage != null && sellLimitsResponseMessage.Success != null;
					if (priceSellLimitsChannelResponseOk)
					{
						sellLimitsInformation[auxpointer].AvailabilityChannelMessage.ExportState = EChannelExportState.SendToChannel;
					}
					auxpointer++;
				}
				// Error texts are prefixed with a "Sell Limits:" heading.
				if (!priceSellLimitsChannelResponseOk && sellLimitsChannelResponseOk)
				{
					if ((sellLimitsResponseMessage != null && sellLimitsResponseMessage.Errors != null && sellLimitsResponseMessage.Errors.Any())
						|| errors != null)
					{
						if (errors != null)
							error += errors.ErrorMessage;
						else
						{
							List<string> messageErrors = new List<string>();
							messageErrors.AddRange(sellLimitsResponseMessage.Errors.Distinct().Select(x => x.ShortText));
							error = "Sell Limits:<br></br>" + string.Join("<br></br>", messageErrors.Where(x => !string.IsNullOrEmpty(x)).Distinct().Select(x => x.Trim()));
						}
						throw new ChannelResponseException(error);
					}
					error += "Not found SuccessType element on message ";
					throw new ChannelResponseException(error);
				}
			}

			bool priceExportChannelResponseOk = true;
			bool priceChannelResponseOkkOk = true;
			OTA_HotelRateAmountNotifRS priceResponseMessage = null;
			List<PriceMessageInformation> priceInformation = new List<PriceMessageInformation>();
			// Prices are sent last and only when all earlier stages were accepted.
			if (priceChannelResponseOk && ReqstrictionsChannelResponseOk && priceSellLimitsChannelResponseOk && pmsDataRateByRoom.Values != null && pmsDataRateByRoom.Values.Any(x => x.Any()))
			{
				CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de  precios para enviar");
				PriceMessageInformation pricesMessage = null;
				foreach (var pricesByRoomGroup in pmsDataRateByRoom.Values.Where(x => x.Any()))
				{
					pricesMessage = new PriceMessageInformation() { PriceMessage = this.CreatePricesMessage(out channelMessageId) };
					pricesMessage.PriceChannelMessage = new ChannelMessage() { ChannelMessageId = channelMessageId, ExportDateUtc = DateTime.UtcNow, MessageIdentifier = ((OTA_HotelRateAmountNotifRQ)pricesMessage.PriceMessage).EchoToken, ExportState = EChannelExportState.Fail };
					priceInformation.Add(pricesMessage);
					List<RateAmountMessage> pricesMessagesBulk = new List<RateAmountMessage>();
					foreach (var pricesIndividualMessages in pricesByRoomGroup.Values.Where(x => x.Any()))
						pricesMessagesBulk.AddRange(pricesIndividualMessages);
					((OTA_HotelRateAmountNotifRQ)pricesMessage.PriceMessage).RateAmountMessages.RateAmountMessage = pricesMessagesBulk.ToArray();
				}
				int auxpointer = 0;
				object request = null;
				CommonTraceLog.GeneralLog.TraceVerbose("prices messages={0}", priceInformation.Count.ToString());
				// priceChannelResponseOkkOk tracks transport for the price stage and
				// priceExportChannelResponseOk tracks acceptance; either one turning false stops
				// the loop.
				while (priceChannelResponseOkkOk && priceExportChannelResponseOk && auxpointer < priceInformation.Count)
				{
					priceResponseMessage = null;
					request = (OTA_HotelRateAmountNotifRQ)priceInformation[auxpointer].PriceMessage;
					this.ExportMessageInformation.MessagesIncluded.Add(priceInformation[auxpointer].PriceChannelMessage);
					priceChannelResponseOkkOk = this.HTTPPost(this.UrlExportHotelPrices, this.PricesTimeOut, request, ChannelComunicationBase.EPostType.RateUpdateRQ, out responseObject, out error, out channelResult);
					if (responseObject != null)
					{
						priceResponseMessage = responseObject as OTA_HotelRateAmountNotifRS;
						errors = responseObject as OTA_ErrorRS;
					}
					// As with sell limits, a Success element alone counts as acceptance.
					priceExportChannelResponseOk = priceResponseMessage != null && priceResponseMessage.Success != null;
					if (priceExportChannelResponseOk)
						priceInformation[auxpointer].PriceChannelMessage.ExportState = EChannelExportState.SendToChannel;
					auxpointer++;
				}
				// Error texts are prefixed with a "Prices:" heading.
				if (!priceExportChannelResponseOk && priceChannelResponseOkkOk)
				{
					if ((priceResponseMessage != null && priceResponseMessage.Errors != null && priceResponseMessage.Errors.Any())
						|| errors != null)
					{
						if (errors != null)
							error += errors.ErrorMessage;
						else
						{
							List<string> messageErrors = new List<string>();
							messageErrors.AddRange(priceResponseMessage.Errors.Distinct().Select(x => x.ShortText));
							error = "Prices:<br></br>" + string.Join("<br></br>", messageErrors.Where(x => !string.IsNullOrEmpty(x)).Distinct().Select(x => x.Trim()));
						}
						throw new ChannelResponseException(error);
					}
					error += "Not found SuccessType element on message ";
					throw new ChannelResponseException(error);
				}
			}
			// externalResponse joins the four acceptance results.
			externalResponse = (priceChannelResponseOk && ReqstrictionsChannelResponseOk && priceSellLimitsChannelResponseOk && priceExportChannelResponseOk);
			// The return value joins the four transport results only.
			paramOk = (availChannelResponseOk && restrictionsChannelResponseOk && sellLimitsChannelResponseOk && priceChannelResponseOkkOk);
			return paramOk;
		}
		#endregion
	}
}
