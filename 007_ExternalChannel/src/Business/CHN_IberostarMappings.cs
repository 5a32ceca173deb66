/*
 * Retrieves room and rate mappings for one hotel from an external channel over SOAP, turns them
 * into MappingElement records, and sends back a confirmation of the export result.
 * MappingsRetrieveCommunication posts an OTA_HotelRoomListRQ through the inherited HTTPPost.
 * HTTPPost relies on the SerializeObject, AddCustomRequest and DeserializeObject overrides here to
 * build the envelope, set the headers and read the OTA_HotelRoomListRS back. CreateMappingList
 * reads that response into MappingList and stores its TransactionIdentifier.
 * BuildMappingConfirmationObject later copies that identifier into the confirmation request, which
 * NotifyStateProcess sends before running the base notification. URLs, timeouts, header values and
 * the SOAP action are fixed in the constructor from the hotel's own settings, falling back to
 * channel defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Xml.Serialization;
using System.IO;
using ExternalChannelsCommon;
using WSCloudSupport;
using CommonTraceLog;
using CHNExceptions = ExternalChannel.CHNExceptions;
using Newtonsoft.Json;
using CommonCulture;
using System.Xml;
using System.Net;
using System.Security;
using GalreNex;
using IberostarMessages;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    /// <summary>
    /// The Cloud and HTML5 subclasses in this document replace only SendPMSMappings, so retrieval,
    /// mapping building and confirmation here are shared by both.
    /// </summary>
    public class CHN_IberostarMappings : ChannelMappingsBase
    {
        #region URLs
        /// <summary>
        /// Endpoint posted to by MappingsRetrieveCommunication; a non-empty per-hotel AskMappings
        /// URL wins over the default.
        /// </summary>
        protected string UrlIberostarGetHotelMappings { get; set; }
        /// <summary>
        /// Endpoint used by SendMappingConfirmation for the confirmation request, chosen the same
        /// way from the ConfirmMappings URL.
        /// </summary>
        protected string UrlEGDSHotelMappingsConfirmation { get; set; }
        #endregion

        #region General variables
        /// <summary>
        /// Passed to HTTPPost for the retrieval call; ConfirmMappingsTimeout below plays the same
        /// role for the confirmation call.
        /// </summary>
        protected int AskMappingsTimeOut { get; set; }
        protected int ConfirmMappingsTimeout { get; set; }
        #endregion

        #region Request header
        /// <summary>
        /// Sent by AddCustomRequest as the Ocp-Apim-Subscription-Key header, and SoapAction as the
        /// SOAPAction header, each only when non-empty.
        /// </summary>
        protected string OcpApimSubscriptionKey { get; set; }
        protected string SoapAction { get; set; }
        #endregion

        #region Constructors
        public CHN_IberostarMappings(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, dateTimeNow)
        {
            // TryGetValue sets these to null when a key is missing, so the fallbacks below see
            // null in that case.
            string urlIberostarGetHotelsMappings = string.Empty;
            string urlIberostarHotelMappingsConfirmation = string.Empty;
            string soapAction = null;

            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                hotel.SpecificUrls.TryGetValue(EUrlType.AskMappings, out urlIberostarGetHotelsMappings);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmMappings, out urlIberostarHotelMappingsConfirmation);
                hotel.SpecificUrls.TryGetValue(EUrlType.ActionAskMappings, out soapAction);
            }

            // URLs fall back when the per-hotel value is null or empty, e.g. a stored empty
            // AskMappings URL still uses defaultConfigurations.UrlAskMappings.
            UrlIberostarGetHotelMappings = !string.IsNullOrEmpty(urlIberostarGetHotelsMappings) ? urlIberostarGetHotelsMappings : defaultConfigurations.UrlAskMappings;
            UrlEGDSHotelMappingsConfirmation = !string.IsNullOrEmpty(urlIberostarHotelMappingsConfirmation) ? urlIberostarHotelMappingsConfirmation : defaultConfigurations.UrlConfirmMappings;

            // Timeouts and the caller id fall back only when the hotel value is null.
            AskMappingsTimeOut = hotel.MappingsTimeOut ?? defaultConfigurations.TimeoutAskMappings;
            ConfirmMappingsTimeout = hotel.ConfirmMappingsTimeout ?? defaultConfigurations.TimeoutConfirmMappings;

            OcpApimSubscriptionKey = hotel.CallerId ?? defaultConfigurations.CallerID;
            // Unlike the URLs, the SOAP action uses ??, so an ActionAskMappings entry stored as an
            // empty string is kept and AddCustomRequest then sends no SOAPAction header at all.
            SoapAction = soapAction ?? defaultConfigurations.ActionAskMappings;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set by CreateMappingList from a successful retrieval response and copied into the
        /// confirmation by BuildMappingConfirmationObject, so it stays null if no successful
        /// response was read first.
        /// </summary>
        protected string TransactionIdentifier { get; set; }


        #endregion

        #region Methods: Mappings communication
        /// <summary>
        /// Sends the room list request and then either returns or throws. A transport failure
        /// reported by HTTPPost throws nothing, and the result is then just whether any response
        /// object came back. A response without SuccessType throws, and the exception type depends
        /// on the error text.
        /// </summary>
        protected override bool MappingsRetrieveCommunication(bool manually, out object retrievalResponse)
        {
            retrievalResponse = null;

            // Preparamos el objeto de ida
            IberostarMessages.OTA_HotelRoomListRQ otaHotelRoomListRQ = new OTA_HotelRoomListRQ();
            otaHotelRoomListRQ.TimeStamp = DateTime.Now;
            otaHotelRoomListRQ.Version = Decimal.One;
            otaHotelRoomListRQ.TransactionStatusCodeSpecified = true;
            // Manual runs mark the transaction as Start, scheduled ones as Subsequent.
            otaHotelRoomListRQ.TransactionStatusCode = manually ? MessageAcknowledgementTypeTransactionStatusCode.Start : MessageAcknowledgementTypeTransactionStatusCode.Subsequent;
            // The request carries one room list holding only this hotel's channel code and name.
            otaHotelRoomListRQ.HotelRoomLists = new HotelRoomListType[] { new HotelRoomListType() { HotelCode = _hotel.ChannelHotelCode, HotelName = _hotel.ChannelHotelName } };

            // Realizamos la Post contra Iberostar para recuperar las habitaciones del hotel
            string errorDesc;
            ECode responseCode = ECode.None;
            bool error = !this.HTTPPost(UrlIberostarGetHotelMappings, AskMappingsTimeOut, otaHotelRoomListRQ, EPostType.MappingsRetrievalRQ,
                                       out retrievalResponse, out errorDesc, out responseCode);
            // The as cast turns a response of any other type into null, which then counts as no
            // success.
            OTA_HotelRoomListRS otaHostelRoomListRS = retrievalResponse == null
                                                        ? null
                                                        : retrievalResponse as OTA_HotelRoomListRS;

            bool success = (otaHostelRoomListRS != null && otaHostelRoomListRS.Items != null && otaHostelRoomListRS.Items.FirstOrDefault(x => x is SuccessType) != null);

            // Any text HTTPPost already put in errorDesc stays at the front of the message built
            // below.
            if (!success && !error)
            {
                #region Error code
                if (otaHostelRoomListRS != null && otaHostelRoomListRS.Items != null && otaHostelRoomListRS.Items.Length > 0 && otaHostelRoomListRS.Items.FirstOrDefault(x => x is ErrorsType) != null)
                {
                    ErrorsType errorType = (ErrorsType)otaHostelRoomListRS.Items.FirstOrDefault(x => x is ErrorsType);
                    // An ErrorsType with no Error entries throws nothing, so the method falls
                    // through and returns true because a response object exists.
                    if (errorType.Error != null && errorType.Error.Length > 0)
                    {
                        // Short texts are joined with a trailing separator, e.g. two errors give
                        // "Hotel Code Not Found, Other, ".
                        foreach (ErrorType error_Type in errorType.Error)
                            errorDesc += error_Type.ShortText + ", ";

                        // A message containing either of these two texts is treated as a
                        // communication failure, and anything else as a response error.
                        if (errorDesc.IndexOf("Hotel Code Not Found") >= 0 || errorDesc.IndexOf("Timeout expired") >= 0)
                            throw new CHNExceptions.ChannelCommunicationException(errorDesc);
                        else
                            throw new CHNExceptions.ChannelResponseException(errorDesc);
                    }
                }
                else
                {
                    errorDesc += "Not found SuccessType element on OTA_HotelRoomListRS message ";
                    throw new CHNExceptions.ChannelResponseException(errorDesc);
                }
                #endregion
            }

            return retrievalResponse != null;
        }

        protected override void OptimizeServiceMappingList()
        {
        }

        protected override void StoreBkoServiceMappingList()
        {
        }

        protected override void SendPMSServiceMappings()
        {
        }

        /// <summary>
        /// Builds one MappingElement for each pair of room type and rate plan in each room stay, or
        /// one per room type when the stay has no rate plans. Back-office codes come from the
        /// stay's TPA mapping extension. MappingList ends up null when the response is not a
        /// success or has no room lists, and an empty list when any step throws, because the catch
        /// logs and clears the partial list.
        /// </summary>
        protected override void CreateMappingList(object retrievalResponse)
        {
            List<MappingElement> elementList = null;
            MappingElement mappingElement = null;

            try
            {
                TPAMapping tpaMapping = null;
                RoomRateMapping roomRateMapping = null;
                EntityMapping entityMapping = null;

                RoomRateMapping roomRateMappingIndex = null;
                EntityMapping entityMappingIndex = null;

                Dictionary<string, RoomRateMapping> roomRateMappingDictionary = null;
                Dictionary<string, EntityMapping> entityMappingDictionary = null;

                string ratePlanCode = string.Empty;

                OTA_HotelRoomListRS otaHostelRoomListRS = (OTA_HotelRoomListRS)retrievalResponse;

                if (otaHostelRoomListRS != null && otaHostelRoomListRS.Items != null && otaHostelRoomListRS.Items.FirstOrDefault(x => x is SuccessType) != null)
                {
                    // Stored before any mapping is read, so the confirmation can echo it even if
                    // building the list fails later.
                    TransactionIdentifier = otaHostelRoomListRS.TransactionIdentifier;
                    // Room lists come from the first Items entry of that type; without one,
                    // MappingList stays null.
                    OTA_HotelRoomListRSHotelRoomLists hotelRoomLists = (OTA_HotelRoomListRSHotelRoomLists)otaHostelRoomListRS.Items.FirstOrDefault(x => x is OTA_HotelRoomListRSHotelRoomLists);
                    if (hotelRoomLists != null && hotelRoomLists.HotelRoomList != null)
                    {
                        elementList = new List<MappingElement>();

                        foreach (HotelRoomListType hroomList in hotelRoomLists.HotelRoomList)
                        {
                            if (hroomList.RoomStays != null)
                            {
                                foreach (HotelRoomListTypeRoomStay roomStay in hroomList.RoomStays)
                                {
                                    // Single mappings and lookup dictionaries are rebuilt for each
                                    // room stay, so one stay's mappings never apply to another.
                                    ratePlanCode = string.Empty;
                                    roomRateMapping = null;
                                    entityMapping = null;

                                    roomRateMappingDictionary = new Dictionary<string, RoomRateMapping>();
                                    entityMappingDictionary = new Dictionary<string, EntityMapping>();

                                    if (roomStay.TPA_Extensions != null)
                                    {
                                        tpaMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

                                        // Only a TPAMapping whose ID equals TPAMAPPINGID is read;
                                        // otherwise both dictionaries stay empty and the single
                                        // mappings stay null, so the element loop below throws.
                                        if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null)
                                        {
                                            IEnumerable<object> entityMappings = tpaMapping.Items.Where(x => x is EntityMapping);

                                            // Leemos el Item con las metas de Entities
                                            // Nos apoyamos en el RatePlanRPH para indexar las habitaciones 
                                            if (entityMappings != null)
                                            {
                                                int iRatePlanRPH = 1;
                                                foreach (EntityMapping entMap in entityMappings)
                                                {
                                                    // Key choice: when RPH is not specified the key is
                                                    // empty; when it is specified but empty the key is
                                                    // the item's 1-based position; otherwise the key is
                                                    // the given RPH.
                                                    string idep = entMap.RoomRateRPHSpecified ? !string.IsNullOrEmpty(entMap.RoomRateRPH) ? entMap.RoomRateRPH : iRatePlanRPH.ToString() : string.Empty;

                                                    // Add throws on a repeated key, e.g. a first item
                                                    // with an empty RPH (key "1") followed by an item
                                                    // with RPH "1"; the catch below then leaves
                                                    // MappingList empty.
                                                    if (!string.IsNullOrEmpty(idep))
                                                        entityMappingDictionary.Add(idep, entMap);
                                                    else
                                                    {
                                                        // An item without RPH discards any indexed ones
                                                        // already read and becomes the one entity mapping
                                                        // used for every rate plan of the stay.
                                                        entityMapping = entMap;
                                                        entityMappingDictionary.Clear();
                                                        break;
                                                    }

                                                    iRatePlanRPH++;
                                                }
                                            }

                                            // Leemos el Item con las metas de Funciones
                                            // Nos apoyamos en el RatePlanRPH para indexar las habitaciones
                                            IEnumerable<object> roomRateMappings = tpaMapping.Items.Where(x => x is RoomRateMapping);
                                            if (roomRateMappings != null)
                                            {
                                                int iRatePlanRPH = 1;
                                                foreach (RoomRateMapping roomRate in roomRateMappings)
                                                {
                                                    // Same keying as the entity mappings above: an item
                                                    // without RPH becomes the single room rate mapping
                                                    // and empties the dictionary.
                                                    string irph = roomRate.RoomRateRPHSpecified ? !string.IsNullOrEmpty(roomRate.RoomRateRPH) ? roomRate.RoomRateRPH : iRatePlanRPH.ToString() : string.Empty;

                                                    if (!string.IsNullOrEmpty(irph))
                                                        roomRateMappingDictionary.Add(irph, roomRate);
                                                    else
                                                    {
                                                        roomRateMapping = roomRate;
                                                        roomRateMappingDictionary.Clear();
                                                        break;
                                                    }

                                                    iRatePlanRPH++;
                                                }
                                            }
                                        }
                                    }

                                    // Recorrido directamente en las habitaciones
                                    // Bajamos hasta RoomTypes y RatePlanes
                                    if (roomStay.RoomTypes != null)
                                    {
                                        // Each room type is combined with every rate plan of the
                                        // same stay.
                                        foreach (RoomTypeType roomType in roomStay.RoomTypes)
                                        {
                                            if (roomStay.RatePlans != null && roomStay.RatePlans.Length > 0)
                                            {
                                                // Rate plans are matched to mappings by RatePlanID,
                                                // or by 1-based position when RatePlanID is empty,
                                                // e.g. the second plan with no ID looks up key "2".
                                                int iRatePlanRPH = 1;
                                                foreach (RatePlanType ratePlan in roomStay.RatePlans)
                                                {
                                                    #region Variable values
                                                    mappingElement = new MappingElement();
                                                    mappingElement.ChannelRoomTypeCode = roomType.RoomID;
                                                    if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                                        mappingElement.ChannelRoomTypeName = roomType.RoomDescription.Name + (!string.IsNullOrEmpty(mappingElement.ChannelRoomTypeCode) ? " (" + mappingElement.ChannelRoomTypeCode + ")" : string.Empty);
                                                    mappingElement.ChannelPriceRateCode = ratePlan.RatePlanCode;
                                                    mappingElement.ChannelPriceRateName = ratePlan.RatePlanName + (!string.IsNullOrEmpty(mappingElement.RatePlanCode) ? " (" + mappingElement.RatePlanCode + ")" : string.Empty);

                                                    // A single unindexed room rate mapping takes
                                                    // precedence over the dictionary.
                                                    if (roomRateMapping != null)
                                                        FillMappingElement(mappingElement, roomRateMapping);
                                                    else
                                                    {
                                                        roomRateMappingDictionary.TryGetValue(!string.IsNullOrEmpty(ratePlan.RatePlanID) ? ratePlan.RatePlanID : iRatePlanRPH.ToString(), out roomRateMappingIndex);

                                                        // A rate plan with no matching room rate mapping
                                                        // throws, which aborts the whole list through the
                                                        // catch below.
                                                        if (roomRateMappingIndex != null)
                                                        {
                                                            FillMappingElement(mappingElement, roomRateMappingIndex);
                                                        }
                                                        else
                                                            throw new Exception("1000");
                                                    }

                                                    // Entity codes are optional here: a missing entity
                                                    // mapping leaves EntityCode and EntityName unset
                                                    // instead of throwing.
                                                    if (entityMapping != null)
                                                    {
                                                        mappingElement.EntityCode = entityMapping.value;
                                                        mappingElement.EntityName = entityMapping.name;
                                                    }
                                                    else
                                                    {
                                                        entityMappingDictionary.TryGetValue(!string.IsNullOrEmpty(ratePlan.RatePlanID) ? ratePlan.RatePlanID : iRatePlanRPH.ToString(), out entityMappingIndex);

                                                        if (entityMappingIndex != null)
                                                        {
                                                            mappingElement.EntityCode = entityMappingIndex.value;
                                                            mappingElement.EntityName = entityMappingIndex.name;
                                                        }
                                                    }

                                                    // Advanced only after both lookups, so the position
                                                    // key matches the plan just handled.
                                                    iRatePlanRPH++;

                                                    elementList.Add(mappingElement);
                                                    #endregion
                                                }
                                            }
                                            else // Sin RatePlanes 
                                            {
                                                #region Variable values
                                                // Without rate plans, both single mappings are
                                                // required; the dictionaries are not consulted, so
                                                // indexed mappings alone make this branch throw.
                                                mappingElement = new MappingElement();
                                                if (entityMapping != null)
                                                {
                                                    mappingElement.EntityCode = entityMapping.value;
                                                    mappingElement.EntityName = entityMapping.name;
                                                }
                                                else
                                                    throw new Exception("1000");

                                                if (roomRateMapping != null)
                                                {
                                                    FillMappingElement(mappingElement, roomRateMapping);
                                                }
                                                else
                                                    throw new Exception("1000");

                                                elementList.Add(mappingElement);
                                                #endregion
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure, including the "1000" throws and duplicate keys, is logged and
                // clears the list, so MappingList becomes empty rather than partly filled.
                GeneralLog.TraceError("Error : ", ex);
                if (elementList != null)
                    elementList.Clear();
            }

            this.MappingList = elementList;
        }

        /// <summary>
        /// Copies the back-office side of one room rate mapping onto the element; the channel-side
        /// codes are set by the caller beforehand.
        /// </summary>
        private void FillMappingElement(MappingElement mappingElement, RoomRateMapping roomRateMapping)
        {
            mappingElement.OperatorCode = roomRateMapping.OperatorCode;
            mappingElement.OperatorName = roomRateMapping.OperatorName;
            mappingElement.PackageCode = roomRateMapping.PackageCode;
            mappingElement.PackageName = roomRateMapping.PackageName;
            mappingElement.PriceRateCode = roomRateMapping.PriceRateCode;
            mappingElement.PriceRateName = roomRateMapping.PriceRateName;
            // RatePlanCode is converted to int and raised by one before becoming text, e.g. a
            // value of 0 is stored as "1".
            mappingElement.RatePlanCode = ((int)roomRateMapping.RatePlanCode + 1).ToString();
            mappingElement.RoomTypeCode = roomRateMapping.RoomTypeCode;
            mappingElement.RoomTypeName = roomRateMapping.RoomTypeName;
            mappingElement.AllotmentCode = roomRateMapping.AllotmentCode;
            mappingElement.AllotmentName = roomRateMapping.AllotmentName;
            mappingElement.VirtualAvailabilityProjectionCode = roomRateMapping.VirtualAvailabilityProjectionCode;
            mappingElement.VirtualAvailabilityProjectionName = roomRateMapping.VirtualAvailabilityProjectionName;
            // Each flag defaults to true when its Specified companion is false, that is when the
            // channel omitted the value.
            mappingElement.ImportReservations = roomRateMapping.ImportReservationsSpecified ? roomRateMapping.ImportReservations : true;
            mappingElement.ExportAvailability = roomRateMapping.ExportAvailabilitySpecified ? roomRateMapping.ExportAvailability : true;
            mappingElement.ExportRestrictions = roomRateMapping.ExportRestrictionsSpecified ? roomRateMapping.ExportRestrictions : true;
            mappingElement.ExportPrices = roomRateMapping.ExportPricesSpecified ? roomRateMapping.ExportPrices : true;
        }

        /// <summary>
        /// Sends the confirmation before the base notification; the confirmation result does not
        /// stop the base step.
        /// </summary>
        public override void NotifyStateProcess(bool sendEmailNotification)
        {
            object otaHotelResRQ = this.BuildMappingConfirmationObject();
            bool confirmResult = this.SendMappingConfirmation(otaHotelResRQ);
            base.NotifyStateProcess(sendEmailNotification);
        }

        /// <summary>
        /// Echoes TransactionIdentifier both as the request's transaction id and as UniqueID.ID,
        /// and reports the export result inside UniqueID.TPA_Extensions.
        /// </summary>
        protected override object BuildMappingConfirmationObject()
        {
            OTA_HotelRoomListRQ OTA_HotelRoomListRQConfirmation = new OTA_HotelRoomListRQ();
            OTA_HotelRoomListRQConfirmation.TransactionIdentifier = TransactionIdentifier;
            OTA_HotelRoomListRQConfirmation.TimeStamp = System.DateTime.Now;
            OTA_HotelRoomListRQConfirmation.Version = Decimal.One;
            OTA_HotelRoomListRQConfirmation.UniqueID = new IberostarMessages.UniqueID_Type();
            OTA_HotelRoomListRQConfirmation.UniqueID.Type = "14";
            OTA_HotelRoomListRQConfirmation.UniqueID.ID_Context = "PMSConfirmNumber";
            OTA_HotelRoomListRQConfirmation.UniqueID.ID = TransactionIdentifier;
            OTA_HotelRoomListRQConfirmation.UniqueID.TPA_Extensions = new IberostarMessages.TPA_ExtensionsType();

            List<object> confirmationList = new List<object>();

            // Reports success only when the export finished with no error. Any other combination
            // sends an ErrorsType whose code and short text are both the enum name of
            // ExportMappingsError, e.g. "None" when the status is not Exported but no error was
            // recorded.
            if (this.ExportedMappingStatus == EExportRequestStatus.Exported && this.ExportMappingsError == EErrorGlobal.None)
            {
                confirmationList.Add(new SuccessType());
            }
            else
            {
                ErrorsType errorType = new ErrorsType();
                errorType.Error = new ErrorType[1];
                errorType.Error[0] = new ErrorType()
                {
                    Code = this.ExportMappingsError.ToString(),
                    ShortText = this.ExportMappingsError.ToString()
                };
                confirmationList.Add(errorType);
            }

            OTA_HotelRoomListRQConfirmation.UniqueID.TPA_Extensions.Items = confirmationList.ToArray();

            return OTA_HotelRoomListRQConfirmation;
        }

        /// <summary>
        /// Returns true only when the post succeeded with no error text and, if the response has
        /// Items, one of them is a SuccessType; a response with null Items keeps the post result.
        /// </summary>
        protected override bool SendMappingConfirmation(object response)
        {
            bool informed = false;

            object responseObject = null;
            string errorDesc = string.Empty;
            EPostType currentEposTypeMsg = EPostType.MappingsRetrievalRQ;
            string url = UrlEGDSHotelMappingsConfirmation;

            try
            {
                ECode responseCode = ECode.None;
                informed = this.HTTPPost(url, ConfirmMappingsTimeout, response, currentEposTypeMsg, out responseObject,
                                          out errorDesc, out responseCode);

                if (informed && string.IsNullOrEmpty(errorDesc) && responseObject != null)
                {
                    OTA_HotelRoomListRS mSGResponseMessage = (OTA_HotelRoomListRS)responseObject;
                    if (mSGResponseMessage.Items != null)
                        informed = mSGResponseMessage.Items.Any(x => x is SuccessType);


                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the caller gets whatever value
                // informed held when the exception occurred.
                GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
            }

            return informed;
        }

        /// <summary>
        /// Matches by qualified name, so a response is found only when its root is literally
        /// "s:Envelope" with an "s:Body" child; another prefix for the same namespace gives null.
        /// Only the first s:Body is searched, and the first child with the given name is returned.
        /// </summary>
        protected override XmlNode GetBodyElement(string elementName, XmlDocument doc)
        {
            XmlNode retNode = null;
            XmlNode nodeEnvelop = doc["s:Envelope"];
            if (nodeEnvelop != null)
            {
                foreach (XmlNode node in nodeEnvelop.ChildNodes)
                {
                    if (node.Name == "s:Body")
                    {
                        foreach (XmlNode nodeChild in node.ChildNodes)
                            if (nodeChild.Name == elementName)
                            {
                                retNode = nodeChild;
                                break;
                            }
                        break;
                    }
                }
            }
            return retNode;
        }

        /// <summary>
        /// Every response is read as OTA_HotelRoomListRS whatever the post type, and null is
        /// returned when the envelope or that element is missing.
        /// </summary>
        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading the
            // response.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(responseObj);

            XmlNode bodyElement = null;
            object retObj = null;

            IberostarMessages.OTA_HotelRoomListRS otaContentMappingResponse = null;

            XmlSerializer serializerOTAHotelContentMapping = new XmlSerializer(typeof(IberostarMessages.OTA_HotelRoomListRS));

            bodyElement = this.GetBodyElement("OTA_HotelRoomListRS", xmlDoc);

            UTF8Encoding encoding = new UTF8Encoding();
            if (serializerOTAHotelContentMapping != null && bodyElement != null)
            {
                // The body element's outer XML is re-encoded as UTF-8 bytes and deserialized on
                // its own, detached from the envelope.
                MemoryStream xmlStream = new MemoryStream(encoding.GetBytes(bodyElement.OuterXml));
                System.Xml.XmlTextWriter xmlText = new System.Xml.XmlTextWriter(xmlStream, System.Text.Encoding.UTF8);
                otaContentMappingResponse = (IberostarMessages.OTA_HotelRoomListRS)serializerOTAHotelContentMapping.Deserialize(xmlStream);
                retObj = otaContentMappingResponse;
            }

            return retObj;

        }

        /// <summary>
        /// Header values come from the constructor's per-hotel or default settings; the content
        /// type is set on every request.
        /// </summary>
        protected override void AddCustomRequest(HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            if (!String.IsNullOrEmpty(SoapAction))
                requestObj.Headers.Add("SOAPAction", SoapAction);

            if (!String.IsNullOrEmpty(OcpApimSubscriptionKey))
                requestObj.Headers.Add("Ocp-Apim-Subscription-Key", OcpApimSubscriptionKey);

            requestObj.ContentType = "text/xml";
        }

        /// <summary>
        /// Serializes the request, takes its root OTA_HotelRoomListRQ element and wraps it in a
        /// SOAP envelope whose header carries the communication user and password.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string requestObjString = string.Empty;

            // Fixed to OTA_HotelRoomListRQ, so both the retrieval request and the confirmation
            // request are built as that type.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(IberostarMessages.OTA_HotelRoomListRQ));

            XmlDocument doccontent = new XmlDocument();
            XmlNode bodyElement = null;

            using (System.IO.MemoryStream memStr = new System.IO.MemoryStream())
            {
                xmlSerializer.Serialize(memStr, requestObj);
                // Rewind so the reader sees the serialized XML from its start.
                memStr.Position = 0;
                System.IO.StreamReader srMemStr = new System.IO.StreamReader(memStr);

                string smemStr = srMemStr.ReadToEnd();
                doccontent.LoadXml(smemStr);
                bodyElement = doccontent["OTA_HotelRoomListRQ"];
            }


            // If the root element is not found, an empty string is returned.
            if (bodyElement != null)
            {
                // SecurityElement.Escape keeps the credentials from breaking the XML, e.g. a
                // password "a&b" is written as "a&amp;b". Requests use the soap prefix, while
                // GetBodyElement expects responses with the s prefix.
                requestObjString =
                @"<?xml version='1.0' encoding='utf-8'?>   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xmlns:xsd='http://www.w3.org/2001/XMLSchema'  xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>     <soap:Header>       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>         <Username>"
                + SecurityElement.Escape(this.GetComunicationUser()) +
                @"</Username>         <Password>"
                + SecurityElement.Escape(this.GetComunicationPassword()) +
                @"</Password>       </UserCredentials>     </soap:Header>     <soap:Body>"
                + bodyElement.OuterXml +
                @"     </soap:Body>   </soap:Envelope>";
            }

            return requestObjString;
        }

        /// <summary>
        /// Flags three pairs of codes that cannot be combined on one mapping: an entity without an
        /// operator, a price rate together with a package, and an allotment together with a virtual
        /// availability projection. For example EntityCode "E1" with no OperatorCode, plus both
        /// PriceRateCode and PackageCode set, gives "Invalid Entity/Operation codes;Invalid
        /// PriceRate/Package codes".
        /// </summary>
        protected override Dictionary<string, string> VerifySpecificMappings(MappingElement mapping, Dictionary<EWSDataType, System.Collections.IEnumerable> pmsData)
        {
            Dictionary<string, string> invalidMappings = new Dictionary<string, string>();
            List<string> invalidMappingsDetail = new List<string>();

            if (!string.IsNullOrEmpty(mapping.EntityCode) && string.IsNullOrEmpty(mapping.OperatorCode))
                invalidMappingsDetail.Add("Invalid Entity/Operation codes");
            if (!string.IsNullOrEmpty(mapping.PriceRateCode) && !string.IsNullOrEmpty(mapping.PackageCode))
                invalidMappingsDetail.Add("Invalid PriceRate/Package codes");
            if (!string.IsNullOrEmpty(mapping.AllotmentCode) && !string.IsNullOrEmpty(mapping.VirtualAvailabilityProjectionCode))
                invalidMappingsDetail.Add("Invalid Allotment/VirtualAvailability codes");

            if (invalidMappingsDetail.Any())
                invalidMappings.Add("InvalidMappings", string.Join(";", invalidMappingsDetail.ToArray()));

            // The dictionary holds at most one key. An empty dictionary is returned when no
            // invalid mapping was found.
            if (invalidMappings.Count > 0)
                return invalidMappings;
            else
                return new Dictionary<string, string>();
        }
        #endregion
    }

}
