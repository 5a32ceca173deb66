/*
 * Turns queued PMS export records into one inventory-and-rate update request and posts it to the
 * channel endpoint for one hotel. BuilParticularMessage is called once per record. It splits any
 * record whose WeekDays mask has disabled days into runs of enabled days, then stores per-day
 * availability, restrictions and prices in _dataByRoomType, keyed by room type and then by rate
 * plan. SendParticularData runs after those calls: it merges consecutive identical days into
 * periods, builds the request, posts it through HTTPPost and checks the response for success or
 * failure items. The other overrides convert requests and responses to and from XML, build
 * candidate lists for three status sources, and queue minimum-stay deletions that later become a
 * minimum stay of one.
 */
#region using local
using ExternalChannel.Data;
using AlmeVo.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using ExternalChannel.CHNExceptions;
using System.Xml.Schema;
using CommonTraceLog;
using ExternalChannelsCommon;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

#endregion using local

namespace ExternalChannel.Business
{
    /// <summary>
    /// _dataByRoomType is only ever added to in this class, so SendParticularData sends everything
    /// the earlier BuilParticularMessage calls stored on this instance.
    /// </summary>
    public class CHN_AvailProExportPMSData : ExportPMSDataBase
    {
        #region cache config

        protected const string SYSTEMID = "ALMEVO";
        /// <summary>
        /// Static default endpoint shared by every instance. The constructor copies it into
        /// _urlSendExportData, so a change through the setter only affects instances created after
        /// the change.
        /// </summary>
        private static string _urlAvailProSendExportData = "https://www.availproconnect.com/ws/almevo/updateinventory";
        public static string UrlAvailProSendExportData
        {
            get { return _urlAvailProSendExportData; }
            set { _urlAvailProSendExportData = value; }
        }

        #endregion 

        /// <summary>
        /// Per-room-type store that BuilParticularMessage fills and SendParticularData reads. Each
        /// room type keeps a per-day availability dictionary and a list that hold the same objects,
        /// plus a DataByRate map from rate plan code to per-day rate data. Because the dictionary
        /// and the list share objects, a change made through the dictionary is also seen by the
        /// list that is later grouped into periods.
        /// </summary>
        protected Dictionary<string, AvailProRoomTypeInfo> _dataByRoomType = new Dictionary<string, AvailProRoomTypeInfo>();
        private readonly string _urlSendExportData;
        /// <summary>
        /// Timeout passed to each HTTPPost call in SendParticularData. It is static, so changing it
        /// affects every instance; its unit is whatever HTTPPost expects.
        /// </summary>
        private static int _externalTimeOut = 1000;
        public static int ExternalTimeOut
        {
            get { return _externalTimeOut; }
            set { _externalTimeOut = value; }
        }
        #region Constructor

        public CHN_AvailProExportPMSData(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // A hotel's own endpoint replaces the default for this instance only.
            _urlSendExportData = !String.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? hotel.ExternalTwoWayEndPoint : UrlAvailProSendExportData;
        }

        #endregion Constructor

        /// <summary>
        /// Posts the contents of a prepared file to this instance's endpoint as a RateUpdateRQ. It
        /// ignores the response object and description and returns only the boolean from
        /// HttpPostFromFile.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {           
            object responseObject;
            string resultDescription;
            return this.HttpPostFromFile(exportFile, _urlSendExportData, ChannelComunicationBase.EPostType.RateUpdateRQ, out responseObject, out resultDescription);            
        }
        #region job logic

        #region send

