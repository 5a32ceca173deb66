/*
 * Builds per-entry web service request objects for exporting PMS data, in two shapes: availability
 * requests for the WSAlmeVoCloud types, and availability and rate plan requests for the
 * WSHTML5Server alias types. Each builder walks dataRequest.PMSDataList.Values and pairs each
 * PMSData with a fresh request holding a new GUID identifier, the date range, the hotel code and
 * room type and rate plan candidates. It also attaches a TPA extensions array whose items are
 * collected in a fixed order. The virtual hooks NeedRatePlanInformation, the two rate plan
 * candidate mapping builders and ParticularGetGuestCount decide which optional pieces are added,
 * and subclasses can override them. Only entries that pass each builder's final filter are
 * returned.
 */
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.Data;

using System.Linq;

using WSHTML5Server = ExternalChannel.DralaTec;

using System.Collections.Generic;



namespace ExternalChannel.Business
{
    /// <summary>
    /// Clase base de los adaptadores para exportar datos al Channel Manager por Cloud o servidor.
    /// </summary>
    public abstract partial class ExportPMSDataBase : ChannelBase
    {
        /// <summary>
        /// Obtiene la solicitud de servicio para PMS cloud.
        /// </summary>
        /// <param name="dataRequest">
        /// Datos para envío.
        /// </param>
        /// <param name="elementType">
        /// Tipo del elemento a exportar.
        /// </param>
        /// <returns>
        /// Solicitud de servicio para PMS cloud.
        /// </returns>
        protected List<PMSCloudAvailabilityRequest> GetCloudHotelAvailRequest(DataRequest dataRequest, EExportElementType elementType)
        {
            // Holds only the wrapped requests that pass the filter at the end of each iteration;
            // an empty PMSDataList gives an empty list, not null.
            List<PMSCloudAvailabilityRequest> hotelsAvailRequest = new List<PMSCloudAvailabilityRequest>();
            PMSCloudAvailabilityRequest pmsInfo = null;
            ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest request = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest();

            // One request is built per PMSData, in the order the Values collection yields them;
            // nothing is shared between iterations except this._hotel.
            foreach (PMSData pmsData in dataRequest.PMSDataList.Values)
            {
                // The wrapper keeps the source PMSData next to the request built from it, so each
                // request in the result can be traced back to its entry.
                pmsInfo = new PMSCloudAvailabilityRequest();
                pmsInfo.PMSApplicationControlData = pmsData;
                request = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest();
                pmsInfo.WSRequest = request;
                // Format "N" gives 32 hex digits with no hyphens, and a new GUID is drawn for
                // every request, so entries built in the same call get distinct identifiers.
                request.HotelAvailRequestIdentifier = System.Guid.NewGuid().ToString("N");

                List<object> itemsTpa = new List<object>();
                TPAChannelType tpaChannelType = new TPAChannelType();
                // Reading .Value throws InvalidOperationException when the hotel has no channel
                // relation code, so every builder here needs that code to be set.
                tpaChannelType.ChannelIdentifier = this._hotel.HotelChannelRelationCode.Value.ToString("N");
                // The channel item is added first and unconditionally, so itemsTpa is never empty
                // in this method; the checks at the end therefore pass for every entry and each
                // PMSData yields one request.
                itemsTpa.Add(tpaChannelType);

                // Mapping items are gathered apart from itemsTpa and are wrapped into a single
                // TPAMapping only if at least one was added; their order is entity, agency, then
                // the rate plan candidate mapping.
                List<object> itemsTpaChannelMapping = new List<object>();
                // An empty or null EntityCode adds no entity mapping; the same rule applies to
                // AgencyCode below.
                if (!string.IsNullOrEmpty(pmsData.EntityCode))
                {
                    EntityMapping entityMapping = new EntityMapping();
                    entityMapping.value = pmsData.EntityCode;
                    itemsTpaChannelMapping.Add(entityMapping);
                }
                if (!string.IsNullOrEmpty(pmsData.AgencyCode))
                {
                    AgencyMapping agencyMapping = new AgencyMapping();
                    agencyMapping.value = pmsData.AgencyCode;
                    itemsTpaChannelMapping.Add(agencyMapping);
                }

                // .Date drops the time of day, so a From of 15:30 on some day becomes midnight of
                // that day; End is truncated the same way and keeps the caller's order.
                request.DateRange = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestDateRange();
                request.DateRange.Start = dataRequest.From.Date;
                request.DateRange.End = dataRequest.To.Date;
                request.HotelRef = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestHotelRef();
                // Every request built in one call carries the same hotel code, taken from
                // this._hotel rather than from the PMSData.
                request.HotelRef.HotelCode = this._hotel.HotelCode;

                if (!string.IsNullOrEmpty(pmsData.RoomTypeCode))
                {
                    // A one-element candidate array is created only when RoomTypeCode is present;
                    // otherwise RoomTypeCandidates stays null.
                    request.RoomTypeCandidates = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidateRoomTypeCandidate[1];
                    request.RoomTypeCandidates[0] = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidateRoomTypeCandidate();
                    request.RoomTypeCandidates[0].RoomTypeCode = pmsData.RoomTypeCode;
                }

                // If exists PriceRateCode or OperatorCode or AllotmentCode must add as RatePlanCandidates element.
                if (!string.IsNullOrEmpty(pmsData.PriceRateCode) || !string.IsNullOrEmpty(pmsData.OperatorCode) || !string.IsNullOrEmpty(pmsData.AllotmentCode) ||
                    this.NeedRatePlanInformation(pmsData, elementType))
                {
                    // This block can be entered through OperatorCode, AllotmentCode or
                    // NeedRatePlanInformation alone, in which case RatePlanCode below is null or
                    // empty and the mapping carries the detail.
                    request.RatePlanCandidates = new ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate[1];
                    request.RatePlanCandidates[0] = new ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate();
                    request.RatePlanCandidates[0].RatePlanCode = pmsData.PriceRateCode;
                    // RPH "1" matches the RatePlanCandidateRPH set by
                    // GetCloudRatePlanCandidateMapping, which ties the mapping extension to this
                    // single candidate.
                    request.RatePlanCandidates[0].RPH = "1";

                    // Add extension to RatePlanCandidates.
                    TPAMappingRatePlanCandidateMapping ratePlanCandidateMapping = this.GetCloudRatePlanCandidateMapping(pmsData, elementType);
                    // The mapping is null when only PriceRateCode triggered the block, e.g.
                    // PriceRateCode set, no operator or allotment code and NeedRatePlanInformation
                    // false: the candidate is sent without a mapping extension.
                    if (ratePlanCandidateMapping != null)
                    {
                        itemsTpaChannelMapping.Add(ratePlanCandidateMapping);
                    }
                }

                // The list is never null here, so Count decides whether a TPAMapping is added at
                // all.
                if (itemsTpaChannelMapping != null && itemsTpaChannelMapping.Count > 0)
                {
                    TPAMapping tpaMapping = new TPAMapping();
                    // Every TPAMapping built in this file uses the same class constant as its ID.
                    tpaMapping.ID = ExportPMSDataBase.TPAMAPPINGID;
                    tpaMapping.Items = itemsTpaChannelMapping.ToArray();
                    itemsTpa.Add(tpaMapping);
                }

                if (itemsTpa != null && itemsTpa.Count > 0)
                {
                    // TPA_Extensions is created only when there are items, which in this method is
                    // always the case because of the channel item.
                    request.TPA_Extensions = new TPA_ExtensionsType();
                    request.TPA_Extensions.Items = itemsTpa.ToArray();
                }

                if (pmsInfo.WSRequest.RoomTypeCandidates != null || (itemsTpa != null && itemsTpa.Count > 0))
                {
                    hotelsAvailRequest.Add(pmsInfo);
                }
            }

            // Requests come back in the order their PMSData entries were visited.
            return hotelsAvailRequest;
        }

