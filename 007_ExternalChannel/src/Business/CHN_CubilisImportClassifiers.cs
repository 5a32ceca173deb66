using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using CommonTraceLog;

namespace ExternalChannel.Business
{
    #region Channel Cubilis - Import Classifiers

    /// <summary>
    /// Cubilis Import Classifyers - Retrives Room List
    /// </summary>
    public class CHN_CubilisImportClassifiers : ChannelImportClassifiersBase
    {
        #region Constants

        /// <summary>
        /// Source Hotel Type
        /// </summary>
        private const string HOTELSOURCEID = "1";
        /// <summary>
        /// Sorurce PMS Type
        /// </summary>
        private const string PMSSOURCEID = "2";
        #endregion Constants

        #region Properties

        /// <summary>
        /// Channel Url to communicate with Cubilis for Classifiers
        /// </summary>
        protected string UrlCubilisGetHotelClassifiers { get; set; }
        /// <summary>
        /// Channel Url to communicate with Cubilis for Services
        /// </summary>
        protected string UrlCubilisGetServices { get; set; }

        /// <summary>
        /// Timeout to get classifiers
        /// </summary>
        protected int TimeOutGetClassifiers { get; set; }

        /// <summary>
        /// Timeout to get services
        /// </summary>
        protected int TimeoutGetServices { get; set; }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hotel">Information of the Hotel</param>
        /// <param name="defaultConfigurations"> default channel configurations</param>
        /// <param name="getClassifiersTimeout">Time out for request</param>
        /// <param name="getServicesTimeout">Time out for request</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public CHN_CubilisImportClassifiers(string channelUser, string channelPassword, string channelHotelCode, string externalEndPoint, Dictionary<EUrlType, string> specificUrls, ChannelConfigurationDefault defaultConfigurations, int? getClassifiersTimeout, int? getServicesTimeout)
            : base(channelUser, channelPassword, channelHotelCode, externalEndPoint)
        {
            // These start empty so that a missing dictionary, or a key that is not in it, falls
            // back to the default configuration below. Note that TryGetValue sets the out value to
            // null when the key is absent, and string.IsNullOrEmpty handles that case.
            string urlCombosGetClassifiers = string.Empty;
            string urlCombosGetServices = string.Empty;

            if (specificUrls != null && specificUrls.Any())
            {
                specificUrls.TryGetValue(EUrlType.AskExternalRoomRate, out urlCombosGetClassifiers);
                specificUrls.TryGetValue(EUrlType.GetServices, out urlCombosGetServices);
            }

            // A URL specific to this hotel wins only if it is non-empty. A null timeout falls back
            // to the configured default, but an explicit value, including zero, is kept as given.
            UrlCubilisGetHotelClassifiers = !string.IsNullOrEmpty(urlCombosGetClassifiers) ? urlCombosGetClassifiers : defaultConfigurations.UrlGetClassifiers;
            TimeOutGetClassifiers = getClassifiersTimeout ?? defaultConfigurations.TimeOutGetClassifiers;

            UrlCubilisGetServices = !string.IsNullOrEmpty(urlCombosGetServices) ? urlCombosGetServices : defaultConfigurations.UrlGetServices;
            TimeoutGetServices = getServicesTimeout ?? defaultConfigurations.TimeoutGetServices;
        }

        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// Communicate with external URL to RetrieveClassifiers form Channel
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ChannelCommunicationException"></exception>
        protected override bool ClassifiersRetrieveCommunication(out object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            retrievalResponse = null;
            string reasonError;
            ECode eCode = ECode.None;

            // Two POS sources are sent. Type "1" carries the channel user and password, and type
            // "2" carries the hotel code without a password. The export class builds the same pair
            // in the same way.
            List<CubilisMessages.SourceType> pos = new List<CubilisMessages.SourceType>();

            CubilisMessages.SourceType pos1 = null;

            pos1 = new CubilisMessages.SourceType();
            pos1.RequestorID = new CubilisMessages.SourceTypeRequestorID();
            pos1.RequestorID.Type = HOTELSOURCEID;
            pos1.RequestorID.ID = ChannelUserCommunication;
            pos1.RequestorID.MessagePassword = ChannelPassCommunication;
            pos.Add(pos1);

            pos1 = new CubilisMessages.SourceType();
            pos1.RequestorID = new CubilisMessages.SourceTypeRequestorID();
            pos1.RequestorID.Type = PMSSOURCEID;
            pos1.RequestorID.ID = ChannelHotelCode;
            pos.Add(pos1);

            // Any post type other than ChannelServicesRQ sends a room list request.
            // SerializeObject and DeserializeObject, however, only handle ChannelRoomRateRQ and
            // ChannelServicesRQ. Any other type would therefore serialize to an empty string.
            if (postType == ChannelComunicationBase.EPostType.ChannelServicesRQ)
            {
                CubilisMessages.OTA_ReadRQ requestObj = new CubilisMessages.OTA_ReadRQ();
                requestObj.Version = 2.0M;
                requestObj.POS = pos.ToArray();

                HTTPPost(this.UrlCubilisGetServices, this.TimeoutGetServices, requestObj, postType, out retrievalResponse, out reasonError, out eCode);
            }
            else
            {
                CubilisMessages.OTA_HotelRoomListRQ requestObj = new CubilisMessages.OTA_HotelRoomListRQ();
                requestObj.Version = 2.0M;
                requestObj.POS = pos.ToArray();
                // A single empty HotelRoomList element is sent. The hotel is identified only
                // through the POS.
                requestObj.HotelRoomLists = new CubilisMessages.HotelRoomListType[1];
                requestObj.HotelRoomLists[0] = new CubilisMessages.HotelRoomListType();
                HTTPPost(this.UrlCubilisGetHotelClassifiers, this.TimeOutGetClassifiers, requestObj, postType, out retrievalResponse, out reasonError, out eCode);
            }

            // Success here means only that some response object came back. Whether the channel
            // reported success is checked later in ProcessChannelResponse.
            return retrievalResponse != null;
        }

