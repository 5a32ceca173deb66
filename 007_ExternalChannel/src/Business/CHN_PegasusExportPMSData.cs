/*
 * Sends one hotel's availability, restrictions and prices to an external channel as OTA
 * notification requests inside an HTNG SOAP envelope. It does this by overriding hooks of
 * ExportPMSDataBase. BuilParticularMessage turns each PMSDataInfo row into AvailStatusMessageType
 * or RateAmountMessageType entries in DataToExport, and parks closing and length-of-stay rows in
 * two dictionaries keyed by CompareAvailStatusApplication. AnalyzeRestrictions later merges those
 * rows into availability messages with the same key, looked up through _gralAvailabilityMessages.
 * SendParticularData then groups all queued messages into requests (room and rate plan for
 * availability, rate plan alone for prices) and posts them one by one through HTTPPost, which uses
 * SerializeObject and DeserializeObject here. The three dictionaries are instance state that
 * BuilParticularMessage must have filled before the send methods read them.
 */
namespace ExternalChannel.Business
{
    using ExternalChannel;
    using ExternalChannel.CHNExceptions;
    using ExternalChannel.Data;
    using PegasusMessages;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using ExternalChannelsCommon;
    using WSCloud = WSCloudSupport.WSAlmeVoCloud;

    /// <summary>
    /// The static settings below are shared by every instance in the process. The constructor
    /// copies the endpoint, timeouts and retry count into per-instance values, while the
    /// credentials and system id are read again each time a request is serialized.
    /// </summary>
    public class CHN_PegasusExportPMSData : ExportPMSDataBase
    {
        #region Constants

        protected const string SYSTEMID = "ALMEVO";
        /// <summary>
        /// Written as AgeQualifyingCode on every adult guest count, on every adult base amount and
        /// on the extra-adult additional amount. childCode is used for the single child guest count
        /// and for the child additional amount.
        /// </summary>
        protected const string adultCode = "10";
        protected const string childCode = "8";
        /// <summary>
        /// Sent as the RequestorID ID inside the single POS source that both send methods attach to
        /// every request, paired with SOURCEREQUESTORIDTYPE as its type.
        /// </summary>
        protected const string SOURCEREQUESTORIDID = "ALMEVO";
        /// <summary>
        /// Type written on the UniqueID that BuildAvailabilityMessage attaches to each status
        /// message. The ID of that UniqueID repeats the message's LocatorID.
        /// </summary>
        protected const string UNIQUEIDTYPE = "16";
        /// <summary>
        /// Dictionary key used when grouping availability messages that have no rate plan code.
        /// Such messages are sent in their own request, apart from any request for a real rate plan
        /// under the same room.
        /// </summary>
        private const string EMPTYRATE = "&&&&&";

        #endregion

        #region Attributes
        /// <summary>
        /// Availability status messages keyed by the string from CompareAvailStatusApplication.
        /// AnalyzeRestrictions uses the same key to set closures and length-of-stay limits on a
        /// message already built for that room, rate plan, weekday mask, PMS codes and date range.
        /// A separate message is created only when no free one exists for the key.
        /// </summary>
        protected Dictionary<string, List<AvailStatusMessageType>> _gralAvailabilityMessages = new Dictionary<string, List<AvailStatusMessageType>>();
        /// <summary>
        /// Stay-based and arrival-based minimum and maximum night rows, grouped by the row-only
        /// key. BuilParticularMessage collects them, and AnalyzeRestrictions turns them into
        /// LengthsOfStay blocks.
        /// </summary>
        protected Dictionary<string, List<PMSDataInfo>> _lengthOfStayRestrictionsByStatusApplication = new Dictionary<string, List<PMSDataInfo>>();
        /// <summary>
        /// Closed, arrival-closed and departure-closed rows, grouped by the same key.
        /// AnalyzeRestrictions later turns each of them into a RestrictionStatus entry.
        /// </summary>
        protected Dictionary<string, List<PMSDataInfo>> _restrictionsByStatusApplication = new Dictionary<string, List<PMSDataInfo>>();
        /// <summary>
        /// Requestor id type for the POS source. Unlike the other source values, this is a mutable
        /// instance field rather than a constant.
        /// </summary>
        protected string SOURCEREQUESTORIDTYPE = "22";

        /// <summary>
        /// Default endpoint. The constructor uses it only when the hotel has no
        /// ExternalTwoWayEndPoint of its own.
        /// </summary>
        private static string _urlPegasusSendExportData = "https://pms-sync.example/rvcWeb/HTNGV1SOAPV1SyncProcessorServlet";
        /// <summary>
        /// Default user name. GetComunicationUser returns it, and SerializeObject writes it escaped
        /// into the header Credential block. Because the field is static, setting it through the
        /// property changes it for every instance.
        /// </summary>
        private static string _fixUserComunication = "<user>";
        private static string _fixPasswordComunication = "<password>";
        /// <summary>
        /// Written as the sender systemId in the HTNG header of every serialized request.
        /// </summary>
        private static string _systemIDComunication = "ALMEVO";
        /// <summary>
        /// Copied into both AvailabilityTimeOut and PricesTimeOut at construction. A later change
        /// therefore affects only exporters created afterwards.
        /// </summary>
        private static int _externalTimeOut = 60000;
        /// <summary>
        /// Retry count used when the hotel's ExportCommunicationRetry is null.
        /// </summary>
        private static int _maxExportCommunicationRetryDefault = 1;
        /// <summary>
        /// Endpoint fixed for this instance at construction. It is used for every post and is also
        /// written as the To address in the SOAP header.
        /// </summary>
        private readonly string _urlSendExportData;
        #endregion

        #region Properties
        /// <summary>
        /// Read only in the constructor, so a new value applies to exporters created after the
        /// change.
        /// </summary>
        public static string UrlPegasusSendExportData
        {
            get { return _urlPegasusSendExportData; }
            set { _urlPegasusSendExportData = value; }
        }
        /// <summary>
        /// Read each time a request is serialized, so a new value also applies to exporters that
        /// already exist.
        /// </summary>
        public static string FixUserComunication
        {
            get { return _fixUserComunication; }
            set { _fixUserComunication = value; }
        }
        public static string FixPasswordComunication
        {
            get { return _fixPasswordComunication; }
            set { _fixPasswordComunication = value; }
        }
        /// <summary>
        /// Read during serialization, like the credentials, rather than copied at construction.
        /// </summary>
        public static string SystemIDComunication
        {
            get { return _systemIDComunication; }
            set { _systemIDComunication = value; }
        }
        /// <summary>
        /// Snapshot into both per-instance timeouts by the constructor, which then passes them to
        /// HTTPPost for availability and price requests.
        /// </summary>
        public static int ExternalTimeOut
        {
            get { return _externalTimeOut; }
            set { _externalTimeOut = value; }
        }
        /// <summary>
        /// Supplies the user name that SerializeObject escapes into the HTNG Credential element.
        /// The static setting is the only source.
        /// </summary>
        protected override string GetComunicationUser()
        {
            return FixUserComunication;
        }
        /// <summary>
        /// Supplies the password for the same Credential element, taken from the static setting.
        /// </summary>
        protected override string GetComunicationPassword()
        {
            return FixPasswordComunication;
        }
        /// <summary>
        /// Default retry count, read in the constructor only when the hotel has no value of its
        /// own.
        /// </summary>
        public static int MaxExportCommunicationRetryDefault
        {
            get { return _maxExportCommunicationRetryDefault; }
            set { _maxExportCommunicationRetryDefault = value; }
        }
        /// <summary>
        /// Number of extra attempts SendParticularData makes for a request after a communication
        /// failure. With 1, a request is posted at most twice. With 0, it is posted once and never
        /// retried.
        /// </summary>
        public int MaxCommunicationRetry { get; set; }
        /// <summary>
        /// Timeout passed to HTTPPost for price requests. It is set from ExternalTimeOut in the
        /// constructor.
        /// </summary>
        private int PricesTimeOut { get; set; }
        /// <summary>
        /// Timeout passed to HTTPPost for availability requests. It is also set from
        /// ExternalTimeOut.
        /// </summary>
        private int AvailabilityTimeOut { get; set; }
        #endregion

        #region Pegasus Export Constructor

        /// <summary>
        /// Resolves the endpoint, timeouts and retry count once, so every request of one export
        /// uses the same values even if the static settings change meanwhile.
        /// </summary>
        public CHN_PegasusExportPMSData(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
            // A hotel-specific endpoint overrides the URL for this export only.
            _urlSendExportData = !string.IsNullOrEmpty(hotel.ExternalTwoWayEndPoint) ? hotel.ExternalTwoWayEndPoint : UrlPegasusSendExportData;
            AvailabilityTimeOut = ExternalTimeOut;
            PricesTimeOut = ExternalTimeOut;
            // The null-coalescing operator replaces only null, so a hotel value of 0 is kept and
            // turns retries off for that hotel.
            MaxCommunicationRetry = hotel.ExportCommunicationRetry ?? MaxExportCommunicationRetryDefault;
        }
        /// <summary>
        /// Posts the contents of an already prepared file as a rate update to this instance's
        /// endpoint. The deserialized reply in res and the error text in err are dropped, and only
        /// the helper's boolean result reaches the caller.
        /// </summary>
        public override bool ExportRateFromFile(string exportFile)
        {
            string err;
            object res = null;
            bool externalResponse;
            externalResponse = HttpPostFromFile(exportFile, _urlSendExportData, ChannelComunicationBase.EPostType.RateUpdateRQ, out res, out err);
            return externalResponse;
        }

        #endregion

        #region Message Serialization
        /// <summary>
        /// Builds the full SOAP request text for an availability or a rate request. The object is
        /// XML-serialized, the outer XML of its root element becomes the body, and the body is
        /// wrapped in an envelope whose HTNG header carries the sender, credentials, target
        /// address, timestamp, echo token, transaction id and the root name as action. Any other
        /// post type selects no serializer and returns an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            #region Variables
            string nodeType = string.Empty;
            string echoToken = string.Empty;
            string transactionId = string.Empty;
            string webMethod = string.Empty;
            string soapEnvFrom = string.Empty;
            string body = string.Empty;
            string soapEnvTo = string.Empty;
            XmlSerializer ser = null;
            XmlDocument newDocSerialization = new XmlDocument();
            XmlNode nodeSerialized = null;
            #endregion

            #region Message type and parameters
            // The echo token and transaction id are read from the request object, so the header
            // repeats the values that BuildAvailabilityMessage or the price builders set on it.
            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                ser = new XmlSerializer(typeof(OTA_HotelAvailNotifRQ));
                nodeType = "OTA_HotelAvailNotifRQ";
                echoToken = ((OTA_HotelAvailNotifRQ)requestObj).EchoToken;
                transactionId = ((OTA_HotelAvailNotifRQ)requestObj).TransactionId;
                soapEnvFrom = "<OTA_HotelAvailNotifRQ xmlns=\"http://www.opentravel.org/OTA/2003/05\" "
                        + "EchoToken=\"" + echoToken + "\" "
                        + "MessageContentCode=\"8\" "
                        + "TimeStamp=\"" + ((OTA_HotelAvailNotifRQ)requestObj).TimeStamp.ToString() + "\" "
                        + "Version=\"1\">";

                soapEnvTo = "</OTA_HotelAvailNotifRQ>";
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                // Rate requests take their echo token and transaction id the same way. nodeType is
                // used both as the header action and as the element name looked up in the
                // serialized document.
                ser = new XmlSerializer(typeof(OTA_HotelRateAmountNotifRQ));
                nodeType = "OTA_HotelRateAmountNotifRQ";
                echoToken = ((OTA_HotelRateAmountNotifRQ)requestObj).EchoToken;
                transactionId = ((OTA_HotelRateAmountNotifRQ)requestObj).TransactionId;
                soapEnvFrom = "<OTA_HotelRateAmountNotifRQ xmlns=\"http://www.opentravel.org/OTA/2003/05\" "
                        + "EchoToken=\"" + echoToken + "\" "
                        + "MessageContentCode=\"8\" "
                        + "TimeStamp=\"2014-04-04T13:09:12.7040016Z\" "
                        + "Version=\"1\">";

                soapEnvTo = "</OTA_HotelRateAmountNotifRQ>";
            }
            #endregion