        /// <summary>
        /// Obtiene la solicitud de servicio para PMS servidor.
        /// </summary>
        /// <param name="dataRequest">
        /// Datos para envío.
        /// </param>
        /// <param name="elementType">
        /// Tipo del elemento a exportar.
        /// </param>
        /// <returns>
        /// Solicitud de servicio para PMS servidor.
        /// </returns>
        protected List<PMSAlmeVoPriceRequest> GetNHHotelRatePlanRequest(DataRequest dataRequest, EExportElementType elementType)
        {
            // Only entries with a PriceRateCode or PackageCode are visited, and only those that
            // also have a RoomTypeCode end up in this list.
            List<PMSAlmeVoPriceRequest> hotelRatePlanRequest = new List<PMSAlmeVoPriceRequest>();
            PMSAlmeVoPriceRequest pmsInfo = null;
            WSHTML5Server.ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan request = null;

             // The filter skips entries with neither code; every visited entry therefore meets the
             // rate plan condition below, so RatePlanCandidates is always set and the final check
             // depends on RoomTypeCode alone.
             foreach (PMSData pmsData in dataRequest.PMSDataList.Values.Where(x => !string.IsNullOrEmpty(x.PriceRateCode) || !string.IsNullOrEmpty(x.PackageCode)))
            {
                pmsInfo = new PMSAlmeVoPriceRequest();
                pmsInfo.PMSApplicationControlData = pmsData;
                request = new WSHTML5Server.ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan();
                // Same GUID rule as the availability builders: 32 hex digits, new for each
                // request.
                request.HotelRatePlanRequestIdentifier = System.Guid.NewGuid().ToString("N");
                pmsInfo.WSRequest = request;
                // Both bounds are truncated to their dates, exactly as in the availability
                // requests.
                request.DateRange = new WSHTML5Server.ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanDateRange();
                request.DateRange.Start = dataRequest.From.Date;
                request.DateRange.End = dataRequest.To.Date;
                request.HotelRef = new WSHTML5Server.ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanHotelRef();
                request.HotelRef.HotelCode = this._hotel.HotelCode;

                List<object> itemsTpa = new List<object>();
                List<object> itemsTpaChannelMapping = new List<object>();

                // Unlike the Cloud availability builder, only an entity mapping is added here;
                // AgencyCode is not sent in rate plan requests.
                if (!string.IsNullOrEmpty(pmsData.EntityCode))
                {
                    WSHTML5Server.EntityMapping entityMapping = new WSHTML5Server.EntityMapping();
                    entityMapping.value = pmsData.EntityCode;
                    itemsTpaChannelMapping.Add(entityMapping);
                }

                // Here the room type travels as a TPA extension item rather than a request
                // property, and it is added even when RoomTypeCode is empty; such a request is
                // dropped by the check at the end.
                WSHTML5Server.OTA_HotelRatePlanRQRoomTypeCandidatesType roomTypeCandidates = new WSHTML5Server.OTA_HotelRatePlanRQRoomTypeCandidatesType();
                roomTypeCandidates.RoomTypeCandidate = new WSHTML5Server.OTA_HotelRatePlanRQRoomTypeCandidatesTypeRoomTypeCandidate[1];
                roomTypeCandidates.RoomTypeCandidate[0] = new WSHTML5Server.OTA_HotelRatePlanRQRoomTypeCandidatesTypeRoomTypeCandidate();
                roomTypeCandidates.RoomTypeCandidate[0].RoomTypeCode = pmsData.RoomTypeCode;
                itemsTpa.Add(roomTypeCandidates);

                // If exists PriceRateCode or OperatorCode or AllotmentCode must add as RatePlanCandidates element.
                if (!string.IsNullOrEmpty(pmsData.PriceRateCode) || !string.IsNullOrEmpty(pmsData.OperatorCode) || !string.IsNullOrEmpty(pmsData.PackageCode) || 
                    !string.IsNullOrEmpty(pmsData.AllotmentCode) || !string.IsNullOrEmpty(pmsData.VirtualAvailabilityProjectionCode) || 
                    !string.IsNullOrEmpty(pmsData.RatePlan))
                {
                    request.RatePlanCandidates = new WSHTML5Server.ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate[1];
                    request.RatePlanCandidates[0] = new WSHTML5Server.ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate();
                    // PriceRateCode wins when present, otherwise PackageCode is used; e.g. empty
                    // PriceRateCode and PackageCode "PK1" give RatePlanCode "PK1".
                    request.RatePlanCandidates[0].RatePlanCode = !string.IsNullOrEmpty(pmsData.PriceRateCode) ? pmsData.PriceRateCode : pmsData.PackageCode;
                    // RPH "1" pairs this candidate with the RatePlanCandidateRPH that
                    // GetNHRatePlanCandidateMapping sets.
                    request.RatePlanCandidates[0].RPH = "1";

                    // Add extension to RatePlanCandidates.
                    WSHTML5Server.TPAMappingRatePlanCandidateMapping ratePlanCandidateMapping = this.GetNHRatePlanCandidateMapping(pmsData, elementType);
                    // Null when no operator, allotment or projection code is set and
                    // NeedRatePlanInformation is false, e.g. an entry with only a PriceRateCode.
                    if (ratePlanCandidateMapping != null)
                    {
                        itemsTpaChannelMapping.Add(ratePlanCandidateMapping);
                    }
                }

                // The base hook returns null, so a guest count item appears only when a subclass
                // overrides ParticularGetGuestCount; it is placed after the room type item and
                // before the channel item.
                object guestCount = this.ParticularGetGuestCount(pmsData);
                if (guestCount != null)
                {
                    itemsTpa.Add(guestCount);
                }

                WSHTML5Server.TPAChannelType tpaChannelType = new WSHTML5Server.TPAChannelType();
                // The hotel's channel type is shifted down by one to the service enum: an
                // underlying value of 3 becomes EChannelType1 value 2. Enum.ToObject does not
                // check range, so an out-of-range value passes through undefined instead of
                // throwing.
                tpaChannelType.ChannelType = (WSHTML5Server.EChannelType1?)System.Enum.ToObject(typeof(WSHTML5Server.EChannelType1), (int)this._hotel.ChannelType - 1);
                tpaChannelType.ChannelIdentifier = this._hotel.HotelChannelRelationCode.Value.ToString("N");
                itemsTpa.Add(tpaChannelType);

                // Mapping items become one TPAMapping only when at least one entity or rate plan
                // candidate mapping was collected.
                if (itemsTpaChannelMapping != null && itemsTpaChannelMapping.Count > 0)
                {
                    WSHTML5Server.TPAMapping tpaMapping = new WSHTML5Server.TPAMapping();
                    tpaMapping.ID = ExportPMSDataBase.TPAMAPPINGID;
                    tpaMapping.Items = itemsTpaChannelMapping.ToArray();
                    itemsTpa.Add(tpaMapping);
                }

                // Add extension CheckOffShoreOrPrice.
                if (pmsData.OffShorePricesWhenApply != null)
                {
                    // Added only when OffShorePricesWhenApply has a value; null leaves the service
                    // default in place.
                    WSHTML5Server.PriceRequestType priceRequestType = new WSHTML5Server.PriceRequestType();
                    priceRequestType.DefaultPriceWhenOffShoreSpecified = true;
                    // true maps to Offshore and false to Price, and the Specified flag is set so
                    // the chosen value is sent.
                    priceRequestType.DefaultPriceWhenOffShore = pmsData.OffShorePricesWhenApply.Value ? WSHTML5Server.EDefaultPriceWhenOffShore.Offshore : WSHTML5Server.EDefaultPriceWhenOffShore.Price;
                    itemsTpa.Add(priceRequestType);
                }
                
                // Unlike the availability builders, TPA_Extensions is always set here, because the
                // room type and channel items are always present.
                request.TPA_Extensions = new WSHTML5Server.TPA_ExtensionsType();
                request.TPA_Extensions.Items = itemsTpa.ToArray();

                // RatePlanCandidates is non-null for every visited entry, so in practice an entry
                // is returned only when RoomTypeCode is non-empty.
                if (pmsInfo.WSRequest.RatePlanCandidates != null && !string.IsNullOrEmpty(pmsData.RoomTypeCode))
                {
                    hotelRatePlanRequest.Add(pmsInfo);
                }
            }

            // The result may be shorter than PMSDataList because of the filter on visit and this
            // final room type check.
            return hotelRatePlanRequest;
        }

