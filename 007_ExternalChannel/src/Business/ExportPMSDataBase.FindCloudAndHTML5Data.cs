/*
 * Gathers one hotel's availability, restriction and price data for export. It builds OTA requests,
 * groups them and sends them in batches to either the cloud web service or the HTML5 PMS service.
 * Both FindCloudDataToExport and FindHTML5DataToExport take the same path: for each requested
 * export type with a set date range they build one request per PMS data entry, and group requests
 * that share a key. They then split the groups into batches of
 * GeneralConfiguration.WSAsyncQuantity and hand each batch to RunAsync with a per-group call
 * method such as CallWSHTML5Availability. All availability and restriction batches finish before
 * any price request is built, and a failed batch or build step throws out of the method. The HTML5
 * per-group calls send the first request of their group and pass the whole group with the response
 * to an analysis method. The cloud path can instead read a saved availability response from
 * GeneralConfiguration.LoadFile and analyze it without calling the service.
 */
#region Usings

#region System

using System;
using System.Collections.Generic;
using System.Text;

#endregion System

#region WebBusiness

using System.Linq;
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using CommonTraceLog;
using ExternalChannelsCommon;

#endregion WebBusiness

#endregion Usings

namespace ExternalChannel.Business
{
    public abstract partial class ExportPMSDataBase : ChannelBase
    {
        #region Protected Functions

