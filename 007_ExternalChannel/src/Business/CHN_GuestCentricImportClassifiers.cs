/*
 * Retrieves the room types, rates and services a hotel has on the GuestCentric channel, so they
 * can be offered as classifiers. The constructor picks the URL, timeout and key from the specific
 * URLs, the arguments or the defaults. ClassifiersRetrieveInformation calls
 * ClassifiersRetrieveCommunication, which builds an offers-list or services request for the hotel
 * code and passes it to the base HTTPPost. The overrides SerializeObject and DeserializeObject
 * turn those requests into a form-encoded SOAP envelope and pick the matching element out of a
 * reply. ProcessChannelResponse fills the inherited room, rate and services lists from a
 * deserialized reply.
 */
namespace ExternalChannel.Business
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    using CommonTraceLog;

    using ExternalChannel.Data;
    using ExternalChannel.CHNExceptions;


    using GuestCentricMessages;

    using ExternalChannelsCommon;

    /// <summary>
    /// Post type ChannelRoomRateRQ selects the offers-list messages and ChannelServicesRQ the
    /// services messages in every method here.
    /// </summary>
    public class CHN_GuestCentricImportClassifiers : ChannelImportClassifiersBase
    {
        protected string UrlGuestCentricGetHotelClassifiers { get; set; }
        protected int ClassifiersTimeOut { get; set; }
        /// <summary>
        /// Sent as the key field of every request body built by SerializeObject.
        /// </summary>
        protected string Key { get; set; }

        public CHN_GuestCentricImportClassifiers(string channelUser, string channelPassword, string channelHotelCode, string externalEndPoint, string key,
            Dictionary<ExternalChannelsCommon.EUrlType, string> specificUrls, ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations, int? timeout)
            : base(channelUser, channelPassword, channelHotelCode, externalEndPoint)
        {
            // Stays empty when specificUrls is null, empty or has no AskExternalRoomRate entry; a
            // missed TryGetValue sets it to null, which the empty check below also covers.
            string url = string.Empty;

            if (specificUrls != null && specificUrls.Any())
            {
                specificUrls.TryGetValue(ExternalChannelsCommon.EUrlType.AskExternalRoomRate, out url);
            }

            UrlGuestCentricGetHotelClassifiers = !string.IsNullOrEmpty(url) ? url : defaultConfigurations.UrlGetClassifiers;
            // Only a null timeout falls back to the default; a given zero is kept as is.
            ClassifiersTimeOut = timeout ?? defaultConfigurations.TimeOutGetClassifiers;
            // A null or empty key falls back to the default CallerID.
            Key = !string.IsNullOrEmpty(key) ? key : defaultConfigurations.CallerID;
        }


        protected override void AddCustomRequest(HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Form encoding matches the body SerializeObject builds: query-style fields with the
            // envelope URL-encoded in the xml field.
            requestObj.ContentType = "application/x-www-form-urlencoded";
        }

        protected override bool ClassifiersRetrieveCommunication(out object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            retrievalResponse = null;
            string incomingMessage;
            ECode errorCode = ECode.None;
            bool success = false;

            #region Channel Elementos Request
            object hotelRequest = null;

            // Only ChannelRoomRateRQ builds an offers-list request; every other post type,
            // ChannelServicesRQ included, builds a services request.
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                var hotelRQ = new NH_OffersListRQ();
                hotelRQ.TimeStampSpecified = true;
                hotelRQ.TimeStamp = DateTime.Now;
                hotelRQ.Version = 1m;

                // The request carries one message holding just the configured hotel code.
                MessageType requestMessage = new MessageType();
                requestMessage.HotelCode = ChannelHotelCode;
                List<MessageType> roomList = new List<MessageType> { requestMessage };

                hotelRQ.Messages = roomList.ToArray();

                hotelRequest = hotelRQ;
            }
            else
            {
                var serviceRQ = new GC_ServicesRQ();
                serviceRQ.TimeStampSpecified = true;
                serviceRQ.TimeStamp = DateTime.Now;
                serviceRQ.Version = 1m;


                MessageType requestMessage = new MessageType();
                requestMessage.HotelCode = ChannelHotelCode;
                List<MessageType> roomList = new List<MessageType> { requestMessage };

                serviceRQ.Messages = roomList.ToArray();

                hotelRequest = serviceRQ;
            }
            #endregion

            // Comunicacion
            success = HTTPPost(UrlGuestCentricGetHotelClassifiers, ClassifiersTimeOut, hotelRequest, postType, out retrievalResponse,
                                                    out incomingMessage, out errorCode);

            // Success is judged by whether a response object came back, so a null deserialized
            // reply counts as no communication.
            return retrievalResponse != null;
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument hotelXml = new XmlDocument();
            // With no resolver, DTDs and external entities named in the reply are not fetched
            // while it loads.
            hotelXml.XmlResolver = null;
            hotelXml.LoadXml(responseObj);

            XmlNode nodetest = null;
            object hotelRS = null;
            XmlSerializer hotelSerializer = null;

            // The indexer looks only at the document's direct children, so the expected element
            // must be the reply's root; otherwise, or for any other post type, the method returns
            // null.
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                hotelSerializer = new XmlSerializer(typeof(NH_OffersListRS));
                nodetest = hotelXml["NH_OffersListRS"];

            }
            else if (postType == ChannelComunicationBase.EPostType.ChannelServicesRQ)
            {
                hotelSerializer = new XmlSerializer(typeof(GC_ServicesRS));
                nodetest = hotelXml["GC_ServicesRS"];
            }

            UTF8Encoding dataEncoding = new UTF8Encoding();
            if (hotelSerializer != null && nodetest != null)
            {

                // The chosen element's XML is turned back into UTF-8 bytes so the serializer reads
                // just that element.
                MemoryStream dataStream = new MemoryStream(dataEncoding.GetBytes(nodetest.OuterXml));

                System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(dataStream, System.Text.Encoding.UTF8);

                hotelRS = hotelSerializer.Deserialize(dataStream);
            }

            return hotelRS;

        }

        /// <summary>
        /// Builds the form body: key, flags and hotel code fields plus the request wrapped in a
        /// SOAP envelope.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string result = string.Empty;
            XmlSerializer hotelSerializer = null;

            XmlDocument hotelDocument = new XmlDocument();
            XmlNode hotelNode = null;

            // For any other post type no serializer is set, so the body carries the query fields
            // with an empty xml value.
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
                hotelSerializer = new XmlSerializer(typeof(NH_OffersListRQ));
            else if (postType == ChannelComunicationBase.EPostType.ChannelServicesRQ)
                hotelSerializer = new XmlSerializer(typeof(GC_ServicesRQ));


            if (hotelSerializer != null)
            {
                MemoryStream hotelDataStream = new System.IO.MemoryStream();
                hotelSerializer.Serialize(hotelDataStream, requestObj);
                // Rewinds the stream after writing so the reader starts at the first byte.
                hotelDataStream.Position = 0;

                StreamReader sr2 = new StreamReader(hotelDataStream);
                string hotelResult = sr2.ReadToEnd();
                // Reloading the text lets the code take the root element's OuterXml, which leaves
                // out the XML declaration the serializer writes.
                hotelDocument.LoadXml(hotelResult);

                if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
                    hotelNode = hotelDocument["NH_OffersListRQ"];
                else if (postType == ChannelComunicationBase.EPostType.ChannelServicesRQ)
                    hotelNode = hotelDocument["GC_ServicesRQ"];

                if (hotelNode != null)
                {
                    // The SOAP header sends the hotel code, XML-escaped, as userName with an empty
                    // password; the body wraps the request element in OTA_TransactionName.
                    result = "<?xml version='1.0' encoding='utf-8'?>" +
                             "   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                             " xmlns:xsd='http://www.w3.org/2001/XMLSchema' " +
                             " xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                             "     <soap:Header>" +
                             "       <UserCredentials xmlns='http://tempuri.org/'>" +
                             "         <userName>" + System.Security.SecurityElement.Escape(ChannelHotelCode) + "</userName>" +
                             "         <password></password>" +
                             "       </UserCredentials>" +
                             "     </soap:Header>" +
                             "     <soap:Body><OTA_TransactionName>" + hotelNode.OuterXml + "</OTA_TransactionName>" +
                             "     </soap:Body>" +
                             "   </soap:Envelope>";

                    // URL-encoding keeps the envelope's characters such as & and = from splitting
                    // the form fields.
                    result = "&key=" + Key + "&debug=almevo&format=xml&HotelCode=" + ChannelHotelCode + "&xml=" + WebUtility.UrlEncode(result);
                }
            }

            result = "&key=" + Key + "&debug=almevo&format=xml&HotelCode=" + ChannelHotelCode + "&xml=" + result;

            return result;
        }

        /// <summary>
        /// Serializes the response using its own runtime type, so it suits room-and-rate and services responses.
        /// </summary>
        protected virtual string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer hotelSerializer = null;
            hotelSerializer = new XmlSerializer(responseObj.GetType());

            MemoryStream hotelDataStream = new System.IO.MemoryStream();
            hotelSerializer.Serialize(hotelDataStream, responseObj);
            // Rewinds so ReadToEnd returns the whole serialized text.
            hotelDataStream.Position = 0;

            StreamReader sr2 = new StreamReader(hotelDataStream);
            string hotelResult = sr2.ReadToEnd();

            return hotelResult;
        }

        /// <summary>
        /// Returns true once the reply has a non-null Items array, even if it holds no rooms or
        /// services; a null reply casts to null and gives false.
        /// </summary>
        protected override bool ProcessChannelResponse(object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            bool addClassifier = false;
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                NH_OffersListRS hotelResult = (NH_OffersListRS)retrievalResponse;

                if (hotelResult != null && hotelResult.Items != null)
                {
                    addClassifier = true;
                    // OfType skips every item that is not a room-types block.
                    foreach (var items in hotelResult.Items.OfType<RoomTypesType>())
                    {
                        if (items.RoomType != null)
                        {
                            // Each room adds a room entry, prefixed "(Ofer) " when isRoom is 0,
                            // and one "BAR" rate child under it; for example code "DBL", name
                            // "Double", isRoom 0 gives key "DBL", value "(Ofer) Double" and a rate
                            // with ParentKey "DBL". The inherited lists must be List instances or
                            // the casts throw.
                            foreach (var x in items.RoomType)
                            {
                                //roomss
                                ((List<DropDownElement>)ChannelRoomTypeList).Add(new ExternalChannelsCommon.DropDownElement()
                                {
                                    Key = x.RoomCode,
                                    Value = (x.isRoom == 0 ? "(Ofer) " : string.Empty) + x.RoomName
                                });

                                //dummy rates
                                ((List<DropDownChild>)ChannelPriceRateList).Add(new ExternalChannelsCommon.DropDownChild()
                                {
                                    ParentKey = x.RoomCode,
                                    Key = "BAR",
                                    Value = "BAR"
                                });

                            }
                        }
                    }
                }

            }
            else if (postType ==  ChannelComunicationBase.EPostType.ChannelServicesRQ)
            {
                GC_ServicesRS serviceResult = (GC_ServicesRS)retrievalResponse;

                if (serviceResult != null && serviceResult.Items != null)
                {
                    addClassifier = true;
                    foreach (var items in serviceResult.Items.OfType<ServicesType>())
                    {
                        if (items.Service != null)
                        {
                            // The key joins code and category, a null category counting as empty;
                            // for example code "SPA", category "B", name "Spa" gives key "SPAB"
                            // and value "Spa (B)", while a null category gives value "Spa ()".
                            foreach (var x in items.Service)
                            {
                                ((List<DropDownElement>)ChannelServicesList).Add(new ExternalChannelsCommon.DropDownElement()
                                {
                                    Key = x.Code + (x.Category ?? string.Empty),
                                    Value = x.Name + " (" + x.Category + ")"
                                });
                            }
                        }                      
                    }
                }

            }

            return addClassifier;
        }

        /// <summary>
        /// Public entry: a communication failure is logged and rethrown as
        /// ChannelCommunicationException; on success the trace text holds the response serialized
        /// back to XML, else it reads "No external communication".
        /// </summary>
        public virtual string ClassifiersRetrieveInformation(ChannelComunicationBase.EPostType postType)
        {
            string infoToTrace = string.Empty;

            object retrievalResponse = null;
            bool success = false;
            //Comunication to channel
            try
            {
                success = ClassifiersRetrieveCommunication(out retrievalResponse, postType);
            }
            catch (Exception ex)
            {
                GeneralLog.TraceError("Exception while 'ClassifiersRetrieveCommunication' from ExternalChannel: ", ex);
                throw new ChannelCommunicationException(ex.ToString(), ex);
            }

            if (success)
            {
                try
                {
                    // Aqui hay q serializarlo siono saca la respuest con el & 
                    infoToTrace += "Channel response \n";
                    infoToTrace += "\n" + this.CreateChannelResponseSerializer(retrievalResponse);
                    infoToTrace += "\n\n";
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Unexpected error: ", ex);
                    throw ex;
                }
            }
            else
                infoToTrace += "No external communication";

            return infoToTrace;
        }
    }
}