        /// <summary>
        /// Obtiene la solicitud de servicio para PMS servidor.
        /// </summary>
        /// <param name="dataRequest">
        /// Datos para envío.
        /// </param>
        /// <param name="elementType">
        /// Tipo del elemento a exportar.
        /// </param>
        /// <returns>
        /// Solicitud de servicio para PMS servidor.
        /// </returns>
        protected List<PMSAlmeVoAvailabilityRequest> GetNHHotelAvailRequest(DataRequest dataRequest, EExportElementType elementType)
        {
            // Collects one server availability request per PMSData that passes the end-of-loop
            // check.
            List<PMSAlmeVoAvailabilityRequest> hotelsAvailRequest = new List<PMSAlmeVoAvailabilityRequest>();
            PMSAlmeVoAvailabilityRequest pmsInfo = null;
            WSHTML5Server.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest request = new WSHTML5Server.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest();

            foreach (PMSData pmsData in dataRequest.PMSDataList.Values)
            {
                pmsInfo = new PMSAlmeVoAvailabilityRequest();
                pmsInfo.PMSApplicationControlData = pmsData;
                request = new WSHTML5Server.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest();
                pmsInfo.WSRequest = request;
                request.HotelAvailRequestIdentifier = System.Guid.NewGuid().ToString("N");

                List<object> itemsTpa = new List<object>();
                WSHTML5Server.TPAChannelType tpaChannelType = new WSHTML5Server.TPAChannelType();
                // Same minus-one conversion as the rate plan builder: the service enum value is
                // one less than the hotel's numeric channel type, with no range check.
                tpaChannelType.ChannelType = (WSHTML5Server.EChannelType1?)System.Enum.ToObject(typeof(WSHTML5Server.EChannelType1), (int)this._hotel.ChannelType - 1);
                tpaChannelType.ChannelIdentifier = this._hotel.HotelChannelRelationCode.Value.ToString("N");
                itemsTpa.Add(tpaChannelType);

                // Both Specified flags are set so the day-use and sales-state values are sent even
                // when they are false; the values come from the hotel, not from the PMSData.
                WSHTML5Server.AvailRequestType availRequest = new WSHTML5Server.AvailRequestType(){
                    IncludeDayUseSpecified = true,
                    IncludeDayUse = _hotel.IncludeDayUseOnAvailability,
                    IncludeSalesStatesSpecified = true,
                    IncludeSalesStates = _hotel.IncludeSalesStatesOnAvailability
                };
                // The channel and avail request items are always added, so itemsTpa holds at least
                // two items and the end-of-loop check passes for every entry.
                itemsTpa.Add(availRequest);

                List<object> itemsTpaChannelMapping = new List<object>();
                // Only an entity mapping is added up front; agency codes are not sent by this
                // builder.
                if (!string.IsNullOrEmpty(pmsData.EntityCode))
                {
                    WSHTML5Server.EntityMapping entityMapping = new WSHTML5Server.EntityMapping();
                    entityMapping.value = pmsData.EntityCode;
                    itemsTpaChannelMapping.Add(entityMapping);
                }

                // Dates are truncated to midnight as in the other builders.
                request.DateRange = new WSHTML5Server.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestDateRange();
                request.DateRange.Start = dataRequest.From.Date;
                request.DateRange.End = dataRequest.To.Date;
                request.HotelRef = new WSHTML5Server.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestHotelRef();
                request.HotelRef.HotelCode = this._hotel.HotelCode;

                // RoomTypeCandidates stays null without a RoomTypeCode; the entry is still
                // returned because itemsTpa is never empty.
                if (!string.IsNullOrEmpty(pmsData.RoomTypeCode))
                {
                    request.RoomTypeCandidates = new WSHTML5Server.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidateRoomTypeCandidate[1];
                    request.RoomTypeCandidates[0] = new WSHTML5Server.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidateRoomTypeCandidate();
                    request.RoomTypeCandidates[0].RoomTypeCode = pmsData.RoomTypeCode;
                }

                // If exists PriceRateCode or OperatorCode or PackageCode or AllotmentCode or VirtualAvailabilityProjectionCode must add as RatePlanCandidate element.
                if (!string.IsNullOrEmpty(pmsData.PriceRateCode) || !string.IsNullOrEmpty(pmsData.OperatorCode) ||
                    !string.IsNullOrEmpty(pmsData.PackageCode) || !string.IsNullOrEmpty(pmsData.AllotmentCode) || 
                    !string.IsNullOrEmpty(pmsData.VirtualAvailabilityProjectionCode) ||
                    this.NeedRatePlanInformation(pmsData, elementType))
                {
                    // Besides the codes, NeedRatePlanInformation can trigger this block, and then
                    // RatePlanCode may end up null or empty.
                    request.RatePlanCandidates = new WSHTML5Server.ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate[1];
                    request.RatePlanCandidates[0] = new WSHTML5Server.ArrayOfRatePlanCandidatesTypeRatePlanCandidateRatePlanCandidate();
                    // Same fallback as in the rate plan request: PriceRateCode first, PackageCode
                    // when PriceRateCode is empty.
                    request.RatePlanCandidates[0].RatePlanCode = !string.IsNullOrEmpty(pmsData.PriceRateCode) ? pmsData.PriceRateCode : pmsData.PackageCode;
                    request.RatePlanCandidates[0].RPH = "1";

                    // Add extension to RatePlanCandidates.
                    WSHTML5Server.TPAMappingRatePlanCandidateMapping ratePlanCandidateMapping = this.GetNHRatePlanCandidateMapping(pmsData, elementType);
                    // A null mapping, e.g. with only PriceRateCode or PackageCode set, leaves the
                    // candidate without a mapping extension.
                    if (ratePlanCandidateMapping != null)
                    {
                        itemsTpaChannelMapping.Add(ratePlanCandidateMapping);
                    }
                }

                // Both codes are required: SectionCode set with an empty ServiceCode adds no
                // service mapping. When added, it follows the entity and rate plan candidate
                // mappings.
                if (!string.IsNullOrEmpty(pmsData.SectionCode) && !string.IsNullOrEmpty(pmsData.ServiceCode))
                {
                    WSHTML5Server.ServiceMapping requestedService = new WSHTML5Server.ServiceMapping();
                    requestedService.SectionCode = pmsData.SectionCode;
                    requestedService.ServiceCode = pmsData.ServiceCode;
                    itemsTpaChannelMapping.Add(requestedService);
                }

                // Entity, rate plan candidate and service mappings share one TPAMapping, added
                // after the channel and avail items.
                if (itemsTpaChannelMapping != null && itemsTpaChannelMapping.Count > 0)
                {
                    WSHTML5Server.TPAMapping tpaMapping = new WSHTML5Server.TPAMapping();
                    tpaMapping.ID = ExportPMSDataBase.TPAMAPPINGID;
                    tpaMapping.Items = itemsTpaChannelMapping.ToArray();
                    itemsTpa.Add(tpaMapping);
                }

                // Always true here, because itemsTpa already holds the channel and avail items.
                if (itemsTpa != null && itemsTpa.Count > 0)
                {
                    request.TPA_Extensions = new WSHTML5Server.TPA_ExtensionsType();
                    request.TPA_Extensions.Items = itemsTpa.ToArray();
                }

                // Because itemsTpa is never empty, every PMSData produces a request, with or
                // without a room type.
                if (pmsInfo.WSRequest.RoomTypeCandidates != null || (itemsTpa != null && itemsTpa.Count > 0))
                {
                    hotelsAvailRequest.Add(pmsInfo);
                }
            }

            // Order follows the visiting order of PMSDataList.Values.
            return hotelsAvailRequest;
        }

