/*
 * Builds the request parts and grouping keys for PMS availability, restriction and price exports,
 * calls the PMS web services, and tracks and batches calls to external channels. The candidate
 * builders turn an EExportElementType into restriction-status and length-of-stay blocks, in cloud
 * and HTML5 forms. The key builders turn PMSData into pipe-separated strings, and the
 * Add…ToRequestByTypeDict methods use those keys to sort requests into nested groups. Each Call…
 * method sends one group to an AlmeVo or cloud service, registers it with AddCall, logs the
 * exchange under a random identifier, and hands the response to an analysis method. The external
 * section shares _externalInvoquedList under a lock and runs ExternalRequestListByIdentifier in
 * batches, turning collected error codes into one exception.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Protocols;
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.CHNExceptions;
using GalreNex;
using System.Web;
using CommonTraceLog;
using System.Xml.Serialization;
using System.IO;
using System.Net.Http;
using ExternalChannelsCommon;
#endregion

namespace ExternalChannel.Business
{
    public abstract partial class ExportPMSDataBase : ChannelBase
    {
        /// <summary>
        /// Restrictions sets only SendAllRestrictions and leaves RestrictionStatusCandidate unset.
        /// Master, Arrival and Departure each produce a one-item candidate array. Any other type,
        /// such as ArrivalMinLOS, produces an empty array rather than null.
        /// </summary>
        protected virtual ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates GetCloudRestrictionStatusCandidates(EExportElementType elementType)
        {
            ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates exportSingleElement = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates();

            if (elementType == EExportElementType.Restrictions)
            {
                // Under XmlSerializer's Specified-flag rule, SendAllRestrictions is written only
                // when this flag is true, so both values must be set.
                exportSingleElement.SendAllRestrictionsSpecified = true;
                exportSingleElement.SendAllRestrictions = true;

            }
            else
            {
                // The list is built only in this branch, so the Restrictions case never carries
                // individual candidates.
                List<ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate> exportRestrictionStatusCandidatePropertyElementList = new List<ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate>();

                if (elementType == EExportElementType.Master)
                {
                    exportRestrictionStatusCandidatePropertyElementList.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate { RestrictionSpecified = true, Restriction = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Master });
                    
                }
                else if (elementType == EExportElementType.Arrival)
                {
                    exportRestrictionStatusCandidatePropertyElementList.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate { RestrictionSpecified = true, Restriction = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Arrival });
                }
                else if (elementType == EExportElementType.Departure)
                {
                    exportRestrictionStatusCandidatePropertyElementList.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate { RestrictionSpecified = true, Restriction = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Departure });
                }

                // This runs after the if chain whether or not a branch added anything, so an
                // unmatched type still yields a non-null, empty array.
                exportSingleElement.RestrictionStatusCandidate = exportRestrictionStatusCandidatePropertyElementList.ToArray();
            }

            return exportSingleElement;
        }


        /// <summary>
        /// The two checks are separate ifs, not else-if, so Restrictions matches both and yields
        /// [MinLOS, MaxLOS] in that order. ArrivalMinLOS and ArrivalMaxLOS yield one entry each,
        /// and every other type yields an empty array. Each entry is marked arrival-date based,
        /// with its Specified flags set so the serializer emits it.
        /// </summary>
        protected virtual ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthOfStayCandidates = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();

            List<ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> exportLengthsOfStayPropertyElementList = new List<ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                exportLengthsOfStayPropertyElementList.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                exportLengthsOfStayPropertyElementList.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, ArrivalDateBased = true, MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true });
            }

            // The array is always assigned, even when empty, so callers never receive a null
            // LengthOfStayCandidate.
            lengthOfStayCandidates.LengthOfStayCandidate = exportLengthsOfStayPropertyElementList.ToArray();

            return lengthOfStayCandidates;
        }

        /// <summary>
        /// HTML5 twin of GetCloudRestrictionStatusCandidates: Restrictions asks for every
        /// restriction, Master, Arrival and Departure each for that one, any other type for none.
        /// </summary>
        protected virtual WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates GetHTML5RestrictionStatusCandidates(EExportElementType elementType)
        {
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates exportSingleElement = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates();

            if (elementType == EExportElementType.Restrictions)
            {
                exportSingleElement.SendAllRestrictionsSpecified = true;
                exportSingleElement.SendAllRestrictions = true;
            }
            else
            {
                List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate> exportRestrictionStatusCandidatePropertyElementList = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate>();

                // The branches mirror the cloud builder; an unmatched type again leaves an empty
                // array.
                if (elementType == EExportElementType.Master)
                    exportRestrictionStatusCandidatePropertyElementList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate { RestrictionSpecified = true, Restriction = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Master });
                else if (elementType == EExportElementType.Arrival)
                    exportRestrictionStatusCandidatePropertyElementList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate { RestrictionSpecified = true, Restriction = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Arrival });
                else if (elementType == EExportElementType.Departure)
                    exportRestrictionStatusCandidatePropertyElementList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate { RestrictionSpecified = true, Restriction = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Departure });

                exportSingleElement.RestrictionStatusCandidate = exportRestrictionStatusCandidatePropertyElementList.ToArray();
            }

            return exportSingleElement;
        }

        /// <summary>
        /// HTML5 twin of GetCloudLengthsOfStayCandidates: arrival based, MinLOS and MaxLOS for
        /// Restrictions, one of them for ArrivalMinLOS or ArrivalMaxLOS, none otherwise.
        /// </summary>
        protected virtual WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates lengthOfStayCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();

            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> exportLengthsOfStayPropertyElementList = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            // Restrictions matches both checks, just as in the cloud builder.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                exportLengthsOfStayPropertyElementList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                exportLengthsOfStayPropertyElementList.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate { MinMaxMessageTypeSpecified = true, MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS, ArrivalDateBasedSpecified = true, ArrivalDateBased = true });

            lengthOfStayCandidates.LengthOfStayCandidate = exportLengthsOfStayPropertyElementList.ToArray();

            return lengthOfStayCandidates;
        }




        
        /// <summary>
        /// The base GetPriceKey calls GetPriceKeyWithoutPersons directly, whatever this returns.
        /// Overrides that group prices by occupancy can return true here and use
        /// GetPriceKeyWithPersons.
        /// </summary>
        protected virtual bool AnalizePriceResponseWithPersons()
        {
            return false;
        }

        /// <summary>
        /// Overrides can switch to GetPriceKeyWithPersons; by default prices are grouped without
        /// occupancy fields.
        /// </summary>
        protected virtual string GetPriceKey(PMSData pmsData)
        {
            return GetPriceKeyWithoutPersons(pmsData);
        }

        /// <summary>
        /// The key has eight pipe-separated fields in a fixed order, with "_" for a null or empty
        /// code and "1"/"0"/"_" for the nullable off-shore flag. For example, EntityCode "E1",
        /// empty AgencyCode, null OperatorCode, PriceRateCode "BAR", no package, RoomTypeCode
        /// "DBL", no RatePlan and OffShorePricesWhenApply true give "E1|_|_|BAR|_|DBL|_|1". A null
        /// code and an empty code produce the same key.
        /// </summary>
        protected string GetPriceKeyWithoutPersons(PMSData pmsData)
        {
            //Group By productService and by package (If we are not grouping by package all rates are sent and the last one is the only one that takes values)
            var key = ((string.IsNullOrEmpty(pmsData.EntityCode) ? "_" : pmsData.EntityCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.AgencyCode) ? "_" : pmsData.AgencyCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.OperatorCode) ? "_" : pmsData.OperatorCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.PriceRateCode) ? "_" : pmsData.PriceRateCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.PackageCode) ? "_" : pmsData.PackageCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.RoomTypeCode) ? "_" : pmsData.RoomTypeCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.RatePlan) ? "_" : pmsData.RatePlan) + "|" +
                        (pmsData.OffShorePricesWhenApply.HasValue ? (pmsData.OffShorePricesWhenApply.Value ? "1" : "0") : "_"));

            return key;
        }

        /// <summary>
        /// This key begins with the same eight fields as GetPriceKeyWithoutPersons and adds seven
        /// occupancy fields. For example, MinAdults 2, MaxAdults 3, no child limits, ExtraAdults
        /// true, ExtraChilds false and ChannelRatePriceType with value 2 append "|2|3|_|_|1|0|2".
        /// The price type is written as its numeric enum value, not its name, so renaming an enum
        /// member does not change keys but renumbering one does.
        /// </summary>
        protected string GetPriceKeyWithPersons(PMSData pmsData)
        {
            //Group By productService and by package (If we are not grouping by package all rates are sent and the last one is the only one that takes values)
            var key = ((string.IsNullOrEmpty(pmsData.EntityCode) ? "_" : pmsData.EntityCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.AgencyCode) ? "_" : pmsData.AgencyCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.OperatorCode) ? "_" : pmsData.OperatorCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.PriceRateCode) ? "_" : pmsData.PriceRateCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.PackageCode) ? "_" : pmsData.PackageCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.RoomTypeCode) ? "_" : pmsData.RoomTypeCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.RatePlan) ? "_" : pmsData.RatePlan) + "|" +
                        (pmsData.OffShorePricesWhenApply.HasValue ? (pmsData.OffShorePricesWhenApply.Value ? "1" : "0") : "_") + "|" +
                        (pmsData.MinAdults.HasValue ? pmsData.MinAdults.Value.ToString() : "_") + "|" +
                        (pmsData.MaxAdults.HasValue ? pmsData.MaxAdults.Value.ToString() : "_") + "|" +
                        (pmsData.MinChilds.HasValue ? pmsData.MinChilds.Value.ToString() : "_") + "|" +
                        (pmsData.MaxChilds.HasValue ? pmsData.MaxChilds.Value.ToString() : "_") + "|" +
                        (pmsData.ExtraAdults.HasValue ? (pmsData.ExtraAdults.Value ? "1" : "0") : "_") + "|" +
                        (pmsData.ExtraChilds.HasValue ? (pmsData.ExtraChilds.Value ? "1" : "0") : "_") + "|" +
                        (pmsData.ChannelRatePriceType.HasValue ? ((int)pmsData.ChannelRatePriceType.Value).ToString() : "_"));

            return key;
        }

        /// <summary>
        /// The availability key uses only inventory fields: room type, allotment, virtual
        /// availability projection, section and service. Rate, agency and package codes are left
        /// out, so all rates on the same inventory share one group. For example, RoomTypeCode "DBL"
        /// with only ServiceCode "S1" set gives "DBL|_|_|_|S1".
        /// </summary>
        protected virtual string GetAvailabilityKey(PMSData pmsData)
        {
            var key = ((string.IsNullOrEmpty(pmsData.RoomTypeCode) ? "_" : pmsData.RoomTypeCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.AllotmentCode) ? "_" : pmsData.AllotmentCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.VirtualAvailabilityProjectionCode) ? "_" : pmsData.VirtualAvailabilityProjectionCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.SectionCode) ? "_" : pmsData.SectionCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.ServiceCode) ? "_" : pmsData.ServiceCode));

            return key;
        }

        /// <summary>
        /// Room type comes first here, followed by the rate fields of the price key. The off-shore
        /// flag and the occupancy fields are left out, so restriction groups can span price groups
        /// that differ only in those. The key is
        /// "RoomType|Entity|Agency|Operator|PriceRate|Package|RatePlan", with "_" for null or empty
        /// values.
        /// </summary>
        protected virtual string GetRestrictionsKey(PMSData pmsData)
        {
            //Group By productService and by package (If we are not grouping by package all rates are sent and the last one is the only one that takes values)
            var key = ((string.IsNullOrEmpty(pmsData.RoomTypeCode) ? "_" : pmsData.RoomTypeCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.EntityCode) ? "_" : pmsData.EntityCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.AgencyCode) ? "_" : pmsData.AgencyCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.OperatorCode) ? "_" : pmsData.OperatorCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.PriceRateCode) ? "_" : pmsData.PriceRateCode) + "|" +
                        (string.IsNullOrEmpty(pmsData.PackageCode) ? "_" : pmsData.PackageCode) + "|" + 
                        (string.IsNullOrEmpty(pmsData.RatePlan) ? "_" : pmsData.RatePlan));

            return key;
        }

        /// <summary>
        /// The dictionary is filled in two levels, first by export type and then by
        /// GetRestrictionsKey, and each inner dictionary and list is created the first time it is
        /// needed. Elements keep their arrival order within a group. Two elements with the same
        /// type and key land in the same list, which the Call… methods later send as one request. A
        /// null PMSApplicationControlData throws inside GetRestrictionsKey before anything is added
        /// at the second level.
        /// </summary>
        protected virtual void AddAlmeVoRestrictionElementToRequestByTypeDict(Dictionary<EExportElementType, Dictionary<string, List<PMSAlmeVoAvailabilityRequest>>> requestsByTypeDict,
                                                                                EExportElementType exportType, PMSAlmeVoAvailabilityRequest element)
        {
            Dictionary<string, List<PMSAlmeVoAvailabilityRequest>> requestsByGroup = null;
            List<PMSAlmeVoAvailabilityRequest> requestsByGroupList = null;

            // TryGetValue leaves the out value null when the key is missing, and the null check
            // below relies on that.
            requestsByTypeDict.TryGetValue(exportType, out requestsByGroup);

            if (requestsByGroup == null)
            {
                requestsByGroup = new Dictionary<string, List<PMSAlmeVoAvailabilityRequest>>();
                requestsByTypeDict.Add(exportType, requestsByGroup);
            }

            // Restriction grouping always uses GetRestrictionsKey, whatever the export type.
            string key = GetRestrictionsKey(element.PMSApplicationControlData);

            requestsByGroup.TryGetValue(key, out requestsByGroupList);

            if (requestsByGroupList == null)
            {
                requestsByGroupList = new List<PMSAlmeVoAvailabilityRequest>();
                requestsByGroup.Add(key, requestsByGroupList);
            }

            requestsByGroupList.Add(element);
        }

        /// <summary>
        /// Same two-level grouping as the AlmeVo variant, for cloud availability requests.
        /// </summary>
        protected virtual void AddCloudRestrictionElementToRequestByTypeDict(Dictionary<EExportElementType, Dictionary<string, List<PMSCloudAvailabilityRequest>>> requestsByTypeDict,
                                                                                EExportElementType exportType, PMSCloudAvailabilityRequest element)
        {
            Dictionary<string, List<PMSCloudAvailabilityRequest>> requestsByGroup = null;
            List<PMSCloudAvailabilityRequest> requestsByGroupList = null;

            requestsByTypeDict.TryGetValue(exportType, out requestsByGroup);

            if (requestsByGroup == null)
            {
                requestsByGroup = new Dictionary<string, List<PMSCloudAvailabilityRequest>>();
                requestsByTypeDict.Add(exportType, requestsByGroup);
            }

            // The cloud variant uses the same key, so AlmeVo and cloud requests with equal data
            // fall into matching groups.
            string key = GetRestrictionsKey(element.PMSApplicationControlData);

            requestsByGroup.TryGetValue(key, out requestsByGroupList);

            if (requestsByGroupList == null)
            {
                requestsByGroupList = new List<PMSCloudAvailabilityRequest>();
                requestsByGroup.Add(key, requestsByGroupList);
            }

            requestsByGroupList.Add(element);
        }



        /// <summary>
        /// Only the first element's WSRequest is sent, since all elements in the group share one
        /// price key. The whole list is still passed to AnalizeNHPriceResponse so the answer can be
        /// applied to every element. An empty list makes First() throw InvalidOperationException
        /// before any call is made.
        /// </summary>
        protected void CallWSAlmeVoPrice(KeyValuePair<string, List<PMSAlmeVoPriceRequest>> priceRq)
        {
            DralaTec.OTA_HotelRatePlanRQ request = new DralaTec.OTA_HotelRatePlanRQ();
            request.POS = new DralaTec.SourceType[1];
            // AlmeVo identifies the caller through a single POS entry built from the configured
            // public key and WSNHUser.
            request.POS[0] = new DralaTec.SourceType
            {
                RequestorID = new DralaTec.SourceTypeRequestorID {
                    Type = GeneralConfiguration.WSPublicKey,
                    ID = WSNHUser,
                    MessagePassword = WSNHUser
                }
            };

            request.RatePlans = new DralaTec.ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan[1];
            request.RatePlans[0] = priceRq.Value.First().WSRequest;

            // The URL and timeout come from GeneralConfiguration, so every AlmeVo call in this
            // file targets the same server.
            DralaTec.WSAlmeVoSrv service = new DralaTec.WSAlmeVoSrv();
            service.Url = GeneralConfiguration.URLWSServer;
            service.Timeout = GeneralConfiguration.WSAlmeVoTimeOut;

            PMSWSRequest pmsRequest = new PMSWSRequest();
            pmsRequest.WSInvoqued = service;
            // The service is registered with AddCall before it is invoked, so whatever AddCall
            // tracks includes calls still in progress.
            AddCall(pmsRequest);

            // A fresh identifier pairs the request log line with the matching response line when
            // many calls run together.
            string callIdentifier = GuidExt.ToHex(Guid.NewGuid());

            // Only the log message is guarded here; a serialization or tracing failure is traced
            // and does not stop the call.
            try
            {
                string serilizedRq = DataUtils.XMLSerialize<DralaTec.OTA_HotelRatePlanRQ>(request);
                GeneralLog.TraceInfo("Call to WSAlmeVo method: GetExternalChannelPrices, Url: {0}, Timeout: {1}, Identifier: {2}, Request: {3} ", service.Url, service.Timeout.ToString(), callIdentifier, serilizedRq);
            }
            catch (Exception e)
            {
                GeneralLog.TraceError(e);
            }

            DralaTec.OTA_HotelRatePlanRS response = null;
            // Any service failure, such as a timeout, SOAP fault or network error, is traced and
            // rethrown as PMSCommunicationException with the original message appended, so callers
            // handle a single exception type.
            try
            {
                response = service.GetExternalChannelPrices(request);
            }
            catch (Exception e)
            {
                GeneralLog.TraceError("Error calling PMS GetExternalChannelPrices:", e);
                throw new PMSCommunicationException("Error calling PMS GetExternalChannelPrices " + e.Message);
            }

            // The response is serialized only for logging, and the empty catch means a failure
            // here still lets the analysis run.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DralaTec.OTA_HotelRatePlanRS));
                MemoryStream responseStream = new MemoryStream();
                serializer.Serialize(responseStream, response);
                responseStream.Position = 0;
                StreamReader sr = new StreamReader(responseStream);
                string ss = sr.ReadToEnd();

                GeneralLog.TraceInfo("Response WSAlmeVo method: GetExternalChannelPrices, Identifier: {0}, Response: {1}", callIdentifier, ss);
            }
            catch
            {

            }

            AnalizeNHPriceResponse(response, priceRq.Value);
        }

        /// <summary>
        /// This follows the same pattern as CallWSAlmeVoPrice, sending only the first element's
        /// availability request and analysing with the whole RequestInformation list and the
        /// group's ExportType.
        /// </summary>
        protected void CallWSAlmeVoAvailability(WSAlmeVoAvailabilityRequest availabilityRq)
        {
            DralaTec.OTA_HotelAvailGetRQ request = new DralaTec.OTA_HotelAvailGetRQ();
            request.POS = new DralaTec.SourceType[1];
            request.POS[0] = new DralaTec.SourceType
            {
                RequestorID = new DralaTec.SourceTypeRequestorID { 
                    Type = GeneralConfiguration.WSPublicKey, 
                    ID = WSNHUser, 
                    MessagePassword = WSNHUser 
                }
            };

            request.HotelAvailRequests = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest[1];
            request.HotelAvailRequests[0] = availabilityRq.RequestInformation.First().WSRequest;

            DralaTec.WSAlmeVoSrv service = new DralaTec.WSAlmeVoSrv();
            service.Url = GeneralConfiguration.URLWSServer;
            service.Timeout = GeneralConfiguration.WSAlmeVoTimeOut;

            PMSWSRequest pmsRequest = new PMSWSRequest();
            pmsRequest.WSInvoqued = service;
            AddCall(pmsRequest);

            string callIdentifier = GuidExt.ToHex(Guid.NewGuid());

            try
            {
                string serilizedRq = DataUtils.XMLSerialize<DralaTec.OTA_HotelAvailGetRQ>(request);
                GeneralLog.TraceInfo("Call to WSAlmeVo method: GetExternalChannelAvailability, Url: {0}, Timeout: {1}, Identifier: {2}, Request: {3} ", service.Url, service.Timeout.ToString(), callIdentifier, serilizedRq);
            }
            catch (Exception e)
            {
                GeneralLog.TraceError(e);
            }
            DralaTec.OTA_HotelAvailGetRS response = null;
            try
            {
                response = service.GetExternalChannelAvailability(request);
            }
            catch (Exception e)
            {
                GeneralLog.TraceError("Error calling PMS GetExternalChannelAvailability:", e);
                throw new PMSCommunicationException("Error calling PMS GetExternalChannelAvailability " + e.Message);
            }

            // Unlike the price variant, serializing the response for the log is not guarded, so an
            // exception here propagates and AnalizeNHResponse is not reached.
            string responseSzd =  DataUtils.XMLSerialize<DralaTec.OTA_HotelAvailGetRS>(response);
            GeneralLog.TraceInfo("Response WSAlmeVo method GetExternalChannelAvailability, Identifier: {0}, Response: {1}", callIdentifier, responseSzd);

            AnalizeNHResponse(response, availabilityRq.ExportType, availabilityRq.RequestInformation);
        }

   

        /// <summary>
        /// Calling to external
        /// </summary>
        protected void CallWSCloudAvailability(WSCloudAvailabilityRequest availabilityRq)
        {
                // Cloud calls carry their credentials in the SOAP AuthHeader built from the hotel
                // record instead of the POS block used by the AlmeVo calls.
                OTA_HotelAvailGetRQ request = new OTA_HotelAvailGetRQ();
                request.HotelAvailRequests = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest[1];
                request.HotelAvailRequests[0] = availabilityRq.RequestInformation.First().WSRequest;

                // GetCloudService is given the hotel's own endpoint, and the header is filled from
                // the same _hotel record. Only the public key comes from GeneralConfiguration.
                AlmeVoBookingService service = GetCloudService(_hotel.CloudEndPoint);
                service.AuthHeaderValue = new AuthHeader();
                service.AuthHeaderValue.Username = _hotel.CloudUser;
                service.AuthHeaderValue.Password = _hotel.CloudPassword;
                service.AuthHeaderValue.HotelId = _hotel.HotelCode;
                service.AuthHeaderValue.BookingChannelId = _hotel.BookingChannelId;
                service.AuthHeaderValue.PublicKey = GeneralConfiguration.CloudPublicKey;

                PMSWSRequest pmsRequest = new PMSWSRequest();
                pmsRequest.WSInvoqued = service;
                AddCall(pmsRequest);

            // The cloud log line prints the header fields but replaces the password with "****". A
            // missing BookingChannelId is written as "null" instead of hex.
            string callIdentifier = GuidExt.ToHex(Guid.NewGuid());

            try
            {
                string serilizedRq = DataUtils.XMLSerialize<OTA_HotelAvailGetRQ>(request);
                GeneralLog.TraceInfo("Call to WSCloud method: GetExternalChannelAvailability, Url: {0}, Timeout: {1}, Identifier: {2}, Header.UserName: {3}, Header.Password: {4}, Header.HotelId: {5}, Header.BookingChannelId: {6}, Header.PublicKey: {7}, Request: {8} ", service.Url, service.Timeout.ToString(), callIdentifier, service.AuthHeaderValue.Username, "****", service.AuthHeaderValue.HotelId, service.AuthHeaderValue.BookingChannelId.HasValue ? GuidExt.ToHex(service.AuthHeaderValue.BookingChannelId.Value) : "null", service.AuthHeaderValue.PublicKey, serilizedRq);
            }
            catch (Exception e)
            {
                GeneralLog.TraceError(e);
            }

            OTA_HotelAvailGetRS response = null;
            // Failures are wrapped in the same PMSCommunicationException as the AlmeVo calls, so
            // callers cannot tell which backend failed from the exception type.
            try
            {
                response = service.GetExternalChannelAvailability(request);
            }
            catch (Exception e)
            {
                GeneralLog.TraceError("Error calling PMS GetExternalChannelAvailability:", e);
                throw new PMSCommunicationException("Error calling PMS GetExternalChannelAvailability " + e.Message);
            }

            // As with the AlmeVo availability call, the log serialization here is unguarded and an
            // exception skips AnalizeCloudResponse.
            string responseSzd =  DataUtils.XMLSerialize<OTA_HotelAvailGetRS>(response);
            GeneralLog.TraceInfo("Response WSCloud method GetExternalChannelAvailability, Identifier: {0}, Response: {1}", callIdentifier, responseSzd);

            AnalizeCloudResponse(response, availabilityRq.ExportType, availabilityRq.RequestInformation);
        }

        /// <summary>
        /// Cloud counterpart of CallWSAlmeVoPrice: one request per group built from its first
        /// element, with the group list passed to AnalizeCloudPriceResponse.
        /// </summary>
        protected void CallWSCloudPrice(KeyValuePair<string, List<PMSCloudPriceRequest>> priceRq)
        {
            OTA_HotelRatePlanRQ request = new OTA_HotelRatePlanRQ();
            request.RatePlans = new ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan[1];
            request.RatePlans[0] = priceRq.Value.First().WSRequest;
            
            // The header is filled exactly as in CallWSCloudAvailability; the cloud request itself
            // carries no POS block.
            AlmeVoBookingService service = GetCloudService(_hotel.CloudEndPoint);
            service.AuthHeaderValue = new AuthHeader();
            service.AuthHeaderValue.Username = _hotel.CloudUser;
            service.AuthHeaderValue.Password = _hotel.CloudPassword;
            service.AuthHeaderValue.HotelId = _hotel.HotelCode;
            service.AuthHeaderValue.BookingChannelId = _hotel.BookingChannelId;
            service.AuthHeaderValue.PublicKey = GeneralConfiguration.CloudPublicKey;
            
            PMSWSRequest pmsRequest = new PMSWSRequest();
            pmsRequest.WSInvoqued = service;
            AddCall(pmsRequest);

            string callIdentifier = GuidExt.ToHex(Guid.NewGuid());

            try
            {
                string serilizedRq = DataUtils.XMLSerialize<OTA_HotelRatePlanRQ>(request);
                GeneralLog.TraceInfo("Call to WSCloud method: GetExternalChannelPrices, Url: {0}, Timeout: {1}, Identifier: {2}, Header.UserName: {3}, Header.Password: {4}, Header.HotelId: {5}, Header.BookingChannelId: {6}, Header.PublicKey: {7}, Request: {8} ", service.Url, service.Timeout.ToString(), callIdentifier, service.AuthHeaderValue.Username, "****", service.AuthHeaderValue.HotelId, service.AuthHeaderValue.BookingChannelId.HasValue ? GuidExt.ToHex(service.AuthHeaderValue.BookingChannelId.Value) : "null", service.AuthHeaderValue.PublicKey, serilizedRq);
            }
            catch (Exception e)
            {
                GeneralLog.TraceError(e);
            }

            OTA_HotelRatePlanRS response = null;
            try
            {
                response = service.GetExternalChannelPrices(request);
            }
            catch (Exception e)
            {
                GeneralLog.TraceError("Error calling PMS GetExternalChannelPrices:", e);
                throw new PMSCommunicationException("Error calling PMS GetExternalChannelPrices " + e.Message);
            }

            // The memory stream and reader exist only to produce the log text; any failure is
            // swallowed so AnalizeCloudPriceResponse still runs.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(OTA_HotelRatePlanRS));
                MemoryStream responseStream = new MemoryStream();
                serializer.Serialize(responseStream, response);
                responseStream.Position = 0;
                StreamReader sr = new StreamReader(responseStream);
                string ss = sr.ReadToEnd();

                GeneralLog.TraceInfo("Response WSCloud method: GetExternalChannelPrices, Identifier: {0}, Response: {1}", callIdentifier, ss);
            }
            catch { }
            
            AnalizeCloudPriceResponse(response, priceRq.Value);
        }
        

        #region External
        /// <summary>
        /// Aborting every communicator and clearing the list happen under one lock, so no call can
        /// be added between the abort and the clear and then be lost without an abort.
        /// </summary>
        private void AbortAllExternalInvoqued()
        {
            lock (_externalInvoquedList)
            {
                foreach (Comunicator c in _externalInvoquedList)
                {
                    c.Abort();
                }
                _externalInvoquedList.Clear();
            }
        }

        /// <summary>
        /// This drops the tracked communicators without aborting them, for use when their calls are
        /// no longer in progress.
        /// </summary>
        private void ClearExternalInvoquedCalls()
        {
            lock (_externalInvoquedList)
            {
                _externalInvoquedList.Clear();
            }
        }

        /// <summary>
        /// This takes the same lock as the abort and clear methods, so a call added while an abort
        /// is running waits until the list has been cleared.
        /// </summary>
        protected void AddExternalInvoquedCall(Comunicator call)
        {
            lock (_externalInvoquedList)
            {
                _externalInvoquedList.Add(call);
            }
        }

        /// <summary>
        /// The base value is 1; overrides can return a different count.
        /// </summary>
        protected virtual int GetCommunicationRetry() {  return 1; }
        /// <summary>
        /// This is the batch size used by CallExternalMethodAsync. The default of 1 puts one
        /// request in each batch, so requests go out one after another.
        /// </summary>
        protected virtual int GetExternalAsyncQuantity() { return 1; }
        /// <summary>
        /// Wait for one batch of CallExternalMethodAsync; channels add their post timeout to the
        /// general asynchronous margin.
        /// </summary>
        protected virtual int GetExternalAsyncTimeout() { return GeneralConfiguration.WSAsyncTimeOut; }

        /// <summary>
        /// Sends one prepared message to the channel, filling the error, communication and warning
        /// lists; channels that send through CallExternalMethodAsync override it. By default there
        /// is nothing to send.
        /// </summary>
        protected virtual ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList,
            List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            return ECode.None;
        }

        /// <summary>
        /// Reads the deserialized channel answer to one message; by default any answer is taken as
        /// accepted.
        /// </summary>
        protected virtual ECode AnalizeParticularChannelResponse(object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList,
            List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            return ECode.None;
        }

        /// <summary>
        /// The text of the collected channel errors and communication failures, each distinct
        /// message once, separated by "<br></br>".
        /// </summary>
        protected virtual string GetErrors()
        {
            List<Tuple<string, string>> messages = new List<Tuple<string, string>>();
            messages.AddRange(ErrorListAll);
            messages.AddRange(ComunicationListAll);
            // Error and communication entries are merged, empty texts are dropped, and the rest
            // are trimmed before Distinct. For example, "Timeout " and "Timeout" become one entry,
            // giving "Timeout<br></br>Bad rate" for two distinct messages.
            return string.Join("<br></br>", messages.Where(x => !string.IsNullOrEmpty(x.Item2)).Select(x => x.Item2.Trim()).Distinct());
        }

        /// <summary>
        /// This is an empty hook; channels override it to record a successful export.
        /// </summary>
        protected virtual void SetOKExportState(ExternalRequest externalRequest)
        {
        }

        /// <summary>
        /// The string is deserialized according to the request's PostType. A
        /// ChannelResponseException maps to ECode.ChannelResponse and any other exception to
        /// ECode.ChannelComunication. Only a non-null object reaches
        /// AnalizeParticularChannelResponse. If deserialization returns null without throwing, the
        /// result stays ECode.None.
        /// </summary>
        protected virtual ECode AnalizeChannelResponse(ExternalRequest externalRequest, string retrievalResponseStr, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode ret = ECode.None;
            Object response = null;

            try
            {
                response = DeserializeObject(retrievalResponseStr, externalRequest.PostType);
            }
            catch (ChannelResponseException)
            {
                ret = ECode.ChannelResponse;
                response = null;
            }
            catch (Exception)
            {
                ret = ECode.ChannelComunication;
                response = null;
            }

            if (response != null)
            {
                ret = AnalizeParticularChannelResponse(response, externalRequest.PostType, errorList, communicationList, warningList);
            }
            return ret;
        }

        /// <summary>
        /// Every entry in ExternalRequestListByIdentifier is numbered and split into batches of
        /// GetExternalAsyncQuantity. Each batch is run through RunExternalAsync with
        /// CallExternalMethod and then checked for error codes. The method returns true or throws;
        /// it never returns false.
        /// </summary>
        protected virtual bool CallExternalMethodAsync()
        {
            bool ret = false;
            try
            {
                List<List<ExternalRequest>> externalRequestsList = new List<List<ExternalRequest>>();
                List<ExternalRequest> innerExternalRequestsList = new List<ExternalRequest>();
                // The first batch is added before the loop, so an empty request dictionary still
                // produces one empty batch for RunExternalAsync.
                externalRequestsList.Add(innerExternalRequestsList);
                int i = 1;
                int quantityExternalRequests = GetExternalAsyncQuantity();
                CommonTraceLog.GeneralLog.TraceVerbose("External trheads = {0}", quantityExternalRequests.ToString());
                foreach (KeyValuePair<string, ExternalRequest> externalRequestKvp in ExternalRequestListByIdentifier)
                {
                    // The position is set on every request before batching. With 5 requests the
                    // positions are "1 of 5" to "5 of 5", in dictionary enumeration order.
                    externalRequestKvp.Value.MessagePossition = string.Format("{0} of {1}", i.ToString(), ExternalRequestListByIdentifier.Count.ToString());

                    // A new batch starts once the current one is full. With 5 requests and a
                    // quantity of 2 this gives [1,2], [3,4], [5].
                    if (innerExternalRequestsList.Count == quantityExternalRequests)
                    {
                        innerExternalRequestsList = new List<ExternalRequest>();
                        externalRequestsList.Add(innerExternalRequestsList);
                    }

                    innerExternalRequestsList.Add(externalRequestKvp.Value);

                    i++;
                }

                foreach (List<ExternalRequest> l in externalRequestsList)
                {
                    // Batches run one after another; a false result for any batch stops the
                    // remaining batches with ChannelCommunicationException.
                    bool result = RunExternalAsync<ExternalRequest>(l, (x) => CallExternalMethod(x), GetExternalAsyncTimeout());

                    if (!result)
                        throw new ChannelCommunicationException(
                        "Error send to external thread");
                }

                // A request with no ErrorCode counts as failed, as well as one with an error. If
                // any request reports ChannelResponse, the whole export throws
                // ChannelResponseException; otherwise it throws ChannelCommunicationException,
                // carrying GetErrors text in both cases.
                if (ExternalRequestListByIdentifier.Values.Any(x => !x.ErrorCode.HasValue || x.ErrorCode.Value != ECode.None))
                {
                    string error = GetErrors();

                    if (ExternalRequestListByIdentifier.Values.Any(x => x.ErrorCode == ECode.ChannelResponse))
                        throw new ChannelResponseException(error);
                    else
                        throw new ChannelCommunicationException(error);
                }

                // Reaching this line means every request has ErrorCode None, so reading Value
                // cannot fail and ret is always true.
                ret = !ExternalRequestListByIdentifier.Values.Any(x => x.ErrorCode.Value != ECode.None);
            }
            catch (Exception ex)
            {
                // Every exception, including those thrown inside this try, is logged here and
                // rethrown to the caller.
                CommonTraceLog.GeneralLog.TraceError("Error calling External, error:", ex);
                throw ex;
            }
            return ret;
        }
        #endregion
    }
}
