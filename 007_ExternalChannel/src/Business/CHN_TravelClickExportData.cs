/*
 * Turns the PMS export's inventory, restriction and price records into OTA hotel notification
 * messages for one external channel, wraps each message in a SOAP envelope and posts it.
 * BuilParticularMessage splits each record into all-days date ranges and folds the ranges into
 * per-day ExportPMSInfo entries, which it keeps in the base class dictionaries
 * _exportPMSDataByRate and _exportPMSDataByRoom. SendParticularData gets period entries for those
 * days from GetExportPMSInfoByPeriod and builds inventory, restriction and rate-plan messages from
 * them. It posts these groups in that order, and each group stops at its first failed post.
 * HTTPPost uses SerializeObject and DeserializeObject to build the envelope and to read the reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using WSHTML5Support.Models;
using CommonTraceLog;
using CommonCulture;
using GalreNex;
using ExternalChannelsCommon;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific exporter. It relies on the base ExportPMSDataGeneral for record creation,
    /// period grouping, HTTP posting and result bookkeeping. It overrides only the hooks that shape
    /// and send this channel's messages.
    /// </summary>
    public class CHN_TravelClickExportData : ExportPMSDataGeneral
    {
        #region Propiedades

        private const string DELETEMINLOS = "1";
        private const string DELETEMAXLOS = "0";
        /// <summary>
        /// Process-wide default for the address that every message is posted to. It is used only
        /// when a hotel has no ExternalEndPoint of its own. The constructor copies the current
        /// value into the instance property, so a new value set through
        /// UrlTravelClickSendExportDefault affects only instances created after the change.
        /// </summary>
        private static string _urlTravelClickSendExportDefault = "https://pms-t5.ihotelier.com/HTNGService/services/HTNG2011BService";
        /// <summary>
        /// Process-wide default for the value written into the wsa:Action header of every envelope.
        /// The constructor uses it only when the hotel's ExternalTwoWayEndPoint is null or empty.
        /// </summary>
        private static string _urlTravelClickSendExportActionDefault = "https://pms-t5.ihotelier.com/HTNGService/services/HTNG2011BService/HTNG2011B_SubmitRequest";
        /// <summary>
        /// Process-wide default written as the wsa:ReplyTo address of every envelope. Unlike the
        /// other two addresses, it has no per-hotel override in the constructor.
        /// </summary>
        private static string _urlTravelClickExportReplyDefault = "http://203.0.113.10/WSTravelClick/Service1.svc";
        /// <summary>
        /// Shared by all instances and passed unchanged as the timeout argument of each HTTPPost
        /// call in SendParticularData. Changing it through ExternalTimeOut affects every later
        /// post, including posts from instances that already exist.
        /// </summary>
        private static int _externalTimeOut = 60000;

        /// <summary>
        /// Base url para peticiones travelclick vía POST
        /// </summary>
        public static string UrlTravelClickSendExportDefault
        {
            get
            {
                return _urlTravelClickSendExportDefault;
            }
            set
            {
                _urlTravelClickSendExportDefault = value;
            }
        }
        /// <summary>
        /// Action o acción travelclick para peticiones travelclick vía POST
        /// </summary>
        public static string UrlTravelClickSendExportActionDefault
        {
            get
            {
                return _urlTravelClickSendExportActionDefault;
            }
            set
            {
                _urlTravelClickSendExportActionDefault = value;
            }
        }
        /// <summary>
        /// Dirección reply de travelclick
        /// </summary>
        public static string UrlTravelClickExportReplyDefault
        {
            get
            {
                return _urlTravelClickExportReplyDefault;
            }
            set
            {
                _urlTravelClickExportReplyDefault = value;
            }
        }
        /// <summary>
        /// Tiempo de espera
        /// </summary>
        public static int ExternalTimeOut
        {
            get
            {
                return _externalTimeOut;
            }
            set
            {
                _externalTimeOut = value;
            }
        }
        /// <summary>
        /// Per-instance addresses fixed in the constructor. SerializeObject reads all three to fill
        /// the envelope header, and SendParticularData posts to UrlTravelClickSendExport.
        /// </summary>
        protected string UrlTravelClickSendExport { get; set; }
        protected string UrlTravelClickSendExportAction { get; set; }
        protected string UrlTravelClickExportReply { get; set; }

        #endregion Propiedades

        #region Metodos
        /// <summary>
        /// Constructor: CHN_TravelClickExportData
        /// </summary>   
        /// <param name="hotel"></param>
        /// <param name="dateTimeNow"></param>
        /// <param name="exportRequest"></param>
        /// <param name="lblVersion"></param>
        /// <param name="version"></param>
        public CHN_TravelClickExportData(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion,version)
        {
            // string.IsNullOrEmpty treats both null and "" as missing, so a hotel whose
            // ExternalEndPoint is blank falls back to the static default captured at this moment.
            this.UrlTravelClickSendExport = string.IsNullOrEmpty(hotel.ExternalEndPoint) ? UrlTravelClickSendExportDefault : hotel.ExternalEndPoint;
            // The hotel's ExternalTwoWayEndPoint is not used as a second address. It only replaces
            // the default text placed in the wsa:Action header.
            this.UrlTravelClickSendExportAction = string.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? UrlTravelClickSendExportActionDefault : hotel.ExternalTwoWayEndPoint;
            // The reply address always comes from the static default. Changing
            // UrlTravelClickExportReplyDefault later does not reach this instance.
            this.UrlTravelClickExportReply = UrlTravelClickExportReplyDefault;
        }

        public override bool ExportRateFromFile(string exportFile)
        {
            throw new NotImplementedException("Not implemented for TravelClick");
        }

        /// <summary>
        /// Serializa un mensaje
        /// </summary>
        /// <param name="requestObj"></param>
        /// <returns></returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Builds the whole SOAP envelope text for one request. XmlSerializer serializes the
            // request object, the output is reparsed so its root element can be taken out, and
            // that element's OuterXml is placed inside soapenv:Body. If no root element matching
            // postType is found, the method returns the empty string set here.
            string strEndPoint = string.Empty;
            string strMessageId = string.Empty;
            System.Xml.Serialization.XmlSerializer ser = null;
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            // postType picks both the serializer type and the cast used to read EchoToken.
            // requestObj must therefore be the request class that CreateAvailabilityMessage,
            // CreatePricesMessage or CreateRestrictionsMessage builds for that post type, or the
            // cast throws InvalidCastException.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                ser = new System.Xml.Serialization.XmlSerializer(typeof(TravelClickMessages.OTA_HotelInvCountNotifRQ));
                strMessageId = ((TravelClickMessages.OTA_HotelInvCountNotifRQ)requestObj).EchoToken;
            }
            else if(postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                ser = new System.Xml.Serialization.XmlSerializer(typeof(TravelClickMessages.OTA_HotelRatePlanNotifRQ));
                strMessageId = ((TravelClickMessages.OTA_HotelRatePlanNotifRQ)requestObj).EchoToken;
            }
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                ser = new System.Xml.Serialization.XmlSerializer(typeof(TravelClickMessages.OTA_HotelAvailNotifRQ));
                strMessageId = ((TravelClickMessages.OTA_HotelAvailNotifRQ)requestObj).EchoToken;
            }

            System.Xml.XmlNode body = null;
            // Serialization writes into memory. The stream is rewound to position 0 before the
            // reader runs, because otherwise ReadToEnd would start at the end, return "", and
            // LoadXml would throw on empty input.
            using (System.IO.MemoryStream stream = new MemoryStream())
            {
                ser.Serialize(stream, requestObj);
                stream.Position = 0;
                System.IO.StreamReader sr = new System.IO.StreamReader(stream);
                string myStr = sr.ReadToEnd();
                xmlDoc.LoadXml(myStr);
            }

            // The XmlDocument indexer returns the first child element with the given name, or
            // null. The root is looked up under the same name as the serialized class, so it is
            // found when the serializer kept the class name as the root element name.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                body = xmlDoc["OTA_HotelInvCountNotifRQ"];
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                body = xmlDoc["OTA_HotelRatePlanNotifRQ"];
            }
            else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
            {
                body = xmlDoc["OTA_HotelAvailNotifRQ"];
            }


            // When body is null the envelope is not built, and the caller receives the empty
            // string.
            if (body != null)
            {
                #region cuerpo mensaje de request
                // Placeholder {4} appears twice: the channel hotel code fills both wsse:Username
                // and htn:HotelCode. CommunicationPassword fills wsse:Password.
                // SecurityElement.Escape turns <, >, &, " and ' in those two values into XML
                // entities so they stay text inside the elements. EchoToken becomes wsa:MessageID,
                // which ties the envelope to the ChannelMessage record whose MessageIdentifier
                // holds the same token.
                strEndPoint = string.Format(@"<?xml version=""1.0"" encoding=""UTF-8""?> <soapenv:Envelope  xmlns:wsa=""http://www.w3.org/2005/08/addressing"" xmlns:soapenv=""http://www.w3.org/2003/05/soap-envelope"" xmlns:wsse=""http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"" xmlns:htn=""http://pms-t5.ihotelier.com/HTNGService/services/HTNG2011BService""><soapenv:Header>"
                        + @"   <wsa:MessageID>{0}</wsa:MessageID>  <wsa:To>{1}</wsa:To> <wsa:ReplyTo>"
                        + @"     <wsa:Address>{2}</wsa:Address>	 <!-- wss:Address should contain the vendor's URL where our end should send the response messages -->  </wsa:ReplyTo>"
                        + @"   <wsa:Action>{3}</wsa:Action>"
                        + @"  <wsse:Security>"
                        + @"     <wsse:UsernameToken>"
                        + @"        <wsse:Username>{4}</wsse:Username>"
                        + @"         <wsse:Password>{5}</wsse:Password>"
                        + @"      </wsse:UsernameToken>"
                        + @"   </wsse:Security>"
                        + @"  <wsa:From>"
                        + @"      <wsa:ReferenceProperties>"
                        + @"         <htn:HotelCode>{4}</htn:HotelCode>"
                        + @"      </wsa:ReferenceProperties>"
                        + @"   </wsa:From></soapenv:Header> <soapenv:Body> {6}</soapenv:Body></soapenv:Envelope>",
                        strMessageId,
                        this.UrlTravelClickSendExport,
                        this.UrlTravelClickExportReply,
                        this.UrlTravelClickSendExportAction,
                        System.Security.SecurityElement.Escape(_hotel.ChannelHotelCode),
                        System.Security.SecurityElement.Escape(_hotel.CommunicationPassword),
                        body.OuterXml);

                #endregion cuerpo mensaje de request
            }

            return strEndPoint;
        }

        /// <summary>
        /// Deserializa un mensaje
        /// </summary>
        /// <param name="responseObj"></param>
        /// <returns></returns>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {            
            // LoadXml throws XmlException on a reply that is not well-formed XML, and the
            // exception leaves this method uncaught.
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(responseObj);
            object repObj = null;
            // A response object is created only when the base HasBodyElements check returns false
            // for the soapenv:Envelope and soapenv:Body pair. The object is a new, empty instance
            // of the reply type that matches postType, and none of its fields are read from the
            // reply. In every other case the method returns null, and SendParticularData counts
            // null as no channel response.
            if (!this.HasBodyElements("soapenv:Envelope", "soapenv:Body", xmlDoc))
            {
                if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
                {
                    repObj = new TravelClickMessages.OTA_HotelInvCountNotifRS();
                }
                else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
                {
                    repObj = new TravelClickMessages.OTA_HotelRatePlanNotifRS();
                }
                else if (postType == ChannelComunicationBase.EPostType.RestrictionsUpdateRQ)
                {
                    repObj = new TravelClickMessages.OTA_HotelAvailNotifRS();
                }
            }
            return repObj;
        }

        /// <summary>
        /// Only records of element type Prices count as rate concepts. BuilParticularMessage uses
        /// this test to store them under _exportPMSDataByRate, keyed by channel rate plan, instead
        /// of under _exportPMSDataByRoom, keyed by room.
        /// </summary>
        protected bool ConceptByRate(PMSDataInfo pmsDataInfo)
        {
            return pmsDataInfo.ElemenType == EExportElementType.Prices;
        }

        /// <summary>
        /// Builds the length-of-stay candidate list for the NH proxy types. Restrictions yields all
        /// four candidates in this order: arrival MinLOS, arrival MaxLOS, stay-through MinLOS,
        /// stay-through MaxLOS. Each of the four single LOS element types yields only its own
        /// candidate. Any other element type yields an empty array, never null.
        /// </summary>
        protected override ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lsnCandidates = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lsnCandidatesItem = new List<ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            // Arrival-based candidates set ArrivalDateBased to true. The matching Specified flag
            // must be true or the generated serializer leaves the field out.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                lsnCandidatesItem.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true,
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                lsnCandidatesItem.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true,
                });
            }

            // Stay-through candidates set ArrivalDateBased to false. ArrivalDateBasedSpecified
            // stays true so that the false value is still written instead of being omitted.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                lsnCandidatesItem.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false,
                });
            };

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                lsnCandidatesItem.Add(new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false,
                });
            };

            // The list is converted only at the end, so the array order follows the four if-blocks
            // above whatever elementType is.
            lsnCandidates.LengthOfStayCandidate = lsnCandidatesItem.ToArray();
            return lsnCandidates;
        }

        /// <summary>
        /// Same four-candidate mapping as GetNHLengthsOfStayCandidates, built from the WSCloud
        /// proxy classes. Restrictions gives all four, each LOS type gives one, and any other type
        /// gives an empty array.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates lsnCandidates = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lsnCandidatesItem = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            // The ArrivalMinLOS candidate, arrival-based, is added first. Restrictions reaches
            // every block because each condition tests it.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                lsnCandidatesItem.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true,
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                lsnCandidatesItem.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true,
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                lsnCandidatesItem.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false,
                });
            };

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                lsnCandidatesItem.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false,
                });
            };


            // The array order is arrival Min, arrival Max, stay-through Min, stay-through Max,
            // whichever subset was added.
            lsnCandidates.LengthOfStayCandidate = lsnCandidatesItem.ToArray();
            return lsnCandidates;
        }

        /// <summary>
        /// Same mapping again, built from the WSHTML5Support.Models classes. Those class names lack
        /// the ArrayOf prefix, but the MinLOS/MaxLOS and arrival/stay-through choices are
        /// identical.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates lsnCandidates = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> lsnCandidatesItem = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            // Restrictions or ArrivalMinLOS adds the arrival-based MinLOS candidate, with both
            // Specified flags set so the serializer writes the values.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                lsnCandidatesItem.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,                    
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true,
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                lsnCandidatesItem.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true,
                });
            }

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                lsnCandidatesItem.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false,
                });
            };

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
            {
                lsnCandidatesItem.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false,
                });
            };


            // When elementType is none of the five handled types, LengthOfStayCandidate becomes an
            // empty array.
            lsnCandidates.LengthOfStayCandidate = lsnCandidatesItem.ToArray();
            return lsnCandidates;
        }

        /// <summary>
        /// Elimina las restricciones de estancia del tipo indicado (borrado por tipo).
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="pmsDataIdentifier"></param>
        /// <param name="pmsFromDate"></param>
        /// <param name="pmsToDate"></param>
        /// <param name="pmsRoomTypeCode"></param>
        /// <param name="pmsOperatorCode"></param>
        /// <param name="pmsAllotmentCode"></param>
        /// <param name="pmsVirtualAvailabilityProjectionCode"></param>
        /// <param name="pmsPriceRateCode"></param>
        /// <param name="pmsPackageCode"></param>
        /// <param name="pmsRatePlanCode"></param>
        /// <param name="pmsCurrencyCode"></param>
        /// <param name="pmsEntityCode"></param>
        /// <param name="pmsAgencyCode"></param>
        /// <param name="weekDays"></param>
        /// <param name="availStatusMessageLengthsOfStay"></param>
        protected override void InsertNHDeleteLenthOfStayElementsByType(ExternalChannel.Data.EExportElementType elementType,
                                                   string pmsDataIdentifier,
                                                   DateTime pmsFromDate,
                                                   DateTime pmsToDate,
                                                   string pmsRoomTypeCode,
                                                   string pmsOperatorCode,
                                                   string pmsAllotmentCode,
                                                   string pmsVirtualAvailabilityProjectionCode,
                                                   string pmsPriceRateCode,
                                                   string pmsPackageCode,
                                                   string pmsRatePlanCode,
                                                   string pmsCurrencyCode,
                                                   string pmsEntityCode,
                                                   string pmsAgencyCode,
                                                   string weekDays,
                                                   DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            // Queues delete records for each length-of-stay concept that the given LOS block does
            // not itself contain. Each delete record is a new PMSDataInfo whose value is
            // DELETELENGTHOFSTAY, appended to the shared PMSDataInformation. Only the branch
            // matching the block's ArrivalDateBased flag runs. When ArrivalDateBasedSpecified is
            // false, neither branch runs and nothing is queued.
            List<ExternalChannel.Data.PMSDataInfo> lstElements = new List<ExternalChannel.Data.PMSDataInfo>();

            // Stay-through block: ArrivalDateBased is explicitly false, so only the RPMinNights
            // and RPMaxNights concepts are considered here.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // A null LengthOfStay array counts the same as one without a MinLOS entry. For
                    // example, with elementType Restrictions and a block holding only a MaxLOS
                    // entry, an RPMinNights delete is queued but no RPMaxNights delete.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        // The delete record is always typed Restrictions and stamped with
                        // DateTimeNow, whichever LOS concept it deletes. The concept is carried by
                        // the EDataUpdateType argument, and the trailing empty strings fill the
                        // remaining optional fields.
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        // lstElements is replaced by each CreatePMSDataInfo call before it is
                        // appended, so no record is added twice within one method call.
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
                // Restrictions reaches both checks in this branch, so a block lacking both MinLOS
                // and MaxLOS queues two delete records, MinLOS first.
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
            }
            // Arrival-based block: ArrivalDateBased is explicitly true. MaxLOS is checked before
            // MinLOS here, which only affects the order of the records in PMSDataInformation.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    // With no MaxLOS entry, or no entries at all, an RPArriveMaxNights delete is
                    // queued.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    // With no MinLOS entry, or a null array, an RPArriveMinNights delete is
                    // queued.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as InsertNHDeleteLenthOfStayElementsByType, applied to the WSCloud LOS block.
        /// It queues DELETELENGTHOFSTAY records for the concepts absent from the block, on the side
        /// its ArrivalDateBased flag selects.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(ExternalChannel.Data.EExportElementType elementType,
                                                   string pmsDataIdentifier,
                                                   DateTime pmsFromDate,
                                                   DateTime pmsToDate,
                                                   string pmsRoomTypeCode,
                                                   string pmsOperatorCode,
                                                   string pmsAllotmentCode,
                                                   string pmsVirtualAvailabilityProjectionCode,
                                                   string pmsPriceRateCode,
                                                   string pmsPackageCode,
                                                   string pmsRatePlanCode,
                                                   string pmsCurrencyCode,
                                                   string pmsEntityCode,
                                                   string pmsAgencyCode,
                                                   string weekDays,
                                                   WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<ExternalChannel.Data.PMSDataInfo> lstElements = new List<ExternalChannel.Data.PMSDataInfo>();

            // ArrivalDateBased explicitly false selects the stay-through concepts. Neither side
            // runs when the flag is unspecified.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // The MinLOS test is on the WSCloud enum. A null array counts as missing, so
                    // the RPMinNights delete is queued.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
            }
            // ArrivalDateBased true selects the RPArriveMaxNights and RPArriveMinNights concepts,
            // checked in that order.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
            }
        }

        /// <summary>
        /// Same rules once more for the WSHTML5Support LOS block: one delete record for each absent
        /// concept on the side the ArrivalDateBased flag selects.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(ExternalChannel.Data.EExportElementType elementType,
                                                   string pmsDataIdentifier,
                                                   DateTime pmsFromDate,
                                                   DateTime pmsToDate,
                                                   string pmsRoomTypeCode,
                                                   string pmsOperatorCode,
                                                   string pmsAllotmentCode,
                                                   string pmsVirtualAvailabilityProjectionCode,
                                                   string pmsPriceRateCode,
                                                   string pmsPackageCode,
                                                   string pmsRatePlanCode,
                                                   string pmsCurrencyCode,
                                                   string pmsEntityCode,
                                                   string pmsAgencyCode,
                                                   string weekDays,
                                                   WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<ExternalChannel.Data.PMSDataInfo> lstElements = new List<ExternalChannel.Data.PMSDataInfo>();

            // Stay-through side. Both MinLOS and MaxLOS deletes can be queued for Restrictions
            // when the block has neither.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
            }
            // Arrival side. The checks are skipped entirely when ArrivalDateBasedSpecified is
            // false.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
                    {
                        lstElements = this.CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, this.DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        this.PMSDataInformation.AddRangeSafe(lstElements);
                    }
                }
            }
        }


        /// <summary>
        /// En TravelClick el disponible disponible válido es el valor entero del param. 
        /// </summary>
        /// <param name="availabilityValue"></param>
        /// <returns></returns>
        protected override string TransformAvailabilityValue(string availabilityValue, out int realAvailabilityValue)
        {
            // TryParse leaves intValue at 0 when parsing fails. "12" gives 12 and "12", "-4" gives
            // -4, and null, "", "abc" or "3.5" all give 0 and "0". Because the returned text comes
            // from int.ToString, the int.Parse that BuilParticularMessage applies to it always
            // succeeds.
            int intValue = 0;
            int.TryParse(availabilityValue, out intValue);
            realAvailabilityValue = intValue;
            return intValue.ToString();
        }

        /// <summary>
        /// Construye la información particular de la cadena de transmisión
        /// TravelClick no utiliza la variedad servicio en la exportación por lo que no habrá que tenerla en cuenta
        /// TravelClick si que valida los lenghtsOfStay por lo tanto los conceptos arrivalMaxLOS, arrivalMinLOS, minLOS y maxLOS
        /// van a formar parte de los mensajes RuleMessagesTypes
        /// </summary>
        /// <param name="pmsData"></param>
        protected override void BuilParticularMessage(ExternalChannel.Data.PMSDataInfo pmsData)
        {
            // Weekday masks are removed here: a record limited to some weekdays becomes a list of
            // clones that each cover a run of consecutive enabled days and allow every weekday.
            // Everything downstream can then treat each date inside a range as applicable.
            List<ExternalChannel.Data.PMSDataInfo> lstDataSeparateByWeek = new List<ExternalChannel.Data.PMSDataInfo>();
            // Only the exact string "1111111" skips splitting, and the original record is used
            // without cloning. Any other mask is indexed by (int)DayOfWeek, where 0 is Sunday and
            // 6 is Saturday, so it must have at least seven characters.
            if (pmsData.WeekDays == "1111111")
                lstDataSeparateByWeek.Add(pmsData);
            else
            {
                ExternalChannel.Data.PMSDataInfo auxPmsData = null;
                bool prevIndexDayEnabled = false;
                bool dayEnabled = false;

                // Example with mask "0111110" (Sunday and Saturday off) over Friday to the
                // following Tuesday. Friday opens an enabled run. Saturday closes it as
                // Friday–Friday and opens a disabled run. Sunday continues that run. Monday
                // discards the disabled run and opens a new enabled one. After the loop, that run
                // is closed as Monday–Tuesday.
                for (DateTime fromDate = pmsData.FromDate.Date; fromDate <= pmsData.ToDate.Date; fromDate = fromDate.AddDays(1))
                {
                    dayEnabled = pmsData.WeekDays[(int)fromDate.DayOfWeek] == '1';

                    // The first day always opens a run whether or not it is enabled.
                    // prevIndexDayEnabled records whether the open run is an enabled one.
                    if (auxPmsData == null)
                    {
                        auxPmsData = pmsData.Clone();
                        auxPmsData.WeekDays = "1111111";
                        auxPmsData.FromDate = fromDate.Date;
                        prevIndexDayEnabled = pmsData.WeekDays[(int)fromDate.DayOfWeek] == '1';
                    }
                    else
                    {
                        //si los dias de la semana han cambiado debe cerrarse el pms info
                        if (prevIndexDayEnabled != dayEnabled)
                        {
                            // Only an enabled run is closed, on the day before the change, and
                            // kept. The clone for a disabled run is simply replaced and never
                            // reaches the list.
                            if (prevIndexDayEnabled)
                            {
                                auxPmsData.ToDate = fromDate.AddDays(-1);
                                lstDataSeparateByWeek.Add(auxPmsData);
                            }
                            auxPmsData = pmsData.Clone();
                            auxPmsData.WeekDays = "1111111";
                            auxPmsData.FromDate = fromDate.Date;
                            prevIndexDayEnabled = pmsData.WeekDays[(int)fromDate.DayOfWeek] == '1';
                        }
                    }
                }

                // Closes the last run at the record's ToDate if it is enabled. A record whose days
                // are all disabled in the range adds nothing, so it produces no export data at
                // all.
                if (auxPmsData != null && prevIndexDayEnabled)
                {
                    auxPmsData.ToDate = pmsData.ToDate.Date;
                    lstDataSeparateByWeek.Add(auxPmsData);
                }
            }

            // These locals are reused across iterations. TryGetValue sets its out argument to null
            // when the key is missing, so a value from an earlier iteration never stands in for a
            // missing dictionary entry.
            ExportData exportData = null;
            ExportPMSInfo exportPMS = null;
            Dictionary<DateTime, ExportPMSInfo> priceUpdateByPeriod = null;
            Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> mealPlanUpdateByPeriod = null;
            int intValue;
            int realAvailabilityValue = 0;
            bool isPriceExportConcept = false;

            foreach (ExternalChannel.Data.PMSDataInfo auxPMSData in lstDataSeparateByWeek)
            {
                // Ranges rejected by the base ValidExportConceptByChannel are neither stored nor
                // added to DataToExport. Each accepted range adds one DataToExport entry that
                // points at the range record, after its days are filled.
                if (this.ValidExportConceptByChannel(auxPMSData))
                {
                    isPriceExportConcept = this.ConceptByRate(auxPMSData);
                    if (isPriceExportConcept)
                    {
                        // Prices are nested by channel rate plan code, then by channel room type
                        // code, then by date. SendParticularData reads this nesting back out of
                        // _exportPMSDataByRate.
                        _exportPMSDataByRate.TryGetValue(auxPMSData.ChannelRatePlanCode, out exportData);
                        if (exportData == null)
                        {
                            exportData = new ExportData();
                            _exportPMSDataByRate.Add(auxPMSData.ChannelRatePlanCode, exportData);
                        }

                        exportData.RoomRateData.TryGetValue(auxPMSData.ChannelRoomTypeCode, out priceUpdateByPeriod);
                        if (priceUpdateByPeriod == null)
                        {
                            priceUpdateByPeriod = new Dictionary<DateTime, ExportPMSInfo>();
                            exportData.RoomRateData.Add(auxPMSData.ChannelRoomTypeCode, priceUpdateByPeriod);
                        }
                    }
                    else
                    {
                        // All other concepts are nested first by channel room type code. The next
                        // line decides which of three inner dictionaries receives the days.
                        _exportPMSDataByRoom.TryGetValue(auxPMSData.ChannelRoomTypeCode, out exportData);
                        if (exportData == null)
                        {
                            exportData = new ExportData();
                            _exportPMSDataByRoom.Add(auxPMSData.ChannelRoomTypeCode, exportData);
                        }

                        #region séptimo nivel
                        // An empty rate plan code sends the days to RoomData, which is the only
                        // place SendParticularData reads availability from. A rate plan without a
                        // meal plan uses RoomRateData by rate plan. A rate plan with a meal plan
                        // uses RoomRateRegimenData by rate plan and then by meal plan.
                        if (string.IsNullOrEmpty(auxPMSData.ChannelRatePlanCode))
                        {
                            //Restrictions/Allotment
                            priceUpdateByPeriod = exportData.RoomData;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(auxPMSData.ChannelMealPlanCode))
                            {
                                //Restrictions/Rate
                                exportData.RoomRateData.TryGetValue(auxPMSData.ChannelRatePlanCode, out priceUpdateByPeriod);
                                if (priceUpdateByPeriod == null)
                                {
                                    priceUpdateByPeriod = new Dictionary<DateTime, ExportPMSInfo>();
                                    exportData.RoomRateData.Add(auxPMSData.ChannelRatePlanCode, priceUpdateByPeriod);
                                }
                            }
                            else
                            {
                                //Restrictions/Meal Plan
                                exportData.RoomRateRegimenData.TryGetValue(auxPMSData.ChannelRatePlanCode, out mealPlanUpdateByPeriod);
                                if (mealPlanUpdateByPeriod == null)
                                {
                                    mealPlanUpdateByPeriod = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
                                    exportData.RoomRateRegimenData.Add(auxPMSData.ChannelRatePlanCode, mealPlanUpdateByPeriod);
                                }

                                mealPlanUpdateByPeriod.TryGetValue(auxPMSData.ChannelMealPlanCode, out priceUpdateByPeriod);
                                if (priceUpdateByPeriod == null)
                                {
                                    priceUpdateByPeriod = new Dictionary<DateTime, ExportPMSInfo>();
                                    mealPlanUpdateByPeriod.Add(auxPMSData.ChannelMealPlanCode, priceUpdateByPeriod);
                                }
                            }
                        }
                        #endregion séptimo nivel
                    }

                    // The loop is inclusive of both ends. A range from the 3rd to the 5th touches
                    // three day entries, each created on first use by CreateExportPMSInfo and then
                    // shared by every later record for the same key and date.
                    for (DateTime updateDate = auxPMSData.FromDate.Date; updateDate <= auxPMSData.ToDate.Date; updateDate = updateDate.AddDays(1))
                    {
                        priceUpdateByPeriod.TryGetValue(updateDate, out exportPMS);
                        if (exportPMS == null)
                        {
                            exportPMS = this.CreateExportPMSInfo(updateDate, auxPMSData);
                            priceUpdateByPeriod.Add(updateDate, exportPMS);
                        }

                        // When several records target the same day, the lowest availability wins.
                        // Values 5 then 3 then 7 leave 3. The first value is always taken because
                        // Availability starts without a value.
                        if (this.ExportAvailabilityConceptByChannel(auxPMSData))
                        {
                            intValue = int.Parse(TransformAvailabilityValue(auxPMSData.ValuePMS, out realAvailabilityValue));
                            if (!exportPMS.Availability.HasValue || intValue < exportPMS.Availability.Value)
                                exportPMS.Availability = intValue;
                        }
                        else if (this.ExportRestrictionsConceptByChannel(auxPMSData))
                        {
                            // Restriction records are handed to the base class, length-of-stay
                            // values first and closing flags second, and both write onto the same
                            // day entry.
                            ProcessLOSRestrictions(exportPMS, auxPMSData);
                            ProcessCloseRestrictions(exportPMS, auxPMSData);
                        }
                        else if (this.ExportPricesConceptByChannel(auxPMSData))
                        {
                            exportPMS.Price = auxPMSData.ListOccupancyPrice;
                            exportPMS.TaxIncluded = auxPMSData.PMSTaxIncluded;
                            exportPMS.FixedTaxIncluded = auxPMSData.PMSFixedTaxIncluded;
                            exportPMS.Currency = auxPMSData.ChannelCurrencyCode;
                        }
                    }

                    //Generamos la informacion de los elementos a exportar que agrupen los datos anteriores validados
                    this.DataToExport.Add(new ChannelDataToExport()
                    {
                        ElemenType = auxPMSData.ElemenType,
                        ParticularElementMessage = auxPMSData
                    });
                }
            }
        }

        /// <summary>
        /// Optimiza la forma que tendremos para comunicar los elementos a exportar en el caso de Travelclick
        /// eliminando los registros de disponibilidad duplicados de la coleccion
        /// general que vamos a utilizar en la peticion de exportacion (PMSDataInformation)
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            //TravellClick no informa de Availability con codigo de agencias igual a vacio, por lo que debemos separar los 
            //registros de disponibilidad del resto
            List<ExternalChannel.Data.PMSDataInfo> lstAvail = new List<ExternalChannel.Data.PMSDataInfo>();
            // Only Availability records take part in duplicate removal. Restrictions and Prices
            // are appended afterwards unchanged.
            lstAvail.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));
            Dictionary<string, ExternalChannel.Data.PMSDataInfo> phRemoveDuplicated = new Dictionary<string, ExternalChannel.Data.PMSDataInfo>();
            string key = string.Empty;

            List<ExternalChannel.Data.PMSDataInfo> lstData = new List<ExternalChannel.Data.PMSDataInfo>();
            foreach (ExternalChannel.Data.PMSDataInfo pmsData in lstAvail)
            {
                // The rate plan code is cleared on each availability record before the key is
                // built. As a result, the rate part of the key is always "_" and two records that
                // differ only by rate plan collapse into one.
                pmsData.ChannelRatePlanCode = string.Empty;//no debe trasmitirse el plan
                // The key joins room (or "_"), "_", both dates as dd-MM-yyyy HH:mm:ss, the value
                // (or "_") and WeekDay with "|". For example, room DBL with value 5 gives
                // "DBL|_|<from>|<to>|5|<WeekDay>".
                key = (!string.IsNullOrEmpty(pmsData.ChannelRoomTypeCode) ? pmsData.ChannelRoomTypeCode : "_") + "|" +
                      (!string.IsNullOrEmpty(pmsData.ChannelRatePlanCode) ? pmsData.ChannelRatePlanCode : "_") + "|" +
                      pmsData.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" + pmsData.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|" +
                      (!string.IsNullOrEmpty(pmsData.ValuePMS) ? pmsData.ValuePMS : "_") + "|" + pmsData.WeekDay.ToString();

                // The first record with a given key is kept and later ones are dropped, so the
                // kept record keeps its original position relative to other availability records.
                if (!phRemoveDuplicated.ContainsKey(key))
                {
                    phRemoveDuplicated.Add(key, pmsData);
                    lstData.Add(pmsData);
                }
            }

            // The rebuilt list holds deduplicated availability first, then restrictions, then
            // prices. Records of any other ElemenType are not carried over.
            lstData.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            lstData.AddRange(this.PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));

            // AssignSafe replaces the contents of PMSDataInformation with the rebuilt list.
            this.PMSDataInformation.AssignSafe(lstData);
        }

        /// <summary>
        /// Construye los mensajes AvailStatusMessageType con la información de disponibilidad 
        /// </summary>
        /// <param name="chPMSInfo"></param>
        private TravelClickMessages.BaseInvCountType CreateGenericAvailStatusMessageType(ExportPMSInfo chPMSInfo)
        {
            // Builds one inventory entry for a single period. Start and End drop the time part,
            // InvTypeCode is set only for a non-empty room, and there is exactly one InvCount with
            // CountType "2". FromDate, ToDate and Availability must all have values, and the
            // caller guarantees Availability by filtering on HasValue.
            var BaseInvCountType = new TravelClickMessages.BaseInvCountType();
            BaseInvCountType.StatusApplicationControl = new TravelClickMessages.StatusApplicationControlType();
            BaseInvCountType.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date;
            BaseInvCountType.StatusApplicationControl.End = chPMSInfo.ToDate.Value.Date;
            if (!string.IsNullOrEmpty(chPMSInfo.Room))
                BaseInvCountType.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;

            BaseInvCountType.InvCounts = new TravelClickMessages.BaseInvCountTypeInvCount[1];
            BaseInvCountType.InvCounts[0] = new TravelClickMessages.BaseInvCountTypeInvCount();
            BaseInvCountType.InvCounts[0].CountType = "2";
            BaseInvCountType.InvCounts[0].Count = chPMSInfo.Availability.Value.ToString();

            return BaseInvCountType;
        }

        /// <summary>
        /// Incluye en AvailStatusMessages la periodificación de los datos generales de disponibilidad
        /// </summary>
        /// <param name="quantityByPeriod"></param>
        /// <param name="availStatusMessagesByRoom"></param>
        private void IncludeAvailabilityPeriods(List<ExportPMSInfo> quantityByPeriod, Dictionary<string, Dictionary<string,List<TravelClickMessages.BaseInvCountType>>> availStatusMessagesByRoom)
        {
            // Files each period's inventory entry under two levels of keys:
            // AvailStatusRoomRateKey, then AvailStatusMessageKey. Each outer key later becomes one
            // posted OTA_HotelInvCountNotifRQ.
            Dictionary<string, List<TravelClickMessages.BaseInvCountType>> availStatusMessagesByRoomRate = null;
            List<TravelClickMessages.BaseInvCountType> availStatusMessages = null;

            foreach (ExportPMSInfo qBP in quantityByPeriod)
            {
                availStatusMessagesByRoom.TryGetValue(qBP.AvailStatusRoomRateKey, out availStatusMessagesByRoomRate);
                if (availStatusMessagesByRoomRate == null)
                {
                    availStatusMessagesByRoomRate = new Dictionary<string,List<TravelClickMessages.BaseInvCountType>>();
                    availStatusMessagesByRoom.Add(qBP.AvailStatusRoomRateKey, availStatusMessagesByRoomRate);
                }
                availStatusMessagesByRoomRate.TryGetValue(qBP.AvailStatusMessageKey, out availStatusMessages);
                if (availStatusMessages == null)
                {
                    availStatusMessages = new List<TravelClickMessages.BaseInvCountType>();
                    availStatusMessagesByRoomRate.Add(qBP.AvailStatusMessageKey, availStatusMessages);
                }

                // A new entry is added for every period, so two periods under the same keys give
                // two Inventory elements in the same message.
                availStatusMessages.Add(CreateGenericAvailStatusMessageType(qBP));
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply another code. CreateGenericRateMessageType writes it as
        /// AgeQualifyingCode on both base guest amounts and on extra-adult amounts.
        /// </summary>
        protected virtual string ADULTCODE
        {
            get
            {
                return "10";
            }
        }

        /// <summary>
        /// Also virtual. It is written as AgeQualifyingCode only on ExtraChild additional-guest
        /// amounts.
        /// </summary>
        protected virtual string CHILDCODE
        {
            get
            {
                return "8";
            }
        }
       
        /// <summary>
        /// Crea el mensaje OTA_HotelInvCountNotifRQ básico para exportar los datos de disponibilidad
        /// </summary>
        /// <returns></returns>
        protected TravelClickMessages.OTA_HotelInvCountNotifRQ CreateAvailabilityMessage(out Guid channelMessageId)
        {
            // Each call creates a new Guid. The caller stores it as ChannelMessageId, and its
            // ToHex text becomes both EchoToken and, through SerializeObject, the SOAP MessageID,
            // which links the reply to the ChannelMessage record.
            channelMessageId = Guid.NewGuid();
            TravelClickMessages.OTA_HotelInvCountNotifRQ availStatusMessage = new TravelClickMessages.OTA_HotelInvCountNotifRQ();
            availStatusMessage.Version = (decimal)1.001;
            availStatusMessage.TargetSpecified = true;
            availStatusMessage.Target = TravelClickMessages.OTA_HotelInvCountNotifRQTarget.Item1;
            availStatusMessage.EchoToken = channelMessageId.ToHex();            
            availStatusMessage.Inventories = new TravelClickMessages.InvCountType();
            // The chain code and hotel code come from the hotel configuration.
            // Inventories.Inventory stays unset until SendParticularData fills it with the grouped
            // entries.
            availStatusMessage.Inventories.ChainCode = _hotel.ChannelHotelChainCode;            
            availStatusMessage.Inventories.HotelCode = _hotel.ChannelHotelCode;

            return availStatusMessage;
        }

        /// <summary>
        /// Incluye en AvailStatusMessages la periodificación de las reglas en función del concepto exportado
        /// </summary>
        /// <param name="elementPMSByPeriod"></param>
        /// <param name="ruleMessagesByRoomRate"></param>
        /// <param name="exportConcept"></param>
        private void AnalyzeIncludeOnRestrictionsMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<TravelClickMessages.AvailStatusMessageType>>> ruleMessagesByRoomRate, EDataUpdateType exportConcept)
        {
            // Adds one restriction concept's periods to the grouped rule messages. Each period
            // either reuses a compatible message in its group or starts a new one, and then gets
            // that concept's status or LOS item. Because SendParticularData calls this for the
            // three closing concepts before the four LOS concepts, an LOS item can land on a
            // message that already holds a RestrictionStatus.
            Dictionary<string, List<TravelClickMessages.AvailStatusMessageType>> ruleMessagesByRoomRateInner = null;
            List<TravelClickMessages.AvailStatusMessageType> ruleMessages = null;
            TravelClickMessages.AvailStatusMessageType currentRuleMessageType = null;

            foreach (ExportPMSInfo ePBP in elementPMSByPeriod)
            {
                ruleMessagesByRoomRate.TryGetValue(ePBP.AvailStatusRoomRateKey, out ruleMessagesByRoomRateInner);
                if (ruleMessagesByRoomRateInner == null)
                {
                    ruleMessagesByRoomRateInner = new Dictionary<string, List<TravelClickMessages.AvailStatusMessageType>>();
                    ruleMessagesByRoomRate.Add(ePBP.AvailStatusRoomRateKey, ruleMessagesByRoomRateInner);
                }

                ruleMessagesByRoomRateInner.TryGetValue(ePBP.AvailStatusMessageKey, out ruleMessages);
                if (ruleMessages == null)
                {
                    ruleMessages = new List<TravelClickMessages.AvailStatusMessageType>();
                    ruleMessagesByRoomRateInner.Add(ePBP.AvailStatusMessageKey, ruleMessages);
                }

                #region airdate
                // The candidate is reset for each period. The closing concepts never search the
                // list, so each closing period always starts its own message.
                currentRuleMessageType = null;
                if ((EDataUpdateType.RPArriveMaxNights == exportConcept) || (EDataUpdateType.RPArriveMinNights == exportConcept) ||
                    (EDataUpdateType.RPMinNights == exportConcept) || (EDataUpdateType.RPMaxNights == exportConcept))
                {
                    // The search takes the first compatible message in the group's list. It
                    // compares neither the message's dates nor the period's dates, only its
                    // LengthsOfStay shape.
                    foreach (TravelClickMessages.AvailStatusMessageType availStatusMessageType in ruleMessages)
                    {
                        switch (exportConcept)
                        {
                            // Stay-through concepts accept a message with no LengthsOfStay or with
                            // ArrivalDateBased unspecified. A message made arrival-based by an
                            // earlier RPArriveMinNights or RPArriveMaxNights period is therefore
                            // skipped.
                            case EDataUpdateType.RPMinNights:
                            case EDataUpdateType.RPMaxNights:
                                // RPMinNights and RPMaxNights reuse the first message with no
                                // LengthsOfStay or with ArrivalDateBased unspecified (stay-through).
                                if (availStatusMessageType.LengthsOfStay == null || (availStatusMessageType.LengthsOfStay != null && !availStatusMessageType.LengthsOfStay.ArrivalDateBasedSpecified))
                                    currentRuleMessageType = availStatusMessageType;
                                break;
                            // Arrival concepts accept a message with no LengthsOfStay or one
                            // explicitly arrival-based. A message already used for stay-through
                            // LOS has ArrivalDateBasedSpecified false and is skipped.
                            case EDataUpdateType.RPArriveMinNights:
                            case EDataUpdateType.RPArriveMaxNights:
                                // The arrival concepts reuse the first message with no
                                // LengthsOfStay or with an arrival-based one.
                                if (availStatusMessageType.LengthsOfStay == null || (availStatusMessageType.LengthsOfStay != null && availStatusMessageType.LengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageType.LengthsOfStay.ArrivalDateBased))
                                    currentRuleMessageType = availStatusMessageType;
                                break;
                        }

                        if (currentRuleMessageType != null)
                            break;
                    }
                }
                // When nothing matched, a new all-days message for the period's dates, room and
                // rate is appended to the group.
                if (currentRuleMessageType == null)
                {
                    currentRuleMessageType = this.CreateGenericRuleMessageType(ePBP);
                    ruleMessages.Add(currentRuleMessageType);
                }

                switch (exportConcept)
                {
                    case EDataUpdateType.RPClosed:
                    case EDataUpdateType.RPArriveClosed:
                    case EDataUpdateType.RPDepartureClosed:
                        // A new RestrictionStatus replaces any earlier one on the message. Because
                        // closing concepts always create their own message, this never overwrites
                        // another concept's status.
                        currentRuleMessageType.RestrictionStatus = new TravelClickMessages.AvailStatusMessageTypeRestrictionStatus()
                        {
                            RestrictionSpecified = true,
                            StatusSpecified = true,
                        };

                        if (exportConcept == EDataUpdateType.RPClosed)
                        {
                            currentRuleMessageType.RestrictionStatus.Restriction = TravelClickMessages.AvailStatusMessageTypeRestrictionStatusRestriction.Master;
                            // Close is sent only when the flag is true. False or no value both
                            // send Open. The arrival and departure variants below follow the same
                            // rule.
                            currentRuleMessageType.RestrictionStatus.Status = (ePBP.Close.HasValue ? ePBP.Close.Value ? TravelClickMessages.AvailabilityStatusType.Close : TravelClickMessages.AvailabilityStatusType.Open : TravelClickMessages.AvailabilityStatusType.Open);
                        }
                        else
                        {
                            if (exportConcept == EDataUpdateType.RPArriveClosed)
                            {
                                currentRuleMessageType.RestrictionStatus.Restriction = TravelClickMessages.AvailStatusMessageTypeRestrictionStatusRestriction.Arrival;
                                currentRuleMessageType.RestrictionStatus.Status = (ePBP.CloseArrival.HasValue ? ePBP.CloseArrival.Value ? TravelClickMessages.AvailabilityStatusType.Close : TravelClickMessages.AvailabilityStatusType.Open : TravelClickMessages.AvailabilityStatusType.Open);
                            }
                            else
                            {
                                if (exportConcept == EDataUpdateType.RPDepartureClosed)
                                {
                                    currentRuleMessageType.RestrictionStatus.Restriction = TravelClickMessages.AvailStatusMessageTypeRestrictionStatusRestriction.Departure;
                                    currentRuleMessageType.RestrictionStatus.Status = (ePBP.CloseDeparture.HasValue ? ePBP.CloseDeparture.Value ? TravelClickMessages.AvailabilityStatusType.Close : TravelClickMessages.AvailabilityStatusType.Open : TravelClickMessages.AvailabilityStatusType.Open); ;
                                }
                            }
                        }
                        break;
                    case EDataUpdateType.RPArriveMinNights:
                    case EDataUpdateType.RPArriveMaxNights:
                    case EDataUpdateType.RPMinNights:
                    case EDataUpdateType.RPMaxNights:

                        #region conceptos LOS
                        // The first LOS concept on a message fixes its kind. Arrival concepts set
                        // ArrivalDateBased true with Specified true, and stay-through concepts
                        // leave Specified false, which the reuse search above relies on.
                        if (currentRuleMessageType.LengthsOfStay == null)
                        {
                            currentRuleMessageType.LengthsOfStay = new TravelClickMessages.LengthsOfStayType();
                            if (EDataUpdateType.RPArriveMaxNights == exportConcept ||
                                EDataUpdateType.RPArriveMinNights == exportConcept)
                            {
                                currentRuleMessageType.LengthsOfStay.ArrivalDateBasedSpecified = true;
                                currentRuleMessageType.LengthsOfStay.ArrivalDateBased = true;
                            }
                            else
                                currentRuleMessageType.LengthsOfStay.ArrivalDateBasedSpecified = false;
                        }

                        // The existing LOS items are copied into a list, the new item is added and
                        // the array is written back, so each period adds one item and keeps the
                        // earlier ones.
                        List<TravelClickMessages.LengthsOfStayTypeLengthOfStay> currentLsnList = new List<TravelClickMessages.LengthsOfStayTypeLengthOfStay>();
                        if (currentRuleMessageType.LengthsOfStay.LengthOfStay != null && currentRuleMessageType.LengthsOfStay.LengthOfStay.Any())
                            currentLsnList = currentRuleMessageType.LengthsOfStay.LengthOfStay.ToList();

                        var LengthsOfStayNew = new TravelClickMessages.LengthsOfStayTypeLengthOfStay()
                        {
                            TimeUnitSpecified = true,
                            MinMaxMessageTypeSpecified = true,
                            //Siempre en días
                            TimeUnit = TravelClickMessages.TimeUnitType.Day,
                        };

                        currentLsnList.Add(LengthsOfStayNew);
                        if (exportConcept == EDataUpdateType.RPArriveMinNights)
                        {
                            // No value or 1 becomes "1", and any other value is sent as is.
                            // ArrivalMinLOS 3 gives "3" with SetMinLOS.
                            LengthsOfStayNew.Time = (ePBP.ArrivalMinLOS.GetValueOrDefault(1) == 1) ? "1" : ePBP.ArrivalMinLOS.Value.ToString();
                            LengthsOfStayNew.MinMaxMessageType = TravelClickMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPMinNights)
                        {
                            // Same rule for stay-through MinLOS: no value or 1 gives "1",
                            // otherwise the value, sent as SetMinLOS.
                            LengthsOfStayNew.Time = (ePBP.MinLOS.GetValueOrDefault(1) == 1) ? "1" : ePBP.MinLOS.Value.ToString();
                            LengthsOfStayNew.MinMaxMessageType = TravelClickMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPArriveMaxNights)
                        {
                            // No value or the DEFAULTMAXLOS value becomes "0", and any other value
                            // is sent as its own number with SetMaxLOS.
                            LengthsOfStayNew.Time = (ePBP.ArrivalMaxLOS.GetValueOrDefault(DEFAULTMAXLOS) == DEFAULTMAXLOS) ? "0" : ePBP.ArrivalMaxLOS.Value.ToString();
                            LengthsOfStayNew.MinMaxMessageType = TravelClickMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS;
                        }

                        if (exportConcept == EDataUpdateType.RPMaxNights)
                        {
                            // Same rule for stay-through MaxLOS: DEFAULTMAXLOS or no value gives
                            // "0", otherwise the value.
                            LengthsOfStayNew.Time = (ePBP.MaxLOS.GetValueOrDefault(DEFAULTMAXLOS) == DEFAULTMAXLOS) ? "0" : ePBP.MaxLOS.Value.ToString();
                            LengthsOfStayNew.MinMaxMessageType = TravelClickMessages.LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS;
                        }
                        currentRuleMessageType.LengthsOfStay.LengthOfStay = currentLsnList.ToArray();
                        break;
                        #endregion conceptos LOS

                }
            }
            #endregion airdate
        }

        /// <summary>
        /// Construye la información del RateMessageType con los datos de precio
        /// </summary>
        /// <param name="chPMSInfo"></param>
        private TravelClickMessages.HotelRatePlanTypeRate CreateGenericRateMessageType(ExportPMSInfo chPMSInfo)
        {
            // Builds one rate entry for a period. It carries the one-guest and two-guest base
            // amounts plus an additional amount for each extra adult or extra child price. The
            // Price list must contain a RoomOccupancy entry for one guest, and TaxIncluded and
            // FixedTaxIncluded must both have values, because all three are read directly.
            var HotelRatePlanTypeRate = new TravelClickMessages.HotelRatePlanTypeRate();

            // Dates are formatted with InvariantCulture so that the server culture cannot change
            // the yyyy-MM-dd text.
            HotelRatePlanTypeRate.Start = chPMSInfo.FromDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            HotelRatePlanTypeRate.End = chPMSInfo.ToDate.Value.Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            HotelRatePlanTypeRate.CurrencyCode = chPMSInfo.Currency;
            HotelRatePlanTypeRate.InvTypeCode = chPMSInfo.Room;
            // All seven weekday flags are set because BuilParticularMessage has already split
            // records into runs that apply on every day.
            HotelRatePlanTypeRate.SunSpecified = true;
            HotelRatePlanTypeRate.Sun = true;
            HotelRatePlanTypeRate.MonSpecified = true;
            HotelRatePlanTypeRate.Mon = true;
            HotelRatePlanTypeRate.TueSpecified = true;
            HotelRatePlanTypeRate.Tue = true;
            HotelRatePlanTypeRate.WedsSpecified = true;
            HotelRatePlanTypeRate.Weds = true;
            HotelRatePlanTypeRate.ThurSpecified = true;
            HotelRatePlanTypeRate.Thur = true;
            HotelRatePlanTypeRate.FriSpecified = true;
            HotelRatePlanTypeRate.Fri = true;
            HotelRatePlanTypeRate.SatSpecified = true;
            HotelRatePlanTypeRate.Sat = true;
            HotelRatePlanTypeRate.UnitMultiplier = "1";
            HotelRatePlanTypeRate.RateTimeUnitSpecified = true;
            HotelRatePlanTypeRate.RateTimeUnit = TravelClickMessages.TimeUnitType.Day;
            // The array always has two slots, filled below with the one-guest and two-guest
            // amounts.
            HotelRatePlanTypeRate.BaseByGuestAmts = new TravelClickMessages.RateUploadTypeBaseByGuestAmt[2];

            // FirstOrDefault returns null when no one-guest room price exists, and the amount
            // calculation below then throws NullReferenceException.
            OccupancyPrice basicOccupancyPrice = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.RoomOccupancy && x.OcupancyCount == 1);
            HotelRatePlanTypeRate.BaseByGuestAmts[0] = new TravelClickMessages.RateUploadTypeBaseByGuestAmt
            {
                AgeQualifyingCode = this.ADULTCODE,
                NumberOfGuests = "1",
            };
            HotelRatePlanTypeRate.BaseByGuestAmts[0].AmountBeforeTaxSpecified = true;
            // With Price 110, PriceBeforeTax 100 and FixedTax 2, tax and fixed tax both included
            // gives 112, only tax included gives 110, only fixed tax gives 102, and neither gives
            // 100.
            HotelRatePlanTypeRate.BaseByGuestAmts[0].AmountBeforeTax =
                            chPMSInfo.TaxIncluded.Value ?
                            chPMSInfo.FixedTaxIncluded.Value ?
                            basicOccupancyPrice.Price + basicOccupancyPrice.FixedTax :
                            basicOccupancyPrice.Price :
                            chPMSInfo.FixedTaxIncluded.Value ?
                            basicOccupancyPrice.PriceBeforeTax + basicOccupancyPrice.FixedTax :
                            basicOccupancyPrice.PriceBeforeTax;

            // The two-guest amount uses the two-guest price only when one exists with Price above
            // 0. Otherwise the one-guest price is reused, so both slots carry the same amount.
            var value = chPMSInfo.Price.FirstOrDefault(x => x.OcupancyType == EOcupancyType.RoomOccupancy && x.OcupancyCount == 2 && x.Price > 0);
            if (value != null)
            {
                basicOccupancyPrice = value;
            }

            //Precio habitacion 2 ocupantes
            HotelRatePlanTypeRate.BaseByGuestAmts[1] = new TravelClickMessages.RateUploadTypeBaseByGuestAmt
            {
                AgeQualifyingCode = this.ADULTCODE,
                NumberOfGuests = "2",
            };
            HotelRatePlanTypeRate.BaseByGuestAmts[1].AmountBeforeTaxSpecified = true;
            HotelRatePlanTypeRate.BaseByGuestAmts[1].AmountBeforeTax =
                            chPMSInfo.TaxIncluded.Value ?
                            chPMSInfo.FixedTaxIncluded.Value ?
                            basicOccupancyPrice.Price + basicOccupancyPrice.FixedTax :
                            basicOccupancyPrice.Price :
                            chPMSInfo.FixedTaxIncluded.Value ?
                            basicOccupancyPrice.PriceBeforeTax + basicOccupancyPrice.FixedTax :
                            basicOccupancyPrice.PriceBeforeTax;

            List<TravelClickMessages.RateUploadTypeAdditionalGuestAmount> additionalGuestAmounts = new List<TravelClickMessages.RateUploadTypeAdditionalGuestAmount>();
            TravelClickMessages.RateUploadTypeAdditionalGuestAmount additionalGuest;
            // Every ExtraAdult or ExtraChild price adds one additional amount, worked out with the
            // same four-way tax rule, and duplicates are not merged.
            foreach (OccupancyPrice addOccupancyPrice in chPMSInfo.Price.Where(x => x.OcupancyType == EOcupancyType.ExtraAdult || x.OcupancyType == EOcupancyType.ExtraChild))
            {
                additionalGuest = new TravelClickMessages.RateUploadTypeAdditionalGuestAmount();
                additionalGuestAmounts.Add(additionalGuest);

                additionalGuest.AmountSpecified = true;
                additionalGuest.Amount = chPMSInfo.TaxIncluded.Value ?
                                         chPMSInfo.FixedTaxIncluded.Value ?
                                         addOccupancyPrice.Price + addOccupancyPrice.FixedTax :
                                         addOccupancyPrice.Price :
                                         chPMSInfo.FixedTaxIncluded.Value ?
                                         addOccupancyPrice.PriceBeforeTax + addOccupancyPrice.FixedTax :
                                         addOccupancyPrice.PriceBeforeTax;
                additionalGuest.AgeQualifyingCode = (addOccupancyPrice.OcupancyType == EOcupancyType.ExtraAdult) ? this.ADULTCODE : this.CHILDCODE;
            }


            // AdditionalGuestAmounts is left unset rather than set to an empty array when no
            // extra-guest prices exist.
            if (additionalGuestAmounts.Any())
                HotelRatePlanTypeRate.AdditionalGuestAmounts = additionalGuestAmounts.ToArray();


            return HotelRatePlanTypeRate;


        }

        /// <summary>
        /// Construye la información inicial para una AvailStatusMessageType a partir de la rulePMSInfo recibida
        /// </summary>
        /// <param name="chPMSInfo"></param>
        private TravelClickMessages.AvailStatusMessageType CreateGenericRuleMessageType(ExportPMSInfo chPMSInfo)
        {
            // Builds the skeleton of a restriction message for one period. Dates drop the time
            // part, room and rate codes are set only when non-empty, and all weekdays are on.
            // Status and LOS items are added afterwards by AnalyzeIncludeOnRestrictionsMessage.
            TravelClickMessages.AvailStatusMessageType ruleMessages = new TravelClickMessages.AvailStatusMessageType();
            ruleMessages.StatusApplicationControl = new TravelClickMessages.StatusApplicationControlType();
            ruleMessages.StatusApplicationControl.Start = chPMSInfo.FromDate.Value.Date;
            ruleMessages.StatusApplicationControl.End = chPMSInfo.ToDate.Value.Date;
            if (!string.IsNullOrEmpty(chPMSInfo.Room))
                ruleMessages.StatusApplicationControl.InvTypeCode = chPMSInfo.Room;
            // An empty rate leaves RatePlanCode unset, so the message applies at room level.
            if (!string.IsNullOrEmpty(chPMSInfo.Rate))
                ruleMessages.StatusApplicationControl.RatePlanCode = chPMSInfo.Rate;
            // Every weekday is enabled because the day runs reaching here are already all-days
            // ranges.
            ruleMessages.StatusApplicationControl.SunSpecified = true;
            ruleMessages.StatusApplicationControl.Sun = true;
            ruleMessages.StatusApplicationControl.MonSpecified = true;
            ruleMessages.StatusApplicationControl.Mon = true;
            ruleMessages.StatusApplicationControl.TueSpecified = true;
            ruleMessages.StatusApplicationControl.Tue = true;
            ruleMessages.StatusApplicationControl.WedsSpecified = true;
            ruleMessages.StatusApplicationControl.Weds = true;
            ruleMessages.StatusApplicationControl.ThurSpecified = true;
            ruleMessages.StatusApplicationControl.Thur = true;
            ruleMessages.StatusApplicationControl.FriSpecified = true;
            ruleMessages.StatusApplicationControl.Fri = true;
            ruleMessages.StatusApplicationControl.SatSpecified = true;
            ruleMessages.StatusApplicationControl.Sat = true;

            return ruleMessages;
        }

        /// <summary>
        /// Crea el mensaje OTA_HotelAvailNotifRQ básico para exportar las reglas
        /// </summary>
        /// <returns></returns>        
        protected TravelClickMessages.OTA_HotelAvailNotifRQ CreateRestrictionsMessage(out Guid channelMessageId)
        {
            // Each call gets a new Guid. Its ToHex text is used both as EchoToken and as
            // TransactionIdentifier, and unlike the inventory message only the hotel code is set.
            channelMessageId = Guid.NewGuid();
            TravelClickMessages.OTA_HotelAvailNotifRQ restrictionMessage = new TravelClickMessages.OTA_HotelAvailNotifRQ();
            restrictionMessage.Version = (decimal)1.001;
            restrictionMessage.TargetSpecified = true;
            restrictionMessage.Target = TravelClickMessages.OTA_HotelAvailNotifRQTarget.Item1;
            restrictionMessage.EchoToken = channelMessageId.ToHex();
            restrictionMessage.TransactionIdentifier = channelMessageId.ToHex();
            restrictionMessage.MessageContentCode = "3";
            restrictionMessage.AvailStatusMessages = new TravelClickMessages.OTA_HotelAvailNotifRQAvailStatusMessages();
            restrictionMessage.AvailStatusMessages.HotelCode = _hotel.ChannelHotelCode;
            
            return restrictionMessage;
        }

        /// <summary>
        /// Crea el mensaje OTA_HotelRatePlanNotifRQ básico para exportar los datos de precios
        /// </summary>
        /// <returns></returns>        
        protected TravelClickMessages.OTA_HotelRatePlanNotifRQ CreatePricesMessage(string ratePlanCode, out Guid channelMessageId)
        {
            // Builds a rate-plan message for one rate plan code. SendParticularData passes the
            // outer key of its rate grouping, and the message holds exactly one RatePlan whose
            // Rates array is filled later.
            channelMessageId = Guid.NewGuid();
            TravelClickMessages.OTA_HotelRatePlanNotifRQ rateMessage = new TravelClickMessages.OTA_HotelRatePlanNotifRQ();
            rateMessage.Version = (decimal)1.001;
            rateMessage.TargetSpecified = true;
            rateMessage.MessageContentCode = "8";
            rateMessage.Target = TravelClickMessages.OTA_HotelRatePlanNotifRQTarget.Item1;
            rateMessage.EchoToken = channelMessageId.ToHex();
            rateMessage.RatePlans = new TravelClickMessages.OTA_HotelRatePlanNotifRQRatePlans();
            rateMessage.RatePlans.HotelCode = _hotel.ChannelHotelCode;
            rateMessage.RatePlans.RatePlan = new TravelClickMessages.HotelRatePlanType[1];
            rateMessage.RatePlans.RatePlan[0] = new TravelClickMessages.HotelRatePlanType();
            rateMessage.RatePlans.RatePlan[0].RatePlanNotifTypeSpecified = true;
            rateMessage.RatePlans.RatePlan[0].RatePlanNotifType = TravelClickMessages.HotelRatePlanTypeRatePlanNotifType.Overlay;
            rateMessage.RatePlans.RatePlan[0].RatePlanCode = ratePlanCode;
            rateMessage.RatePlans.RatePlan[0].RatePlanCategory = "RACK";
            // The window runs from the current UTC date to DaysToExport days later. With
            // DaysToExport 30, End is the UTC date 30 days after Start, both formatted as
            // yyyy-MM-dd.
            rateMessage.RatePlans.RatePlan[0].Start = DateTime.UtcNow.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            rateMessage.RatePlans.RatePlan[0].End = DateTime.UtcNow.AddDays(_hotel.DaysToExport).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

            rateMessage.RatePlans.RatePlan[0].RatePlanStatusTypeSpecified = true;
            rateMessage.RatePlans.RatePlan[0].RatePlanStatusType = TravelClickMessages.HotelRatePlanTypeRatePlanStatusType.Complete;

            return rateMessage;
        }

        /// <summary>
        /// Establece el estado Process de la PMSInfo a realizar tras la exportación de la información particular
        /// </summary>
        protected override void SetSendProcessState()
        {
            // After the particular data is sent, the request is reported with status
            // SendToChannel.
            this.InformedRequestStatus = EExportRequestStatus.SendToChannel;
        }

        /// <summary>
        /// Envía el resultado al mail asociado al cliente
        /// </summary>
        protected override void SendExportResultMail()
        {
            base.SendExportResultMail();
        }

        /// <summary>
        /// Actualiza los datos exportados en PMS y CH
        /// </summary>
        protected override void UpdateExportedData()
        {
            // FillExportMessageInformation must run first so that ExportMessageInformation is
            // complete before ManagePMSExportedData persists the channel messages recorded during
            // sending.
            CommonTraceLog.GeneralLog.TraceVerbose("Entro al UpdateExportedData");
            this.FillExportMessageInformation();
            ManagePMSExportedData manPmsExpData = new ManagePMSExportedData();
            manPmsExpData.UpdateChannelMessageExportedData(ExportMessageInformation);
        }

        /// <summary>
        /// Incluye en RateMessages la periodificación de los datos generales del precio
        /// </summary>
        /// <param name="elementPMSByPeriod"></param>
        /// <param name="rateMessagesByRoomRate"></param>
        /// <param name="exportConcept"></param>
        private void AnalyzeIncludeOnRateMessage(List<ExportPMSInfo> elementPMSByPeriod, Dictionary<string, Dictionary<string, List<TravelClickMessages.HotelRatePlanTypeRate>>> rateMessagesByRoomRate, EDataUpdateType exportConcept)
        {
            // Adds one rate entry per period with no reuse, grouped by AvailStatusRateKey and then
            // AvailStatusMessageKey. Two periods under the same keys produce two Rate elements in
            // the same message.
            Dictionary<string, List<TravelClickMessages.HotelRatePlanTypeRate>> rateMessagesByRoomRateInner = null;
            List<TravelClickMessages.HotelRatePlanTypeRate> rateMessages = null;
            TravelClickMessages.HotelRatePlanTypeRate hotelRatePlanTypeRate = null;

            foreach (ExportPMSInfo ePBP in elementPMSByPeriod)
            {
                // The outer key matters later. SendParticularData passes it to CreatePricesMessage
                // as the RatePlanCode of the posted message.
                rateMessagesByRoomRate.TryGetValue(ePBP.AvailStatusRateKey, out rateMessagesByRoomRateInner);
                if (rateMessagesByRoomRateInner == null)
                {
                    rateMessagesByRoomRateInner = new Dictionary<string, List<TravelClickMessages.HotelRatePlanTypeRate>>();
                    rateMessagesByRoomRate.Add(ePBP.AvailStatusRateKey, rateMessagesByRoomRateInner);
                }

                rateMessagesByRoomRateInner.TryGetValue(ePBP.AvailStatusMessageKey, out rateMessages);
                if (rateMessages == null)
                {
                    rateMessages = new List<TravelClickMessages.HotelRatePlanTypeRate>();
                    rateMessagesByRoomRateInner.Add(ePBP.AvailStatusMessageKey, rateMessages);
                }

                hotelRatePlanTypeRate = CreateGenericRateMessageType(ePBP);
                rateMessages.Add(hotelRatePlanTypeRate);

            }
        }


        /// <summary>
        /// Envía a canal el contenido de cada una de las variables de exportación generadas
        /// </summary>
        /// <param name="error"></param>
        /// <param name="externalResponse">Si el canal ha respondido a todos los mensajes enviados</param>
        /// <returns></returns>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            // Builds every message group and posts it. Availability goes first. Restrictions go
            // only if availability got a typed reply, and prices go whatever the earlier groups
            // did. Each group stops at its first post that fails or gets no typed reply. error and
            // resCode hold the outcome of the last post made.
            externalResponse = true;
            error = string.Empty;
            ECode resCode = ECode.None;
            object responseMsg = null;

            List<ExportPMSInfo> chPMSInfoByPeriod = null;
            Dictionary<string, Dictionary<string, List<TravelClickMessages.AvailStatusMessageType>>> restrictionMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<TravelClickMessages.AvailStatusMessageType>>>(); 
            Dictionary<string, Dictionary<string, List<TravelClickMessages.HotelRatePlanTypeRate>>> ratesMessagesByRoomRate = new Dictionary<string, Dictionary<string, List<TravelClickMessages.HotelRatePlanTypeRate>>>();
            Dictionary<string, Dictionary<string, List<TravelClickMessages.BaseInvCountType>>> availStatusMessagesByRoom = new Dictionary<string, Dictionary<string, List<TravelClickMessages.BaseInvCountType>>>();

            Guid channelMessageId;
            object messageRequest = null;

            #region Precios
            // Price days come from the by-rate dictionary, one day dictionary per room. Only days
            // whose Price list is non-empty go to period grouping.
            if (_exportPMSDataByRate != null && _exportPMSDataByRate.Any())
            {
                foreach (ExportData exp in _exportPMSDataByRate.Values)
                {
                    if (exp.RoomRateData != null && exp.RoomRateData.Values.Any())
                    {
                        foreach (Dictionary<DateTime, ExportPMSInfo> exportPMS in exp.RoomRateData.Values)
                        {
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.Price != null && x.Price.Any()).ToList(),
                                                                                        null,
                                                                                        EDataUpdateType.RPRates);
                            this.AnalyzeIncludeOnRateMessage(chPMSInfoByPeriod, ratesMessagesByRoomRate, EDataUpdateType.RPRates);
                        }
                    }
                }
            }
            #endregion Precios

            #region demás datos exportables
            // For each room, availability is read only from RoomData. Restrictions are read only
            // from RoomRateData and RoomRateRegimenData, so RoomData contributes inventory alone.
            if (_exportPMSDataByRoom != null && _exportPMSDataByRoom.Any())
            {
                foreach (ExportData exp in _exportPMSDataByRoom.Values)
                {
                    // Days without an availability value are left out, and a room with none skips
                    // the inventory step.
                    if (exp.RoomData != null && exp.RoomData.Values.Any(x=> x.Availability.HasValue))
                    {
                        chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exp.RoomData.Values.Where(x=> x.Availability.HasValue).ToList(), null, EDataUpdateType.RTInventory);
                        this.IncludeAvailabilityPeriods(chPMSInfoByPeriod, availStatusMessagesByRoom);
                    }

                    if ((exp.RoomRateData != null && exp.RoomRateData.Values.Any()) || (exp.RoomRateRegimenData != null && exp.RoomRateRegimenData.Values.Any()))
                    {
                        // Rate-level day dictionaries and the flattened meal-plan day dictionaries
                        // are processed together. Each one is handled on its own, and they only
                        // meet later in the shared grouping dictionary.
                        IEnumerable<Dictionary<DateTime, ExportPMSInfo>> exportPMSList = exp.RoomRateData != null ? exp.RoomRateData.Values : Enumerable.Empty<Dictionary<DateTime, ExportPMSInfo>>();
                        if (exp.RoomRateRegimenData != null)
                            exportPMSList = exportPMSList.Concat(exp.RoomRateRegimenData.Values.SelectMany(x => x.Values));
                        foreach (Dictionary<DateTime, ExportPMSInfo> exportPMS in exportPMSList)
                        {
                            #region Restricciones
                            // The seven concepts run in a fixed order: the three closing flags,
                            // then arrival Max, arrival Min, stay-through Max and stay-through
                            // Min. Reordering them changes which rule messages the LOS items are
                            // attached to.
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.Close.HasValue).ToList(),
                                                                                         null,
                                                                                         EDataUpdateType.RPClosed);
                            this.AnalyzeIncludeOnRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPClosed);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.CloseArrival.HasValue).ToList(),
                                                                                        null,
                                                                                        EDataUpdateType.RPArriveClosed);
                            this.AnalyzeIncludeOnRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPArriveClosed);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.CloseDeparture.HasValue).ToList(),
                                                                                        null,
                                                                                        EDataUpdateType.RPDepartureClosed);
                            this.AnalyzeIncludeOnRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPDepartureClosed);

                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.ArrivalMaxLOS.HasValue).ToList(),
                                                                                        null,
                                                                                        EDataUpdateType.RPArriveMaxNights);
                            this.AnalyzeIncludeOnRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPArriveMaxNights);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.ArrivalMinLOS.HasValue).ToList(),
                                                                                        null,
                                                                                        EDataUpdateType.RPArriveMinNights);
                            this.AnalyzeIncludeOnRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPArriveMinNights);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.MaxLOS.HasValue).ToList(),
                                                                                        null,
                                                                                        EDataUpdateType.RPMaxNights);
                            this.AnalyzeIncludeOnRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPMaxNights);
                            chPMSInfoByPeriod = this.GetExportPMSInfoByPeriod(exportPMS.Values.Where(x => x.MinLOS.HasValue).ToList(),
                                                                                        null,
                                                                                        EDataUpdateType.RPMinNights);
                            this.AnalyzeIncludeOnRestrictionsMessage(chPMSInfoByPeriod, restrictionMessagesByRoomRate, EDataUpdateType.RPMinNights);
                            #endregion Restricciones
                        }
                    }
                }
            }

            #endregion demás datos exportables

            #region Envío mensajes
            // These flags stay true when a group has nothing to send, so an empty group does not
            // make the final result fail.
            bool res = true;
            bool externalAvailResponse = true;
            TravelClickMessages.OTA_HotelInvCountNotifRS repAvailDataMsg = null;
            #region Availability exportación a canal
            // El Availability debe ser independiente del Restricciones y Prices mandaremos Availability siempre que este relleno
            if (availStatusMessagesByRoom.Values != null && availStatusMessagesByRoom.Values.Any(x=> x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de disponibilidad, a enviar ");
                List<AvailabilityMessageInformation> roomInformation = new List<AvailabilityMessageInformation>();
                AvailabilityMessageInformation auxAvailabilityMessageInformation = null;

                // One OTA_HotelInvCountNotifRQ is built per outer grouping key that has at least
                // one entry.
                foreach (Dictionary<string, List<TravelClickMessages.BaseInvCountType>> availPMSByRoomRate in availStatusMessagesByRoom.Values.Where(x => x.Any()))
                {
                    auxAvailabilityMessageInformation = new AvailabilityMessageInformation();
                    //1.- Generamos la información del mensaje
                    auxAvailabilityMessageInformation.AvailabilityMessage = CreateAvailabilityMessage(out channelMessageId);
                    // Each message record starts in state Fail and changes to SendToChannel only
                    // after a typed reply.
                    auxAvailabilityMessageInformation.AvailabilityChannelMessage = new ExternalChannel.Data.ChannelMessage()
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier = ((TravelClickMessages.OTA_HotelInvCountNotifRQ)auxAvailabilityMessageInformation.AvailabilityMessage).EchoToken,
                        ExportState = EChannelExportState.Fail
                    };
                    // Inventory records are added to MessagesIncluded when the message is built,
                    // so messages that are never posted because an earlier post failed are still
                    // recorded, as Fail.
                    ExportMessageInformation.MessagesIncluded.Add(auxAvailabilityMessageInformation.AvailabilityChannelMessage);
                    roomInformation.Add(auxAvailabilityMessageInformation);

                    //2.- Parte mensaje particular, rellenamos el mismo hacia el canal asociado
                    List<TravelClickMessages.BaseInvCountType> lstBaseInvCountType = new List<TravelClickMessages.BaseInvCountType>();
                    foreach (List<TravelClickMessages.BaseInvCountType> availStatusMessage in availPMSByRoomRate.Values.Where(x => x.Any()))
                    {
                        lstBaseInvCountType.AddRange(availStatusMessage);
                    }
                    ((TravelClickMessages.OTA_HotelInvCountNotifRQ)auxAvailabilityMessageInformation.AvailabilityMessage).Inventories.Inventory = lstBaseInvCountType.ToArray();
                }

                int roomInfoInd = 0;
                messageRequest = null;
                // Posts stop after the first false result from HTTPPost or the first reply that is
                // not an OTA_HotelInvCountNotifRS.
                while (res && externalAvailResponse && roomInfoInd < roomInformation.Count)
                {
                    repAvailDataMsg = null;

                    messageRequest = roomInformation[roomInfoInd].AvailabilityMessage;
                    roomInformation[roomInfoInd].AvailabilityChannelMessage.ExportDateUtc = DateTime.UtcNow;

                    // EPostType.AvailRateUpdateRQ makes SerializeObject and DeserializeObject use
                    // the inventory request and reply types.
                    res = this.HTTPPost(UrlTravelClickSendExport, ExternalTimeOut, messageRequest, ChannelComunicationBase.EPostType.AvailRateUpdateRQ, out responseMsg, out error, out resCode); 
                    if (responseMsg != null)
                        repAvailDataMsg = responseMsg as TravelClickMessages.OTA_HotelInvCountNotifRS;

                    // A null reply, or one of another type, sets externalAvailResponse false. That
                    // stops this loop and also keeps the restriction group from being sent.
                    externalAvailResponse = repAvailDataMsg != null;
                    if (externalAvailResponse)
                        roomInformation[roomInfoInd].AvailabilityChannelMessage.ExportState = EChannelExportState.SendToChannel;

                    roomInfoInd++;
                }
            }
            #endregion Availability exportación a canal

            // restrictionSent and the response flag start true so that a skipped group counts as
            // success in the final result.
            bool restrictionSent = true;
            bool externalRestrictionResponse = true;
            TravelClickMessages.OTA_HotelAvailNotifRS repRestrictionsMsg = null;
            #region Exportación a canal Restrictions
            //Solo mandaremos información de restricciones si el canal ha respondido al envio de Availability

            if (externalAvailResponse && restrictionMessagesByRoomRate.Values != null && restrictionMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de  restricciones");

                // One OTA_HotelAvailNotifRQ per outer grouping key, containing all of that key's
                // rule messages in insertion order.
                List<RestrictionMessageInformation> roomInformation = new List<RestrictionMessageInformation>();
                RestrictionMessageInformation auxRestrictionMessageInformation = null;

                foreach (Dictionary<string, List<TravelClickMessages.AvailStatusMessageType>> restrictionRoom in restrictionMessagesByRoomRate.Values.Where(x => x.Any()))
                {
                    auxRestrictionMessageInformation = new RestrictionMessageInformation();
                    //1.- Generamos la información del mensaje
                    auxRestrictionMessageInformation.RestrictionMessage = CreateRestrictionsMessage(out channelMessageId);
                    auxRestrictionMessageInformation.RestrictionChannelMessage = new ExternalChannel.Data.ChannelMessage()
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier = ((TravelClickMessages.OTA_HotelAvailNotifRQ)auxRestrictionMessageInformation.RestrictionMessage).EchoToken,
                        ExportState = EChannelExportState.Fail
                    };
                    roomInformation.Add(auxRestrictionMessageInformation);
                    //2.- Parte mensaje particular, rellenamos el mismo hacia el canal asociado
                    List<TravelClickMessages.AvailStatusMessageType> lstAvailStatusMessageType = new List<TravelClickMessages.AvailStatusMessageType>();
                    foreach (List<TravelClickMessages.AvailStatusMessageType> ruleMessages in restrictionRoom.Values.Where(x => x.Any()))
                    {
                        lstAvailStatusMessageType.AddRange(ruleMessages);
                    }

                    ((TravelClickMessages.OTA_HotelAvailNotifRQ)auxRestrictionMessageInformation.RestrictionMessage).AvailStatusMessages.AvailStatusMessage = lstAvailStatusMessageType.ToArray();
                }

                int roomInfoInd = 0;
                messageRequest = null;
                // Same stop rules as the inventory loop. The loop also never starts when
                // availability had no typed reply.
                while (restrictionSent && externalRestrictionResponse && roomInfoInd < roomInformation.Count)
                {
                    repRestrictionsMsg = null;

                    messageRequest = roomInformation[roomInfoInd].RestrictionMessage;
                    roomInformation[roomInfoInd].RestrictionChannelMessage.ExportDateUtc = DateTime.UtcNow;
                    // Unlike inventory messages, restriction records are added to MessagesIncluded
                    // only when actually posted.
                    ExportMessageInformation.MessagesIncluded.Add(roomInformation[roomInfoInd].RestrictionChannelMessage);


                    restrictionSent = this.HTTPPost(UrlTravelClickSendExport, ExternalTimeOut, messageRequest, ChannelComunicationBase.EPostType.RestrictionsUpdateRQ, out responseMsg, out error, out resCode);
                    if (responseMsg != null)
                        repRestrictionsMsg = responseMsg as TravelClickMessages.OTA_HotelAvailNotifRS;

                    externalRestrictionResponse = repRestrictionsMsg != null;
                    if (externalRestrictionResponse)
                        roomInformation[roomInfoInd].RestrictionChannelMessage.ExportState = EChannelExportState.SendToChannel;

                    roomInfoInd++;
                }
            }
            #endregion Exportación a canal datos exportables

            bool rateSent = true;
            bool extenalRateResponse = true;
            TravelClickMessages.OTA_HotelRatePlanNotifRS repRatesMsg = null;
            #region Exportación a canal Prices
            // The price group does not depend on the earlier groups' results and is attempted
            // whenever rate entries exist.
            if (ratesMessagesByRoomRate.Values != null && ratesMessagesByRoomRate.Values.Any(x => x.Any()))
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Hay datos de  precios");
                List<PriceMessageInformation> roomInformation = new List<PriceMessageInformation>();
                PriceMessageInformation auxPriceMessageInformation = null;

                foreach (KeyValuePair<string, Dictionary<string, List<TravelClickMessages.HotelRatePlanTypeRate>>> priceRoom in ratesMessagesByRoomRate.Where(y=> y.Value.Any(x=> x.Value.Any())))
                {
                    // The grouping key passed to CreatePricesMessage becomes the RatePlanCode, and
                    // all of that key's Rate entries go into RatePlan[0].Rates.
                    auxPriceMessageInformation = new PriceMessageInformation();
                    //1.- Generamos la información del mensaje
                    auxPriceMessageInformation.PriceMessage = CreatePricesMessage(priceRoom.Key, out channelMessageId);
                    auxPriceMessageInformation.PriceChannelMessage = new ExternalChannel.Data.ChannelMessage()
                    {
                        ChannelMessageId = channelMessageId,
                        ExportDateUtc = DateTime.UtcNow,
                        MessageIdentifier = ((TravelClickMessages.OTA_HotelRatePlanNotifRQ)auxPriceMessageInformation.PriceMessage).EchoToken,
                        ExportState = EChannelExportState.Fail
                    };
                    roomInformation.Add(auxPriceMessageInformation);

                    //2.- Parte mensaje particular, rellenamos el mismo hacia el canal asociado
                    List<TravelClickMessages.HotelRatePlanTypeRate> lstHotelRatePlanTypeRate = new List<TravelClickMessages.HotelRatePlanTypeRate>();
                    foreach (List<TravelClickMessages.HotelRatePlanTypeRate> rateMessages in priceRoom.Value.Values.Where(x => x.Any()))
                    {
                        lstHotelRatePlanTypeRate.AddRange(rateMessages);
                    }
                    ((TravelClickMessages.OTA_HotelRatePlanNotifRQ)auxPriceMessageInformation.PriceMessage).RatePlans.RatePlan[0].Rates = lstHotelRatePlanTypeRate.ToArray();
                }

                int roomInfoInd = 0;
                messageRequest = null;
                // Stops at the first failed post or the first reply that is not an
                // OTA_HotelRatePlanNotifRS. Price records are added to MessagesIncluded only when
                // posted.
                while (rateSent && extenalRateResponse && roomInfoInd < roomInformation.Count)
                {
                    repRatesMsg = null;

                    messageRequest = roomInformation[roomInfoInd].PriceMessage;
                    roomInformation[roomInfoInd].PriceChannelMessage.ExportDateUtc = DateTime.UtcNow;
                    ExportMessageInformation.MessagesIncluded.Add(roomInformation[roomInfoInd].PriceChannelMessage);
                    rateSent = this.HTTPPost(UrlTravelClickSendExport, ExternalTimeOut, messageRequest, ChannelComunicationBase.EPostType.RateUpdateRQ, out responseMsg, out error, out resCode);

                    if (responseMsg != null)
                        repRatesMsg = responseMsg as TravelClickMessages.OTA_HotelRatePlanNotifRS;

                    extenalRateResponse = repRatesMsg != null;
                    if (extenalRateResponse)
                        roomInformation[roomInfoInd].PriceChannelMessage.ExportState = EChannelExportState.SendToChannel;

                    roomInfoInd++;
                }
            }
            #endregion Exportación a canal datos exportables
            #endregion Envío mensajes
            // externalResponse is true only if every group that ran got typed replies. For
            // example, a successful inventory post with a null reply makes it false and skips
            // restrictions, even though prices may still be sent.
            externalResponse = externalAvailResponse && externalRestrictionResponse && extenalRateResponse;
            // The return value reflects only whether every attempted HTTPPost returned true,
            // separately from whether the replies were understood.
            bool resOp = (res && restrictionSent && rateSent);

            return resOp;
        }

        /// <summary>
        /// Busca la información para el proceso de exportación según el channel.
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            // The data search for this channel is delegated entirely to FindAlmeVoDataToExport.
            FindAlmeVoDataToExport();
        }

        #endregion Metodos

    }
}