        /// <summary>
        /// Particularidades de obtención del objeto con el número de huéspedes.
        /// </summary>
        /// <param name="pmsData">
        /// Datos para envío.
        /// </param>
        /// <returns>
        /// Objeto con el número de huéspedes.
        /// </returns>
        protected virtual object ParticularGetGuestCount(PMSData pmsData)
        {
            // Base behaviour adds no guest count; a subclass can return a GuestCountType of the
            // matching service here, and GetNHHotelRatePlanRequest adds whatever non-null object
            // it gets.
            return null;
        }

        /// <summary>
        /// Particularidades de obtención del objeto con el número de huéspedes Cloud por la parametrización de Precios por personas.
        /// </summary>
        /// <param name="pmsData">
        /// Datos para envío.
        /// </param>
        /// <returns>
        /// Objeto con el número de huéspedes Cloud por la parametrización de Precios por personas.
        /// </returns>
        protected virtual object ParticularGetGuestCountCloudByPricePersonsRequirements(PMSData pmsData)
        {
            // Stays null when HasExportPriceRequirements is false, or when no adult or child entry
            // is produced.
            GuestCountType guestCountPMS = null;
            if (pmsData.HasExportPriceRequirements)
            {
                List<GuestCountTypeGuestCount> guestCounts = new List<GuestCountTypeGuestCount>();

                // A null MaxAdults counts as 1, so adults are sent by default; MaxAdults of 0 or
                // less skips adult entries.
                if ((pmsData.MaxAdults ?? 1) >= 1)
                {
                    // MinAdults is clamped to at least 1 and a null counts as 1, so no entry has a
                    // count of zero.
                    int count = (pmsData.MinAdults ?? 1) < 1 ? 1 : (pmsData.MinAdults ?? 1);
                    // Adds one entry per adult count from min to max inclusive: Min 2, Max 4 gives
                    // counts 2, 3 and 4. If Min exceeds Max, the loop does not run.
                    for (; count <= (pmsData.MaxAdults ?? 1); count++)
                    {
                        guestCounts.Add(new GuestCountTypeGuestCount { AgeQualifyingCode = ADULTCODE, Count = count });
                    }
                    // After the loop count is one past the max, so with Min 2, Max 4 and
                    // ExtraAdults true an extra entry with count 5 is added; with Min 3 and Max 2
                    // the extra entry has count 3.
                    if (pmsData.ExtraAdults.HasValue && pmsData.ExtraAdults.Value)
                        guestCounts.Add(new GuestCountTypeGuestCount { AgeQualifyingCode = ADULTCODE, Count = count });
                }
                // Children follow the same rules as adults, but use the literal code "8" instead
                // of ADULTCODE.
                if ((pmsData.MaxChilds ?? 1) >= 1)
                {
                    int count = (pmsData.MinChilds ?? 1) < 1 ? 1 : (pmsData.MinChilds ?? 1);
                    for (; count <= (pmsData.MaxChilds ?? 1); count++)
                    {
                        guestCounts.Add(new GuestCountTypeGuestCount { AgeQualifyingCode = "8", Count = count });
                    }
                    if (pmsData.ExtraChilds.HasValue && pmsData.ExtraChilds.Value)
                        guestCounts.Add(new GuestCountTypeGuestCount { AgeQualifyingCode = "8", Count = count });
                }
                // With HasExportPriceRequirements set, the list is empty only when both MaxAdults
                // and MaxChilds are below 1, e.g. both 0; null is returned then rather than an
                // empty GuestCountType.
                if (guestCounts.Any())
                {
                    guestCountPMS = new GuestCountType();
                    guestCountPMS.GuestCount = guestCounts.ToArray();
                }
            }

            // Returned as object so it can be placed directly into a TPA extensions array.
            return guestCountPMS;
        }