            #region Serialize
            if (ser != null)
            {
                MemoryStream memStream = new MemoryStream();
                // XmlSerializer writes the whole object into the memory stream. The position must
                // be reset to 0 before the text is read back, or the reader would start at the end
                // and return nothing.
                ser.Serialize(memStream, requestObj);
                memStream.Position = 0;
                StreamReader rdt = new StreamReader(memStream);
                string res = rdt.ReadToEnd();
                // Loading the text into an XmlDocument lets the root element be picked by name.
                // Its OuterXml has no XML declaration, so it can be embedded inside the envelope
                // body.
                newDocSerialization.LoadXml(res);
                // The root is looked up by nodeType, so the serialized root element name of each
                // request type has to equal that string.
                nodeSerialized = newDocSerialization[nodeType];
                body = nodeSerialized.OuterXml;
                // XmlSerializer adds xsd and xsi namespace declarations on the root element. They
                // are stripped from the body, and the envelope declares both prefixes itself.
                body = body.Replace(@"xmlns:xsd=""http://www.w3.org/2001/XMLSchema""", "");
                body = body.Replace(@"xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""", "");
                if (nodeSerialized != null)
                {
                    // The credentials pass through SecurityElement.Escape, so characters such as <
                    // or & in them are written as entities. The header timeStamp is the local
                    // clock formatted yyyy-MM-ddTHH:mm:ss with no offset.
                    webMethod = "<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' "
                     + " xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:wsa='http://schemas.xmlsoap.org/ws/2004/08/addressing' "
                     + " xmlns:wsse='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd'> "
                     + " <soap:Header> "
                     + " <HTNGHeader xmlns='http://htng.org/1.1/Header/' soap:mustUnderstand=\"1\"> "
                     + " <From> "
                     + " <systemId>" + SystemIDComunication + "</systemId>"
                     + " <Credential>"
                     + "<userName>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</userName>"
                     + "<password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</password>"
                     + "</Credential>"
                     + "</From>"
                     + "<To><systemId>Pegasus</systemId><address>" + _urlSendExportData + "</address></To>"
                     + "<timeStamp>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "</timeStamp>"
                     + "<echoToken>" + echoToken + "</echoToken>"
                     + "<transactionId>" + transactionId + "</transactionId>"
                     + "<action>" + nodeType + "</action>"
                     + "</HTNGHeader>"
                     + "</soap:Header>"
                     + "<soap:Body>" + body + "</soap:Body>"
                     + "</soap:Envelope>";
                }
            }
            #endregion

