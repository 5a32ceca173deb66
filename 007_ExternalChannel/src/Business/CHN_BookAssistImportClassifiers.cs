/*
 * Fetches one hotel's room rates and rate types from a BookAssist inventory endpoint and loads
 * them into the base class's room type and price rate lists. The constructor picks the endpoint
 * URL, timeout and caller id, taking each from its arguments when given and from the default
 * configuration otherwise. ClassifiersRetrieveCommunication builds an OTA_ReadRQ and hands it to
 * the base HTTPPost. SerializeObject wraps that request in a SOAP envelope that carries
 * WS-Security credentials, and DeserializeObject pulls a BA_InventoryRS out of the SOAP body of
 * the reply. ProcessChannelResponse turns that response into drop-down entries, and the serialize
 * and deserialize overrides produce output only for the ChannelRoomRateRQ post type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using System.Net;
using System.Net.Security;
using BookAssistMessages.BookassistHotelInventoryInterface;
using System.IO;
using BookAssistMessages.BookAssistReservation;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using Hotel = BookAssistMessages.BookassistHotelInventoryInterface.Hotel;



namespace ExternalChannel.Business
{
    /// <summary>
    /// Each instance is bound to one ChannelHotelCode, and only hotels carrying that code in the
    /// response are read into the lists.
    /// </summary>
    public class CHN_BookAssistImportClassifiers : ChannelImportClassifiersBase
    {       
        /// <summary>
        /// Call Id
        /// </summary>
        protected string BookAssistCallerId { get; set; }

        /// <summary>
        /// Fixed Name Parameters Get Classifiers
        /// </summary>
        protected string FixUserComunication { get; set; }

        /// <summary>
        /// Fixed Password Parameters Get Classifiers
        /// </summary>
        protected string FixPasswordComunication { get; set; }

        /// <summary>
        /// Url BookAssist Get Classifiers
        /// </summary>
        protected string UrlBookAssistGetHotelInventary { get; set; }

        /// <summary>
        /// Url Book Assist Ask External Room Rate
        /// </summary>
        protected string UrlAskExternalRoomRate { get; set; }

        /// <summary>
        /// Url Book Assist Get PULL reservations
        /// </summary>
        protected string UrlGetPullReservations { get; set; }

        /// <summary>
        /// Timeout in seconds to wait the response from getClassifiers
        /// </summary>
        protected int TimeOutGetClassifiers { get; set; }

        /// <summary>
        /// Specific Bookassist Contructor
        /// </summary>
        /// <param name="channelUser">Channel User</param>
        /// <param name="channelPassword">Channel Password</param>
        /// <param name="channelHotelCode">Channel HotelCode</param>
        public CHN_BookAssistImportClassifiers(string channelUser, string channelPassword, string channelHotelCode, string externalEndPoint, string callerId,
                                                Dictionary<EUrlType, string> specificUrls, ChannelConfigurationDefault defaultConfigurations, int? timeout)
            : base(channelUser, channelPassword, channelHotelCode, externalEndPoint)
        {
            // TryGetValue sets this to null when the key is missing, and the IsNullOrEmpty check
            // below treats null and empty alike, so either case falls back to the default URL.
            var getClassifiersUrl = string.Empty;

            // Get specific Url
            if ((specificUrls != null) && (specificUrls.Any()))
            {
                // The URL used for inventory reads is taken from the AskExternalRoomRate entry of
                // specificUrls.
                specificUrls.TryGetValue(EUrlType.AskExternalRoomRate, out getClassifiersUrl);
            }

            // defaultConfigurations is dereferenced only when a fallback is needed, so it may be
            // null only if a timeout, a non-empty URL and a caller id are all supplied.
            TimeOutGetClassifiers = timeout ?? defaultConfigurations.TimeOutGetClassifiers;

            UrlBookAssistGetHotelInventary = !string.IsNullOrEmpty(getClassifiersUrl) ? getClassifiersUrl : defaultConfigurations.UrlGetClassifiers;

            BookAssistCallerId = !string.IsNullOrEmpty(callerId) ? callerId : defaultConfigurations.CallerID;           
        }        

        #region Communication        

        /// <summary>
        /// Add Custom Request Communication
        /// </summary>
        /// <param name="requestObj">Request Object</param>
        /// <returns>void</returns>
        protected override void AddCustomRequest(HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            // This sets a process-wide ServicePointManager callback, not a per-request one, so it
            // also governs every other HTTPS call made after it. It accepts a certificate only
            // when SslPolicyErrors is None.
            ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Send Request Classifiers to external provider
        /// </summary>
        /// <param name="retrievalResponse">Response</param>
        /// <param name="postType">Post type</param>
        /// <returns>Response was OK or not</returns>
        protected override bool ClassifiersRetrieveCommunication(out object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            string strResponse;
            ECode errorCode;

            // Fill Get Classifiers Request
            OTA_ReadRQ requestObj = new OTA_ReadRQ();
            requestObj.TimeStamp = DateTime.UtcNow;
                       
            requestObj.ReadRequests = new OTA_ReadRQReadRequests();
            OTA_ReadRQReadRequestsHotelReadRequest param1 = new OTA_ReadRQReadRequestsHotelReadRequest();
            // The read request holds exactly one HotelReadRequest, which asks for ChannelHotelCode
            // with the literal context "rates".
            List<OTA_ReadRQReadRequestsHotelReadRequest> items = new List<OTA_ReadRQReadRequestsHotelReadRequest> { param1};
            param1.HotelCode = ChannelHotelCode;
            param1.HotelCodeContext = "rates";
            requestObj.ReadRequests.Items = items.ToArray();

            errorCode = ECode.None;              // No error in GetClassiffiers

            // Success is judged solely by whether a response object was deserialized. A reply
            // whose body lacks ba:BA_InventoryRS therefore counts as a failure even when the HTTP
            // exchange worked.
            bool isOkResponse = HTTPPost(UrlBookAssistGetHotelInventary, TimeOutGetClassifiers, requestObj, postType, out retrievalResponse, out strResponse, out errorCode);

            return (retrievalResponse != null);
        }

        /// <summary>
        /// Serialize Get Classifiers Request Override method
        /// </summary>
        /// <param name="requestObj">Parameter Request Object</param>
        /// <param name="postType">Post type</param>
        /// <returns>Xml serialized string result</returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // The user name and password are XML-escaped and concatenated into the WS-Security
            // header.
            string serializedResponse = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"" +
                                        "   xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"" +
                                        "  xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" > <soapenv:Header> " +
                                        "<wsse:Security xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">" +
                                        "         <wsse:UsernameToken> " +
                                        "            <wsse:Username>" + System.Security.SecurityElement.Escape(ChannelUserCommunication) + "</wsse:Username> " +
                                        "            <wsse:Password>" + System.Security.SecurityElement.Escape(ChannelPassCommunication) + "</wsse:Password> " +
                                        "         </wsse:UsernameToken> " +
                                        "     </wsse:Security> " +
                                        " </soapenv:Header> <soapenv:Body> ";
            // The footer closes the Body and Envelope opened in serializedResponse, so the two
            // strings must stay paired.
            string footer = "</soapenv:Body> </soapenv:Envelope> ";

            // The caller id is inserted into the ID attribute as is, without XML escaping, inside
            // a POS element placed before the serialized request content.
            string callerId = "       <ns:POS>" +
                              "            <ns:Source>" +
                              "                <ns:RequestorID ID='" + this.BookAssistCallerId + "'/>" +
                              "            </ns:Source>" +
                              "        </ns:POS> ";

            string serializedXMLdocument = string.Empty;
            string strBaseBody = string.Empty;
            XmlSerializer soapSerializer = null;

            XmlDocument doc = new XmlDocument();

            XmlNode node = null;
            
            // Only ChannelRoomRateRQ gets a serializer, so any other post type falls through and
            // the method returns an empty string.
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                soapSerializer = new XmlSerializer(typeof(OTA_ReadRQ));
            }

            if (soapSerializer != null)
            {
                var ms = new MemoryStream();
                soapSerializer.Serialize(ms, requestObj);
                // The stream is rewound after writing; without this, ReadToEnd would start at the
                // end and return nothing.
                ms.Position = 0;

                var sw = new StreamReader(ms);
                string serializedContent = sw.ReadToEnd();

                doc.LoadXml(serializedContent);

                string strRequest = string.Empty;
                string middlegAGBaseBody = string.Empty;
                if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
                {
                    // This wrapper replaces the serialized root element, so the TimeStamp set on
                    // the request object is not sent. The one sent here is the current UTC time
                    // in schema date-time format.
                    strRequest = "    <ns:OTA_ReadRQ xmlns:ns=\"http://www.opentravel.org/OTA/2003/05\" TimeStamp=\"" + XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc) + "\"> ";
                    middlegAGBaseBody = "    </ns:OTA_ReadRQ> ";
                    // The XmlNode indexer matches on the element's qualified name, so if the
                    // serializer emitted a prefixed root, node would be null and an empty string
                    // would be returned.
                    node = doc["OTA_ReadRQ"];
                }
               

                if (node != null)
                {
                    // InnerXml keeps only the children of the serialized root, dropping its own
                    // attributes and namespace declarations, so the hand-built ns:OTA_ReadRQ tag
                    // above supplies them.
                    strBaseBody = node.InnerXml;
                    // Every element tag gains the ns prefix. For example,
                    // <ReadRequests><HotelReadRequest HotelCode="H1" /></ReadRequests> becomes
                    // <ns:ReadRequests><ns:HotelReadRequest HotelCode="H1" /></ns:ReadRequests>,
                    // because "</" first turns into "<ns:/" and the second replace restores it to
                    // "</ns:". Any literal "<" inside text or attribute content would be rewritten
                    // too.
                    strBaseBody = strBaseBody.Replace("<", "<ns:").Replace("<ns:/", "</ns:");
                    strBaseBody = strRequest + callerId + strBaseBody + middlegAGBaseBody;
                    serializedXMLdocument = serializedResponse + strBaseBody + footer;
                }
            }

            return serializedXMLdocument;
        }        
       
        /// <summary>
        /// Finds the direct child of soapenv:Body whose qualified name equals elementName, prefix
        /// included. It returns null when the envelope, the body or the element is absent.
        /// </summary>
        protected XmlNode GetBodyElement(string elementName, XmlDocument doc)
        {
            XmlNode strBaseBody = null;
            XmlNode node = doc["soapenv:Envelope"];
            if (node != null)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == "soapenv:Body")
                    {
                        foreach (XmlNode bodyNode in childNode.ChildNodes)
                        {
                            if (bodyNode.Name == elementName)
                            {
                                strBaseBody = bodyNode;
                                // The break leaves only the inner loop; the outer loop still scans
                                // any further children of the envelope.
                                break;
                            }
                        }
                    }
                }
            }
            return strBaseBody;
        }        

        /// <summary>
        /// Deserialize Classifiers Response object
        /// </summary>
        /// <param name="responseObj">Response Object</param>
        /// <param name="postType">Post type to desearilize</param>
        /// <returns>Deserialized object</returns>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            // load the xml 
            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs or external resources referenced by the response are not
            // fetched while it is loaded.
            doc.XmlResolver = null;
            doc.LoadXml(responseObj);

            // Get Fragment Body depends on post action, and update the declared Request object 
            XmlNode xml = null;
            object response = null;
            XmlSerializer serializer = null;
            string serialized = string.Empty;

            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                serializer = new XmlSerializer(typeof(BA_InventoryRS));
                // The lookup depends on the response using the exact prefixes soapenv and ba; the
                // same element under a different prefix yields null and therefore a null result.
                xml = GetBodyElement("ba:BA_InventoryRS", doc);
                serialized = xml != null ? xml.OuterXml : string.Empty;
            }

            //Convert XmlNode to Stream
            UTF8Encoding encoding = new UTF8Encoding();
            // A null result comes back whenever the post type is not ChannelRoomRateRQ or the body
            // element was not found; the caller then treats that as failure.
            if (serializer != null && !string.IsNullOrEmpty(serialized))
            {
                MemoryStream stream = new MemoryStream(encoding.GetBytes(serialized));
                XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);

                //de-serialize object
                response = serializer.Deserialize(stream);             
            }

            return response;
        }

        /// <summary>
        /// Process External provider response
        /// </summary>
        /// <param name="retrievalResponse">Response to proccess</param>
        /// <param name="postType">Post type</param>
        /// <returns>Success Value</returns>
        protected override bool ProcessChannelResponse(object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            bool blnSuccess = false;
            // This is a direct cast, so null passes through, but an object of any other type
            // throws InvalidCastException.
            BA_InventoryRS responseClassifier = (BA_InventoryRS)retrievalResponse;
            // Success means at least one hotel with the matching code has non-null Items, even if
            // no room rates are found inside it afterwards.
            if ((responseClassifier != null) && (responseClassifier.Hotels != null) && (responseClassifier.Hotels.Any(x => x.HotelCode == ChannelHotelCode && x.Items != null)))
            {
                blnSuccess = true;

                IEnumerable<Hotel> hotels = responseClassifier.Hotels.Where(x => x.HotelCode == ChannelHotelCode && x.Items != null);

                foreach (Hotel itemHotel in hotels)
                {
                    // Items is cast to object[] and filtered to AvailabilityGroup, so any other
                    // item types in a hotel are skipped, as are groups without RoomRates.
                    IEnumerable<AvailabilityGroup> hotelsGroup = ((object[])itemHotel.Items).OfType<AvailabilityGroup>().Where(x => x.RoomRates != null);

                    foreach (AvailabilityGroup item in hotelsGroup)
                    {
                        // Load Full Room Rates and Room Prices
                        IEnumerable<RoomRate> roomRates = item.RoomRates.Where(x => x.Rates != null);
                        // Entries are appended without de-duplication, so a room rate code that
                        // appears in several groups or hotels is added once per occurrence. Both
                        // list properties must be a List of the cast type at run time, or the cast
                        // throws.
                        foreach (RoomRate rt in roomRates)
                        {
                            ((List<DropDownElement>)ChannelRoomTypeList).Add(new DropDownElement() { Key = rt.RoomRateCode, Value = rt.RoomRateName });

                            // Each rate becomes a child keyed by room rate code plus rate type.
                            // For example, room rate code "R1" with rate type "T1" and description
                            // "Desc" gives ParentKey "R1", Key "R1(T1)" and Value "Desc (T1)".
                            foreach (Rate rp in rt.Rates)
                            {
                                ((List<DropDownChild>)ChannelPriceRateList).Add(new DropDownChild() { ParentKey = rt.RoomRateCode, Key = rt.RoomRateCode + "(" + rp.RateTypeCode + ")", Value = rp.RateDescription + " (" + rp.RateTypeCode + ")" });
                            }
                        }
                    }
                }

            }                

            // The lists are filled as a side effect, and the return value reports only whether a
            // matching hotel was present.
            return blnSuccess;
        }
        
        #endregion
    }

}