        /// <summary>
        /// Particularidades de obtención del objeto con el número de huéspedes NH por la parametrización de Precios por personas.
        /// </summary>
        /// <param name="pmsData">
        /// Datos para envío.
        /// </param>
        /// <returns>
        /// Objeto con el número de huéspedes NH por la parametrización de Precios por personas.
        /// </returns>
        protected virtual object ParticularGetGuestCountNHByPricePersonsRequirements(PMSData pmsData)
        {
            // Same algorithm as the Cloud version, built with the WSHTML5Server types; changes to
            // the counting rules need to be made in both methods.
            WSHTML5Server.GuestCountType guestCountPMS = null;
            if (pmsData.HasExportPriceRequirements)
            {
                List<WSHTML5Server.GuestCountTypeGuestCount> guestCounts = new List<WSHTML5Server.GuestCountTypeGuestCount>();

                if ((pmsData.MaxAdults ?? 1) >= 1)
                {
                    // Null or values below 1 become 1, so counting starts at 1 or more.
                    int count = (pmsData.MinAdults ?? 1) < 1 ? 1 : (pmsData.MinAdults ?? 1);
                    for (; count <= (pmsData.MaxAdults ?? 1); count++)
                    {
                        guestCounts.Add(new WSHTML5Server.GuestCountTypeGuestCount { AgeQualifyingCode = ADULTCODE, Count = count });
                    }
                    // The extra adult entry uses the count one past MaxAdults, or MinAdults when
                    // MinAdults exceeds MaxAdults.
                    if (pmsData.ExtraAdults.HasValue && pmsData.ExtraAdults.Value)
                        guestCounts.Add(new WSHTML5Server.GuestCountTypeGuestCount { AgeQualifyingCode = ADULTCODE, Count = count });
                }
                if ((pmsData.MaxChilds ?? 1) >= 1)
                {
                    int count = (pmsData.MinChilds ?? 1) < 1 ? 1 : (pmsData.MinChilds ?? 1);
                    // Children counts run from the clamped minimum to MaxChilds inclusive, under
                    // the code "8".
                    for (; count <= (pmsData.MaxChilds ?? 1); count++)
                    {
                        guestCounts.Add(new WSHTML5Server.GuestCountTypeGuestCount { AgeQualifyingCode = "8", Count = count });
                    }
                    if (pmsData.ExtraChilds.HasValue && pmsData.ExtraChilds.Value)
                        guestCounts.Add(new WSHTML5Server.GuestCountTypeGuestCount { AgeQualifyingCode = "8", Count = count });
                }
                // An empty list yields null instead of a GuestCountType with no entries.
                if (guestCounts.Any())
                {
                    guestCountPMS = new WSHTML5Server.GuestCountType();
                    guestCountPMS.GuestCount = guestCounts.ToArray();
                }
            }

            return guestCountPMS;
        }

