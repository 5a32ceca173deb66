/*
 * Exports a hotel's pending availability, restriction and price changes to a channel as SOAP 1.2
 * messages with HTNG asynchronous headers, on top of the ExportPMSDataGeneral pipeline. The
 * constructor resolves per-hotel endpoints, timeouts, chunk sizes and period lengths, falling back
 * to channel defaults. SendParticularData groups the collected export data by room or by room and
 * rate, turns elements into OTA inventory, availability-status or rate-plan entries, splits each
 * group into messages of a configured size and registers the messages as ExternalRequests before
 * calling CallExternalMethodAsync. SendMessageToChannel, SerializeObject and GetErrors then
 * serialize, post and summarize those requests.
 */
using System;
using System.Collections.Generic;
using NewCentralApiClient;
using GalreNex;
using System.Linq;
using ExternalChannel.Data;

using ChannelGenericData = System.Collections.Generic.List<string[]>;

using SynxisHTNGMessages;

namespace ExternalChannel.Business.SynxisHTNG
{
    using Data = ExternalChannel.Data;
    using NewCentral = ExternalChannel.DralaTec;
    using CommonTraceLog;
    using ExternalChannelsCommon;
    using WSCloud = WSCloudSupport.WSAlmeVoCloud;

    /// <summary>
    /// Fills in the overridden hooks of ExportPMSDataGeneral with channel configuration, message
    /// building, SOAP serialization, posting, error summaries and state updates. The properties set
    /// in the constructor are read later by SendParticularData, SerializeObject,
    /// SendMessageToChannel and the timeout getters, so they must be in place before anything is
    /// sent. The length-of-stay members come in three near-identical variants, one per source
    /// service (NH, cloud and HTML5), and keep the same decision table.
    /// </summary>
    public class CHN_SynxisHTNGExportData : ExportPMSDataGeneral
    {
        /// <summary>
        /// Written into a minimum length-of-stay Time when the incoming minimum is missing or
        /// equals 1, so a one-night minimum goes out as "0" rather than "1" (see
        /// AnalyzeIncludeOnAvailStatusMessage).
        /// </summary>
        protected const string DELETEMINLOS = "0";
        /// <summary>
        /// Counterpart for maximums: written when the incoming maximum is missing or equals the
        /// base DEFAULTMAXLOS constant.
        /// </summary>
        protected const string DELETEMAXLOS = "0";

        /// <summary>
        /// Parses the PMS availability text with int.TryParse, which accepts an optional sign and
        /// surrounding whitespace but no decimals. A failed parse leaves 0, so "12" gives 12 and
        /// "12", " 7 " gives 7 and "7", while null, "abc" or "7.5" give 0 and "0". The out value
        /// and the returned text therefore always agree.
        /// </summary>
        protected override string TransformAvailabilityValue(string availabilityValue, out int realAvailabilityValue)
        {
            int intAvailabilityValue = 0;
            int.TryParse(availabilityValue, out intAvailabilityValue);
            realAvailabilityValue = intAvailabilityValue;
            return intAvailabilityValue.ToString();
        }

        #region Synxis Proffile Atributes
        /// <summary>
        /// Used as the communicator timeout when posting inventory messages and, together with
        /// PricesTimeOut, to derive GetExternalAsyncTimeout.
        /// </summary>
        protected int AvailabilityTimeOut { get; set; }
        /// <summary>
        /// Chunk size for inventory messages: SendParticularData closes a message when its
        /// per-group counter reaches this value. A value of 0 or less is never reached, so each
        /// group then goes out as a single message however many entries it has.
        /// </summary>
        protected int MaxMessageAvailabilityElementCount { get; set; }
        /// <summary>
        /// When greater than 0, SendParticularData builds an availability period list and appends a
        /// period key to each inventory group key; otherwise entries are grouped by room only.
        /// </summary>
        protected int AvailabilityPeriodDaysCount { get; set; }
        /// <summary>
        /// Endpoint the inventory messages are posted to; SerializeObject also writes the same text
        /// into the add:To header.
        /// </summary>
        protected string UrlExportHotelAvailability { get; set; }
        /// <summary>
        /// Placed verbatim in the add:Action header of inventory messages.
        /// </summary>
        protected string ActionExportHotelAvailability { get; set; }
        /// <summary>
        /// Placed in the asy:ReplyTo address element of inventory messages.
        /// </summary>
        protected string UrlReplyAvailability { get; set; }
        /// <summary>
        /// Communicator timeout for restriction posts in SendMessageToChannel.
        /// </summary>
        protected int RestrictionsTimeOut { get; set; }
        /// <summary>
        /// Chunk size for restriction messages, applied the same way as
        /// MaxMessageAvailabilityElementCount.
        /// </summary>
        protected int MaxMessageRestrictionsElementCount { get; set; }
        /// <summary>
        /// Enables period splitting of restriction groups when greater than 0; 0 or less groups by
        /// room and rate only.
        /// </summary>
        protected int RestrictionsPeriodDaysCount { get; set; }
        /// <summary>
        /// Post target, add:Action value and asy:ReplyTo address for restriction messages, used the
        /// same way as the availability trio above.
        /// </summary>
        protected string UrlExportHotelRestrictions { get; set; }
        protected string ActionExportHotelRestrictions { get; set; }
        protected string UrlReplyRestrictions { get; set; }
        /// <summary>
        /// Communicator timeout for price posts and the second term compared in
        /// GetExternalAsyncTimeout.
        /// </summary>
        protected int PricesTimeOut { get; set; }
        /// <summary>
        /// Chunk size for rate-plan messages, applied per room-rate group like the other two
        /// counts.
        /// </summary>
        protected int MaxMessagePricesElementCount { get; set; }
        /// <summary>
        /// Enables period splitting of rate groups when greater than 0.
        /// </summary>
        protected int PricesPeriodDaysCount { get; set; }
        /// <summary>
        /// Reply address for price messages; with the post target and action below it fills the
        /// SOAP header built by SerializeObject for RateUpdateRQ.
        /// </summary>
        protected string UrlReplyPrices { get; set; }
        protected string UrlExportHotelPrices { get; set; }
        protected string ActionExportHotelPrices { get; set; }
        

        /// <summary>
        /// Returned by GetCommunicationRetry; it is public, so code outside the class can read or
        /// change the retry count after construction.
        /// </summary>
        public int MaxCommunicationRetry { get; set; }
        /// <summary>
        /// Returned by GetExternalAsyncQuantity; taken from the hotel's ExportExternalAsyncQuantity
        /// or else the default ThreadExternalAsyncQuantity.
        /// </summary>
        private int SynxisHTNGAsyncQuantity { get; set; }
        #endregion

        /// <summary>
        /// Resolves every channel setting once per hotel. String settings come from
        /// hotel.SpecificUrls when present and non-empty, else from defaultConfigurations; numeric
        /// ones use the hotel's nullable value when it has one, else the default. For example, a
        /// hotel whose SpecificUrls holds only SendPrices gets its own price endpoint and the
        /// defaults for the other eight URL and action entries.
        /// </summary>
        public CHN_SynxisHTNGExportData(Data.HotelChannel hotel, Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, Data.ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {

            // Locals start empty so that a hotel without SpecificUrls falls through to the
            // defaults below.
            string urlAvail = string.Empty;
            string actionAvail = string.Empty;
            string replyUrlAvail = string.Empty;
            string urlRestri = string.Empty;
            string actionRestri = string.Empty;
            string replyUrlRestri = string.Empty;
            string urlPrices = string.Empty;
            string actionPrices = string.Empty;
            string replyUrlPrices = string.Empty;

            // A null or empty map is skipped entirely; a key missing from a present map leaves its
            // out variable null, and both cases fall back to the defaults the same way.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendAvailability, out urlAvail);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.ActionSendAvailability, out actionAvail);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.ReplyAvailability, out replyUrlAvail);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendRestrictions, out urlRestri);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.ActionSendRestrictions, out actionRestri);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.ReplyRestrictions, out replyUrlRestri);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.SendPrices, out urlPrices);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.ActionSendPrices, out actionPrices);
                hotel.SpecificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.ReplyPrices, out replyUrlPrices);
            }

            // IsNullOrEmpty rather than a null check means a configured but blank per-hotel URL or
            // action still falls back to the channel default.
            UrlExportHotelAvailability = !string.IsNullOrEmpty(urlAvail) ? urlAvail : defaultConfigurations.UrlExportAvailability;
            ActionExportHotelAvailability = !string.IsNullOrEmpty(actionAvail) ? actionAvail : defaultConfigurations.ActionExportAvailability;
            UrlReplyAvailability = !string.IsNullOrEmpty(replyUrlAvail) ? replyUrlAvail : defaultConfigurations.UrlAvailabilityReply;
            // The ?? operator keeps any hotel value that is set, including 0; only an unset value
            // takes the default. A hotel AvailabilityMaxPeriodDaysCount of 0 therefore switches
            // period splitting off for that hotel even when the default is positive, and a hotel
            // element count of 0 means one message per group.
            AvailabilityTimeOut = hotel.AvailabilityTimeOut ?? defaultConfigurations.TimeOutExportAvailability;
            MaxMessageAvailabilityElementCount = hotel.MaxAvailElementCount ?? defaultConfigurations.AvailabilityMessageElementCount;
            AvailabilityPeriodDaysCount = hotel.AvailabilityMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;
            UrlExportHotelRestrictions = !string.IsNullOrEmpty(urlRestri) ? urlRestri : defaultConfigurations.UrlExportRestrictions;
            ActionExportHotelRestrictions = !string.IsNullOrEmpty(actionRestri) ? actionRestri : defaultConfigurations.ActionExportRestrictions;
            UrlReplyRestrictions = !string.IsNullOrEmpty(replyUrlRestri) ? replyUrlRestri : defaultConfigurations.UrlRestrictionsReply;
            RestrictionsTimeOut = hotel.RestrictionsTimeOut ?? defaultConfigurations.TimeOutExportRestrictions;
            MaxMessageRestrictionsElementCount = hotel.RestrictionsMaxElementCount ?? defaultConfigurations.RestrictionsMessageElementCount;
            RestrictionsPeriodDaysCount = hotel.RestrictionsMaxPeriodDaysCount ?? defaultConfigurations.AvailabilityPeriodDaysCount;
            UrlExportHotelPrices = !string.IsNullOrEmpty(urlPrices) ? urlPrices : defaultConfigurations.UrlExportPrices;
            ActionExportHotelPrices = !string.IsNullOrEmpty(actionPrices) ? actionPrices : defaultConfigurations.ActionExportPrices;
            UrlReplyPrices = !string.IsNullOrEmpty(replyUrlPrices) ? replyUrlPrices : defaultConfigurations.UrlPricesReply;
            PricesTimeOut = hotel.PriceTimeOut ?? defaultConfigurations.TimeOutExportPrices;
            MaxMessagePricesElementCount = hotel.MaxPriceElementCount ?? defaultConfigurations.PricesMessageElementCount;
            PricesPeriodDaysCount = hotel.PriceMaxPeriodDaysCount ?? defaultConfigurations.PricesPeriodDaysCount;
            MaxCommunicationRetry = hotel.ExportCommunicationRetry ?? defaultConfigurations.MaxCommunicationRetry;
            SynxisHTNGAsyncQuantity = hotel.ExportExternalAsyncQuantity ?? defaultConfigurations.ThreadExternalAsyncQuantity;
        }

