/*
 * Converts merged PMS data into OTA availability-status and rate-amount notifications for a GMS
 * channel and posts them over HTTP. BuilParticularMessage takes each PMS element and splits a
 * partial weekday mask into runs of consecutive days. It then files the values per day in
 * _exportPMSDataByRate for prices and in _exportPMSDataByRoom for availability and restrictions.
 * SendParticularData groups those days into periods, turns them into message lists through the
 * Analyze and Include helpers, and posts them in order: availability, restrictions, then prices.
 * The constructor fixes end points and timeouts from hotel settings or per-thread defaults. The
 * SerializeObject and DeserializeObject overrides map between the message types and their XML
 * text.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using ExternalChannel.Data;
using TravelClickGMSMessages;
using ExternalChannelsCommon;
using GalreNex;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Export channel for the GMS endpoints. Per-day state lives in the inherited
    /// _exportPMSDataByRate and _exportPMSDataByRoom dictionaries, which BuilParticularMessage
    /// fills before SendParticularData reads them.
    /// </summary>
    public class CHN_TravelClickGMSExportData : ExportPMSDataGeneral
    {
        /// <summary>
        /// These strings are written as the LengthOfStay Time value. A minimum stay that is missing
        /// or equal to 1 is written as DELETEMINLOS. A maximum stay that is missing or equal to
        /// DEFAULTMAXLOS is written as DELETEMAXLOS.
        /// </summary>
        private const string DELETEMINLOS = "1";
        private const string DELETEMAXLOS = "0";

        /// <summary>
        /// These are the last fallback end points. The constructor uses them only when the hotel
        /// has no specific URL of that kind and no ExternalTwoWayEndPoint, and no default was set
        /// on the current thread.
        /// </summary>
        private const string URLSENDAVAILABILITYINITIAL = "https://d1.tcgms.net/pms_integration/AlmeVo/availability/Test/ALMEVOTEST";
        private const string URLSENDRATESINITIAL = "https://d1.tcgms.net/pms_integration/AlmeVo/rates/Test/ALMEVOTEST";
        /// <summary>
        /// This is the fallback timeout for both posts. It is used while the per-thread default is
        /// still 0 and the hotel gives no timeout of its own.
        /// </summary>
        private const int TIMEOUTINITIAL = 60000;
        /// <summary>
        /// The four defaults are ThreadStatic, so a value set on one thread is not seen on another.
        /// A thread that never sets them sees null or 0, and the getters then return the constants
        /// above.
        /// </summary>
        [ThreadStatic]
        private static string _urlTravelClickGMSSendAvailabilityDefault;
        [ThreadStatic]
        private static string _urlTravelClickGMSSendRatesDefault;
        [ThreadStatic]
        private static int _externalAvailabilityTimeOut;
        [ThreadStatic]
        private static int _externalPricesTimeOutDefault;

        /// <summary>
        /// URL Service Notify restrictions
        /// </summary>
        public static string UrlTravelClickGMSSendAvailabilityDefault
        {
            // Null means "not set on this thread", so the constant is returned. An empty string
            // that was set explicitly is returned as it is.
            get { return _urlTravelClickGMSSendAvailabilityDefault ?? URLSENDAVAILABILITYINITIAL; }
            set { _urlTravelClickGMSSendAvailabilityDefault = value; }
        }

        /// <summary>
        /// URL Service Notify prices
        /// </summary>
        public static string UrlTravelClickGMSSendRatesDefault
        {
            get { return _urlTravelClickGMSSendRatesDefault ?? URLSENDRATESINITIAL; }
            set { _urlTravelClickGMSSendRatesDefault = value; }
        }

        /// <summary>
        /// This is the rates end point for this instance. The constructor fixes it, and only the
        /// price loop of SendParticularData posts to it.
        /// </summary>
        protected string UrlTravelClickGMSSendRates { get; set; }

        /// <summary>
        /// This is the availability end point for this instance. SendGMSAvailStatusMessages posts
        /// both the quantity messages and the restriction messages to it.
        /// </summary>
        protected string UrlTravelClickGMSSendAvailability { get; set; }

        public static int ExternalAvailabilityTimeOutDefault
        {
            // A stored 0 counts as unset. For example, if nothing was set on this thread, the
            // getter returns 60000. Setting 0 also restores that value.
            get { return _externalAvailabilityTimeOut != 0 ? _externalAvailabilityTimeOut : TIMEOUTINITIAL; }
            set { _externalAvailabilityTimeOut = value; }
        }

        public static int ExternalPricesTimeOutDefault
        {
            get { return _externalPricesTimeOutDefault != 0 ? _externalPricesTimeOutDefault : TIMEOUTINITIAL; }
            set { _externalPricesTimeOutDefault = value; }
        }

        /// <summary>
        /// This is the per-instance timeout for price posts. It is the hotel's PriceTimeOut, or
        /// ExternalPricesTimeOutDefault when the hotel gives none.
        /// </summary>
        private int PricesTimeOut { get; set; }

        private int AvailabilityTimeOut { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public CHN_TravelClickGMSExportData(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // Both locals start empty, so the fallback chain below still works when the hotel has
            // no SpecificUrls. TryGetValue also resets them to null when a key is missing.
            var urlTravelClickGMSSendAvailability = string.Empty;
            var urlTravelClickGMSSendRates = string.Empty;

            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.SendAvailability, out urlTravelClickGMSSendAvailability);
                hotel.SpecificUrls.TryGetValue(EUrlType.SendPrices, out urlTravelClickGMSSendRates);
            }

            // The precedence is: the hotel's specific URL for this kind, then the hotel's
            // ExternalTwoWayEndPoint, then the thread default. An empty string counts as absent at
            // each step. The same two-way end point can therefore serve both availability and
            // rates.
            UrlTravelClickGMSSendAvailability = !string.IsNullOrEmpty(urlTravelClickGMSSendAvailability) ? urlTravelClickGMSSendAvailability :
                !string.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? hotel.ExternalTwoWayEndPoint : UrlTravelClickGMSSendAvailabilityDefault;

            UrlTravelClickGMSSendRates = !string.IsNullOrEmpty(urlTravelClickGMSSendRates) ? urlTravelClickGMSSendRates :
                !string.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? hotel.ExternalTwoWayEndPoint : UrlTravelClickGMSSendRatesDefault;

            // A null hotel value falls back to the default, but a hotel value of 0 is kept as 0.
            // For example, AvailabilityTimeOut null with no thread default gives 60000.
            AvailabilityTimeOut = hotel.AvailabilityTimeOut ?? ExternalAvailabilityTimeOutDefault;

            PricesTimeOut = hotel.PriceTimeOut ?? ExternalPricesTimeOutDefault;
        }

        /// <summary>
        /// Serialize de Message 
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Picks an XmlSerializer by post type and serializes the request into memory. It then
            // parses the text again and returns only the OuterXml of the expected root element.
            // Because that is the element's OuterXml, the result carries no XML declaration. If
            // the expected root is not found, it returns an empty string.
            string soapReturn = string.Empty;

            XmlSerializer s = null;

            var xxDoc = new XmlDocument();

            if (postType == EPostType.AvailRateUpdateRQ)
            {
                s = new XmlSerializer(typeof(OTA_HotelAvailNotifRQ));
            }
            else if (postType == EPostType.RateUpdateRQ)
            {
                s = new XmlSerializer(typeof(OTA_HotelRateAmountNotifRQ));
            }

            XmlNode mes = null;

            using (MemoryStream ms = new MemoryStream())
            {
                // The stream must be rewound after Serialize, or ReadToEnd would start at the end
                // and return nothing.
                s.Serialize(ms, requestObj);
                ms.Position = 0;

                StreamReader sr = new StreamReader(ms);
                var myStr = sr.ReadToEnd();

                xxDoc.LoadXml(myStr);

                // The document indexer matches only a top-level element with this exact name. The
                // root element name must therefore match the post type for anything to be
                // returned.
                if (postType == EPostType.AvailRateUpdateRQ)
                    mes = xxDoc["OTA_HotelAvailNotifRQ"];
                else if (postType == EPostType.RateUpdateRQ)
                    mes = xxDoc["OTA_HotelRateAmountNotifRQ"];
            }
            if (mes != null)
            {
                soapReturn = mes.OuterXml;
            }
            return soapReturn;
        }

        /// <summary>
        /// Deserialize de Message
        /// </summary>
        protected override Object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument soapEnvelope = new XmlDocument();
            // With no resolver, loading the response does not fetch external DTDs or entities it
            // refers to.
            soapEnvelope.XmlResolver = null;
            soapEnvelope.LoadXml(responseObj);


            XmlNode soapResponse = null;
            Object retorno = null;

            string mess = string.Empty;

            XmlSerializer s = null;
            // Each post type expects its own response root. Only a document whose root element has
            // that name is taken. Any other shape, such as a wrapping envelope, leaves mess empty,
            // and the method returns null.
            if (postType == EPostType.AvailRateUpdateRQ)
            {
                s = new XmlSerializer(typeof(OTA_HotelAvailNotifRS));
                soapResponse = soapEnvelope["OTA_HotelAvailNotifRS"];
                if (soapResponse != null) mess = soapResponse.OuterXml;
            }
            else if (postType == EPostType.RateUpdateRQ)
            {
                s = new XmlSerializer(typeof(OTA_HotelRateAmountNotifRS));
                soapResponse = soapEnvelope["OTA_HotelRateAmountNotifRS"];
                if (soapResponse != null) mess = soapResponse.OuterXml;
            }


            UTF8Encoding encodingUTF8 = new UTF8Encoding();
            // A null result here is what SendParticularData and SendGMSAvailStatusMessages read as
            // "no channel answer". They test the returned object's type, not the HTTP outcome.
            if (s != null && !string.IsNullOrEmpty(mess))
            {
                using (MemoryStream myStream = new MemoryStream(encodingUTF8.GetBytes(mess)))
                {
                    XmlTextWriter writer = new XmlTextWriter(myStream, System.Text.Encoding.UTF8);
                    // The bytes come from the root element's OuterXml encoded as UTF-8, so the
                    // serializer reads just that element with no surrounding envelope.
                    retorno = s.Deserialize(myStream);
                }
            }
            return retorno;
        }

        /// <summary>
        /// Only elements of type Prices go to the by-rate store in BuilParticularMessage. Every
        /// other element type is filed by room.
        /// </summary>
        protected bool ConceptByRate(PMSDataInfo pmsDataInfo)
        {
            return pmsDataInfo.ElemenType == EExportElementType.Prices;
        }



        /// <summary>
        /// Builds the LengthsOfStay candidates on the DralaTec model types. Restrictions yields
        /// four candidates in this order: arrival-based MinLOS, arrival-based MaxLOS, stay-through
        /// MinLOS, stay-through MaxLOS. A single LOS element type yields just its own candidate.
        /// Any other type yields an empty array, not null.
        /// </summary>
        protected override ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            var retorno = new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            var arrayLos = new List<ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            // ArrivalDateBased true marks the arrival kind. The stay-through entries further down
            // set it to false, and both set the Specified flag so the value is actually
            // serialized.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                arrayLos.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                arrayLos.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                arrayLos.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                arrayLos.Add(new ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = ExternalChannel.DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }

            // The array is always assigned, even when empty, so callers get a non-null
            // LengthOfStayCandidate.
            retorno.LengthOfStayCandidate = arrayLos.ToArray();
            return retorno;
        }

        /// <summary>
        /// This is the same element-type-to-candidate mapping as GetNHLengthsOfStayCandidates,
        /// built on the WSHTML5Support model types. Any change to the mapping has to be mirrored in
        /// all three builders.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            var retorno = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            var arrayLos = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                arrayLos.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                arrayLos.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                arrayLos.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                arrayLos.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }

            retorno.LengthOfStayCandidate = arrayLos.ToArray();
            return retorno;
        }



        /// <summary>
        /// This is the same candidate mapping again, built on the WSCloud model types. The order
        /// and the ArrivalDateBased flags match the other two builders.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            var retorno = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            var arrayLos = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                arrayLos.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                arrayLos.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = true
                    });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                arrayLos.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                arrayLos.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate
                    {
                        MinMaxMessageTypeSpecified = true,
                        MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                        ArrivalDateBasedSpecified = true,
                        ArrivalDateBased = false
                    });
            }

            retorno.LengthOfStayCandidate = arrayLos.ToArray();
            return retorno;
        }


        /// <summary>
        /// Queues delete records for length-of-stay values that a DralaTec LengthsOfStay block does
        /// not carry. When ArrivalDateBased is specified and false, the stay-through kinds are
        /// checked. When it is specified and true, the arrival kinds are checked. Each requested
        /// kind with no matching Min or Max entry gets a Restrictions PMSDataInfo valued
        /// DELETELENGTHOFSTAY, added to PMSDataInformation. A block whose ArrivalDateBased is not
        /// specified adds nothing.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, ExternalChannel.DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            var pmsDataInfo = new List<PMSDataInfo>();
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased == false)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // Both a null LengthOfStay list and a list without a MinLOS entry count as
                    // missing. For example, a stay-through block holding only MaxLOS queues
                    // RPMinNights for deletion but not RPMaxNights.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        // The currency slot and two later slots are passed as null. The weekday
                        // mask and the DELETELENGTHOFSTAY value go through unchanged for every
                        // kind.
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

            }
            // ARRIVAL
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                // In arrival-based blocks, MaxLOS is checked before MinLOS. The order only affects
                // the order of records in PMSDataInformation.
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == ExternalChannel.DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

            }
        }

        /// <summary>
        /// This is the same delete-queueing rule as the DralaTec variant, applied to a WSCloud
        /// LengthsOfStayType. It uses the same element-type filters, the same missing-entry test
        /// and the same four update types.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            var pmsDataInfo = new List<PMSDataInfo>();
            // !ArrivalDateBased here is equivalent to the == false test in the other two variants.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

            }
            // ARRIVAL
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

            }
        }


        /// <summary>
        /// This is the same delete-queueing rule applied to a WSHTML5Support LengthsOfStayType. A
        /// block with neither ArrivalDateBased value specified queues nothing.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode, string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            var pmsDataInfo = new List<PMSDataInfo>();
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased == false)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

            }
            // ARRIVAL
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
                        !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

            }
        }







        /// <summary>
        /// A value that does not parse becomes 0, so the returned text always parses back as an
        /// int. For example, "7" gives 7, "-2" gives -2, and "7.5", "abc" or null give 0.
        /// </summary>
        protected override string TransformAvailabilityValue(string availabilityValue, out int realAvailabilityValue)
        {
            int availValue = 0;
            int.TryParse(availabilityValue, out availValue);
            realAvailabilityValue = availValue;
            return availValue.ToString();
        }

        /// <summary>
        /// Files one PMS element into the per-day export stores and records it in DataToExport. A
        /// partial weekday mask is first turned into date runs with mask "1111111". Every later
        /// message can then set all seven days to true.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            var pmsInformationProcessed = new List<PMSDataInfo>();

            // Only the exact string "1111111" skips the split. Any other mask must have at least
            // seven characters, because it is indexed by DayOfWeek, where 0 is Sunday.
            if (pmsData.WeekDays == "1111111")
            {
                pmsInformationProcessed.Add(pmsData);
            }
            else
            {
                PMSDataInfo pmsDataInfoCurrent = null;
                bool isCurrentWeekDayValid = false;
                bool isNextWeekDayValid = false;

                // This loop walks the range day by day and cuts a new run each time the day's
                // validity changes. For example, take mask "0111110" over Saturday to the Sunday
                // nine days later. A run opens on Saturday and is invalid. Monday opens a valid
                // run. The next Saturday closes it with ToDate Friday. The final invalid run is
                // dropped, leaving one clone from Monday to Friday.
                for (System.DateTime dateIterator = pmsData.FromDate.Date; dateIterator <= pmsData.ToDate.Date; dateIterator = dateIterator.AddDays(1))
                {
                    isNextWeekDayValid = pmsData.WeekDays[(int)dateIterator.DayOfWeek] == '1';

                    if (pmsDataInfoCurrent == null)
                    {
                        // Each run is a clone with a full-week mask, so the original pmsData is
                        // never modified.
                        pmsDataInfoCurrent = pmsData.Clone();
                        pmsDataInfoCurrent.WeekDays = "1111111";
                        pmsDataInfoCurrent.FromDate = dateIterator.Date;
                        isCurrentWeekDayValid = pmsData.WeekDays[(int)dateIterator.DayOfWeek] == '1';
                    }
                    else if (isCurrentWeekDayValid != isNextWeekDayValid)
                    {
                        if (isCurrentWeekDayValid)
                        {
                            // The run ends on the day before the change, because dateIterator is
                            // already the first day of the new run.
                            pmsDataInfoCurrent.ToDate = dateIterator.AddDays(-1);
                            pmsInformationProcessed.Add(pmsDataInfoCurrent);
                        }

                        pmsDataInfoCurrent = pmsData.Clone();
                        pmsDataInfoCurrent.WeekDays = "1111111";
                        pmsDataInfoCurrent.FromDate = dateIterator.Date;
                        isCurrentWeekDayValid = pmsData.WeekDays[(int)dateIterator.DayOfWeek] == '1';
                    }
                }

                // The last run is open when the loop ends, so it is closed at ToDate and kept only
                // if it was a valid run. A range of days that are all invalid yields an empty
                // list.
                if (pmsDataInfoCurrent != null && isCurrentWeekDayValid)
                {
                    pmsDataInfoCurrent.ToDate = pmsData.ToDate.Date;
                    pmsInformationProcessed.Add(pmsDataInfoCurrent);
                }
            }

            ExportData exportPMSData = null;
            ExportPMSInfo exportPMSInfo = null;
            Dictionary<DateTime, ExportPMSInfo> exportPMSInfoByPeriod = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> exportPriceRegimensByPeriod = null;

            int realAvailability = 0;

            bool conceptByRate = false;

            // The out variables are reused across iterations. TryGetValue sets them to null on a
            // miss, which is what the null checks below rely on.
            foreach (var pmsDataInfo in pmsInformationProcessed)
            {
                // Elements this check rejects are neither stored nor added to DataToExport.
                if (ValidExportConceptByChannel(pmsDataInfo))
                {
                    conceptByRate = ConceptByRate(pmsDataInfo);

                    if (conceptByRate)
                    {
                        // Prices are nested by rate plan, then room type, then day, inside
                        // RoomRateData. SendParticularData relies on this nesting for the price
                        // pass.
                        _exportPMSDataByRate.TryGetValue(pmsDataInfo.ChannelRatePlanCode, out exportPMSData);
                        if (exportPMSData == null)
                        {
                            exportPMSData = new ExportData();
                            _exportPMSDataByRate.Add(pmsDataInfo.ChannelRatePlanCode, exportPMSData);


                        }
                        exportPMSData.RoomRateData.TryGetValue(pmsDataInfo.ChannelRoomTypeCode, out exportPMSInfoByPeriod);
                        if (exportPMSInfoByPeriod == null)
                        {
                            exportPMSInfoByPeriod = new Dictionary<DateTime, ExportPMSInfo>();
                            (exportPMSData.RoomRateData).Add(pmsDataInfo.ChannelRoomTypeCode, exportPMSInfoByPeriod);
                        }
                    }
                    else
                    {

                        // Non-price elements are nested first by room type. With no rate plan they
                        // go to RoomData, which holds room-level availability by day. With a rate
                        // plan but no meal plan they go to RoomRateData keyed by rate plan. With
                        // both, they go to RoomRateRegimenData keyed by rate plan and then by meal
                        // plan.
                        _exportPMSDataByRoom.TryGetValue(pmsDataInfo.ChannelRoomTypeCode, out exportPMSData);
                        if (exportPMSData == null)
                        {
                            exportPMSData = new ExportData();
                            _exportPMSDataByRoom.Add(pmsDataInfo.ChannelRoomTypeCode, exportPMSData);
                        }

                        if (String.IsNullOrEmpty(pmsDataInfo.ChannelRatePlanCode))
                        {
                            exportPMSInfoByPeriod = exportPMSData.RoomData;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(pmsDataInfo.ChannelMealPlanCode))
                            {
                                exportPMSData.RoomRateData.TryGetValue(pmsDataInfo.ChannelRatePlanCode, out exportPMSInfoByPeriod);
                                if (exportPMSInfoByPeriod == null)
                                {
                                    exportPMSInfoByPeriod = new Dictionary<DateTime, ExportPMSInfo>();
                                    exportPMSData.RoomRateData.Add(pmsDataInfo.ChannelRatePlanCode, exportPMSInfoByPeriod);
                                }
                            }
                            else
                            {
                                exportPMSData.RoomRateRegimenData.TryGetValue(pmsDataInfo.ChannelRatePlanCode, out exportPriceRegimensByPeriod);
                                if (exportPriceRegimensByPeriod == null)
                                {
                                    exportPriceRegimensByPeriod = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                    exportPMSData.RoomRateRegimenData.Add(pmsDataInfo.ChannelRatePlanCode, exportPriceRegimensByPeriod);
                                }
                                exportPriceRegimensByPeriod.TryGetValue(pmsDataInfo.ChannelMealPlanCode, out exportPMSInfoByPeriod);
                                if (exportPMSInfoByPeriod == null)
                                {
                                    exportPMSInfoByPeriod = new Dictionary<DateTime, ExportPMSInfo>();
                                    exportPriceRegimensByPeriod.Add(pmsDataInfo.ChannelMealPlanCode, exportPMSInfoByPeriod);
                                }
                            }
                        }
                    }

                    // Each day gets a single ExportPMSInfo per store and key. Later elements for
                    // the same day update that object instead of adding another one.
                    for (DateTime fromConcept = pmsDataInfo.FromDate.Date; fromConcept <= pmsDataInfo.ToDate.Date; fromConcept = fromConcept.AddDays(1))
                    {
                        exportPMSInfoByPeriod.TryGetValue(fromConcept, out exportPMSInfo);
                        if (exportPMSInfo == null)
                        {
                            exportPMSInfo = CreateExportPMSInfo(fromConcept, pmsDataInfo);
                            exportPMSInfoByPeriod.Add(fromConcept, exportPMSInfo);
                        }

                        // When several elements give availability for the same day, the smallest
                        // wins. For example, a stored 5 with an incoming 3 becomes 3, while an
                        // incoming 7 leaves 5.
                        if (ExportAvailabilityConceptByChannel(pmsDataInfo))
                        {
                            // The round trip through TransformAvailabilityValue guarantees
                            // int.Parse gets a valid number. A value that cannot be parsed is
                            // stored as 0.
                            int availabilityValue = int.Parse(TransformAvailabilityValue(pmsDataInfo.ValuePMS, out realAvailability));
                            // Si no tiene establecido valor o el valor es menor que el concepto corriente
                            if (!exportPMSInfo.Availability.HasValue || availabilityValue < exportPMSInfo.Availability.Value)
                                exportPMSInfo.Availability = availabilityValue;
                        }
                        else if (ExportRestrictionsConceptByChannel(pmsDataInfo))
                        {
                            // LOS and closing restrictions are merged into the same day object
                            // that availability and prices use.
                            ProcessLOSRestrictions(exportPMSInfo, pmsDataInfo);
                            ProcessCloseRestrictions(exportPMSInfo, pmsDataInfo);
                        }
                        else if (ExportPricesConceptByChannel(pmsDataInfo))
                        {
                            // The occupancy prices are replaced, not merged, so the last price
                            // element for a day decides that day's price and tax flags.
                            exportPMSInfo.Price = pmsDataInfo.ListOccupancyPrice;
                            exportPMSInfo.TaxIncluded = pmsDataInfo.PMSTaxIncluded;
                            exportPMSInfo.FixedTaxIncluded = pmsDataInfo.PMSFixedTaxIncluded;
                            exportPMSInfo.Currency = pmsDataInfo.ChannelCurrencyCode;
                        }
                    }

                    // Each accepted run is recorded separately. One split element can therefore
                    // add several DataToExport entries.
                    DataToExport.Add(new ChannelDataToExport { ElemenType = pmsDataInfo.ElemenType, ParticularElementMessage = pmsDataInfo });
                }
            }
        }

        /// <summary>
        /// Genera lo efectos de Restricciones en los mensajes de restricciones de disponibilidad
        /// </summary>
        private void AnalyzeIncludeOnAvailRestrictionsMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> ruleMessagesByRoomRate, EDataUpdateType exportConcept)
        {
            // Adds restriction effects for the given periods to a two-level map. The map goes from
            // AvailStatusRoomRateKey to AvailStatusMessageKey to a list of status messages, and
            // missing levels are created on demand. A closing concept always gets a fresh message.
            // A LOS concept reuses a compatible message in the list when one exists, so its Min
            // and Max values land in the same LengthsOfStay block.
            Dictionary<string, List<AvailStatusMessageType>> availStatusMessageByKey = null;
            List<AvailStatusMessageType> availStatusMessageByElement = null;
            AvailStatusMessageType availStatusMessage = null;
            foreach (ExportPMSInfo elementPMS in elementPMSByPeriod)
            {
                ruleMessagesByRoomRate.TryGetValue(elementPMS.AvailStatusRoomRateKey, out availStatusMessageByKey);
                if (availStatusMessageByKey == null)
                {
                    availStatusMessageByKey = new Dictionary<string, List<AvailStatusMessageType>>();
                    ruleMessagesByRoomRate.Add(elementPMS.AvailStatusRoomRateKey, availStatusMessageByKey);
                }

                availStatusMessageByKey.TryGetValue(elementPMS.AvailStatusMessageKey, out availStatusMessageByElement);
                if (availStatusMessageByElement == null)
                {
                    availStatusMessageByElement = new List<AvailStatusMessageType>();
                    availStatusMessageByKey.Add(elementPMS.AvailStatusMessageKey, availStatusMessageByElement);
                }

                // It must be reset for each period. Otherwise a message found for the previous
                // period would be edited again.
                availStatusMessage = null;
                if (exportConcept == EDataUpdateType.RPArriveMaxNights || exportConcept == EDataUpdateType.RPArriveMinNights
                                                                     || exportConcept == EDataUpdateType.RPMinNights || exportConcept == EDataUpdateType.RPMaxNights)
                {
                    foreach (AvailStatusMessageType availStatusMsg in availStatusMessageByElement)
                    {
                        switch (exportConcept)
                        {
                            // A stay-through concept takes the first message whose LengthsOfStay
                            // is null or has ArrivalDateBased unspecified. An arrival concept
                            // takes the first one that is null or specified and true. A message
                            // made for a closing concept has no LengthsOfStay, so it can be taken
                            // up and carry the LOS values too.
                            case EDataUpdateType.RPMinNights:
                            case EDataUpdateType.RPMaxNights:

                                // Si el tipo de rango es el mismo
                                if (availStatusMsg.LengthsOfStay == null || availStatusMsg.LengthsOfStay != null && !availStatusMsg.LengthsOfStay.ArrivalDateBasedSpecified)
                                    availStatusMessage = availStatusMsg;

                                break;
                            case EDataUpdateType.RPArriveMaxNights:
                            case EDataUpdateType.RPArriveMinNights:

                                // Si el tipo de rango es el mismo
                                if (availStatusMsg.LengthsOfStay == null || availStatusMsg.LengthsOfStay != null && availStatusMsg.LengthsOfStay.ArrivalDateBasedSpecified &&
                                    availStatusMsg.LengthsOfStay.ArrivalDateBased)
                                    availStatusMessage = availStatusMsg;

                                break;
                        }
                        if (availStatusMessage != null) break;
                    }
                }

                // This is reached for every closing concept and for LOS concepts with no
                // compatible message. The new message covers the period's dates, room and rate.
                if (availStatusMessage == null)
                {
                    availStatusMessage = CreateGenericAvailStatusMessageType(elementPMS);
                    availStatusMessageByElement.Add(availStatusMessage);
                }

                // A closing concept sets a fresh RestrictionStatus. A null flag is sent as Open,
                // as is false, and only true is sent as Close. For example, CloseArrival null on
                // an RPArriveClosed period gives Arrival and Open.
                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:

                        availStatusMessage.RestrictionStatus = new AvailStatusMessageTypeRestrictionStatus
                            {
                                RestrictionSpecified = true,
                                StatusSpecified = true
                            };

                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            availStatusMessage.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Master;
                            availStatusMessage.RestrictionStatus.Status = elementPMS.Close.HasValue ? (elementPMS.Close.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open) : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPArriveClosed)
                        {
                            availStatusMessage.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Arrival;
                            availStatusMessage.RestrictionStatus.Status = elementPMS.CloseArrival.HasValue ? (elementPMS.CloseArrival.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open) : AvailabilityStatusType.Open;
                        }
                        else if (exportConcept == EDataUpdateType.RPDepartureClosed)
                        {
                            availStatusMessage.RestrictionStatus.Restriction = AvailStatusMessageTypeRestrictionStatusRestriction.Departure;
                            availStatusMessage.RestrictionStatus.Status = elementPMS.CloseDeparture.HasValue ? (elementPMS.CloseDeparture.Value ? AvailabilityStatusType.Close : AvailabilityStatusType.Open) : AvailabilityStatusType.Open;
                        }
                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                    case EDataUpdateType.RPMinNights:
                    case EDataUpdateType.RPMaxNights:

                        // A new LengthsOfStay block takes its kind from the first concept that
                        // creates it. Arrival concepts mark ArrivalDateBased true. Stay-through
                        // concepts leave it unspecified, which is the state the matching test
                        // above looks for.
                        if (availStatusMessage.LengthsOfStay == null)
                        {
                            availStatusMessage.LengthsOfStay = new LengthsOfStayType();
                            if (exportConcept == EDataUpdateType.RPArriveMaxNights || exportConcept == EDataUpdateType.RPArriveMinNights)

                            {
                                availStatusMessage.LengthsOfStay.ArrivalDateBasedSpecified = true;
                                availStatusMessage.LengthsOfStay.ArrivalDateBased = true;
                            }
                            else
                                availStatusMessage.LengthsOfStay.ArrivalDateBasedSpecified = false;
                        }
                        // Existing entries are copied and the new one is appended. For example,
                        // after RPArriveMaxNights and then RPArriveMinNights on the same message,
                        // the block holds two entries, SetMaxLOS then SetMinLOS.
                        var losByArrival = new List<LengthsOfStayTypeLengthOfStay>();
                        if (availStatusMessage.LengthsOfStay.LengthOfStay != null && availStatusMessage.LengthsOfStay.LengthOfStay.Any())
                            losByArrival = availStatusMessage.LengthsOfStay.LengthOfStay.ToList();

                        var losValue = new LengthsOfStayTypeLengthOfStay
                        {
                            TimeUnitSpecified = true,
                            MinMaxMessageTypeSpecified = true,
                            TimeUnit = TimeUnitType.Day
                        };
                        losByArrival.Add(losValue);

                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // For example, ArrivalMinLOS 3 gives "3", while 1 or null gives
                            // DELETEMINLOS. The stay-through minimum below follows the same rule
                            // using MinLOS.
                            losValue.Time = elementPMS.ArrivalMinLOS.HasValue ? ((elementPMS.ArrivalMinLOS.Value != 1) ? elementPMS.ArrivalMinLOS.Value.ToString() : DELETEMINLOS) : DELETEMINLOS;
                            losValue.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS;

                        }

                        if (exportConcept == EDataUpdateType.RPMinNights)
                        {
                            losValue.Time = elementPMS.MinLOS.HasValue ? (elementPMS.MinLOS.Value != 1 ? elementPMS.MinLOS.Value.ToString() : DELETEMINLOS) : DELETEMINLOS;
                            losValue.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            // For example, ArrivalMaxLOS 10 gives "10" unless 10 equals
                            // DEFAULTMAXLOS. The default value and null both give DELETEMAXLOS.
                            // MaxLOS below follows the same rule.
                            losValue.Time = elementPMS.ArrivalMaxLOS.HasValue ? elementPMS.ArrivalMaxLOS.Value != DEFAULTMAXLOS ? elementPMS.ArrivalMaxLOS.Value.ToString() : DELETEMAXLOS : DELETEMAXLOS;
                            losValue.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS;

                        }

                        if (exportConcept == EDataUpdateType.RPMaxNights)
                        {
                            losValue.Time = elementPMS.MaxLOS.HasValue ?
                                ((elementPMS.MaxLOS.Value != DEFAULTMAXLOS) ? elementPMS.MaxLOS.Value.ToString() : DELETEMAXLOS) : DELETEMAXLOS;
                            losValue.MinMaxMessageType = LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS;
                        }

                        // The array is rebuilt on every call, because the model holds an array and
                        // the new entry has to be added to it.
                        availStatusMessage.LengthsOfStay.LengthOfStay = losByArrival.ToArray();
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a bare status message for one period. All seven weekdays are on, because
        /// BuilParticularMessage has already split partial masks into full-week runs. FromDate and
        /// ToDate must hold values, since .Value is read. An empty Room or Rate leaves that code
        /// unset.
        /// </summary>
        private AvailStatusMessageType CreateGenericAvailStatusMessageType(ExportPMSInfo gcPMSInfo)
        {
            AvailStatusMessageType availStatusMessageType = new AvailStatusMessageType();

            availStatusMessageType.StatusApplicationControl = new StatusApplicationControlType
                {
                    MonSpecified = true,
                    Mon = true,
                    TueSpecified = true,
                    Tue = true,
                    WedsSpecified = true,
                    Weds = true,
                    ThurSpecified = true,
                    Thur = true,
                    FriSpecified = true,
                    Fri = true,
                    SatSpecified = true,
                    Sat = true,
                    SunSpecified = true,
                    Sun = true
                };

            availStatusMessageType.StatusApplicationControl.Start = gcPMSInfo.FromDate.Value;
            availStatusMessageType.StatusApplicationControl.End = gcPMSInfo.ToDate.Value;
            if (!string.IsNullOrEmpty(gcPMSInfo.Room)) availStatusMessageType.StatusApplicationControl.InvTypeCode = gcPMSInfo.Room;
            if (!string.IsNullOrEmpty(gcPMSInfo.Rate)) availStatusMessageType.StatusApplicationControl.RatePlanCode = gcPMSInfo.Rate;

            return availStatusMessageType;
        }

        /// <summary>
        /// Añade los mensajes correspondientgs a los rangos de de cantitdad
        /// </summary>
        private void IncludeQuantityPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoom)
        {
            // Adds one status message per availability period, using the same two-level keying as
            // the restriction map but held in a separate dictionary. SendParticularData can then
            // post quantities before restrictions.
            Dictionary<string, List<AvailStatusMessageType>> availStatusMessageByKey = null;
            List<AvailStatusMessageType> availStatusMessageByElement = null;
            AvailStatusMessageType availStatusMessage = null;
            foreach (ExportPMSInfo elementPMS in quantityByPeriod)
            {
                availStatusMessagesByRoom.TryGetValue(elementPMS.AvailStatusRoomRateKey, out availStatusMessageByKey);
                if (availStatusMessageByKey == null)
                {
                    availStatusMessageByKey = new Dictionary<string, List<AvailStatusMessageType>>();
                    availStatusMessagesByRoom.Add(elementPMS.AvailStatusRoomRateKey, availStatusMessageByKey);
                }

                availStatusMessageByKey.TryGetValue(elementPMS.AvailStatusMessageKey, out availStatusMessageByElement);
                if (availStatusMessageByElement == null)
                {
                    availStatusMessageByElement = new List<AvailStatusMessageType>();
                    availStatusMessageByKey.Add(elementPMS.AvailStatusMessageKey, availStatusMessageByElement);
                }

                // Quantity messages are never merged. A period with no Availability value gets a
                // message without a BookingLimit.
                availStatusMessage = CreateGenericAvailStatusMessageType(elementPMS);
                if (elementPMS.Availability.HasValue) availStatusMessage.BookingLimit = elementPMS.Availability.Value.ToString();
                availStatusMessageByElement.Add(availStatusMessage);
            }
        }
        /// <summary>
        /// Genera lo efectos de Restricciones en los mensajes de cargos
        /// </summary>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<RateAmountMessageTypeRate>>> rateMessagesByRoomRate, EDataUpdateType exportConcept)
        {
            // Files one rate message per price period. It is keyed first by AvailStatusRateKey and
            // then by AvailStatusMessageKey. SendParticularData later splits the inner key on '|'
            // to group the rates by room.
            Dictionary<string, List<RateAmountMessageTypeRate>> rateMessageByKey = null;
            List<RateAmountMessageTypeRate> rateMsgesByElement = null;
            RateAmountMessageTypeRate rateMessage = null;
            foreach (ExportPMSInfo elementPMS in elementPMSByPeriod)
            {
                rateMessagesByRoomRate.TryGetValue(elementPMS.AvailStatusRateKey, out rateMessageByKey);
                if (rateMessageByKey == null)
                {
                    rateMessageByKey = new Dictionary<string, List<RateAmountMessageTypeRate>>();
                    rateMessagesByRoomRate.Add(elementPMS.AvailStatusRateKey, rateMessageByKey);
                }

                rateMessageByKey.TryGetValue(elementPMS.AvailStatusMessageKey, out rateMsgesByElement);
                if (rateMsgesByElement == null)
                {
                    rateMsgesByElement = new List<RateAmountMessageTypeRate>();
                    rateMessageByKey.Add(elementPMS.AvailStatusMessageKey, rateMsgesByElement);

                }

                rateMessage = CreateGenericRateMessageType(elementPMS);
                rateMsgesByElement.Add(rateMessage);
            }
        }

        /// <summary>
        /// This age code is sent for adult occupancies and CHILDCODE for child occupancies. Both
        /// are virtual, so a derived channel can send other codes.
        /// </summary>
        protected virtual string ADULTCODE { get { return "10"; } }
        protected virtual string CHILDCODE { get { return "8"; } }

        /// <summary>
        /// Builds one rate entry for a period. It sets dates, currency and all seven weekdays, and
        /// adds per-guest amounts only for periods that have prices and are not deletions.
        /// </summary>
        private RateAmountMessageTypeRate CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            var ratePlanNotificationRs = new RateAmountMessageTypeRate();

            // Dates are formatted with the invariant culture as year-month-day, so the server's
            // culture cannot change the text.
            ratePlanNotificationRs.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            ratePlanNotificationRs.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            ratePlanNotificationRs.CurrencyCode = chPMSInfo.Currency;

            ratePlanNotificationRs.SunSpecified = true;
            ratePlanNotificationRs.Sun = true;
            ratePlanNotificationRs.MonSpecified = true;
            ratePlanNotificationRs.Mon = true;
            ratePlanNotificationRs.TueSpecified = true;
            ratePlanNotificationRs.Tue = true;
            ratePlanNotificationRs.WedsSpecified = true;
            ratePlanNotificationRs.Weds = true;
            ratePlanNotificationRs.ThurSpecified = true;
            ratePlanNotificationRs.Thur = true;
            ratePlanNotificationRs.FriSpecified = true;
            ratePlanNotificationRs.Fri = true;
            ratePlanNotificationRs.SatSpecified = true;
            ratePlanNotificationRs.Sat = true;

            // A delete action, or a period with null or empty prices, gives a rate entry with
            // dates and currency but no BaseByGuestAmts.
            if (chPMSInfo.Price != null && chPMSInfo.Price.Any() && !(chPMSInfo.ExportElementAction == EExportElementAction.Delete))
            {
                var baseByGuestAmts = new List<RateUploadTypeBaseByGuestAmt>();
                var additionalGuestAmounts = new List<RateUploadTypeAdditionalGuestAmount>();
                // Only Adult and Child occupancies are sent. Other occupancy types are skipped,
                // and if none remain, BaseByGuestAmts stays unset.
                foreach (OccupancyPrice opPrice in chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.Adult || x.OcupancyType == EOcupancyType.Child))
                {
                    var baseByGuestAmt = new RateUploadTypeBaseByGuestAmt();
                    baseByGuestAmts.Add(baseByGuestAmt);
                    baseByGuestAmt.CurrencyCode = chPMSInfo.Currency;
                    baseByGuestAmt.AmountAfterTaxSpecified = true;
                    baseByGuestAmt.AmountBeforeTaxSpecified = true;
                    // TaxIncluded and FixedTaxIncluded must both hold values. For example, with
                    // PriceBeforeTax 100, Price 110 and FixedTax 2, both flags true gives 102
                    // before tax and 112 after. Both flags false gives 100 and 100, because the
                    // after-tax amount falls back to the before-tax figure.
                    baseByGuestAmt.AmountBeforeTax = chPMSInfo.FixedTaxIncluded.Value ? (opPrice.PriceBeforeTax + opPrice.FixedTax) : opPrice.PriceBeforeTax;
                    baseByGuestAmt.AmountAfterTax = chPMSInfo.TaxIncluded.Value ?
                        (chPMSInfo.FixedTaxIncluded.Value ? (opPrice.Price + opPrice.FixedTax) : opPrice.Price) : chPMSInfo.FixedTaxIncluded.Value ? (opPrice.PriceBeforeTax + opPrice.FixedTax) : opPrice.PriceBeforeTax;
                    baseByGuestAmt.DecimalPlaces = opPrice.DecimalPlaces.ToString();
                    baseByGuestAmt.NumberOfGuests = opPrice.OcupancyCount.ToString();
                    baseByGuestAmt.AgeQualifyingCode = opPrice.OcupancyType == EOcupancyType.Adult ? ADULTCODE : CHILDCODE;
                }
                if (baseByGuestAmts.Any()) ratePlanNotificationRs.BaseByGuestAmts = baseByGuestAmts.ToArray();
            }

            return ratePlanNotificationRs;
        }

        /// <summary>
        /// Creates the price request shell for one rate plan and one room. The caller fills Rates
        /// afterwards. The new message id comes back through channelMessageId and is used for the
        /// ChannelMessage record.
        /// </summary>
        protected OTA_HotelRateAmountNotifRQ CreatePricesMessage(string ratePlanCode, string roomTypeCode, out Guid channelMessageId)
        {
            // The EchoToken joins the export process id and this message id. That ties each posted
            // request to its ChannelMessage record through MessageIdentifier.
            channelMessageId = Guid.NewGuid();
            var otaHotelAvailNotifRq = new OTA_HotelRateAmountNotifRQ
                {
                    Version = 1.001M,
                    TargetSpecified = true,
                    Target = MessageAcknowledgementTypeTarget.Production,
                    EchoToken = string.Format("{0} - {1}", ExportMessageInformation.ExportProcessID.ToHex(), channelMessageId.ToHex()),
                    RateAmountMessages = new OTA_HotelRateAmountNotifRQRateAmountMessages { HotelCode = _hotel.ChannelHotelCode }
                };
            // Existe solo un message por cada invTypeCode y RatePlanCode
            otaHotelAvailNotifRq.RateAmountMessages.RateAmountMessage = new RateAmountMessageType[1];
            // Null room or rate codes are allowed. The caller passes null when the grouping key is
            // "_".
            otaHotelAvailNotifRq.RateAmountMessages.RateAmountMessage[0] = new RateAmountMessageType();
            otaHotelAvailNotifRq.RateAmountMessages.RateAmountMessage[0].StatusApplicationControl = new StatusApplicationControlType
                {
                    InvTypeCode = roomTypeCode,
                    RatePlanCode = ratePlanCode
                };

            return otaHotelAvailNotifRq;
        }

        /// <summary>
        /// Creates an empty availability request for the hotel. The same new message id also goes
        /// into the EchoToken and the TransactionIdentifier.
        /// </summary>
        protected OTA_HotelAvailNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            channelMessageId = Guid.NewGuid();
            OTA_HotelAvailNotifRQ otaHotelAvailNotifRq = new OTA_HotelAvailNotifRQ
                {
                    Version = 1.001M,
                    TargetSpecified = true,
                    Target = OTA_HotelAvailNotifRQTarget.Production,
                    EchoToken = string.Format("{0} - {1}", ExportMessageInformation.ExportProcessID.ToHex(), channelMessageId.ToHex()),
                    TransactionIdentifier = channelMessageId.ToHex()
                };
            
            // AvailStatusMessage is left unset here. SendGMSAvailStatusMessages assigns it from
            // the grouped messages.
            otaHotelAvailNotifRq.AvailStatusMessages = new OTA_HotelAvailNotifRQAvailStatusMessages 
                { HotelCode = _hotel.ChannelHotelCode};
            return otaHotelAvailNotifRq;
        }

        /// <summary>
        /// Data gathering is handed entirely to FindAlmeVoDataToExport.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            // Se recuperan datos del nuevo
            FindAlmeVoDataToExport();
        }

        /// <summary>
        /// Groups the merged PMS data into periods and sends it as GMS messages: availability and
        /// restrictions as OTA_HotelAvailNotifRQ (one per room and rate) to the availability end
        /// point, prices as OTA_HotelRateAmountNotifRQ (one per room and rate) to the rates end
        /// point. Each kind stops at the first post that fails or gets no answer, and restrictions
        /// go only after the availability was answered. Returns whether every post went through;
        /// externalResponse tells whether the channel answered them all.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            // This starts true, because the availability and restriction sends read it as "keep
            // going". For example, if no messages exist at all, it stays true and the method
            // returns true.
            externalResponse = true;
            error = string.Empty;
            ECode resCode = ECode.None;
            object responseMsg = null;

            List<ExportPMSInfo> chPMSInfoByPeriod = null;
            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availStatusMessagesByRoom = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> restrictionMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
            Dictionary<string, Dictionary<string, List<RateAmountMessageTypeRate>>> ratesMessagesByRate = new Dictionary<string, Dictionary<string, List<RateAmountMessageTypeRate>>>();
            Guid channelMessageId;

            #region Prices
            // The price pass takes, for each rate and room, only days that carry a non-empty price
            // list. Days that only hold restrictions or availability add nothing here.
            if (_exportPMSDataByRate != null && _exportPMSDataByRate.Any())
            {
                foreach (ExportData exp in _exportPMSDataByRate.Values)
                {
                    if (exp.RoomRateData != null && exp.RoomRateData.Values.Any())
                    {
                        foreach (Dictionary<DateTime, ExportPMSInfo> exportPMS in exp.RoomRateData.Values)
                        {
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.Price != null && x.Price.Any()).ToList(), null, EDataUpdateType.RPRates);
                            this.AnalyzeIncludeOnRateMessage(chPMSInfoByPeriod, ratesMessagesByRate, EDataUpdateType.RPRates);
                        }
                    }
                }
            }
            #endregion Prices

            #region Availability and restrictions
            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData exp in _exportPMSDataByRoom.Values)
                {
                    // Only RoomData days with an Availability value become quantity periods. Days
                    // whose availability was never set are left out of the grouping entirely.
                    if (exp.RoomData != null && exp.RoomData.Values.Any(x => x.Availability.HasValue))
                    {
                        chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exp.RoomData.Values.Where(x => x.Availability.HasValue).ToList(), null, EDataUpdateType.RTInventory);
                        this.IncludeQuantityPeriods(chPMSInfoByPeriod, availStatusMessagesByRoom);
                    }

                    if ((exp.RoomRateData != null && exp.RoomRateData.Values.Any()) || (exp.RoomRateRegimenData != null && exp.RoomRateRegimenData.Values.Any()))
                    {
                        // Rate-level and meal-plan-level day maps get the same treatment. A null
                        // RoomRateData is replaced by an empty sequence, so the concatenation
                        // never sees null.
                        IEnumerable<Dictionary<DateTime, ExportPMSInfo>> exportPMSList = exp.RoomRateData != null ? exp.RoomRateData.Values : Enumerable.Empty<Dictionary<DateTime, ExportPMSInfo>>();
                        if (exp.RoomRateRegimenData != null)
                            exportPMSList = exportPMSList.Concat(exp.RoomRateRegimenData.Values.SelectMany(x => x.Values));
                        foreach (Dictionary<DateTime, ExportPMSInfo> exportPMS in exportPMSList)
                        {
                            // The concept order matters. Closing concepts create their messages
                            // first. The arrival Max and Min pass come next and can attach to
                            // those messages. The stay-through Max and Min pass comes last.
                            // Reordering these calls changes which status message carries each LOS
                            // value.
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.Close.HasValue).ToList(), null, EDataUpdateType.RPClosed);
                            this.AnalyzeIncludeOnAvailRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPClosed);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.CloseArrival.HasValue).ToList(), null, EDataUpdateType.RPArriveClosed);
                            this.AnalyzeIncludeOnAvailRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPArriveClosed);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.CloseDeparture.HasValue).ToList(), null, EDataUpdateType.RPDepartureClosed);
                            this.AnalyzeIncludeOnAvailRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPDepartureClosed);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(), null, EDataUpdateType.RPArriveMaxNights);
                            this.AnalyzeIncludeOnAvailRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPArriveMaxNights);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(), null, EDataUpdateType.RPArriveMinNights);
                            this.AnalyzeIncludeOnAvailRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPArriveMinNights);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.MaxLOS.HasValue).ToList(), null, EDataUpdateType.RPMaxNights);
                            this.AnalyzeIncludeOnAvailRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPMaxNights);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.MinLOS.HasValue).ToList(), null, EDataUpdateType.RPMinNights);
                            this.AnalyzeIncludeOnAvailRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPMinNights);
                        }
                    }
                }
            }
            #endregion Availability and restrictions

            #region Sending
            // Quantities go first, through the shared send loop. The restriction messages are a
            // separate dictionary, so they are posted as separate requests.
            bool availSent = SendGMSAvailStatusMessages(availStatusMessagesByRoom, out error, ref externalResponse);

            // Restrictions are tried only if every availability post got a typed answer. When
            // restrictions are sent, error is overwritten with the result of their last post.
            bool restrictionSent = true;
            if (externalResponse)
                restrictionSent = SendGMSAvailStatusMessages(restrictionMessagesByRoomRate, out error, ref externalResponse);

            bool rateSent = true;
            bool externalRateResponse = true;
            // The price posts do not depend on how the availability or restriction sends went.
            // They run whenever at least one rate message exists.
            if (ratesMessagesByRate.Values.Any(x => x.Any()))
            {
                List<PriceMessageInformation> priceInformation = new List<PriceMessageInformation>();

                foreach (KeyValuePair<string, Dictionary<string, List<RateAmountMessageTypeRate>>> priceRate in ratesMessagesByRate.Where(y => y.Value.Any(x => x.Value.Any())))
                {
                    // The inner keys are room|rate|from|to: one message per room of this rate.
                    foreach (var priceRoom in priceRate.Value.Where(x => x.Value.Any()).GroupBy(x => x.Key.Split('|')[0]))
                    {
                        PriceMessageInformation priceMessageInformation = new PriceMessageInformation();
                        // A key of "_" is sent as a null code. Each room group becomes its own
                        // request with one RateAmountMessage holding all of that room's rate
                        // entries.
                        OTA_HotelRateAmountNotifRQ priceMessage = CreatePricesMessage(priceRate.Key != "_" ? priceRate.Key : null, priceRoom.Key != "_" ? priceRoom.Key : null, out channelMessageId);
                        priceMessage.RateAmountMessages.RateAmountMessage[0].Rates = priceRoom.SelectMany(x => x.Value).ToArray();
                        priceMessageInformation.PriceMessage = priceMessage;
                        // Every record starts as Fail. It becomes SendToChannel only after a typed
                        // response arrives, so records of posts that were not sent or not answered
                        // stay Fail.
                        priceMessageInformation.PriceChannelMessage = new ExternalChannel.Data.ChannelMessage()
                        {
                            ChannelMessageId = channelMessageId,
                            ExportDateUtc = DateTime.UtcNow,
                            MessageIdentifier = priceMessage.EchoToken,
                            ExportState = EChannelExportState.Fail
                        };
                        priceInformation.Add(priceMessageInformation);
                    }
                }

                int index = 0;
                // Posting stops at the first send that fails or returns no
                // OTA_HotelRateAmountNotifRS. Later requests are never added to MessagesIncluded.
                while (rateSent && externalRateResponse && index < priceInformation.Count)
                {
                    priceInformation[index].PriceChannelMessage.ExportDateUtc = DateTime.UtcNow;
                    // The record is added right before its post, so an attempt that fails is still
                    // listed with state Fail.
                    ExportMessageInformation.MessagesIncluded.Add(priceInformation[index].PriceChannelMessage);
                    rateSent = this.HTTPPost(UrlTravelClickGMSSendRates, PricesTimeOut, priceInformation[index].PriceMessage, ChannelComunicationBase.EPostType.RateUpdateRQ, out responseMsg, out error, out resCode);

                    // A response of the wrong type, or null from DeserializeObject, counts as no
                    // answer. Posting stops even if HTTPPost returned true.
                    externalRateResponse = (responseMsg as OTA_HotelRateAmountNotifRS) != null;
                    if (externalRateResponse)
                        priceInformation[index].PriceChannelMessage.ExportState = EChannelExportState.SendToChannel;

                    index++;
                }
            }
            #endregion Sending

            // The overall answer flag is false if the availability, restriction or price posts
            // went unanswered. The return value only reflects whether each post was sent.
            externalResponse = externalResponse && externalRateResponse;
            return availSent && restrictionSent && rateSent;
        }

        /// <summary>
        /// One OTA_HotelAvailNotifRQ per outer key (room and rate) holding all its status messages,
        /// posted one after another to the availability end point until a post fails or is not
        /// answered.
        /// </summary>
        private bool SendGMSAvailStatusMessages(Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> messagesByRoomRate, out string error, ref bool externalResponse)
        {
            // externalResponse comes in by reference. If it is already false, the loop below posts
            // nothing and sent stays true.
            error = string.Empty;
            bool sent = true;
            ECode resCode = ECode.None;
            object responseMsg = null;
            Guid channelMessageId;

            List<AvailabilityMessageInformation> messageInformation = new List<AvailabilityMessageInformation>();
            // Outer keys whose lists are all empty are skipped. Each remaining outer key becomes
            // one request.
            foreach (Dictionary<string, List<AvailStatusMessageType>> messagesByKey in messagesByRoomRate.Values.Where(x => x.Values.Any(y => y.Any())))
            {
                OTA_HotelAvailNotifRQ availMessage = CreateAvailabilityMessage(out channelMessageId);
                // All inner lists are flattened into one request, in the dictionary's own order. A
                // message id is created for each request even if the loop later stops before
                // posting it.
                availMessage.AvailStatusMessages.AvailStatusMessage = messagesByKey.Values.SelectMany(x => x).ToArray();
                messageInformation.Add(new AvailabilityMessageInformation
                {
                    AvailabilityMessage = availMessage,
                    AvailabilityChannelMessage = new ExternalChannel.Data.ChannelMessage()
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier = availMessage.EchoToken,
                        ExportState = EChannelExportState.Fail
                    }
                });
            }

            int index = 0;
            // The loop stops after the first post that fails or is not answered, and later
            // requests are neither recorded nor sent. For example, with three requests and no
            // answer to the second, only the first two are recorded, and only the first is marked
            // SendToChannel.
            while (sent && externalResponse && index < messageInformation.Count)
            {
                messageInformation[index].AvailabilityChannelMessage.ExportDateUtc = DateTime.UtcNow;
                ExportMessageInformation.MessagesIncluded.Add(messageInformation[index].AvailabilityChannelMessage);
                sent = this.HTTPPost(UrlTravelClickGMSSendAvailability, AvailabilityTimeOut, messageInformation[index].AvailabilityMessage, ChannelComunicationBase.EPostType.AvailRateUpdateRQ, out responseMsg, out error, out resCode);

                // The caller's externalResponse is updated after every post. That is how
                // SendParticularData knows whether to go on to the restrictions.
                externalResponse = (responseMsg as OTA_HotelAvailNotifRS) != null;
                if (externalResponse)
                    messageInformation[index].AvailabilityChannelMessage.ExportState = EChannelExportState.SendToChannel;

                index++;
            }

            // This only reports whether the last attempted post was sent. Whether the channel
            // answered is reported separately through externalResponse.
            return sent;
        }
    }
}