        /// <summary>
        /// Obtiene si se necesitan enviar datos de plan de tarifas.
        /// </summary>
        /// <param name="pmsData">
        /// Datos para envío.
        /// </param>
        /// <param name="elementType">
        /// Tipo del elemento a exportar.
        /// </param>
        /// <returns>
        /// Variable que indica si se necesitan enviar datos de plan de tarifas.
        /// </returns>
        protected virtual bool NeedRatePlanInformation(PMSData pmsData, EExportElementType elementType)
        {
            // Returns true only when RatePlan is non-empty and the element type is one of the
            // listed restriction, arrival, departure, length-of-stay, master or price types; any
            // other element type yields false.
            bool needSendInformation = false;
            if (!string.IsNullOrEmpty(pmsData.RatePlan))
            {
                // The stacked cases fall through to a single assignment, and with no default
                // branch the unlisted types leave the value false.
                switch (elementType)
                {
                    case EExportElementType.Restrictions: 
                    case EExportElementType.Master: 
                    case EExportElementType.Arrival:
                    case EExportElementType.Departure:
                    case EExportElementType.ArrivalMaxLOS:
                    case EExportElementType.ArrivalMinLOS:
                    case EExportElementType.DepartureMaxLOS:
                    case EExportElementType.DepartureMinLOS:
                    case EExportElementType.StayThroughMaxLOS:
                    case EExportElementType.StayThroughMinLOS:
                    case EExportElementType.Prices: needSendInformation = true; break;
                }
            }
            return needSendInformation;
        }

