/*
 * Turns queued PMS availability, restriction and price changes for one hotel into batched
 * availability-and-rate update requests and posts them to the configured endpoint.
 * BuilParticularMessage splits each incoming entry into week-day blocks and merges every day into
 * the shared _exportPMSDataByRoom map, keyed by room type, then rate plan, then date.
 * SendParticularData groups those days into periods, builds update elements per room key and
 * message key, and packs them into requests that are closed once their weight reaches
 * MaxExpediaMessageElementCount. Each request is registered in ExportMessageInformation and
 * ExternalRequestListByIdentifier before CallExternalMethodAsync runs. SendMessageToChannel and
 * AnalizeAvailabilityChannelResponse then sort each reply into errors, communication failures or
 * warnings, and GetErrors summarises them.
 */
namespace ExternalChannel.Business
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Xml;
	using System.Xml.Serialization;
	using System.IO;
	using CommonTraceLog;
	using ExternalChannel.Data;
	using ExternalChannelsCommon;
	using ExpediaMessages2015.AR;
	using WSCloud = WSCloudSupport.WSAlmeVoCloud;

	#region CHN_ExpediaExportPMSData1
	/// <summary>
	/// EXPEDIA implementation class for syncronize the PMS data an send the availability changes to the PMSExport webservice
	/// </summary>
	public class CHN_ExpediaExportPMSData1 : ExportPMSDataGeneral
	{
		/// <summary>
		/// Default timeout getting or sending information from external side
		/// </summary>
		private static int _externalTimeOutDefault = 60000;

		/// <summary>
		/// Fallback maximum stay written into a maxLOS restriction when the day's MaxLOS or
		/// ArrivalMaxLOS is null; AnalyzeIncludeOnAvailStatusMessage applies it, so a max-nights
		/// concept with no value is still sent with this number.
		/// </summary>
		protected const int DEFAULTMAXLOS = 28;

		/// <summary>
		/// Fallback minimum stay written into a minLOS restriction when the day's MinLOS or
		/// ArrivalMinLOS is null, applied in AnalyzeIncludeOnAvailStatusMessage.
		/// </summary>
		protected const int DEFAULTMINLOS = 1;

		/// <summary>
		/// Gets or sets the default timeout to get/send the information to external side
		/// </summary>
		public static int ExternalTimeOutDefault
		{
			get
			{
				return _externalTimeOutDefault;
			}

			set
			{
				// The backing field is static, so assigning here changes the value seen by every
				// instance in the process, not just the current export.
				_externalTimeOutDefault = value;
			}
		}

		/// <summary>
		/// Gets the time out to get or sending information to external side, uses the hotel's timeout, and if theres not a value for this level uses the default value
		/// </summary>
		private int ExternalTimeOut
		{
			// Set once in the constructor from the hotel's AvailabilityTimeOut, or the default
			// configuration's TimeOutExportAvailability when the hotel has none.
			// SendMessageToChannel uses it as the per-call timeout, and GetExternalAsyncTimeout
			// adds the general async margin to it.
			get;
			set;
		}

		/// <summary>
		/// Url Service For Expedia Apis Default
		/// </summary>
		private static string _urlExpediaARDefault = "https://services.expediapartnercentral.com/eqc/ar";

		/// <summary>
		/// Gets or sets default url for get the availability and restrictions information to export to External Channel
		/// </summary>
		public static string URLExpediaARDefault
		{
			get
			{
				return _urlExpediaARDefault;
			}

			set
			{
				// Static like the timeout default, so a new value is shared by all instances.
				_urlExpediaARDefault = value;
			}
		}

		/// <summary>
		/// Gets the current url to get the availability and restrictions information to export to External Channel, by hotel or default
		/// </summary>
		protected string UrlExpediaSendExportData
		{
			// Endpoint for every AvailRateUpdateRQ and for ExportRateFromFile. The constructor
			// takes the hotel's SendAvailability URL when one is present and non-empty, and the
			// default configuration's UrlExportAvailability otherwise.
			get;
			set;
		}

		/// <summary>
		/// Gets max number of Availability that could be send to external channel in each webservice call for send the information
		/// </summary>
		public int MaxExpediaMessageElementCount { get; set; }

		/// <summary>
		/// Gets availability period days count
		/// </summary>
		protected int AvailabilityPeriodDaysCount { get; set; }

		/// <summary>
		/// Gets the max communication retry to send the restrictions to Expedia
		/// </summary>
		public int MaxCommunicationRetry { get; set; }

		/// <summary>
		/// Gets the async quantity that has the hotel or else the default configuration's value for process external data async
		/// </summary>
		private int ExpediaAsyncQuantity { get; set; }

		/// <summary>
		/// Fixed user used for the communication with the external availbility/restrictions service
		/// </summary>
		protected string FixUserComunication { get; set; }

		/// <summary>
		/// Fixed password used for the communication with the external availbility/restrictions service
		/// </summary>
		protected string FixPasswordComunication { get; set; }

		/// <summary>
		/// Gets the user for the communication with the channel
		/// </summary>
		/// <returns>The communication user</returns>
		protected override string GetComunicationUser()
		{
			// CreateAvailRateUpdateMessage reads the credentials through this override and its
			// password counterpart. The constructor fills both from the default configuration
			// only, never from the hotel record.
			return this.FixUserComunication;
		}

		/// <summary>
		/// Gets the password for the communication with the channel
		/// </summary>
		/// <returns>The communication password</returns>
		protected override string GetComunicationPassword()
		{
			return this.FixPasswordComunication;
		}

		/// <summary>
		/// Initializes a new instance of the CHN_ExpediaExportPMSData1 class
		/// </summary>
		/// <param name="hotel">Hotel configurations</param>
		/// <param name="defaultConfigurations">Default configuration</param>
		/// <param name="dateTimeNow">Datetime of export process</param>
		/// <param name="exportRequest">Export request in process</param>
		/// <param name="lblVersion">Version label for checksum header</param>
		/// <param name="version">Version number for checksum header</param>
		public CHN_ExpediaExportPMSData1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
			: base(hotel, dateTimeNow, exportRequest, lblVersion, version)
		{
			// valAux stays empty when the hotel has no specific URLs. TryGetValue sets it to null
			// when the SendAvailability key is missing, so the IsNullOrEmpty test below covers
			// both cases and falls back to the default URL.
			string valAux = string.Empty;
			if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
			{
				hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendAvailability, out valAux);
			}

			this.UrlExpediaSendExportData = !string.IsNullOrEmpty(valAux) ? valAux : defaultConfigurations.UrlExportAvailability;
			// Each setting below uses the hotel's nullable value when set and the default
			// configuration otherwise. For example, a hotel with MaxAvailElementCount null and a
			// default AvailabilityMessageElementCount of 100 closes requests at a weight of 100.
			this.ExternalTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
			this.MaxExpediaMessageElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
			// A positive period day count turns on period splitting in SendParticularData; zero or
			// less leaves exportPeriodList null and keys carry no period part.
			this.AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;
			this.MaxCommunicationRetry = hotel.ExportCommunicationRetry ?? defaultConfigurations.MaxCommunicationRetry;
			// Returned by GetExternalAsyncQuantity, and retries by GetCommunicationRetry, so the
			// base sending loop sees the hotel-or-default choice made here.
			this.ExpediaAsyncQuantity = hotel.ExportExternalAsyncQuantity ?? defaultConfigurations.ThreadExternalAsyncQuantity;
			// Credentials are not read from the hotel, unlike the URL and numeric settings above.
			this.FixUserComunication = defaultConfigurations.FixUserComunication;
			this.FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
		}

		#region Particular implementations

		/// <summary>
		/// Export the Rates from a file, using the request in xml
		/// </summary>
		/// <param name="exportFile">The file with the data</param>
		/// <returns>True if the export succesful, False if the information was sent, but there's an error at the external channel</returns>
		public override bool ExportRateFromFile(string exportFile)
		{
			object responseObj = null;

			string error;
			// Posts the file's contents to the same endpoint as the availability requests, tagged
			// as a RateUpdateRQ. The response object and error text filled by HttpPostFromFile are
			// discarded here; only its boolean result is returned.
			return this.HttpPostFromFile(exportFile, this.UrlExpediaSendExportData, ChannelComunicationBase.EPostType.RateUpdateRQ, out responseObj, out error);
		}

		/// <summary>
		/// Serializes any request object to UTF-8 XML through the ToXml extension. The post type is
		/// not consulted, so every request type is written the same way.
		/// </summary>
		protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
		{
			string requestMessage = string.Empty;
			requestMessage = requestObj.ToXml(Encoding.UTF8);
			return requestMessage;
		}

		/// <summary>
		/// Turns a raw XML reply into an AvailRateUpdateRS only when the post type is
		/// AvailRateUpdateRQ. Any other post type, or a null or empty reply, returns null.
		/// </summary>
		protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
		{
			object responseMessage = null;

			XmlSerializer xmlRetrieveReservationSerializer = null;

			if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
			{
				xmlRetrieveReservationSerializer = new XmlSerializer(typeof(ExpediaMessages2015.AR.AvailRateUpdateRS));
			}

			UTF8Encoding enc = new UTF8Encoding();

			if (xmlRetrieveReservationSerializer != null && !string.IsNullOrEmpty(responseObj))
			{
				// The text is re-encoded as UTF-8 bytes so the serializer can read it from a
				// stream. XmlSerializer.Deserialize throws InvalidOperationException when the text
				// does not match the AvailRateUpdateRS shape.
				MemoryStream ms = new MemoryStream(enc.GetBytes(responseObj));
				XmlTextWriter xw = new XmlTextWriter(ms, Encoding.UTF8);
				responseMessage = xmlRetrieveReservationSerializer.Deserialize(ms);
			}

			return responseMessage;
		}

		/// <summary>
		/// Valid entity concepts for export process from concret channel export data class implementation
		/// </summary>
		/// <param name="pmsDataInfo">PMSDataInfo for valid export concept</param>
		/// <returns>True if export concept is valid for export process, else False</returns>
		protected override bool ValidExportConceptByChannel(PMSDataInfo pmsDataInfo)
		{
			// Only availability, restriction and price entries pass. BuilParticularMessage skips
			// every other element type before touching _exportPMSDataByRoom, so such entries never
			// reach a request.
			return (pmsDataInfo.ElemenType == EExportElementType.Availability || pmsDataInfo.ElemenType == EExportElementType.Restrictions) || pmsDataInfo.ElemenType == EExportElementType.Prices;
		}

		/// <summary>
		/// Get price key from concret channel pmsdata
		/// </summary>
		/// <param name="pmsData">PMSData for process</param>
		protected override string GetPriceKey(PMSData pmsData)
		{
			// PerGuest hotels key prices with persons, so each occupancy is kept apart; PerDay and
			// any other price type use the key without persons. This must agree with
			// AnalizePriceResponseWithPersons and ParticularGetGuestCount, which branch on the
			// same setting.
			if (_hotel.ExportPriceType == EExpediaExportPriceType.PerGuest)
				return this.GetPriceKeyWithPersons(pmsData);
			else
				return this.GetPriceKeyWithoutPersons(pmsData);
		}

		/// <summary>
		/// Gets if in concret channel from analitch the price response with persons or without persons
		/// </summary>
		protected override bool AnalizePriceResponseWithPersons()
		{
			return _hotel.ExportPriceType == EExpediaExportPriceType.PerGuest;
		}

		/// <summary>
		/// Particular implementation for get guest count by occupancy
		/// </summary>
		protected override object ParticularGetGuestCount(PMSData pmsData)
		{
			// PerDay hotels get only the IsPerRoom flag and no adult breakdown. This matches the
			// PerDay branch of the RPRates case in AnalyzeIncludeOnAvailStatusMessage, which takes
			// the price marked IsPerRoom.
			if (_hotel.ExportPriceType == EExpediaExportPriceType.PerDay)
			{
				DralaTec.GuestCountType perRoomGuestCount = new DralaTec.GuestCountType();
				perRoomGuestCount.IsPerRoomSpecified = true;
				perRoomGuestCount.IsPerRoom = true;
				return perRoomGuestCount;
			}

			// Stays null, meaning no guest counts, unless the entry has price requirements and a
			// usable adult range, so callers must accept a null result.
			DralaTec.GuestCountType guestCounts = null;
			if (pmsData.HasExportPriceRequirements)
			{
				List<DralaTec.GuestCountTypeGuestCount> guestsByType = new List<DralaTec.GuestCountTypeGuestCount>();

				// The adult range is usable when MaxAdults is positive and MinAdults is absent or
				// between 1 and MaxAdults. For example, MinAdults 3 with MaxAdults 2, or MaxAdults
				// 0, produces no guest counts.
				if (pmsData.MaxAdults.HasValue && pmsData.MaxAdults.Value > 0 && (!pmsData.MinAdults.HasValue || (pmsData.MinAdults.HasValue && pmsData.MinAdults.Value > 0 && pmsData.MinAdults.Value <= pmsData.MaxAdults.Value)))
				{
					// A missing MinAdults starts at one adult. Example: MinAdults 2, MaxAdults 4
					// and ExtraAdults true give counts 2, 3 and 4 from the loop, then 5 for the
					// extra adult, all with the same age-qualifying code.
					int adultCounter = pmsData.MinAdults ?? 1;

					while (adultCounter <= pmsData.MaxAdults.Value)
					{
						guestsByType.Add(new DralaTec.GuestCountTypeGuestCount { AgeQualifyingCode = "10", Count = adultCounter });

						adultCounter++;
					}

					// After the loop adultCounter equals MaxAdults + 1, so the extra entry asks
					// for one adult beyond the stated maximum.
					if (pmsData.ExtraAdults.HasValue && pmsData.ExtraAdults.Value)
					{
						guestsByType.Add(new DralaTec.GuestCountTypeGuestCount { AgeQualifyingCode = "10", Count = adultCounter });
					}

					if (guestsByType.Any())
					{
						guestCounts = new DralaTec.GuestCountType();

						guestCounts.GuestCount = guestsByType.ToArray();
					}
				}
			}

			return guestCounts;
		}

		/// <summary>
		/// Implementation for build the particular message
		/// </summary>
		/// <param name="pmsData">The particular info</param>
		protected override void BuilParticularMessage(PMSDataInfo pmsData)
		{
			// Normalises one entry into blocks whose WeekDays has all seven days set, then merges
			// each day of each block into _exportPMSDataByRoom. An entry whose pattern already has
			// all seven days set is used as it is, without cloning.
			List<PMSDataInfo> weekDaysPMSDataInfoList = new List<PMSDataInfo>();
			if (pmsData.WeekDays == "1111111")
			{
				weekDaysPMSDataInfoList.Add(pmsData);
			}
			else
			{
				// WeekDays is indexed by (int)DayOfWeek, so position 0 is Sunday and 6 is
				// Saturday. The loop walks each date and starts a new cloned block whenever the
				// day's validity flips, and only blocks of valid days are kept. Example: pattern
				// 0111110 over a Monday-to-Sunday range gives one block, Monday to Friday; the
				// Saturday-Sunday run is invalid and dropped.
				PMSDataInfo weekDayAgrupatedPMSDataInfo = null;
				bool weekDayValidInAgrupatedInfo = false;
				bool weekDayValidInCurrentWeekDay = false;
				for (DateTime calculatedDay = pmsData.FromDate.Date; calculatedDay <= pmsData.ToDate.Date; calculatedDay = calculatedDay.AddDays(1))
				{
					weekDayValidInCurrentWeekDay = pmsData.WeekDays[(int)calculatedDay.DayOfWeek] == '1';
					if (weekDayAgrupatedPMSDataInfo == null)
					{
						// The clone keeps every other field of the source entry. Only WeekDays,
						// FromDate and later ToDate are rewritten, so each block reads as a
						// continuous daily range.
						weekDayAgrupatedPMSDataInfo = pmsData.Clone() as PMSDataInfo;
						weekDayAgrupatedPMSDataInfo.WeekDays = "1111111";
						weekDayAgrupatedPMSDataInfo.FromDate = calculatedDay.Date;
						weekDayValidInAgrupatedInfo = pmsData.WeekDays[(int)calculatedDay.DayOfWeek] == '1';
					}
					else
					{
						if (weekDayValidInAgrupatedInfo != weekDayValidInCurrentWeekDay)
						{
							// A valid block ends on the day before the flip; an invalid block is
							// dropped without being added.
							if (weekDayValidInAgrupatedInfo)
							{
								weekDayAgrupatedPMSDataInfo.ToDate = calculatedDay.AddDays(-1);
								weekDaysPMSDataInfoList.Add(weekDayAgrupatedPMSDataInfo);
							}
							weekDayAgrupatedPMSDataInfo = pmsData.Clone() as PMSDataInfo;
							weekDayAgrupatedPMSDataInfo.WeekDays = "1111111";
							weekDayAgrupatedPMSDataInfo.FromDate = calculatedDay.Date;
							weekDayValidInAgrupatedInfo = pmsData.WeekDays[(int)calculatedDay.DayOfWeek] == '1';
						}
					}
				}

				// Closes the last open block at the entry's ToDate, but only if it is a valid
				// block. A range in which no listed weekday falls yields an empty list, and
				// nothing is merged or queued.
				if ((weekDayAgrupatedPMSDataInfo != null) & weekDayValidInAgrupatedInfo)
				{
					weekDayAgrupatedPMSDataInfo.ToDate = pmsData.ToDate.Date;
					weekDaysPMSDataInfoList.Add(weekDayAgrupatedPMSDataInfo);
				}
			}

			ExportData roomTypeData = null;
			ExportPMSInfo chPMSInfo = null;
			Dictionary<System.DateTime, ExportPMSInfo> exportPMSInfoByRoomRate = null;
			int quantity;
			int countAux;
			foreach (PMSDataInfo chPMSAuxiliar in weekDaysPMSDataInfoList)
			{
				// Blocks are clones and keep the source's element type, so the channel filter
				// gives the same answer for every block of one entry.
				if (!this.ValidExportConceptByChannel(chPMSAuxiliar))
				{
					continue;
				}

				// Room-type buckets are created on first use, keyed by ChannelRoomTypeCode as
				// given, so all entries for the same room share one ExportData.
				this._exportPMSDataByRoom.TryGetValue(chPMSAuxiliar.ChannelRoomTypeCode, out roomTypeData);
				if (roomTypeData == null)
				{
					roomTypeData = new ExportData();
					this._exportPMSDataByRoom.Add(chPMSAuxiliar.ChannelRoomTypeCode, roomTypeData);
				}


				// Entries without a rate plan go into RoomData, which SendParticularData reads for
				// inventory. Availability entries land there once OptimizePMSDataInformation has
				// blanked their rate plan code. Entries with a rate plan go into a per-rate-plan
				// date map in RoomRateData, which feeds the restriction and rate elements.
				if (string.IsNullOrEmpty(chPMSAuxiliar.ChannelRatePlanCode))
				{
					exportPMSInfoByRoomRate = roomTypeData.RoomData;
				}
				else
				{
					roomTypeData.RoomRateData.TryGetValue(chPMSAuxiliar.ChannelRatePlanCode, out exportPMSInfoByRoomRate);
					if (exportPMSInfoByRoomRate == null)
					{
						exportPMSInfoByRoomRate = new Dictionary<System.DateTime, ExportPMSInfo>();
						roomTypeData.RoomRateData.Add(chPMSAuxiliar.ChannelRatePlanCode, exportPMSInfoByRoomRate);
					}
				}

				// Each day of the block gets one ExportPMSInfo, created the first time the day is
				// seen, so several entries for the same room, rate plan and date merge into a
				// single object.
				for (DateTime pmsDate = chPMSAuxiliar.FromDate.Date; pmsDate <= chPMSAuxiliar.ToDate.Date; pmsDate = pmsDate.AddDays(1))
				{
					exportPMSInfoByRoomRate.TryGetValue(pmsDate, out chPMSInfo);
					if (chPMSInfo == null)
					{
						chPMSInfo = this.CreateExportPMSInfo(pmsDate, chPMSAuxiliar);
						exportPMSInfoByRoomRate.Add(pmsDate, chPMSInfo);
					}

					// Availability keeps the lowest quantity seen for the day. If one entry
					// reports 5 and a later one 3, the day ends at 3, and a later 7 leaves it at
					// 3. int.Parse throws if TransformAvailabilityValue returns a non-numeric
					// string.
					if (this.ExportAvailabilityConceptByChannel(chPMSAuxiliar))
					{
						quantity = int.Parse(this.TransformAvailabilityValue(chPMSAuxiliar.ValuePMS, out countAux));
						if (!chPMSInfo.Availability.HasValue || quantity < chPMSInfo.Availability.GetValueOrDefault())
							chPMSInfo.Availability = quantity;
					}
					else if (this.ExportRestrictionsConceptByChannel(chPMSAuxiliar))
					{
						// Length-of-stay values are updated before the closed flags, through
						// ProcessLOSRestrictions and ProcessCloseRestrictions on the same day
						// object.
						ProcessLOSRestrictions(chPMSInfo, chPMSAuxiliar);
						ProcessCloseRestrictions(chPMSInfo, chPMSAuxiliar);
					}
					else if (this.ExportPricesConceptByChannel(chPMSAuxiliar))
					{
						// The first price for a day is kept. For PerGuest hotels a later entry
						// replaces it only when its MaxAdults is higher than the stored one: with
						// 2 stored, an incoming 3 replaces the whole price set and an incoming 2
						// is ignored. Tax flags, currency, action and occupancy limits are copied
						// together, so they always describe the stored price list.
						if ((chPMSInfo.Price == null || !chPMSInfo.Price.Any()) || (_hotel.ExportPriceType == EExpediaExportPriceType.PerGuest && chPMSAuxiliar.MaxAdults.HasValue && chPMSAuxiliar.MaxAdults.Value > chPMSInfo.MaxAdults.GetValueOrDefault()))
						{							
							chPMSInfo.Price = chPMSAuxiliar.ListOccupancyPrice;
							chPMSInfo.TaxIncluded = chPMSAuxiliar.PMSTaxIncluded;
							chPMSInfo.FixedTaxIncluded = chPMSAuxiliar.PMSFixedTaxIncluded;
							chPMSInfo.Currency = chPMSAuxiliar.ChannelCurrencyCode;
							chPMSInfo.ExportElementAction = chPMSAuxiliar.ExportElementAction;

							chPMSInfo.MinAdults = chPMSAuxiliar.MinAdults;
							chPMSInfo.MaxAdults = chPMSAuxiliar.MaxAdults;
							chPMSInfo.MinChilds = chPMSAuxiliar.MinChilds;
							chPMSInfo.MaxChilds = chPMSAuxiliar.MaxChilds;
							chPMSInfo.ExtraAdults = chPMSAuxiliar.ExtraAdults;
							chPMSInfo.ExtraChilds = chPMSAuxiliar.ExtraChilds;
						}
					}
				}

				// One DataToExport record is added per kept block, so an entry split into three
				// week-day blocks yields three records, each pointing at its clone.
				this.DataToExport.Add(new ChannelDataToExport { ElemenType = chPMSAuxiliar.ElemenType, ParticularElementMessage = chPMSAuxiliar });
			}
		}

		/// <summary>
		/// Gets the particular implementation for the LOS
		/// </summary>
		/// <param name="elementType">Element type that we need the restriction candidates</param>
		/// <returns>The Restriction Candidates particular for this implementation for NH Interface</returns>
		protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
		{
			// Lists which length-of-stay kinds to request for the hotel's LOS basis. Restrictions
			// asks for both minimum and maximum, and a specific Arrival or StayThrough element
			// asks for just that one. ArrivalDateBased is true on the arrival basis and false on
			// the stay-through basis. An element type that does not match the hotel's basis
			// returns an empty candidate array rather than null.
			DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates restrictionCandidates = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
			List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthOfStayCandidateList = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
			if (_hotel.ExportLOSType == EExpediaExportLOSType.Arrival)
			{
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
				{
					lengthOfStayCandidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
				}
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
				{
					lengthOfStayCandidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
				}
			}
			else if (_hotel.ExportLOSType == EExpediaExportLOSType.StayThrough)
			{
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMinLOS)
				{
					lengthOfStayCandidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = false });
				}
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMaxLOS)
				{
					lengthOfStayCandidateList.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = false });
				}
			}

			restrictionCandidates.LengthOfStayCandidate = lengthOfStayCandidateList.ToArray();

			return restrictionCandidates;
		}

		/// <summary>
		/// Gets the particular implementation for the LOS
		/// </summary>
		/// <param name="elementType">Element type that we need the restriction candidates</param>
		/// <returns>The Restriction Candidates particular for this implementation for CLOUD Interface</returns>
		protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
		{
			// Same selection as the NH-interface variant, built with the cloud service's generated
			// types; the three candidate builders differ only in those types and must be kept in
			// step.
			WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates restrictionCandidates = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
			List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthOfStayCandidateList = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
			if (_hotel.ExportLOSType == EExpediaExportLOSType.Arrival)
			{
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
				{
					lengthOfStayCandidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
				}
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
				{
					lengthOfStayCandidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
				}
			}
			else if (_hotel.ExportLOSType == EExpediaExportLOSType.StayThrough)
			{
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMinLOS)
				{
					lengthOfStayCandidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = false });
				}
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMaxLOS)
				{
					lengthOfStayCandidateList.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = false });
				}
			}

			restrictionCandidates.LengthOfStayCandidate = lengthOfStayCandidateList.ToArray();

			return restrictionCandidates;
		}

		/// <summary>
		/// Gets the particular implementation for the LOS
		/// </summary>
		/// <param name="elementType">Element type that we need the restriction candidates</param>
		/// <returns>The Restriction Candidates particular for this implementation for HTML5 Interface</returns>
		protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
		{
			// Same selection again for the HTML5 models, so a change to the rules above must be
			// repeated here.
			WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates restrictionCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
			List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthOfStayCandidateList = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
			if (_hotel.ExportLOSType == EExpediaExportLOSType.Arrival)
			{
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
				{
					lengthOfStayCandidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
				}
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
				{
					lengthOfStayCandidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
				}
			}
			else if (_hotel.ExportLOSType == EExpediaExportLOSType.StayThrough)
			{
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMinLOS)
				{
					lengthOfStayCandidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = false });
				}
				if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMaxLOS)
				{
					lengthOfStayCandidateList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = false });
				}
			}

			restrictionCandidates.LengthOfStayCandidate = lengthOfStayCandidateList.ToArray();

			return restrictionCandidates;
		}

		/// <summary>
		/// Saves in Queue the Close restritions that have to be delete for all the period
		/// </summary>
		/// <param name="elementType">Element type that we need to delete</param>
		/// <param name="pmsDataIdentifier">PMSData identifier</param>
		/// <param name="pmsFromDate">PMSData from date</param>
		/// <param name="pmsToDate">PMSData to date</param>
		/// <param name="pmsRoomTypeCode">PMSData channel room code</param>
		/// <param name="pmsOperatorCode">PMSData operator code</param>
		/// <param name="pmsAllotmentCode">PMSData allotment code</param>
		/// <param name="pmsVirtualAvailabilityProjectionCode">PMSData virtual availability code</param>
		/// <param name="pmsPriceRateCode">PMSData channel rate code</param>
		/// <param name="pmsPackageCode">PMSData channel package code</param>
		/// <param name="pmsRatePlanCode">PMSData channel rate plan code</param>
		/// <param name="pmsCurrencyCode">PMSData channel currency code</param>
		/// <param name="pmsEntityCode">PMSData channel entity code</param>
		/// <param name="pmsAgencyCode">PMSData channel agency code</param>
		/// <param name="weekDays">PMSData weekdays</param>
		/// <param name="availStatusMessageLengthsOfStay">The NH RS</param>
		protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
		{
			// Queues an entry whose value is DELETELENGTHOFSTAY for each length-of-stay kind
			// missing from the PMS response. It only acts when the response's ArrivalDateBased
			// flag matches the hotel's LOS basis. Restrictions checks both minimum and maximum,
			// while a specific element type checks only its own.
			List<PMSDataInfo> chPMSInfo = new List<PMSDataInfo>();

			if (_hotel.ExportLOSType == EExpediaExportLOSType.StayThrough)
			{
				if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
				{
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMinLOS)
					{
						// A null LengthOfStay list counts as missing both kinds. Example: for
						// element Restrictions, a stay-through response holding only a MaxLOS
						// entry queues one RPMinNights delete entry and no RPMaxNights one.
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
						{
							// Currency and the trailing fields are passed as null or empty. The
							// entries are Restrictions elements stamped with DateTimeNow and
							// appended through AddRangeSafe to the shared PMSDataInformation list.
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMaxLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
				}
			}

			// The arrival branch mirrors the stay-through one but produces RPArriveMaxNights and
			// RPArriveMinNights entries, checking the maximum first.
			if (_hotel.ExportLOSType == EExpediaExportLOSType.Arrival)
			{
				if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
				{
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
				}
			}
		}

		/// <summary>
		/// Saves in Queue the Close restritions that have to be delete for all the period
		/// </summary>
		/// <param name="elementType">Element type that we need to delete</param>
		/// <param name="pmsDataIdentifier">PMSData identifier</param>
		/// <param name="pmsFromDate">PMSData from date</param>
		/// <param name="pmsToDate">PMSData to date</param>
		/// <param name="pmsRoomTypeCode">PMSData channel room code</param>
		/// <param name="pmsOperatorCode">PMSData operator code</param>
		/// <param name="pmsAllotmentCode">PMSData allotment code</param>
		/// <param name="pmsVirtualAvailabilityProjectionCode">PMSData virtual availability code</param>
		/// <param name="pmsPriceRateCode">PMSData channel rate code</param>
		/// <param name="pmsPackageCode">PMSData channel package code</param>
		/// <param name="pmsRatePlanCode">PMSData channel rate plan code</param>
		/// <param name="pmsCurrencyCode">PMSData channel currency code</param>
		/// <param name="pmsEntityCode">PMSData channel entity code</param>
		/// <param name="pmsAgencyCode">PMSData channel agency code</param>
		/// <param name="weekDays">PMSData weekdays</param>
		/// <param name="availStatusMessageLengthsOfStay">The HTML5 RS</param>
		protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
		{
			// Same rules as the NH-interface variant, for the HTML5 models. Their min-max enum is
			// tested with Item10 where the other variants test MinLOS, and with Item11 where they
			// test MaxLOS.
			List<PMSDataInfo> chPMSInfo = new List<PMSDataInfo>();
			if (_hotel.ExportLOSType == EExpediaExportLOSType.StayThrough)
			{
				if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
				{
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMinLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Item10))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
								string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMaxLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Item11))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
								string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
				}
			}

			if (_hotel.ExportLOSType == EExpediaExportLOSType.Arrival)
			{
				if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
				{
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Item11))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
								string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.Item10))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY,
								string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
				}
			}
		}

		/// <summary>
		/// Saves in Queue the Close restritions that have to be delete for all the period
		/// </summary>
		/// <param name="elementType">Element type that we need to delete</param>
		/// <param name="pmsDataIdentifier">PMSData identifier</param>
		/// <param name="pmsFromDate">PMSData from date</param>
		/// <param name="pmsToDate">PMSData to date</param>
		/// <param name="pmsRoomTypeCode">PMSData channel room code</param>
		/// <param name="pmsOperatorCode">PMSData operator code</param>
		/// <param name="pmsAllotmentCode">PMSData allotment code</param>
		/// <param name="pmsVirtualAvailabilityProjectionCode">PMSData virtual availability code</param>
		/// <param name="pmsPriceRateCode">PMSData channel rate code</param>
		/// <param name="pmsPackageCode">PMSData channel package code</param>
		/// <param name="pmsRatePlanCode">PMSData channel rate plan code</param>
		/// <param name="pmsCurrencyCode">PMSData channel currency code</param>
		/// <param name="pmsEntityCode">PMSData channel entity code</param>
		/// <param name="pmsAgencyCode">PMSData channel agency code</param>
		/// <param name="weekDays">PMSData weekdays</param>
		/// <param name="availStatusMessageLengthsOfStay">The Cloud RS</param>
		protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
		{
			// Same rules as the NH-interface variant, for the cloud service types; the three
			// delete-queueing overrides must stay in step.
			List<PMSDataInfo> chPMSInfo = new List<PMSDataInfo>();

			if (_hotel.ExportLOSType == EExpediaExportLOSType.StayThrough)
			{
				if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
				{
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMinLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.StayThroughMaxLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
				}
			}

			if (_hotel.ExportLOSType == EExpediaExportLOSType.Arrival)
			{
				if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
				{
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMaxLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
					if (elementType == ExternalChannel.Data.EExportElementType.Restrictions || elementType == ExternalChannel.Data.EExportElementType.ArrivalMinLOS)
					{
						if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
						{
							chPMSInfo = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							this.PMSDataInformation.AddRangeSafe(chPMSInfo);
						}
					}
				}
			}
		}

		/// <summary>
		/// Optimize the PMSDataInformation, this method does that after add the availability/restrictions/prices
		/// </summary>
		protected override void OptimizePMSDataInformation()
		{
			// Removes duplicate availability entries and leaves restriction and price entries
			// untouched, then replaces PMSDataInformation with the result. The new order is
			// availability first, then restrictions, then prices, and entries of any other element
			// type are not carried over.
			List<PMSDataInfo> listOptimized = new List<PMSDataInfo>();

			listOptimized.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == ExternalChannel.Data.EExportElementType.Availability));
			Dictionary<string, PMSDataInfo> pmsDataToSendByKey = new Dictionary<string, PMSDataInfo>();
			string filterKeyPMSInformation = string.Empty;
			List<PMSDataInfo> optimizedItems = new List<PMSDataInfo>();
			foreach (PMSDataInfo chPMSInfo in listOptimized)
			{
				// The rate plan code is blanked on every availability entry, including those later
				// dropped as duplicates. These are the same objects held in PMSDataInformation, so
				// the change is visible to every later reader.
				chPMSInfo.ChannelRatePlanCode = string.Empty;

				// The key joins room, rate plan (always _ after the line above), from and to
				// timestamps, value and WeekDay with |, using _ for empty parts. Two entries for
				// room R1 over the same days with value 4 collide and only the first is kept; if
				// one has value 5 instead, both are kept.
				filterKeyPMSInformation = (!string.IsNullOrEmpty(chPMSInfo.ChannelRoomTypeCode) ? chPMSInfo.ChannelRoomTypeCode : "_") + "|";
				filterKeyPMSInformation += (!string.IsNullOrEmpty(chPMSInfo.ChannelRatePlanCode) ? chPMSInfo.ChannelRatePlanCode : "_") + "|";
				filterKeyPMSInformation += chPMSInfo.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|";
				filterKeyPMSInformation += chPMSInfo.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|";
				filterKeyPMSInformation += (!string.IsNullOrEmpty(chPMSInfo.ValuePMS) ? chPMSInfo.ValuePMS : "_") + "|";
				filterKeyPMSInformation += chPMSInfo.WeekDay;

				// The first occurrence wins, and surviving availability entries keep their
				// original relative order.
				if (!pmsDataToSendByKey.ContainsKey(filterKeyPMSInformation))
				{
					pmsDataToSendByKey.Add(filterKeyPMSInformation, chPMSInfo);
					optimizedItems.Add(chPMSInfo);
				}
			}

			optimizedItems.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == ExternalChannel.Data.EExportElementType.Restrictions));
			optimizedItems.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == ExternalChannel.Data.EExportElementType.Prices));

			// The rebuilt list replaces the shared one through AssignSafe, so callers reading
			// PMSDataInformation afterwards see only the deduplicated set.
			this.PMSDataInformation.AssignSafe(optimizedItems);
		}
		#endregion

		/// <summary>
		/// Find all the data that have been changed in PMS
		/// </summary>
		protected override void FindPMSDataToExport()
		{
			// This channel adds no change detection of its own; the finder called here decides
			// what reaches PMSDataInformation.
			this.FindAlmeVoDataToExport();
		}

		/// <summary>
		/// Create Generic Inventory
		/// </summary>
		/// <param name="chPMSInfo">Export PMS Info</param>
		/// <returns>Request with Inventory</returns>
		private ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate CreateGenericInventory(ExportPMSInfo chPMSInfo)
		{
			// Builds one update element covering the entry's date range, cut to whole days.
			// FromDate and ToDate must have values or .Value throws. A room type with inventory is
			// added only when Room is set, and flexibleAllocation is Availability, or 0 when that
			// is null.
			ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate genericAvailRatesNotifRQChannelRates = new ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate();
			genericAvailRatesNotifRQChannelRates.DateRange = new ExpediaMessages2015.AR.DateRangeType[1];
			genericAvailRatesNotifRQChannelRates.DateRange[0] = new ExpediaMessages2015.AR.DateRangeType();
			genericAvailRatesNotifRQChannelRates.DateRange[0].from = chPMSInfo.FromDate.Value.Date;
			genericAvailRatesNotifRQChannelRates.DateRange[0].to = chPMSInfo.ToDate.Value.Date;
			if (!string.IsNullOrEmpty(chPMSInfo.Room))
			{
				genericAvailRatesNotifRQChannelRates.RoomType = new ExpediaMessages2015.AR.RoomTypeType[1];
				genericAvailRatesNotifRQChannelRates.RoomType[0] = new ExpediaMessages2015.AR.RoomTypeType();
				genericAvailRatesNotifRQChannelRates.RoomType[0].id = chPMSInfo.Room;
				genericAvailRatesNotifRQChannelRates.RoomType[0].Inventory = new ExpediaMessages2015.AR.RoomTypeTypeInventory() { flexibleAllocationSpecified = true, flexibleAllocation = chPMSInfo.Availability.GetValueOrDefault() };
			}
			return genericAvailRatesNotifRQChannelRates;
		}

		/// <summary>
		/// Include Availability Periods with quantity
		/// </summary>
		/// <param name="quantityByPeriod">Quantities by period</param>
		/// <param name="inventoriesByRoom">Inventories with Availability ordered by Room</param>
		/// <param name="exportPeriodList">The Export Period List</param>
		private void IncludeAvailabilityPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string, List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>>> inventoriesByRoom, List<ExportPeriodDefinition> exportPeriodList)
		{
			// Each period entry becomes its own element, appended to the list under its room key
			// and then its AvailStatusMessageKey. Unlike the restriction path, nothing is merged
			// here, so ten periods of one room give ten elements in the same list.
			Dictionary<string, List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>> inventoriesByRoomByKey = null;
			List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate> inventoriesByKey = null;
			ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate genericAvailRatesNotifRQChannelRates = null;
			string strKey = string.Empty;

			foreach (ExportPMSInfo quantityInfo in quantityByPeriod)
			{
				// With period splitting on, the room key gains the key of the export period that
				// holds FromDate. Elements from different periods then fall into different outer
				// groups, and SendParticularData packs each outer group into separate requests.
				strKey = quantityInfo.AvailStatusRoomKey;
				if (exportPeriodList != null)
					strKey = quantityInfo.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, quantityInfo.FromDate.Value);

				inventoriesByRoom.TryGetValue(strKey, out inventoriesByRoomByKey);
				if (inventoriesByRoomByKey == null)
				{
					inventoriesByRoomByKey = new Dictionary<string, List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>>();
					inventoriesByRoom.Add(strKey, inventoriesByRoomByKey);
				}

				inventoriesByRoomByKey.TryGetValue(quantityInfo.AvailStatusMessageKey, out inventoriesByKey);
				if (inventoriesByKey == null)
				{
					inventoriesByKey = new List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>();
					inventoriesByRoomByKey.Add(quantityInfo.AvailStatusMessageKey, inventoriesByKey);
				}

				// Every inventory element is freshly built, so later restriction or rate writes
				// never touch it through this list.
				genericAvailRatesNotifRQChannelRates = this.CreateGenericInventory(quantityInfo);

				inventoriesByKey.Add(genericAvailRatesNotifRQChannelRates);
			}
		}

		/// <summary>
		/// Create Generic AvailStatusMessage with Restrictions
		/// </summary>
		/// <param name="chPMSInfo">Export PMS Info</param>
		/// <returns>Request with Type restrictions</returns>
		private ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate CreateGenericAvailStatusMessageType(ExportPMSInfo chPMSInfo)
		{
			// Builds the shell that restriction and rate values are written into: one date range
			// and, when Room is set, one room type, plus one rate plan when Rate is also set.
			// AnalyzeIncludeOnAvailStatusMessage indexes RoomType[0].RatePlan[0] directly, so it
			// assumes both codes are present.
			ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate genericAvailRatesNotifRQChannelRates = new ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate();
			genericAvailRatesNotifRQChannelRates.DateRange = new ExpediaMessages2015.AR.DateRangeType[1];
			genericAvailRatesNotifRQChannelRates.DateRange[0] = new ExpediaMessages2015.AR.DateRangeType();
			genericAvailRatesNotifRQChannelRates.DateRange[0].from = chPMSInfo.FromDate.Value.Date;
			genericAvailRatesNotifRQChannelRates.DateRange[0].to = chPMSInfo.ToDate.Value.Date;
			if (!string.IsNullOrEmpty(chPMSInfo.Room))
			{
				genericAvailRatesNotifRQChannelRates.RoomType = new ExpediaMessages2015.AR.RoomTypeType[1];
				genericAvailRatesNotifRQChannelRates.RoomType[0] = new ExpediaMessages2015.AR.RoomTypeType { id = chPMSInfo.Room };
				if (!string.IsNullOrEmpty(chPMSInfo.Rate))
				{
					genericAvailRatesNotifRQChannelRates.RoomType[0].RatePlan = new ExpediaMessages2015.AR.RoomTypeTypeRatePlan[1];
					genericAvailRatesNotifRQChannelRates.RoomType[0].RatePlan[0] = new ExpediaMessages2015.AR.RoomTypeTypeRatePlan { id = chPMSInfo.Rate };
				}
			}
			return genericAvailRatesNotifRQChannelRates;
		}

		/// <summary>
		/// Analyze concret availability to include in AvailStatusMessage
		/// </summary>
		/// <param name="elementPMSByPeriod">List of available PMSInfo by date Room rate</param>
		/// <param name="exportPeriodList">The Export Period List</param>
		/// <param name="availStatusMessagesByRoom">List of available AvailStatusMessage ordered by Room</param>
		/// <param name="exportConcept">Export Concept</param>
		private void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>>> availStatusMessagesByRoom, EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
		{
			// Folds one concept at a time into a single element per room key and message key. The
			// first call for a key creates the element, and later calls for other concepts
			// (closed, arrival or departure closed, stay limits, rates) write into that same
			// element. SendParticularData calls it once per concept for each rate plan.
			Dictionary<string, List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>> availStatusMessagesByRoomRate = null;
			List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate> availStatusMessagesByKey = null;
			ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate availStatusMessage = null;
			string strKey = string.Empty;

			foreach (ExportPMSInfo chPMSInfo in elementPMSByPeriod)
			{
				strKey = chPMSInfo.AvailStatusRoomKey;
				if (exportPeriodList != null)
					strKey = chPMSInfo.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, chPMSInfo.FromDate.Value);

				// Outer and inner containers are created on first use, just as
				// IncludeAvailabilityPeriods does, and both write into the same availMessageList.
				availStatusMessagesByRoom.TryGetValue(strKey, out availStatusMessagesByRoomRate);
				if (availStatusMessagesByRoomRate == null)
				{
					availStatusMessagesByRoomRate = new Dictionary<string, List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>>();
					availStatusMessagesByRoom.Add(strKey, availStatusMessagesByRoomRate);
				}

				availStatusMessagesByRoomRate.TryGetValue(chPMSInfo.AvailStatusMessageKey, out availStatusMessagesByKey);
				if (availStatusMessagesByKey == null)
				{
					availStatusMessagesByKey = new List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>();
					availStatusMessagesByRoomRate.Add(chPMSInfo.AvailStatusMessageKey, availStatusMessagesByKey);
				}

				availStatusMessage = null;

				// Only the first element of the list is reused, so this method never adds a second
				// element under the same key.
				if (availStatusMessagesByKey != null && availStatusMessagesByKey.Any())
					availStatusMessage = availStatusMessagesByKey[0];

				if (availStatusMessage == null)
				{
					availStatusMessage = this.CreateGenericAvailStatusMessageType(chPMSInfo);

					availStatusMessagesByKey.Add(availStatusMessage);
				}

				switch (exportConcept)
				{
					case EDataUpdateType.RPArriveClosed:
					case EDataUpdateType.RPDepartureClosed:
					case EDataUpdateType.RPArriveMinNights:
					case EDataUpdateType.RPArriveMaxNights:
					case EDataUpdateType.RPMinNights:
					case EDataUpdateType.RPMaxNights:
						// The restrictions block is created only when a restriction concept
						// arrives, so an element with only rates or only a closed flag carries no
						// Restrictions node.
						if (availStatusMessage.RoomType[0].RatePlan[0].Restrictions == null)
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions = new ExpediaMessages2015.AR.RatePlanTypeRestrictions();

						// Closed to arrival and closed to departure are written only when the day
						// has a value. The stay-limit concepts always write, falling back to
						// DEFAULTMINLOS or DEFAULTMAXLOS; for example, RPMaxNights with MaxLOS
						// null sends maxLOS 28.
						if (exportConcept == EDataUpdateType.RPArriveClosed && chPMSInfo.CloseArrival.HasValue)
						{
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.closedToArrivalSpecified = true;
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.closedToArrival = chPMSInfo.CloseArrival.Value;
						}
						else if (exportConcept == EDataUpdateType.RPDepartureClosed && chPMSInfo.CloseDeparture.HasValue)
						{
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.closedToDepartureSpecified = true;
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.closedToDeparture = chPMSInfo.CloseDeparture.Value;
						}
						else if (exportConcept == EDataUpdateType.RPMinNights)
						{
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.minLOSSpecified = true;
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.minLOS = chPMSInfo.MinLOS ?? DEFAULTMINLOS;
						}
						else if (exportConcept == EDataUpdateType.RPArriveMinNights)
						{
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.minLOSSpecified = true;
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.minLOS = chPMSInfo.ArrivalMinLOS ?? DEFAULTMINLOS;
						}
						else if (exportConcept == EDataUpdateType.RPMaxNights)
						{
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.maxLOSSpecified = true;
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.maxLOS = chPMSInfo.MaxLOS ?? DEFAULTMAXLOS;
						}
						else if (exportConcept == EDataUpdateType.RPArriveMaxNights)
						{
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.maxLOSSpecified = true;
							availStatusMessage.RoomType[0].RatePlan[0].Restrictions.maxLOS = chPMSInfo.ArrivalMaxLOS ?? DEFAULTMAXLOS;
						}

						break;
					case EDataUpdateType.RPRates:
						// Rates are skipped when the price list is empty or the entry's action is
						// Delete, leaving the element without a Rate node for this concept.
						if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && chPMSInfo.ExportElementAction != EExportElementAction.Delete)
						{
							availStatusMessage.RoomType[0].RatePlan[0].Rate = new ExpediaMessages2015.AR.RatePlanTypeRate[1];
							availStatusMessage.RoomType[0].RatePlan[0].Rate[0] = new ExpediaMessages2015.AR.RatePlanTypeRate { currency = chPMSInfo.Currency };
							var priceRateList = new List<object>();
							// PerGuest sends one per-occupancy rate for each adult count from
							// fillMinOccupancy to fillMaxOccupancy. The range starts at the lowest
							// and highest adult prices and is narrowed to MinAdults and MaxAdults;
							// it is widened to them only when FillAdultPrice is set. Example:
							// adult prices for 2 and 3, MinAdults 1, MaxAdults 4. Without
							// FillAdultPrice only 2 and 3 are sent; with FillAdultPrice 50, counts
							// 1 and 4 go at 50 and counts 2 and 3 at their own prices.
							if (_hotel.ExportPriceType == EExpediaExportPriceType.PerGuest && chPMSInfo.Price.Any(x => x.OcupancyType == EOcupancyType.Adult))
							{
								int fillMinOccupancy = 0;
								if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
									fillMinOccupancy = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Min(y => y.OcupancyCount);

								if (chPMSInfo.MinAdults.HasValue && (chPMSInfo.MinAdults.Value >= fillMinOccupancy || (chPMSInfo.MinAdults.Value < fillMinOccupancy && _hotel.FillAdultPrice.HasValue)))
									fillMinOccupancy = chPMSInfo.MinAdults.Value;

								int fillMaxOccupancy = 0;

								if (chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
									fillMaxOccupancy = chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult).Max(y => y.OcupancyCount);

								if (chPMSInfo.MaxAdults.HasValue && (chPMSInfo.MaxAdults.Value <= fillMaxOccupancy || (chPMSInfo.MaxAdults.Value > fillMaxOccupancy && _hotel.FillAdultPrice.HasValue)))
									fillMaxOccupancy = chPMSInfo.MaxAdults.Value;

								int currentOccupancy = 0;
								OccupancyPrice currentPriceOccupancyPrice = null;
								if (fillMaxOccupancy > 0 && fillMaxOccupancy >= fillMinOccupancy)
								{
									currentOccupancy = fillMinOccupancy;
									while (!(currentOccupancy > fillMaxOccupancy))
									{
										currentPriceOccupancyPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == currentOccupancy);
										// Inside the range a missing occupancy is skipped unless
										// FillAdultPrice is set, so gaps in the price list become
										// gaps in the sent occupancies.
										if (currentPriceOccupancyPrice != null || _hotel.FillAdultPrice.HasValue)
										{
											RatePlanTypeRatePerOccupancy priceRate = new ExpediaMessages2015.AR.RatePlanTypeRatePerOccupancy();
											priceRateList.Add(priceRate);
											priceRate.occupancy = currentOccupancy.ToString();
											if (currentPriceOccupancyPrice != null)
											{
												// The amount follows the stored tax flags:
												// TaxIncluded picks Price, otherwise PriceBeforeTax,
												// and FixedTaxIncluded adds FixedTax. Example: Price
												// 100, PriceBeforeTax 90, FixedTax 5 sends 105 with
												// both flags true and 90 with both false. Both flags
												// must have values or .Value throws.
												priceRate.rate = chPMSInfo.TaxIncluded.Value ?
													(chPMSInfo.FixedTaxIncluded.Value ? currentPriceOccupancyPrice.Price + currentPriceOccupancyPrice.FixedTax : currentPriceOccupancyPrice.Price)
													:
													(chPMSInfo.FixedTaxIncluded.Value ? currentPriceOccupancyPrice.PriceBeforeTax + currentPriceOccupancyPrice.FixedTax : currentPriceOccupancyPrice.PriceBeforeTax);
											}
											else
											{
												priceRate.rate = _hotel.FillAdultPrice.Value;
											}
										}

										currentOccupancy++;
									}
								}
							}
							else if (_hotel.ExportPriceType == EExpediaExportPriceType.PerDay && chPMSInfo.Price.Any(x => x.IsPerRoom))
							{
								// PerDay sends a single per-day rate from the first price marked
								// IsPerRoom, using the same tax rules; prices without that flag
								// are ignored.
								OccupancyPrice currentPriceOccupancyPrice = chPMSInfo.Price.FirstOrDefault(x => x.IsPerRoom);
								decimal fillRate =
									chPMSInfo.TaxIncluded.Value ?
									(chPMSInfo.FixedTaxIncluded.Value ? currentPriceOccupancyPrice.Price + currentPriceOccupancyPrice.FixedTax : currentPriceOccupancyPrice.Price)
									:
									(chPMSInfo.FixedTaxIncluded.Value ? currentPriceOccupancyPrice.PriceBeforeTax + currentPriceOccupancyPrice.FixedTax : currentPriceOccupancyPrice.PriceBeforeTax);
								priceRateList.Add(new ExpediaMessages2015.AR.RatePlanTypeRatePerDay() { rate = fillRate });
							}
							// Items is an empty array when neither branch applies, for example a
							// PerGuest hotel whose prices contain no adult occupancy.
							availStatusMessage.RoomType[0].RatePlan[0].Rate[0].Items = priceRateList.ToArray();
						}
						break;
					case EDataUpdateType.RPClosed:
						if (exportConcept == EDataUpdateType.RPClosed && chPMSInfo.Close.HasValue)
						{
							// The room type is sent as open and the closed value goes on the rate
							// plan, so a closed day shuts only this rate plan.
							availStatusMessage.RoomType[0].closedSpecified = true;
							availStatusMessage.RoomType[0].closed = false;
							availStatusMessage.RoomType[0].RatePlan[0].closedSpecified = true;
							availStatusMessage.RoomType[0].RatePlan[0].closed = chPMSInfo.Close.Value;
						}
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Create Generic AvailRateUpdate message with the authentication and hotel
		/// </summary>
		/// <param name="channelMessageId">The new channel message identifier</param>
		/// <returns>The AvailRateUpdate message</returns>
		private ExpediaMessages2015.AR.AvailRateUpdateRQ CreateAvailRateUpdateMessage(out Guid channelMessageId)
		{
			// A fresh Guid per request becomes both the ChannelMessageId and the MessageIdentifier
			// used as the key in ExternalRequestListByIdentifier, so request keys do not collide.
			ExpediaMessages2015.AR.AvailRateUpdateRQ availRatesUpdateRQ = new ExpediaMessages2015.AR.AvailRateUpdateRQ();

			channelMessageId = Guid.NewGuid();

			availRatesUpdateRQ.Authentication = new ExpediaMessages2015.AR.AvailRateUpdateRQAuthentication();

			availRatesUpdateRQ.Authentication.username = this.GetComunicationUser();
			availRatesUpdateRQ.Authentication.password = this.GetComunicationPassword();

			availRatesUpdateRQ.Hotel = new ExpediaMessages2015.AR.AvailRateUpdateRQHotel();
			// int.Parse throws FormatException when the hotel's channel code is not an integer,
			// which stops the whole packing loop.
			availRatesUpdateRQ.Hotel.id = int.Parse(this._hotel.ChannelHotelCode);

			return availRatesUpdateRQ;
		}

		/// <summary>
		/// Abstract method to define the specific way to send the availability to the channel 
		/// </summary>
		/// <returns>True if send the restrictions or false if not</returns>
		protected override bool SendParticularData(out string error, out bool externalResponse)
		{
			// Runs in three steps: build elements for every room from _exportPMSDataByRoom into
			// availMessageList, pack them into requests, and send every registered request with
			// CallExternalMethodAsync. externalResponse starts as true, so with nothing to send
			// the method returns true and error stays empty.
			ExpediaMessages2015.AR.AvailRateUpdateRS availStatusMessageResponse = null;

			externalResponse = true;
			error = string.Empty;

			List<ExportPMSInfo> chElementPMSInfoByPeriod = null;

			Dictionary<string, Dictionary<string, List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>>> availMessageList = new Dictionary<string, Dictionary<string, List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>>>();

			List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate> availStatusMessageList = null;

			Guid channelMessageId;

			List<ExportPeriodDefinition> exportPeriodList = null;

			// Period splitting adds a period key to every room key below; without it, all of a
			// room's elements share one outer group.
			if (this.AvailabilityPeriodDaysCount > 0)
			{
				exportPeriodList = new List<ExportPeriodDefinition>();
				this.FillExportPeriodList(this.AvailabilityPeriodDaysCount, exportPeriodList);
			}

			if (this._exportPMSDataByRoom != null && this._exportPMSDataByRoom.Any())
			{
				foreach (ExportData roomTypePMSInfo in this._exportPMSDataByRoom.Values)
				{
					// Inventory comes only from room-level days that have an availability value;
					// closed flags, stay limits and rates come only from rate-plan days.
					if (roomTypePMSInfo.RoomData != null && roomTypePMSInfo.RoomData.Values.Any(x => x.Availability.HasValue))
					{
						chElementPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(roomTypePMSInfo.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), exportPeriodList, EDataUpdateType.RTInventory);
						IncludeAvailabilityPeriods(chElementPMSInfoByPeriod, availMessageList, exportPeriodList);
					}
					if (roomTypePMSInfo.RoomRateData != null && roomTypePMSInfo.RoomRateData.Values.Any())
					{
						foreach (Dictionary<DateTime, ExportPMSInfo> exportPMSInfoByRoomRate in roomTypePMSInfo.RoomRateData.Values)
						{
							// Each concept is filtered to the days that carry it, grouped into
							// periods by GetExportPMSInfoByPeriod, and merged into elements keyed
							// by AvailStatusMessageKey. A day with both a closed flag and a
							// minimum stay contributes through two separate calls.
							chElementPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMSInfoByRoomRate.Values.Where(x => x.Close.HasValue).ToList(), exportPeriodList, EDataUpdateType.RPClosed);
							this.AnalyzeIncludeOnAvailStatusMessage(chElementPMSInfoByPeriod, availMessageList, EDataUpdateType.RPClosed, exportPeriodList);

							chElementPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMSInfoByRoomRate.Values.Where(x => x.CloseArrival.HasValue).ToList(), exportPeriodList, EDataUpdateType.RPArriveClosed);
							this.AnalyzeIncludeOnAvailStatusMessage(chElementPMSInfoByPeriod, availMessageList, EDataUpdateType.RPArriveClosed, exportPeriodList);

							chElementPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMSInfoByRoomRate.Values.Where(x => x.CloseDeparture.HasValue).ToList(), exportPeriodList, EDataUpdateType.RPDepartureClosed);
							this.AnalyzeIncludeOnAvailStatusMessage(chElementPMSInfoByPeriod, availMessageList, EDataUpdateType.RPDepartureClosed, exportPeriodList);

							chElementPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMSInfoByRoomRate.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), exportPeriodList, EDataUpdateType.RPArriveMaxNights);
							this.AnalyzeIncludeOnAvailStatusMessage(chElementPMSInfoByPeriod, availMessageList, EDataUpdateType.RPArriveMaxNights, exportPeriodList);

							chElementPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMSInfoByRoomRate.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), exportPeriodList, EDataUpdateType.RPArriveMinNights);
							this.AnalyzeIncludeOnAvailStatusMessage(chElementPMSInfoByPeriod, availMessageList, EDataUpdateType.RPArriveMinNights, exportPeriodList);

							chElementPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMSInfoByRoomRate.Values.Where(x => x.MaxLOS.HasValue).ToList(), exportPeriodList, EDataUpdateType.RPMaxNights);
							this.AnalyzeIncludeOnAvailStatusMessage(chElementPMSInfoByPeriod, availMessageList, EDataUpdateType.RPMaxNights, exportPeriodList);

							chElementPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMSInfoByRoomRate.Values.Where(x => x.MinLOS.HasValue).ToList(), exportPeriodList, EDataUpdateType.RPMinNights);
							this.AnalyzeIncludeOnAvailStatusMessage(chElementPMSInfoByPeriod, availMessageList, EDataUpdateType.RPMinNights, exportPeriodList);

							// Rates come last; they are added to whatever element the earlier
							// concepts created for the same key, or create one if none did.
							chElementPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMSInfoByRoomRate.Values.Where(x => x.Price != null && x.Price.Any()).ToList(), exportPeriodList, EDataUpdateType.RPRates);
							this.AnalyzeIncludeOnAvailStatusMessage(chElementPMSInfoByPeriod, availMessageList, EDataUpdateType.RPRates, exportPeriodList);
						}
					}
				}
			}

			List<AvailabilityMessageInformation> availabilityElementsMessageInformation = new List<AvailabilityMessageInformation>();
			// Each outer group (room key, plus period when splitting) is packed on its own. The
			// counter and the open request reset at the start of every group, so one request never
			// mixes groups.
			if (availMessageList.Values != null && availMessageList.Values.Any(x => x.Any()))
			{
				CommonTraceLog.GeneralLog.TraceVerbose(string.Format("Hay datos de disponibilidad, precios o restricciones, maximo de elementos a enviar {0} ", this.MaxExpediaMessageElementCount));
				AvailabilityMessageInformation availabilityMessageInformation = null;
				int availabilityMessageElementsCounter = 0;
				foreach (Dictionary<string, List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>> dictItemAvailMessageAux in availMessageList.Values)
				{
					availabilityMessageElementsCounter = 0;
					availabilityMessageInformation = null;

					foreach (List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate> availMessageListByRateAux in dictItemAvailMessageAux.Values.Where(x => x.Any()))
					{
						foreach (ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate availMessage in availMessageListByRateAux)
						{
							// An element's weight is its day span times the number of parts it
							// carries: one each for inventory, rate-plan closed, closed to
							// departure, closed to arrival, minLOS and maxLOS, plus one per rate
							// item. A same-day range counts as 1 day, otherwise to minus from.
							// Example: day 1 to day 4 with minLOS and two per-occupancy rates
							// weighs 3 × 3 = 9.
							availabilityMessageElementsCounter =
								availabilityMessageElementsCounter +
								((availMessage.DateRange[0].to.Date.Equals(availMessage.DateRange[0].from.Date) ? 1 : (availMessage.DateRange[0].to.Date - availMessage.DateRange[0].from.Date).Days) * (
									(availMessage.RoomType[0].Inventory != null ? 1 : 0) +
									(availMessage.RoomType[0].RatePlan != null && availMessage.RoomType[0].RatePlan.Any() && availMessage.RoomType[0].RatePlan[0].closedSpecified ? 1 : 0) +
									(availMessage.RoomType[0].RatePlan != null && availMessage.RoomType[0].RatePlan.Any() && availMessage.RoomType[0].RatePlan[0].Restrictions != null && availMessage.RoomType[0].RatePlan[0].Restrictions.closedToDepartureSpecified ? 1 : 0) +
									(availMessage.RoomType[0].RatePlan != null && availMessage.RoomType[0].RatePlan.Any() && availMessage.RoomType[0].RatePlan[0].Restrictions != null && availMessage.RoomType[0].RatePlan[0].Restrictions.closedToArrivalSpecified ? 1 : 0) +
									(availMessage.RoomType[0].RatePlan != null && availMessage.RoomType[0].RatePlan.Any() && availMessage.RoomType[0].RatePlan[0].Restrictions != null && availMessage.RoomType[0].RatePlan[0].Restrictions.minLOSSpecified ? 1 : 0) +
									(availMessage.RoomType[0].RatePlan != null && availMessage.RoomType[0].RatePlan.Any() && availMessage.RoomType[0].RatePlan[0].Restrictions != null && availMessage.RoomType[0].RatePlan[0].Restrictions.maxLOSSpecified ? 1 : 0) +
									(availMessage.RoomType[0].RatePlan != null && availMessage.RoomType[0].RatePlan.Any() && availMessage.RoomType[0].RatePlan[0].Rate != null && availMessage.RoomType[0].RatePlan[0].Rate.Any() && availMessage.RoomType[0].RatePlan[0].Rate[0].Items != null && availMessage.RoomType[0].RatePlan[0].Rate[0].Items.Any() ? availMessage.RoomType[0].RatePlan[0].Rate[0].Items.Count() : 0)
									));
							// A request is opened on the first element after a flush. It is
							// registered at once in MessagesIncluded with state Fail and in
							// ExternalRequestListByIdentifier, before its Items are assigned.
							if (availabilityMessageInformation == null)
							{
								availabilityMessageInformation = new AvailabilityMessageInformation();
								availabilityMessageInformation.AvailabilityMessage = this.CreateAvailRateUpdateMessage(out channelMessageId);

								availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage
								{
									ChannelMessageId = channelMessageId,
									ExportDateUtc = DateTime.UtcNow,
									MessageIdentifier = channelMessageId.ToString(),
									ExportState = EChannelExportState.Fail
								};
								this.ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);

								// The registered ExternalRequest holds the same
								// AvailabilityMessageInformation object, so the Items assigned
								// later are what SendMessageToChannel serializes.
								this.ExternalRequestListByIdentifier.Add(availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest { Identifier = availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, ErrorCode = null, PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ, RequestMessage = availabilityMessageInformation });

								availStatusMessageList = new List<ExpediaMessages2015.AR.AvailRateUpdateRQAvailRateUpdate>();
							}

							availStatusMessageList.Add(availMessage);
							// The request closes once the running weight reaches the maximum, so
							// it can exceed the maximum by up to the last element's weight. With a
							// maximum of 100 and elements weighing 40, the third element brings
							// the total to 120 and closes a request of three. ToArray copies the
							// list, which is why it can be cleared and reused.
							if (availabilityMessageElementsCounter >= this.MaxExpediaMessageElementCount)
							{
								((ExpediaMessages2015.AR.AvailRateUpdateRQ)availabilityMessageInformation.AvailabilityMessage).Items = availStatusMessageList.ToArray();
								availabilityMessageInformation = null;
								availabilityMessageElementsCounter = 0;
								availStatusMessageList.Clear();
							}
						}
					}
					// Elements left after the last flush in this group go into the request still
					// open for it.
					if (availStatusMessageList.Any())
					{
						if (availabilityMessageInformation == null)
						{
							availabilityMessageInformation = new AvailabilityMessageInformation();
							availabilityMessageInformation.AvailabilityMessage = this.CreateAvailRateUpdateMessage(out channelMessageId);

							availabilityMessageInformation.AvailabilityChannelMessage = new ChannelMessage
							{
								ChannelMessageId = channelMessageId,
								ExportDateUtc = DateTime.UtcNow,
								MessageIdentifier = channelMessageId.ToString(),
								ExportState = EChannelExportState.Fail
							};
							this.ExportMessageInformation.MessagesIncluded.Add(availabilityMessageInformation.AvailabilityChannelMessage);

							this.ExternalRequestListByIdentifier.Add(availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, new ExternalRequest { Identifier = availabilityMessageInformation.AvailabilityChannelMessage.MessageIdentifier, ErrorCode = null, PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ, RequestMessage = availabilityMessageInformation });
						}
						((ExpediaMessages2015.AR.AvailRateUpdateRQ)availabilityMessageInformation.AvailabilityMessage).Items = availStatusMessageList.ToArray();
					}
				}
			}
			// Nothing is sent when no request was registered, and externalResponse then keeps its
			// initial true.
			if (this.ExternalRequestListByIdentifier != null && this.ExternalRequestListByIdentifier.Any())
			{
				CommonTraceLog.GeneralLog.TraceVerbose("Hay datos para enviar a Expedia");
				CommonTraceLog.GeneralLog.TraceVerbose("MaxExpediaMessageElementCount={0}", this.MaxExpediaMessageElementCount.ToString());
				CommonTraceLog.GeneralLog.TraceVerbose("Messages to send = {0}", this.ExternalRequestListByIdentifier.Count.ToString());
				externalResponse = this.CallExternalMethodAsync();
			}
			return externalResponse;
		}

		/// <summary>
		/// Gets the communication retry to send the messages to channel
		/// </summary>
		/// <returns>The communication retry to send the messages to channel</returns>
		protected override int GetCommunicationRetry()
		{
			return this.MaxCommunicationRetry;
		}

		/// <summary>
		/// Gets the async quantity for send data to external side async
		/// </summary>
		/// <returns>The async quantity for send data to external side async</returns>
		protected override int GetExternalAsyncQuantity()
		{
			return this.ExpediaAsyncQuantity;
		}

		/// <summary>
		/// Gets the timeout for send data to external side async
		/// </summary>
		/// <returns>The timeout for send data to external side async</returns>
		protected override int GetExternalAsyncTimeout()
		{
			// The async wait is the per-call timeout plus the general WSAsyncTimeOut margin; with
			// 60000 ms and a margin of 5000 ms it is 65000 ms.
			return this.ExternalTimeOut + GeneralConfiguration.WSAsyncTimeOut;
		}

		/// <summary>
		/// Send message and get all the errors, warning and communicarion errors
		/// </summary>
		/// <param name="externalRequest">External request</param>
		/// <param name="messagePosition">Message position</param>
		/// <param name="errorList">Error list at channel level</param>
		/// <param name="communicationList">Communication list at channel</param>
		/// <param name="warningList">Warning list at channel</param>
		/// <returns>The response code</returns>
		protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
		{
			CommunicatorPost communicatorComunication = new CommunicatorPost();

			string requestMessage = string.Empty;
			string requestUrl = string.Empty;
			string messageType = "AvailRateUpdateRQ";

			// Every request goes to the same URL with the per-call timeout. The request payload is
			// cast to AvailabilityMessageInformation, so only requests built by SendParticularData
			// can pass through here.
			requestMessage = this.SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
			requestUrl = this.UrlExpediaSendExportData;
			communicatorComunication.Timeout = this.ExternalTimeOut;
			messageType = "AvailRateUpdateRQ";

			ECode responseStateCode = ECode.None;
			string responseRawData = string.Empty;
			string response = null;
			this.AddExternalInvoquedCall(communicatorComunication);
			communicatorComunication.Call(requestUrl, requestMessage, externalRequest.Identifier, messagePosition, out response, out responseRawData, out responseStateCode);

			// A reply body with no transport error is analysed for channel errors. A communication
			// failure or channel-response error goes, with the raw data, into the matching list
			// under the AvailRateUpdateRQ tag that GetErrors filters on. Any other outcome, such
			// as None with an empty body, adds nothing and returns the code unchanged.
			if (responseStateCode == ECode.None && !string.IsNullOrEmpty(response))
			{
				responseStateCode = this.AnalizeChannelResponse(externalRequest, response, errorList, communicationList, warningList);
			}
			else if (responseStateCode == ECode.ChannelComunication)
			{
				communicationList.Add(Tuple.Create(messageType, responseRawData));
			}
			else if (responseStateCode == ECode.ChannelResponse)
			{
				errorList.Add(Tuple.Create(messageType, responseRawData));
			}

			return responseStateCode;
		}

		/// <summary>
		/// Analize particular channel response
		/// </summary>
		/// <param name="responseObj">The response obj</param>
		/// <param name="postType">The post type from channel</param>
		/// <param name="errorList">Error list with particular code and error</param>
		/// <param name="communicationList">Communication list with communications errors if exists</param>
		/// <param name="warningList">Warning list at channel</param>
		/// <returns>The response code</returns>
		protected override ECode AnalizeParticularChannelResponse(Object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
		{
			// Every reply is read as an availability reply, whatever the post type.
			ECode response = ECode.None;
			response = this.AnalizeAvailabilityChannelResponse(responseObj, errorList, communicationList, warningList);

			return response;
		}

		/// <summary>
		/// Analize Channel Response
		/// </summary>
		/// <param name="retrievalResponse">Response Object</param>
		/// <param name="errorList">Error list with particular code and error</param>
		/// <param name="communicationList">Communication list with communications errors if exists</param>
		/// <param name="warningList">Warning list at channel</param>
		/// <returns>Response Code</returns>
		protected virtual ECode AnalizeAvailabilityChannelResponse(Object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
		{
			// Success needs at least one Success item and no Error item. A reply that is null, of
			// another type, without items, or with items that are neither Success nor Error
			// returns None.
			ECode response = ECode.None;
			ExpediaMessages2015.AR.AvailRateUpdateRS retrieveReservationResponseMsg = null;
			ExpediaMessages2015.AR.AvailRateUpdateRSSuccess availabilityNotifSuccess = null;

			if (retrievalResponse != null)
			{
				retrieveReservationResponseMsg = retrievalResponse as ExpediaMessages2015.AR.AvailRateUpdateRS;
			}

			if (retrieveReservationResponseMsg != null && retrieveReservationResponseMsg.Items != null && retrieveReservationResponseMsg.Items.FirstOrDefault(x => x is ExpediaMessages2015.AR.AvailRateUpdateRSSuccess) != null && !retrieveReservationResponseMsg.Items.Any(x => x is ExpediaMessages2015.AR.AvailRateUpdateRSError))
			{
				response = ECode.None;
				availabilityNotifSuccess = (ExpediaMessages2015.AR.AvailRateUpdateRSSuccess)retrieveReservationResponseMsg.Items.FirstOrDefault(x => x is ExpediaMessages2015.AR.AvailRateUpdateRSSuccess);
				if (availabilityNotifSuccess.Warning != null && availabilityNotifSuccess.Warning.Any())
				{
					// Warnings come from the first Success item only, each formatted as its code,
					// a space, then its text.
					warningList.AddRange(availabilityNotifSuccess.Warning.Distinct().Select(x => x.code.ToString() + " " + x.Value));
				}
			}
			else if (retrieveReservationResponseMsg != null && retrieveReservationResponseMsg.Items != null && retrieveReservationResponseMsg.Items.Any() && retrieveReservationResponseMsg.Items.Any(x => x is ExpediaMessages2015.AR.AvailRateUpdateRSError))
			{
				// A single error whose text is CommunicationError makes the whole reply a
				// communication failure, and every error of the reply then goes to
				// communicationList; otherwise every error goes to errorList as a channel-response
				// error.
				if (retrieveReservationResponseMsg.Items.OfType<ExpediaMessages2015.AR.AvailRateUpdateRSError>().Any(x => x.Value == "CommunicationError"))
				{
					communicationList.AddRange(retrieveReservationResponseMsg.Items.OfType<ExpediaMessages2015.AR.AvailRateUpdateRSError>().Distinct().Select(x => Tuple.Create<string, string>("AvailRateUpdateRQ", x.code.ToString() + " - " + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
					response = ECode.ChannelComunication;
				}
				else
				{
					errorList.AddRange(retrieveReservationResponseMsg.Items.OfType<ExpediaMessages2015.AR.AvailRateUpdateRSError>().Distinct().Select(x => Tuple.Create<string, string>("AvailRateUpdateRQ", x.code.ToString() + " - " + (!string.IsNullOrEmpty(x.Value) ? x.Value : string.Empty))));
					response = ECode.ChannelResponse;
				}
			}
			return response;
		}

		/// <summary>
		/// Gets the errors from channel
		/// </summary>
		/// <returns>The errors from channel</returns>
		protected override string GetErrors()
		{
			// Merges channel errors and communication errors and keeps only AvailRateUpdateRQ
			// entries that have text. Tuple equality drops exact duplicates, and the rest is
			// joined under one heading with HTML line breaks. The result is an empty string when
			// nothing qualifies; for example, two identical error texts and one communication text
			// give the heading followed by two lines.
			string errorSummary = string.Empty;
			List<Tuple<string, string>> allErrors = new List<Tuple<string, string>>();
			allErrors.AddRange(this.ErrorListAll);
			allErrors.AddRange(this.ComunicationListAll);

			List<string> channelErrors = new List<string>();
			if (allErrors.Any(x => x.Item1 == "AvailRateUpdateRQ" && !string.IsNullOrEmpty(x.Item2)))
				channelErrors.Add("Availability/Restrictions/Prices:<br></br>" + string.Join("<br></br>", allErrors.Where(x => x.Item1 == "AvailRateUpdateRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));

			if (channelErrors.Any())
				errorSummary = string.Join("<br></br>", channelErrors.Select(x => x.Trim()));

			return errorSummary;
		}
	}
	#endregion
}