        #region NH
        /// <summary>
        /// Queues deletion records for length-of-stay restrictions that the NH availability
        /// response does not carry. The ArrivalDateBased flag picks the family: stay-through (flag
        /// specified and false) or arrival-based (flag specified and true); when the flag is not
        /// specified nothing is queued. Within a family, the Min and Max kinds are each checked
        /// only when elementType is Restrictions or names that exact kind.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(Data.EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate,
            DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode,
            string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays,
            NewCentral.LengthsOfStayType availStatusMessageLengthsOfStay)
        {

            List<PMSDataInfo> lstSPMSData = new List<PMSDataInfo>();
            // Stay-through branch. Example: a response with ArrivalDateBased false and a single
            // MaxLOS entry, exported as Restrictions, queues only an RPMinNights deletion, because
            // a MaxLOS entry is present and a MinLOS one is not.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.StayThroughMinLOS)
                {
                    // A null LengthOfStay array counts as having no entries, so every kind checked
                    // in this branch is queued for deletion.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == NewCentral.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        // Each deletion record is tagged Restrictions whatever the incoming
                        // elementType is, carries DELETELENGTHOFSTAY as its value, passes null for
                        // currency and the two later slots, and empty text for the trailing
                        // fields.
                        lstSPMSData = CreatePMSDataInfo(Data.EExportElementType.Restrictions, Data.EDataUpdateType.RPMinNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);
                        // AddRangeSafe appends to the shared PMSDataInformation list, the same
                        // list OptimizePMSDataInformation later rebuilds.
                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }

                if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == NewCentral.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(Data.EExportElementType.Restrictions, Data.EDataUpdateType.RPMaxNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }
            }

            // Arrival-based branch: the same presence checks, mapped to RPArriveMaxNights and
            // RPArriveMinNights. The two branches exclude each other because ArrivalDateBased
            // cannot be both true and false.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == NewCentral.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(Data.EExportElementType.Restrictions, Data.EDataUpdateType.RPArriveMaxNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }

                if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == NewCentral.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(Data.EExportElementType.Restrictions, Data.EDataUpdateType.RPArriveMinNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }
            }
        }
        #endregion

        #region Cloud
        /// <summary>
        /// Same decision table as the NH variant, applied to the cloud service's LengthsOfStayType:
        /// for the family selected by a specified ArrivalDateBased flag, each Min or Max kind that
        /// elementType asks for and that the response lacks gets a DELETELENGTHOFSTAY record of
        /// element type Restrictions. A change here generally needs the same change in the NH and
        /// HTML5 variants to keep the three sources consistent.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate,
            DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode,
            string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays,
            WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {

            List<PMSDataInfo> lstSPMSData = new List<PMSDataInfo>();
            // Example: ArrivalDateBased specified and false, LengthOfStay null and elementType
            // StayThroughMaxLOS queues just RPMaxNights; the MinLOS check is skipped because
            // elementType names neither Restrictions nor StayThroughMinLOS.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }
            }

            // Arrival-based family for the cloud source; a response carrying both MinLOS and
            // MaxLOS entries queues nothing here.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }
            }
        }
        #endregion

        #region HTNL5
        /// <summary>
        /// HTML5 service counterpart of the NH and cloud deletion logic; only the source type and
        /// its enum differ, and the four resulting update types (RPMinNights, RPMaxNights,
        /// RPArriveMaxNights, RPArriveMinNights) are the same.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate,
            DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode,
            string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays,
            WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {

            List<PMSDataInfo> lstSPMSData = new List<PMSDataInfo>();
            // Stay-through family for the HTML5 source, checked the same way as in the other two
            // variants.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }
            }

            // Arrival-based family for the HTML5 source, checked max first and then min, as in the
            // other variants.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        lstSPMSData = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow,
                            pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode,
                            pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
                            string.Empty, string.Empty, string.Empty);

                        PMSDataInformation.AddRangeSafe(lstSPMSData);
                    }
                }
            }
        }
        #endregion

        #region SynXisProffile
        /// <summary>
        /// Builds the length-of-stay candidate list for an NH availability query. Restrictions
        /// requests all four combinations in the order arrival min, arrival max, stay-through min,
        /// stay-through max; ArrivalMinLOS, ArrivalMaxLOS, StayThroughMinLOS or StayThroughMaxLOS
        /// request only their own one; any other element type yields an empty array. These four
        /// combinations are the ones the Insert...DeleteLenthOfStayElementsByType methods test.
        /// </summary>
        protected override NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates
            (EExportElementType elementType)
        {
            NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthsOfStayCandidates =
                new NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> elementsCandidates =
                new List<NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            // Each Specified flag is set to true so the XML serializer emits the paired enum or
            // boolean; a false flag would make the serializer leave that value out of the request.
            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.ArrivalMinLOS)
            {
                elementsCandidates.Add(new NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.ArrivalMaxLOS)
            {
                elementsCandidates.Add(new NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.StayThroughMinLOS)
            {
                elementsCandidates.Add(new NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.StayThroughMaxLOS)
            {
                elementsCandidates.Add(new NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = NewCentral.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            // ToArray on an empty list gives a zero-length array, so the returned object always
            // has a non-null LengthOfStayCandidate.
            lengthsOfStayCandidates.LengthOfStayCandidate = elementsCandidates.ToArray();
            return lengthsOfStayCandidates;
        }
        /// <summary>
        /// Cloud counterpart of GetNHLengthsOfStayCandidates with the same order and the same
        /// per-type selection, built from the cloud service's generated types.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lengthsOfStayCandidates =
                new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> elementsCandidates =
                new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.ArrivalMinLOS)
            {
                elementsCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.ArrivalMaxLOS)
            {
                elementsCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.StayThroughMinLOS)
            {
                elementsCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.StayThroughMaxLOS)
            {
                elementsCandidates.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengthsOfStayCandidates.LengthOfStayCandidate = elementsCandidates.ToArray();
            return lengthsOfStayCandidates;
        }
        /// <summary>
        /// HTML5 counterpart of the candidate builders; its generated types have no ArrayOf wrapper
        /// name but the selection and order are the same.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {

            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates lengthsOfStayCandidates =
                new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> elementsCandidates =
                new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.ArrivalMinLOS)
            {
                elementsCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.ArrivalMaxLOS)
            {
                elementsCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }

            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.StayThroughMinLOS)
            {
                elementsCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            if (elementType == Data.EExportElementType.Restrictions || elementType == Data.EExportElementType.StayThroughMaxLOS)
            {
                elementsCandidates.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }

            lengthsOfStayCandidates.LengthOfStayCandidate = elementsCandidates.ToArray();
            return lengthsOfStayCandidates;
        }

        #region Comunication

        /// <summary>
        /// Turns one request object into a SOAP 1.2 envelope string. The post type selects the
        /// XmlSerializer, the EchoToken used as both CorrelationID and MessageID, and the action,
        /// To and reply addresses; the object is serialized into a memory stream, reloaded as an
        /// XmlDocument, and the root element's outer XML becomes the body. An unknown post type, or
        /// a root whose name differs from the expected one, returns an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string serializedRequest = (String.Empty);

            string identifier = string.Empty;
            string action = string.Empty;
            string to = string.Empty;
            string replyURL = string.Empty;

            System.Xml.Serialization.XmlSerializer synxisHTNGSerializer = null;

            System.Xml.XmlDocument xmlDocXML = new System.Xml.XmlDocument();
            System.Xml.XmlNode body = null;

            // The cast must match the post type: passing an OTA_HotelRatePlanNotifRQ with
            // RestrictionsUpdateRQ, for example, throws InvalidCastException here.
            if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                synxisHTNGSerializer = new System.Xml.Serialization.XmlSerializer(typeof(OTA_HotelAvailNotifRQ));
                identifier = ((OTA_HotelAvailNotifRQ)requestObj).EchoToken;
                action = ActionExportHotelRestrictions;
                to = UrlExportHotelRestrictions;
                replyURL = UrlReplyRestrictions;
            }
            else if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                synxisHTNGSerializer = new System.Xml.Serialization.XmlSerializer(typeof(OTA_HotelInvCountNotifRQ));
                identifier = ((OTA_HotelInvCountNotifRQ)requestObj).EchoToken;
                action = ActionExportHotelAvailability;
                to = UrlExportHotelAvailability;
                replyURL = UrlReplyAvailability;
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                synxisHTNGSerializer = new System.Xml.Serialization.XmlSerializer(typeof(OTA_HotelRatePlanNotifRQ));
                identifier = ((OTA_HotelRatePlanNotifRQ)requestObj).EchoToken;
                action = ActionExportHotelPrices;
                to = UrlExportHotelPrices;
                replyURL = UrlReplyPrices;
            }

            if (synxisHTNGSerializer != null)
            {
                // Serializing to a stream and reloading lets the element lookup below take only
                // the root element, leaving out the XML declaration that XmlSerializer writes,
                // which could not sit inside soap:Body.
                System.IO.MemoryStream memStrm = new System.IO.MemoryStream();
                synxisHTNGSerializer.Serialize(memStrm, requestObj);
                // Rewinding to position 0 is required: serialization leaves the stream at its end,
                // and ReadToEnd would otherwise return an empty string and LoadXml would fail.
                memStrm.Position = 0;
                System.IO.StreamReader memrdr = new System.IO.StreamReader(memStrm);
                string resultado = memrdr.ReadToEnd();
                xmlDocXML.LoadXml(resultado);
                // XmlDocument's string indexer returns the first child element with that name,
                // here the document element, or null when the serializer produced a root with
                // another name.
                if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                {
                    body = xmlDocXML["OTA_HotelInvCountNotifRQ"];
                }
                else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                {
                    body = xmlDocXML["OTA_HotelAvailNotifRQ"];
                }
                else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                {
                    body = xmlDocXML["OTA_HotelRatePlanNotifRQ"];
                }

                // A null body leaves serializedRequest empty, and SendMessageToChannel passes that
                // empty text to communicator.Call unchanged.
                if (body != null)
                {
                    // User name and password are XML-escaped; action, URLs and identifier
                    // are placed in the header exactly as configured.
                    serializedRequest = "<soap:Envelope xmlns:soap='http://www.w3.org/2003/05/soap-envelope' xmlns:asy='http://htng.org/PWSWG/2007/02/AsyncHeaders'" +
                    " xmlns:add='http://www.w3.org/2005/08/addressing' xmlns:head='http://htng.org/1.3/Header/'" +
                    " xmlns:oas='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd' >" +
                        "  <soap:Header>" +
                        "     <add:Action>" + action + "</add:Action>" +
                        "     <add:To>" + to + "</add:To>" +
                        "     <add:ReplyTo>" +
                        "       <add:Address>http://www.w3.org/2005/08/addressing/role/anonymous</add:Address>" +
                        "     </add:ReplyTo>" +
                        "     <asy:ReplyTo>" +
                        "       <add:Address>" + replyURL + "</add:Address>" +
                        "     </asy:ReplyTo>" +
                        "     <asy:CorrelationID>" + identifier + "</asy:CorrelationID>" +
                        "     <add:MessageID>" + identifier + "</add:MessageID>" +
                        "     <oas:Security>" +
                        "<oas:UsernameToken>" +
                        "     <oas:Username>" + System.Security.SecurityElement.Escape(_hotel.CommunicationUser) + "</oas:Username>" +
                        "     <oas:Password>" + System.Security.SecurityElement.Escape(_hotel.CommunicationPassword) + "</oas:Password>" +
                        "     </oas:UsernameToken>" +
                        "</oas:Security>" +
                        " </soap:Header>" +
                        " <soap:Body>" +
                        body.OuterXml +
                        "</soap:Body>" +
                        "</soap:Envelope>";
                }
            }

            return serializedRequest;
        }

        /// <summary>
        /// Parses the channel's reply text; LoadXml throws XmlException on empty or malformed text.
        /// When HasBodyElements reports false for s:Envelope and s:Body and the request was an
        /// inventory update, an empty OTA_HotelInvCountNotifRS is returned; every other case
        /// returns null.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            System.Xml.XmlDocument xmlDocXML = new System.Xml.XmlDocument();
            xmlDocXML.LoadXml(responseObj);
            object externalResponseObj = null;

            if (!HasBodyElements("s:Envelope", "s:Body", xmlDocXML))
            {
                if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                {
                    externalResponseObj = new OTA_HotelInvCountNotifRS();
                }
            }

            return externalResponseObj;
        }

        #endregion

        #region Export SynXisProffile
        /// <summary>
        /// Export data is gathered through the base FindAlmeVoDataToExport; this override adds
        /// nothing of its own.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            FindAlmeVoDataToExport();
        }

        /// <summary>
        /// Rebuilds PMSDataInformation as deduplicated Availability rows, then all Restrictions
        /// rows, then all Prices rows; rows of any other element type are not carried into the
        /// rebuilt list. Duplicates are found with a text key of room, rate plan, start and end to
        /// the second, value and weekday, and the first row seen for a key is kept.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            List<PMSDataInfo> OptimizePMSDataInformation = new List<PMSDataInfo>();
            List<PMSDataInfo> availPMSDataInformation = new List<PMSDataInfo>();

            availPMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == Data.EExportElementType.Availability));

            Dictionary<string, PMSDataInfo> completeAvailAux = new Dictionary<string, PMSDataInfo>();
            string availAux = string.Empty;
            foreach (PMSDataInfo sPMS in availPMSDataInformation)
            {
                // Blanking ChannelRatePlanCode changes the row itself and makes the rate part of
                // every key "_", so rows differing only by rate plan collapse. Example: room DBL,
                // value 5, same dates and weekday under rate plans A and B both key as
                // DBL|_|from|to|5|weekday, and only the first survives.
                sPMS.ChannelRatePlanCode = string.Empty;
                // Empty fields become "_" so a null and an empty value key the same way and each
                // field still occupies its own slot between the "|" separators.
                availAux = (string.IsNullOrEmpty(sPMS.ChannelRoomTypeCode) ? "_" : sPMS.ChannelRoomTypeCode) + "|"+
                    (string.IsNullOrEmpty(sPMS.ChannelRatePlanCode) ? "_" : sPMS.ChannelRatePlanCode) + "|"+ 
                    sPMS.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|"+ 
                    sPMS.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|"+ 
                    (string.IsNullOrEmpty(sPMS.ValuePMS) ? "_" : sPMS.ValuePMS) + "|"+
                    sPMS.WeekDay.ToString();

                // ContainsKey before Add keeps the first row for each key and avoids the exception
                // Dictionary.Add throws on a repeated key.
                if (!completeAvailAux.ContainsKey(availAux))
                {
                    completeAvailAux.Add(availAux, sPMS);
                    OptimizePMSDataInformation.Add(sPMS);
                }
            }

            // Restrictions and prices are appended unchanged after the availability rows, so order
            // within each type is kept but the types are no longer interleaved.
            OptimizePMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == Data.EExportElementType.Restrictions));
            OptimizePMSDataInformation.AddRange(PMSDataInformation.Where(x => x.ElemenType == Data.EExportElementType.Prices));

            // AssignSafe replaces the shared list's contents with the rebuilt list.
            PMSDataInformation.AssignSafe(OptimizePMSDataInformation);
        }

        /// <summary>
        /// Sets the SOAP 1.2 media type that matches the 2003/05 soap-envelope namespace
        /// SerializeObject uses; SendMessageToChannel sets the same value on its own communicator.
        /// </summary>
        protected override void AddCustomRequest(System.Net.HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            requestObj.ContentType = "application/soap+xml; charset=utf-8";
        }
        #endregion
        #endregion

        #region Availability
        /// <summary>
        /// Files each inventory element into a two-level map: the outer key is the element's
        /// AvailStatusRoomKey, extended with the export-period key for its start date when a period
        /// list exists, and the inner key is its AvailStatusMessageKey. Each element becomes its
        /// own BaseInvCountType with no merging, so two elements with equal keys give two entries
        /// in the same list. SendParticularData later chunks each outer entry into its own
        /// messages.
        /// </summary>
        private void IncludeInventoryPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string, List<BaseInvCountType>>> inventoriesByRoom,
            List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<BaseInvCountType>> availabilityByPeriodAux = null;
            List<BaseInvCountType> availabilityAux = null;
            BaseInvCountType defaultAvailability = null;

            string inventoriesByRoomKey = string.Empty;
            foreach (ExportPMSInfo chPMSInfo in quantityByPeriod)
            {
                inventoriesByRoomKey = chPMSInfo.AvailStatusRoomKey;
                // With a null period list the key stays the bare room key, so all periods of a
                // room share one group; with a list, elements whose start dates get different
                // period keys land in different groups.
                if (exportPeriodList != null)
                    inventoriesByRoomKey = chPMSInfo.AvailStatusRoomKey + "|" + GetExportPeriodKey(exportPeriodList, chPMSInfo.FromDate.Value);

                // TryGetValue sets the out variable to null on a miss, which triggers creating and
                // registering the inner map; the same pattern then creates the inner list.
                inventoriesByRoom.TryGetValue(inventoriesByRoomKey, out availabilityByPeriodAux);
                if (availabilityByPeriodAux == null)
                {
                    availabilityByPeriodAux = new Dictionary<string, List<BaseInvCountType>>();
                    inventoriesByRoom.Add(inventoriesByRoomKey, availabilityByPeriodAux);
                }

                availabilityByPeriodAux.TryGetValue(chPMSInfo.AvailStatusMessageKey, out availabilityAux);
                if (availabilityAux == null)
                {
                    availabilityAux = new List<BaseInvCountType>();
                    availabilityByPeriodAux.Add(chPMSInfo.AvailStatusMessageKey, availabilityAux);
                }

                defaultAvailability = CreateGenericInventory(chPMSInfo);
                availabilityAux.Add(defaultAvailability);
            }
        }
        /// <summary>
        /// Builds one inventory entry covering the element's date range with the times dropped by
        /// .Date. InvTypeCode is set only for a non-empty room, and the single InvCount carries the
        /// availability number as text. FromDate, ToDate and Availability must have values, because
        /// .Value on an empty nullable throws InvalidOperationException; SendParticularData only
        /// feeds elements filtered on Availability.HasValue.
        /// </summary>
        private BaseInvCountType CreateGenericInventory(ExportPMSInfo chPMSInfo)
        {
            BaseInvCountType baseInventory = new BaseInvCountType();
            baseInventory.StatusApplicationControl = new StatusApplicationControlType();
            baseInventory.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date;
            baseInventory.StatusApplicationControl.End = chPMSInfo.ToDate.Value.Date;
            if (!string.IsNullOrEmpty(chPMSInfo.Room))
                baseInventory.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;

            baseInventory.InvCounts = new BaseInvCountTypeInvCount[1];
            baseInventory.InvCounts[0] = new BaseInvCountTypeInvCount() { CountType = "2", Count = chPMSInfo.Availability.Value.ToString() };
            // Each entry gets a fresh Guid in hex form as its UniqueID, so entries never share an
            // ID, even within one message.
            baseInventory.UniqueID = new UniqueID_Type() { Type = "16", ID = GuidExt.ToHex(Guid.NewGuid()) };

            return baseInventory;
        }
        /// <summary>
        /// Creates an empty inventory message for this hotel and a new channel message id. The
        /// EchoToken joins the export process id and that id, both in hex, with " - ";
        /// SendParticularData's in-loop path reuses it as the ChannelMessage identifier and request
        /// key, and SerializeObject writes it into CorrelationID and MessageID. Inventory entries
        /// are attached later by SendParticularData.
        /// </summary>
        protected OTA_HotelInvCountNotifRQ CreateInventoryMessage(out Guid channelMessageId)
        {
            OTA_HotelInvCountNotifRQ document = new OTA_HotelInvCountNotifRQ();

            document.TimeStamp = DateTime.Now;
            document.Version = (decimal)2.0;
            document.Inventories = new InvCountType();
            document.Inventories.HotelCode = _hotel.ChannelHotelCode;
            document.Inventories.HotelName = _hotel.ChannelHotelName;

            channelMessageId = Guid.NewGuid();
            document.EchoToken = GuidExt.ToHex(ExportMessageInformation.ExportProcessID) + " - " + GuidExt.ToHex(channelMessageId);

            return document;
        }

        /// <summary>
        /// Calls FillExportMessageInformation first so the message information is complete before
        /// UpdateChannelMessageExportedData stores it. The ChannelMessage entries in it start as
        /// Fail and only SetOKExportState moves them to SendToChannel.
        /// </summary>
        protected override void UpdateExportedData()
        {
            CommonTraceLog.GeneralLog.TraceVerbose("Entro al UpdateExportedData");
            FillExportMessageInformation();
            Data.ManagePMSExportedData pmsExportedData = new Data.ManagePMSExportedData();
            pmsExportedData.UpdateChannelMessageExportedData(ExportMessageInformation);
        }
        #endregion

        #region Restrictions
        /// <summary>
        /// Starts an availability-status entry scoped to the element's date range (times dropped),
        /// room and rate; room and rate are each set only when non-empty, otherwise that attribute
        /// is left out of the message. Restriction status and lengths of stay are added afterwards
        /// by AnalyzeIncludeOnAvailStatusMessage.
        /// </summary>
        private AvailStatusMessageType CreateGenericAvailStatusMessageType(ExportPMSInfo gcPMSInfo)
        {
            AvailStatusMessageType availStatusMessageType = new AvailStatusMessageType();
            availStatusMessageType.StatusApplicationControl = new StatusApplicationControlType();
            availStatusMessageType.StatusApplicationControl.Start = gcPMSInfo.FromDate.Value.Date;
            availStatusMessageType.StatusApplicationControl.End = gcPMSInfo.ToDate.Value.Date;
            if (!string.IsNullOrEmpty(gcPMSInfo.Room))
                availStatusMessageType.StatusApplicationControl.InvTypeCode = gcPMSInfo.Room;

            if (!string.IsNullOrEmpty(gcPMSInfo.Rate))
                availStatusMessageType.StatusApplicationControl.RatePlanCode = gcPMSInfo.Rate;

            return availStatusMessageType;
        }
        /// <summary>
        /// Merges one restriction concept for a batch of elements into availability-status entries,
        /// grouped by AvailStatusRoomRateKey plus an optional period key and then by
        /// AvailStatusMessageKey. Within a group, a close, arrival close or departure close reuses
        /// the first entry with no RestrictionStatus yet, because an entry holds one status; a
        /// length-of-stay concept reuses the first entry whatever it holds and appends to its
        /// LengthOfStay array. Only when nothing qualifies is a new entry created.
        /// </summary>
        protected void AnalyzeIncludeOnAvailStatusMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate,
            EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<AvailStatusMessageType>> availStatusMessageAux = null;
            List<AvailStatusMessageType> availStatusMessages = null;
            AvailStatusMessageType availStatus = null;

            string availStatusRoomRateKeyAux = string.Empty;
            foreach (ExportPMSInfo chPMSInfo in elementPMSByPeriod)
            {
                availStatusRoomRateKeyAux = chPMSInfo.AvailStatusRoomRateKey;
                if (exportPeriodList != null)
                    availStatusRoomRateKeyAux = chPMSInfo.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, chPMSInfo.FromDate.Value);

                availStatusMessagesByRoomRate.TryGetValue(availStatusRoomRateKeyAux, out availStatusMessageAux);
                if (availStatusMessageAux == null)
                {
                    availStatusMessageAux = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoomRate.Add(availStatusRoomRateKeyAux, availStatusMessageAux);
                }

                availStatusMessageAux.TryGetValue(chPMSInfo.AvailStatusMessageKey, out availStatusMessages);
                if (availStatusMessages == null)
                {
                    availStatusMessages = new List<AvailStatusMessageType>();
                    availStatusMessageAux.Add(chPMSInfo.AvailStatusMessageKey, availStatusMessages);
                }

                availStatus = null;

                // Example with SendParticularData's fixed call order for one key: RPClosed finds
                // nothing and creates A; RPArriveClosed skips A, which now has a status, and
                // creates B; RPDepartureClosed creates C; RPMinNights, RPMaxNights,
                // RPArriveMinNights and RPArriveMaxNights all reuse A, which ends with four
                // length-of-stay items.
                foreach (AvailStatusMessageType scurrentAvailStatus in availStatusMessages)
                {
                    // Update types outside these seven match no case, so availStatus stays null
                    // and a bare new entry is created below with no restriction data set on it.
                    switch (exportConcept)
                    {
                        case EDataUpdateType.RPClosed:
                        case EDataUpdateType.RPArriveClosed:
                        case EDataUpdateType.RPDepartureClosed:
                            if (scurrentAvailStatus.RestrictionStatus == null)
                                availStatus = scurrentAvailStatus;
                            break;
                        case EDataUpdateType.RPArriveMinNights:
                        case EDataUpdateType.RPArriveMaxNights:
                        case EDataUpdateType.RPMinNights:
                        case EDataUpdateType.RPMaxNights:
                            availStatus = scurrentAvailStatus;
                            break;
                    }

                    if (availStatus != null)
                    {
                        break;
                    }
                }

                if (availStatus == null)
                {
                    availStatus = CreateGenericAvailStatusMessageType(chPMSInfo);
                    availStatusMessages.Add(availStatus);
                }

                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:
                        // A fresh RestrictionStatus is assigned; the reuse rule above picks only
                        // entries whose status is still null, or a newly created one, so an
                        // existing status is not overwritten.
                        availStatus.RestrictionStatus = new AvailStatusMessageTypeRestrictionStatus() { StatusSpecified = true };
                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            availStatus.RestrictionStatus.RestrictionSpecified = true;
                            availStatus.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Master;
                            // Close.Value throws if the element has no Close value;
                            // SendParticularData builds this concept's batch from elements
                            // filtered on Close.HasValue. True maps to Close and false to Open, so
                            // an explicit false sends the date range as open.
                            availStatus.RestrictionStatus.Status = chPMSInfo.Close.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            availStatus.RestrictionStatus.RestrictionSpecified = true;
                            availStatus.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Arrival;
                            availStatus.RestrictionStatus.Status = chPMSInfo.CloseArrival.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            availStatus.RestrictionStatus.RestrictionSpecified = true;
                            availStatus.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Departure;
                            availStatus.RestrictionStatus.Status = chPMSInfo.CloseDeparture.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open;
                        }
                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                    case EDataUpdateType.RPMinNights:
                    case EDataUpdateType.RPMaxNights:
                        if (availStatus.LengthsOfStay == null)
                        {
                            availStatus.LengthsOfStay = new LengthsOfStayType();
                        }

                        // The existing array is copied into a list, extended and written back,
                        // since arrays cannot grow; the copy keeps earlier items such as a MinLOS
                        // added by a previous call.
                        List<LengthsOfStayTypeLengthOfStay> lengthOfStays = new List<LengthsOfStayTypeLengthOfStay>();
                        if (availStatus.LengthsOfStay.LengthOfStay != null && availStatus.LengthsOfStay.LengthOfStay.Any())
                            lengthOfStays = availStatus.LengthsOfStay.LengthOfStay.ToList();

                        LengthsOfStayTypeLengthOfStay lengthOfStay = new LengthsOfStayTypeLengthOfStay()
                        {
                            MinMaxMessageTypeSpecified = true
                        };
                        lengthOfStays.Add(lengthOfStay);
                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // A missing minimum or one of 1 night is sent as DELETEMINLOS,
                            // anything else as its number: ArrivalMinLOS 3 gives "3", 1 gives "0".
                            // ToString on the nullable is reached only when the value is present
                            // and not 1, so it prints the number.
                            lengthOfStay.Time = (chPMSInfo.ArrivalMinLOS ?? 1) != 1 ? chPMSInfo.ArrivalMinLOS.ToString() : DELETEMINLOS;
                            lengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.Arrival_Min;
                        }
                        if (exportConcept == EDataUpdateType.RPMinNights)
                        {
                            lengthOfStay.Time = (chPMSInfo.MinLOS ?? 1) != 1 ? chPMSInfo.MinLOS.ToString() : DELETEMINLOS;
                            lengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.StayThrough_Min;
                        }
                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            // Maximums compare against DEFAULTMAXLOS instead: a missing value or
                            // one equal to that constant is sent as DELETEMAXLOS, any other value
                            // as its number.
                            lengthOfStay.Time = (chPMSInfo.ArrivalMaxLOS ?? DEFAULTMAXLOS) != DEFAULTMAXLOS ? chPMSInfo.ArrivalMaxLOS.ToString() : DELETEMAXLOS;
                            lengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.Arrival_Max;
                        }
                        if (exportConcept == EDataUpdateType.RPMaxNights)
                        {
                            lengthOfStay.Time = (chPMSInfo.MaxLOS ?? DEFAULTMAXLOS) != DEFAULTMAXLOS ? chPMSInfo.MaxLOS.ToString() : DELETEMAXLOS;
                            lengthOfStay.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.StayThrough_Max;
                        }
                        // Writing the array back after each call is what lets the next
                        // length-of-stay concept for the same entry see the items added so far.
                        availStatus.LengthsOfStay.LengthOfStay = lengthOfStays.ToArray();
                        break;
                }


            }
        }
        #endregion

        #region Rates
        /// <summary>
        /// Age qualifying codes written on base and additional guest amounts; they are virtual so a
        /// derived exporter can return other codes.
        /// </summary>
        protected virtual string ADULTCODE { get { return "10"; } }
        protected virtual string CHILDCODE { get { return "8"; } }
        /// <summary>
        /// Builds one rate-plan entry for an element: dates as yyyy-MM-dd under InvariantCulture so
        /// the text does not depend on the thread culture, currency and rate plan from the element,
        /// and notif type Remove for a Delete action or Overlay otherwise. It holds exactly one
        /// Rate for the room, per day with multiplier 1; amounts are added only for a non-delete
        /// element with prices, so a Remove carries the scope but no amounts.
        /// </summary>
        private HotelRatePlanType CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            HotelRatePlanType hotelRatePlanType = new HotelRatePlanType();
            hotelRatePlanType.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            hotelRatePlanType.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            hotelRatePlanType.CurrencyCode = chPMSInfo.Currency;
            hotelRatePlanType.RatePlanCode = chPMSInfo.Rate;
            hotelRatePlanType.RatePlanNotifTypeSpecified = true;
            hotelRatePlanType.RatePlanNotifType = chPMSInfo.ExportElementAction == Data.EExportElementAction.Delete ?
                HotelRatePlanTypeRatePlanNotifType.Remove : HotelRatePlanTypeRatePlanNotifType.Overlay;

            hotelRatePlanType.Rates = new HotelRatePlanTypeRate[1];
            hotelRatePlanType.Rates[0] = new HotelRatePlanTypeRate() { RateTimeUnitSpecified = true, RateTimeUnit = TimeUnitType.Day,
                UnitMultiplier = "1", InvTypeCode = chPMSInfo.Room, CurrencyCode = chPMSInfo.Currency, 
                Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture),
                End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) };

            List<RateUploadTypeBaseByGuestAmt> pricesOccupancy = null;
            List<RateUploadTypeAdditionalGuestAmount> additionalPricesOccupancy = null;
            // Base amounts are filled for adults and then children, followed by one additional
            // amount each for extra adults and extra children; empty results leave the arrays
            // null, which the XML serializer omits.
            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && !(chPMSInfo.ExportElementAction == Data.EExportElementAction.Delete))
            {
                pricesOccupancy = new List<RateUploadTypeBaseByGuestAmt>();
                additionalPricesOccupancy = new List<RateUploadTypeAdditionalGuestAmount>();

                FillBasePriceElement(chPMSInfo, pricesOccupancy, Data.EOcupancyType.Adult, chPMSInfo.MinAdults, chPMSInfo.MaxAdults, _hotel.FillAdultPrice);
                FillBasePriceElement(chPMSInfo, pricesOccupancy, Data.EOcupancyType.Child, chPMSInfo.MinChilds, chPMSInfo.MaxChilds, _hotel.FillChildPrice);

                FillExtraElement(chPMSInfo, additionalPricesOccupancy, Data.EOcupancyType.ExtraAdult, chPMSInfo.MaxAdults, chPMSInfo.ExtraAdults, _hotel.FillAdultPrice);
                FillExtraElement(chPMSInfo, additionalPricesOccupancy, Data.EOcupancyType.ExtraChild, chPMSInfo.MaxChilds, chPMSInfo.ExtraChilds, _hotel.FillChildPrice);

                if (pricesOccupancy.Any())
                    hotelRatePlanType.Rates[0].BaseByGuestAmts = pricesOccupancy.ToArray();
                if (additionalPricesOccupancy.Any())
                    hotelRatePlanType.Rates[0].AdditionalGuestAmounts = additionalPricesOccupancy.ToArray();
            }
            return hotelRatePlanType;
        }
        /// <summary>
        /// Emits one base amount per guest count, from a minimum to a maximum, for one occupancy
        /// type. The range starts from the lowest and highest counts priced for that type and is
        /// then adjusted by the hotel mapping: a mapping bound inside the priced range always wins,
        /// and one outside it wins only when a fill price exists. Counts without a price use
        /// fillPrice, or are skipped when there is none.
        /// </summary>
        protected void FillBasePriceElement(ExportPMSInfo chPMSInfo, List<RateUploadTypeBaseByGuestAmt> prices, Data.EOcupancyType occupancyType,
            int? mappingMinPerson, int? mappingMaxPerson, decimal? fillPrice)
        {
            RateUploadTypeBaseByGuestAmt gcBaseByGuestAmts = null;
            int minAmount = 0;
            if (chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Any())
                minAmount = chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Min(y => y.OcupancyCount);

            // Example: adult prices at counts 1, 2 and 3 with mapping 2 to 4 and no fill price
            // give min 2 (inside the range) and max 3 (4 is outside and nothing could fill it), so
            // counts 2 and 3 are sent; with a fill price of 50 the max becomes 4 and count 4 is
            // sent at 50.
            if (mappingMinPerson.HasValue && (mappingMinPerson.Value >= minAmount || (mappingMinPerson.Value < minAmount && fillPrice.HasValue)))
                minAmount = mappingMinPerson.Value;

            int maxAmount = 0;
            if (chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Any())
                maxAmount = chPMSInfo.Price.Where(x => x.OcupancyType == occupancyType).Max(y => y.OcupancyCount);

            if (mappingMaxPerson.HasValue && (mappingMaxPerson.Value <= maxAmount || (mappingMaxPerson.Value > maxAmount && fillPrice.HasValue)))
                maxAmount = mappingMaxPerson.Value;

            int iter = 0;
            Data.OccupancyPrice price = null;

            // No priced counts and no mapping leave max at 0, so nothing is emitted, and a max
            // below the min emits nothing too. Example: children priced only at count 0 keep max 0
            // and produce no child amounts.
            if (maxAmount > 0 && !(maxAmount < minAmount))
            {
                iter = minAmount;
                while (!(iter > maxAmount))
                {
                    price = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == iter);
                    if (price != null || fillPrice.HasValue)
                    {
                        gcBaseByGuestAmts = new RateUploadTypeBaseByGuestAmt();
                        prices.Add(gcBaseByGuestAmts);
                        gcBaseByGuestAmts.NumberOfGuests = iter.ToString();
                        gcBaseByGuestAmts.AgeQualifyingCode = (int)occupancyType == 0 ? ADULTCODE : CHILDCODE; //0 == Your own enumerations higher than 0 is considered a child.
                        if (price != null)
                        {
                            // TaxIncluded selects AmountAfterTax from Price, otherwise
                            // AmountBeforeTax from PriceBeforeTax; FixedTaxIncluded adds FixedTax
                            // in both cases. Both flags are read with .Value, so the element must
                            // carry them. Example: Price 100, FixedTax 2 and both flags true give
                            // AmountAfterTax 102.
                            if (chPMSInfo.TaxIncluded.Value)
                            {
                                gcBaseByGuestAmts.AmountAfterTaxSpecified = true;
                                gcBaseByGuestAmts.AmountAfterTax = chPMSInfo.TaxIncluded.Value ?
                                    (chPMSInfo.FixedTaxIncluded.Value ? price.Price + price.FixedTax : price.Price) :
                                    (chPMSInfo.FixedTaxIncluded.Value ? price.PriceBeforeTax + price.FixedTax : price.PriceBeforeTax);
                            }
                            else
                            {
                                gcBaseByGuestAmts.AmountBeforeTaxSpecified = true;
                                gcBaseByGuestAmts.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? price.PriceBeforeTax + price.FixedTax : price.PriceBeforeTax;
                            }
                        }
                        else
                        {
                            // Fill prices go out unchanged, as after-tax or before-tax according
                            // to TaxIncluded, with no fixed tax added.
                            if (chPMSInfo.TaxIncluded.Value)
                            {
                                gcBaseByGuestAmts.AmountAfterTaxSpecified = true;
                                gcBaseByGuestAmts.AmountAfterTax = fillPrice.Value;
                            }
                            else
                            {
                                gcBaseByGuestAmts.AmountBeforeTaxSpecified = true;
                                gcBaseByGuestAmts.AmountBeforeTax = fillPrice.Value;
                            }
                        }

                    }
                    iter++;
                }
            }
        }
        /// <summary>
        /// Adds at most one additional-guest amount for extra adults or extra children. An explicit
        /// extra price at count 1 is used as is; otherwise, when the extra mapping is unset or true
        /// and a maximum occupancy is mapped, the amount is the base type's price at max+1 minus
        /// its price at max. Failing both, fillPrice is used, and with none of these nothing is
        /// added.
        /// </summary>
        protected void FillExtraElement(ExportPMSInfo chPMSInfo, List<RateUploadTypeAdditionalGuestAmount> additionalPrices, Data.EOcupancyType extraOccupancyType,
            int? mappingMaxPerson, bool? mappingExtra, decimal? fillPrice)
        {
            Data.EOcupancyType occupancyType = extraOccupancyType == Data.EOcupancyType.ExtraAdult ? Data.EOcupancyType.Adult : Data.EOcupancyType.Child;

            Data.OccupancyPrice price = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == extraOccupancyType && x.OcupancyCount == 1);
            Data.OccupancyPrice basePrice = null;

            // The gate: no explicit extra price and mappingExtra false adds nothing; mappingExtra
            // null or true passes even without a price and leaves the fallbacks below to decide.
            if (price != null || (!mappingExtra.HasValue || (mappingExtra ?? false)))
            {
                RateUploadTypeAdditionalGuestAmount gcAdditionalGuestAmount = new RateUploadTypeAdditionalGuestAmount();
                gcAdditionalGuestAmount.AgeQualifyingCode = extraOccupancyType == Data.EOcupancyType.ExtraAdult ? ADULTCODE : CHILDCODE;
                gcAdditionalGuestAmount.AmountSpecified = true;

                if (price == null && mappingMaxPerson.HasValue && (!mappingExtra.HasValue || (mappingExtra ?? false)))
                {
                    // Example: mapped max of 2 adults, adult prices 100 at two and 130 at three,
                    // tax included without fixed tax: the extra adult amount is 130 minus 100,
                    // giving 30. With no price at the mapped max, basePriceAmount stays 0 and the
                    // full price at max+1 is sent.
                    price = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == mappingMaxPerson.Value + 1);
                    basePrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == occupancyType && x.OcupancyCount == mappingMaxPerson);
                }

                if (price != null || fillPrice.HasValue)
                {
                    if (price != null)
                    {
                        // basePrice is only looked up on the derived path, so an explicit extra
                        // price is never reduced. The same tax rules as FillBasePriceElement
                        // decide which price field is read and whether FixedTax is added, for both
                        // terms of the difference.
                        decimal basePriceAmount = basePrice != null ?
                            (chPMSInfo.TaxIncluded.Value ?
                            (chPMSInfo.FixedTaxIncluded.Value ? basePrice.Price + basePrice.FixedTax : basePrice.Price) :
                            (chPMSInfo.FixedTaxIncluded.Value ? basePrice.PriceBeforeTax + basePrice.FixedTax : basePrice.PriceBeforeTax)) :
                            0;

                        gcAdditionalGuestAmount.Amount = (chPMSInfo.TaxIncluded.Value ?
                            (chPMSInfo.FixedTaxIncluded.Value ? price.Price + price.FixedTax : price.Price) :
                            (chPMSInfo.FixedTaxIncluded.Value ? price.PriceBeforeTax + price.FixedTax : price.PriceBeforeTax)) - basePriceAmount;
                    }
                    else
                        gcAdditionalGuestAmount.Amount = fillPrice.Value;

                    // The amount is added only inside this block, so an extra type with neither a
                    // price nor a fill price contributes nothing, and CreateGenericRateMessageType
                    // leaves AdditionalGuestAmounts null if both extras are empty.
                    additionalPrices.Add(gcAdditionalGuestAmount);
                }
            }
        }
        /// <summary>
        /// Groups rate-plan entries by AvailStatusRoomRateKey plus an optional period key, then by
        /// AvailStatusRegimenMessageKey, so the regimen level separates entries that share room and
        /// rate. Each element becomes its own entry appended to its list; entries are not merged as
        /// restriction entries are.
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> rateMessagesByRoomRate,
            EDataUpdateType exportConcept, List<ExportPeriodDefinition> exportPeriodList)
        {
            Dictionary<string, List<HotelRatePlanType>> rateMessageAux = null;
            List<HotelRatePlanType> rateMessages = null;
            HotelRatePlanType rateMessage = null;

            string rateRoomRateKeyAux = string.Empty;
            foreach (ExportPMSInfo chPMSInfo in elementPMSByPeriod)
            {
                rateRoomRateKeyAux = chPMSInfo.AvailStatusRoomRateKey;
                if (exportPeriodList != null)
                    rateRoomRateKeyAux = chPMSInfo.AvailStatusRoomRateKey + "|" + GetExportPeriodKey(exportPeriodList, chPMSInfo.FromDate.Value);

                rateMessagesByRoomRate.TryGetValue(rateRoomRateKeyAux, out rateMessageAux);
                if (rateMessageAux == null)
                {
                    rateMessageAux = new Dictionary<string, List<HotelRatePlanType>>();
                    rateMessagesByRoomRate.Add(rateRoomRateKeyAux, rateMessageAux);
                }

                rateMessageAux.TryGetValue(chPMSInfo.AvailStatusRegimenMessageKey, out rateMessages);
                if (rateMessages == null)
                {
                    rateMessages = new List<HotelRatePlanType>();
                    rateMessageAux.Add(chPMSInfo.AvailStatusRegimenMessageKey, rateMessages);
                }

                rateMessage = CreateGenericRateMessageType(chPMSInfo);
                rateMessages.Add(rateMessage);
            }
        }
        #endregion

        #region NH
        /// <summary>
        /// Creates an empty restriction message with a new channel message id and the same
        /// EchoToken scheme as the inventory message; only HotelCode is set on AvailStatusMessages,
        /// whose entries SendParticularData assigns later. MessageContentCode and Version are fixed
        /// for this message type.
        /// </summary>
        protected OTA_HotelAvailNotifRQ CreateRestrictionMessage(out Guid channelMessageId)
        {
            channelMessageId = Guid.NewGuid();

            OTA_HotelAvailNotifRQ otaHotelAvailNotifRQ = new OTA_HotelAvailNotifRQ();
            otaHotelAvailNotifRQ.MessageContentCode = "3";
            otaHotelAvailNotifRQ.Version = (decimal)3.0;
            otaHotelAvailNotifRQ.EchoToken = GuidExt.ToHex(ExportMessageInformation.ExportProcessID) + " - " + GuidExt.ToHex(channelMessageId);
            otaHotelAvailNotifRQ.TimeStampSpecified = true;
            otaHotelAvailNotifRQ.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);

            otaHotelAvailNotifRQ.AvailStatusMessages = new OTA_HotelAvailNotifRQAvailStatusMessages();
            otaHotelAvailNotifRQ.AvailStatusMessages.HotelCode = _hotel.ChannelHotelCode;

            return otaHotelAvailNotifRQ;
        }
        /// <summary>
        /// Creates an empty rate-plan message the same way: new channel message id, EchoToken from
        /// the process id and that id, fixed Version and MessageContentCode, and a RatePlans
        /// container holding only the hotel code until SendParticularData assigns the entries.
        /// </summary>
        protected OTA_HotelRatePlanNotifRQ CreatePricesMessage(out Guid channelMessageId)
        {
            OTA_HotelRatePlanNotifRQ otaHotelRatePlanNotifRQ = new OTA_HotelRatePlanNotifRQ();
            otaHotelRatePlanNotifRQ.Version = (decimal)6.0;
            otaHotelRatePlanNotifRQ.MessageContentCode = "8";
            channelMessageId = Guid.NewGuid();
            otaHotelRatePlanNotifRQ.EchoToken = GuidExt.ToHex(ExportMessageInformation.ExportProcessID) + " - " + GuidExt.ToHex(channelMessageId);
            otaHotelRatePlanNotifRQ.RatePlans = new OTA_HotelRatePlanNotifRQRatePlans();
            otaHotelRatePlanNotifRQ.RatePlans.HotelCode = _hotel.ChannelHotelCode;

            return otaHotelRatePlanNotifRQ;
        }

        /// <summary>
        /// Builds every outgoing message for this export run and starts sending them. Room data is
        /// filed into inventory groups, and room-rate data, plain and per regimen, into restriction
        /// and rate groups; each group is then chunked into messages that are added to
        /// ExportMessageInformation.MessagesIncluded and registered in
        /// ExternalRequestListByIdentifier. Sending happens only if some request was registered;
        /// error stays empty and the result is true unless CallExternalMethodAsync returns false.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            externalResponse = true;
            error = string.Empty;

            List<ExportPMSInfo> elementPMS = null;
            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<BaseInvCountType>>> availMessagesByRoom = new Dictionary<string, Dictionary<string, List<BaseInvCountType>>>();
            Dictionary<string, Dictionary<string, List<HotelRatePlanType>>> rateMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<HotelRatePlanType>>>();

            Guid channelMessageId;

            // Each kind gets a period list only when its days count is positive, filled by
            // FillExportPeriodList from that count. A null list makes the grouping helpers skip
            // the period suffix, so with a count of 0 each room's data forms one group however
            // long its date range is.
            List<ExportPeriodDefinition> availPericoList = null;
            List<ExportPeriodDefinition> restrictionsPericoList = null;
            List<ExportPeriodDefinition> pricesPericoList = null;
            if (AvailabilityPeriodDaysCount > 0)
            {
                availPericoList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(AvailabilityPeriodDaysCount, availPericoList);
            }
            if (RestrictionsPeriodDaysCount > 0)
            {
                restrictionsPericoList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(RestrictionsPeriodDaysCount, restrictionsPericoList);
            }
            if (PricesPeriodDaysCount > 0)
            {
                pricesPericoList = new List<ExportPeriodDefinition>();
                FillExportPeriodList(PricesPeriodDaysCount, pricesPericoList);
            }

            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData eData in _exportPMSDataByRoom.Values)
                {
                    // Availability comes only from RoomData and only from elements that have an
                    // Availability value, which CreateGenericInventory needs.
                    if (eData.RoomData != null && eData.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        elementPMS = GetExportPMSInfoByPeriod(eData.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), availPericoList, Data.EDataUpdateType.RTInventory);
                        IncludeInventoryPeriods(elementPMS, availMessagesByRoom, availPericoList);
                    }
                    // Plain room-rate data and room-rate-regimen data are processed alike: the
                    // regimen dictionaries are flattened one level with SelectMany and chained
                    // lazily after the plain ones with Concat.
                    if ((eData.RoomRateData != null && eData.RoomRateData.Values.Any()) || (eData.RoomRateRegimenData != null && eData.RoomRateRegimenData.Values.Any()))
                    {
                        IEnumerable<Dictionary<DateTime, ExportPMSInfo>> chPMSDataList = eData.RoomRateData != null ? eData.RoomRateData.Values : Enumerable.Empty<Dictionary<DateTime, ExportPMSInfo>>();
                        if (eData.RoomRateRegimenData != null)
                            chPMSDataList = chPMSDataList.Concat(eData.RoomRateRegimenData.Values.SelectMany(x => x.Values));
                        foreach (Dictionary<DateTime, ExportPMSInfo> chPMSData in chPMSDataList)
                        {
                            // Seven restriction passes run in a fixed order (close, arrival close,
                            // departure close, min, max, arrival min, arrival max), each on the
                            // elements carrying that value. The order decides which entries
                            // AnalyzeIncludeOnAvailStatusMessage reuses, so reordering changes how
                            // restriction data is packed into entries.
                            elementPMS = GetExportPMSInfoByPeriod(chPMSData.Values.Where(x => x.Close.HasValue).ToList(), restrictionsPericoList, Data.EDataUpdateType.RPClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMS, availStatusMessagesByRoomRate, Data.EDataUpdateType.RPClosed, restrictionsPericoList);

                            elementPMS = GetExportPMSInfoByPeriod(chPMSData.Values.Where(x => x.CloseArrival.HasValue).ToList(), restrictionsPericoList, Data.EDataUpdateType.RPArriveClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMS, availStatusMessagesByRoomRate, Data.EDataUpdateType.RPArriveClosed, restrictionsPericoList);

                            elementPMS = GetExportPMSInfoByPeriod(chPMSData.Values.Where(x => x.CloseDeparture.HasValue).ToList(), restrictionsPericoList, Data.EDataUpdateType.RPDepartureClosed);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMS, availStatusMessagesByRoomRate, Data.EDataUpdateType.RPDepartureClosed, restrictionsPericoList);

                            elementPMS = GetExportPMSInfoByPeriod(chPMSData.Values.Where(x => x.MinLOS.HasValue).ToList(), restrictionsPericoList, Data.EDataUpdateType.RPMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMS, availStatusMessagesByRoomRate, Data.EDataUpdateType.RPMinNights, restrictionsPericoList);

                            elementPMS = GetExportPMSInfoByPeriod(chPMSData.Values.Where(x => x.MaxLOS.HasValue).ToList(), restrictionsPericoList, Data.EDataUpdateType.RPMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMS, availStatusMessagesByRoomRate, Data.EDataUpdateType.RPMaxNights, restrictionsPericoList);

                            elementPMS = GetExportPMSInfoByPeriod(chPMSData.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), restrictionsPericoList, Data.EDataUpdateType.RPArriveMinNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMS, availStatusMessagesByRoomRate, Data.EDataUpdateType.RPArriveMinNights, restrictionsPericoList);

                            elementPMS = GetExportPMSInfoByPeriod(chPMSData.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), restrictionsPericoList, Data.EDataUpdateType.RPArriveMaxNights);
                            AnalyzeIncludeOnAvailStatusMessage(elementPMS, availStatusMessagesByRoomRate, Data.EDataUpdateType.RPArriveMaxNights, restrictionsPericoList);

                            // Rates take elements with at least one price or a Delete action, so a
                            // deletion is still sent when the element has no prices.
                            elementPMS = GetExportPMSInfoByPeriod(chPMSData.Values.Where(x => (x.Price != null && x.Price.Any()) || x.ExportElementAction == Data.EExportElementAction.Delete).ToList(), 
                                pricesPericoList, Data.EDataUpdateType.RPRates);
                            AnalyzeIncludeOnRateMessage(elementPMS, rateMessagesByRoomRate, Data.EDataUpdateType.RPRates, pricesPericoList);
                        }
                    }
                }
            }

            #region Create messages

            /* PMS Completion */
            if (availMessagesByRoom.Values != null && availMessagesByRoom.Values.Any(x => x.Any()))
            {
                // Inventory chunking: byRoomIndex counts entries within one outer group and is
                // reset for each group, so a message never mixes groups. Example: 7 entries in a
                // group with a chunk size of 3 give messages of 3, 3 and 1 entries; a chunk size
                // of 0 is never reached and yields one message of 7.
                AvailabilityMessageInformation auxMessage = null;
                int byRoomIndex = 0;
                foreach (Dictionary<string, List<BaseInvCountType>> availByRoomList in availMessagesByRoom.Values)
                {
                    byRoomIndex = 0;
                    auxMessage = null;
                    List<BaseInvCountType> byRoomAux = new List<BaseInvCountType>();
                    foreach (List<BaseInvCountType> availList in availByRoomList.Values.Where(x => x.Any()))
                    {
                        foreach (BaseInvCountType availStatusMessageType in availList)
                        {
                            byRoomIndex++;

                            // A message is opened on the first entry after a close, given a
                            // ChannelMessage in state Fail until SetOKExportState confirms it, and
                            // registered for sending under its EchoToken. Dictionary.Add would
                            // throw on a repeated key; the new Guid inside each token keeps the
                            // keys distinct.
                            if (auxMessage == null)
                            {
                                auxMessage = new AvailabilityMessageInformation();
                                auxMessage.AvailabilityMessage = CreateInventoryMessage(out channelMessageId);
                                auxMessage.AvailabilityChannelMessage = new Data.ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((OTA_HotelInvCountNotifRQ)auxMessage.AvailabilityMessage).EchoToken,
                                    ExportState = Data.EChannelExportState.Fail
                                };
                                ExportMessageInformation.MessagesIncluded.Add(auxMessage.AvailabilityChannelMessage);
                                ExternalRequestListByIdentifier.Add(auxMessage.AvailabilityChannelMessage.MessageIdentifier,
                                    new ExternalRequest()
                                {
                                    Identifier = auxMessage.AvailabilityChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                                    RequestMessage = auxMessage
                                });
                                byRoomAux = new List<BaseInvCountType>();
                            }

                            byRoomAux.Add(availStatusMessageType);

                            // ToArray copies the entries before Clear, so the closed message keeps
                            // its inventory while the same list is reused for the next chunk.
                            if (byRoomIndex == MaxMessageAvailabilityElementCount)
                            {
                                ((OTA_HotelInvCountNotifRQ)auxMessage.AvailabilityMessage).Inventories.Inventory = byRoomAux.ToArray();
                                auxMessage = null;
                                byRoomIndex = 0;
                                byRoomAux.Clear();
                            }
                        }
                    }

                    // Entries left after the last full chunk of a group are assigned to the
                    // message still open for that group.
                    if (byRoomAux.Any())
                    {
                        if (auxMessage == null)
                        {
                            auxMessage = new AvailabilityMessageInformation();
                            auxMessage.AvailabilityMessage = CreateInventoryMessage(out channelMessageId);
                            auxMessage.AvailabilityChannelMessage = new Data.ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((OTA_HotelInvCountNotifRQ)auxMessage.AvailabilityMessage).CorrelationID,
                                ExportState = Data.EChannelExportState.Fail
                            };
                            ExportMessageInformation.MessagesIncluded.Add(auxMessage.AvailabilityChannelMessage);
                        }

                        ((OTA_HotelInvCountNotifRQ)auxMessage.AvailabilityMessage).Inventories.Inventory = byRoomAux.ToArray();
                    }
                }
            }

            /* PMS Restriction */
            if (availStatusMessagesByRoomRate.Values != null && availStatusMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                // Restriction chunking follows the same per-group scheme, closing a message each
                // time MaxMessageRestrictionsElementCount entries have been added.
                RestrictionMessageInformation restAuxMessage = null;
                int byRoomRateIndex = 0;
                foreach (Dictionary<string, List<AvailStatusMessageType>> availByRoomRateList in availStatusMessagesByRoomRate.Values)
                {
                    byRoomRateIndex = 0;
                    restAuxMessage = null;
                    List<AvailStatusMessageType> byRoomRateAux = new List<AvailStatusMessageType>();
                    foreach (List<AvailStatusMessageType> availList in availByRoomRateList.Values.Where(x => x.Any()))
                    {
                        foreach (AvailStatusMessageType availStatusMessageType in availList)
                        {
                            byRoomRateIndex++;

                            if (restAuxMessage == null)
                            {
                                restAuxMessage = new RestrictionMessageInformation();
                                restAuxMessage.RestrictionMessage = CreateRestrictionMessage(out channelMessageId);
                                restAuxMessage.RestrictionChannelMessage = new Data.ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((OTA_HotelAvailNotifRQ)restAuxMessage.RestrictionMessage).EchoToken,
                                    ExportState = Data.EChannelExportState.Fail
                                };
                                ExportMessageInformation.MessagesIncluded.Add(restAuxMessage.RestrictionChannelMessage);
                                ExternalRequestListByIdentifier.Add(restAuxMessage.RestrictionChannelMessage.MessageIdentifier,
                                    new ExternalRequest()
                                    {
                                        Identifier = restAuxMessage.RestrictionChannelMessage.MessageIdentifier,
                                        ErrorCode = null,
                                        PostType = ChannelComunicationBase.EPostType.RestrictionsUpdateRQ,
                                        RequestMessage = restAuxMessage
                                    });
                                byRoomRateAux = new List<AvailStatusMessageType>();
                            }

                            byRoomRateAux.Add(availStatusMessageType);

                            // Closing copies the chunk with ToArray before clearing, so the stored
                            // AvailStatusMessage array is unaffected by later additions.
                            if (byRoomRateIndex == MaxMessageRestrictionsElementCount)
                            {
                                ((OTA_HotelAvailNotifRQ)restAuxMessage.RestrictionMessage).AvailStatusMessages.AvailStatusMessage = byRoomRateAux.ToArray();
                                restAuxMessage = null;
                                byRoomRateIndex = 0;
                                byRoomRateAux.Clear();
                            }
                        }
                    }

                    // The leftover branch that opens a new message also adds it to
                    // MessagesIncluded and registers it for sending, in the same way as the
                    // in-loop path.
                    if (byRoomRateAux.Any())
                    {
                        if (restAuxMessage == null)
                        {
                            restAuxMessage = new RestrictionMessageInformation();
                            restAuxMessage.RestrictionMessage = CreateRestrictionMessage(out channelMessageId);
                            restAuxMessage.RestrictionChannelMessage = new Data.ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((OTA_HotelAvailNotifRQ)restAuxMessage.RestrictionMessage).EchoToken,
                                ExportState = Data.EChannelExportState.Fail
                            };
                            ExportMessageInformation.MessagesIncluded.Add(restAuxMessage.RestrictionChannelMessage);
                            ExternalRequestListByIdentifier.Add(restAuxMessage.RestrictionChannelMessage.MessageIdentifier,
                                new ExternalRequest()
                                {
                                    Identifier = restAuxMessage.RestrictionChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.RestrictionsUpdateRQ,
                                    RequestMessage = restAuxMessage
                                });
                        }

                        ((OTA_HotelAvailNotifRQ)restAuxMessage.RestrictionMessage).AvailStatusMessages.AvailStatusMessage = byRoomRateAux.ToArray();
                    }
                }
            }

            /* PMS Rate */
            List<PriceMessageInformation> priceMessages = new List<PriceMessageInformation>();
            // Price chunking follows the same scheme with MaxMessagePricesElementCount, and each
            // opened message is also kept in the local priceMessages list. Outer groups without
            // entries are filtered out up front.
            if (rateMessagesByRoomRate.Values != null && rateMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                List<HotelRatePlanType> byRoomRateAux = null;
                PriceMessageInformation auxRateMessage = null;
                int byRoomIndex = 0;
                foreach (Dictionary<string, List<HotelRatePlanType>> rateByRoomRateList in rateMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    byRoomIndex = 0;
                    auxRateMessage = null;
                    foreach (List<HotelRatePlanType> rateList in rateByRoomRateList.Values.Where(x => x.Any()))
                    {
                        foreach (HotelRatePlanType hotelRatePlan in rateList)
                        {
                            byRoomIndex++;

                            if (auxRateMessage == null)
                            {
                                auxRateMessage = new PriceMessageInformation();
                                auxRateMessage.PriceMessage = CreatePricesMessage(out channelMessageId);
                                auxRateMessage.PriceChannelMessage = new Data.ChannelMessage()
                                {
                                    ChannelMessageId = channelMessageId,
                                    ExportDateUtc = DateTime.UtcNow,
                                    MessageIdentifier = ((OTA_HotelRatePlanNotifRQ)auxRateMessage.PriceMessage).EchoToken,
                                    ExportState = Data.EChannelExportState.Fail
                                };
                                ExportMessageInformation.MessagesIncluded.Add(auxRateMessage.PriceChannelMessage);
                                priceMessages.Add(auxRateMessage);
                                ExternalRequestListByIdentifier.Add(auxRateMessage.PriceChannelMessage.MessageIdentifier,
                                    new ExternalRequest()
                                    {
                                        Identifier = auxRateMessage.PriceChannelMessage.MessageIdentifier,
                                        ErrorCode = null,
                                        PostType = ChannelComunicationBase.EPostType.RateUpdateRQ,
                                        RequestMessage = auxRateMessage
                                    });
                                byRoomRateAux = new List<HotelRatePlanType>();
                            }

                            byRoomRateAux.Add(hotelRatePlan);
                            // When the counter hits the limit the rate plans gathered so far are
                            // copied into the message and the counter and list restart for the
                            // next message of this group.
                            if (byRoomIndex == MaxMessagePricesElementCount)
                            {
                                ((OTA_HotelRatePlanNotifRQ)auxRateMessage.PriceMessage).RatePlans.RatePlan = byRoomRateAux.ToArray();
                                auxRateMessage = null;
                                byRoomIndex = 0;
                                byRoomRateAux.Clear();
                            }
                        }
                    }

                    // Remaining rate plans of the group go into the open message, or into a newly
                    // created and registered one.
                    if (byRoomRateAux.Any())
                    {
                        if (auxRateMessage == null)
                        {
                            auxRateMessage = new PriceMessageInformation();
                            auxRateMessage.PriceMessage = CreatePricesMessage(out channelMessageId);
                            auxRateMessage.PriceChannelMessage = new Data.ChannelMessage()
                            {
                                ChannelMessageId = channelMessageId,
                                ExportDateUtc = DateTime.UtcNow,
                                MessageIdentifier = ((OTA_HotelRatePlanNotifRQ)auxRateMessage.PriceMessage).EchoToken,
                                ExportState = Data.EChannelExportState.Fail
                            };
                            ExportMessageInformation.MessagesIncluded.Add(auxRateMessage.PriceChannelMessage);
                            priceMessages.Add(auxRateMessage);
                            ExternalRequestListByIdentifier.Add(auxRateMessage.PriceChannelMessage.MessageIdentifier,
                                new ExternalRequest()
                                {
                                    Identifier = auxRateMessage.PriceChannelMessage.MessageIdentifier,
                                    ErrorCode = null,
                                    PostType = ChannelComunicationBase.EPostType.RateUpdateRQ,
                                    RequestMessage = auxRateMessage
                                });
                        }
                        ((OTA_HotelRatePlanNotifRQ)auxRateMessage.PriceMessage).RatePlans.RatePlan = byRoomRateAux.ToArray();
                    }
                }
            }

            #endregion

            // CallExternalMethodAsync from the base class sends the registered requests and its
            // result becomes the return value; the trace lines record the three chunk sizes and
            // the number of messages queued.
            if (ExternalRequestListByIdentifier != null && ExternalRequestListByIdentifier.Any())
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos para enviar a synxis");
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageAvailabilityElementCount=" + MaxMessageAvailabilityElementCount);
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessageRestrictionsElementCount=" + MaxMessageRestrictionsElementCount);
                CommonTraceLog.GeneralLog.TraceVerbose("MaxMessagePriceElementCount=" + MaxMessagePricesElementCount);
                CommonTraceLog.GeneralLog.TraceVerbose("Messages to send = " + ExternalRequestListByIdentifier.Count);
                externalResponse = CallExternalMethodAsync();
            }

            return externalResponse;
        }

        /// <summary>
        /// Guest counting is delegated to the base
        /// ParticularGetGuestCountNHByPricePersonsRequirements helper.
        /// </summary>
        protected override object ParticularGetGuestCount(Data.PMSData pmsData)
        {
            return ParticularGetGuestCountNHByPricePersonsRequirements(pmsData);
        }

        /// <summary>
        /// Marks the whole request as handed to the channel by setting InformedRequestStatus to
        /// SendToChannel.
        /// </summary>
        protected override void SetSendProcessState()
        {
            InformedRequestStatus = Data.EExportRequestStatus.SendToChannel;
        }

        /// <summary>
        /// Finds the ChannelMessage behind a confirmed request by its post type and moves it from
        /// the initial Fail state to SendToChannel. RequestMessage must be the information type
        /// SendParticularData stored for that post type, since the as-cast result is dereferenced
        /// directly.
        /// </summary>
        protected override void SetOKExportState(ExternalRequest externalRequest)
        {
            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                (externalRequest.RequestMessage as AvailabilityMessageInformation).AvailabilityChannelMessage.ExportState = Data.EChannelExportState.SendToChannel;
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                (externalRequest.RequestMessage as RestrictionMessageInformation).RestrictionChannelMessage.ExportState = Data.EChannelExportState.SendToChannel;
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                (externalRequest.RequestMessage as PriceMessageInformation).PriceChannelMessage.ExportState = Data.EChannelExportState.SendToChannel;
        }

        /// <summary>
        /// Supplies the retry count resolved in the constructor from the hotel or the defaults.
        /// </summary>
        protected override int GetCommunicationRetry()
        {
            return MaxCommunicationRetry;
        }

        /// <summary>
        /// Supplies the parallel send quantity resolved in the constructor.
        /// </summary>
        protected override int GetExternalAsyncQuantity()
        {
            return SynxisHTNGAsyncQuantity;
        }

        /// <summary>
        /// Adds the larger of the availability and price timeouts to the general WSAsyncTimeOut:
        /// timeouts of 30000 and 60000 with a general value of 5000 give 65000.
        /// </summary>
        protected override int GetExternalAsyncTimeout()
        {
            return Math.Max(AvailabilityTimeOut, PricesTimeOut) + GeneralConfiguration.WSAsyncTimeOut;
        }

        /// <summary>
        /// Serializes one registered request, posts it with its post type's URL and timeout, and
        /// sorts the outcome. ECode.None with a non-empty response goes to AnalizeChannelResponse;
        /// ChannelComunication failures go to communicationList and ChannelResponse failures to
        /// errorList, each tagged with the OTA message name that GetErrors groups by. An unmatched
        /// post type keeps the inventory name as tag and posts an empty request to an empty URL.
        /// </summary>
        protected override ECode SendMessageToChannel(ExternalRequest externalRequest, string messagePosition, List<Tuple<string, string>> errorList,
            List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            CommunicatorPost communicator = new CommunicatorPost();
            communicator.ContentType = "application/soap+xml; charset=utf-8";
            string request = string.Empty;
            string serviceUrl = string.Empty;
            // Default tag; each branch below overwrites it, so it only matters for a post type
            // none of them match.
            string messageType = "OTA_HotelInvCountNotifRQ";
            if (externalRequest.PostType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                request = SerializeObject(((AvailabilityMessageInformation)externalRequest.RequestMessage).AvailabilityMessage, externalRequest.PostType);
                serviceUrl = UrlExportHotelAvailability;
                communicator.Timeout = AvailabilityTimeOut;
                messageType = "OTA_HotelInvCountNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                request = SerializeObject(((RestrictionMessageInformation)externalRequest.RequestMessage).RestrictionMessage, externalRequest.PostType);
                serviceUrl = UrlExportHotelRestrictions;
                communicator.Timeout = RestrictionsTimeOut;
                messageType = "OTA_HotelAvailNotifRQ";
            }
            else if (externalRequest.PostType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                request = SerializeObject(((PriceMessageInformation)externalRequest.RequestMessage).PriceMessage, externalRequest.PostType);
                serviceUrl = UrlExportHotelPrices;
                communicator.Timeout = PricesTimeOut;
                messageType = "OTA_HotelRatePlanNotifRQ";
            }

            ECode resultExecution = ECode.None;
            string resultDescription = string.Empty;
            string response = null;
            // The communicator is handed to AddExternalInvoquedCall before Call runs.
            AddExternalInvoquedCall(communicator);
            communicator.Call(serviceUrl, request, externalRequest.Identifier, messagePosition, out response, out resultDescription, out resultExecution);
            // ECode.None with a null or empty response is returned as None without any response
            // analysis.
            if (resultExecution == ECode.None && !string.IsNullOrEmpty(response))
            {
                resultExecution = AnalizeChannelResponse(externalRequest, response, errorList, communicationList, warningList);
            }
            else if (resultExecution == ECode.ChannelComunication)
            {
                communicationList.Add(Tuple.Create<string, string>(messageType, resultDescription));
            }
            else if (resultExecution == ECode.ChannelResponse)
            {
                errorList.Add(Tuple.Create<string, string>(messageType, resultDescription));
            }

            return resultExecution;
        }

        /// <summary>
        /// Combines channel errors and communication errors into one HTML-style text with sections
        /// for Availability, Restrictions and Prices chosen by OTA message tag; blank texts and
        /// other tags are left out, identical tag and text pairs appear once, and texts are
        /// trimmed. Example: two identical restriction errors "Bad rate" and one availability
        /// failure "Timeout" give an Availability section with Timeout followed by a Restrictions
        /// section with one Bad rate. No entries give an empty string.
        /// </summary>
        protected override string GetErrors()
        {
            string finalLogMessage = string.Empty;

            List<Tuple<string, string>> errors = new List<Tuple<string, string>>();
            errors.AddRange(ErrorListAll);
            errors.AddRange(ComunicationListAll);

            List<string> listToLog = new List<string>();
            // Distinct runs on the tag and text pairs before trimming, so two texts differing only
            // by surrounding spaces both remain.
            if (errors.Any(x => x.Item1 == "OTA_HotelInvCountNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                listToLog.Add("Availability:<br></br>" + string.Join("<br></br>", errors.Where(x => x.Item1 == "OTA_HotelInvCountNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            if (errors.Any(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                listToLog.Add("Restrictions:<br></br>" + string.Join("<br></br>", errors.Where(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            if (errors.Any(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                listToLog.Add("Prices:<br></br>" + string.Join("<br></br>", errors.Where(x => x.Item1 == "OTA_HotelRatePlanNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));

            if (listToLog.Any())
                finalLogMessage = string.Join("<br></br>", listToLog.Select(x => x.Trim()));
            return finalLogMessage;
        }

        /// <summary>
        /// Routes a parsed response to the analyzer for its post type; an unmatched post type
        /// returns ECode.None.
        /// </summary>
        protected override ECode AnalizeParticularChannelResponse(object responseObj, ChannelComunicationBase.EPostType postType, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode resultExecution = ECode.None;
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                resultExecution = AnalizeAvailabilityChannelResponse(responseObj, errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                resultExecution = AnalizeRestrictionsChannelResponse(responseObj, errorList, communicationList, warningList);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                resultExecution = AnalizePriceChannelResponse(responseObj, errorList, communicationList, warningList);
            }

            return resultExecution;
        }

        /// <summary>
        /// These three hooks return ECode.None without looking at the response or touching the
        /// lists; a derived exporter can override them to inspect responseObj and add errors,
        /// communication failures or warnings.
        /// </summary>
        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode resultado = ECode.None;
            return resultado;
        }
        protected virtual ECode AnalizeRestrictionsChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode resultado = ECode.None;
            return resultado;
        }
        protected virtual ECode AnalizePriceChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode resultado = ECode.None;
            return resultado;
        }
        #endregion
    }
}