        /// <summary>
        /// Consultar el objeto de mapeo Cloud.
        /// </summary>
        /// <param name="pmsData">
        /// Datos para envío.
        /// </param>
        /// <param name="elementType">
        /// Tipo del elemento a exportar.
        /// </param>
        /// <returns>
        /// Objeto de mapeo Cloud.
        /// </returns>
        protected virtual TPAMappingRatePlanCandidateMapping GetCloudRatePlanCandidateMapping(PMSData pmsData, EExportElementType elementType)
        {
            // Returns null unless an operator or allotment code is present or
            // NeedRatePlanInformation holds.
            TPAMappingRatePlanCandidateMapping tpaMappingRatePlanCandidate = null;
            if (!string.IsNullOrEmpty(pmsData.OperatorCode) || !string.IsNullOrEmpty(pmsData.AllotmentCode) ||
                this.NeedRatePlanInformation(pmsData, elementType))
            {
                tpaMappingRatePlanCandidate = new TPAMappingRatePlanCandidateMapping();
                // RPH "1" links this mapping to the single rate plan candidate, which the callers
                // also give RPH "1".
                tpaMappingRatePlanCandidate.RatePlanCandidateRPH = "1";
                // Operator and allotment codes are copied as they are, so an empty or null value
                // can be sent when the mapping was triggered by the other condition.
                tpaMappingRatePlanCandidate.OperatorCode = pmsData.OperatorCode;
                tpaMappingRatePlanCandidate.AllotmentCode = pmsData.AllotmentCode;
                // The meal plan code is sent only when NeedRatePlanInformation holds, which
                // guarantees that RatePlan is non-empty before it is parsed.
                if (this.NeedRatePlanInformation(pmsData, elementType))
                {
                    tpaMappingRatePlanCandidate.MealPlanCodeSpecified = true;
                    // RatePlan is parsed as an integer and shifted down by one: "1" becomes enum
                    // value 0 and "3" becomes 2. A non-numeric RatePlan makes int.Parse throw
                    // FormatException, and an out-of-range number gives an undefined enum value.
                    tpaMappingRatePlanCandidate.MealPlanCode = (WSCloudSupport.WSAlmeVoCloud.PMSRatePlans)System.Enum.ToObject(typeof(WSCloudSupport.WSAlmeVoCloud.PMSRatePlans), int.Parse(pmsData.RatePlan) - 1);
                }
            }

            return tpaMappingRatePlanCandidate;
        }

