/*
 * Retrieves a hotel's room types and rate plans from Fastbooking so they can be offered as mapping
 * choices. A room-rate request is built as an OTA_HotelAvailRQ for the hotel code and serialized
 * into a SOAP envelope with a WS-Security username token. It is posted through the base class's
 * HTTPPost. The SOAP body of the response is deserialized into OTA_HotelAvailRS. A response
 * without a Success item is rejected. The response is then flattened into the base class's
 * room-type list and a rate list keyed by room type. Each rate label is annotated with the update
 * restrictions the channel reports. Only the ChannelRoomRateRQ post type is handled; other types
 * produce no request and no result.
 */
using ExternalChannel.CHNExceptions;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using FastbookingMessages;
using GalreNex;

namespace ExternalChannel.Business
{
    public class CHN_FastbookingImportClassifiers : ChannelImportClassifiersBase
    {
        public ExternalChannelsCommon.EFastbookingExportType FastbookingExportType
        {
            get
            {
                return _fastbookingExportType;
            }
            set
            {
                _fastbookingExportType = value;
            }
        }
        protected string UrlFastbookingGetHotelClassifiers { get; set; }
        protected string FixPasswordComunication { get; set; }
        /// <summary>
        /// Defaults to RoomRateBasedAllotment. In that mode, NO_UPDATES and NO_AVAILABILITY rate
        /// plans are labelled "not avail"; in any other mode that label is never added.
        /// </summary>
        public ExternalChannelsCommon.EFastbookingExportType _fastbookingExportType = ExternalChannelsCommon.EFastbookingExportType.RoomRateBasedAllotment;

        /// <summary>
        /// Rate plans with this code are skipped entirely when the rate list is built.
        /// </summary>
        private const string HOUSERATE = "HOUSE";
        /// <summary>
        /// These four codes are matched against each rate plan's AdditionalDetails to build the
        /// suffix on the rate label.
        /// </summary>
        private const string NO_UPDATES = "NO_UPDATES";
        private const string NO_RATES = "NO_RATES";
        private const string NO_AVAILABILITY = "NO_AVAILABILITY";
        private const string NO_RESTRICTIONS = "NO_RESTRICTIONS";

        #region Channel Credentials

        /// <summary>
        /// The SOAP username is the hotel code rather than the channel user passed to the
        /// constructor. The password comes from the configured fixed value.
        /// </summary>
        protected override string ChannelUserCommunication { get { return ChannelHotelCode; } }
        protected override string ChannelPassCommunication { get { return this.FixPasswordComunication; } }

        protected int ExternalTimeOut { get; set; }

        #endregion

        #region Business Methods
        public CHN_FastbookingImportClassifiers(
            string channelUser,
            string channelPassword,
            string channelHotelCode,
            string externalEndPoint,
            EFastbookingExportType fastbookingExportType,
            Dictionary<EUrlType, string> specificUrls,
            ChannelConfigurationDefault defaultConfigurations,
            int? timeout)
            : base(channelUser, channelPassword, channelHotelCode, externalEndPoint)
        {
            // TryGetValue sets urlClassifiers to null when the key is missing. The IsNullOrEmpty
            // test below therefore falls back to the configured URL for a missing key, a null
            // dictionary or an empty override.
            string urlClassifiers = string.Empty;

            if (specificUrls != null && specificUrls.Any())
            {
                specificUrls.TryGetValue(EUrlType.AskExternalRoomRate, out urlClassifiers);
            }
            // defaultConfigurations is dereferenced here and below without a null check, so it
            // must always be supplied.
            this.ExternalTimeOut = timeout ?? defaultConfigurations.TimeOutGetClassifiers;
            this.UrlFastbookingGetHotelClassifiers = !string.IsNullOrEmpty(urlClassifiers) ? urlClassifiers : defaultConfigurations.UrlGetClassifiers;
            this.FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
        }

