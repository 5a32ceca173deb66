/*
 * Retrieves the hotel's mapping catalogue from the channel over HTTP and turns it into dropdown
 * entries for rate origins, room types, room/rate pairs and extras. The constructor fixes the
 * endpoint and timeout. ClassifiersRetrieveCommunication builds a MappingsRetrievalRQ with the
 * channel credentials and hotel code and posts it through the inherited HTTPPost, while
 * SerializeObject and DeserializeObject convert between objects and UTF-8 XML.
 * ProcessChannelResponse reads a MappingsRetrievalRS according to the post type and appends to
 * list properties inherited from the base class. ClassifiersRetrieveInformation runs the retrieval
 * and returns the reply as text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using ExternalChannelsCommon;
using VellaRel;
using CommonTraceLog;

namespace ExternalChannel.Business
{
    public class CHN_AvailProImportClassifiers : ChannelImportClassifiersBase
    {
        #region Consts

        private const string HOTELSOURCEID = "1";
        private const string PMSSOURCEID = "2";

        #endregion

        #region Properties

        #region Communication properties

        /// <summary>
        /// Endpoint and timeout for the mapping request, fixed at construction and used by every
        /// retrieval.
        /// </summary>
        protected string UrlAvailProGetMappings { get; set; }
        private int TimeOutAvailProGetMappings { get; set; }

        #endregion

        #endregion

        #region Constructores
        /// <summary>
        /// The URL comes from the AskMappings entry of specificUrls when that entry exists and is
        /// non-empty, otherwise from the defaults. A null timeout likewise falls back to the
        /// default classifiers timeout.
        /// </summary>
        public CHN_AvailProImportClassifiers(ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations, string channelUser, string channelPassword, string channelHotelCode, string externalEndPoint, Dictionary<EUrlType, string> specificUrls, int? timeout) : base(channelUser, channelPassword, channelHotelCode, externalEndPoint)
        {
            string urlAvailProGetMappings = string.Empty;
            if(specificUrls != null && specificUrls.Any())
                specificUrls.TryGetValue(EUrlType.AskMappings, out urlAvailProGetMappings);
            UrlAvailProGetMappings = !string.IsNullOrEmpty(urlAvailProGetMappings) ? urlAvailProGetMappings : defaultConfigurations.UrlGetClassifiers;
            TimeOutAvailProGetMappings = timeout ?? defaultConfigurations.TimeOutGetClassifiers;
        }

        #endregion

        #region CommunicationMethods

        /// <summary>
        /// The request is the same for every postType, and the post type handed to HTTPPost is
        /// always ChannelHotelsRQ. Only the presence of a response object decides the returned
        /// value; the error text and code from HTTPPost are not examined here.
        /// </summary>
        protected override bool ClassifiersRetrieveCommunication(out object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            retrievalResponse = null;
            string sError;
            string sTextReceived = string.Empty;
            ECode exCode = ECode.None;

            //get retrieve request
            MappingsRetrievalRQ retrievalRequest = new MappingsRetrievalRQ();
            retrievalRequest.authentication = new Authentication { login = ChannelUserCommunication, password = ChannelPassCommunication };
            retrievalRequest.mappingRequest = new MappingsRQ { hotelCode = ChannelHotelCode, language = "en-US" };

            //post retrieve request and receive rs
            HTTPPost(UrlAvailProGetMappings, TimeOutAvailProGetMappings, retrievalRequest, ChannelComunicationBase.EPostType.ChannelHotelsRQ, out retrievalResponse, out sError, out exCode);
            
            return retrievalResponse != null;
        }

        /// <summary>
        /// The reply string is encoded as UTF-8 bytes and read with an XmlReader that ignores DTDs
        /// and has no resolver for external resources. The result is read as a MappingsRetrievalRS
        /// whatever the postType.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            object channelResponseObj = null;
            XmlSerializer serializer = null;

            serializer = new XmlSerializer(typeof(MappingsRetrievalRS));

            UTF8Encoding buffer = new UTF8Encoding();

            if (serializer != null)
            {
                System.IO.MemoryStream xmlStream = new System.IO.MemoryStream(buffer.GetBytes(responseObj));
                XmlTextWriter xWriter = new XmlTextWriter(xmlStream, Encoding.UTF8);
                using (XmlReader xmlReader = XmlReader.Create(xmlStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                    channelResponseObj = serializer.Deserialize(xmlReader);
            }

            return channelResponseObj;
        }

        /// <summary>
        /// Requests are turned into UTF-8 XML through the ToXml extension; postType is not used.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string responseXml = string.Empty;

            //Serialization
            responseXml = requestObj.ToXml(Encoding.UTF8);
            
            return responseXml; 
        }

        #endregion

        #region ResponseMethods

        /// <summary>
        /// Returns true only when the reply holds a SuccessType item and the post type is one of
        /// the three handled here. Any other post type, a null reply or a reply without success
        /// adds nothing and returns false. A successful reply with no matching MappingsRS still
        /// returns true.
        /// </summary>
        protected override bool ProcessChannelResponse(object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            bool inf = false;

            // A non-null argument of another type makes this cast throw InvalidCastException.
            MappingsRetrievalRS resp = (MappingsRetrievalRS) retrievalResponse;

            if (postType == ChannelComunicationBase.EPostType.ChannelSourcesRQ)
            {

                //PROCESS CHANNEL ORIGINS (RATES)
                if (resp != null && resp.Items != null && resp.Items.Any(x => x is SuccessType))
                {
                    inf = true;

                    if (resp.Items.Any(x => x is MappingsRS && ((MappingsRS) x).ratePlans != null))
                    {
                        // Only the first MappingsRS carrying ratePlans is used. Each plan becomes
                        // an origin whose key is its groupId and whose value is its text.
                        MappingsRS hotelResp = (MappingsRS) resp.Items.FirstOrDefault(x => x is MappingsRS && ((MappingsRS)x).ratePlans != null);

                        foreach (RatePlan strOrigin in hotelResp.ratePlans)
                        {
                            ((List<DropDownElement>)ChannelOriginList).Add(new DropDownElement{ Key = strOrigin.groupId, Value = strOrigin.Value });
                        }
                        
                    }
                }
                
            }
            else if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ) //PROCESS CHANNEL RATES AND TYPES
            {
                //PROCESS CHANNEL ROOM TYPES AND RATES
                if (resp != null && resp.Items != null && resp.Items.Any(x => x is SuccessType))
                {
                    inf = true;

                    if (resp.Items.Any(x => x is MappingsRS))
                    {
                        Dictionary<string, AvailProRoomMappingData> dicRooms = new Dictionary<string, AvailProRoomMappingData>();
                        Dictionary<string, AvailProRateMappingData> dicRates = new Dictionary<string, AvailProRateMappingData>();

                        // The first MappingsRS is taken even if it has no rooms, rates or
                        // roomRateExtras; in that case the sections below add nothing.
                        MappingsRS hotelResp = (MappingsRS)resp.Items.FirstOrDefault(x => x is MappingsRS);

                        //clasifier all the rooms
                        if (hotelResp.rooms != null && hotelResp.rooms.mappedRooms != null)
                        {
                            // Only rooms whose isActive is both specified and true are kept. For a
                            // duplicate room id the first entry wins.
                            foreach (MappingRoom strRoom in hotelResp.rooms.mappedRooms.Where(x => x.isActiveSpecified && x.isActive))
                            {
                                if (!dicRooms.ContainsKey(strRoom.brisavelRoomId))
                                    dicRooms.Add(strRoom.brisavelRoomId, new AvailProRoomMappingData { AvailProCode = strRoom.brisavelRoomCode, Name = strRoom.name });
                            }
                        }

                        //clasifier all the rates
                        if (hotelResp.rates != null && hotelResp.rates.mappedRates != null)
                        {
                            // Rates follow the same active filter and first-wins rule, keyed by
                            // rate id.
                            foreach (MappingRate strRates in hotelResp.rates.mappedRates.Where(x => x.isActiveSpecified && x.isActive))
                            {
                                // IsDerivated and DerivationType count only when their Specified
                                // flags are set; otherwise they become false and null.
                                if (!dicRates.ContainsKey(strRates.brisavelRateId))
                                    dicRates.Add(strRates.brisavelRateId, new AvailProRateMappingData
                                    {
                                        Name = strRates.name, 
                                        IsDerivated = strRates.isDerivatedSpecified && strRates.isDerivated, 
                                        DerivationType = strRates.derivationTypeSpecified ? (DerivationType?) strRates.derivationType : null, 
                                        AvailProCode = strRates.brisavelRateCode
                                    });
                            }
                        }
                        
                        //Now let join rooms/rates
                        if (hotelResp.roomRateExtras != null && hotelResp.roomRateExtras.rooms != null)
                        {
                            // A new element is created for each room and each rate; these
                            // variables only hold the current one.
                            DropDownChild rateElement = null;
                            DropDownElement roomElement = null;
                            
                            //por cada habitación
                            foreach (RoomRateExtrasRoom roomMap in hotelResp.roomRateExtras.rooms)
                            {
                                //validamos que esté registrada como mapeada
                                if (dicRooms.ContainsKey(roomMap.brisavelRoomId))
                                {
                                    //se asigna el elemento de room
                                    roomElement = new DropDownElement();
                                    // Rooms in roomRateExtras that are missing from the
                                    // active-room dictionary are skipped along with all their
                                    // rates. A kept room is keyed by its partner code and is added
                                    // even if none of its rates survive. A null rates array counts
                                    // as empty.
                                    roomElement.Key = roomMap.roomPartnerCode;
                                    // Display text is the name plus the code in brackets: name
                                    // "Double" with code "DBL" gives "Double (DBL)", and an empty
                                    // code leaves just "Double".
                                    roomElement.Value = (!string.IsNullOrEmpty(dicRooms[roomMap.brisavelRoomId].AvailProCode)) ? dicRooms[roomMap.brisavelRoomId].Name + " (" + dicRooms[roomMap.brisavelRoomId].AvailProCode + ")" : dicRooms[roomMap.brisavelRoomId].Name; 
                                    ((List<DropDownElement>)ChannelRoomTypeList).Add( roomElement);

                                    //por cada tarifa
                                    foreach (RoomRateExtrasRoomRate rateMap in roomMap.rates ?? Enumerable.Empty<RoomRateExtrasRoomRate>())
                                    {
                                        //validamos que esté registrada como mapeada
                                        if (dicRates.ContainsKey(rateMap.brisavelRateId))
                                        {
                                            //se asigna el complejo de rate/room
                                            rateElement = new DropDownChild { ParentKey = roomMap.roomPartnerCode, Key = rateMap.ratePartnerCode };
                                            // Each rate links to its room through a ParentKey
                                            // equal to the room's partner code, so a rate appears
                                            // once for each room that offers it. Its text follows
                                            // the room rule: "Standard (STD)" becomes "(D-Rate)
                                            // Standard (STD)" after a ReferenceRateType
                                            // derivation.
                                            string strRateValue =   (!string.IsNullOrEmpty(dicRates[rateMap.brisavelRateId].AvailProCode)) ? dicRates[rateMap.brisavelRateId].Name + " (" + dicRates[rateMap.brisavelRateId].AvailProCode + ")" : dicRates[rateMap.brisavelRateId].Name; 
                                            // Derived rates get a prefix by derivation type:
                                            // "(D-Rate)" for ReferenceRateType, "(D-Room)" for
                                            // ReferenceRoomType, "(Der)" when the type is other or
                                            // absent.
                                            if (dicRates[rateMap.brisavelRateId].IsDerivated)
                                            {
                                                if (dicRates[rateMap.brisavelRateId].DerivationType == DerivationType.ReferenceRateType)
                                                    rateElement.Value = "(D-Rate) " + strRateValue;
                                                else if (dicRates[rateMap.brisavelRateId].DerivationType == DerivationType.ReferenceRoomType)
                                                    rateElement.Value = "(D-Room) " + strRateValue;
                                                else
                                                    rateElement.Value = "(Der) " + strRateValue;
                                            }
                                            else
                                                rateElement.Value = strRateValue;
                                            
                                            ((List<DropDownChild>)ChannelPriceRateList).Add(rateElement);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (postType == ChannelComunicationBase.EPostType.ChannelServicesRQ)
            {
                //PROCESS CHANNEL SERVICES (EXTRAS)
                if (resp != null && resp.Items != null && resp.Items.Any(x => x is SuccessType))
                {
                    inf = true;

                    // Only the first MappingsRS with extras is read. Active extras are added in
                    // reply order, keyed by extraPartnerCode, with no check for duplicates.
                    if (resp.Items.Any(x => x is MappingsRS && ((MappingsRS)x).extras != null))
                    {
                        MappingsRS hotelResp = (MappingsRS)resp.Items.FirstOrDefault(x => x is MappingsRS && ((MappingsRS)x).extras != null);

                        if (hotelResp != null && hotelResp.extras != null && hotelResp.extras.mappedExtras != null)
                        {
                            foreach (MappingExtra strExtras in hotelResp.extras.mappedExtras.Where(x => x.isActiveSpecified && x.isActive))
                            {
                                ((List<DropDownElement>)ChannelServicesList).Add(new DropDownElement { Key = strExtras.extraPartnerCode, Value = strExtras.name });
                            }
                        }
                    }
                }

            }

            return inf; 
        }
        
        /// <summary>
        /// Re-serializes the parsed reply to XML text for the report; responseObj must be a
        /// MappingsRetrievalRS for the serializer to accept it.
        /// </summary>
        protected virtual string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer serializer = null;

            serializer = new XmlSerializer(typeof(MappingsRetrievalRS));
            
            System.IO.MemoryStream xmlStream = new System.IO.MemoryStream();
            serializer.Serialize(xmlStream, responseObj);

            // Rewinding is needed because Serialize leaves the position at the end of the stream;
            // without it ReadToEnd would return an empty string.
            xmlStream.Position = 0;

            StreamReader reader = new StreamReader(xmlStream);
            string text = reader.ReadToEnd();

            return text;
        }
        #endregion

        #region Main Methods

        /// <summary>
        /// Runs the retrieval and returns a readable report, not the filled lists. The report is
        /// either the re-serialized reply under a "Channel response" header or "No external
        /// communication" when no reply object came back.
        /// </summary>
        public virtual string ClassifiersRetrieveInformation(ChannelComunicationBase.EPostType postType)
        {
            string strCommunication = string.Empty;

            #region Communication

            object channelRS = null;
            bool bHasComunicated = false;

            #region Retrieving

            try
            {
                bHasComunicated = ClassifiersRetrieveCommunication(out channelRS, postType);
            }
            catch (Exception ex)
            {
                GeneralLog.TraceError("Exception while 'ClassifiersRetrieveCommunication' from ExternalChannel: ", ex);
                // Any failure during retrieval is logged and rethrown as
                // ChannelCommunicationException carrying the full exception text.
                throw new ExternalChannel.CHNExceptions.ChannelCommunicationException(ex.ToString(), ex);
            }

            #endregion

            #region Response message
            if (bHasComunicated)
            {
                try
                {
                    strCommunication += "Channel response \n";
                    strCommunication += "\n" + CreateChannelResponseSerializer(channelRS);
                    strCommunication += "\n\n";
                }
                catch (Exception ex)
                {
                    // Failures while building the report text are logged before being rethrown.
                    GeneralLog.TraceError("Unexpected error: ", ex);
                    throw ex;
                }
            }
            #endregion

            #endregion

            else
            {
                strCommunication += "No external communication";
            }

            return strCommunication;
        }

        #endregion
    }

}