        /// <summary>
        /// Cloud counterpart of FindHTML5DataToExport with the same two phases, availability and
        /// restrictions first and prices after. When GeneralConfiguration.LoadFile is set, one
        /// analysis of that file's contents takes the place of both phases.
        /// </summary>
        protected virtual void FindCloudDataToExport()
        {
            #region Load Configuration

            // A non-empty LoadFile path skips all request building and service calls. The file
            // must hold an XML-serialized OTA_HotelAvailGetRS, and no price data is read in this
            // mode.
            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                try
                {
                    OTA_HotelAvailGetRS lObjOTA_HotelAvailGetRS = null;
                    // The file text is turned into UTF-8 bytes so XmlSerializer can read it from a
                    // MemoryStream. A missing file, or XML that does not match
                    // OTA_HotelAvailGetRS, throws and lands in the catch below.
                    string lObjXmlString = System.IO.File.ReadAllText(GeneralConfiguration.LoadFile);
                    System.Xml.Serialization.XmlSerializer lObjXMLSerializeXmlDocument = new System.Xml.Serialization.XmlSerializer(typeof(OTA_HotelAvailGetRS));
                    UTF8Encoding lObjUTF8 = new UTF8Encoding();
                    System.IO.MemoryStream lObjMemoryStream = new System.IO.MemoryStream(lObjUTF8.GetBytes(lObjXmlString));
                    System.Xml.XmlTextWriter lObjXmlWriter = new System.Xml.XmlTextWriter(lObjMemoryStream, Encoding.UTF8);
                    lObjOTA_HotelAvailGetRS = (OTA_HotelAvailGetRS)lObjXMLSerializeXmlDocument.Deserialize(lObjMemoryStream);

                    // The loaded response is always analyzed as Availability, with null in place
                    // of a request group, because no requests were built for it.
                    AnalizeCloudResponse(lObjOTA_HotelAvailGetRS, EExportElementType.Availability, null);
                }
                catch (Exception ex)
                {
                    // Read and parse errors are logged and rethrown as they are, not wrapped in
                    // ExportProcessException like the request-building errors further down.
                    GeneralLog.TraceError("Exception while calling WS to get availability/restrictions: ", ex);
                    throw ex;
                }
            }
            else
            #endregion Load Configuration
            {
                #region Create Map Request

                List<PMSCloudAvailabilityRequest> lLstPMSCloudAvailabilityRequest = null;
                // Two-level map: export type, then a grouping key taken from the PMS data, leading
                // to the list of requests that share that key. Each list later becomes one call
                // group.
                Dictionary<EExportElementType, Dictionary<string, List<PMSCloudAvailabilityRequest>>> lDicRequestsWithSameChannelPropertyInfoByType =
                 new Dictionary<EExportElementType, Dictionary<string, List<PMSCloudAvailabilityRequest>>>();
                Dictionary<string, List<PMSCloudAvailabilityRequest>> lDicRequestsWithSameChannelPropertyInfo = null;
                List<PMSCloudAvailabilityRequest> lLstRequestWithSameChannelPropertyInfo = null;

                try
                {
                    // A null ExportRequestByType leaves the map empty, so the call phase below is
                    // skipped.
                    if (ExportRequest.ExportRequestByType != null)
                    {
                        // Only the eleven availability and restriction types take part, and only
                        // when both From and To are later than DateTime.MinValue. A type with
                        // either date left at its default is ignored. Prices are handled in the
                        // second phase.
                        foreach (KeyValuePair<EExportElementType, DataRequest> lObjKeyValue
                            in ExportRequest.ExportRequestByType.Where(x => (x.Key == EExportElementType.Availability
                                || x.Key == EExportElementType.Restrictions || x.Key == EExportElementType.Master
                                || x.Key == EExportElementType.Arrival || x.Key == EExportElementType.Departure
                                || x.Key == EExportElementType.ArrivalMaxLOS || x.Key == EExportElementType.ArrivalMinLOS
                                || x.Key == EExportElementType.DepartureMaxLOS || x.Key == EExportElementType.DepartureMinLOS
                                || x.Key == EExportElementType.StayThroughMaxLOS || x.Key == EExportElementType.StayThroughMinLOS)
                                && (x.Value.From > DateTime.MinValue && x.Value.To > DateTime.MinValue)))
                        {
                            #region Create CloudAvailability Request

                            // One request per PMS data entry of this type. Each request carries
                            // its PMSApplicationControlData, which is what the grouping keys are
                            // computed from.
                            lLstPMSCloudAvailabilityRequest = GetCloudHotelAvailRequest(lObjKeyValue.Value, lObjKeyValue.Key);

                            #endregion Create CloudAvailability Request

                            #region Create Filters on Availability or Restrictions

                            // Availability requests ask the service for booking limits with the
                            // SetLimit message type. Each Specified flag is set as well, because
                            // XmlSerializer leaves out a member whose companion Specified flag is
                            // false.
                            if (lObjKeyValue.Key == EExportElementType.Availability)
                            {
                                //Add LimitMessageType set for GetAvailability after analize proccess
                                foreach (var lObjPMSCloudAvailabilityRequest in lLstPMSCloudAvailabilityRequest)
                                {
                                    lObjPMSCloudAvailabilityRequest.WSRequest.SendBookingLimit = true;
                                    lObjPMSCloudAvailabilityRequest.WSRequest.SendBookingLimitSpecified = true;
                                    lObjPMSCloudAvailabilityRequest.WSRequest.BookingLimitMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestBookingLimitMessageType.SetLimit;
                                    lObjPMSCloudAvailabilityRequest.WSRequest.BookingLimitMessageTypeSpecified = true;

                                    var lStrPriceKey = GetAvailabilityKey(lObjPMSCloudAvailabilityRequest.PMSApplicationControlData);

                                    // TryGetValue writes null to the out variable when the key is
                                    // missing, so the variables reused across iterations never
                                    // carry an earlier list over to a different key.
                                    lDicRequestsWithSameChannelPropertyInfoByType.TryGetValue(lObjKeyValue.Key, out lDicRequestsWithSameChannelPropertyInfo);

                                    if (lDicRequestsWithSameChannelPropertyInfo == null)
                                    {
                                        lDicRequestsWithSameChannelPropertyInfo = new Dictionary<string, List<PMSCloudAvailabilityRequest>>();
                                        lDicRequestsWithSameChannelPropertyInfoByType.Add(lObjKeyValue.Key, lDicRequestsWithSameChannelPropertyInfo);
                                    }

                                    // Grouping uses GetAvailabilityKey. For example, three entries
                                    // that give the same key end up in one list of three, and
                                    // later in one call group.
                                    lDicRequestsWithSameChannelPropertyInfo.TryGetValue(lStrPriceKey, out lLstRequestWithSameChannelPropertyInfo);

                                    if (lLstRequestWithSameChannelPropertyInfo == null)
                                    {
                                        lLstRequestWithSameChannelPropertyInfo = new List<PMSCloudAvailabilityRequest>();
                                        lDicRequestsWithSameChannelPropertyInfo.Add(lStrPriceKey, lLstRequestWithSameChannelPropertyInfo);
                                    }
                                    lLstRequestWithSameChannelPropertyInfo.Add(lObjPMSCloudAvailabilityRequest);
                                }
                            }
                            else if (lObjKeyValue.Key == EExportElementType.Restrictions || lObjKeyValue.Key == EExportElementType.Master || lObjKeyValue.Key == EExportElementType.Arrival || lObjKeyValue.Key == EExportElementType.Departure || lObjKeyValue.Key == EExportElementType.ArrivalMaxLOS
                                || lObjKeyValue.Key == EExportElementType.ArrivalMinLOS || lObjKeyValue.Key == EExportElementType.DepartureMaxLOS
                                || lObjKeyValue.Key == EExportElementType.DepartureMinLOS || lObjKeyValue.Key == EExportElementType.StayThroughMaxLOS || lObjKeyValue.Key == EExportElementType.StayThroughMinLOS)
                            {
                                // Restrictions matches both this block and the length-of-stay
                                // block below. Its requests get status candidates here, and the
                                // next block then replaces them. Master, Arrival and Departure
                                // pass through this block only.
                                if (lObjKeyValue.Key == EExportElementType.Restrictions || lObjKeyValue.Key == EExportElementType.Master
                                    || lObjKeyValue.Key == EExportElementType.Arrival || lObjKeyValue.Key == EExportElementType.Departure)
                                {
                                    //Add Restriction Filters
                                    foreach (PMSCloudAvailabilityRequest lObjPMSCloudAvailabilityRequest in lLstPMSCloudAvailabilityRequest)
                                    {
                                        // Each request gets the status candidates chosen for its
                                        // export type and is then filed under that type by
                                        // AddCloudRestrictionElementToRequestByTypeDict.
                                        lObjPMSCloudAvailabilityRequest.WSRequest.RestrictionStatusCandidates = GetCloudRestrictionStatusCandidates(lObjKeyValue.Key);
                                        AddCloudRestrictionElementToRequestByTypeDict(lDicRequestsWithSameChannelPropertyInfoByType, lObjKeyValue.Key, lObjPMSCloudAvailabilityRequest);
                                    }
                                }

                                if (lObjKeyValue.Key == EExportElementType.Restrictions || lObjKeyValue.Key == EExportElementType.ArrivalMaxLOS
                                        || lObjKeyValue.Key == EExportElementType.ArrivalMinLOS || lObjKeyValue.Key == EExportElementType.DepartureMaxLOS
                                        || lObjKeyValue.Key == EExportElementType.DepartureMinLOS || lObjKeyValue.Key == EExportElementType.StayThroughMaxLOS || lObjKeyValue.Key == EExportElementType.StayThroughMinLOS
                                    )
                                {
                                    //Add LengthOfStay Restriction Filters
                                    foreach (PMSCloudAvailabilityRequest lObjPMSCloudAvailabilityRequest in lLstPMSCloudAvailabilityRequest)
                                    {
                                        // Length-of-stay types only get LengthsOfStayCandidates.
                                        // Restrictions also gets a fresh status candidates object
                                        // with SendAllRestrictions set, which takes the place of
                                        // the one set in the block above.
                                        lObjPMSCloudAvailabilityRequest.WSRequest.LengthsOfStayCandidates = GetCloudLengthsOfStayCandidates(lObjKeyValue.Key);
                                        if (lObjKeyValue.Key == EExportElementType.Restrictions)
                                        {
                                            lObjPMSCloudAvailabilityRequest.WSRequest.RestrictionStatusCandidates = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates();
                                            lObjPMSCloudAvailabilityRequest.WSRequest.RestrictionStatusCandidates.SendAllRestrictionsSpecified = true;
                                            lObjPMSCloudAvailabilityRequest.WSRequest.RestrictionStatusCandidates.SendAllRestrictions = true;
                                        }
                                        AddCloudRestrictionElementToRequestByTypeDict(lDicRequestsWithSameChannelPropertyInfoByType, lObjKeyValue.Key, lObjPMSCloudAvailabilityRequest);
                                    }
                                }
                            }

                            #endregion
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while building requests is logged with its details and replaced
                    // by an ExportProcessException with a fixed message, so the call phase never
                    // runs on a partly built map.
                    GeneralLog.TraceError("Error creating WSAlmeVo request for method GetExternalChannelAvailability, error:", ex);
                    throw new ExportProcessException("Error on create WS request");
                }

                #endregion Create Map Request

                #region Calling WSAlmeVo Avail

                // Skipped when no type produced a request, for example when every date range is
                // unset.
                if (lDicRequestsWithSameChannelPropertyInfoByType != null && lDicRequestsWithSameChannelPropertyInfoByType.Any())
                {
                    try
                    {
                        // Batches fill up to WSAsyncQuantity call groups before a new one starts,
                        // and the count runs across export types, so one batch can mix types.
                        // Example: a quantity of 3 with 5 Availability groups and 2 Restrictions
                        // groups gives batches of 3, 3 and 1. The second batch holds two
                        // Availability groups and one Restrictions group.
                        var lLstGroupOfRequests = new List<List<WSCloudAvailabilityRequest>>();
                        var lLstCloudAvailabilityRequest = new List<WSCloudAvailabilityRequest>();
                        lLstGroupOfRequests.Add(lLstCloudAvailabilityRequest);

                        foreach (var keyValue in lDicRequestsWithSameChannelPropertyInfoByType)
                        {
                            foreach (var lDicRequestByType in keyValue.Value)
                            {
                                if (lLstCloudAvailabilityRequest.Count == GeneralConfiguration.WSAsyncQuantity)
                                {
                                    lLstCloudAvailabilityRequest = new List<WSCloudAvailabilityRequest>();
                                    lLstGroupOfRequests.Add(lLstCloudAvailabilityRequest);
                                }
                                // Each item pairs the export type with the whole list of requests
                                // that share one key.
                                lLstCloudAvailabilityRequest.Add(new WSCloudAvailabilityRequest()
                                {
                                    ExportType = keyValue.Key,
                                    RequestInformation = lDicRequestByType.Value
                                });
                            }
                        }

                        // Batches run one after another. When RunAsync reports a batch as failed,
                        // the method throws before the next batch starts. Each batch is allowed
                        // CloudTimeout plus WSAsyncTimeOut.
                        foreach (var lLstRequestByType in lLstGroupOfRequests)
                        {
                            var lBoolResponse = RunAsync<WSCloudAvailabilityRequest>(lLstRequestByType, x => CallWSCloudAvailability(x),
                                                                                GeneralConfiguration.CloudTimeout + GeneralConfiguration.WSAsyncTimeOut);
                            if (!lBoolResponse)
                                throw new ExportProcessException("Error on WS call");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Both the ExportProcessException thrown above and errors from the calls
                        // are logged here and rethrown, so the price phase is never reached after
                        // a failed availability call.
                        GeneralLog.TraceError("Error calling WSCloud method: GetExternalChannelAvailability, error:", ex);
                        throw ex;
                    }
                }

                #endregion Calling WSAlmeVo

                #region Price

                #region Create Map Request

                List<PMSCloudPriceRequest> lLstPMSCloudPriceRequest = null;
                OTA_HotelRatePlanRQ lObjOTA_HotelRatePlanRQ = new OTA_HotelRatePlanRQ();
                Dictionary<string, List<PMSCloudPriceRequest>> lDicPriceRequestsWithSameChannelPropertyInfo = null;
                List<PMSCloudPriceRequest> lLstPriceRequestWithSameChannelPropertyInfo = null;

                try
                {
                    if (ExportRequest.ExportRequestByType != null)
                    {
                        // The price map has a single level keyed by GetPriceKey, since only the
                        // Prices type is involved. It is created only when ExportRequestByType is
                        // set and otherwise stays null, which the null check before the price
                        // calls handles.
                        lDicPriceRequestsWithSameChannelPropertyInfo =
                         new Dictionary<string, List<PMSCloudPriceRequest>>();
                        // Only the Prices entry is used, and only when both of its dates are set.
                        foreach (KeyValuePair<EExportElementType, DataRequest> lObjKeyValue
                            in ExportRequest.ExportRequestByType.Where(x => x.Key == EExportElementType.Prices
                                && (x.Value.From > DateTime.MinValue && x.Value.To > DateTime.MinValue)))
                        {
                            #region Create CloudPrice Request

                            lLstPMSCloudPriceRequest = GetCloudHotelRatePlanRequest(lObjKeyValue.Value, lObjKeyValue.Key);

                            #endregion Create CloudPrice Request

                            #region Create Map by Key

                            // Each returned request is filed under the price key of its PMS data,
                            // so entries with the same key are sent as one call group.
                            foreach (PMSCloudPriceRequest lObjPMSCloudPriceRequest in lLstPMSCloudPriceRequest)
                            {
                                var lStrPriceKey = GetPriceKey(lObjPMSCloudPriceRequest.PMSApplicationControlData);

                                lDicPriceRequestsWithSameChannelPropertyInfo.TryGetValue(lStrPriceKey, out lLstPriceRequestWithSameChannelPropertyInfo);

                                if (lLstPriceRequestWithSameChannelPropertyInfo == null)
                                {
                                    lLstPriceRequestWithSameChannelPropertyInfo = new List<PMSCloudPriceRequest>();
                                    lDicPriceRequestsWithSameChannelPropertyInfo.Add(lStrPriceKey, lLstPriceRequestWithSameChannelPropertyInfo);
                                }
                                lLstPriceRequestWithSameChannelPropertyInfo.Add(lObjPMSCloudPriceRequest);
                            }

                            #endregion

                        }
                    }
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Error creating WSAlmeVo request for method GetExternalChannelPrices, error:", ex);
                    // As in the availability phase, build errors surface only as an
                    // ExportProcessException with a fixed message; the details are in the log.
                    throw new ExportProcessException("Error on create WS request");
                }

                #endregion Create Map Request

                #region Calling WSAlmeVo Prices

                if (lDicPriceRequestsWithSameChannelPropertyInfo != null && lDicPriceRequestsWithSameChannelPropertyInfo.Any())
                {
                    try
                    {
                        // Price batches are dictionaries holding at most WSAsyncQuantity keys.
                        // RunAsync enumerates a dictionary as KeyValuePair items, so each
                        // CallWSCloudPrice receives one key together with its list of requests.
                        var lLstGroupOfRequests = new List<Dictionary<string, List<PMSCloudPriceRequest>>>();
                        var lLstCloudAvailabilityRequest = new Dictionary<string, List<PMSCloudPriceRequest>>();
                        lLstGroupOfRequests.Add(lLstCloudAvailabilityRequest);

                        foreach (var lDicRequestByType in lDicPriceRequestsWithSameChannelPropertyInfo)
                        {
                            if (lLstCloudAvailabilityRequest.Count == GeneralConfiguration.WSAsyncQuantity)
                            {
                                lLstCloudAvailabilityRequest = new Dictionary<string, List<PMSCloudPriceRequest>>();
                                lLstGroupOfRequests.Add(lLstCloudAvailabilityRequest);
                            }
                            lLstCloudAvailabilityRequest.Add(lDicRequestByType.Key,
                                                                                lDicRequestByType.Value);
                        }

                        foreach (var lLstRequestByType in lLstGroupOfRequests)
                        {
                            var lBoolResponse = RunAsync<KeyValuePair<string, List<PMSCloudPriceRequest>>>(lLstRequestByType, x => CallWSCloudPrice(x),
                                                                                GeneralConfiguration.CloudTimeout + GeneralConfiguration.WSAsyncTimeOut);
                            if (!lBoolResponse)
                                throw new ExportProcessException("Error on WS call");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged and rethrown; a false RunAsync result reaches this point as the
                        // ExportProcessException thrown just above.
                        GeneralLog.TraceError("Error calling WSAlmeVo method: GetExternalChannelPrices, error:", ex);
                        throw ex;
                    }
                }

                #endregion Calling WSAlmeVo

                #endregion
            }
        }

        /// <summary>
        /// Shorter form of CreatePMSDataInfo. It forwards every argument to the longer overload,
        /// with a null placed before them and two false flags and nine nulls placed after them. The
        /// last seven string parameters default to the empty string.
        /// </summary>
        protected virtual List<PMSDataInfo> CreatePMSDataInfo(EExportElementType elementType, EDataUpdateType dataUpdateType,
            DateTime dateUpdate, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode,
            string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode,
            string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string pmsSectionCode, string pmsServiceCode, string weekDays,
            string pmsValue, string pmsRoomTypeBaseQuantity = "", string pmsAllotmentNotSell = "", string pmsReservedRooms = "", string pmsBlockRooms = "", string pmsGuaranteedNotSell = "",
            string pmsOccupiedRooms = "", string pmsSalesStatesNotSell = "")
        {
            return CreatePMSDataInfo(null, elementType, dataUpdateType,
                    dateUpdate, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                    pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode,
                    pmsPackageCode, pmsRatePlanCode, pmsCurrencyCode, pmsEntityCode, pmsAgencyCode, pmsSectionCode, pmsServiceCode, weekDays,
                    pmsValue, pmsRoomTypeBaseQuantity, pmsAllotmentNotSell, pmsReservedRooms, pmsBlockRooms, pmsGuaranteedNotSell,
                    pmsOccupiedRooms, pmsSalesStatesNotSell, false, false, null, null, null, null, null, null, null, null, null);
        }

        /// <summary>
        /// Looks up room type and rate plan mappings through a new ManagePMSRoomTypeRatePlans and
        /// returns its list unchanged. It passes the HotelChannelRelationCode held in _hotel, the
        /// PMS codes as given, and true as the final argument.
        /// </summary>
        protected virtual List<MappingRoomTypeRatePlan> GetMappingRoomTypeRatePlanByPMSDataToExport(Guid hotelChannelCode, string pmsEntityCode, string pmsAgencyCode,
            string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode,
            string pmsRatePlanCode, string pmsRoomTypeCode, bool? offShorePricesWhenApply)
        {
            var lObjManagePMSRoomTypeRatePlans = new ManagePMSRoomTypeRatePlans();

            List<MappingRoomTypeRatePlan> lLstMapCodes = lObjManagePMSRoomTypeRatePlans.GetMappingRoomTypeRatePlanByPMSDataToExport(_hotel.HotelChannelRelationCode.Value,
                pmsEntityCode, pmsAgencyCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode,
                pmsPackageCode, pmsRatePlanCode, pmsRoomTypeCode, offShorePricesWhenApply, true);

            return lLstMapCodes;
        }

        /// <summary>
        /// Filters mappings by what the export type allows. Availability keeps ExportAvailability
        /// mappings, Prices keeps ExportPrices mappings that match every occupancy argument
        /// exactly, and any other type keeps ExportRestrictions mappings. The result is a deferred
        /// Where, evaluated only when enumerated.
        /// </summary>
        protected virtual IEnumerable<MappingRoomTypeRatePlan> GetMappingRoomTypeRatePlanByOperation(EExportElementType elementType, List<MappingRoomTypeRatePlan> mappings, int? minAdults, int? maxAdults, int? minChilds,
            int? maxChilds, bool? extaAdult, bool? extraChild, ERatePriceType? channelRatePriceType)
        {
            IEnumerable<MappingRoomTypeRatePlan> lEnuRoomTypeRatePlans = null;

            // A null mappings list makes Where throw ArgumentNullException here, before any
            // enumeration.
            if (elementType == EExportElementType.Availability)
                lEnuRoomTypeRatePlans = mappings.Where(x => x.ExportAvailability);
            else if (elementType == EExportElementType.Prices)
            {
                // Nullable comparisons are exact: a null argument matches only a null field.
                // Example: minAdults 1 excludes a mapping whose MinAdults is null, and maxChilds
                // null excludes one whose MaxChilds is 2.
                lEnuRoomTypeRatePlans = mappings.Where(x => x.ExportPrices
                           && x.ChannelRatePriceType == channelRatePriceType
                           && x.MinAdults == minAdults && x.MaxAdults == maxAdults
                           && x.MinChilds == minChilds && x.MaxChilds == maxChilds
                           && x.ExtraAdults == extaAdult
                           && x.ExtraChilds == extraChild
                           && x.ChannelRatePriceType == channelRatePriceType);
            }
            else
                lEnuRoomTypeRatePlans = mappings.Where(x => x.ExportRestrictions);

            return lEnuRoomTypeRatePlans;
        }

        #endregion

        /// <summary>
        /// Availability and restriction requests are built and sent first, price requests after
        /// them; a failure in either phase throws, so prices are never asked for when the
        /// availability or restriction calls fail. Only types whose From and To are both set take
        /// part.
        /// </summary>
        protected virtual void FindHTML5DataToExport()
        {
            #region Availability and restrictions

            // Created up front and never null, so the call phase only needs Any().
            Dictionary<EExportElementType, Dictionary<string, List<PMSHTML5AvailabilityRequest>>> requestsByType =
                new Dictionary<EExportElementType, Dictionary<string, List<PMSHTML5AvailabilityRequest>>>();
            Dictionary<string, List<PMSHTML5AvailabilityRequest>> requestsByKey = null;
            List<PMSHTML5AvailabilityRequest> requestsWithSameKey = null;

            try
            {
                // With no ExportRequestByType nothing is built here, and the call phase below is
                // skipped.
                if (ExportRequest.ExportRequestByType != null)
                {
                    // The same eleven types and the same date rule as the cloud path.
                    foreach (KeyValuePair<EExportElementType, DataRequest> itemType
                        in ExportRequest.ExportRequestByType.Where(x => (x.Key == EExportElementType.Availability
                            || x.Key == EExportElementType.Restrictions || x.Key == EExportElementType.Master
                            || x.Key == EExportElementType.Arrival || x.Key == EExportElementType.Departure
                            || x.Key == EExportElementType.ArrivalMaxLOS || x.Key == EExportElementType.ArrivalMinLOS
                            || x.Key == EExportElementType.DepartureMaxLOS || x.Key == EExportElementType.DepartureMinLOS
                            || x.Key == EExportElementType.StayThroughMaxLOS || x.Key == EExportElementType.StayThroughMinLOS)
                            && (x.Value.From > DateTime.MinValue && x.Value.To > DateTime.MinValue)))
                    {
                        List<PMSHTML5AvailabilityRequest> availRequests = GetHTML5HotelAvailRequest(itemType.Value, itemType.Key);

                        if (itemType.Key == EExportElementType.Availability)
                        {
                            // Availability asks for the booking limits and is grouped by
                            // GetAvailabilityKey, like the cloud requests.
                            foreach (PMSHTML5AvailabilityRequest availRequest in availRequests)
                            {
                                availRequest.WSRequest.SendBookingLimit = true;
                                availRequest.WSRequest.SendBookingLimitSpecified = true;
                                availRequest.WSRequest.BookingLimitMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestBookingLimitMessageType.SetLimit;
                                availRequest.WSRequest.BookingLimitMessageTypeSpecified = true;

                                string key = GetAvailabilityKey(availRequest.PMSApplicationControlData);

                                // The type level and the key list are created on first use.
                                // TryGetValue resets the out variables to null when a key is
                                // missing, so a list from an earlier iteration is never reused for
                                // a new key.
                                requestsByType.TryGetValue(itemType.Key, out requestsByKey);
                                if (requestsByKey == null)
                                {
                                    requestsByKey = new Dictionary<string, List<PMSHTML5AvailabilityRequest>>();
                                    requestsByType.Add(itemType.Key, requestsByKey);
                                }

                                requestsByKey.TryGetValue(key, out requestsWithSameKey);
                                if (requestsWithSameKey == null)
                                {
                                    requestsWithSameKey = new List<PMSHTML5AvailabilityRequest>();
                                    requestsByKey.Add(key, requestsWithSameKey);
                                }
                                requestsWithSameKey.Add(availRequest);
                            }
                        }
                        else
                        {
                            // Restrictions passes through this block and the next one, and the
                            // next block replaces the status candidates set here. Master, Arrival
                            // and Departure stop after this block.
                            if (itemType.Key == EExportElementType.Restrictions || itemType.Key == EExportElementType.Master
                                || itemType.Key == EExportElementType.Arrival || itemType.Key == EExportElementType.Departure)
                            {
                                foreach (PMSHTML5AvailabilityRequest availRequest in availRequests)
                                {
                                    availRequest.WSRequest.RestrictionStatusCandidates = GetHTML5RestrictionStatusCandidates(itemType.Key);
                                    // Unlike availability, these requests are grouped by
                                    // GetRestrictionsKey inside
                                    // AddHTML5RestrictionElementToRequestByTypeDict.
                                    AddHTML5RestrictionElementToRequestByTypeDict(requestsByType, itemType.Key, availRequest);
                                }
                            }

                            if (itemType.Key == EExportElementType.Restrictions || itemType.Key == EExportElementType.ArrivalMaxLOS
                                || itemType.Key == EExportElementType.ArrivalMinLOS || itemType.Key == EExportElementType.DepartureMaxLOS
                                || itemType.Key == EExportElementType.DepartureMinLOS || itemType.Key == EExportElementType.StayThroughMaxLOS
                                || itemType.Key == EExportElementType.StayThroughMinLOS)
                            {
                                foreach (PMSHTML5AvailabilityRequest availRequest in availRequests)
                                {
                                    availRequest.WSRequest.LengthsOfStayCandidates = GetHTML5LengthsOfStayCandidates(itemType.Key);
                                    // Restrictions asks for every restriction together with the
                                    // lengths of stay.
                                    if (itemType.Key == EExportElementType.Restrictions)
                                    {
                                        availRequest.WSRequest.RestrictionStatusCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates();
                                        availRequest.WSRequest.RestrictionStatusCandidates.SendAllRestrictionsSpecified = true;
                                        availRequest.WSRequest.RestrictionStatusCandidates.SendAllRestrictions = true;
                                    }
                                    AddHTML5RestrictionElementToRequestByTypeDict(requestsByType, itemType.Key, availRequest);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Build errors are logged and surface as ExportProcessException with a fixed
                // message; the original exception appears only in the log.
                GeneralLog.TraceError("Error creating HTML5 request for method GetExternalChannelAvailability, error:", ex);
                throw new ExportProcessException("Error on create WS request");
            }

            if (requestsByType.Any())
            {
                try
                {
                    // The first batch is added before the loop. requestsByType only holds types
                    // with at least one key group, so that first batch never stays empty.
                    List<List<WSHTML5AvailabilityRequest>> groupsOfRequests = new List<List<WSHTML5AvailabilityRequest>>();
                    List<WSHTML5AvailabilityRequest> group = new List<WSHTML5AvailabilityRequest>();
                    groupsOfRequests.Add(group);

                    foreach (var itemType in requestsByType)
                    {
                        foreach (var itemKey in itemType.Value)
                        {
                            // Batches of WSAsyncQuantity key groups, sent one batch after another.
                            if (group.Count == GeneralConfiguration.WSAsyncQuantity)
                            {
                                group = new List<WSHTML5AvailabilityRequest>();
                                groupsOfRequests.Add(group);
                            }
                            // One item per key group: the export type plus all requests sharing
                            // that key. CallWSHTML5Availability sends only the first of them.
                            group.Add(new WSHTML5AvailabilityRequest() { ExportType = itemType.Key, RequestInformation = itemKey.Value });
                        }
                    }

                    foreach (List<WSHTML5AvailabilityRequest> callInfo in groupsOfRequests)
                    {
                        // A false result from RunAsync throws at once, so later batches are not
                        // sent. The timeout is CloudTimeout plus WSAsyncTimeOut, as on the cloud
                        // path.
                        if (!RunAsync<WSHTML5AvailabilityRequest>(callInfo, x => CallWSHTML5Availability(x),
                                GeneralConfiguration.CloudTimeout + GeneralConfiguration.WSAsyncTimeOut))
                            throw new ExportProcessException("Error on WS call");
                    }
                }
                catch (Exception ex)
                {
                    // Logged and rethrown, which ends FindHTML5DataToExport before the price phase
                    // starts.
                    GeneralLog.TraceError("Error calling HTML5 method: GetExternalChannelAvailability, error:", ex);
                    throw ex;
                }
            }

            #endregion

            #region Prices

            // Created up front, unlike the cloud price map, so the price calls below need no null
            // check.
            Dictionary<string, List<PMSHTML5PriceRequest>> priceRequestsByKey = new Dictionary<string, List<PMSHTML5PriceRequest>>();
            List<PMSHTML5PriceRequest> priceRequestsWithSameKey = null;

            try
            {
                if (ExportRequest.ExportRequestByType != null)
                {
                    foreach (KeyValuePair<EExportElementType, DataRequest> itemType
                        in ExportRequest.ExportRequestByType.Where(x => x.Key == EExportElementType.Prices
                            && (x.Value.From > DateTime.MinValue && x.Value.To > DateTime.MinValue)))
                    {
                        // GetHTML5HotelRatePlanRequest leaves out entries without a price rate
                        // code or a room type, so such entries never reach the map.
                        foreach (PMSHTML5PriceRequest priceRequest in GetHTML5HotelRatePlanRequest(itemType.Value, itemType.Key))
                        {
                            // Requests sharing the same channel and property data go in one call.
                            string key = GetPriceKey(priceRequest.PMSApplicationControlData);

                            priceRequestsByKey.TryGetValue(key, out priceRequestsWithSameKey);
                            if (priceRequestsWithSameKey == null)
                            {
                                priceRequestsWithSameKey = new List<PMSHTML5PriceRequest>();
                                priceRequestsByKey.Add(key, priceRequestsWithSameKey);
                            }
                            priceRequestsWithSameKey.Add(priceRequest);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GeneralLog.TraceError("Error creating HTML5 request for method GetExternalChannelPrices, error:", ex);
                throw new ExportProcessException("Error on create WS request");
            }

            if (priceRequestsByKey.Any())
            {
                try
                {
                    List<Dictionary<string, List<PMSHTML5PriceRequest>>> groupsOfRequests = new List<Dictionary<string, List<PMSHTML5PriceRequest>>>();
                    Dictionary<string, List<PMSHTML5PriceRequest>> group = new Dictionary<string, List<PMSHTML5PriceRequest>>();
                    groupsOfRequests.Add(group);

                    foreach (var itemKey in priceRequestsByKey)
                    {
                        // Price batches hold at most WSAsyncQuantity keys. For example, 4 keys
                        // with a quantity of 3 give batches of 3 and 1.
                        if (group.Count == GeneralConfiguration.WSAsyncQuantity)
                        {
                            group = new Dictionary<string, List<PMSHTML5PriceRequest>>();
                            groupsOfRequests.Add(group);
                        }
                        group.Add(itemKey.Key, itemKey.Value);
                    }

                    foreach (var callInfo in groupsOfRequests)
                    {
                        // The dictionary is enumerated as KeyValuePair items, one CallWSHTML5Price
                        // per key.
                        if (!RunAsync<KeyValuePair<string, List<PMSHTML5PriceRequest>>>(callInfo, x => CallWSHTML5Price(x),
                                GeneralConfiguration.CloudTimeout + GeneralConfiguration.WSAsyncTimeOut))
                            throw new ExportProcessException("Error on WS call");
                    }
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Error calling HTML5 method: GetExternalChannelPrices, error:", ex);
                    throw ex;
                }
            }

            #endregion
        }

        /// <summary>
        /// Same two-level grouping (export type, then restrictions key) as the cloud variant.
        /// </summary>
        protected virtual void AddHTML5RestrictionElementToRequestByTypeDict(Dictionary<EExportElementType, Dictionary<string, List<PMSHTML5AvailabilityRequest>>> requestsByTypeDict,
                                                                                EExportElementType exportType, PMSHTML5AvailabilityRequest element)
        {
            // Both levels are created on demand, so a new type or key starts with an empty list
            // before the element is appended.
            Dictionary<string, List<PMSHTML5AvailabilityRequest>> requestsByGroup = null;
            List<PMSHTML5AvailabilityRequest> requestsByGroupList = null;

            requestsByTypeDict.TryGetValue(exportType, out requestsByGroup);
            if (requestsByGroup == null)
            {
                requestsByGroup = new Dictionary<string, List<PMSHTML5AvailabilityRequest>>();
                requestsByTypeDict.Add(exportType, requestsByGroup);
            }

            // Restriction requests share a list when their PMS data gives the same
            // GetRestrictionsKey; availability requests are grouped by GetAvailabilityKey instead.
            string key = GetRestrictionsKey(element.PMSApplicationControlData);

            requestsByGroup.TryGetValue(key, out requestsByGroupList);
            if (requestsByGroupList == null)
            {
                requestsByGroupList = new List<PMSHTML5AvailabilityRequest>();
                requestsByGroup.Add(key, requestsByGroupList);
            }

            requestsByGroupList.Add(element);
        }

        /// <summary>
        /// One availability request per PMS data entry, over the date range and hotel of this
        /// export, carrying the channel identifier and the entity, agency and rate plan mappings.
        /// </summary>
        protected List<PMSHTML5AvailabilityRequest> GetHTML5HotelAvailRequest(DataRequest dataRequest, EExportElementType elementType)
        {
            List<PMSHTML5AvailabilityRequest> hotelsAvailRequest = new List<PMSHTML5AvailabilityRequest>();

            // Each value of PMSDataList yields exactly one request, so an empty PMSDataList gives
            // an empty result.
            foreach (PMSData pmsData in dataRequest.PMSDataList.Values)
            {
                PMSHTML5AvailabilityRequest pmsInfo = new PMSHTML5AvailabilityRequest();
                pmsInfo.PMSApplicationControlData = pmsData;
                WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequest request = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequest();
                pmsInfo.WSRequest = request;
                // Each request gets its own identifier: a new GUID written as 32 hex digits
                // without hyphens.
                request.HotelAvailRequestIdentifier = Guid.NewGuid().ToString("N");

                List<object> itemsTpa = new List<object>();
                // The channel item is always the first TPA extension item. The mapping item, when
                // present, follows it.
                itemsTpa.Add(new WSHTML5Support.Models.TPAChannelType { ChannelIdentifier = this._hotel.HotelChannelRelationCode.Value.ToString("N") });

                List<object> itemsTpaChannelMapping = new List<object>();
                // Entity and agency mappings are added only for non-empty codes.
                if (!string.IsNullOrEmpty(pmsData.EntityCode))
                    itemsTpaChannelMapping.Add(new WSHTML5Support.Models.EntityMapping { value = pmsData.EntityCode });
                if (!string.IsNullOrEmpty(pmsData.AgencyCode))
                    itemsTpaChannelMapping.Add(new WSHTML5Support.Models.AgencyMapping { value = pmsData.AgencyCode });

                request.DateRange = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestDateRange();
                // .Date drops the time of day, so the range runs over whole days from From to To.
                request.DateRange.Start = dataRequest.From.Date;
                request.DateRange.End = dataRequest.To.Date;
                request.HotelRef = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestHotelRef();
                request.HotelRef.HotelCode = this._hotel.HotelCode;

                // Without a room type code, RoomTypeCandidates stays unset.
                if (!string.IsNullOrEmpty(pmsData.RoomTypeCode))
                    request.RoomTypeCandidates = new[] { new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRoomTypeCandidate { RoomTypeCode = pmsData.RoomTypeCode } };

                // A rate plan candidate is added when the entry has a price rate, operator or
                // allotment code, or when NeedRatePlanInformation asks for one. Its RatePlanCode
                // is PriceRateCode, which can be empty when only the other conditions hold.
                if (!string.IsNullOrEmpty(pmsData.PriceRateCode) || !string.IsNullOrEmpty(pmsData.OperatorCode) || !string.IsNullOrEmpty(pmsData.AllotmentCode) ||
                    this.NeedRatePlanInformation(pmsData, elementType))
                {
                    // RPH "1" links the candidate to its mapping extension.
                    request.RatePlanCandidates = new[] { new WSHTML5Support.Models.RatePlanCandidatesTypeRatePlanCandidate { RatePlanCode = pmsData.PriceRateCode, RPH = "1" } };

                    // The mapping can still be null. For example, when only PriceRateCode is set
                    // and NeedRatePlanInformation is false, the candidate is sent without a
                    // mapping.
                    WSHTML5Support.Models.TPAMappingRatePlanCandidateMapping ratePlanCandidateMapping = this.GetHTML5RatePlanCandidateMapping(pmsData, elementType);
                    if (ratePlanCandidateMapping != null)
                        itemsTpaChannelMapping.Add(ratePlanCandidateMapping);
                }

                // The TPAMapping wrapper, with ID TPAMAPPINGID, is added only when it has at least
                // one item. A request without entity, agency or rate plan mappings carries the
                // channel item alone.
                if (itemsTpaChannelMapping.Count > 0)
                    itemsTpa.Add(new WSHTML5Support.Models.TPAMapping { ID = ExportPMSDataBase.TPAMAPPINGID, Items = itemsTpaChannelMapping.ToArray() });

                request.TPA_Extensions = new WSHTML5Support.Models.TPA_ExtensionsType();
                request.TPA_Extensions.Items = itemsTpa.ToArray();

                hotelsAvailRequest.Add(pmsInfo);
            }

            return hotelsAvailRequest;
        }

        /// <summary>
        /// One rate plan request per PMS data entry that has a price rate code and a room type; the
        /// guest counts come from ParticularGetGuestCount.
        /// </summary>
        protected List<PMSHTML5PriceRequest> GetHTML5HotelRatePlanRequest(DataRequest dataRequest, EExportElementType elementType)
        {
            List<PMSHTML5PriceRequest> result = new List<PMSHTML5PriceRequest>();

            // Entries without a PriceRateCode are skipped before any request is built.
            foreach (PMSData pmsApp in dataRequest.PMSDataList.Values.Where(x => !string.IsNullOrEmpty(x.PriceRateCode)))
            {
                PMSHTML5PriceRequest ratePlanRequest = new PMSHTML5PriceRequest();
                ratePlanRequest.PMSApplicationControlData = pmsApp;

                WSHTML5Support.Models.OTA_HotelRatePlanRQRatePlan hotelRatePlan = new WSHTML5Support.Models.OTA_HotelRatePlanRQRatePlan();
                hotelRatePlan.HotelRatePlanRequestIdentifier = Guid.NewGuid().ToString("N");
                ratePlanRequest.WSRequest = hotelRatePlan;

                hotelRatePlan.DateRange = new WSHTML5Support.Models.OTA_HotelRatePlanRQRatePlanDateRange();
                hotelRatePlan.DateRange.Start = dataRequest.From.Date;
                hotelRatePlan.DateRange.End = dataRequest.To.Date;
                hotelRatePlan.HotelRef = new WSHTML5Support.Models.OTA_HotelRatePlanRQRatePlanHotelRef();
                hotelRatePlan.HotelRef.HotelCode = _hotel.HotelCode;

                List<object> itemsForExtensions = new List<object>();
                List<object> itemsForTpaMapping = new List<object>();
                if (!string.IsNullOrEmpty(pmsApp.EntityCode))
                    itemsForTpaMapping.Add(new WSHTML5Support.Models.EntityMapping { value = pmsApp.EntityCode });
                if (!string.IsNullOrEmpty(pmsApp.AgencyCode))
                    itemsForTpaMapping.Add(new WSHTML5Support.Models.AgencyMapping { value = pmsApp.AgencyCode });

                WSHTML5Support.Models.OTA_HotelRatePlanRQRoomTypeCandidatesType roomTypeCandidates = new WSHTML5Support.Models.OTA_HotelRatePlanRQRoomTypeCandidatesType();
                // The room type candidate is always added, even with an empty code. Such requests
                // are still built in full but dropped at the end.
                roomTypeCandidates.RoomTypeCandidate = new[] { new WSHTML5Support.Models.OTA_HotelRatePlanRQRoomTypeCandidatesTypeRoomTypeCandidate { RoomTypeCode = pmsApp.RoomTypeCode } };
                itemsForExtensions.Add(roomTypeCandidates);

                // Holds for every entry that gets this far, since each one has a PriceRateCode.
                // RatePlanCandidates is therefore always set here, and the final check depends on
                // RoomTypeCode alone.
                if (!(string.IsNullOrEmpty(pmsApp.PriceRateCode) && string.IsNullOrEmpty(pmsApp.OperatorCode) &&
                    string.IsNullOrEmpty(pmsApp.AllotmentCode)) || !string.IsNullOrEmpty(pmsApp.RatePlan))
                {
                    hotelRatePlan.RatePlanCandidates = new[] { new WSHTML5Support.Models.RatePlanCandidatesTypeRatePlanCandidate { RatePlanCode = pmsApp.PriceRateCode, RPH = "1" } };

                    WSHTML5Support.Models.TPAMappingRatePlanCandidateMapping ratePlanCandidateMapping = GetHTML5RatePlanCandidateMapping(pmsApp, elementType);
                    if (ratePlanCandidateMapping != null)
                        itemsForTpaMapping.Add(ratePlanCandidateMapping);
                }

                // ParticularGetGuestCount decides the occupancy sent. A null result leaves guest
                // counts out of the extensions.
                object guestCount = ParticularGetGuestCount(pmsApp);
                if (guestCount != null)
                    itemsForExtensions.Add(guestCount);

                // Extension items end up in this order: room type candidates, the guest count if
                // any, then the TPAMapping if it has items.
                if (itemsForTpaMapping.Count > 0)
                    itemsForExtensions.Add(new WSHTML5Support.Models.TPAMapping { ID = TPAMAPPINGID, Items = itemsForTpaMapping.ToArray() });

                hotelRatePlan.TPA_Extensions = new WSHTML5Support.Models.TPA_ExtensionsType();
                hotelRatePlan.TPA_Extensions.Items = itemsForExtensions.ToArray();

                // Requests without a room type code are built but not returned.
                if (hotelRatePlan.RatePlanCandidates != null && !string.IsNullOrEmpty(pmsApp.RoomTypeCode))
                    result.Add(ratePlanRequest);
            }
            return result;
        }

        /// <summary>
        /// HTML5 twin of GetCloudRatePlanCandidateMapping: null when there is nothing to map.
        /// </summary>
        protected virtual WSHTML5Support.Models.TPAMappingRatePlanCandidateMapping GetHTML5RatePlanCandidateMapping(PMSData pmsData, EExportElementType elementType)
        {
            // Stays null when the entry has neither an operator nor an allotment code and
            // NeedRatePlanInformation is false.
            WSHTML5Support.Models.TPAMappingRatePlanCandidateMapping tpaMappingRatePlanCandidate = null;
            if (!string.IsNullOrEmpty(pmsData.OperatorCode) || !string.IsNullOrEmpty(pmsData.AllotmentCode) ||
                this.NeedRatePlanInformation(pmsData, elementType))
            {
                tpaMappingRatePlanCandidate = new WSHTML5Support.Models.TPAMappingRatePlanCandidateMapping();
                tpaMappingRatePlanCandidate.RatePlanCandidateRPH = "1";
                // Operator and allotment codes are copied as they are, even when one of them is
                // empty.
                tpaMappingRatePlanCandidate.OperatorCode = pmsData.OperatorCode;
                tpaMappingRatePlanCandidate.AllotmentCode = pmsData.AllotmentCode;
                if (this.NeedRatePlanInformation(pmsData, elementType))
                {
                    // RatePlan is one-based, the meal plan enum zero-based.
                    tpaMappingRatePlanCandidate.MealPlanCodeSpecified = true;
                    // Example: RatePlan "3" gives enum value 2. int.Parse throws on a null or
                    // non-numeric RatePlan, and inside FindHTML5DataToExport that turns into an
                    // ExportProcessException. Enum.ToObject does not reject a number outside the
                    // enum's defined values.
                    tpaMappingRatePlanCandidate.MealPlanCode = (WSHTML5Support.Models.PMSRatePlans)System.Enum.ToObject(typeof(WSHTML5Support.Models.PMSRatePlans), int.Parse(pmsData.RatePlan) - 1);
                }
            }

            return tpaMappingRatePlanCandidate;
        }

        /// <summary>
        /// HTML5 guest counts from the rate's price-per-person settings: adults (code ADULTCODE)
        /// from MinAdults to MaxAdults and children (code "8") from MinChilds to MaxChilds, a
        /// missing bound counting as 1, plus one more when extra guests are allowed. Null when the
        /// data has no price requirements or no count was built.
        /// </summary>
        protected virtual object ParticularGetGuestHTML5ByPricePersonsRequirements(PMSData pmsData)
        {
            // Stays null when HasExportPriceRequirements is false.
            WSHTML5Support.Models.GuestCountType guestCountPMS = null;
            if (pmsData.HasExportPriceRequirements)
            {
                List<WSHTML5Support.Models.GuestCountTypeGuestCount> guestCounts = new List<WSHTML5Support.Models.GuestCountTypeGuestCount>();

                // Adults are listed only when MaxAdults is at least 1, with null counting as 1.
                // MaxAdults 0 leaves adults out entirely.
                if ((pmsData.MaxAdults ?? 1) >= 1)
                {
                    // The start is MinAdults raised to at least 1. Example: MinAdults 2 and
                    // MaxAdults 3 give counts 2 and 3; MinAdults 0 or null starts at 1.
                    int count = (pmsData.MinAdults ?? 1) < 1 ? 1 : (pmsData.MinAdults ?? 1);
                    for (; count <= (pmsData.MaxAdults ?? 1); count++)
                        guestCounts.Add(new WSHTML5Support.Models.GuestCountTypeGuestCount { AgeQualifyingCode = ADULTCODE, Count = count });
                    // After the loop, count is one past the last listed value, so an allowed extra
                    // adult adds that next count. Example: MinAdults 2 and MaxAdults 3 with
                    // ExtraAdults add a count of 4. When MinAdults exceeds MaxAdults the loop adds
                    // nothing, and the extra entry uses MinAdults.
                    if (pmsData.ExtraAdults.HasValue && pmsData.ExtraAdults.Value)
                        guestCounts.Add(new WSHTML5Support.Models.GuestCountTypeGuestCount { AgeQualifyingCode = ADULTCODE, Count = count });
                }
                if ((pmsData.MaxChilds ?? 1) >= 1)
                {
                    // Children follow the same rules as adults, under code "8". With MinChilds and
                    // MaxChilds both null, the list gets a single child count of 1.
                    int count = (pmsData.MinChilds ?? 1) < 1 ? 1 : (pmsData.MinChilds ?? 1);
                    for (; count <= (pmsData.MaxChilds ?? 1); count++)
                        guestCounts.Add(new WSHTML5Support.Models.GuestCountTypeGuestCount { AgeQualifyingCode = "8", Count = count });
                    if (pmsData.ExtraChilds.HasValue && pmsData.ExtraChilds.Value)
                        guestCounts.Add(new WSHTML5Support.Models.GuestCountTypeGuestCount { AgeQualifyingCode = "8", Count = count });
                }

                // For example, MaxAdults and MaxChilds both 0 leave the list empty, and the method
                // returns null.
                if (guestCounts.Any())
                {
                    guestCountPMS = new WSHTML5Support.Models.GuestCountType();
                    guestCountPMS.GuestCount = guestCounts.ToArray();
                }
            }

            return guestCountPMS;
        }

        /// <summary>
        /// The HTML5 PMS client of this hotel (its end point, user, password and hotel code).
        /// </summary>
        protected virtual WSHTML5Support.HTML5 GetHTML5Service()
        {
            // A new client is built on every call, so each service call within a batch uses its
            // own instance.
            return new WSHTML5Support.HTML5(_hotel.CloudEndPoint, _hotel.CloudUser, _hotel.CloudPassword, _hotel.HotelCode);
        }

        /// <summary>
        /// Sends the first request of the group; the whole group and its export type are handed to
        /// AnalizeHTML5Response.
        /// </summary>
        protected void CallWSHTML5Availability(WSHTML5AvailabilityRequest availabilityRq)
        {
            // Only the first request of the group is sent. The others share its availability or
            // restrictions key and travel with the response to AnalizeHTML5Response without being
            // sent.
            WSHTML5Support.Models.OTA_HotelAvailGetRQ request = new WSHTML5Support.Models.OTA_HotelAvailGetRQ();
            request.HotelAvailRequests = new[] { availabilityRq.RequestInformation.First().WSRequest };

            WSHTML5Support.HTML5 service = GetHTML5Service();
            // The same identifier appears in the request and response log lines, which links the
            // two.
            string callIdentifier = GalreNex.GuidExt.ToHex(Guid.NewGuid());

            // Logging is guarded, so a failure while serializing the request for the log is
            // recorded and the call still goes ahead.
            try
            {
                GeneralLog.TraceInfo("Call to HTML5 method: GetExternalChannelAvailability, Url: {0}, Identifier: {1}, HotelId: {2}, BookingChannelId: {3}, Request: {4} ",
                    _hotel.CloudEndPoint, callIdentifier, _hotel.HotelCode, _hotel.BookingChannelId.HasValue ? GalreNex.GuidExt.ToHex(_hotel.BookingChannelId.Value) : "null",
                    Newtonsoft.Json.JsonConvert.SerializeObject(request));
            }
            catch (Exception e)
            {
                GeneralLog.TraceError(e);
            }

            WSHTML5Support.Models.OTA_HotelAvailGetRS response = null;
            try
            {
                // BookingChannelId is passed as it is and can be null; in that case the log line
                // above writes "null" for it.
                response = service.GetExternalChannelAvailability(_hotel.BookingChannelId, request);
            }
            catch (Exception e)
            {
                // Any service error becomes a PMSCommunicationException carrying only the original
                // message text; the full exception is in the log.
                GeneralLog.TraceError("Error calling PMS GetExternalChannelAvailability:", e);
                throw new PMSCommunicationException("Error calling PMS GetExternalChannelAvailability " + e.Message);
            }

            // This log line has no guard, so a failure while serializing the response propagates,
            // and the response is then not analyzed.
            GeneralLog.TraceInfo("Response HTML5 method GetExternalChannelAvailability, Identifier: {0}, Response: {1}", callIdentifier, Newtonsoft.Json.JsonConvert.SerializeObject(response));

            // The analysis receives the export type and the whole group, not only the request that
            // was sent.
            AnalizeHTML5Response(response, availabilityRq.ExportType, availabilityRq.RequestInformation);
        }

        /// <summary>
        /// One request per group built from its first element, with the group list passed to
        /// AnalizeHTML5PriceResponse.
        /// </summary>
        protected void CallWSHTML5Price(KeyValuePair<string, List<PMSHTML5PriceRequest>> priceRq)
        {
            WSHTML5Support.Models.OTA_HotelRatePlanRQ request = new WSHTML5Support.Models.OTA_HotelRatePlanRQ();
            // As with availability, only the first request of the key group goes to the service.
            request.RatePlans = new[] { priceRq.Value.First().WSRequest };

            WSHTML5Support.HTML5 service = GetHTML5Service();
            string callIdentifier = GalreNex.GuidExt.ToHex(Guid.NewGuid());

            try
            {
                GeneralLog.TraceInfo("Call to HTML5 method: GetExternalChannelPrices, Url: {0}, Identifier: {1}, HotelId: {2}, BookingChannelId: {3}, Request: {4} ",
                    _hotel.CloudEndPoint, callIdentifier, _hotel.HotelCode, _hotel.BookingChannelId.HasValue ? GalreNex.GuidExt.ToHex(_hotel.BookingChannelId.Value) : "null",
                    Newtonsoft.Json.JsonConvert.SerializeObject(request));
            }
            catch (Exception e)
            {
                GeneralLog.TraceError(e);
            }

            WSHTML5Support.Models.OTA_HotelRatePlanRS response = null;
            try
            {
                response = service.GetExternalChannelPrices(_hotel.BookingChannelId, request);
            }
            catch (Exception e)
            {
                GeneralLog.TraceError("Error calling PMS GetExternalChannelPrices:", e);
                throw new PMSCommunicationException("Error calling PMS GetExternalChannelPrices " + e.Message);
            }

            // Failures while logging the response are ignored, so the response is still analyzed.
            try
            {
                GeneralLog.TraceInfo("Response HTML5 method: GetExternalChannelPrices, Identifier: {0}, Response: {1}", callIdentifier, Newtonsoft.Json.JsonConvert.SerializeObject(response));
            }
            catch { }

            // Price responses are analyzed with the group's request list. No export type is
            // passed, since only Prices requests reach this method.
            AnalizeHTML5PriceResponse(response, priceRq.Value);
        }
    }
}
