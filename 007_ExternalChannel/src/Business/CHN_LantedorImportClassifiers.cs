/*
 * Loads one hotel's room types, board rates and extras from the external channel using two HTTP
 * posts. The first post asks for the hotel list and maps the configured channel hotel code to the
 * channel's own hotel id. The second post asks for that hotel's data. The post type passed along
 * is the same value that SerializeObject and DeserializeObject switch on to pick the XML request
 * or response class. ProcessChannelResponse turns a hotel-data response into dropdown entries, and
 * ClassifiersRetrieveInformation runs the whole exchange and returns a readable XML dump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonTraceLog;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using ElriRio;

namespace ExternalChannel.Business
{
    public class CHN_LantedorImportClassifiers : ChannelImportClassifiersBase
    {

        private const string HOTELSOURCEID = "1";
        private const string PMSSOURCEID = "2";

        /// <summary>
        /// Filled from the EUrlType.AskExternalRoomRate entry, or the configured classifiers
        /// default. This is the URL for the second (hotel data) post.
        /// </summary>
        protected string UrlLanteDorGetClassifiers
        {
            get;
            set;
        }

        /// <summary>
        /// Filled from the EUrlType.AskExternalHotels entry, or the configured hotels default. This
        /// is the URL for the first (hotel list) post.
        /// </summary>
        protected string UrlLanteDorGetHotels
        {
            get;
            set;
        }

        protected string FixUserComunication
        {
            get;
            set;
        }

        protected string FixPasswordComunication
        {
            get;
            set;
        }

        /// <summary>
        /// Both credential overrides return fixed values from the default configuration, not the
        /// channel user and password given to the constructor. These are the credentials placed in
        /// every request.
        /// </summary>
        protected override string ChannelUserCommunication
        {
            get
            {
                return this.FixUserComunication;
            }
        }

        protected override string ChannelPassCommunication
        {
            get
            {
                return this.FixPasswordComunication;
            }
        }


        /// <summary>
        /// One timeout value that is applied to both posts in ClassifiersRetrieveCommunication.
        /// </summary>
        protected int ExternalTimeOut
        {
            get;
            set;
        }

        /// <summary>
        /// Picks each URL and the timeout from the specific values when they are present, and
        /// otherwise from defaultConfigurations. defaultConfigurations is read without a null
        /// check, so it must not be null.
        /// </summary>
        public CHN_LantedorImportClassifiers(string channelUser, string channelPassword, string channelHotelCode, string externalEndPoint,
            Dictionary<EUrlType, string> specificUrls, ChannelConfigurationDefault defaultConfigurations, int? timeout)
            :
            base(channelUser, channelPassword, channelHotelCode, externalEndPoint)
        {
            #region Default Properties Initialization
            string getClassifiersUrl = String.Empty, getHotelDataUrl = String.Empty;            

            // TryGetValue leaves the out string null when a key is missing, so a missing key and
            // an empty value both fall back to the default below. For example, {AskExternalHotels:
            // ""} still uses UrlGetClassifiersHotels.
            if (specificUrls != null && specificUrls.Any())
            {
                specificUrls.TryGetValue(EUrlType.AskExternalRoomRate, out getClassifiersUrl);
                specificUrls.TryGetValue(EUrlType.AskExternalHotels, out getHotelDataUrl);
            }

            // A given timeout wins even when it is 0; only a null timeout falls back to
            // TimeOutGetClassifiers.
            this.ExternalTimeOut = timeout != null ? timeout.GetValueOrDefault() : defaultConfigurations.TimeOutGetClassifiers;
            this.UrlLanteDorGetClassifiers = !string.IsNullOrEmpty(getClassifiersUrl) ? getClassifiersUrl : defaultConfigurations.UrlGetClassifiers;
            this.UrlLanteDorGetHotels = !string.IsNullOrEmpty(getHotelDataUrl) ? getHotelDataUrl : defaultConfigurations.UrlGetClassifiersHotels;

            this.FixUserComunication = defaultConfigurations.FixUserComunication;
            this.FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
            
            #endregion
        }

        /// <summary>
        /// The first post always uses the ChannelHotelsRQ type and the hotels URL. The second post
        /// runs only when a remote id is found, and it uses the caller's postType and the
        /// classifiers URL. retrievalResponse ends up holding the response of the last step that
        /// produced one, or null.
        /// </summary>
        protected override bool ClassifiersRetrieveCommunication(out object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            retrievalResponse = null;

            string responseStr;
            string internalId = string.Empty;
            ECode HTTPerrorCode = ECode.None;

            ///////////////////////////////////////////////////////////////////////////////////////////
            // Get Hotels Request

            GetHotelsRQ hotelsRequest = new GetHotelsRQ();
            hotelsRequest.credentials = new ElriRio.credentials();
            hotelsRequest.credentials.login = this.ChannelUserCommunication;
            hotelsRequest.credentials.password = this.ChannelPassCommunication;

            // The hotel list request carries only the credentials.
            bool resultBoolean = HTTPPost(this.UrlLanteDorGetHotels, this.ExternalTimeOut, hotelsRequest,
                ChannelComunicationBase.EPostType.ChannelHotelsRQ, out retrievalResponse, out responseStr, out HTTPerrorCode);

            if (resultBoolean && retrievalResponse != null)
            {
                // Get Hotels Response
                GetHotelsRS hotelsResponse = (GetHotelsRS)retrievalResponse;

                if (hotelsResponse != null && hotelsResponse.hotels != null)
                {
                    // Picks the first listed hotel whose internalid equals ChannelHotelCode and
                    // whose id is not empty. For example, with [{internalid "H1", id ""},
                    // {internalid "H1", id "77"}] and code "H1", internalId becomes "77".
                    HotelData hotelMapping = hotelsResponse.hotels.FirstOrDefault(x => x.internalid == this.ChannelHotelCode && !String.IsNullOrEmpty(x.id));
                    if (hotelMapping != null)
                        internalId = hotelMapping.id;
                }            
                // When no mapping is found, the hotel list response is discarded, so the method
                // reports failure.
                if (!string.IsNullOrEmpty(internalId))
                {
                    ///////////////////////////////////////////////////////////////////////////////////////////
                    // Get Hotel Data Request
                    
                    retrievalResponse = null;

                    GetHotelDataRQ hotelDataRequest = new GetHotelDataRQ();
                    hotelDataRequest.credentials = new ElriRio.credentials();
                    hotelDataRequest.credentials.login = this.ChannelUserCommunication;
                    hotelDataRequest.credentials.password = this.ChannelPassCommunication;
                    // The request names the hotel by the channel's id found above, not by
                    // ChannelHotelCode.
                    hotelDataRequest.hotel = new ElriRio.hotel() { id = internalId };

                    resultBoolean = HTTPPost(this.UrlLanteDorGetClassifiers, this.ExternalTimeOut, hotelDataRequest,
                        postType, out retrievalResponse, out responseStr, out HTTPerrorCode);
                }
                else
                    retrievalResponse = null;
            }
            // Success is judged only by whether a response object remains, not by resultBoolean.
            return retrievalResponse != null;
        }

        /// <summary>
        /// ChannelHotelsRQ responses are read as GetHotelsRS, and every other post type is read as
        /// GetHotelDataRS. The string is turned into UTF-8 bytes before XmlSerializer reads it from
        /// the memory stream.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            object retrievalObject = null;
            XmlSerializer xmlSerializer = null;

            if (postType == ChannelComunicationBase.EPostType.ChannelHotelsRQ)
                xmlSerializer = new XmlSerializer(typeof(GetHotelsRS));
            else
                xmlSerializer = new XmlSerializer(typeof(GetHotelDataRS));

            UTF8Encoding utf8 = new UTF8Encoding();

            if (xmlSerializer != null)
            {
                MemoryStream memStream = new MemoryStream(utf8.GetBytes(responseObj));
                XmlTextWriter xmlWriter = new XmlTextWriter(memStream, Encoding.UTF8);
                retrievalObject = xmlSerializer.Deserialize(memStream);
            }
            return retrievalObject;
        }

        /// <summary>
        /// Serializes the request, then rebuilds it as a fixed root element that declares the
        /// channel namespace, language "es" and a schema location, with the serializer's child
        /// markup inside. It returns an empty string if the expected root element is not found.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string retSerialization = string.Empty;
            string strElementHeader = string.Empty, strElementTail = string.Empty;
            XmlDocument xmlDocHT = new XmlDocument();
            XmlNode nodeXMLRetrieval = null;
            XmlSerializer xmlSerRetrieval = null;

            // ChannelHotelsRQ builds a GetHotelsRQ document, and every other post type builds
            // GetHotelDataRQ. The request object must match that choice or Serialize throws.
            if (postType == ChannelComunicationBase.EPostType.ChannelHotelsRQ)
            {
                xmlSerRetrieval = new XmlSerializer(typeof(GetHotelsRQ));
                strElementHeader = "<GetHotelsRQ xmlns=\"http://webservices.lantedor.com\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" language=\"es\" xsi:schemaLocation=\"http://webservices.lantedor.com/schemas/NEO_GetHotelsRQ.xsd\">";
                strElementTail = "</GetHotelsRQ>";
            }
            else
            {
                xmlSerRetrieval = new XmlSerializer(typeof(GetHotelDataRQ));
                strElementHeader = "<GetHotelDataRQ xmlns=\"http://webservices.lantedor.com\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" language=\"es\" xsi:schemaLocation=\"http://webservices.lantedor.com/schemas/NEO_GetHotelDataRQ.xsd\">";
                strElementTail = "</GetHotelDataRQ>";
            }

            if (xmlSerRetrieval != null)
            {
                MemoryStream memStreamSOAP = new MemoryStream();
                xmlSerRetrieval.Serialize(memStreamSOAP, requestObj);

                memStreamSOAP.Position = 0;
                StreamReader readerStreamSOAP = new StreamReader(memStreamSOAP);

                string strSerialization = readerStreamSOAP.ReadToEnd();
                // The XML is loaded into a document so that the root's inner markup can be taken
                // without the serializer's own root attributes.
                xmlDocHT.LoadXml(strSerialization);
                
                // The indexer returns the top-level element with that name, or null if the
                // serialized root has a different name.
                if (postType == ChannelComunicationBase.EPostType.ChannelHotelsRQ)
                    nodeXMLRetrieval = xmlDocHT["GetHotelsRQ"];
                else
                    nodeXMLRetrieval = xmlDocHT["GetHotelDataRQ"];

                if (nodeXMLRetrieval != null)
                {
                    // Any literal default-namespace declaration for the channel namespace inside
                    // the children is removed, so the only declaration left is the one in the
                    // header.
                    retSerialization = strElementHeader + nodeXMLRetrieval.InnerXml.Replace("xmlns=\"http://webservices.lantedor.com\"", "") + strElementTail;
                }
            }

            return retSerialization;
        }

        /// <summary>
        /// Only ChannelRoomRateRQ and ChannelServicesRQ are handled; any other post type returns
        /// false. The list properties are cast to List&lt;&gt;, so the base class must have created
        /// them as lists.
        /// </summary>
        protected override bool ProcessChannelResponse(object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            bool retSucces = false;

            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                // Room-rate success needs a response with both rooms and hotel present, even if
                // nothing is then added.
                GetHotelDataRS dataResponse = (GetHotelDataRS)retrievalResponse;

                // Verify we have a correct structure (Hotel, Rooms & Boards)
                if (dataResponse != null
                    && dataResponse.rooms != null
                    && dataResponse.hotel != null)
                {
                    retSucces = true;

                    // Entries are added only when both rooms and boards are non-empty. Each room
                    // gets one room-type entry plus one rate entry per board, keyed to the room by
                    // ParentKey. For example, 2 rooms and 3 boards give 2 room types and 6 rates.
                    if (dataResponse.hotel.boards != null
                        && dataResponse.rooms.Any()
                        && dataResponse.hotel.boards.Any())
                    {
                        foreach (RoomData room in dataResponse.rooms)
                        {
                            ((List<DropDownElement>)this.ChannelRoomTypeList).Add(new DropDownElement { Key = room.id, Value = room.name });

                            // Board are equals for all rooms
                            foreach (HotelDataBoard board in dataResponse.hotel.boards)
                            {
                                ((List<DropDownChild>)this.ChannelPriceRateList).Add(new DropDownChild { ParentKey = room.id, Key = board.id, Value = board.Value });
                            }
                        }
                    }

                }
            }
            else if (postType == ChannelComunicationBase.EPostType.ChannelServicesRQ)
            {
                // Here only hotel and extras are checked, so an empty extras list still counts as
                // success.
                GetHotelDataRS dataResponse = (GetHotelDataRS)retrievalResponse;

                if (dataResponse.hotel != null && dataResponse.hotel.extras != null)
                {
                    retSucces = true;

                    // Each extra becomes one service entry with its id as the key and its name as
                    // the text.
                    if (dataResponse.hotel.extras.Any())
                    {
                        foreach (HotelDataExtra extra in dataResponse.hotel.extras)
                            ((List<DropDownElement>)this.ChannelServicesList).Add(new DropDownElement { Key = extra.id, Value = extra.name });
                    }
                }
            }

            return retSucces;
        }

        /// <summary>
        /// Always serializes as GetHotelDataRS, so responseObj must be of that type or
        /// XmlSerializer throws.
        /// </summary>
        protected virtual string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer xmlSer = null;

            xmlSer = new XmlSerializer(typeof(GetHotelDataRS));

            MemoryStream memStreamResponse = new MemoryStream();
            xmlSer.Serialize(memStreamResponse, responseObj);

            memStreamResponse.Position = 0;
            StreamReader readerStreamResponse = new StreamReader(memStreamResponse);

            string strSerialization = readerStreamResponse.ReadToEnd();
            return strSerialization;
        }

        #region Interface Implementation

        /// <summary>
        /// Returns "Channel response" followed by the serialized response on success, or "No
        /// external communication" when nothing came back.
        /// </summary>
        public virtual string ClassifiersRetrieveInformation(ChannelComunicationBase.EPostType postType)
        {
            string htResult = string.Empty;
            object objResponse = null;
            bool done = false;

            try
            {
                // Any exception from the communication step is logged and rethrown wrapped in
                // ChannelCommunicationException, with the original exception as the inner one.
                done = this.ClassifiersRetrieveCommunication(out objResponse, postType);
            }
            catch (Exception ex)
            {
                GeneralLog.TraceError("Exception while 'ClassifiersRetrieveCommunication' from ExternalChannel: ", ex);
                throw new CHNExceptions.ChannelCommunicationException(ex.ToString(), ex);
            }

            // process valid response
            if (done)
            {
                // A serialization failure is logged and rethrown as it is, without wrapping.
                try
                {
                    htResult += "Channel response \n";
                    htResult += "\n" + this.CreateChannelResponseSerializer(objResponse);
                    htResult += "\n\n";
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Unexpected error: ", ex);
                    throw ex;
                }
            }
            else
                htResult += "No external communication";

            return htResult;
        }
        #endregion
    }
}