        /// <summary>
        /// Retrieves classifiers from channel
        /// </summary>       
        /// <param name="postType"></param>
        /// <param name="retrievalResponse"></param>
        /// <returns></returns>
        protected override bool ClassifiersRetrieveCommunication(out object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            retrievalResponse = null;
            string logTxtComunication = string.Empty;
            ECode chStatus = ECode.None;
            bool outBoolean = false;

            // Only room-rate requests are built. For any other post type, nothing is sent,
            // retrievalResponse stays null and the method returns false.
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                OTA_HotelAvailRQ oTA_HotelAvailRQ = new OTA_HotelAvailRQ();
                // Each request gets a fresh GUID echo token and a local-time timestamp.
                // AvailRatesOnly is set to false explicitly.
                oTA_HotelAvailRQ.EchoToken = Guid.NewGuid().ToString();
                oTA_HotelAvailRQ.Version = 1.0m;
                oTA_HotelAvailRQ.TimeStampSpecified = true;
                oTA_HotelAvailRQ.TimeStamp = DateTime.Now;
                oTA_HotelAvailRQ.AvailRatesOnlySpecified = true;
                oTA_HotelAvailRQ.AvailRatesOnly = false;

                oTA_HotelAvailRQ.AvailRequestSegments = new OTA_HotelAvailRQAvailRequestSegments();
                // The request carries exactly one segment of type Room, with one criterion that
                // references only this hotel's code.
                oTA_HotelAvailRQ.AvailRequestSegments.AvailRequestSegment = new AvailRequestSegmentsTypeAvailRequestSegment[1];
                oTA_HotelAvailRQ.AvailRequestSegments.AvailRequestSegment[0] = new AvailRequestSegmentsTypeAvailRequestSegment();
                oTA_HotelAvailRQ.AvailRequestSegments.AvailRequestSegment[0].AvailReqTypeSpecified = true;
                oTA_HotelAvailRQ.AvailRequestSegments.AvailRequestSegment[0].AvailReqType = AvailRequestSegmentsTypeAvailRequestSegmentAvailReqType.Room;
                oTA_HotelAvailRQ.AvailRequestSegments.AvailRequestSegment[0].HotelSearchCriteria = new AvailRequestSegmentsTypeAvailRequestSegmentHotelSearchCriteria();
                oTA_HotelAvailRQ.AvailRequestSegments.AvailRequestSegment[0].HotelSearchCriteria.Criterion = new HotelSearchCriteriaTypeCriterion[1];
                oTA_HotelAvailRQ.AvailRequestSegments.AvailRequestSegment[0].HotelSearchCriteria.Criterion[0] = new HotelSearchCriteriaTypeCriterion();
                oTA_HotelAvailRQ.AvailRequestSegments.AvailRequestSegment[0].HotelSearchCriteria.Criterion[0].HotelRef = new ItemSearchCriterionTypeHotelRef[1];
                oTA_HotelAvailRQ.AvailRequestSegments.AvailRequestSegment[0].HotelSearchCriteria.Criterion[0].HotelRef[0] = new ItemSearchCriterionTypeHotelRef();
                oTA_HotelAvailRQ.AvailRequestSegments.AvailRequestSegment[0].HotelSearchCriteria.Criterion[0].HotelRef[0].HotelCode = ChannelHotelCode;

                // HTTPPost serializes the request with SerializeObject and parses the reply with
                // DeserializeObject. An exception from either, including the
                // ChannelResponseException raised for a reply without a Success item, propagates
                // to the caller.
                outBoolean = HTTPPost(UrlFastbookingGetHotelClassifiers, ExternalTimeOut, oTA_HotelAvailRQ, postType, out retrievalResponse, out logTxtComunication, out chStatus); ;
            }

            // Success is judged only by whether a deserialized response came back, regardless of
            // the value HTTPPost returned.
            return retrievalResponse != null;
        }

        /// <summary>
        /// Gets body element from xml
        /// </summary>
        /// <param name="elementName"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        protected override XmlNode GetBodyElement(string elementName, XmlDocument doc)
        {
            XmlNode retNode = null;
            // Matching uses the literal qualified names "soap-env:Envelope" and "soap-env:Body". A
            // response that uses another prefix yields null, and DeserializeObject then returns
            // null.
            XmlNode envelope = doc["soap-env:Envelope"];
            if (envelope != null)
            {
                foreach (XmlNode envelChild in envelope.ChildNodes)
                {
                    if (envelChild.Name == "soap-env:Body")
                    {
                        // Only the first Body element is searched, and the first child whose
                        // qualified name equals elementName is returned. The outer break stops the
                        // search after that Body even when nothing matched.
                        foreach (XmlNode bodyChild in envelChild.ChildNodes)
                            if (bodyChild.Name == elementName)
                            {
                                retNode = bodyChild;
                                break;
                            }
                        break;
                    }
                }
            }
            return retNode;
        }

        protected override Object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, no external DTDs or entities are fetched while the response is
            // parsed.
            doc.XmlResolver = null;
            doc.LoadXml(responseObj);
            XmlNode node = null;
            Object deserialized = null;
            XmlSerializer deserializer = null;