        /// <summary>
        /// Obtener el objeto de mapeo NH.
        /// </summary>
        /// <param name="pmsData">
        /// Datos para envío.
        /// </param>
        /// <param name="elementType">
        /// Tipo del elemento a exportar.
        /// </param>
        /// <returns>
        /// Objeto de mapeo NH.
        /// </returns>
        protected virtual WSHTML5Server.TPAMappingRatePlanCandidateMapping GetNHRatePlanCandidateMapping(PMSData pmsData, EExportElementType elementType)
        {
            // Returns null unless an operator, allotment or virtual availability projection code
            // is present or NeedRatePlanInformation holds.
            WSHTML5Server.TPAMappingRatePlanCandidateMapping tpaMappingRatePlanCandidate = null;
            // PackageCode is not part of this condition: an entry with only a PackageCode and no
            // qualifying RatePlan gets no mapping.
            if (!string.IsNullOrEmpty(pmsData.OperatorCode) || !string.IsNullOrEmpty(pmsData.AllotmentCode) ||
                !string.IsNullOrEmpty(pmsData.VirtualAvailabilityProjectionCode) ||
                this.NeedRatePlanInformation(pmsData, elementType))
            {
                tpaMappingRatePlanCandidate = new WSHTML5Server.TPAMappingRatePlanCandidateMapping();
                tpaMappingRatePlanCandidate.RatePlanCandidateRPH = "1";
                // Unlike the Cloud variant, each code is copied only when non-empty, so absent
                // codes stay unset on the mapping.
                if (!string.IsNullOrEmpty(pmsData.OperatorCode))
                    tpaMappingRatePlanCandidate.OperatorCode = pmsData.OperatorCode;
                if (!string.IsNullOrEmpty(pmsData.AllotmentCode))
                    tpaMappingRatePlanCandidate.AllotmentCode = pmsData.AllotmentCode;
                if (!string.IsNullOrEmpty(pmsData.VirtualAvailabilityProjectionCode))
                    tpaMappingRatePlanCandidate.VirtualAvailabilityProjectionCode = pmsData.VirtualAvailabilityProjectionCode;
                // PackageCode rides along only when the mapping was created for one of the other
                // reasons.
                if (!string.IsNullOrEmpty(pmsData.PackageCode))
                    tpaMappingRatePlanCandidate.PackageCode = pmsData.PackageCode;
                if (this.NeedRatePlanInformation(pmsData, elementType))
                {
                    tpaMappingRatePlanCandidate.MealPlanCodeSpecified = true;
                    // Same parse-and-shift rule as the Cloud variant: the numeric RatePlan minus
                    // one selects the PMSRatePlans1 value.
                    tpaMappingRatePlanCandidate.MealPlanCode = (WSHTML5Server.PMSRatePlans1)System.Enum.ToObject(typeof(WSHTML5Server.PMSRatePlans1), int.Parse(pmsData.RatePlan) - 1);
                }
                // Every mapping built here explicitly sends AsStay as false, with its Specified
                // flag set so the value is sent.
                tpaMappingRatePlanCandidate.AsStaySpecified = true;
                tpaMappingRatePlanCandidate.AsStay = false;
            }

            return tpaMappingRatePlanCandidate;
        }
    }
}
