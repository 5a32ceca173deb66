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
    /// <summary>
    /// Base class for channel exporters. It builds cloud availability, restriction and price
    /// requests from ExportRequest and sends them in batches of parallel calls.
    /// </summary>
    public abstract partial class ExportPMSDataBase : ChannelBase
    {
        #region Protected Functions

        /// <summary>
        /// Availability and restriction requests are built and sent first, and price requests are
        /// built and sent after them. A failure in either phase throws, so prices are never sent if
        /// the availability or restriction calls fail. Both phases take only entries whose From and
        /// To are both later than DateTime.MinValue, so unset date ranges are skipped.
        /// </summary>
        protected virtual void FindCloudDataToExport()
        {
            #region Load Configuration

            // When a LoadFile path is configured, no web service is called at all. The saved file
            // is read as a single availability response and analysed as Availability, and prices
            // are skipped entirely.
            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                try
                {
                    OTA_HotelAvailGetRS lObjOTA_HotelAvailGetRS = null;
                    string lObjXmlString = System.IO.File.ReadAllText(GeneralConfiguration.LoadFile);
                    System.Xml.Serialization.XmlSerializer lObjXMLSerializeXmlDocument = new System.Xml.Serialization.XmlSerializer(typeof(OTA_HotelAvailGetRS));
                    UTF8Encoding lObjUTF8 = new UTF8Encoding();
                    System.IO.MemoryStream lObjMemoryStream = new System.IO.MemoryStream(lObjUTF8.GetBytes(lObjXmlString));
                    System.Xml.XmlTextWriter lObjXmlWriter = new System.Xml.XmlTextWriter(lObjMemoryStream, Encoding.UTF8);
                    // The text is deserialized from a UTF-8 byte copy in memory. The XmlTextWriter
                    // created above is never used by the deserialization.
                    lObjOTA_HotelAvailGetRS = (OTA_HotelAvailGetRS)lObjXMLSerializeXmlDocument.Deserialize(lObjMemoryStream);

                    AnalizeCloudResponse(lObjOTA_HotelAvailGetRS, EExportElementType.Availability, null);
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Exception while calling WS to get availability/restrictions: ", ex);
                    // Rethrowing with "throw ex" resets the stack trace of the original exception,
                    // and the only remaining record of it is the log entry above.
                    throw ex;
                }
            }
            else
            #endregion Load Configuration
            {
                #region Create Map Request

                List<PMSCloudAvailabilityRequest> lLstPMSCloudAvailabilityRequest = null;
                Dictionary<EExportElementType, Dictionary<string, List<PMSCloudAvailabilityRequest>>> lDicRequestsWithSameChannelPropertyInfoByType =
                 new Dictionary<EExportElementType, Dictionary<string, List<PMSCloudAvailabilityRequest>>>();
                Dictionary<string, List<PMSCloudAvailabilityRequest>> lDicRequestsWithSameChannelPropertyInfo = null;
                List<PMSCloudAvailabilityRequest> lLstRequestWithSameChannelPropertyInfo = null;

                try
                {
                    if (ExportRequest.ExportRequestByType != null)
                    {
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

                            // This produces one request per channel and property setup returned
                            // for this export type. It is overwritten on each pass, because the
                            // requests are kept only through the grouping dictionaries.
                            lLstPMSCloudAvailabilityRequest = GetCloudHotelAvailRequest(lObjKeyValue.Value, lObjKeyValue.Key);

                            #endregion Create CloudAvailability Request

                            #region Create Filters on Availability or Restrictions

                            // The SetLimit booking-limit options are applied only to Availability
                            // requests, and these requests are grouped here by GetAvailabilityKey.
                            // Requests that share a key end up in the same list and are sent
                            // together.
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

                                    // This is a get-or-create for the per-type dictionary and then
                                    // for the per-key list. Repeating it on every iteration keeps
                                    // one list for each key, even when different requests produce
                                    // the same key.
                                    lDicRequestsWithSameChannelPropertyInfoByType.TryGetValue(lObjKeyValue.Key, out lDicRequestsWithSameChannelPropertyInfo);

                                    if (lDicRequestsWithSameChannelPropertyInfo == null)
                                    {
                                        lDicRequestsWithSameChannelPropertyInfo = new Dictionary<string, List<PMSCloudAvailabilityRequest>>();
                                        lDicRequestsWithSameChannelPropertyInfoByType.Add(lObjKeyValue.Key, lDicRequestsWithSameChannelPropertyInfo);
                                    }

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
                                // Restrictions, Master, Arrival and Departure get
                                // restriction-status candidates for their type. Restrictions also
                                // passes through the length-of-stay block below, so it is added to
                                // the grouping dictionary twice.
                                if (lObjKeyValue.Key == EExportElementType.Restrictions || lObjKeyValue.Key == EExportElementType.Master
                                    || lObjKeyValue.Key == EExportElementType.Arrival || lObjKeyValue.Key == EExportElementType.Departure)
                                {
                                    //Add Restriction Filters
                                    foreach (PMSCloudAvailabilityRequest lObjPMSCloudAvailabilityRequest in lLstPMSCloudAvailabilityRequest)
                                    {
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
                                        // This block runs after the status block above, so for
                                        // Restrictions the status candidates are replaced by a
                                        // SendAllRestrictions request that includes the
                                        // length-of-stay candidates.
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
                    GeneralLog.TraceError("Error creating WSAlmeVo request for method GetExternalChannelAvailability, error:", ex);
                    // The original exception appears only in the log. Callers receive a generic
                    // ExportProcessException that carries no inner exception.
                    throw new ExportProcessException("Error on create WS request");
                }

                #endregion Create Map Request

                #region Calling WSAlmeVo Avail

                // When no type produced any request, no call is made and execution goes straight
                // to the price phase.
                if (lDicRequestsWithSameChannelPropertyInfoByType != null && lDicRequestsWithSameChannelPropertyInfoByType.Any())
                {
                    try
                    {
                        var lLstGroupOfRequests = new List<List<WSCloudAvailabilityRequest>>();
                        var lLstCloudAvailabilityRequest = new List<WSCloudAvailabilityRequest>();
                        lLstGroupOfRequests.Add(lLstCloudAvailabilityRequest);

                        foreach (var keyValue in lDicRequestsWithSameChannelPropertyInfoByType)
                        {
                            // Each item sent is one whole key group for one export type. Batching
                            // therefore counts groups, not single requests.
                            foreach (var lDicRequestByType in keyValue.Value)
                            {
                                // Batches are filled in order and a new one starts only when the
                                // current one already holds WSAsyncQuantity items. Example: with a
                                // quantity of 3 and 7 keys, the batches are 3, 3 and 1. The first
                                // batch is created before the loop, so it always exists.
                                if (lLstCloudAvailabilityRequest.Count == GeneralConfiguration.WSAsyncQuantity)
                                {
                                    lLstCloudAvailabilityRequest = new List<WSCloudAvailabilityRequest>();
                                    lLstGroupOfRequests.Add(lLstCloudAvailabilityRequest);
                                }
                                lLstCloudAvailabilityRequest.Add(new WSCloudAvailabilityRequest()
                                {
                                    ExportType = keyValue.Key,
                                    RequestInformation = lDicRequestByType.Value
                                });
                            }
                        }

                        foreach (var lLstRequestByType in lLstGroupOfRequests)
                        {
                            // Each batch runs to completion before the next starts, so at most
                            // WSAsyncQuantity calls are in flight at once. Each batch may wait up
                            // to CloudTimeout plus WSAsyncTimeOut. The first batch that reports
                            // false stops the remaining batches from being sent.
                            var lBoolResponse = RunAsync<WSCloudAvailabilityRequest>(lLstRequestByType, x => CallWSCloudAvailability(x),
                                                                                GeneralConfiguration.CloudTimeout + GeneralConfiguration.WSAsyncTimeOut);
                            if (!lBoolResponse)
                                throw new ExportProcessException("Error on WS call");
                        }
                    }
                    catch (Exception ex)
                    {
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
                        // The dictionary is created whenever ExportRequestByType is not null. The
                        // Any check further down is what skips the call phase when no Prices entry
                        // produced any request.
                        lDicPriceRequestsWithSameChannelPropertyInfo =
                         new Dictionary<string, List<PMSCloudPriceRequest>>();
                        foreach (KeyValuePair<EExportElementType, DataRequest> lObjKeyValue
                            in ExportRequest.ExportRequestByType.Where(x => x.Key == EExportElementType.Prices
                                && (x.Value.From > DateTime.MinValue && x.Value.To > DateTime.MinValue)))
                        {
                            #region Create CloudPrice Request

                            lLstPMSCloudPriceRequest = GetCloudHotelRatePlanRequest(lObjKeyValue.Value, lObjKeyValue.Key);

                            #endregion Create CloudPrice Request

                            #region Create Map by Key

                            foreach (PMSCloudPriceRequest lObjPMSCloudPriceRequest in lLstPMSCloudPriceRequest)
                            {
                                // Price requests are grouped by GetPriceKey so that requests
                                // sharing the same channel and property data are sent together in
                                // one call.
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
                    throw new ExportProcessException("Error on create WS request");
                }

                #endregion Create Map Request

                #region Calling WSAlmeVo Prices

                if (lDicPriceRequestsWithSameChannelPropertyInfo != null && lDicPriceRequestsWithSameChannelPropertyInfo.Any())
                {
                    try
                    {
                        var lLstGroupOfRequests = new List<Dictionary<string, List<PMSCloudPriceRequest>>>();
                        var lLstCloudAvailabilityRequest = new Dictionary<string, List<PMSCloudPriceRequest>>();
                        lLstGroupOfRequests.Add(lLstCloudAvailabilityRequest);

                        foreach (var lDicRequestByType in lDicPriceRequestsWithSameChannelPropertyInfo)
                        {
                            // The price calls use the same batching rule as the availability
                            // calls, but here each item is one whole price-key group. All requests
                            // that share a key therefore go to a single CallWSCloudPrice call.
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
                        GeneralLog.TraceError("Error calling WSAlmeVo method: GetExternalChannelPrices, error:", ex);
                        throw ex;
                    }
                }

                #endregion Calling WSAlmeVo

                #endregion
            }
        }

        protected virtual List<PMSDataInfo> CreatePMSDataInfo(EExportElementType elementType, EDataUpdateType dataUpdateType,
            DateTime dateUpdate, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode,
            string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode,
            string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string pmsSectionCode, string pmsServiceCode, string weekDays,
            string pmsValue, string pmsRoomTypeBaseQuantity, string pmsAllotmentNotSell, string pmsReservedRooms, string pmsBlockRooms, string pmsGuaranteedNotSell,
            string pmsOccupiedRooms, string pmsSalesStatesNotSell)
        {
            // This overload forwards every argument and adds null for the first argument, false
            // for both flags, and null for all the trailing optional values.
            return CreatePMSDataInfo(null, elementType, dataUpdateType,
                    dateUpdate, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode,
                    pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode,
                    pmsPackageCode, pmsRatePlanCode, pmsCurrencyCode, pmsEntityCode, pmsAgencyCode, pmsSectionCode, pmsServiceCode, weekDays,
                    pmsValue, pmsRoomTypeBaseQuantity, pmsAllotmentNotSell, pmsReservedRooms, pmsBlockRooms, pmsGuaranteedNotSell,
                    pmsOccupiedRooms, pmsSalesStatesNotSell, false, false, null, null, null, null, null, null, null, null, null);
        }

        protected virtual List<MappingRoomTypeRatePlan> GetMappingRoomTypeRatePlanByPMSDataToExport(Guid hotelChannelCode, string pmsEntityCode, string pmsAgencyCode,
            string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode,
            string pmsRatePlanCode, string pmsRoomTypeCode, bool? offShorePricesWhenApply)
        {
            var lObjManagePMSRoomTypeRatePlans = new ManagePMSRoomTypeRatePlans();

            // The hotelChannelCode argument is ignored. The lookup always uses
            // _hotel.HotelChannelRelationCode.Value, which throws if that value is null, and the
            // final argument is fixed to true.
            List<MappingRoomTypeRatePlan> lLstMapCodes = lObjManagePMSRoomTypeRatePlans.GetMappingRoomTypeRatePlanByPMSDataToExport(_hotel.HotelChannelRelationCode.Value,
                pmsEntityCode, pmsAgencyCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode,
                pmsPackageCode, pmsRatePlanCode, pmsRoomTypeCode, offShorePricesWhenApply, true);

            return lLstMapCodes;
        }

        /// <summary>
        /// This filters mappings by the operation being exported. Availability keeps the mappings
        /// marked ExportAvailability, and every type other than Availability or Prices is treated
        /// as a restriction. The result is a deferred query, so it is evaluated each time it is
        /// enumerated.
        /// </summary>
        protected virtual IEnumerable<MappingRoomTypeRatePlan> GetMappingRoomTypeRatePlanByOperation(EExportElementType elementType, List<MappingRoomTypeRatePlan> mappings, int? minAdults, int? maxAdults, int? minChilds,
            int? maxChilds, bool? extaAdult, bool? extraChild, ERatePriceType? channelRatePriceType)
        {
            IEnumerable<MappingRoomTypeRatePlan> lEnuRoomTypeRatePlans = null;

            if (elementType == EExportElementType.Availability)
                lEnuRoomTypeRatePlans = mappings.Where(x => x.ExportAvailability);
            else if (elementType == EExportElementType.Prices)
            {
                // For Prices, every occupancy field must match exactly, using nullable equality. A
                // null argument matches only mappings where that field is also null, and a null
                // channelRatePriceType matches only mappings with a null price type.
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
    }
}