            // For other post types, no serializer is created, so the method returns null without
            // inspecting the body.
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                deserializer = new XmlSerializer(typeof(OTA_HotelAvailRS));
                node = GetBodyElement("OTA_HotelAvailRS", doc);
            }

            var encoding = new UTF8Encoding();
            if (deserializer != null && node != null)
            {
                // The body element's outer XML is re-encoded as UTF-8 bytes so that the serializer
                // reads the OTA_HotelAvailRS element on its own, without the SOAP wrapper.
                MemoryStream ms = new MemoryStream(encoding.GetBytes(node.OuterXml));
                XmlTextWriter xtx = new XmlTextWriter(ms, Encoding.UTF8);
                deserialized = deserializer.Deserialize(ms);

                if (deserialized != null)
                {
                    //Check empty result
                    if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ
                        && (((OTA_HotelAvailRS)deserialized).Items == null || !((object[])((OTA_HotelAvailRS)deserialized).Items).Any(x => x is SuccessType)))
                    {
                        // The reply is rejected when Items is null or holds no SuccessType entry.
                        // This turns a well-formed but unsuccessful reply into an exception
                        // instead of a null result.
                        throw new ChannelResponseException("Error");
                    }
                }
            }

            return deserialized;
        }

        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string responseComunication = string.Empty;
            XmlSerializer serializer = null;
            XmlDocument doc = new XmlDocument();
            XmlNode node = null;

            // Other post types leave the serializer null, and an empty string is returned.
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
                serializer = new XmlSerializer(typeof(OTA_HotelAvailRQ));

            if (serializer != null)
            {
                MemoryStream stream = new MemoryStream();
                serializer.Serialize(stream, requestObj);
                stream.Position = 0;
                StreamReader reader = new StreamReader(stream);
                string xmlStr = reader.ReadToEnd();
                // Loading the serialized text into a document lets the root OTA_HotelAvailRQ
                // element be taken on its own. This leaves out the XML declaration, which could
                // not appear inside the SOAP Body.
                doc.LoadXml(xmlStr);

                if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
                    node = doc["OTA_HotelAvailRQ"];

                if (node != null)
                {
                    // Credentials are inserted into the WS-Security header XML-escaped, so
                    // characters such as '<' or '&' in them cannot produce invalid XML.
                    responseComunication = @"<soap-env:Envelope xmlns:soap-env='http://schemas.xmlsoap.org/soap/envelope/'> <soap-env:Header>   <wsse:Security xmlns:wsse='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' soap:mustUnderstand=""1"">      <wsse:UsernameToken>      <wsse:Username>" + System.Security.SecurityElement.Escape(ChannelUserCommunication) + @"</wsse:Username>       <wsse:Password Type='http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText'>" + System.Security.SecurityElement.Escape(ChannelPassCommunication) + @"</wsse:Password>     </wsse:UsernameToken>   </wsse:Security> </soap-env:Header> <soap-env:Body> " + node.OuterXml + @"</soap-env:Body> </soap-env:Envelope> ";
                }
            }

            return responseComunication;
        }

        /// <summary>
        /// Serializes the parsed response back to XML text for the diagnostic output of
        /// ClassifiersRetrieveInformation. The object must be an OTA_HotelAvailRS for the
        /// serializer to accept it.
        /// </summary>
        protected virtual string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer serializer = null;
            serializer = new XmlSerializer(typeof(OTA_HotelAvailRS));
            MemoryStream stream = new MemoryStream();
            serializer.Serialize(stream, responseObj);
            stream.Position = 0;
            StreamReader reader = new StreamReader(stream);
            string xmlStr = reader.ReadToEnd();

            return xmlStr;
        }

        protected override bool ProcessChannelResponse(object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            bool outBoolean = false;

            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                // Tracks room type codes already added, so that each code appears only once in the
                // room-type list even when it occurs in several room stays.
                Dictionary<string, string> processedRoomTypes = new Dictionary<string, string>();
                var otA_HotelAvailRS = (OTA_HotelAvailRS)retrievalResponse;

                // Returns true whenever a Success item is present, even if the reply contains no
                // room stays and both lists stay unchanged.
                if (otA_HotelAvailRS != null && otA_HotelAvailRS.Items != null && otA_HotelAvailRS.Items.Any(x => x is SuccessType))
                {
                    outBoolean = true;

                    if (otA_HotelAvailRS.Items.Any(x => x is OTA_HotelAvailRSRoomStays))
                    {
                        foreach (var roomStaysItem in otA_HotelAvailRS.Items.Where(x => x is OTA_HotelAvailRSRoomStays && ((OTA_HotelAvailRSRoomStays)x).RoomStay != null))
                        {
                            // Room stays missing either RoomTypes or RatePlans are skipped, so a
                            // room type is listed only when it comes with rate plans.
                            foreach (var roomStayItem in ((OTA_HotelAvailRSRoomStays)roomStaysItem).RoomStay.Where(x => x.RoomTypes != null && x.RatePlans != null))
                            {
                                foreach (var roomTypeAvail in roomStayItem.RoomTypes)
                                {
                                    // The base lists are cast to concrete List types here, so they
                                    // must have been created as List<DropDownElement> and
                                    // List<DropDownChild>.
                                    if (!processedRoomTypes.ContainsKey(roomTypeAvail.RoomTypeCode))
                                    {
                                        ((List<DropDownElement>)base.ChannelRoomTypeList).Add(new DropDownElement { Key = roomTypeAvail.RoomTypeCode, Value = roomTypeAvail.RoomDescription.Name });
                                        processedRoomTypes.Add(roomTypeAvail.RoomTypeCode, roomTypeAvail.RoomDescription.Name);
                                    }
                                    // Every rate plan of the stay is added under every room type
                                    // of that stay. Two room types sharing a stay each get their
                                    // own child entry for the same plan code.
                                    foreach (var ratePlanItem in roomStayItem.RatePlans.Where(x => x.RatePlanCode != CHN_FastbookingImportClassifiers.HOUSERATE))
                                    {
                                        List<string> detail = new List<string>();
                                        string detailString = string.Empty;

                                        // Each code adds its labels independently. For example,
                                        // NO_UPDATES together with NO_RATES outside allotment mode
                                        // gives "not rate/not rest/not rate".
                                        if (ratePlanItem.AdditionalDetails != null
                                            && ratePlanItem.AdditionalDetails.Any(x => x.Code == NO_UPDATES))
                                        {
                                            // Example in allotment mode: a plan named "Flex"
                                            // carrying only NO_UPDATES is listed as "Flex (not
                                            // avail/not rate/not rest)".
                                            if (FastbookingExportType == ExternalChannelsCommon.EFastbookingExportType.RoomRateBasedAllotment)
                                                detail.Add("not avail");
                                            detail.Add("not rate");
                                            detail.Add("not rest");
                                        }

                                        if (ratePlanItem.AdditionalDetails != null
                                            && ratePlanItem.AdditionalDetails.Any(x => x.Code == NO_AVAILABILITY))
                                        {
                                            if (FastbookingExportType == ExternalChannelsCommon.EFastbookingExportType.RoomRateBasedAllotment)
                                                detail.Add("not avail");
                                        }

                                        if (ratePlanItem.AdditionalDetails != null
                                            && ratePlanItem.AdditionalDetails.Any(x => x.Code == NO_RATES))
                                        {
                                            detail.Add("not rate");
                                        }

                                        if (ratePlanItem.AdditionalDetails != null
                                            && ratePlanItem.AdditionalDetails.Any(x => x.Code == NO_RESTRICTIONS))
                                        {
                                            detail.Add("not rest");
                                        }


                                        // The suffix is added only when at least one label was
                                        // produced. A plan with no matching codes keeps its bare
                                        // description name.
                                        if (detail.Any())
                                            detailString = " (" + string.Join("/", detail) + ")";

                                        ((List<DropDownChild>)base.ChannelPriceRateList).Add(new DropDownChild
                                        {
                                            ParentKey = roomTypeAvail.RoomTypeCode,
                                            Key = ratePlanItem.RatePlanCode,
                                            Value = ratePlanItem.RatePlanDescription.Name + detailString
                                        });
                                    }
                                }
                            }

                        }
                    }
                }
            }

            return outBoolean;
        }

        /// <summary>
        /// Returns a readable dump of the raw channel reply rather than filling the lists. The
        /// reply text is headed "Channel response". When no response object came back, the text is
        /// "No external communication".
        /// </summary>
        public virtual string ClassifiersRetrieveInformation(ChannelComunicationBase.EPostType postType)
        {
            string retrieveStr = string.Empty;
            object retrievalResponse = null;
            bool retrievalResponseSuccess = false;

            try
            {
                retrievalResponseSuccess = ClassifiersRetrieveCommunication(out retrievalResponse, postType);
            }
            catch (Exception err)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while 'ClassifiersRetrieveCommunication' from ExternalChannel: ", err);
                // Any failure during the request or reply parsing is logged and rethrown as
                // ChannelCommunicationException. This includes the ChannelResponseException raised
                // for a reply without a Success item.
                throw new ChannelCommunicationException(err.ToString(), err);
            }

            if (retrievalResponseSuccess)
            {
                try
                {
                    retrieveStr += "Channel response \n";
                    // The reply is serialized again from the deserialized object, so the text
                    // shows only what OTA_HotelAvailRS kept, not the raw SOAP envelope.
                    retrieveStr += "\n" + CreateChannelResponseSerializer(retrievalResponse);
                    retrieveStr += "\n\n";
                }
                catch (Exception err)
                {
                    CommonTraceLog.GeneralLog.TraceError("Unexpected error: ", err);
                    throw err;
                }
            }
            else
                retrieveStr += "No external communication";

            return retrieveStr;
        }

        #endregion

    }
}