            // Empty when postType is neither of the two handled request types.
            return webMethod;
        }

        /// <summary>
        /// Returns the first child named elementName directly under SOAP-ENV:Body of the root
        /// SOAP-ENV:Envelope, or null. Names are matched as qualified strings, so a reply that uses
        /// a different envelope prefix yields null.
        /// </summary>
        protected override XmlNode GetBodyElement(string elementName, XmlDocument doc)
        {
            XmlNode resElem = null;
            // The XmlNode string indexer returns the first child element with this exact name, so
            // the envelope must be the document's root element.
            XmlNode envelope = doc["SOAP-ENV:Envelope"];
            if (envelope != null)
            {
                foreach (XmlNode soapBody in envelope.ChildNodes)
                {
                    if (soapBody.Name == "SOAP-ENV:Body")
                    {
                        foreach (XmlNode childNode in soapBody.ChildNodes)
                            if (childNode.Name == elementName)
                            {
                                resElem = childNode;
                                break;
                            }
                        // Only the first Body element is searched. This break leaves the envelope
                        // loop after it, whether or not a match was found.
                        break;
                    }
                }
            }

            return resElem;
        }

        /// <summary>
        /// Returns the inner text of the first child named elementName inside
        /// SOAP-ENV:Body/SOAP-ENV:Fault. It returns an empty string when the envelope, body, fault
        /// or child is missing. DeserializeObject calls it with faultstring to turn a SOAP fault
        /// into an exception.
        /// </summary>
        protected string GetFaultElement(string elementName, XmlDocument doc)
        {
            string value = string.Empty;
            XmlNode resElem = null;
            XmlNode envelope = doc["SOAP-ENV:Envelope"];
            if (envelope != null)
            {
                foreach (XmlNode soapBody in envelope.ChildNodes)
                {
                    if (soapBody.Name == "SOAP-ENV:Body")
                    {
                        foreach (XmlNode soapFault in soapBody.ChildNodes)
                        {
                            if (soapFault.Name == "SOAP-ENV:Fault")
                            {
                                foreach (XmlNode childNode in soapFault.ChildNodes)
                                {
                                    if (childNode.Name == elementName)
                                    {
                                        resElem = childNode;
                                        break;
                                    }
                                }
                                // Only the first Fault element in the body is inspected.
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            if (resElem != null)
                value = resElem.InnerText;

            return value;
        }

        /// <summary>
        /// Parses the reply text and throws ChannelResponseException with the fault string when a
        /// SOAP fault is present. Otherwise it deserializes the OTA response element that matches
        /// the post type. It returns null for an unhandled post type, or when the expected element
        /// is not in the body.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument doc = new XmlDocument();
            // With XmlResolver set to null, LoadXml does not fetch external resources such as DTDs
            // that the reply text refers to.
            doc.XmlResolver = null;
            // Every empty Version attribute in the raw text becomes Version="1" before parsing, so
            // the deserializer gets a value instead of an empty string. This applies to every
            // element in the reply, not only the root.
            responseObj = responseObj.Replace("Version=\"\"", "Version=\"1\"");
            doc.LoadXml(responseObj);
            XmlNode resElem = null;
            object resObj = null;
            XmlSerializer serializer = null;

            // Faults are checked before anything else, so a fault reply never reaches the
            // serializers and the caller gets an exception rather than a null result.
            string soapFlt = GetFaultElement("faultstring", doc);
            if (!string.IsNullOrEmpty(soapFlt))
            {
                throw new ChannelResponseException(soapFlt);
            }

            if (postType == ChannelComunicationBase.EPostType.AvailRateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelAvailNotifRS));
                resElem = GetBodyElement("OTA_HotelAvailNotifRS", doc);
            }
            else if (postType == ChannelComunicationBase.EPostType.RateUpdateRQ)
            {
                serializer = new XmlSerializer(typeof(OTA_HotelRateAmountNotifRS));
                resElem = GetBodyElement("OTA_HotelRateAmountNotifRS", doc);
            }

            UTF8Encoding encoding = new UTF8Encoding();
            // The selected element is encoded as UTF-8 bytes and deserialized on its own. The
            // callers read the result with an as-cast to MessageAcknowledgementType, so a result
            // of any other type counts as no acknowledgement.
            if (serializer != null && resElem != null)
            {
                MemoryStream stream = new MemoryStream(encoding.GetBytes(resElem.OuterXml));
                XmlTextWriter xtw = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
                resObj = serializer.Deserialize(stream);
            }

            return resObj;
        }
        #endregion

        #region Pegasus Export Methods

        /// <summary>
        /// Price keys include the person count, which fits AnalizePriceResponseWithPersons
        /// returning true below.
        /// </summary>
        protected override string GetPriceKey(PMSData pmsData)
        {
            return this.GetPriceKeyWithPersons(pmsData);
        }

        /// <summary>
        /// Always true for this channel, so price responses are analysed per person count, in step
        /// with the persons-based key in GetPriceKey.
        /// </summary>
        protected override bool AnalizePriceResponseWithPersons()
        {
            return true;
        }

        /// <summary>
        /// Builds guest counts only when the row has export price requirements and a MaxAdults
        /// value. It adds one adult entry for each count from MinAdults (1 when null) to MaxAdults,
        /// one more adult count when ExtraAdults is true, and a single child entry when ExtraChilds
        /// is true. It returns null when no entry results.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            DralaTec.GuestCountType ret = null;

            if (pmsData.HasExportPriceRequirements)
            {
                List<DralaTec.GuestCountTypeGuestCount> lstPax = new List<DralaTec.GuestCountTypeGuestCount>();

                if (pmsData.MaxAdults != null)
                {
                    int i = pmsData.MinAdults ?? 1;
                    // The loop leaves i at MaxAdults + 1, which the extra-adult entry below
                    // reuses. For example, MinAdults 2, MaxAdults 3 and ExtraAdults true give
                    // adult counts 2, 3 and 4. If MinAdults is above MaxAdults, the loop adds
                    // nothing and i stays at MinAdults.
                    for (; i <= pmsData.MaxAdults; i++)
                        lstPax.Add(new DralaTec.GuestCountTypeGuestCount() { AgeQualifyingCode = adultCode, Count = i });
                    if (pmsData.ExtraAdults.HasValue && pmsData.ExtraAdults.Value)
                        lstPax.Add(new DralaTec.GuestCountTypeGuestCount() { AgeQualifyingCode = adultCode, Count = i });
                    // ExtraChilds is only looked at inside the MaxAdults branch, so a row without
                    // MaxAdults gets no child entry either.
                    if (pmsData.ExtraChilds.HasValue && pmsData.ExtraChilds.Value)
                        lstPax.Add(new DralaTec.GuestCountTypeGuestCount() { AgeQualifyingCode = childCode, Count = 1 });
                    // The list can still be empty, for example with MinAdults 4, MaxAdults 3 and
                    // no extras. In that case null is returned.
                    if (lstPax.Any())
                    {
                        ret = new DralaTec.GuestCountType();
                        ret.GuestCount = lstPax.ToArray();
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Replaces any existing StatusApplicationControl with one built from the row. Start and
        /// end are written as yyyy-MM-dd, room and rate plan codes only when non-empty, and weekday
        /// flags only when the mask does not cover all days.
        /// </summary>
        protected void FillStatusApplicationControl(AvailStatusMessageType availStatusMessage, PMSDataInfo pmsDataInfo)
        {
            availStatusMessage.StatusApplicationControl = new StatusApplicationControlType();
            availStatusMessage.StatusApplicationControl.Start = pmsDataInfo.FromDate.ToString("yyyy-MM-dd");
            availStatusMessage.StatusApplicationControl.End = pmsDataInfo.ToDate.ToString("yyyy-MM-dd");
            // Blank codes leave InvTypeCode or RatePlanCode null. When requests are grouped, this
            // places such messages under the empty room key or under EMPTYRATE.
            if (!string.IsNullOrEmpty(pmsDataInfo.ChannelRoomTypeCode))
                availStatusMessage.StatusApplicationControl.InvTypeCode = pmsDataInfo.ChannelRoomTypeCode;
            if (!string.IsNullOrEmpty(pmsDataInfo.ChannelRatePlanCode))
                availStatusMessage.StatusApplicationControl.RatePlanCode = pmsDataInfo.ChannelRatePlanCode;

            // WeekDays is read as a seven-character mask, index 0 for Sunday through index 6 for
            // Saturday, the same order as DayOfWeek. The mask "1111111" writes no day flags at
            // all. "0111110" sets Sun and Sat false and Monday to Friday true. A mask shorter than
            // seven characters throws here.
            if (pmsDataInfo.WeekDays != "1111111")
            {
                availStatusMessage.StatusApplicationControl.SunSpecified = true;
                availStatusMessage.StatusApplicationControl.Sun = pmsDataInfo.WeekDays[0] == '1';

                availStatusMessage.StatusApplicationControl.MonSpecified = true;
                availStatusMessage.StatusApplicationControl.Mon = pmsDataInfo.WeekDays[1] == '1';

                availStatusMessage.StatusApplicationControl.TueSpecified = true;
                availStatusMessage.StatusApplicationControl.Tue = pmsDataInfo.WeekDays[2] == '1';

                availStatusMessage.StatusApplicationControl.WedsSpecified = true;
                availStatusMessage.StatusApplicationControl.Weds = pmsDataInfo.WeekDays[3] == '1';

                availStatusMessage.StatusApplicationControl.ThurSpecified = true;
                availStatusMessage.StatusApplicationControl.Thur = pmsDataInfo.WeekDays[4] == '1';

                availStatusMessage.StatusApplicationControl.FriSpecified = true;
                availStatusMessage.StatusApplicationControl.Fri = pmsDataInfo.WeekDays[5] == '1';

                availStatusMessage.StatusApplicationControl.SatSpecified = true;
                availStatusMessage.StatusApplicationControl.Sat = pmsDataInfo.WeekDays[6] == '1';
            }
        }

        /// <summary>
        /// Method that return the abstract key for grouping the AvailStatusMessageType objects
        /// </summary>
        /// <param name="availStatusMessage">AvailStatusMessageType with StatusApplicationControl data.</param>
        /// <param name="pmsDataInfo">PMSDataInfo with detail data for StatusApplicationControl.</param>
        /// <returns>Abstract key for grouping the AvailStatusMessageType objects.</returns>
        protected virtual string CompareAvailStatusApplication(AvailStatusMessageType availStatusMessage, PMSDataInfo pmsDataInfo)
        {
            // Joins the room, the rate plan, the weekday mask, six PMS codes, and the start and
            // end text with '|', writing '_' for each empty code. For example, room DBL with no
            // plan and no PMS codes gives DBL|_|1111111|_|_|_|_|_|_|_|start|end. The overload
            // below must produce the same string for the same row, because AnalyzeRestrictions
            // looks up restriction keys in _gralAvailabilityMessages.
            return (!string.IsNullOrEmpty(availStatusMessage.StatusApplicationControl.InvTypeCode) ? availStatusMessage.StatusApplicationControl.InvTypeCode : "_") + "|"
                    + (!string.IsNullOrEmpty(availStatusMessage.StatusApplicationControl.RatePlanCode) ? availStatusMessage.StatusApplicationControl.RatePlanCode : "_") + "|"
                     + pmsDataInfo.WeekDays + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSEntityCode) ? pmsDataInfo.PMSEntityCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSAgencyCode) ? pmsDataInfo.PMSAgencyCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSOperatorCode) ? pmsDataInfo.PMSOperatorCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSAllotmentCode) ? pmsDataInfo.PMSAllotmentCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSVirtualAvailabilityProjectionCode) ? pmsDataInfo.PMSVirtualAvailabilityProjectionCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSPackageCode) ? pmsDataInfo.PMSPackageCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSRatePlanCode) ? pmsDataInfo.PMSRatePlanCode : "_") + "|"
                     + availStatusMessage.StatusApplicationControl.Start + "|"
                     + availStatusMessage.StatusApplicationControl.End;
        }

        /// <summary>
        /// Method that return the abstract key for grouping the AvailStatusMessageType objects
        /// </summary>
        /// <param name="pmsDataInfo">PMSDataInfo with StatusApplicationControl data.</param>
        /// <returns>Abstract key for grouping the AvailStatusMessageType objects.</returns>
        protected virtual string CompareAvailStatusApplication(PMSDataInfo pmsDataInfo)
        {
            // Builds the key from the row alone. It uses the same channel codes that
            // FillStatusApplicationControl copies into a message, and the same date format, so an
            // availability message and a restriction row for the same room, plan, mask, PMS codes
            // and dates share a key.
            return (!string.IsNullOrEmpty(pmsDataInfo.ChannelRoomTypeCode) ? pmsDataInfo.ChannelRoomTypeCode : "_") + "|"
                    + (!string.IsNullOrEmpty(pmsDataInfo.ChannelRatePlanCode) ? pmsDataInfo.ChannelRatePlanCode : "_") + "|"
                    + pmsDataInfo.WeekDays + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSEntityCode) ? pmsDataInfo.PMSEntityCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSAgencyCode) ? pmsDataInfo.PMSAgencyCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSOperatorCode) ? pmsDataInfo.PMSOperatorCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSAllotmentCode) ? pmsDataInfo.PMSAllotmentCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSVirtualAvailabilityProjectionCode) ? pmsDataInfo.PMSVirtualAvailabilityProjectionCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSPackageCode) ? pmsDataInfo.PMSPackageCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsDataInfo.PMSRatePlanCode) ? pmsDataInfo.PMSRatePlanCode : "_") + "|"
                     + pmsDataInfo.FromDate.ToString("yyyy-MM-dd") + "|"
                     + pmsDataInfo.ToDate.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Lists the length-of-stay kinds to ask the cloud service for, for one element type.
        /// Restrictions asks for all three kinds. ArrivalMinLOS, ArrivalMaxLOS and
        /// StayThroughMinLOS each ask for their own kind. Any other type yields an empty array.
        /// </summary>
        protected override WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetCloudLengthsOfStayCandidates(EExportElementType elementType)
        {
            WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates ret = new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> result = new List<WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                result.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                result.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            // A stay-through minimum is expressed as MinLOS with ArrivalDateBased false. This is
            // the same flag the delete methods read to tell stay-based from arrival-based limits.
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                result.Add(new WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSCloud.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            ret.LengthOfStayCandidate = result.ToArray();
            return ret;
        }

        /// <summary>
        /// Same candidate selection as GetCloudLengthsOfStayCandidates, built with the HTML5
        /// service model types.
        /// </summary>
        protected override WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates GetHTML5LengthsOfStayCandidates(EExportElementType elementType)
        {
            WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates ret = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidates();
            List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> result = new List<WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                result.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                result.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                result.Add(new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            ret.LengthOfStayCandidate = result.ToArray();
            return ret;
        }


        /// <summary>
        /// Adds a PMSDataInfo row carrying DELETELENGTHOFSTAY to PMSDataInformation for each
        /// length-of-stay kind that the requested element type covers and that the given
        /// LengthsOfStay block lacks. The block's flags pick the family: ArrivalDateBased false
        /// means stay-based, ArrivalDateBased true means arrival-based, and DepartureDateBased true
        /// means departure-based. CreateLengthOfStateElementByType later writes such a row as Time
        /// 0.
        /// </summary>
        protected override void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode,
            string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode,
            string pmsAgencyCode, string weekDays, DralaTec.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            // Each branch overwrites this list with the result of CreatePMSDataInfo before adding
            // it, so no row from an earlier branch is added twice.
            List<PMSDataInfo> pmsDataInfo = new List<PMSDataInfo>();

            #region Delete length of stay based on stay date

            // ArrivalDateBasedSpecified must be true for either arrival branch. A block with that
            // flag unset is treated as neither stay-based nor arrival-based.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    // A null LengthOfStay array counts as having no limits, so every matching kind
                    // gets a delete row. For example, a stay-based block holding only a MaxLOS
                    // entry, with element type Restrictions, adds just an RPMinNights delete.
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        // The new row is always typed Restrictions, whichever finer element type
                        // was requested. Currency and the trailing arguments are passed as null or
                        // empty.
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }

            #endregion

            #region Delete length of stay based on arrival date

            // Arrival-based blocks map MaxLOS to RPArriveMaxNights and MinLOS to
            // RPArriveMinNights.
            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                          null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }
            #endregion

            #region Delete length of stay based on departure date

            // Departure-based blocks are read from their own DepartureDateBased flags,
            // independently of the arrival flags, so one block can produce both arrival-based and
            // departure-based deletes.
            if (availStatusMessageLengthsOfStay.DepartureDateBasedSpecified && availStatusMessageLengthsOfStay.DepartureDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == DralaTec.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Same rules as InsertNHDeleteLenthOfStayElementsByType, applied to the cloud service's
        /// LengthsOfStayType.
        /// </summary>
        protected override void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode,
            string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode,
            string pmsAgencyCode, string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> pmsDataInfo = new List<PMSDataInfo>();

            #region Delete length of stay based on stay date

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }

            #endregion

            #region Delete length of stay based on arrival date

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

            }
            #endregion

            #region Delete length of stay based on departure date

            if (availStatusMessageLengthsOfStay.DepartureDateBasedSpecified && availStatusMessageLengthsOfStay.DepartureDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Same rules again, applied to the HTML5 model's LengthsOfStayType.
        /// </summary>
        protected override void InsertHTML5DeleteLenthOfStayElementsByType(EExportElementType elementType, string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate, string pmsRoomTypeCode, string pmsOperatorCode,
            string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode, string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode,
            string pmsAgencyCode, string weekDays, WSHTML5Support.Models.LengthsOfStayType availStatusMessageLengthsOfStay)
        {
            List<PMSDataInfo> pmsDataInfo = new List<PMSDataInfo>();

            #region Delete length of stay based on stay date

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }

            #endregion

            #region Delete length of stay based on arrival date

            if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                            null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }

            }
            #endregion

            #region Delete length of stay based on departure date

            if (availStatusMessageLengthsOfStay.DepartureDateBasedSpecified && availStatusMessageLengthsOfStay.DepartureDateBased)
            {
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMaxLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMaxNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                         null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
                if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.DepartureMinLOS)
                {
                    if (availStatusMessageLengthsOfStay.LengthOfStay == null || (availStatusMessageLengthsOfStay.LengthOfStay != null && !availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)))
                    {
                        pmsDataInfo = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPDepartureMinNights, DateTimeNow, pmsDataIdentifier, pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode, pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode,
                         null, pmsEntityCode, pmsAgencyCode, null, null, weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        PMSDataInformation.AddRangeSafe(pmsDataInfo);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Candidate list built with the DralaTec service types, with the same selection as the
        /// cloud and HTML5 versions.
        /// </summary>
        protected override DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates GetNHLengthsOfStayCandidates(EExportElementType elementType)
        {
            DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates ret = new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidates();
            List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate> result = new List<DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate>();

            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
            {
                result.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
            {
                result.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MaxLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = true
                });
            }
            if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.StayThroughMinLOS)
            {
                result.Add(new DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidate()
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = DralaTec.ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestLengthsOfStayCandidatesLengthOfStayCandidateMinMaxMessageType.MinLOS,
                    ArrivalDateBasedSpecified = true,
                    ArrivalDateBased = false
                });
            }
            ret.LengthOfStayCandidate = result.ToArray();
            return ret;
        }

        /// <summary>
        /// Turns one PMS row into channel messages. A row whose mask excludes some weekdays is
        /// first split into runs of consecutive enabled days, each with an all-days mask.
        /// Availability rows then become AvailStatusMessageType entries in DataToExport and
        /// _gralAvailabilityMessages. Restriction rows are only parked in the dictionaries for
        /// AnalyzeRestrictions. Price rows become RateAmountMessageType entries.
        /// </summary>
        protected override void BuilParticularMessage(PMSDataInfo pmsData)
        {
            #region Desagregation by week days

            List<PMSDataInfo> LstPmsData = new List<PMSDataInfo>();
            if (pmsData.WeekDays == "1111111")
                LstPmsData.Add(pmsData);
            else
            {
                PMSDataInfo aux = null;
                bool isEnabled = false;
                bool isEnebledDay = false;

                // Walks the range day by day and starts a new run whenever the enabled state
                // changes, closing the previous run on the day before only if it was enabled. For
                // example, mask 0111110 from a Friday to the following Tuesday gives the runs
                // Fri–Fri and Mon–Tue, and the weekend is dropped.
                for (DateTime daySearch = pmsData.FromDate.Date; daySearch <= pmsData.ToDate.Date; daySearch = daySearch.AddDays(1))
                {
                    // (int)DayOfWeek is 0 for Sunday through 6 for Saturday, which matches the
                    // mask order FillStatusApplicationControl uses.
                    isEnebledDay = pmsData.WeekDays[(int)daySearch.DayOfWeek] == '1';
                    if (aux == null)
                    {
                        // Each run starts from pmsData.Clone() with the mask forced to all days,
                        // so the later steps treat it as a plain date range.
                        aux = pmsData.Clone();
                        aux.WeekDays = "1111111";
                        aux.FromDate = daySearch.Date;
                        isEnabled = pmsData.WeekDays[(int)daySearch.DayOfWeek] == '1';
                    }
                    else
                    {
                        if (isEnabled != isEnebledDay)
                        {
                            if (isEnabled)
                            {
                                aux.ToDate = daySearch.AddDays(-1);
                                LstPmsData.Add(aux);
                            }
                            aux = pmsData.Clone();
                            aux.WeekDays = "1111111";
                            aux.FromDate = daySearch.Date;
                            isEnabled = pmsData.WeekDays[(int)daySearch.DayOfWeek] == '1';
                        }
                    }
                }
                // The last run is closed at the row's end date only if it is enabled. If no day in
                // the range is enabled, or ToDate is before FromDate, LstPmsData stays empty and
                // the row produces nothing.
                if (aux != null && isEnabled)
                {
                    aux.ToDate = pmsData.ToDate.Date;
                    LstPmsData.Add(aux);
                }
            }

            #endregion

            int persons;
            foreach (PMSDataInfo pmsDataInfo in LstPmsData)
            {
                if (pmsDataInfo.ElemenType == EExportElementType.Availability)
                {
                    List<AvailStatusMessageType> availStatusMessages = null;
                    // One new status message is built for each availability row or run.
                    AvailStatusMessageType availStatusMessage = new AvailStatusMessageType();

                    #region Availability
                    FillStatusApplicationControl(availStatusMessage, pmsDataInfo);

                    // BookingLimit comes from the base helper TransformAvailabilityValue applied
                    // to ValuePMS.
                    availStatusMessage.BookingLimit = TransformAvailabilityValue(pmsDataInfo.ValuePMS, out persons);
                    availStatusMessage.BookingLimitMessageTypeSpecified = true;
                    availStatusMessage.BookingLimitMessageType = AvailStatusMessageTypeBookingLimitMessageType.SetBookingLimit;
                    // The message is stored under its key. Several rows with the same key are all
                    // kept in the list, and AnalyzeRestrictions later gives a closure to the first
                    // of them that has no RestrictionStatus.
                    string keyList = CompareAvailStatusApplication(availStatusMessage, pmsDataInfo);
                    _gralAvailabilityMessages.TryGetValue(keyList, out availStatusMessages);
                    if (availStatusMessages == null)
                    {
                        availStatusMessages = new List<AvailStatusMessageType>();
                        _gralAvailabilityMessages.Add(keyList, availStatusMessages);
                    }
                    availStatusMessages.Add(availStatusMessage);

                    // The object queued in DataToExport is the same one stored in the dictionary,
                    // so restrictions that AnalyzeRestrictions sets on it later are part of what
                    // gets sent.
                    DataToExport.Add(new ChannelDataToExport()
                    {
                        ElemenType = pmsDataInfo.ElemenType,
                        ParticularElementMessage = availStatusMessage,
                    });
                    #endregion
                }
                else if (pmsDataInfo.ElemenType == EExportElementType.Restrictions)
                {
                    #region MinStay MaxStay

                    // Only stay-date and arrival-date length limits are collected; departure types
                    // are not gathered here.
                    if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPMinNights || pmsDataInfo.DataUpdateType == EDataUpdateType.RPMaxNights ||
                    pmsDataInfo.DataUpdateType == EDataUpdateType.RPArriveMinNights || pmsDataInfo.DataUpdateType == EDataUpdateType.RPArriveMaxNights)
                    {
                        List<PMSDataInfo> lstPMSDataInfo = null;
                        // Grouping by the row-only key lets these rows meet the availability
                        // message built for the same key.
                        string keyList = CompareAvailStatusApplication(pmsDataInfo);
                        _lengthOfStayRestrictionsByStatusApplication.TryGetValue(keyList, out lstPMSDataInfo);
                        if (lstPMSDataInfo == null)
                        {
                            lstPMSDataInfo = new List<PMSDataInfo>();
                            _lengthOfStayRestrictionsByStatusApplication.Add(keyList, lstPMSDataInfo);
                        }
                        lstPMSDataInfo.Add(pmsDataInfo);
                    }
                    #endregion

                    #region Closed

                    // Closures go into a separate dictionary from the length limits. A row has one
                    // DataUpdateType, so it lands in at most one of the two.
                    if (pmsDataInfo.DataUpdateType == EDataUpdateType.RPClosed || pmsDataInfo.DataUpdateType == EDataUpdateType.RPArriveClosed ||
                        pmsDataInfo.DataUpdateType == EDataUpdateType.RPDepartureClosed)
                    {
                        List<PMSDataInfo> lstPMSDataInfo = null;
                        string keyList = CompareAvailStatusApplication(pmsDataInfo);
                        _restrictionsByStatusApplication.TryGetValue(keyList, out lstPMSDataInfo);
                        if (lstPMSDataInfo == null)
                        {
                            lstPMSDataInfo = new List<PMSDataInfo>();
                            _restrictionsByStatusApplication.Add(keyList, lstPMSDataInfo);
                        }
                        lstPMSDataInfo.Add(pmsDataInfo);
                    }
                    #endregion
                }
                else if (pmsDataInfo.ElemenType == EExportElementType.Prices)
                {
                    // A price row needs at least one occupancy price, and rows with a Delete
                    // action are skipped, so no rate message is produced to remove prices.
                    if (pmsDataInfo.ListOccupancyPrice != null && pmsDataInfo.ListOccupancyPrice.Any() && pmsDataInfo.ExportElementAction != EExportElementAction.Delete)
                    {
                        #region Prices
                        RateAmountMessageType rateAmountMessage = new RateAmountMessageType();
                        // Room and rate plan codes are copied even when empty, and no weekday
                        // flags are set. Rows with a partial mask were already split into all-day
                        // runs above.
                        rateAmountMessage.StatusApplicationControl = new StatusApplicationControlType();
                        rateAmountMessage.StatusApplicationControl.InvTypeCode = pmsDataInfo.ChannelRoomTypeCode;
                        rateAmountMessage.StatusApplicationControl.RatePlanCode = pmsDataInfo.ChannelRatePlanCode;

                        // Currency comes from the row, and DecimalPlaces from the first occupancy
                        // price only. Start and end use the invariant culture.
                        RateAmountMessageTypeRate rateAmountMessageTypeRate = new RateAmountMessageTypeRate()
                        {
                            CurrencyCode = pmsDataInfo.ChannelCurrencyCode,
                            Start = pmsDataInfo.FromDate.ToString(@"yyyy-MM-dd", CultureInfo.InvariantCulture),
                            End = pmsDataInfo.ToDate.ToString(@"yyyy-MM-dd", CultureInfo.InvariantCulture),
                            RateTimeUnitSpecified = true,
                            RateTimeUnit = TimeUnitType.Day,
                            UnitMultiplier = @"1",
                            DecimalPlaces = pmsDataInfo.ListOccupancyPrice[0].DecimalPlaces.ToString()
                        };

                        rateAmountMessage.Rates = new RateAmountMessageTypeRate[] { rateAmountMessageTypeRate };

                        List<RateUploadTypeBaseByGuestAmt> lstBaseByGuestAmt = new List<RateUploadTypeBaseByGuestAmt>();
                        List<RateUploadTypeAdditionalGuestAmount> lstAdditionalGuestAmount = new List<RateUploadTypeAdditionalGuestAmount>();

                        RateUploadTypeAdditionalGuestAmount additionalGuestAmount = null;
                        RateUploadTypeBaseByGuestAmt baseByGuestAmt = null;

                        // The adult range starts from the lowest and highest adult occupancy
                        // counts. MinAdults and MaxAdults then narrow it, or widen it when the
                        // hotel has a FillAdultPrice. For example, prices for 2 and 3 adults with
                        // MinAdults 1, MaxAdults 4 and a fill price give counts 1 to 4, with 1 and
                        // 4 at the fill price. Without a fill price the range stays 2 to 3.
                        int minOcuppancy = 0;
                        if (pmsDataInfo.ListOccupancyPrice.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                            minOcuppancy = pmsDataInfo.ListOccupancyPrice.Where(x => x.OcupancyType == EOcupancyType.Adult).Min(y => y.OcupancyCount);
                        if (pmsDataInfo.MinAdults.HasValue && (pmsDataInfo.MinAdults.Value >= minOcuppancy || (pmsDataInfo.MinAdults.Value < minOcuppancy && _hotel.FillAdultPrice != null)))
                            minOcuppancy = pmsDataInfo.MinAdults.Value;

                        int maxOcuppancy = 0;
                        if (pmsDataInfo.ListOccupancyPrice.Where(x => x.OcupancyType == EOcupancyType.Adult).Any())
                            maxOcuppancy = pmsDataInfo.ListOccupancyPrice.Where(x => x.OcupancyType == EOcupancyType.Adult).Max(y => y.OcupancyCount);

                        if (pmsDataInfo.MaxAdults.HasValue && (pmsDataInfo.MaxAdults.Value <= maxOcuppancy || (pmsDataInfo.MaxAdults.Value > maxOcuppancy && _hotel.FillAdultPrice != null)))
                            maxOcuppancy = pmsDataInfo.MaxAdults.Value;

                        OccupancyPrice adultOccupancy = null;

                        // No base amounts are written when maxOcuppancy is 0 or below
                        // minOcuppancy.
                        if (maxOcuppancy > 0 && maxOcuppancy >= minOcuppancy)
                        {
                            for (int i = minOcuppancy; i <= maxOcuppancy; i++)
                            {
                                adultOccupancy = pmsDataInfo.ListOccupancyPrice.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == i);
                                // A count is written when it has its own adult price or the hotel
                                // defines a fill price. Otherwise that count is left out.
                                if (adultOccupancy != null || _hotel.FillAdultPrice != null)
                                {
                                    baseByGuestAmt = new RateUploadTypeBaseByGuestAmt();
                                    baseByGuestAmt.NumberOfGuests = i.ToString();
                                    baseByGuestAmt.AgeQualifyingCode = adultCode;
                                    lstBaseByGuestAmt.Add(baseByGuestAmt);
                                    if (adultOccupancy != null)
                                    {
                                        // PMSTaxIncluded picks the field: after-tax when true,
                                        // before-tax otherwise. FixedTax is added when
                                        // PMSFixedTaxIncluded is set. For example, Price 100 with
                                        // FixedTax 5 and both flags true gives AmountAfterTax 105.
                                        if (pmsDataInfo.PMSTaxIncluded)
                                        {
                                            baseByGuestAmt.AmountAfterTaxSpecified = true;
                                            baseByGuestAmt.AmountAfterTax = pmsDataInfo.PMSTaxIncluded ? (pmsDataInfo.PMSFixedTaxIncluded ? (adultOccupancy.Price + adultOccupancy.FixedTax) : adultOccupancy.Price) :
                                                (pmsDataInfo.PMSFixedTaxIncluded ? (adultOccupancy.PriceBeforeTax + adultOccupancy.FixedTax) : adultOccupancy.PriceBeforeTax);
                                        }
                                        else
                                        {
                                            baseByGuestAmt.AmountBeforeTax = pmsDataInfo.PMSFixedTaxIncluded ? (adultOccupancy.PriceBeforeTax + adultOccupancy.FixedTax) : adultOccupancy.PriceBeforeTax;
                                            baseByGuestAmt.AmountBeforeTaxSpecified = true;
                                        }
                                    }
                                    else
                                    {
                                        // Fill prices go into the same after-tax or before-tax
                                        // field as real prices, with no fixed tax added.
                                        if (pmsDataInfo.PMSTaxIncluded)
                                        {
                                            baseByGuestAmt.AmountAfterTaxSpecified = true;
                                            baseByGuestAmt.AmountAfterTax = _hotel.FillAdultPrice.Value;
                                        }
                                        else
                                        {
                                            baseByGuestAmt.AmountBeforeTax = _hotel.FillAdultPrice.Value;
                                            baseByGuestAmt.AmountBeforeTaxSpecified = true;
                                        }
                                    }
                                }
                            }
                        }

                        // For the extra adult, an ExtraAdult price for one guest is used as is.
                        // Otherwise, when extras are allowed (ExtraAdults null or true) and
                        // MaxAdults is set, the amount is the adult price for MaxAdults + 1 minus
                        // the adult price for MaxAdults. For example, MaxAdults 2 with prices 120
                        // for three and 100 for two gives 20.
                        adultOccupancy = pmsDataInfo.ListOccupancyPrice.FirstOrDefault(x => x.OcupancyType == EOcupancyType.ExtraAdult && x.OcupancyCount == 1);
                        OccupancyPrice adultOccupancyBefore = null;
                        if (adultOccupancy != null || (!pmsDataInfo.ExtraAdults.HasValue || pmsDataInfo.ExtraAdults.Value))
                        {
                            additionalGuestAmount = new RateUploadTypeAdditionalGuestAmount();
                            additionalGuestAmount.AmountSpecified = true;
                            additionalGuestAmount.AgeQualifyingCode = adultCode;
                            if (adultOccupancy == null && pmsDataInfo.MaxAdults != null && (!pmsDataInfo.ExtraAdults.HasValue || pmsDataInfo.ExtraAdults.Value))
                            {
                                adultOccupancy = pmsDataInfo.ListOccupancyPrice.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == pmsDataInfo.MaxAdults.Value + 1);
                                adultOccupancyBefore = pmsDataInfo.ListOccupancyPrice.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Adult && x.OcupancyCount == pmsDataInfo.MaxAdults.Value);
                            }
                            // Without a usable price the hotel's FillAdultPrice is sent. With
                            // neither, the element is built but not added to the list.
                            if (adultOccupancy != null || _hotel.FillAdultPrice != null)
                            {
                                if (adultOccupancy != null)
                                {
                                    decimal adultOccupancyBeforeValue = 0;
                                    // A missing price for MaxAdults counts as 0 here, so the full
                                    // price for MaxAdults + 1 is sent.
                                    if (adultOccupancyBefore != null)
                                    {
                                        adultOccupancyBeforeValue = pmsDataInfo.PMSTaxIncluded ? (pmsDataInfo.PMSFixedTaxIncluded ? (adultOccupancyBefore.Price + adultOccupancyBefore.FixedTax) : adultOccupancyBefore.Price) :
                                            (pmsDataInfo.PMSFixedTaxIncluded ? (adultOccupancyBefore.PriceBeforeTax + adultOccupancyBefore.FixedTax) : adultOccupancyBefore.PriceBeforeTax);
                                    }
                                    additionalGuestAmount.Amount = (pmsDataInfo.PMSTaxIncluded ? (pmsDataInfo.PMSFixedTaxIncluded ? (adultOccupancy.Price + adultOccupancy.FixedTax) : adultOccupancy.Price) :
                                            (pmsDataInfo.PMSFixedTaxIncluded ? (adultOccupancy.PriceBeforeTax + adultOccupancy.FixedTax) : adultOccupancy.PriceBeforeTax)) - adultOccupancyBeforeValue;
                                }
                                else
                                {
                                    additionalGuestAmount.Amount = _hotel.FillAdultPrice.Value;
                                }
                                lstAdditionalGuestAmount.Add(additionalGuestAmount);
                            }
                        }

                        // The child amount uses the Child price for one guest, or else
                        // FillChildPrice. This is tried only when a child price exists or
                        // ExtraChilds is null or true.
                        adultOccupancy = pmsDataInfo.ListOccupancyPrice.FirstOrDefault(x => x.OcupancyType == EOcupancyType.Child && x.OcupancyCount == 1);
                        if (adultOccupancy != null || (!pmsDataInfo.ExtraChilds.HasValue || pmsDataInfo.ExtraChilds.Value))
                        {
                            additionalGuestAmount = new RateUploadTypeAdditionalGuestAmount();
                            additionalGuestAmount.AmountSpecified = true;
                            additionalGuestAmount.AgeQualifyingCode = childCode;
                            if (adultOccupancy != null || _hotel.FillChildPrice != null)
                            {
                                if (adultOccupancy != null)
                                {
                                    additionalGuestAmount.Amount = pmsDataInfo.PMSTaxIncluded ? (pmsDataInfo.PMSFixedTaxIncluded ? (adultOccupancy.Price + adultOccupancy.FixedTax) : adultOccupancy.Price) :
                                            (pmsDataInfo.PMSFixedTaxIncluded ? (adultOccupancy.PriceBeforeTax + adultOccupancy.FixedTax) : adultOccupancy.PriceBeforeTax);
                                }
                                else
                                {
                                    additionalGuestAmount.Amount = _hotel.FillChildPrice.Value;
                                }
                                lstAdditionalGuestAmount.Add(additionalGuestAmount);
                            }
                        }

                        // Empty lists become empty arrays, so a rate can be sent with no
                        // BaseByGuestAmt or AdditionalGuestAmount entries.
                        rateAmountMessageTypeRate.BaseByGuestAmts = lstBaseByGuestAmt.ToArray();
                        rateAmountMessageTypeRate.AdditionalGuestAmounts = lstAdditionalGuestAmount.ToArray();

                        DataToExport.Add(new ChannelDataToExport()
                        {
                            ElemenType = pmsDataInfo.ElemenType,
                            ParticularElementMessage = rateAmountMessage,
                        });
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Removes duplicate availability rows from PMSDataInformation and rebuilds it in the order
        /// availability, restrictions, prices. Restriction and price rows are kept unchanged.
        /// </summary>
        protected override void OptimizePMSDataInformation()
        {
            List<PMSDataInfo> pmsDataOptimized = new List<PMSDataInfo>();
            // Only availability rows go through deduplication.
            pmsDataOptimized.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Availability));

            #region Optimize Availability PMSDataInformation is added to those who are different when they where before serialized.
            Dictionary<string, PMSDataInfo> distinctData = new Dictionary<string, PMSDataInfo>();
            string optimizationKey = string.Empty;
            List<PMSDataInfo> tmpPmsDataOptimized = new List<PMSDataInfo>();

            foreach (PMSDataInfo pmsAux in pmsDataOptimized)
            {
                // With RoomBasedAllotment the rate plan code is cleared on the row itself, so rows
                // that differ only by rate plan collapse into one. The blank code later leaves
                // RatePlanCode unset in FillStatusApplicationControl.
                if (_hotel.AvailabilityExportType == ExternalChannelsCommon.EFastbookingExportType.RoomBasedAllotment)
                {
                    pmsAux.ChannelRatePlanCode = string.Empty;
                }
                // The key uses WeekDay rather than the WeekDays mask used elsewhere, and full
                // date-time values including the time of day.
                optimizationKey = (!string.IsNullOrEmpty(pmsAux.ChannelRoomTypeCode) ? pmsAux.ChannelRoomTypeCode : "_") + "|"
                     + (!string.IsNullOrEmpty(pmsAux.ChannelRatePlanCode) ? pmsAux.ChannelRatePlanCode : "_") + "|"
                      + pmsAux.FromDate.ToString("dd-MM-yyyy HH:mm:ss") + "|"
                      + pmsAux.ToDate.ToString("dd-MM-yyyy HH:mm:ss") + "|"
                      + (!string.IsNullOrEmpty(pmsAux.ValuePMS) ? pmsAux.ValuePMS : "_") + "|"
                      + pmsAux.WeekDay.ToString();
                // When several rows share a key, the first one in PMSDataInformation order is
                // kept.
                if (!distinctData.ContainsKey(optimizationKey))
                {
                    distinctData.Add(optimizationKey, pmsAux);
                    tmpPmsDataOptimized.Add(pmsAux);
                }
            }
            #endregion

            #region Optimize Restrictions PMSDataInformation
            // Add the PMSDataInformation of Type restrictions to the temporary optimized collection
            tmpPmsDataOptimized.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Restrictions));
            #endregion

            // Add the PMSDataInformation of Type prices to the temporary optimized collection
            tmpPmsDataOptimized.AddRange(PMSDataInformation.Where(x => x.ElemenType == EExportElementType.Prices));

            // Replace the PMSDataInformation with the list of optimized PMSDataInformation   
            PMSDataInformation.AssignSafe(tmpPmsDataOptimized);
        }

        /// <summary>
        /// Builds one LengthsOfStay block with one entry per row. RPMaxNights and RPArriveMaxNights
        /// map to SetMaxLOS and every other type to SetMinLOS, all in days. The caller sets the
        /// arrival-based flags afterwards.
        /// </summary>
        protected virtual LengthsOfStayType CreateLengthOfStateElementByType(IEnumerable<PMSDataInfo> pmsLengthOfStayList)
        {
            LengthsOfStayType ret = new LengthsOfStayType();
            LengthsOfStayTypeLengthOfStay lengthOfStay = null;
            List<LengthsOfStayTypeLengthOfStay> lstLengthOfStay = new List<LengthsOfStayTypeLengthOfStay>();

            foreach (PMSDataInfo pmsData in pmsLengthOfStayList)
            {
                lengthOfStay = new LengthsOfStayTypeLengthOfStay
                {
                    MinMaxMessageTypeSpecified = true,
                    MinMaxMessageType = (pmsData.DataUpdateType == EDataUpdateType.RPMaxNights || pmsData.DataUpdateType == EDataUpdateType.RPArriveMaxNights) ? LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMaxLOS : LengthsOfStayTypeLengthOfStayMinMaxMessageType.SetMinLOS
                };
                lengthOfStay.TimeUnitSpecified = true;
                lengthOfStay.TimeUnit = TimeUnitType.Day;
                // ValuePMS is passed through as text without parsing. For example, 3 on an
                // RPArriveMinNights row gives SetMinLOS with Time 3, and a DELETELENGTHOFSTAY row
                // is sent as Time 0.
                lengthOfStay.Time = pmsData.ValuePMS != DELETELENGTHOFSTAY ? pmsData.ValuePMS : @"0";
                lstLengthOfStay.Add(lengthOfStay);
            }
            ret.LengthOfStay = lstLengthOfStay.ToArray();
            return ret;
        }

        #region Analyze Restrictions for send to channel not only statusapplication restrictions but also all restrictions

        /// <summary>
        /// Merges the parked restriction rows into availability messages. For each key, closures
        /// and length-of-stay blocks go onto existing messages from _gralAvailabilityMessages with
        /// that key. A new message is created and queued in DataToExport only when no free message
        /// exists. Both send methods call this before grouping, and it adds to
        /// _gralAvailabilityMessages as it goes.
        /// </summary>
        protected virtual void AnalyzeRestrictions()
        {
            AvailStatusMessageType availStatusMessage = null;
            List<AvailStatusMessageType> availStatusMessages;
            #region RestrictionStatus
            if (_restrictionsByStatusApplication.Count > 0)
            {
                foreach (KeyValuePair<string, List<PMSDataInfo>> kvp in _restrictionsByStatusApplication)
                {

                    // i counts rows within one key. Only the first row may reuse an existing
                    // message, and every later row for the same key gets a new message, because
                    // one message holds one RestrictionStatus.
                    int i = 0;
                    foreach (PMSDataInfo restriction in kvp.Value)
                    {
                        // Reset for each row, so a message chosen for the previous row is never
                        // reused.
                        availStatusMessage = null;
                        AvailStatusMessageTypeRestrictionStatus restrictionsStatus = new AvailStatusMessageTypeRestrictionStatus();

                        // Closed maps to Master, arrive-closed to Arrival and departure-closed to
                        // Departure. BuilParticularMessage puts only these three types in this
                        // dictionary, so RestrictionSpecified is set for each of its rows.
                        if (restriction.DataUpdateType == EDataUpdateType.RPClosed)
                            restrictionsStatus.Restriction = RatePlanTypeRestrictionStatusRestriction.Master;
                        if (restriction.DataUpdateType == EDataUpdateType.RPArriveClosed)
                            restrictionsStatus.Restriction = RatePlanTypeRestrictionStatusRestriction.Arrival;
                        if (restriction.DataUpdateType == EDataUpdateType.RPDepartureClosed)
                            restrictionsStatus.Restriction = RatePlanTypeRestrictionStatusRestriction.Departure;
                        if (restriction.DataUpdateType == EDataUpdateType.RPClosed || restriction.DataUpdateType == EDataUpdateType.RPDepartureClosed || restriction.DataUpdateType == EDataUpdateType.RPArriveClosed)
                            restrictionsStatus.RestrictionSpecified = true;

                        restrictionsStatus.StatusSpecified = true;
                        // ValuePMS "0" gives Open. Any other value, including null or empty, gives
                        // Close.
                        restrictionsStatus.Status = restriction.ValuePMS == "0" ? AvailabilityStatusType.Open : AvailabilityStatusType.Close;

                        _gralAvailabilityMessages.TryGetValue(kvp.Key, out availStatusMessages);
                        if (i == 0)
                        {
                            if (availStatusMessages != null)
                                availStatusMessage = availStatusMessages.FirstOrDefault(x => x.RestrictionStatus == null);
                        }
                        if (availStatusMessage != null)
                        {
                            availStatusMessage.RestrictionStatus = restrictionsStatus;
                        }
                        else
                        {
                            availStatusMessage = new AvailStatusMessageType();
                            FillStatusApplicationControl(availStatusMessage, restriction);
                            availStatusMessage.RestrictionStatus = restrictionsStatus;
                            DataToExport.Add(new ChannelDataToExport()
                            {
                                ElemenType = restriction.ElemenType,
                                ParticularElementMessage = availStatusMessage,
                            });
                            // A new message is also registered under the key, so the
                            // length-of-stay pass below can attach to it.
                            if (availStatusMessages == null)
                            {
                                availStatusMessages = new List<AvailStatusMessageType>();
                                _gralAvailabilityMessages.Add(kvp.Key, availStatusMessages);
                            }
                            availStatusMessages.Add(availStatusMessage);
                        }
                        i++;
                    }
                }
            }
            #endregion

            #region LengthOfStay
            // Each key can yield up to two blocks: stay-based, with ArrivalDateBased false, and
            // arrival-based, with ArrivalDateBased true.
            if (_lengthOfStayRestrictionsByStatusApplication.Count > 0)
            {
                foreach (KeyValuePair<string, List<PMSDataInfo>> kvp in _lengthOfStayRestrictionsByStatusApplication)
                {
                    LengthsOfStayType lengthOfStay = null;
                    List<LengthsOfStayType> lstLengthOfStay = new List<LengthsOfStayType>();

                    if (kvp.Value.Any(x => x.DataUpdateType == EDataUpdateType.RPMinNights || x.DataUpdateType == EDataUpdateType.RPMaxNights))
                    {
                        // RPMinNights and RPMaxNights rows form the stay-based block.
                        lengthOfStay = CreateLengthOfStateElementByType(kvp.Value.Where(x => x.DataUpdateType == EDataUpdateType.RPMinNights || x.DataUpdateType == EDataUpdateType.RPMaxNights));
                        lengthOfStay.ArrivalDateBased = false;
                        lengthOfStay.ArrivalDateBasedSpecified = true;
                        lstLengthOfStay.Add(lengthOfStay);
                    }
                    if (kvp.Value.Any(x => x.DataUpdateType == EDataUpdateType.RPArriveMinNights || x.DataUpdateType == EDataUpdateType.RPArriveMaxNights))
                    {
                        // RPArriveMinNights and RPArriveMaxNights rows form the arrival-based
                        // block.
                        lengthOfStay = CreateLengthOfStateElementByType(kvp.Value.Where(x => x.DataUpdateType == EDataUpdateType.RPArriveMinNights || x.DataUpdateType == EDataUpdateType.RPArriveMaxNights));
                        lengthOfStay.ArrivalDateBased = true;
                        lengthOfStay.ArrivalDateBasedSpecified = true;
                        lstLengthOfStay.Add(lengthOfStay);
                    }

                    foreach (LengthsOfStayType lengthOfStaytmp in lstLengthOfStay)
                    {

                        _gralAvailabilityMessages.TryGetValue(kvp.Key, out availStatusMessages);
                        if (availStatusMessages == null)
                        {
                            availStatusMessages = new List<AvailStatusMessageType>();
                            _gralAvailabilityMessages.Add(kvp.Key, availStatusMessages);
                        }
                        // A block goes onto the first message for the key that has no
                        // LengthsOfStay, or whose LengthOfStay array is null. A key with one
                        // availability message and both stay and arrival rows therefore ends with
                        // that message holding the stay block, plus a new message holding the
                        // arrival block.
                        availStatusMessage = availStatusMessages.FirstOrDefault(x => x.LengthsOfStay == null || x.LengthsOfStay.LengthOfStay == null);

                        if (availStatusMessage == null)
                        {
                            availStatusMessage = new AvailStatusMessageType();
                            FillStatusApplicationControl(availStatusMessage, kvp.Value[0]); //Only data needed, it is never empty it has msinimum one element.
                            availStatusMessages.Add(availStatusMessage);
                            DataToExport.Add(new ChannelDataToExport()
                            {
                                ElemenType = kvp.Value[0].ElemenType,
                                ParticularElementMessage = availStatusMessage,
                            });
                        }

                        // The block replaces whatever the chosen message held before.
                        availStatusMessage.LengthsOfStay = lengthOfStaytmp;
                    }
                }
            }
            #endregion
        }

        #endregion

        #region Send Info to Channel

        #region Local functions

        /// <summary>
        /// Wraps one group of status messages in an OTA_HotelAvailNotifRQ with version 1, the
        /// export-wide echo token, a new transaction id, the shared POS sources, and the hotel and
        /// chain codes. It also renumbers LocatorID and UniqueID on the given message objects.
        /// </summary>
        private OTA_HotelAvailNotifRQ BuildAvailabilityMessage(List<AvailStatusMessageType> availStatusMessages, List<SourceType> sourceList)
        {
            OTA_HotelAvailNotifRQ ret = new OTA_HotelAvailNotifRQ();

            ret.Version = 1;
            string temp = GalreNex.GuidExt.ToHex(ExportMessageInformation.ExportProcessID);
            // The hex form of the process id is cut into four 8-character groups joined by '-', so
            // it must have at least 32 characters. Every request of one export carries this same
            // echo token.
            ret.EchoToken = temp.Substring(0, 8) + "-" + temp.Substring(8, 8) + "-" + temp.Substring(16, 8) + "-" + temp.Substring(24, 8);
            // The transaction id is a fresh hex GUID for each request.
            ret.TransactionId = GalreNex.GuidExt.ToHex(Guid.NewGuid());

            ret.TimeStampSpecified = true;
            // DateTime.Now is given the Utc kind without converting its value.
            ret.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);
            // A single message with a rate plan code in the group is enough to choose the rate
            // case for the whole request.
            ret.MessageContentCode = availStatusMessages.Any(x => !string.IsNullOrEmpty(x.StatusApplicationControl.RatePlanCode)) ? "3" : "1"; //Caso Tarifa = Incremental (3), Disponibilidad = Reset (1)
            ret.POS = sourceList.ToArray();
            ret.AvailStatusMessages = new OTA_HotelAvailNotifRQAvailStatusMessages();
            ret.AvailStatusMessages.HotelCode = _hotel.ChannelHotelCode;
            ret.AvailStatusMessages.ChainCode = _hotel.ChannelHotelChainCode;
            int locatorID = 1;
            // Numbering restarts at 1 for each request, so three messages get 1, 2 and 3. The same
            // number goes into UniqueID with type UNIQUEIDTYPE.
            foreach (AvailStatusMessageType availidt in availStatusMessages)
            {
                availidt.LocatorID = locatorID.ToString();
                availidt.UniqueID = new UniqueID_Type() { Type = UNIQUEIDTYPE, ID = locatorID.ToString() };
                locatorID++;
            }
            ret.AvailStatusMessages.AvailStatusMessage = availStatusMessages.ToArray();

            return ret;
        }


        /// <summary>
        /// Builds the same availability and price requests as SendParticularData, but never retries
        /// and stops at the first failed post or unclean reply. It throws ChannelResponseException
        /// when the last reply carried errors or warnings. It returns whether all posts succeeded
        /// and sets externalResponse to whether every reply was a clean success.
        /// </summary>
        protected bool SendParticularDataOld(out string error, out bool externalResponse)
        {
            #region Vars
            MessageAcknowledgementType messageRS = null;
            MessageAcknowledgementType mesAckRSTmp = null;
            externalResponse = true;
            error = string.Empty;
            ECode ecode = ECode.None;
            object resObj = null;

            List<SourceType> listSources = new List<SourceType>();
            SourceType source = null;

            // The POS holds one source with SOURCEREQUESTORIDTYPE and SOURCEREQUESTORIDID, shared
            // by every request.
            source = new SourceType();

            source.RequestorID = new SourceTypeRequestorID();
            source.RequestorID.Type = SOURCEREQUESTORIDTYPE;
            source.RequestorID.ID = SOURCEREQUESTORIDID;
            listSources.Add(source);

            bool noErrorSend = true;
            bool noErrorPost = true;
            #endregion

            // Restrictions are merged first, because AnalyzeRestrictions can add messages to
            // DataToExport that the selection below picks up.
            if (_lengthOfStayRestrictionsByStatusApplication?.Count > 0 || _restrictionsByStatusApplication?.Count > 0) AnalyzeRestrictions();

            #region Availability/Restrictions/Stop Sell

            // Restriction-only entries count as well, so availability requests are built even when
            // there are no availability rows.
            if (DataToExport.Any(x => x.ElemenType == EExportElementType.Availability || x.IsGeneralOrParticularRestriction))
            {
                #region Create Availability Messages

                List<OTA_HotelAvailNotifRQ> availabilityMessages = new List<OTA_HotelAvailNotifRQ>();
                OTA_HotelAvailNotifRQ availabilityMessage = null;
                Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> availOptimizationListRQ = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
                Dictionary<string, List<AvailStatusMessageType>> availByInvCode;
                List<AvailStatusMessageType> availByRatePlanCode;
                string invCode, ratePlanCode;

                foreach (ChannelDataToExport availdata in DataToExport.Where(x => x.ElemenType == EExportElementType.Availability || x.IsGeneralOrParticularRestriction))
                {
                    invCode = ((AvailStatusMessageType)availdata.ParticularElementMessage).StatusApplicationControl.InvTypeCode ?? string.Empty;
                    // Grouping is by room, then by rate plan, with EMPTYRATE standing in for a
                    // blank plan, as in SendParticularData.
                    ratePlanCode = !string.IsNullOrEmpty(((AvailStatusMessageType)availdata.ParticularElementMessage).StatusApplicationControl.RatePlanCode) ? ((AvailStatusMessageType)availdata.ParticularElementMessage).StatusApplicationControl.RatePlanCode : EMPTYRATE;
                    availOptimizationListRQ.TryGetValue(invCode, out availByInvCode);
                    if (availByInvCode == null)
                    {
                        availByInvCode = new Dictionary<string, List<AvailStatusMessageType>>();
                        availOptimizationListRQ.Add(invCode, availByInvCode);
                    }
                    availByInvCode.TryGetValue(ratePlanCode, out availByRatePlanCode);
                    if (availByRatePlanCode == null)
                    {
                        availByRatePlanCode = new List<AvailStatusMessageType>();
                        availByInvCode.Add(ratePlanCode, availByRatePlanCode);
                    }
                    availByRatePlanCode.Add((AvailStatusMessageType)availdata.ParticularElementMessage);
                }

                foreach (KeyValuePair<string, Dictionary<string, List<AvailStatusMessageType>>> invcode in availOptimizationListRQ)
                {
                    foreach (KeyValuePair<string, List<AvailStatusMessageType>> ratePlan in invcode.Value)
                    {
                        availabilityMessage = BuildAvailabilityMessage(ratePlan.Value, listSources);
                        availabilityMessages.Add(availabilityMessage);
                    }
                }

                #endregion

                #region Send Availability Messages
                int i = 0;
                OTA_HotelAvailNotifRQ requestRes = null;
                CommonTraceLog.GeneralLog.TraceVerbose("Availability messages to send = {0}", availabilityMessages.Count.ToString());
                // The loop stops after the first failed post or the first reply that is not a
                // clean success, so later requests are not sent.
                while (noErrorPost & noErrorSend && i < availabilityMessages.Count)
                {
                    messageRS = null;
                    requestRes = availabilityMessages[i];
                    CommonTraceLog.GeneralLog.TraceVerbose("Availability message {0} of {1}", i.ToString(), availabilityMessages.Count.ToString());
                    noErrorPost = HTTPPost(_urlSendExportData, AvailabilityTimeOut, requestRes, ChannelComunicationBase.EPostType.AvailRateUpdateRQ, out resObj, out error, out ecode);
                    if (resObj != null)
                        messageRS = resObj as MessageAcknowledgementType;

                    // A reply is clean only when it has a Success item and neither Errors nor
                    // Warnings, so warnings alone also stop sending.
                    noErrorSend = messageRS != null && messageRS.Items != null && messageRS.Items.OfType<SuccessType>().FirstOrDefault() != null
                        && !messageRS.Items.OfType<ErrorsType>().Any() && !messageRS.Items.OfType<WarningsType>().Any();
                    i++;
                }

                // Only the last reply is inspected. A failed post skips this block and is reported
                // through the return value instead.
                if (!noErrorSend & noErrorPost && messageRS != null && messageRS.Items != null && messageRS.Items.Any() && (messageRS.Items.OfType<ErrorsType>().Any() || messageRS.Items.OfType<WarningsType>().Any()))
                {
                    List<string> errors = new List<string>();
                    // Availability errors contribute ShortText only, while warnings add RecordID
                    // before ShortText. The joined text under an Availability/Restrictions heading
                    // becomes the exception message.
                    errors.AddRange(messageRS.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => x.ShortText));
                    errors.AddRange(messageRS.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => x.RecordID + " " + x.ShortText));
                    error = "Availability/Restrictions:<br></br>" + string.Join("<br></br>", errors.Where(x => !string.IsNullOrEmpty(x)).Distinct().Select(x => x.Trim()));
                    throw new ChannelResponseException(error);
                }
                #endregion
            }

            #endregion

            #region Rates
            bool noErrorSendPrice = true;
            bool noErrorPostPrice = true;
            // Prices are sent only while noErrorSend is still true after the availability pass.
            if (noErrorSend && DataToExport.Where(x => x.ElemenType == EExportElementType.Prices).Any())
            {
                #region Create OTA_HotelRateAmountNotifRQ Messages
                List<OTA_HotelRateAmountNotifRQ> priceMessageRQs = new List<OTA_HotelRateAmountNotifRQ>();
                OTA_HotelRateAmountNotifRQ priceMessage = null;
                Dictionary<string, List<RateAmountMessageType>> lstOptimizationPriceListRQ = new Dictionary<string, List<RateAmountMessageType>>();
                List<RateAmountMessageType> messagesByRatePlanCode;
                string ratePlanCode;

                foreach (ChannelDataToExport priceData in DataToExport.Where(x => x.ElemenType == EExportElementType.Prices))
                {
                    // Prices are grouped by rate plan alone. A null RatePlanCode would throw,
                    // because a dictionary key cannot be null.
                    ratePlanCode = ((RateAmountMessageType)priceData.ParticularElementMessage).StatusApplicationControl.RatePlanCode;
                    lstOptimizationPriceListRQ.TryGetValue(ratePlanCode, out messagesByRatePlanCode);
                    if (messagesByRatePlanCode == null)
                    {
                        messagesByRatePlanCode = new List<RateAmountMessageType>();
                        lstOptimizationPriceListRQ.Add(ratePlanCode, messagesByRatePlanCode);
                    }
                    ((RateAmountMessageType)priceData.ParticularElementMessage).LocatorID = (messagesByRatePlanCode.Count + 1).ToString();
                    messagesByRatePlanCode.Add((RateAmountMessageType)priceData.ParticularElementMessage);
                }

                foreach (List<RateAmountMessageType> messagesToSentByRatePlanCode in lstOptimizationPriceListRQ.Values)
                {
                    priceMessage = new OTA_HotelRateAmountNotifRQ();
                    priceMessageRQs.Add(priceMessage);

                    priceMessage.Version = 1;
                    priceMessage.MessageContentCode = "8";
                    string temp = GalreNex.GuidExt.ToHex(ExportMessageInformation.ExportProcessID);
                    priceMessage.EchoToken = temp.Substring(0, 8) + "-" + temp.Substring(8, 8) + "-" + temp.Substring(16, 8) + "-" + temp.Substring(24, 8);
                    priceMessage.TimeStampSpecified = true;
                    priceMessage.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);
                    priceMessage.TransactionId = GalreNex.GuidExt.ToHex(Guid.NewGuid());
                    priceMessage.POS = listSources.ToArray();
                    priceMessage.RateAmountMessages = new OTA_HotelRateAmountNotifRQRateAmountMessages();
                    priceMessage.RateAmountMessages.HotelCode = _hotel.ChannelHotelCode;
                    priceMessage.RateAmountMessages.ChainCode = _hotel.ChannelHotelChainCode;
                    priceMessage.RateAmountMessages.RateAmountMessage = messagesToSentByRatePlanCode.ToArray();
                }
                #endregion

                #region Send Price Messages
                int i = 0;
                OTA_HotelRateAmountNotifRQ requestRes = null;
                CommonTraceLog.GeneralLog.TraceVerbose("Price messages to send = {0}", priceMessageRQs.Count.ToString());
                while (noErrorPostPrice & noErrorSendPrice && i < priceMessageRQs.Count)
                {
                    mesAckRSTmp = null;
                    requestRes = priceMessageRQs[i];
                    CommonTraceLog.GeneralLog.TraceVerbose("Price message {0} of {1}", i.ToString(), priceMessageRQs.Count.ToString());
                    noErrorPostPrice = HTTPPost(_urlSendExportData, PricesTimeOut, requestRes, ChannelComunicationBase.EPostType.RateUpdateRQ, out resObj, out error, out ecode);
                    if (resObj != null)
                        mesAckRSTmp = resObj as MessageAcknowledgementType;

                    noErrorSendPrice = mesAckRSTmp != null && mesAckRSTmp.Items != null && mesAckRSTmp.Items.OfType<SuccessType>().FirstOrDefault() != null
                        && !mesAckRSTmp.Items.OfType<ErrorsType>().Any() && !mesAckRSTmp.Items.OfType<WarningsType>().Any();
                    i++;
                }

                if (!noErrorSendPrice & noErrorPostPrice && mesAckRSTmp != null && mesAckRSTmp.Items != null && mesAckRSTmp.Items.Any() && (mesAckRSTmp.Items.OfType<ErrorsType>().Any() || mesAckRSTmp.Items.OfType<WarningsType>().Any()))
                {
                    List<string> errors = new List<string>();
                    // Unlike availability errors, price errors also carry RecordID in front of
                    // ShortText.
                    errors.AddRange(mesAckRSTmp.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => x.RecordID + " " + x.ShortText));
                    errors.AddRange(mesAckRSTmp.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => x.RecordID + " " + x.ShortText));
                    error = "Prices:<br></br>" + string.Join("<br></br>", errors.Where(x => !string.IsNullOrEmpty(x)).Distinct().Select(x => x.Trim()));
                    throw new ChannelResponseException(error);
                }
                #endregion
            }
            #endregion

            // externalResponse is true only if both passes ended with clean replies. The return
            // value reflects the posts only.
            externalResponse = noErrorSend & noErrorSendPrice;
            return noErrorPost & noErrorPostPrice;
        }

        /// <summary>
        /// Classifies an availability reply. A clean success gives None. A reply with Errors or
        /// Warnings gives ChannelResponse and adds their texts to errorList, tagged
        /// OTA_HotelAvailNotifRQ. Any other reply, including null or a non-acknowledgement object,
        /// also gives None and adds nothing.
        /// </summary>
        protected virtual ECode AnalizeAvailabilityChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList,
                        List<string> warningList)
        {
            ECode ecode = ECode.None;
            MessageAcknowledgementType messageRS = null;
            if (retrievalResponse != null)
            {
                messageRS = retrievalResponse as MessageAcknowledgementType;
            }

            if (messageRS != null && messageRS.Items != null && messageRS.Items.OfType<SuccessType>().FirstOrDefault() != null
                && !messageRS.Items.OfType<ErrorsType>().Any() && !messageRS.Items.OfType<WarningsType>().Any())
                ecode = ECode.None;
            else if (messageRS != null && messageRS.Items != null && messageRS.Items.Any() && (messageRS.Items.OfType<ErrorsType>().Any() || messageRS.Items.OfType<WarningsType>().Any()))
            {
                // Distinct runs on the error objects before their text is taken, so different
                // objects with equal text can still appear twice until GetErrors removes repeated
                // pairs.
                errorList.AddRange(messageRS.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelAvailNotifRQ", x.ShortText)));
                errorList.AddRange(messageRS.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => Tuple.Create("OTA_HotelAvailNotifRQ", x.RecordID + " " + x.ShortText)));
                ecode = ECode.ChannelResponse;
            }

            return ecode;
        }

        /// <summary>
        /// Same classification for price replies, with entries tagged OTA_HotelRateAmountNotifRQ so
        /// that GetErrors files them under the prices heading.
        /// </summary>
        protected virtual ECode AnalizePriceChannelResponse(object retrievalResponse, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList,
                        List<string> warningList)
        {
            ECode ecode = ECode.None;
            MessageAcknowledgementType messageRS = null;
            if (retrievalResponse != null)
            {
                messageRS = retrievalResponse as MessageAcknowledgementType;
            }

            if (messageRS != null && messageRS.Items != null && messageRS.Items.OfType<SuccessType>().FirstOrDefault() != null
                    && !messageRS.Items.OfType<ErrorsType>().Any() && !messageRS.Items.OfType<WarningsType>().Any())
                ecode = ECode.None;
            else if (messageRS != null && messageRS.Items != null && messageRS.Items.Any() && (messageRS.Items.OfType<ErrorsType>().Any() || messageRS.Items.OfType<WarningsType>().Any()))
            {
                errorList.AddRange(messageRS.Items.OfType<ErrorsType>().SelectMany(x => x.Error).Distinct().Select(x => Tuple.Create("OTA_HotelRateAmountNotifRQ", x.ShortText)));
                errorList.AddRange(messageRS.Items.OfType<WarningsType>().SelectMany(x => x.Warning).Distinct().Select(x => Tuple.Create("OTA_HotelRateAmountNotifRQ",x.RecordID + " " + x.ShortText)));
                ecode = ECode.ChannelResponse;
            }

            return ecode;
        }

        /// <summary>
        /// Joins the errors grouped by message type
        /// </summary>
        /// <param name="errorList"></param>
        /// <param name="communicationList"></param>
        /// <returns></returns>
        protected virtual string GetErrors(List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList)
        {
            // Groups entries by Item1 under an availability heading and a prices heading. Empty
            // texts are skipped, repeated pairs removed, texts trimmed, and everything joined with
            // <br></br>. For example, one availability error A and one price error B give
            // Availability/Restrictions:<br></br>A<br></br>Prices:<br></br>B. With no entries the
            // result is an empty string.
            string error = string.Empty;
            List<Tuple<string, string>> allErrors = new List<Tuple<string, string>>();
            allErrors.AddRange(errorList);
            allErrors.AddRange(communicationList);

            List<string> list = new List<string>();            
                       
            if (allErrors.Any(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
                 list.Add("Availability/Restrictions:<br></br>" + string.Join("<br></br>", allErrors.Where(x => x.Item1 == "OTA_HotelAvailNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            if(allErrors.Any(x => x.Item1 == "OTA_HotelRateAmountNotifRQ" && !string.IsNullOrEmpty(x.Item2)))
            {
                list.Add("Prices:<br></br>" + string.Join("<br></br>", allErrors.Where(x => x.Item1 == "OTA_HotelRateAmountNotifRQ" && !string.IsNullOrEmpty(x.Item2)).Distinct().Select(x => x.Item2.Trim())));
            }
            if (list.Any()) error = string.Join("<br></br>", list.Select(x => x.Trim()));
            return error;
        }

        /// <summary>
        /// Posts one availability request and records the outcome. A post with ecode None and a
        /// reply goes through AnalizeAvailabilityChannelResponse. A communication failure adds its
        /// text to communicationList, and a response failure adds it to errorList, both tagged
        /// OTA_HotelAvailNotifRQ. The returned code drives the retries in SendParticularData.
        /// </summary>
        protected ECode SendAvailabilityToChannel(object deltaMessage, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode ecode = ECode.None;
            string error = string.Empty;
            object resObj = null;
            HTTPPost(
                _urlSendExportData, AvailabilityTimeOut, deltaMessage, ChannelComunicationBase.EPostType.AvailRateUpdateRQ,
                out resObj, out error, out ecode);

            #region Evaluate, analize, record about the response

            // An ecode of None with no reply object is returned as None without adding anything to
            // the lists.
            if (ecode == ECode.None && resObj != null)
            {
                ecode = AnalizeAvailabilityChannelResponse(resObj, errorList, communicationList, warningList);               
            }
            else if (ecode == ECode.ChannelComunication)
            {
                communicationList.Add(Tuple.Create("OTA_HotelAvailNotifRQ", error));
            }
            else if (ecode == ECode.ChannelResponse)
            {
                errorList.Add(Tuple.Create("OTA_HotelAvailNotifRQ", error));
            }

            #endregion

            return ecode;
        }

        /// <summary>
        /// Same flow for one price request, using PricesTimeOut and the OTA_HotelRateAmountNotifRQ
        /// tag.
        /// </summary>
        protected ECode SendPriceToChannel(object deltaMessage, List<Tuple<string, string>> errorList, List<Tuple<string, string>> communicationList, List<string> warningList)
        {
            ECode ecode = ECode.None;
            string error = string.Empty;
            object resObj = null;

            HTTPPost(
                _urlSendExportData, PricesTimeOut, deltaMessage, ChannelComunicationBase.EPostType.RateUpdateRQ,
                out resObj, out error, out ecode);

            #region Evaluate, analize, record about the response
            if (ecode == ECode.None && resObj != null)
            {
                ecode = AnalizePriceChannelResponse(resObj, errorList, communicationList, warningList);         
            }
            else if (ecode == ECode.ChannelComunication)
            {
                communicationList.Add(Tuple.Create("OTA_HotelRateAmountNotifRQ", error));
            }
            else if (ecode == ECode.ChannelResponse)
            {
                errorList.Add(Tuple.Create("OTA_HotelRateAmountNotifRQ", error));
            }

            #endregion

            return ecode;
        }

        /// <summary>
        /// Merges restrictions, then sends the availability requests one by one, then the price
        /// requests, retrying a request after communication failures up to MaxCommunicationRetry
        /// times. Response errors do not stop later requests. A communication failure that survives
        /// its retries stops all further sending, prices included. The method throws
        /// ChannelResponseException if any request got a response error, otherwise
        /// ChannelCommunicationException if any had a communication failure, and otherwise returns
        /// true.
        /// </summary>
        protected override bool SendParticularData(out string error, out bool externalResponse)
        {
            #region Vars
            externalResponse = true;
            bool noError = true;
            bool noErrorSend = true, noErrorSendPrice = true;


            List<SourceType> listSources = new List<SourceType>();
            SourceType source = null;
            source = new SourceType();
            source.RequestorID = new SourceTypeRequestorID();
            source.RequestorID.Type = SOURCEREQUESTORIDTYPE;
            source.RequestorID.ID = SOURCEREQUESTORIDID;
            listSources.Add(source);

            List<Tuple<string, string>> errorList = new List<Tuple<string, string>>();
            List<Tuple<string, string>> communicationList = new List<Tuple<string, string>>();
            List<string> warningList = new List<string>();
            // The send helpers write response errors into commmunicationListAux and communication
            // failures into communicationList. A retry clears all three lists first, which drops
            // the entries of the failed attempt. commmunicationListAux is then appended to
            // errorList after each request, and GetErrors removes repeated pairs.
            List<Tuple<string, string>> commmunicationListAux = new List<Tuple<string, string>>();
            List<ECode> ecodeList = new List<ECode>();
            int cont = 0;
            error = string.Empty;
            ECode ecode = ECode.None;
            #endregion

            #region Availability/Restrictions/Stop Sell

            // This has to run before the DataToExport check below, because it can add messages
            // that exist only for restrictions.
            if (_lengthOfStayRestrictionsByStatusApplication?.Count > 0 || _restrictionsByStatusApplication?.Count > 0) AnalyzeRestrictions();

            if (DataToExport.Any(x => x.ElemenType == EExportElementType.Availability || x.IsGeneralOrParticularRestriction))
            {
                List<OTA_HotelAvailNotifRQ> availList = new List<OTA_HotelAvailNotifRQ>();
                #region Create Availability Messages

                OTA_HotelAvailNotifRQ availMsg = null;
                #region Availability Messages to Send with new logic
                Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>> lstOptimizationAvailListRQ = new Dictionary<string, Dictionary<string, List<AvailStatusMessageType>>>();
                Dictionary<string, List<AvailStatusMessageType>> lstAvailListRQByInvCode;
                List<AvailStatusMessageType> lstAvailListRQByRatePlanCode;
                string _invCode, _ratePlanCode;

                foreach (ChannelDataToExport availData in DataToExport.Where(x => x.ElemenType == EExportElementType.Availability || x.IsGeneralOrParticularRestriction))
                {
                    // The room code is used as a dictionary key, so entries with no room code (a
                    // null InvTypeCode) are grouped under the empty string.
                    _invCode = ((AvailStatusMessageType)availData.ParticularElementMessage).StatusApplicationControl.InvTypeCode ?? string.Empty;
                    // Each availability request carries one room and one rate plan. For example,
                    // two DBL messages for plan BAR and one DBL message with no plan become two
                    // requests.
                    _ratePlanCode = !string.IsNullOrEmpty(((AvailStatusMessageType)availData.ParticularElementMessage).StatusApplicationControl.RatePlanCode) ? ((AvailStatusMessageType)availData.ParticularElementMessage).StatusApplicationControl.RatePlanCode : EMPTYRATE;
                    lstOptimizationAvailListRQ.TryGetValue(_invCode, out lstAvailListRQByInvCode);
                    if (lstAvailListRQByInvCode == null)
                    {
                        lstAvailListRQByInvCode = new Dictionary<string, List<AvailStatusMessageType>>();
                        lstOptimizationAvailListRQ.Add(_invCode, lstAvailListRQByInvCode);
                    }
                    lstAvailListRQByInvCode.TryGetValue(_ratePlanCode, out lstAvailListRQByRatePlanCode);
                    if (lstAvailListRQByRatePlanCode == null)
                    {
                        lstAvailListRQByRatePlanCode = new List<AvailStatusMessageType>();
                        lstAvailListRQByInvCode.Add(_ratePlanCode, lstAvailListRQByRatePlanCode);
                    }
                    lstAvailListRQByRatePlanCode.Add((AvailStatusMessageType)availData.ParticularElementMessage);
                }
                #endregion

                foreach (KeyValuePair<string, Dictionary<string, List<AvailStatusMessageType>>> inv in lstOptimizationAvailListRQ)
                {
                    foreach (KeyValuePair<string, List<AvailStatusMessageType>> ratePlan in inv.Value)
                    {
                        availMsg = BuildAvailabilityMessage(ratePlan.Value, listSources);
                        availList.Add(availMsg);
                    }
                }

                #endregion

                #region Send Availability Messages
                if (availList.Any())
                {
                    CommonTraceLog.GeneralLog.TraceVerbose("Availability messages to send = {0}", availList.Count.ToString());
                    int i = 0;

                    OTA_HotelAvailNotifRQ requestRes = null;
                    // Sending continues past response errors and stops only when a request still
                    // fails with a communication error after its retries.
                    while (i < availList.Count & noError)
                    {
                        cont = 0;
                        requestRes = availList[i];
                        CommonTraceLog.GeneralLog.TraceVerbose("Availability message {0} of {1}", (i + 1).ToString(), availList.Count.ToString());                        
                        ecode = SendAvailabilityToChannel(requestRes, commmunicationListAux, communicationList, warningList);
                        
                        // For example, with MaxCommunicationRetry 1, a request that fails with a
                        // communication error is sent once more. If that attempt also fails,
                        // noError becomes false and no further availability or price request is
                        // sent.
                        if (ecode == ECode.ChannelComunication)
                        {
                            if (cont < MaxCommunicationRetry)
                            {
                                while (ecode == ECode.ChannelComunication && cont < MaxCommunicationRetry)
                                {
                                    commmunicationListAux.Clear();
                                    communicationList.Clear();
                                    warningList.Clear();

                                    CommonTraceLog.GeneralLog.TraceVerbose(@"Availability message {0} of {1} retry {2}", (i + 1).ToString(), availList.Count.ToString(), (cont + 1).ToString());
                                    ecode = SendAvailabilityToChannel(requestRes, commmunicationListAux, communicationList, warningList);
                                    cont++;
                                }
                            }
                        }

                        i++;
                        noError = (ecode != ECode.ChannelComunication);
                        ecodeList.Add(ecode);
                        errorList.AddRange(commmunicationListAux);
                        Warnings.AddRangeSafe(warningList);
                        // noErrorSend stays true only if every availability request ended with
                        // None.
                        noErrorSend &= (ecode == ECode.None);
                    }
                }

                #endregion
            }
            #endregion

            #region Prices

            // Price requests are built even when availability sending stopped, but they are sent
            // only while noError is true.
            List<OTA_HotelRateAmountNotifRQ> priceMessageRQs = new List<OTA_HotelRateAmountNotifRQ>();
            if (DataToExport.Where(x => x.ElemenType == EExportElementType.Prices).Any())
            {
                #region Create OTA_HotelRateAmountNotifRQ Messages
                OTA_HotelRateAmountNotifRQ priceMessage = null;
                #region Rates Messages to Send with new logic

                Dictionary<string, List<RateAmountMessageType>> lstOptimizationPriceListRQ = new Dictionary<string, List<RateAmountMessageType>>();
                List<RateAmountMessageType> lstPriceListRQ;
                string _ratePlanCode;

                foreach (ChannelDataToExport availData in DataToExport.Where(x => x.ElemenType == EExportElementType.Prices))
                {
                    // Grouped by rate plan alone. A null RatePlanCode would throw as a dictionary
                    // key.
                    _ratePlanCode = ((RateAmountMessageType)availData.ParticularElementMessage).StatusApplicationControl.RatePlanCode;
                    lstOptimizationPriceListRQ.TryGetValue(_ratePlanCode, out lstPriceListRQ);
                    if (lstPriceListRQ == null)
                    {
                        lstPriceListRQ = new List<RateAmountMessageType>();
                        lstOptimizationPriceListRQ.Add(_ratePlanCode, lstPriceListRQ);
                    }
                    ((RateAmountMessageType)availData.ParticularElementMessage).LocatorID = (lstPriceListRQ.Count + 1).ToString();
                    // The LocatorID set just above is the 1-based position within the rate plan
                    // group, so the third BAR price gets 3.
                    lstPriceListRQ.Add((RateAmountMessageType)availData.ParticularElementMessage);
                }

                #endregion

                #region Create OTA_HotelRateAmountNotifRQ

                foreach (List<RateAmountMessageType> messagesToSentByRatePlanCode in lstOptimizationPriceListRQ.Values)
                {
                    priceMessage = new OTA_HotelRateAmountNotifRQ();
                    priceMessageRQs.Add(priceMessage);

                    priceMessage.Version = 1;
                    priceMessage.MessageContentCode = "8";
                    // The echo token has the same export-wide format as the availability requests,
                    // while the transaction id below is new for each request.
                    string temp = GalreNex.GuidExt.ToHex(ExportMessageInformation.ExportProcessID);
                    priceMessage.EchoToken = temp.Substring(0, 8) + "-" + temp.Substring(8, 8) + "-" + temp.Substring(16, 8) + "-" + temp.Substring(24, 8);
                    priceMessage.TimeStampSpecified = true;
                    priceMessage.TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);
                    priceMessage.TransactionId = GalreNex.GuidExt.ToHex(Guid.NewGuid());
                    priceMessage.POS = listSources.ToArray();
                    priceMessage.RateAmountMessages = new OTA_HotelRateAmountNotifRQRateAmountMessages();
                    priceMessage.RateAmountMessages.HotelCode = _hotel.ChannelHotelCode;
                    priceMessage.RateAmountMessages.ChainCode = _hotel.ChannelHotelChainCode;
                    priceMessage.RateAmountMessages.RateAmountMessage = messagesToSentByRatePlanCode.ToArray();
                }

                #endregion

                #endregion
            }

            #region Send Price Messages
            // noError is false here only when an availability request ended with a communication
            // failure after its retries.
            if (priceMessageRQs.Any() & noError)
            {
                int i = 0;

                CommonTraceLog.GeneralLog.TraceVerbose("Price messages to send = {0}", priceMessageRQs.Count.ToString());
                OTA_HotelRateAmountNotifRQ requestRes = null;
               
                // Same retry and stop rules as the availability loop, using the same shared lists.
                while (i < priceMessageRQs.Count & noError)
                {
                    cont = 0;
                    requestRes = priceMessageRQs[i];
                    CommonTraceLog.GeneralLog.TraceVerbose("Price message {0} of {1}", (i+1).ToString(), priceMessageRQs.Count.ToString());
                    ecode = SendPriceToChannel(requestRes, commmunicationListAux, communicationList, warningList);

                    if (ecode == ECode.ChannelComunication)
                    {
                        if (cont < MaxCommunicationRetry)
                        {
                            while (ecode == ECode.ChannelComunication && cont < MaxCommunicationRetry)
                            {
                                commmunicationListAux.Clear();
                                communicationList.Clear();
                                warningList.Clear();

                                CommonTraceLog.GeneralLog.TraceVerbose(@"Price message {0} of {1} retry {2}", (i + 1).ToString(), priceMessageRQs.Count.ToString(), (cont + 1).ToString());
                                ecode = SendPriceToChannel(requestRes, commmunicationListAux, communicationList, warningList);
                                cont++;
                            }
                        }
                    }

                    i++;
                    noError = (ecode != ECode.ChannelComunication);
                    ecodeList.Add(ecode);
                    errorList.AddRange(commmunicationListAux);
                    Warnings.AddRangeSafe(warningList);
                    // noErrorSendPrice stays true only if every price request ended with None.
                    noErrorSendPrice &= (ecode == ECode.None);
                }
            }
            #endregion

            #endregion            

            // externalResponse is true only when every request that was sent returned None.
            externalResponse = noErrorSend & noErrorSendPrice;
            // The error text is built before either throw, and the same text becomes the exception
            // message.
            error = GetErrors(errorList, communicationList);

            // A response error takes precedence when both kinds occurred. For example, one
            // rejected request followed by a request that failed to communicate raises
            // ChannelResponseException.
            if (ecodeList.Any(x=> x == ECode.ChannelResponse))
            {
                throw new ChannelResponseException(error);
            }

            if (ecodeList.Any(x => x == ECode.ChannelComunication))
            {
                throw new ChannelCommunicationException(error);
            }

            return true;
        }
        #endregion
        #endregion

        protected override void FindPMSDataToExport()
        {
            FindAlmeVoDataToExport();
        }

        #endregion

    }
}