        /// <summary>
        /// Only the two update post types produce XML. Every other post type falls through and
        /// returns an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string retObj = string.Empty;
            string retRequestXML = string.Empty;
            string retResponseXML = string.Empty;
            String schemaPath = string.Empty;
            String serviceCode = string.Empty;
            String fileName = string.Empty;
            XmlSerializer xs = null;
            XmlDocument xmlReceiveRequest = new XmlDocument();
            XmlNode nodeBody = null;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ || postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                // requestObj must be an InventoryRateUpdateRQ for these post types; any other type
                // makes the cast throw InvalidCastException.
                retRequestXML = ((VellaRel.InventoryRateUpdateRQ)requestObj).ToXml(System.Text.Encoding.UTF8);
            }


            return retRequestXML;
        }

        /// <summary>
        /// The pmsData argument is not read. Every call returns a guest count marked per room, with
        /// IsPerRoomSpecified set so the flag is actually serialized.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            ExternalChannel.DralaTec.GuestCountType guestCount = new ExternalChannel.DralaTec.GuestCountType();
            guestCount.IsPerRoomSpecified = true;
            guestCount.IsPerRoom = true;
            return guestCount;
        }

        #endregion send
        #region response

        /// <summary>
        /// Parses a response string into an InventoryRateUpdateRS for the same two post types that
        /// SerializeObject handles. For any other post type no serializer is chosen and null is
        /// returned. The string is encoded as UTF-8 bytes and read back from a memory stream
        /// starting at position zero.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            object retObj = null;
            XmlSerializer xs = null;

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ || postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                xs = new XmlSerializer(typeof(VellaRel.InventoryRateUpdateRS));
            }

            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            if (xs != null)
            {
                System.IO.MemoryStream memory = new System.IO.MemoryStream(encoding.GetBytes(responseObj));
                System.Xml.XmlTextWriter xmlResponse = new System.Xml.XmlTextWriter(memory, System.Text.Encoding.UTF8);
                // The reader ignores DTDs and has no resolver, so DOCTYPE declarations and
                // external references in the response are not processed.
                XmlReader safeReader = XmlReader.Create(memory, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
                retObj = xs.Deserialize(safeReader);

            }
            // Callers get null both for unmatched post types and when nothing was deserialized, so
            // they must check for null before casting.
            return retObj;
        }

        #endregion response
        #region delete lenth of stay messages

        /// <summary>
        /// Queues a deletion of the arrival-based minimum stay for the NH status source. It runs
        /// when the incoming lengths-of-stay block is arrival-date based but contains no MinLOS
        /// entry, meaning the minimum stay was removed.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, String weekDays, DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> dataList = new List<PMSDataInfo>();
            // Arrival-based must be both specified and true. A null LengthOfStay array counts the
            // same as an array with no MinLOS entry, so both cases reach the deletion.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased && (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    // The record is stored as a Restrictions element of type RPArriveMinNights
                    // even when ArrivalMinLOS was passed in. Its value is DELETELENGTHOFSTAY,
                    // which BuilParticularMessage later turns into a minimum stay of 1. The
                    // currency argument is passed as null.
                    dataList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }
            // This runs on every call, so an empty list is added when the conditions fail; unlike
            // the HTML5 and Cloud versions, nothing is skipped.
            PMSDataInformation.AddRangeSafe(dataList);
        }

        /// <summary>
        /// Applies the same deletion rule as the NH version to HTML5 model types. Here the MinLOS
        /// check is nested inside the element-type check, and the list is added only when every
        /// condition holds.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, String weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> dataList = new List<PMSDataInfo>();
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same deletion rule to the Cloud service types. Records are added to
        /// PMSDataInformation only when the message is arrival-based, the element type matches and
        /// no MinLOS entry is present.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, String weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> dataList = new List<PMSDataInfo>();
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        dataList = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(dataList);
                    }
                }
            }
        }

        #endregion delete lenth of stay messages
        #region gets
        /// <summary>
        /// Builds the NH restriction candidate list from the element type. A Restrictions request
        /// yields two candidates, Master then Arrival. Any element type other than Restrictions,
        /// Master or Arrival yields an empty array, never null.
        /// </summary>
        protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates GetNHRestrictionStatusCandidates(EExportElementType elementType)
        {
            DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates roomStatusCandidates = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates();
            List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate> restrictionStatusCandidate = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate>();
            // Restrictions requests both Master and Arrival candidates. Master and Arrival
            // request only their own candidates.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Master)
            {
                restrictionStatusCandidate.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate
                {
                    RestrictionSpecified = true,
                    Restriction = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Master
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Arrival)
            {
                restrictionStatusCandidate.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate
                {
                    RestrictionSpecified = true,
                    Restriction = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Arrival
                });
            }

            roomStatusCandidates.RestrictionStatusCandidate = restrictionStatusCandidate.ToArray();
            return roomStatusCandidates;
        }

        /// <summary>
        /// Requests only the arrival-based MinLOS length-of-stay candidate, which matches the only
        /// stay restriction that BuilParticularMessage turns into minimumStay.
        /// </summary>
        protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthOfStayCandidates = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthOf = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                lengthOf.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            // For element types other than Restrictions and ArrivalMinLOS, the result holds an
            // empty candidate array rather than null.
            lengthOfStayCandidates.LengthOfStayCandidate = lengthOf.ToArray();
            return lengthOfStayCandidates;
        }

        /// <summary>
        /// HTML5 counterpart of GetNHRestrictionStatusCandidates, with the same Master and Arrival
        /// selection rules.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates GetHTML5RestrictionStatusCandidates(EExportElementType elementType)
        {
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates roomStatusCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate> restrictionStatusCandidate = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate>();
            // Restrictions requests both Master and Arrival candidates. Master and Arrival
            // request only their own candidates.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Master)
            {
                restrictionStatusCandidate.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate
                {
                    RestrictionSpecified = true,
                    Restriction = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Master
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Arrival)
            {
                restrictionStatusCandidate.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate
                {
                    RestrictionSpecified = true,
                    Restriction = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Arrival
                });
            }

            roomStatusCandidates.RestrictionStatusCandidate = restrictionStatusCandidate.ToArray();
            return roomStatusCandidates;
        }

        /// <summary>
        /// Cloud counterpart of GetNHRestrictionStatusCandidates. Restrictions gives two
        /// candidates, Master or Arrival gives one, and any other type gives an empty array.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates GetCloudRestrictionStatusCandidates(EExportElementType elementType)
        {
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates roomStatusCandidates = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate> restrictionStatusCandidate = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate>();
            // Restrictions requests both Master and Arrival candidates. Master and Arrival
            // request only their own candidates.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Master)
            {
                restrictionStatusCandidate.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate
                {
                    RestrictionSpecified = true,
                    Restriction = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Master
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.Arrival)
            {
                restrictionStatusCandidate.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidate
                {
                    RestrictionSpecified = true,
                    Restriction = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestRestrictionStatusCandidatesRestrictionStatusCandidateRestriction.Arrival
                });
            }

            roomStatusCandidates.RestrictionStatusCandidate = restrictionStatusCandidate.ToArray();
            return roomStatusCandidates;
        }

        /// <summary>
        /// Cloud counterpart of GetNHLengthsOfStayCandidates. It holds one arrival-based MinLOS
        /// candidate for Restrictions or ArrivalMinLOS, and is empty otherwise.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthOfStayCandidates = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthOf = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                lengthOf.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            lengthOfStayCandidates.LengthOfStayCandidate = lengthOf.ToArray();
            return lengthOfStayCandidates;
        }

        /// <summary>
        /// HTML5 counterpart of GetNHLengthsOfStayCandidates, with the same single arrival-based
        /// MinLOS candidate rule.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates lengthOfStayCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lengthOf = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                lengthOf.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            lengthOfStayCandidates.LengthOfStayCandidate = lengthOf.ToArray();
            return lengthOfStayCandidates;
        }
        #endregion gets
        #region BuilParticularMessage

        /// <summary>
        /// Adds one PMS record to _dataByRoomType. Records with a partial WeekDays mask are first
        /// split into runs of consecutive enabled days, each with a full mask. Each run then
        /// updates availability, restrictions or prices day by day. An entry is appended to
        /// DataToExport for each run that is handled.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            //acomodar los datos para poder dar un solo mensaje de availability y uno de rate con availability flags por month
            List<PMSDataInfo> pmsListData = new List<PMSDataInfo>();
            //separar el header por dia para separar los blackout days
            if (pmsData.WeekDays != "1111111")
            {
                // Example with mask "0111110" (Sunday and Saturday off) and a Friday-to-Tuesday
                // range. Friday opens an enabled run. Saturday closes it as Friday–Friday and
                // opens a disabled run. Sunday continues the disabled run. Monday opens an enabled
                // run without adding the disabled one. Tuesday continues it, and the final step
                // adds Monday–Tuesday. Disabled days therefore produce no record at all.
                PMSDataInfo pmsExp = null;
                Boolean firstHeader = false;
                Boolean weekDayValueInDate = false;
                //iterar fecha a fecha para poder separar rango de fechas con weekdays intermedio en 0
                for (DateTime dtDate = pmsData.FromDate.Date; dtDate <= pmsData.ToDate.Date; dtDate = dtDate.AddDays(1))
                {
                    // The mask is indexed by DayOfWeek, where Sunday is 0 and Saturday is 6.
                    // WeekDays must be at least seven characters long, or this throws
                    // IndexOutOfRangeException.
                    weekDayValueInDate = pmsData.WeekDays[(int)dtDate.DayOfWeek] == '1';
                    if (pmsExp == null)
                    {
                        // Each run is a clone, so it keeps every other field of the original
                        // record. Its mask is set to all days because the split has already
                        // removed the disabled days.
                        pmsExp = pmsData.Clone();
                        pmsExp.WeekDays = "1111111";
                        pmsExp.FromDate = dtDate.Date;
                        //separar rango de fechas con weekdays intermedio en 0
                        firstHeader = pmsData.WeekDays[(int)dtDate.DayOfWeek] == '1';
                    }
                    else
                    {
                        if (firstHeader != weekDayValueInDate)
                        {
                            //cerrar la ultima fecha analizada creando un nuevo header en caso de que tuviera los weekdays en 1
                            if (firstHeader)
                            {
                                // A run closes on the day before the first day whose enabled state
                                // differs. Only enabled runs are kept.
                                pmsExp.ToDate = dtDate.AddDays(-1);
                                pmsListData.Add(pmsExp);
                            }
                            //crear nuevo header y aniadir todo con blankout en 0 sin tocar el header
                            pmsExp = pmsData.Clone();
                            pmsExp.WeekDays = "1111111";
                            pmsExp.FromDate = dtDate.Date;
                            firstHeader = pmsData.WeekDays[(int)dtDate.DayOfWeek] == '1';
                        }
                    }
                }//for de cada fecha

                // The last run ends at the record's ToDate and is kept only if it is enabled, so a
                // trailing block of disabled days is dropped.
                if (pmsExp != null && firstHeader)
                {
                    pmsExp.ToDate = pmsData.ToDate.Date;
                    pmsListData.Add(pmsExp);
                }
            }
            else
            {
                // A record with a full mask is used as-is, without cloning.
                pmsListData.Add(pmsData);
            }
            
            int newValue = 0;
            VellaRel.Availability availabilityData = null;
            int availValue = 0;
            AvailProRoomTypeInfo roomTypeInfo = null;
            RateInfo rateInfo = null;
            AvailProRateInfo priceInfo = null;
            decimal priceValue= 0;
            foreach (PMSDataInfo pmsdataM in pmsListData)
            {
                // Availability is tracked per room type and day, not per rate plan.
                if (pmsdataM.ElemenType == EExportElementType.Availability)
                {
                        newValue = 0;
                        availabilityData = new VellaRel.Availability() { fromValue = pmsdataM.FromDate.Date, toValue = pmsdataM.ToDate.Date };
                        // TransformAvailabilityValue must return an integer string. Otherwise
                        // int.Parse throws FormatException and the record is not stored.
                        availabilityData.quantity = int.Parse(TransformAvailabilityValue(pmsdataM.ValuePMS, out newValue));
                        // The room-type entry is created on first use. The restriction and price
                        // branches create it the same way, so any of the three can be first.
                        if (!_dataByRoomType.TryGetValue(pmsdataM.ChannelRoomTypeCode, out roomTypeInfo))
                        {
                            roomTypeInfo = new AvailProRoomTypeInfo() { AvailabilityList = new List<VellaRel.Availability>() , AvailByDay = new Dictionary<DateTime, VellaRel.Availability>(), DataByRate = new Dictionary<string, RateInfo>() };
                            _dataByRoomType.Add(pmsdataM.ChannelRoomTypeCode, roomTypeInfo);
                        }

                        for (DateTime dt = pmsdataM.FromDate.Date; dt <= pmsdataM.ToDate.Date; dt = dt.AddDays(1))
                        {
                            // A new day is added to both the dictionary and the list as the same
                            // object, so later updates through the dictionary show up in the list
                            // that SendParticularData groups.
                            if (!roomTypeInfo.AvailByDay.TryGetValue(dt, out availabilityData))
                            {
                                availabilityData = new VellaRel.Availability() { dateValue = dt.Date };
                                availabilityData.quantity = int.Parse(TransformAvailabilityValue(pmsdataM.ValuePMS, out newValue)); 
                                roomTypeInfo.AvailByDay.Add(dt, availabilityData);
                                roomTypeInfo.AvailabilityList.Add(availabilityData);
                            }
                            availValue = int.Parse(TransformAvailabilityValue(pmsdataM.ValuePMS, out newValue));
                            // When several runs cover the same day, the smallest quantity wins.
                            // For example, 5 then 3 leaves 3, and 3 then 5 also leaves 3.
                            if (availValue < availabilityData.quantity)
                                availabilityData.quantity = availValue;
                        }
                        DataToExport.Add(new ChannelDataToExport()
                        {
                            ElemenType = pmsdataM.ElemenType,
                            ParticularElementMessage = availabilityData
                        });
                }
                else if (pmsdataM.ElemenType == EExportElementType.Restrictions)
                {
                        // Only three restriction update types are stored: arrival minimum nights,
                        // closed, and closed to arrival. Any other restriction record adds no data
                        // and no export entry.
                        if (pmsdataM.DataUpdateType == EDataUpdateType.RPArriveMinNights
                            || pmsdataM.DataUpdateType == EDataUpdateType.RPClosed
                            || pmsdataM.DataUpdateType == EDataUpdateType.RPArriveClosed)
                        {

                            if (!_dataByRoomType.TryGetValue(pmsdataM.ChannelRoomTypeCode, out roomTypeInfo))
                            {
                                roomTypeInfo = new AvailProRoomTypeInfo() { AvailabilityList = new List<VellaRel.Availability>(), AvailByDay = new Dictionary<DateTime, VellaRel.Availability>(), DataByRate = new Dictionary<string, RateInfo>() };
                                _dataByRoomType.Add(pmsdataM.ChannelRoomTypeCode, roomTypeInfo);
                            }
                            // Restrictions and prices share one per-day AvailProRateInfo for each
                            // rate plan, so a day can carry a price and all three restrictions
                            // together.
                            if (!roomTypeInfo.DataByRate.TryGetValue(pmsdataM.ChannelRatePlanCode, out rateInfo))
                            {
                                rateInfo = new RateInfo() { RateInfoByDay = new Dictionary<DateTime, AvailProRateInfo>(), RateInfoList = new List<AvailProRateInfo>() };
                                roomTypeInfo.DataByRate.Add(pmsdataM.ChannelRatePlanCode, rateInfo);
                            }
                            for (DateTime dt = pmsdataM.FromDate.Date; dt <= pmsdataM.ToDate.Date; dt = dt.AddDays(1))
                            {
                                if (!rateInfo.RateInfoByDay.TryGetValue(dt, out priceInfo))
                                {
                                    priceInfo = new AvailProRateInfo() { Date = dt };
                                    rateInfo.RateInfoByDay.Add(dt, priceInfo);
                                    rateInfo.RateInfoList.Add(priceInfo);
                                }
                                // Any value other than "0" counts as true. For example, "1" closes
                                // the day and "0" opens it.
                                if (pmsdataM.DataUpdateType == EDataUpdateType.RPArriveClosed)
                                    priceInfo.ArrivalClose = pmsdataM.ValuePMS != "0";
                                if (pmsdataM.DataUpdateType == EDataUpdateType.RPClosed)
                                    priceInfo.Close = pmsdataM.ValuePMS != "0";
                                // The DELETELENGTHOFSTAY marker queued by the
                                // Insert*DeleteLenthOfStay methods becomes a minimum stay of 1.
                                // Any other value must parse as an integer.
                                if (pmsdataM.DataUpdateType == EDataUpdateType.RPArriveMinNights)
                                    priceInfo.MinLOS = pmsdataM.ValuePMS == DELETELENGTHOFSTAY ? 1 : int.Parse(pmsdataM.ValuePMS);
                            }
                            DataToExport.Add(new ChannelDataToExport()
                            {
                                ElemenType = pmsdataM.ElemenType,
                                ParticularElementMessage = rateInfo
                            });
                            
                        }
                }
                else if (pmsdataM.ElemenType == EExportElementType.Prices)
                {
                    // Price records with no occupancy list, or whose action is Delete, are skipped
                    // entirely, with no stored days and no export entry.
                    if (pmsdataM.ListOccupancyPrice != null && pmsdataM.ExportElementAction != EExportElementAction.Delete)
                    {
                        if (!_dataByRoomType.TryGetValue(pmsdataM.ChannelRoomTypeCode, out roomTypeInfo))
                        {
                            roomTypeInfo = new AvailProRoomTypeInfo() { AvailabilityList = new List<VellaRel.Availability>(), AvailByDay = new Dictionary<DateTime, VellaRel.Availability>(), DataByRate = new Dictionary<string, RateInfo>() };
                            _dataByRoomType.Add(pmsdataM.ChannelRoomTypeCode, roomTypeInfo);
                        }
                        if (!roomTypeInfo.DataByRate.TryGetValue(pmsdataM.ChannelRatePlanCode, out rateInfo))
                        {
                            rateInfo = new RateInfo() { RateInfoByDay = new Dictionary<DateTime, AvailProRateInfo>(), RateInfoList = new List<AvailProRateInfo>() };
                            roomTypeInfo.DataByRate.Add(pmsdataM.ChannelRatePlanCode, rateInfo);
                        }

                        // Only the per-room occupancy price is used. If there is none, the days'
                        // prices are left unchanged.
                        OccupancyPrice occPrice = pmsdataM.ListOccupancyPrice.FirstOrDefault(x => x.IsPerRoom);
                        // Example with Price 110, PriceBeforeTax 100 and FixedTax 5. Tax included
                        // with fixed tax gives 115. Tax included without fixed tax gives 110. Tax
                        // excluded with fixed tax gives 105. Tax excluded without fixed tax gives
                        // 100.
                        priceValue = 0;
                        if (occPrice != null)
                        {
                            priceValue = pmsdataM.PMSTaxIncluded ?
                                                      (pmsdataM.PMSFixedTaxIncluded ? occPrice.Price + occPrice.FixedTax : occPrice.Price)
                                                        :
                                                      (pmsdataM.PMSFixedTaxIncluded ? occPrice.PriceBeforeTax + occPrice.FixedTax : occPrice.PriceBeforeTax);
                        }
                        // Days are created even when no per-room price exists. Such days keep a
                        // null Price, and SendParticularData then sends them without unitPrice.
                        for (DateTime dt = pmsdataM.FromDate.Date; dt <= pmsdataM.ToDate.Date; dt = dt.AddDays(1))
                        {
                            if (!rateInfo.RateInfoByDay.TryGetValue(dt, out priceInfo))
                            {
                                priceInfo = new AvailProRateInfo() { Date = dt };
                                rateInfo.RateInfoByDay.Add(dt, priceInfo);
                                rateInfo.RateInfoList.Add(priceInfo);
                            }
                            if (occPrice != null)
                                priceInfo.Price = priceValue;
                        }
                        DataToExport.Add(new ChannelDataToExport()
                        {
                            ElemenType = pmsdataM.ElemenType,
                            ParticularElementMessage = rateInfo
                        });
                    }
                }
            }
        }

        
        #endregion BuilParticularMessage

        #region GetRateInfoByPeriod
        /// <summary>
        /// Merges per-day rate data into periods. Days are sorted by date, and a period keeps
        /// growing while each next day is exactly one day after the period's ToDate and its
        /// CompareData equals the period's. The period objects are new copies, so the per-day
        /// objects are not changed.
        /// </summary>
        private List<AvailProRateInfo> GetRateInfoByPeriod(List<AvailProRateInfo> elementList)
        {
            List<AvailProRateInfo> newList = new List<AvailProRateInfo>();
            List<AvailProRateInfo> listDatesOrdered = elementList.OrderBy(x => x.Date).ToList();
            // Reads the first element directly, so the list must not be empty. SendParticularData
            // only calls this for rate plans whose RateInfoList has entries.
            AvailProRateInfo lastInfo = new AvailProRateInfo() { ArrivalClose = listDatesOrdered[0].ArrivalClose, Close = listDatesOrdered[0].Close, MinLOS = listDatesOrdered[0].MinLOS, Price = listDatesOrdered[0].Price, FromDate = listDatesOrdered[0].Date, ToDate = listDatesOrdered[0].Date };
            for (int k = 1; k < listDatesOrdered.Count(); k++)
            {
                // Example: days 1, 2 and 3 with equal data, then day 5. This yields two periods,
                // 1–3 and 5–5, because the gap breaks the run. A change in data on day 3 would
                // instead give 1–2 and 3–3.
                if (listDatesOrdered[k].CompareData != lastInfo.CompareData || listDatesOrdered[k].Date - lastInfo.ToDate != TimeSpan.FromDays(1))
                {
                    newList.Add(lastInfo);
                    lastInfo = new AvailProRateInfo() { ArrivalClose = listDatesOrdered[k].ArrivalClose, Close = listDatesOrdered[k].Close, MinLOS = listDatesOrdered[k].MinLOS, Price = listDatesOrdered[k].Price, FromDate = listDatesOrdered[k].Date, ToDate = listDatesOrdered[k].Date };
                }
                else
                    lastInfo.ToDate = listDatesOrdered[k].Date;
            }
            newList.Add(lastInfo);
            return newList;
        }
        #endregion

        #region GetAvailabiliyByPeriod
        /// <summary>
        /// Availability counterpart of GetRateInfoByPeriod. It groups sorted days into periods of
        /// consecutive dates with the same quantity, and it also requires a non-empty list.
        /// </summary>
        private List<VellaRel.Availability> GetAvailabiliyByPeriod(List<VellaRel.Availability> elementList)
        {
            List<VellaRel.Availability> newList = new List<VellaRel.Availability>();
            List<VellaRel.Availability> listDatesOrdered = elementList.OrderBy(x => x.dateValue).ToList();
            VellaRel.Availability lastInfo = new VellaRel.Availability() { quantity = listDatesOrdered[0].quantity, fromValue = listDatesOrdered[0].dateValue, toValue=listDatesOrdered[0].dateValue };
            for (int k = 1; k < listDatesOrdered.Count(); k++)
            {
                // Example: quantities 4, 4 and 2 on days 1, 2 and 3 give the periods 1–2 with
                // quantity 4 and 3–3 with quantity 2.
                if (listDatesOrdered[k].quantity != lastInfo.quantity || listDatesOrdered[k].dateValue - lastInfo.toValue != TimeSpan.FromDays(1))
                {
                    newList.Add(lastInfo);
                    lastInfo = new VellaRel.Availability() { quantity = listDatesOrdered[k].quantity, fromValue = listDatesOrdered[k].dateValue, toValue = listDatesOrdered[k].dateValue };
                }
                else
                    lastInfo.toValue = listDatesOrdered[k].dateValue;
            }
            newList.Add(lastInfo);
            return newList;
        }
        #endregion
        /// <summary>
        /// Builds a single request from _dataByRoomType and posts it. error and ecode come from
        /// HTTPPost. The return value is HTTPPost's result for the last request sent.
        /// externalResponse is true only when the response contains a success item. A failure item
        /// in a response raises ChannelResponseException instead of returning.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            VellaRel.InventoryRateUpdateRS response = null;
            externalResponse = true;
            bool result = false;
            error = String.Empty;
            ECode ecode = ECode.None;
            object responseObject;
            bool firstSend = true;
            bool externalError = true;
            // With no stored data, nothing is posted. The method then returns true and
            // externalResponse stays true.
            if (this._dataByRoomType != null && this._dataByRoomType.Any())
            {
                List<VellaRel.InventoryRateUpdateRQ> requests = new List<VellaRel.InventoryRateUpdateRQ>();
                VellaRel.InventoryRateUpdateRQ requestControl = new VellaRel.InventoryRateUpdateRQ();
                requests.Add(requestControl);
                // Credentials and the channel hotel code go into the request before the rooms are
                // added.
                requestControl.authentication = new VellaRel.Authentication() { login = GetComunicationUser(), password = GetComunicationPassword() };
                requestControl.inventoryUpdate = new VellaRel.InventoryUpdate();
                requestControl.inventoryUpdate.hotelId = _hotel.ChannelHotelCode;
                List<VellaRel.Room> rooms = new List<VellaRel.Room>();
                VellaRel.Room availRoom = null;
                VellaRel.Rate availRate = null;
                List<AvailProRateInfo> rateList = null;
                foreach (KeyValuePair<string, AvailProRoomTypeInfo> roomInfo in this._dataByRoomType)
                {
                    availRoom = new VellaRel.Room();
                    rooms.Add(availRoom);
                    availRoom.id = roomInfo.Key;
                    // Inventory is added only when the room type has availability days, which also
                    // keeps GetAvailabiliyByPeriod's non-empty precondition.
                    if (roomInfo.Value.AvailabilityList.Any())
                    {
                        availRoom.inventory = new VellaRel.Inventory();
                        availRoom.inventory.Items = (from availByMonth in GetAvailabiliyByPeriod(roomInfo.Value.AvailabilityList).ToList()
                                                     select availByMonth).ToArray();
                    }
                    // Only rate plans with at least one stored day become Rate elements. A room
                    // type with only availability gets no rate items.
                    if (roomInfo.Value.DataByRate.Any() && roomInfo.Value.DataByRate.Values.Where(x=> x.RateInfoList.Any()).Any())
                    {
                        List<VellaRel.Rate> rateListOTA = new List<VellaRel.Rate>();
                        // Each rate plan code becomes rateCode, and its days are merged into
                        // Planning periods by GetRateInfoByPeriod.
                        foreach (KeyValuePair<string, RateInfo> rateXXXooxd in roomInfo.Value.DataByRate.Where(x=> x.Value.RateInfoList.Any()))
                        {
                            availRate = new VellaRel.Rate();
                            rateListOTA.Add(availRate);
                            availRate.rateCode = rateXXXooxd.Key;
                            List<VellaRel.Planning> listPlanningOY = new List<VellaRel.Planning>();
                            //agrupar data para la respuesta
                            rateList = GetRateInfoByPeriod(rateXXXooxd.Value.RateInfoList);
                            foreach (AvailProRateInfo priceInfoXXoo in rateList)
                            {
                                // Only the values a day received are written: a day that never
                                // received a price is sent without unitPrice, and one without a
                                // restriction update without that restriction.
                                listPlanningOY.Add(new VellaRel.Planning() { fromValue = priceInfoXXoo.FromDate, toValue = priceInfoXXoo.ToDate, isClosed = priceInfoXXoo.Close.GetValueOrDefault(), isClosedSpecified = priceInfoXXoo.Close.HasValue, noArrival = priceInfoXXoo.ArrivalClose.GetValueOrDefault(), noArrivalSpecified = priceInfoXXoo.ArrivalClose.HasValue, minimumStay = priceInfoXXoo.MinLOS.GetValueOrDefault(), minimumStaySpecified = priceInfoXXoo.MinLOS.HasValue, unitPrice = priceInfoXXoo.Price.GetValueOrDefault(), unitPriceSpecified = priceInfoXXoo.Price.HasValue });
                            }
                            availRate.Items = listPlanningOY.ToArray();
                        }
                        availRoom.Items = rateListOTA.ToArray();
                    }
                }
                ////Termina el acomodo

                if (rooms != null && rooms.Any())
                {
                    // Rooms are created for every room-type key, so this list is non-empty
                    // whenever the outer check passed.
                    requestControl.inventoryUpdate.Items = rooms.ToArray();
                }
                int index = 0;

                result = requests.Count == 0;
                VellaRel.InventoryRateUpdateRQ availRateRQ = null;
                // Posting continues to the next request only while the previous response contained
                // a success item and HTTPPost returned true. requests holds only requestControl,
                // so this loop posts at most once.
                while (firstSend && externalError && index < requests.Count)
                {
                    response = null;
                    availRateRQ = requests[index];
                    externalError = this.HTTPPost(_urlSendExportData, ExternalTimeOut, availRateRQ, ChannelComunicationBase.EPostType.AvailRateUpdateRQ, out responseObject, out error, out ecode);
                    if (responseObject != null)
                        response = responseObject as VellaRel.InventoryRateUpdateRS;
                    // Success means the response has an Items array containing at least one
                    // SuccessType. A null or unparsed response counts as not successful.
                    firstSend = response != null && response.Items != null && response.Items.FirstOrDefault(x => x is VellaRel.SuccessType) != null;
                    index++;
                }
                // A response that is not a success raises an error only when HTTPPost returned
                // true and the response has items. Without a FailureType item the method simply
                // returns, with externalResponse false.
                if (!firstSend && externalError && response != null && response.Items != null && response.Items.Length > 0)
                {
                    if (response.Items.FirstOrDefault(x => x is VellaRel.FailureType) != null)
                    {
                        VellaRel.FailureType failure = (VellaRel.FailureType)response.Items.FirstOrDefault(x => x is VellaRel.FailureType);
                        // The message joins the failure's type, message and comment with single
                        // spaces. It is stored in error and used as the exception text.
                        error = failure.type + " " + failure.message + " " + failure.comment;
                        throw new CHNExceptions.ChannelResponseException(error);
                    }
                }
            }
            // firstSend is still true when nothing was posted, so empty data reports a successful
            // external response.
            externalResponse = firstSend;
            return externalError;
        }

        /// <summary>
        /// Data is gathered through the AlmeVo source.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindAlmeVoDataToExport();
        }



        #endregion job logic
    }
}