        /// <summary>
        /// Deserialize an object required to get Classifiers
        /// </summary>
        /// <param name="responseObj">Information to deserialize</param>
        /// <param name="postType">Type of Posting</param>
        /// <returns> Deserialize Object</returns>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(responseObj);

            XmlNode xmlNodes = null;

            object retorno = null;

            XmlSerializer serializer = null;
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                serializer = new XmlSerializer(typeof(CubilisMessages.OTA_HotelRoomListRS));
                // The root element is looked up by name. If the response has a different root,
                // xmlNodes stays null and the method returns null rather than throwing.
                xmlNodes = xDoc["OTA_HotelRoomListRS"];

            }
            else if (postType == ChannelComunicationBase.EPostType.ChannelServicesRQ)
            {
                serializer = new XmlSerializer(typeof(CubilisMessages.OTA_ResRetrieveRS));
                xmlNodes = xDoc["OTA_ResRetrieveRS"];


            }

            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            if (serializer != null)
            {
                if (xmlNodes != null)
                {
                    // Only the matching element's outer XML is deserialized, so anything before or
                    // around that root in the document is ignored.
                    MemoryStream ms = new MemoryStream(encoding.GetBytes(xmlNodes.OuterXml));
                    XmlTextWriter xmlCoder = new XmlTextWriter(ms, System.Text.Encoding.UTF8);
                    retorno = serializer.Deserialize(ms);
                }
            }
            return retorno;
        }

        /// <summary>
        ///  Serialize an object required to get Classifiers
        /// </summary>
        /// <param name="requestObj">Object to serialize</param>
        /// <param name="postType">Type of Posting</param>
        /// <returns>Serialized information (string)</returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string retorno = string.Empty;
            // Type of request is XML request, we have to serialize the object
            XmlSerializer serializer = null;
            XmlDocument xDoc = new XmlDocument();

            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
                serializer = new XmlSerializer(typeof(CubilisMessages.OTA_HotelRoomListRQ));
            else if (postType == ChannelComunicationBase.EPostType.ChannelServicesRQ)
                serializer = new XmlSerializer(typeof(CubilisMessages.OTA_ReadRQ));

            if (serializer != null)
            {
                MemoryStream memStream = new MemoryStream();
                serializer.Serialize(memStream, requestObj);
                memStream.Position = 0;
                StreamReader streamReader = new StreamReader(memStream);
                string xmlString = streamReader.ReadToEnd().ToString();
                retorno = xmlString;
            }
            return retorno;
        }

        /// <summary>
        /// This method will be in charge of serialing the information of the Room List Response in order to log it
        /// </summary>
        /// <param name="responseObj">Object to serialize</param>        
        /// <returns>Serialized information (string)</returns>
        protected virtual string CreateChannelResponseSerializer(object responseObj)
        {
            // This serializes the response as its own runtime type, so both the room list and
            // the services responses can be logged.
            XmlSerializer serializer = null;
            serializer = new XmlSerializer(responseObj.GetType());
            MemoryStream memStream = new MemoryStream();
            serializer.Serialize(memStream, responseObj);
            memStream.Position = 0;
            StreamReader streamReader = new StreamReader(memStream);
            string xmlString = streamReader.ReadToEnd();
            return xmlString;
        }

        #endregion Protected methods

        #region Public methods

        /// <summary>
        /// Requests information about Rates and Room Types for all categories
        /// </summary>
        /// <returns>true the retrieve was possible, false otherwise</returns>
        /// <exception cref="ChannelCommunicationException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        public virtual string ClassifiersRetrieveInformation(ChannelComunicationBase.EPostType postType)
        {
            // Response
            string returnedInformation = string.Empty;

            object retrievalResponse = null;
            bool communicationSuccess = false;
            try
            {
                communicationSuccess = this.ClassifiersRetrieveCommunication(out retrievalResponse, postType);
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while 'ClassifiersRetrieve' from ExternalChannel: ", ex);

                // Every failure during communication is logged and rethrown as
                // ChannelCommunicationException, with the inner exception kept.
                throw new ChannelCommunicationException(ex.ToString(), ex);
            }

            if (communicationSuccess)
            {
                // If no error while communicating try to record the Room Type and Rate information
                try
                {
                    returnedInformation += "Channel response \n";
                    // Example of the result: "Channel response \n" + "\n" + the serialized XML +
                    // "\n\n". If communication did not succeed, the result is just "No external
                    // communication".
                    returnedInformation = returnedInformation + "\n" + CreateChannelResponseSerializer(retrievalResponse);
                    returnedInformation += "\n\n";
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Unexpected error: ", ex);

                    // Rethrowing with "throw ex" resets the stack trace to this point. The
                    // original trace is only available in the log entry written just above.
                    throw ex;
                }
            }
            else
                returnedInformation += "No external communication";

            return returnedInformation;
        }
        #endregion Public methods

        protected override bool ProcessChannelResponse(object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            // Set flag to false
            bool retrievalSuccess = false;

            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                // Response object for those cases when XSD consumes
                CubilisMessages.OTA_HotelRoomListRS cubilisResponse = (CubilisMessages.OTA_HotelRoomListRS)retrievalResponse;
                // If there is a response and a success for our hotel
                if (cubilisResponse != null
                    && cubilisResponse.Items.FirstOrDefault(x => x is CubilisMessages.SuccessType) != null)
                {
                    retrievalSuccess = true;

                    CubilisMessages.OTA_HotelRoomListRSHotelRoomLists roomLists = cubilisResponse.Items.FirstOrDefault(x => x is CubilisMessages.OTA_HotelRoomListRSHotelRoomLists) as CubilisMessages.OTA_HotelRoomListRSHotelRoomLists;

                    // Retrieve all rooms and rates from Cubilis
                    if (roomLists != null
                        && roomLists.HotelRoomList != null)
                    {
                        // Only room lists whose HotelCode equals this hotel's channel code are
                        // read. Stays that are missing room types or rate plans are skipped.
                        foreach (CubilisMessages.HotelRoomListType hotelRoomList in roomLists.HotelRoomList.Where(x => x.HotelCode == ChannelHotelCode && x.RoomStays != null))
                        {
                            foreach (CubilisMessages.HotelRoomListTypeRoomStay roomStay in hotelRoomList.RoomStays.Where(x => x.RoomTypes != null && x.RatePlans != null))
                            {
                                // Only add those which this property is setted to true
                                // According to Cubilis, when this property is no set up then the item could not be a room
                                foreach (CubilisMessages.RoomTypeType roomType in roomStay.RoomTypes.Where(x => x.IsRoomSpecified && x.IsRoom))
                                {
                                    // Every rate plan of the stay is added under each room type in
                                    // that stay. For example, 2 rooms and 3 plans produce 2 room
                                    // entries and 6 rate entries. Duplicates are not filtered.
                                    ((List<DropDownElement>)this.ChannelRoomTypeList).Add(new DropDownElement() { Key = roomType.RoomID, Value = roomType.RoomDescription.Name });

                                    foreach (CubilisMessages.RatePlanType ratePlan in roomStay.RatePlans)
                                    {
                                        ((List<DropDownChild>)base.ChannelPriceRateList).Add(new DropDownChild() { ParentKey = roomType.RoomID, Key = ratePlan.RatePlanID, Value = ratePlan.RatePlanName });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (postType == ChannelComunicationBase.EPostType.ChannelServicesRQ)
            {
                // Response object for those cases when XSD consumes
                CubilisMessages.OTA_ResRetrieveRS cubilisResponse = (CubilisMessages.OTA_ResRetrieveRS)retrievalResponse;

                // If there is a response and a success
                if (cubilisResponse != null
                    && cubilisResponse.Items.FirstOrDefault(x => x is CubilisMessages.SuccessType) != null)
                {
                    // Services are read only from the first non-null hotel reservation in the
                    // response.
                    CubilisMessages.HotelReservationsType hotelReservations = cubilisResponse.Items.FirstOrDefault(x => x is CubilisMessages.HotelReservationsType) as CubilisMessages.HotelReservationsType;

                    if (hotelReservations != null
                        && hotelReservations.HotelReservation != null)
                    {
                        // Get hotel reservation
                        CubilisMessages.HotelReservationType objHotelReservation = hotelReservations.HotelReservation.FirstOrDefault(x => x != null) as CubilisMessages.HotelReservationType;

                        if (objHotelReservation != null
                            && objHotelReservation.Services != null)
                        {
                            // Set retrieval result to success
                            retrievalSuccess = true;

                            // Begin retrieving services
                            foreach (CubilisMessages.ServicesTypeService service in objHotelReservation.Services)
                            {
                                // These casts and FirstOrDefault calls assume that every service
                                // has details, at least one comment, and a text item. If any of
                                // these is missing, the code throws instead of skipping the
                                // service.
                                CubilisMessages.ResCommonDetailType serviceDetails = (CubilisMessages.ResCommonDetailType)service.ServiceDetails.Item;

                                CubilisMessages.FormattedTextTextType txtMessage = (CubilisMessages.FormattedTextTextType)serviceDetails.Comments.FirstOrDefault().Items.FirstOrDefault(x => x is CubilisMessages.FormattedTextTextType);

                                ((List<DropDownElement>)this.ChannelServicesList).Add(new DropDownElement() { Key = service.ServiceInventoryCode, Value = txtMessage.Value });
                            }
                        }
                    }
                }
            }

            return retrievalSuccess;
        }
    }

    #endregion Channel Cubilis - Import Classifiers
}
