/*
 * Loads one hotel's room, rate and service mappings from the EGDS channel through an
 * OTA_HotelRoomListRQ/RS exchange, turns them into mapping elements, and sends back a
 * confirmation. The constructor picks per-hotel URLs and timeouts, falling back to the defaults.
 * MappingsRetrieveCommunication gets the response from a configured local file or through
 * HTTPPost, and throws on channel errors. CreateMappingList then pairs each room type with each
 * rate plan, attaches room-rate and entity mappings from the TPA extensions, and stores the
 * transaction identifier. NotifyStateProcess later echoes that identifier in a confirmation built
 * from the export statuses, so CreateMappingList must run before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Web;
using System.Web.Services.Protocols;

using System.Data;
using CommonTraceLog;
using Newtonsoft.Json;

using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;

using DO = DataObjects;


using OTA_EGDSMessages.OTA_2012A;

namespace ExternalChannel.Business
{
    #region Mappings

    /// <summary>
    /// EGDS implementation of the channel mapping hooks: retrieval, list building, confirmation,
    /// SOAP serialization and channel-specific mapping checks.
    /// </summary>
    public class CHN_EGDSMappings : ChannelMappingsBase
    {
        /// <summary>
        /// Endpoint for the mapping retrieval request, either the hotel-specific URL or the default
        /// configured URL.
        /// </summary>
        protected string UrlEGDSGetHotelMappings { get; set; }
        /// <summary>
        /// Endpoint for the mapping confirmation request, resolved the same way as the retrieval
        /// URL.
        /// </summary>
        protected string UrlEGDSHotelMappingsConfirmation { get; set; }

        /// <summary>
        /// Timeout passed to HTTPPost for retrieval; it comes from the hotel when set, otherwise
        /// from the defaults.
        /// </summary>
        protected int MappingsTimeOut { get; set; }
        /// <summary>
        /// Timeout passed to HTTPPost for the confirmation post.
        /// </summary>
        protected int ConfirmMappingsTimeOut { get; set; }

        /// <summary>
        /// Resolves endpoints and timeouts once, so every later call uses the same values for this
        /// hotel.
        /// </summary>
        public CHN_EGDSMappings(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, dateTimeNow)
        {
            string urlGetMappings = string.Empty, urlConfirmMappings = string.Empty;

            // SpecificUrls is optional. When it is null or empty, both locals stay empty and the
            // defaults are used below.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // TryGetValue writes null into the out variable when the key is absent, so the
                // IsNullOrEmpty checks below treat a missing key and an empty URL alike.
                hotel.SpecificUrls.TryGetValue(EUrlType.AskMappings, out urlGetMappings);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmMappings, out urlConfirmMappings);
            }

            // A hotel URL is used only when it is non-empty. For example, an AskMappings entry of
            // "" still falls back to defaultConfigurations.UrlAskMappings.
            UrlEGDSGetHotelMappings = !string.IsNullOrEmpty(urlGetMappings) ? urlGetMappings : defaultConfigurations.UrlAskMappings;
            UrlEGDSHotelMappingsConfirmation = !string.IsNullOrEmpty(urlConfirmMappings) ? urlConfirmMappings : defaultConfigurations.UrlConfirmMappings;

            // Hotel timeouts are nullable, and a null value takes the default.
            this.MappingsTimeOut = hotel.MappingsTimeOut ?? defaultConfigurations.TimeoutAskMappings;
            this.ConfirmMappingsTimeOut = hotel.ConfirmMappingsTimeout ?? defaultConfigurations.TimeoutConfirmMappings;
        }

        /// <summary>
        /// Set by CreateMappingList from the retrieval response and echoed by
        /// BuildMappingConfirmationObject as both TransactionIdentifier and UniqueID.ID. It stays
        /// null until a successful response has been processed.
        /// </summary>
        protected string TransactionIdentifier { get; set; }

        /// <summary>
        /// Returns true when a response object was obtained. Throws when the response carries no
        /// SuccessType. Channel error texts containing "Hotel Code Not Found" or "Timeout expired"
        /// raise ChannelCommunicationException; any other error text raises
        /// ChannelResponseException.
        /// </summary>
        protected override bool MappingsRetrieveCommunication(bool manually, out object retrievalResponse)
        {
            retrievalResponse = null;
            bool result = false;
            ECode errorCode = ECode.None;
            string strError = string.Empty;

            // When a load file is configured, no request is sent and the response is read from
            // disk. The file must hold a bare OTA_HotelRoomListRS root, with no SOAP envelope,
            // because it is deserialized directly rather than through DeserializeObject.
            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                string response = File.ReadAllText(GeneralConfiguration.LoadFile);
                XmlSerializer xs  = new XmlSerializer(typeof(OTA_EGDSMessages.OTA_2012A.OTA_HotelRoomListRS));
                UTF8Encoding encoding = new UTF8Encoding();

                MemoryStream ms = new MemoryStream(encoding.GetBytes(response));
                XmlTextWriter xw = new XmlTextWriter(ms, Encoding.UTF8);
                // A malformed or mismatched file makes Deserialize throw, and the exception
                // reaches the caller.
                retrievalResponse = (OTA_EGDSMessages.OTA_2012A.OTA_HotelRoomListRS)xs.Deserialize(ms);
                result = true;
            }
            else
            {
                OTA_EGDSMessages.OTA_2012A.OTA_HotelRoomListRQ RoomList = new OTA_EGDSMessages.OTA_2012A.OTA_HotelRoomListRQ();
                RoomList.TimeStamp = DateTime.Now;
                RoomList.Version = 1;
                RoomList.TransactionStatusCodeSpecified = true;
                // A manual run is marked Start; any other run is marked Subsequent.
                RoomList.TransactionStatusCode = manually ? OTA_EGDSMessages.OTA_2012A.MessageAcknowledgementTypeTransactionStatusCode.Start : OTA_EGDSMessages.OTA_2012A.MessageAcknowledgementTypeTransactionStatusCode.Subsequent;

                // The request asks for exactly one hotel room list, identified by the hotel's
                // channel code and name.
                RoomList.HotelRoomLists = new HotelRoomListType[1] { new HotelRoomListType {
                    HotelCode=_hotel.ChannelHotelCode,
                    HotelName=_hotel.ChannelHotelName
                }};

                // The response object comes back through the out parameter. The error text and
                // code are only used when the response check below fails.
                result = HTTPPost(UrlEGDSGetHotelMappings, this.MappingsTimeOut, RoomList, ChannelComunicationBase.EPostType.MappingsRetrievalRQ, out retrievalResponse, out strError, out errorCode);
            }

            // The check below runs only when the post or file load reported success and the
            // response has no SuccessType item. A failed post skips it and falls through to the
            // null check at the end.
            if (!(retrievalResponse != null && retrievalResponse is OTA_HotelRoomListRS && ((OTA_HotelRoomListRS)retrievalResponse).Items != null && ((OTA_HotelRoomListRS)retrievalResponse).Items.FirstOrDefault(x => x is SuccessType) != null) && result)
            {
                //Search for Error element
                if (retrievalResponse != null && retrievalResponse is OTA_HotelRoomListRS && ((OTA_HotelRoomListRS)retrievalResponse).Items != null && ((OTA_HotelRoomListRS)retrievalResponse).Items.Length > 0
                    && ((OTA_HotelRoomListRS)retrievalResponse).Items.FirstOrDefault(x => x is ErrorsType) != null)
                {
                    // Only the first ErrorsType item is read. If it has no Error entries, nothing
                    // is thrown and the method returns according to whether a response exists.
                    ErrorsType errorsType = (ErrorsType)((OTA_HotelRoomListRS)retrievalResponse).Items.FirstOrDefault(x => x is ErrorsType);

                    if (errorsType.Error != null && errorsType.Error.Length > 0)
                    {
                        // The texts are joined with a trailing separator. For example, errors "A"
                        // and "B" give "A, B, ", which is also the exception message.
                        foreach (ErrorType errorType in errorsType.Error) strError += errorType.ShortText + ", ";

                        // The two substrings pick the exception type, so callers can tell a
                        // communication problem from a rejected response.
                        if (strError.IndexOf("Hotel Code Not Found") >= 0 || (strError.IndexOf("Timeout expired") >= 0)) throw new ChannelCommunicationException(strError);
                        else throw new ChannelResponseException(strError);
                    }
                }
                else
                {
                    // Reached when Items is missing, empty or holds no ErrorsType, so a response
                    // without a success marker never passes silently.
                    strError += "Not found SuccessType element on OTA_HotelRoomListRS message ";
                    throw new ChannelResponseException(strError);
                }
            }

            // On a thrown path this line is never reached. Otherwise the result depends only on
            // whether a response object exists, not on the post result.
            return (retrievalResponse != null);
        }

        /// <summary>
        /// Builds MappingList and ServiceMappingList from a retrieval response. Any exception while
        /// parsing leaves MappingList as an empty list instead of a partial one, while
        /// ServiceMappingList keeps whatever was collected before the failure.
        /// </summary>
        protected override void CreateMappingList(object retrievalResponse)
        {
            List<MappingElement> mappingList = null;
            MappingElement mappingElem = null;
            List<ServiceMappingElement> serviceMappingList = null;

            try
            {
                TPAMapping tpaMapping = null;
                RoomRateMapping roomRateMapping = null, roomRateMapping1 = null;
                EntityMapping entityMapping = null, entityMapping1 = null;
                Dictionary<string, RoomRateMapping> dicRoomRateMapping = null;
                Dictionary<string, EntityMapping> dicEntityMapping = null;

                string rateplan_rph = string.Empty;

                // The cast requires the object to be an OTA_HotelRoomListRS or null;
                // MappingsRetrieveCommunication only lets such a response through.
                OTA_HotelRoomListRS retrieveMappingRS = (OTA_HotelRoomListRS)retrievalResponse;

                // Without a SuccessType item, both lists stay null and the transaction identifier
                // is left unchanged.
                if (retrieveMappingRS != null && retrieveMappingRS.Items != null && retrieveMappingRS.Items.FirstOrDefault(x => x is SuccessType) != null)
                {
                    // Captured here so the later confirmation can refer to this exchange.
                    this.TransactionIdentifier = retrieveMappingRS.TransactionIdentifier;
                    OTA_HotelRoomListRSHotelRoomLists hotelRoomLists = (OTA_HotelRoomListRSHotelRoomLists)retrieveMappingRS.Items.FirstOrDefault(x => x is OTA_HotelRoomListRSHotelRoomLists);

                    if (hotelRoomLists != null && hotelRoomLists.HotelRoomList != null)
                    {
                        mappingList = new List<MappingElement>();
                        serviceMappingList = new List<ServiceMappingElement>();

                        // Every hotel room list and every room stay in it adds to the same two
                        // lists.
                        foreach (HotelRoomListType hotelRoomListType in hotelRoomLists.HotelRoomList)
                        {
                            if (hotelRoomListType.RoomStays != null)
                            {
                                foreach (HotelRoomListTypeRoomStay roomStay in hotelRoomListType.RoomStays)
                                {
                                    // Per-stay state is reset, so mappings from one room stay
                                    // never apply to the next.
                                    rateplan_rph = string.Empty;
                                    roomRateMapping = null;
                                    entityMapping = null;
                                    dicRoomRateMapping = new Dictionary<string, RoomRateMapping>();
                                    dicEntityMapping = new Dictionary<string, EntityMapping>();

                                    if (roomStay.TPA_Extensions != null)
                                    {
                                        // Only the first TPAMapping item in the stay's extensions
                                        // is used.
                                        tpaMapping = (TPAMapping)roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

                                        // Mappings are read only when the extension's ID equals
                                        // TPAMAPPINGID and it has items; otherwise the stay has no
                                        // mappings, and the room-type loop below throws for it.
                                        if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null)
                                        {
                                            var entitiesMappings = tpaMapping.Items.Where(x => x is EntityMapping);

                                            if (entitiesMappings != null)
                                            {
                                                // n is the 1-based position among EntityMapping
                                                // items. It is the fallback key when an RPH is
                                                // marked as specified but is empty.
                                                int n = 1;
                                                foreach (EntityMapping attr in entitiesMappings)
                                                {
                                                    // A mapping whose RPH is not specified becomes the
                                                    // single entity for every rate plan of the stay: the
                                                    // keyed entries are dropped and the loop stops.
                                                    // Example: items with RPH "7", with a specified but
                                                    // empty RPH, then unspecified give keys "7" and "2",
                                                    // and the third item then replaces them all.
                                                    string rph = attr.RoomRateRPHSpecified ? (!string.IsNullOrEmpty(attr.RoomRateRPH) ? attr.RoomRateRPH : n.ToString()) : string.Empty;
                                                    // Two items with the same key make Add throw, which
                                                    // the outer catch turns into an empty MappingList.
                                                    if (!string.IsNullOrEmpty(rph)) dicEntityMapping.Add(rph, attr);
                                                    else
                                                    {
                                                        entityMapping = attr;
                                                        dicEntityMapping.Clear();
                                                        break;
                                                    }
                                                    n++;
                                                }
                                            }

                                            var roomMappings = tpaMapping.Items.Where(x => x is RoomRateMapping);
                                            if (roomMappings != null)
                                            {
                                                // Room-rate mappings follow the same rule as
                                                // entities: keyed by RPH or position, or a single
                                                // unkeyed mapping for all rate plans.
                                                int n = 1;
                                                foreach (RoomRateMapping attr in roomMappings)
                                                {
                                                    string rph = attr.RoomRateRPHSpecified ? (!string.IsNullOrEmpty(attr.RoomRateRPH) ? attr.RoomRateRPH : n.ToString()) : string.Empty;
                                                    if (!string.IsNullOrEmpty(rph)) dicRoomRateMapping.Add(rph, attr);
                                                    else
                                                    {
                                                        roomRateMapping = attr;
                                                        dicRoomRateMapping.Clear();
                                                        break;
                                                    }
                                                    n++;
                                                }
                                            }

                                            // Only service mappings with both a SectionCode and a
                                            // ServiceCode are kept. They are collected across all
                                            // stays, independently of room types and rate plans.
                                            var serviceMappings = tpaMapping.Items.Where(x => x is ServiceMapping && !string.IsNullOrEmpty(((ServiceMapping)x).SectionCode) && !string.IsNullOrEmpty(((ServiceMapping)x).ServiceCode));
                                            foreach (ServiceMapping attr in serviceMappings)
                                            {
                                                serviceMappingList.Add(new ServiceMappingElement
                                                {
                                                    ChannelServiceCode = attr.value,
                                                    ChannelServiceName = attr.name,
                                                    SectionCode = attr.SectionCode,
                                                    SectionName = attr.SectionName,
                                                    ServiceCode = attr.ServiceCode,
                                                    ServiceName = attr.ServiceName
                                                });
                                            }
                                        }
                                    }

                                    if (roomStay.RoomTypes != null)
                                    {
                                        // Each room type is crossed with each rate plan. Two room
                                        // types and three rate plans give six elements, and n
                                        // restarts at 1 for each room type.
                                        foreach (RoomTypeType roomTypeType in roomStay.RoomTypes)
                                        {
                                            if (roomStay.RatePlans != null && roomStay.RatePlans.Length > 0)
                                            {
                                                int n = 1;
                                                foreach (RatePlanType ratePlanType in roomStay.RatePlans)
                                                {
                                                    mappingElem = new MappingElement();
                                                    // The room name gets the code appended when one
                                                    // exists. For example, "Double" with RoomID "DBL"
                                                    // becomes "Double (DBL)".
                                                    mappingElem.ChannelRoomTypeCode = roomTypeType.RoomID;
                                                    if (roomTypeType.RoomDescription != null && !string.IsNullOrEmpty(roomTypeType.RoomDescription.Name))
                                                        mappingElem.ChannelRoomTypeName = roomTypeType.RoomDescription.Name + (!string.IsNullOrEmpty(mappingElem.ChannelRoomTypeCode) ? " (" + mappingElem.ChannelRoomTypeCode + ")" : string.Empty);

                                                    mappingElem.ChannelPriceRateCode = ratePlanType.RatePlanCode;
                                                    mappingElem.ChannelPriceRateName = ratePlanType.RatePlanName
                                                        + (!string.IsNullOrEmpty(mappingElem.RatePlanCode) ? " (" + mappingElem.RatePlanCode + ")" : string.Empty);

                                                    // A single unkeyed room-rate mapping applies to
                                                    // every rate plan. Otherwise the rate plan's
                                                    // RatePlanID, or its 1-based position, must match a
                                                    // key, or the whole list is discarded through
                                                    // exception "1000".
                                                    if (roomRateMapping != null) FillMappingElement(mappingElem, roomRateMapping);
                                                    else
                                                    {
                                                        // The position fallback lines up with the TPA
                                                        // numbering. Rate plans without an ID at positions 1
                                                        // and 2 match mappings with a specified but empty
                                                        // RPH at positions 1 and 2.
                                                        dicRoomRateMapping.TryGetValue(!string.IsNullOrEmpty(ratePlanType.RatePlanID) ? ratePlanType.RatePlanID : n.ToString(), out roomRateMapping1);
                                                        if (roomRateMapping1 != null)
                                                        {
                                                            FillMappingElement(mappingElem, roomRateMapping1);
                                                        }
                                                        else throw new Exception("1000");
                                                    }

                                                    if (entityMapping != null)
                                                    {
                                                        mappingElem.EntityCode = entityMapping.value;
                                                        mappingElem.EntityName = entityMapping.name;
                                                    }
                                                    else
                                                    {
                                                        // Unlike the room-rate lookup, a missing entity
                                                        // match is tolerated, and the element keeps no
                                                        // entity code.
                                                        dicEntityMapping.TryGetValue(!string.IsNullOrEmpty(ratePlanType.RatePlanID) ? ratePlanType.RatePlanID : n.ToString(), out entityMapping1);
                                                        if (entityMapping1 != null)
                                                        {
                                                            mappingElem.EntityCode = entityMapping1.value;
                                                            mappingElem.EntityName = entityMapping1.name;
                                                        }
                                                    }
                                                    n++;
                                                    mappingList.Add(mappingElem);
                                                }
                                            }
                                            else
                                            {
                                                // A room type with no rate plans needs both single
                                                // unkeyed mappings, entity and room-rate. Keyed
                                                // mappings cannot be used because there is no rate
                                                // plan to match.
                                                mappingElem = new MappingElement();
                                                if (entityMapping != null)
                                                {
                                                    mappingElem.EntityCode = entityMapping.value;
                                                    mappingElem.EntityName = entityMapping.name;
                                                }
                                                else throw new Exception("1000");

                                                if (roomRateMapping != null) FillMappingElement(mappingElem, roomRateMapping);
                                                else throw new Exception("1000");

                                                mappingList.Add(mappingElem);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // Any failure, including the "1000" exceptions and duplicate keys, empties the
                // mapping list so a partial set is never published.
                if (mappingList != null) mappingList.Clear();
            }

            // MappingList is null when the response had no success marker or no room lists, and
            // empty after a failure.
            MappingList = mappingList;
            ServiceMappingList = serviceMappingList;
        }

        /// <summary>
        /// Copies the PMS-side codes and names from a room-rate mapping onto the element. Flags
        /// default to true when not specified, and occupancy is copied only when it is consistent.
        /// </summary>
        private void FillMappingElement(MappingElement mappingElement, RoomRateMapping roomRateMapping)
        {
            mappingElement.OperatorCode = roomRateMapping.OperatorCode;
            mappingElement.OperatorName = roomRateMapping.OperatorName;
            mappingElement.PackageCode = roomRateMapping.PackageCode;
            mappingElement.PackageName = roomRateMapping.PackageName;
            mappingElement.PriceRateCode = roomRateMapping.PriceRateCode;
            mappingElement.PriceRateName = roomRateMapping.PriceRateName;
            // The numeric value is shifted by one. For example, a RatePlanCode with value 0 is
            // stored as "1".
            mappingElement.RatePlanCode = ((int)roomRateMapping.RatePlanCode + 1).ToString();
            mappingElement.RoomTypeCode = roomRateMapping.RoomTypeCode;
            mappingElement.RoomTypeName = roomRateMapping.RoomTypeName;
            mappingElement.AllotmentCode = roomRateMapping.AllotmentCode;
            mappingElement.AllotmentName = roomRateMapping.AllotmentName;
            mappingElement.AgencyCode = roomRateMapping.AgencyCode;
            mappingElement.AgencyName = roomRateMapping.AgencyName;
            mappingElement.VirtualAvailabilityProjectionCode = roomRateMapping.VirtualAvailabilityProjectionCode;
            mappingElement.VirtualAvailabilityProjectionName = roomRateMapping.VirtualAvailabilityProjectionName;
            // An unspecified flag means enabled, so a mapping that omits ImportReservations still
            // imports reservations.
            mappingElement.ImportReservations = roomRateMapping.ImportReservationsSpecified ? roomRateMapping.ImportReservations : true;
            mappingElement.ExportAvailability = roomRateMapping.ExportAvailabilitySpecified ? roomRateMapping.ExportAvailability : true;
            mappingElement.ExportRestrictions = roomRateMapping.ExportRestrictionsSpecified ? roomRateMapping.ExportRestrictions : true;
            mappingElement.ExportPrices = roomRateMapping.ExportPricesSpecified ? roomRateMapping.ExportPrices : true;

            // Occupancy is taken only when both maxima are specified and above zero and any
            // specified minimum is above zero and not above its maximum. Example: MaxAdults 2,
            // MaxChilds 1 and MinAdults 3 fail, so no occupancy or extras are copied.
            if (roomRateMapping.MaxAdultsSpecified && roomRateMapping.MaxChildsSpecified
                 && roomRateMapping.MaxAdults > 0 && roomRateMapping.MaxChilds > 0
                 && (!roomRateMapping.MinAdultsSpecified || (roomRateMapping.MinAdultsSpecified && roomRateMapping.MinAdults > 0 && roomRateMapping.MinAdults <= roomRateMapping.MaxAdults))
                 && (!roomRateMapping.MinChildsSpecified || (roomRateMapping.MinChildsSpecified && roomRateMapping.MinChilds > 0 && !(roomRateMapping.MinChilds > roomRateMapping.MaxChilds))))
            {
                if (roomRateMapping.MinAdultsSpecified) mappingElement.MinAdults = roomRateMapping.MinAdults;
                if (roomRateMapping.MaxAdultsSpecified) mappingElement.MaxAdults = roomRateMapping.MaxAdults;
                if (roomRateMapping.MinChildsSpecified) mappingElement.MinChilds = roomRateMapping.MinChilds;
                if (roomRateMapping.MaxChildsSpecified) mappingElement.MaxChilds = roomRateMapping.MaxChilds;
                // Extra adult and child values are copied only when the occupancy check above
                // passes.
                if (roomRateMapping.ExtraAdultSpecified) mappingElement.ExtraAdult = roomRateMapping.ExtraAdult;
                if (roomRateMapping.ExtraChildSpecified) mappingElement.ExtraChild = roomRateMapping.ExtraChild;
            }
        }

        /// <summary>
        /// Sends the confirmation before the base notification runs. SendMappingConfirmation
        /// catches and logs its own exceptions, so a failed send does not stop the base step.
        /// </summary>
        public override void NotifyStateProcess(bool sendEmailNotification)
        {
            object request = BuildMappingConfirmationObject();
            bool result = SendMappingConfirmation(request);
            base.NotifyStateProcess(sendEmailNotification);
        }

        /// <summary>
        /// Builds the confirmation request. It echoes TransactionIdentifier, so CreateMappingList
        /// must have processed a successful response first, or the ID fields are null.
        /// </summary>
        protected override object BuildMappingConfirmationObject()
        {
            OTA_HotelRoomListRQ request = new OTA_HotelRoomListRQ();
            request.TransactionIdentifier = this.TransactionIdentifier;
            request.TimeStamp = DateTime.Now;
            request.Version = 1;

            // UniqueID carries the transaction identifier with a fixed Type and ID_Context; its
            // TPA_Extensions hold either a success marker or the errors.
            request.UniqueID = new UniqueID_Type();
            request.UniqueID.Type = "14";

            request.UniqueID.ID_Context = "PMSConfirmNumber";
            request.UniqueID.ID = this.TransactionIdentifier;

            request.UniqueID.TPA_Extensions = new TPA_ExtensionsType();

            List<object> items = new List<object>();
            // Success requires at least one export status other than None, and each status must be
            // None or Exported without error. Example: mappings Exported with no error and
            // services None give SuccessType. Both None give an ErrorsType, which may hold no
            // Error entries.
            if (!(ExportedMappingStatus == EExportRequestStatus.None && ExportedServiceMappingStatus == EExportRequestStatus.None)
                && (ExportedMappingStatus == EExportRequestStatus.None || (ExportedMappingStatus != EExportRequestStatus.None && ExportedMappingStatus == EExportRequestStatus.Exported && ExportMappingsError == EErrorGlobal.None))
                && (ExportedServiceMappingStatus == EExportRequestStatus.None || (ExportedServiceMappingStatus != EExportRequestStatus.None && ExportedServiceMappingStatus == EExportRequestStatus.Exported && ExportServiceMappingsError == EErrorGlobal.None)))
            {
                items.Add(new SuccessType());
            }
            else
            {
                ErrorsType errors = new ErrorsType();
                List<ErrorType> error = new List<ErrorType>();

                // The error enum's name fills both Code and ShortText.
                if (ExportMappingsError != EErrorGlobal.None)
                {
                    error.Add(new ErrorType
                    {
                        Code = ExportMappingsError.ToString(),
                        ShortText = ExportMappingsError.ToString()
                    });
                }

                if (ExportServiceMappingsError != EErrorGlobal.None)
                {
                    error.Add(new ErrorType
                    {
                        Code = ExportServiceMappingsError.ToString(),
                        ShortText = ExportServiceMappingsError.ToString()
                    });
                }

                errors.Error = error.ToArray();
                items.Add(errors);
            }
            request.UniqueID.TPA_Extensions.Items = items.ToArray();

            return request;
        }

        /// <summary>
        /// Returns true only when the post succeeded, produced no error text and returned a
        /// response. If the response has Items, they must also contain a SuccessType. Exceptions
        /// are logged and swallowed, leaving result as it was when thrown.
        /// </summary>
        protected override bool SendMappingConfirmation(object response)
        {
            bool result = false;
            object retrieveMappingRS = null;
            string strError = string.Empty;
            // The retrieval post type is reused here, so the reply is parsed as an
            // OTA_HotelRoomListRS like the retrieval response.
            ChannelComunicationBase.EPostType postType = ChannelComunicationBase.EPostType.MappingsRetrievalRQ;

            try
            {
                ECode errorCode = ECode.None;
                result = HTTPPost(this.UrlEGDSHotelMappingsConfirmation, this.ConfirmMappingsTimeOut, response, postType, out retrieveMappingRS, out strError, out errorCode);

                if (result && string.IsNullOrEmpty(strError) && retrieveMappingRS != null)
                {
                    OTA_HotelRoomListRS otaHotelRoomListRS = (OTA_HotelRoomListRS)retrieveMappingRS;

                    // With Items null, the post result alone decides.
                    if (otaHotelRoomListRS.Items != null) result = otaHotelRoomListRS.Items.Any(x => x is SuccessType);
                }
            }
            catch (Exception ex)
            {
                GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
            }

            return result;
        }

        /// <summary>
        /// Parses the SOAP response text and deserializes its OTA_HotelRoomListRS element. postType
        /// is not consulted, so every reply is treated as that type. Returns null when the element
        /// is not found; malformed XML makes LoadXml throw.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(responseObj);
            XmlNode nodeDATA;

            object response = null;
            XmlSerializer serialization = new System.Xml.Serialization.XmlSerializer(typeof(OTA_EGDSMessages.OTA_2012A.OTA_HotelRoomListRS));

            nodeDATA = GetBodyElement("OTA_HotelRoomListRS", xmlDoc);
            UTF8Encoding encoding = new UTF8Encoding();

            if (serialization != null && nodeDATA != null)
            {
                // The extracted element's OuterXml is re-encoded as UTF-8 bytes so the serializer
                // reads that element alone, without the envelope around it.
                MemoryStream ms = new MemoryStream(encoding.GetBytes(nodeDATA.OuterXml));
                XmlTextWriter xw = new XmlTextWriter(ms, Encoding.UTF8);
                response = (OTA_EGDSMessages.OTA_2012A.OTA_HotelRoomListRS)serialization.Deserialize(ms);
            }

            return response;
        }

        /// <summary>
        /// Serializes an OTA_HotelRoomListRQ, the type the serializer is built for, and wraps its
        /// root element in a SOAP envelope whose header carries the channel credentials. Returns an
        /// empty string when the serialized document has no OTA_HotelRoomListRQ root.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string request = string.Empty;

            XmlSerializer serialization = new System.Xml.Serialization.XmlSerializer(typeof(OTA_EGDSMessages.OTA_2012A.OTA_HotelRoomListRQ));
            XmlDocument xmlDoc = new XmlDocument();
            System.Xml.XmlNode nodeBody = null;

            MemoryStream memoryStream = new MemoryStream();
            serialization.Serialize(memoryStream, requestObj);
            // The stream is rewound so the reader sees the XML just written.
            memoryStream.Position = 0;

            StreamReader reader = new StreamReader(memoryStream);
            string result = reader.ReadToEnd();
            xmlDoc.LoadXml(result);
            // Taking the root element drops the serializer's XML declaration, which could not
            // appear inside the SOAP body.
            nodeBody = xmlDoc["OTA_HotelRoomListRQ"];

            if (nodeBody != null)
            {
                // Credentials go through SecurityElement.Escape, so characters such as & or < in a
                // user name or password do not break the XML.
                request = @"<?xml version='1.0' encoding='utf-8'?>" +
                    @"   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' " +
                    @" xmlns:xsd='http://www.w3.org/2001/XMLSchema' " +
                    @" xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                        @"     <soap:Header>" +
                        @"       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>" +
                        @"         <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</Username>" +
                        @"         <Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</Password>" +
                        @"       </UserCredentials>" +
                        @"     </soap:Header>" +
                        @"     <soap:Body>" +
                        nodeBody.OuterXml +
                        @"     </soap:Body>" +
                    @"   </soap:Envelope>";

            }

            return request;
        }

        /// <summary>
        /// Applies three EGDS rules to one mapping and reports every broken rule in a single entry.
        /// Example: an element with an entity but no operator, and with both a price rate and a
        /// package, yields "Invalid Entity/Operation codes;Invalid PriceRate/Package codes" under
        /// key "InvalidMappings".
        /// </summary>
        protected override Dictionary<string, string> VerifySpecificMappings(MappingElement mapping, Dictionary<EWSDataType, System.Collections.IEnumerable> pmsData)
        {
            Dictionary<string, string> dicInvalidMappings = new Dictionary<string, string>();
            List<string> lstInvalidMappings = new List<string>();

            // An entity code requires an operator code.
            if (!string.IsNullOrEmpty(mapping.EntityCode)
                && string.IsNullOrEmpty(mapping.OperatorCode))
                lstInvalidMappings.Add("Invalid Entity/Operation codes");

            // A price rate and a package are mutually exclusive.
            if (!string.IsNullOrEmpty(mapping.PriceRateCode) && !string.IsNullOrEmpty(mapping.PackageCode))
                lstInvalidMappings.Add("Invalid PriceRate/Package codes");

            // An allotment and a virtual availability projection are mutually exclusive.
            if (!string.IsNullOrEmpty(mapping.AllotmentCode)
                && !string.IsNullOrEmpty(mapping.VirtualAvailabilityProjectionCode))
                lstInvalidMappings.Add("Invalid Allotment/VirtualAvailability codes");

            if (lstInvalidMappings.Any()) dicInvalidMappings.Add("InvalidMappings", string.Join(";", lstInvalidMappings.ToArray()));

            // An empty result means the mapping passed every check.
            return (dicInvalidMappings.Count > 0 ? dicInvalidMappings : (new Dictionary<string, string>()));
        }
    }
    #endregion
    /// <summary>
    /// Cloud variant: PMS mappings go through the cloud path, and the service-mapping steps and
    /// EGDS-specific checks are switched off.
    /// </summary>
    public class CHN_EGDSMappingsCloud : CHN_EGDSMappings
    {
        public CHN_EGDSMappingsCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, defaultConfigurations, dateTimeNow)
        {
        }

        #region Mappings cloud
        /// <summary>
        /// Replaces the inherited PMS mapping send with SendPMSMappingsToCloud.
        /// </summary>
        protected override void SendPMSMappings()
        {
            SendPMSMappingsToCloud();
        }

        /// <summary>
        /// Left empty, so service mappings are not sent to the PMS in this variant or in its HTML5
        /// subclass.
        /// </summary>
        protected override void SendPMSServiceMappings()
        {
        }

        /// <summary>
        /// Left empty, so the service mapping list is not optimized here.
        /// </summary>
        protected override void OptimizeServiceMappingList()
        {
        }

        /// <summary>
        /// Left empty, so the service mapping list is not stored here.
        /// </summary>
        protected override void StoreBkoServiceMappingList()
        {
        }

        /// <summary>
        /// Nothing is ever added to the list, so this returns an empty dictionary for every mapping
        /// and the three parent rules do not apply.
        /// </summary>
        protected override Dictionary<string, string> VerifySpecificMappings(MappingElement mapping, Dictionary<EWSDataType, System.Collections.IEnumerable> pmsData)
        {
            Dictionary<string, string> dicInvalidMappings = new Dictionary<string, string>();
            List<string> lstInvalidMappings = new List<string>();

            if (lstInvalidMappings.Any()) dicInvalidMappings.Add("InvalidMappings", string.Join(";", lstInvalidMappings.ToArray()));

            return (dicInvalidMappings.Count > 2 ? dicInvalidMappings : (new Dictionary<string, string>()));
        }
        #endregion

    }

    /// <summary>
    /// HTML5 variant: inherits the cloud variant's disabled service-mapping steps and changes only
    /// where PMS mappings are sent.
    /// </summary>
    public class CHN_EGDSMappingsHTML5 : CHN_EGDSMappingsCloud
    {
        public CHN_EGDSMappingsHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, defaultConfigurations, dateTimeNow)
        {
        }

        #region Mappings HTML5
        protected override void SendPMSMappings()
        {
            // Sends PMS mappings through SendPMSMappingsToHTML5 instead of the cloud path.
            this.SendPMSMappingsToHTML5();
        }

        /// <summary>
        /// Like the cloud override, this adds no rules and returns an empty dictionary for every
        /// mapping.
        /// </summary>
        protected override Dictionary<string, string> VerifySpecificMappings(MappingElement mapping, Dictionary<EWSDataType, System.Collections.IEnumerable> pmsData)
        {
            Dictionary<string, string> dicInvalidMappings = new Dictionary<string, string>();
            List<string> lstInvalidMappings = new List<string>();

            if (lstInvalidMappings.Any()) dicInvalidMappings.Add("InvalidMappings", string.Join(";", lstInvalidMappings.ToArray()));

            return (dicInvalidMappings.Count > 2 ? dicInvalidMappings : (new Dictionary<string, string>()));
        }
        #endregion

    }
}
