/*
 * Loads room/rate and service mappings from an external channel, stores them for the hotel
 * channel, pushes them to the PMS and emails a report of the outcome. MappingsRetrieve calls the
 * channel's MappingsRetrieveCommunication, then ProcessMappings has the subclass fill MappingList
 * and ServiceMappingList through CreateMappingList. Each list that exists is deduplicated,
 * replaces the stored rows and is sent to the PMS. The base send methods record their outcome in
 * the export status and error properties instead of throwing, and NotifyStateProcess reads those
 * values afterwards, so the sends must finish before it runs. For two channel types the report
 * also checks each mapping against code lists fetched from the hotel's PMS, picked by hotel type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ExternalChannel.Data;
using ExternalChannel.CHNExceptions;
using Newtonsoft.Json;
using CommonTraceLog;
using ExternalChannel.Business.Emails;
using ExternalChannel.DralaTec;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelMappingsBase : ChannelBase
    {        
        /// <summary>
        /// Error for the room/rate export. The room/rate send methods set it to WSException when
        /// their call throws, and this class never sets it back to None.
        /// </summary>
        private EErrorGlobal _exportMappingsError = EErrorGlobal.None;
        /// <summary>
        /// Outcome of the room/rate export. Each room/rate send method sets it to Exported or Fail.
        /// While it is None, NotifyStateProcess leaves the room/rate status row out of the email.
        /// </summary>
        private EExportRequestStatus _exportedMappingStatus = EExportRequestStatus.None;
        /// <summary>
        /// Error for the service export. SendPMSServiceMappingsToAlmeVo sets it to WSException when
        /// its call throws.
        /// </summary>
        private EErrorGlobal _exportServiceMappingsError = EErrorGlobal.None;
        /// <summary>
        /// Outcome of the service export. While it is None, for example when the no-op service send
        /// methods run, NotifyStateProcess shows no service status row.
        /// </summary>
        private EExportRequestStatus _exportedServiceMappingStatus = EExportRequestStatus.None;
        /// <summary>
        /// Filled by the subclass in CreateMappingList. A null value means the channel produced no
        /// room/rate list, and ProcessMappings then skips storing and sending it. The store and
        /// send methods iterate this list without a null check, so it must be non-null before any
        /// of them runs.
        /// </summary>
        protected List<MappingElement> MappingList = null;
        /// <summary>
        /// Same role for service mappings. StoreBkoServiceMappingList and
        /// SendPMSServiceMappingsToAlmeVo iterate it directly, so they depend on the null check in
        /// ProcessMappings.
        /// </summary>
        protected List<ServiceMappingElement> ServiceMappingList = null;

        /// <summary>
        /// Passes the hotel and the current time to ChannelBase. Its last two arguments are given
        /// as empty strings.
        /// </summary>
        public ChannelMappingsBase(HotelChannel hotel, DateTime dateTimeNow)
            :
             base(hotel, dateTimeNow, "", "")
        {
        }
        /// <summary>
        /// Leaves both lists null and all four export values at None, their field initialisers.
        /// </summary>
        public ChannelMappingsBase()
            : base()
        {
        }
        
        /// <summary>
        /// Public setter, so callers can reset or preset the error between runs.
        /// </summary>
        public EErrorGlobal ExportMappingsError
        {
            get { return _exportMappingsError; }
            set { _exportMappingsError = value; }
        }
        public EExportRequestStatus ExportedMappingStatus
        {
            get { return _exportedMappingStatus; }
            set { _exportedMappingStatus = value; }
        }
        public EErrorGlobal ExportServiceMappingsError
        {
            get { return _exportServiceMappingsError; }
            set { _exportServiceMappingsError = value; }
        }
        public EExportRequestStatus ExportedServiceMappingStatus
        {
            get { return _exportedServiceMappingStatus; }
            set { _exportedServiceMappingStatus = value; }
        }

        /// <summary>
        /// Printed in the Id cell of the notification email, next to the date.
        /// </summary>
        protected string MappingId
        {
            get;
            set;
        }

        /// <summary>
        /// Communication to external channel mappings retrieval. Returns channel retrieval response
        /// </summary>
        protected abstract bool MappingsRetrieveCommunication(bool manually, out object retrievalResponse);
        /// <summary>
        /// Creates mapping list from retrieval response
        /// </summary>
        protected abstract void CreateMappingList(object retrievalResponse);
        /// <summary>
        /// Pushes an empty room/rate list to the PMS. The stored mappings and the service mappings
        /// are left alone. Failures of the PMS call land in ExportedMappingStatus and
        /// ExportMappingsError, because the base send methods catch their own exceptions. Anything
        /// else is logged and rethrown.
        /// </summary>
        public virtual void ClearMappings()
        {
            try
            {
                // Must come before SendPMSMappings: the send methods iterate MappingList and would
                // throw on null. With an empty list, the WSAlmeVoSrv request carries an empty
                // ChannelMappings array.
                CreateClearMappingList();
                SendPMSMappings();                
            }
            catch (System.Exception ex)
            {
                // Otros errores no controlados
                GeneralLog.TraceError("Unexpected error: ", ex);

                // The caller still sees the failure after it has been logged.
                throw ex;
            }
        }
        /// <summary>
        /// Entry point of a mappings run. It logs the hotel channel, asks the subclass for the
        /// channel's response and passes it to ProcessMappings. A false result and any exception
        /// from the communication both surface as ChannelCommunicationException. Exceptions thrown
        /// by ProcessMappings reach the caller unwrapped.
        /// </summary>
        public virtual void MappingsRetrieve(bool manually, bool sendEmailNotification = true)
        {
            object retrievalResponse = null;
            bool result = false;

            // HotelChannelRelationCode.Value throws if the nullable code has no value, so a run
            // requires it to be set. BookingChannelId is guarded and logs "null" instead.
            GeneralLog.TraceInfo("Getting new mappings from ExternalChannel Channel: {0}, HotelCode: {1}, HotelChannelID: {2}, HotelChannelDescription: {3}, BookingChannelID: {4}, ChannelHotelCode: {5}",
                                  _hotel.ChannelType.ToString(), _hotel.HotelCode, _hotel.HotelChannelRelationCode.Value.ToHex(),
                                  _hotel.HotelChannelDescription, _hotel.BookingChannelId.HasValue ? _hotel.BookingChannelId.Value.ToHex() : "null", _hotel.ChannelHotelCode);
            try
            {
                // The subclass decides from the manually flag how to contact the channel, and
                // hands back its raw response through the out parameter.
                result = MappingsRetrieveCommunication(manually, out retrievalResponse);
            }
            catch (System.Exception ex)
            {                
                GeneralLog.TraceError("Exception while 'MappingsRetrieve' from ExternalChannel: ", ex);

                // The whole exception text becomes the new message, and the original exception is
                // kept as the inner exception.
                throw new ChannelCommunicationException(ex.ToString(), ex);
            }

            // Only a true result lets the response reach processing. Whatever retrievalResponse
            // holds on false is ignored.
            if (result)
            {
                //Realiza las siguientes acciones en BDD y proceso Work.
                GeneralLog.TraceVerbose("Process mapping information to hotelChannel : {0}", _hotel.HotelChannelRelationCode.Value.ToHex());
                ProcessMappings(retrievalResponse, manually, sendEmailNotification);
            }
            else
            {
                // Raised when the communication returned false without throwing.
                throw new ChannelCommunicationException("Invalid ExternalChannel response");
            }
        }

        /// <summary>
        /// Replaces any previous list with an empty one, so the send methods can iterate it safely.
        /// </summary>
        protected void CreateClearMappingList()
        {
            MappingList = new List<MappingElement>();
        }
        /// <summary>
        /// Empty service list, the service counterpart of CreateClearMappingList.
        /// </summary>
        protected void CreateClearServiceMappingList()
        {
            ServiceMappingList = new List<ServiceMappingElement>();
        }
        /// <summary>
        /// Reads the stored room/rate mappings of this hotel channel and keeps only those exporting
        /// availability, prices or restrictions. For example, three stored rows where one only
        /// imports reservations give a list of two. It returns null when nothing is stored, and an
        /// empty list when an exception happens after the list was created. Only PMS codes and
        /// flags are copied: names, channel codes and occupancy limits are not.
        /// </summary>
        protected virtual List<MappingElement> GetMappingListFromDatabase()
        {
            List<MappingElement> list = null;

            try
            {
                ManagePMSRoomTypeRatePlans manageRoomsRatePlans = new ManagePMSRoomTypeRatePlans();

                // Reads every stored row for the channel, active or not. Filtering happens in the
                // loop below.
                var mappings = manageRoomsRatePlans.GetAllMappingRoomTypeRatePlan(_hotel.HotelChannelRelationCode.Value);

                // Null or no rows leaves list null. Callers must expect null here, not just an
                // empty list.
                if (mappings != null && mappings.Count > 0)
                {
                    list = new List<MappingElement>();

                    //Pero al enviar los mappings sólo se envían los que estén activos en algún caso
                    foreach (var roomratePlan in mappings.Where(x => x.ExportAvailability || x.ExportPrices || x.ExportRestrictions))
                    {
                        // Rows whose only active flag is ImportReservations never reach this
                        // point.
                        list.Add(
                            new MappingElement()
                            {
                                EntityCode = roomratePlan.PMSEntityCode, // solo para cloud
                                AgencyCode = roomratePlan.PMSAgencyCode, // solo para cloud
                                AllotmentCode = roomratePlan.PMSAllotmentCode, // solo para cloud
                                OperatorCode = roomratePlan.PMSOperatorCode, // solo para cloud
                                PackageCode = roomratePlan.PMSPackageCode,
                                PriceRateCode = roomratePlan.PMSPriceRateCode,
                                RatePlanCode = roomratePlan.PMSRatePlan,
                                RoomTypeCode = roomratePlan.PMSRoomTypeCode,
                                VirtualAvailabilityProjectionCode = roomratePlan.PMSVirtualAvailabilityProjectionCode, // solo para cloud
                                ExportAvailability = roomratePlan.ExportAvailability,
                                ExportRestrictions = roomratePlan.ExportRestrictions,
                                ExportPrices = roomratePlan.ExportPrices,
                                ImportReservations = roomratePlan.ImportReservations
                            });
                    }
                }
            }
            catch (Exception)
            {
                // A failure partway through yields an empty list instead of a partial one. A
                // failure before the list exists yields null.
                if (list != null)
                    list.Clear();
            }

            return list;
        }
        /// <summary>
        /// Replaces the stored room/rate mappings of this hotel channel with the contents of
        /// MappingList. All existing rows are deleted first and then one row per element is
        /// inserted, so mappings the channel no longer sends do not survive. MappingList must be
        /// non-null, and it should already be deduplicated by OptimizeMappingList.
        /// </summary>
        protected virtual void StoreBkoMappingList()
        {
            ManagePMSRoomTypeRatePlans manageRoomsRatePlans = new ManagePMSRoomTypeRatePlans();

            var currentMappingList = GetMappingListFromDatabase();

            //DELETE ALL MAPPINGS FOR THIS CHANNEL
            manageRoomsRatePlans.DeleteAllMappingRoomTypeRatePlan(_hotel.HotelChannelRelationCode.Value);

            List<MappingRoomTypeRatePlan> mappingList = new List<MappingRoomTypeRatePlan>();

            MappingRoomTypeRatePlan mappingChannel = null;
            //CREATE NEW MAPPINGS
            foreach (MappingElement map in this.MappingList)
            {
                // Channel codes that are null or empty get a new GUID in hex, so two rows without
                // channel codes never share one. Names fall back to the PMS names. For example, an
                // empty ChannelRoomTypeCode with RoomTypeName "Double" is stored with a fresh GUID
                // code and the name "Double".
                mappingChannel = new MappingRoomTypeRatePlan()
                {
                    HotelChannelCode = _hotel.HotelChannelRelationCode.Value,
                    PMSEntityCode = map.EntityCode,
                    PMSEntityName = map.EntityName,
                    PMSAgencyCode = map.AgencyCode,
                    PMSAgencyName = map.AgencyName,
                    PMSOperatorCode = map.OperatorCode,
                    PMSOperatorName = map.OperatorName,
                    PMSAllotmentCode = map.AllotmentCode,
                    PMSAllotmentName = map.AllotmentName,
                    PMSVirtualAvailabilityProjectionCode = map.VirtualAvailabilityProjectionCode,
                    PMSVirtualAvailabilityProjectionName = map.VirtualAvailabilityProjectionName,
                    PMSPriceRateCode = map.PriceRateCode,
                    PMSPriceRateName = map.PriceRateName,
                    PMSPackageCode = map.PackageCode,
                    PMSPackageName = map.PackageName,
                    PMSRoomTypeCode = map.RoomTypeCode,
                    PMSRoomTypeName = map.RoomTypeName,
                    PMSRatePlan = map.RatePlanCode,
                    ImportReservations = map.ImportReservations,
                    ExportRestrictions = map.ExportRestrictions,
                    ExportPrices = map.ExportPrices,
                    ExportAvailability = map.ExportAvailability,
                    ChannelRoomTypeCode = !String.IsNullOrEmpty(map.ChannelRoomTypeCode) ? map.ChannelRoomTypeCode : Guid.NewGuid().ToHex(),
                    ChannelRoomTypeName = !String.IsNullOrEmpty(map.ChannelRoomTypeName) ? map.ChannelRoomTypeName : map.RoomTypeName,
                    ChannelRatePlan = !String.IsNullOrEmpty(map.ChannelPriceRateCode) ? map.ChannelPriceRateCode : Guid.NewGuid().ToHex(),
                    ChannelRatePlanName = !String.IsNullOrEmpty(map.ChannelPriceRateName) ? map.ChannelPriceRateName : map.PriceRateName,
                    MinAdults = map.MinAdults,
                    MaxAdults = map.MaxAdults,
                    MinChilds = map.MinChilds,
                    MaxChilds = map.MaxChilds,
                    ExtraAdults = map.ExtraAdult,
                    ExtraChilds = map.ExtraChild
                };

                mappingList.Add(mappingChannel);
            }
            //INSERT LIST
            manageRoomsRatePlans.InsertMappingsRoomTypeRatePlan(mappingList);
        }
        /// <summary>
        /// Service counterpart of StoreBkoMappingList: it deletes every service mapping of the
        /// hotel channel, then inserts one row per ServiceMappingElement. Every inserted row has
        /// ExportToChannel set to true, whatever the element holds.
        /// </summary>
        protected virtual void StoreBkoServiceMappingList()
        {
            CWNHServices manageCWNHServices = new CWNHServices();

            //DELETE ALL SERVICE MAPPINGS FOR THIS CHANNEL
            manageCWNHServices.DeleteAllMappingServices(_hotel.HotelChannelRelationCode.Value);

            List<ServicePMSMapping> mappingList = new List<ServicePMSMapping>();

            ServicePMSMapping mappingChannel = null;
            //CREATE NEW MAPPINGS
            foreach (ServiceMappingElement map in this.ServiceMappingList)
            {
                // A missing channel service code gets a new GUID in hex, while a missing name is
                // stored as it is.
                mappingChannel = new ServicePMSMapping()
                {
                    HotelChannelRelationCode = _hotel.HotelChannelRelationCode.Value,                    
                    ChannelService = String.IsNullOrEmpty(map.ChannelServiceCode) ? Guid.NewGuid().ToHex() : map.ChannelServiceCode,
                    ChannelServiceName =  map.ChannelServiceName,
                    AlmevoSectionCode = map.SectionCode,
                    AlmevoSectionName = map.SectionName,
                    AlmevoServiceCode = map.ServiceCode,
                    AlmevoServiceName = map.ServiceName,
                    ExportToChannel = true                     
                };

                mappingList.Add(mappingChannel);
            }
            //INSERT LIST
            manageCWNHServices.InsertServiceMappings(mappingList);
        }

        /// <summary>
        /// Este método realiza las siguientes acciones:
        /// 1. Crea una lista con el mapping retrievado desde la respuesta del Channel. La consumición de la respuesta varía dependiendo del Channel.
        /// 2. Optimiza la lista de mappings, lo cual significa eliminar la información duplicada.
        /// 3. Guarda la nueva lista en BDD.
        /// 4. Envía los mappings al PMS.
        /// 5. Realiza los mismos pasos con los mappings de servicios.
        /// 6. Envía un email con los resultados.
        /// </summary>
        /// <param name="retrievalResponse"></param>
        public virtual void ProcessMappings(object retrievalResponse, bool manually, bool sendEmailNotification)
        {
            // The two lists are handled independently. If MappingList is null but
            // ServiceMappingList is not, only the services are stored and sent. The base send
            // methods catch their own failures, so what reaches the catch below comes from list
            // building, optimising or storing.
            try
            {
                //PROCESSING MAPPING LIST
                CreateMappingList(retrievalResponse);
                // Optimise, store and send must stay in this order: storing and sending use the
                // list that optimising reassigns.
                if (MappingList != null)
                {
                    //WE OPTIMIZE THE LIST
                    OptimizeMappingList();

                    /* WE STORE THIS LIST ON DBOOK FOR NEXT WORK */
                    StoreBkoMappingList();

                    //WE SEND THE MAPPING LIST TO PMS IF IT'S NECESSARY.
                   SendPMSMappings();
                }

                //PROCESSING SERVICE MAPPING LIST
                if (ServiceMappingList != null)
                {
                    //WE OPTIMIZE THE LIST
                    OptimizeServiceMappingList();

                    /* WE STORE THIS LIST ON DBOOK FOR NEXT WORK */
                    StoreBkoServiceMappingList();

                    //WE SEND THE SERVICE MAPPING LIST TO PMS IF IT'S NECESSARY.
                    SendPMSServiceMappings();
                }

                // When the subclass produced neither list, no email is sent at all, even though
                // CreateMappingList ran.
                if (MappingList != null || ServiceMappingList != null)
                {
                    // Runs after both sends, so the email reflects the statuses they just set.
                    NotifyStateProcess(sendEmailNotification);
                }
            }
            catch (System.Exception ex)
            {
                GeneralLog.TraceError("Unexpected error: ", ex);
                throw ex;
            }
        }

        /// <summary>
        /// The fixed set of 14 code lists requested from the PMS. The existence checks read only
        /// Allotments, Entities, Packages, PriceRates, RoomTypes and VirtualAvailabilityProjections
        /// from it. RatePlans is not requested here.
        /// </summary>
        private List<EWSDataType> GetAlmevoClassifier()
        {
            List<EWSDataType> nomenclators = new List<EWSDataType>();
            nomenclators.Add(EWSDataType.CreditCardTypes);
            nomenclators.Add(EWSDataType.Currencies);
            nomenclators.Add(EWSDataType.Entities);
            nomenclators.Add(EWSDataType.GuaranteeTypes);
            nomenclators.Add(EWSDataType.MarketOrigins);
            nomenclators.Add(EWSDataType.PriceRates);
            nomenclators.Add(EWSDataType.Packages);
            nomenclators.Add(EWSDataType.RoomTypes);
            nomenclators.Add(EWSDataType.Sections);
            nomenclators.Add(EWSDataType.MarketSegments);
            nomenclators.Add(EWSDataType.RoomRequirements);

            nomenclators.Add(EWSDataType.Allotments);
            nomenclators.Add(EWSDataType.VirtualAvailabilityProjections);
            nomenclators.Add(EWSDataType.PaymentTypes);

            return nomenclators;
        }
        private Dictionary<EWSDataType, IEnumerable> GetPrimePMSData()
        {            
            // Requests the lists above with the hotel's group administrator credentials, hotel
            // code and entity filters. Each returned list is stored under its EWSDataType key.
            return WSAlmeVoUtils.GetPMSData(_hotel.WSAlmeVoGroupAdministratorUser, _hotel.WSAlmeVoGroupAdministratorPassword, _hotel.HotelCode, true, _hotel.EntityFilters, GetAlmevoClassifier().ToArray());
        }

        /// <summary>
        /// The cloud PMS code lists the mapping checks read, as its key/value items: allotments,
        /// entities, price rates and room types (the cloud has no packages, rate plan or virtual
        /// projection lists, so those checks are skipped).
        /// </summary>
        private Dictionary<EWSDataType, IEnumerable> GetCloudPMSData()
        {
            Dictionary<EWSDataType, IEnumerable> pmsData = new Dictionary<EWSDataType, IEnumerable>();
            // Asks for just four lists, using the hotel's cloud endpoint and credentials, the
            // configured timeout and public key, and the entity and agency filters.
            NomenclatureResponse response = WSCloudSupport.Cloud.GetCloudData(_hotel.CloudEndPoint, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey,
                _hotel.CloudUser, _hotel.CloudPassword, _hotel.HotelCode, _hotel.EntityFilters, _hotel.AgencyFilters,
                NomenclatureID.Allotments, NomenclatureID.Entities, NomenclatureID.PriceRate, NomenclatureID.RoomTypes);

            // With a null response or no nomenclatures the dictionary stays empty, and every
            // existence check is then skipped.
            if (response != null && response.Nomenclatures != null)
                foreach (KeyValueIDCollectionResponseOfNomenclatureID nomenclature in response.Nomenclatures.Where(x => x.Items != null))
                {
                    // The enum name is the lookup key. For example, NomenclatureID.PriceRate
                    // becomes "PriceRate" and then EWSDataType.PriceRates. A name with no match is
                    // dropped, and if two nomenclatures map to the same type, the first one is
                    // kept.
                    EWSDataType? dataType = GetPMSDataType(nomenclature.ID.ToString());
                    if (dataType.HasValue && !pmsData.ContainsKey(dataType.Value))
                        pmsData.Add(dataType.Value, nomenclature.Items);
                }

            return pmsData;
        }

        /// <summary>
        /// HTML5 twin of GetCloudPMSData, through the HTML5 PMS client.
        /// </summary>
        private Dictionary<EWSDataType, IEnumerable> GetHTML5PMSData()
        {
            Dictionary<EWSDataType, IEnumerable> pmsData = new Dictionary<EWSDataType, IEnumerable>();
            // Builds an HTML5 client from the same cloud endpoint and credentials fields used for
            // the cloud PMS.
            WSHTML5Support.HTML5 html5 = new WSHTML5Support.HTML5(_hotel.CloudEndPoint, _hotel.CloudUser, _hotel.CloudPassword, _hotel.HotelCode);
            WSHTML5Support.Models.NomenclatureResponse response = html5.GetPMSData(_hotel.EntityFilters, _hotel.AgencyFilters,
                WSHTML5Support.Models.NomenclatureID.Allotments, WSHTML5Support.Models.NomenclatureID.Entities,
                WSHTML5Support.Models.NomenclatureID.PriceRate, WSHTML5Support.Models.NomenclatureID.RoomTypes);

            if (response != null && response.Nomenclatures != null)
                foreach (WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID nomenclature in response.Nomenclatures.Where(x => x.Items != null))
                {
                    // Same name-based mapping as the cloud version, since both enums use the same
                    // member names.
                    EWSDataType? dataType = GetPMSDataType(nomenclature.ID.ToString());
                    if (dataType.HasValue && !pmsData.ContainsKey(dataType.Value))
                        pmsData.Add(dataType.Value, nomenclature.Items);
                }

            return pmsData;
        }

        /// <summary>
        /// The code list a cloud or HTML5 nomenclature (named alike in both) stands for.
        /// </summary>
        private EWSDataType? GetPMSDataType(string nomenclature)
        {
            // Exact, case-sensitive string match. Any other name, such as "Packages", returns null
            // and the caller drops it.
            switch (nomenclature)
            {
                case "Allotments": return EWSDataType.Allotments;
                case "Entities": return EWSDataType.Entities;
                case "PriceRate": return EWSDataType.PriceRates;
                case "RoomTypes": return EWSDataType.RoomTypes;
            }
            // Null tells the caller to skip that nomenclature.
            return null;
        }

        #region VERIFY MAPPINGS
        /// <summary>
        /// Fetches the PMS code lists once per call, choosing the source by hotel type, then checks
        /// every mapping against them. For any other hotel type the dictionary stays empty, so only
        /// the completeness rules in VerifyGeneralMappings apply. Each returned dictionary is later
        /// read by NotifyStateProcess under the keys ChannelRoomType, ChannelPriceRate and
        /// InvalidMappings.
        /// </summary>
        protected virtual List<Dictionary<string, string>> VerifyIfMappingsAreCorrect(List<MappingElement> mappingList)
        {
            // Default for hotel types matched by none of the branches below.
            Dictionary<EWSDataType, IEnumerable> nomenclators = new Dictionary<EWSDataType, IEnumerable>();

            if (_hotel.HotelType == EHotelType.AlmeVoPMS)
                nomenclators = GetPrimePMSData();
            else if (_hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                nomenclators = GetCloudPMSData();
            else if (_hotel.HotelType == EHotelType.AlmeVoHTML5)
                nomenclators = GetHTML5PMSData();

            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();

            foreach (var mapping in mappingList)
            {
                // Both checks get the same PMS data, so the lists are fetched only once per call,
                // not once per mapping.
                var resultGeneralMapping = VerifyGeneralMappings(mapping, nomenclators);
                var resultSpecificMapping = VerifySpecificMappings(mapping, nomenclators);

                // Merges the two results. On a duplicate key the first value wins, so general
                // entries take precedence over specific ones. For example, two "InvalidMappings"
                // entries keep the general text.
                var result = resultGeneralMapping.Concat(resultSpecificMapping).GroupBy(x => x.Key).ToDictionary(x => x.Key, x => x.First().Value);

                // Only mappings with at least one reported entry are kept. A fully valid mapping
                // gives two empty dictionaries and adds nothing.
                if (result != null && result.Any())
                    list.Add(result);
            }

            return list;
        }

        private List<string> CheckIfAllMappingsExistOnPMSPrime(MappingElement mapping, Dictionary<EWSDataType, IEnumerable> pmsData)
        {
            // Checks each PMS code against the typed lists from GetPrimePMSData. A code is checked
            // only when it is non-null and its list is present; a missing list skips the check and
            // reports nothing. An empty string is still checked. Example: AllotmentCode "A1"
            // absent from the allotments gives "Allotment code does not exist on PMS [A1]".
            List<string> result = new List<string>();

            /* INICIO ALLOTMENT */
            if (mapping.AllotmentCode != null && pmsData.Any(x => x.Key == EWSDataType.Allotments))
            {
                // Cast throws InvalidCastException if the list holds anything other than
                // DtoAllotment, so the data must come from the matching fetch method.
                var pmsAllotments = pmsData.Where(x => x.Key == EWSDataType.Allotments).FirstOrDefault().Value.Cast<DtoAllotment>();

                if (!pmsAllotments.Any(x => x.AllotmentCode == mapping.AllotmentCode))
                    result.Add("Allotment code does not exist on PMS [" + mapping.AllotmentCode + "]");
            }
            /* FIN ALLOTMENT */

            /* INICIO ENTITY */
            if (mapping.EntityCode != null && pmsData.Any(x => x.Key == EWSDataType.Entities))
            {
                // Entities from the PMS are read as ResponseEntity and matched on EntityCode.
                var pmsEntities = pmsData.Where(x => x.Key == EWSDataType.Entities).FirstOrDefault().Value.Cast<ResponseEntity>();

                if (!pmsEntities.Any(x => x.EntityCode == mapping.EntityCode))
                    result.Add("Entity code does not exist on PMS [" + mapping.EntityCode + "]");
            }
            /* FIN ENTITY */

            /* INICIO PACKAGE */
            if (mapping.PackageCode != null && pmsData.Any(x => x.Key == EWSDataType.Packages))
            {
                // A mapping without a package (null PackageCode) skips this block.
                var pmsPackages = pmsData.Where(x => x.Key == EWSDataType.Packages).FirstOrDefault().Value.Cast<DtoPackage>();

                if (!pmsPackages.Any(x => x.PackageCode == mapping.PackageCode))
                    result.Add("Package code does not exist on PMS [" + mapping.PackageCode + "]");
            }
            /* FIN PACKAGE */

            /* INICIO PRICERATE */
            if (mapping.PriceRateCode != null && pmsData.Any(x => x.Key == EWSDataType.PriceRates))
            {
                // Matched on PriceRateCode with ordinary string equality, so case and whitespace
                // must match exactly.
                var pmsPriceRates = pmsData.Where(x => x.Key == EWSDataType.PriceRates).FirstOrDefault().Value.Cast<DtoPriceRate>();

                if (!pmsPriceRates.Any(x => x.PriceRateCode == mapping.PriceRateCode))
                    result.Add("Price rate code does not exist on PMS [" + mapping.PriceRateCode + "]");
            }
            /* FIN PRICERATE */

            /* INICIO RATEPLAN */
            if (mapping.RatePlanCode != null && pmsData.Any(x => x.Key == EWSDataType.RatePlans))
            {
                var pmsRatePlans = pmsData.Where(x => x.Key == EWSDataType.PriceRates).FirstOrDefault().Value.Cast<DtoRatePlan>();

                if (!pmsRatePlans.Any(x => x.RatePlanCode == mapping.RatePlanCode))
                    result.Add("RatePlan code does not exist on PMS [" + mapping.RatePlanCode + "]");
            }
            /* FIN RATEPLAN */

            /* INICIO ROOMTYPE */
            if (mapping.RoomTypeCode != null && pmsData.Any(x => x.Key == EWSDataType.RoomTypes))
            {
                // Matched on RoomTypeCode. The messages are added in block order, which is the
                // order the email lists them.
                var pmsRatePlans = pmsData.Where(x => x.Key == EWSDataType.RoomTypes).FirstOrDefault().Value.Cast<DtoRoomType>();

                if (!pmsRatePlans.Any(x => x.RoomTypeCode == mapping.RoomTypeCode))
                    result.Add("Room type code does not exist on PMS [" + mapping.RoomTypeCode + "]");
            }
            /* FIN ROOMTYPE */

            /* INICIO VIRTUALAVAILABILITYPROJECTION */
            if (mapping.VirtualAvailabilityProjectionCode != null && pmsData.Any(x => x.Key == EWSDataType.VirtualAvailabilityProjections))
            {
                // Runs only when the mapping carries a projection code and the projection list was
                // returned.
                var pmsVirtualAvailabilityProjections = pmsData.Where(x => x.Key == EWSDataType.VirtualAvailabilityProjections).FirstOrDefault().Value.Cast<DtoVirtualAvailabilityProjection>();

                if (!pmsVirtualAvailabilityProjections.Any(x => x.VirtualAvailabilityProjectionCode == mapping.VirtualAvailabilityProjectionCode))
                    result.Add("Virtual availability projection code does not exist on PMS [" + mapping.VirtualAvailabilityProjectionCode + "]");
            }
            /* FIN VIRTUALAVAILABILITYPROJECTION */

            return result;
        }
        private List<string> CheckIfAllMappingsExistOnPMSCloud(MappingElement mapping, Dictionary<EWSDataType, IEnumerable> pmsData)
        {
            // The same checks as CheckIfAllMappingsExistOnPMSPrime, but every list holds cloud
            // key/value items, and the mapping code is compared with the item's Key.
            List<string> result = new List<string>();

            /* INICIO ALLOTMENT */
            if (mapping.AllotmentCode != null && pmsData.Any(x => x.Key == EWSDataType.Allotments))
            {
                // The items must be the cloud key/value type that GetCloudPMSData stores; anything
                // else throws on Cast.
                var pmsAllotments = pmsData.Where(x => x.Key == EWSDataType.Allotments).FirstOrDefault().Value.Cast<WSCloudSupport.WSAlmeVoCloud.KeyValueResponseOfNomenclatureID>();

                if (!pmsAllotments.Any(x => x.Key == mapping.AllotmentCode))
                    result.Add("Allotment code does not exist on PMS [" + mapping.AllotmentCode + "]");
            }
            /* FIN ALLOTMENT */

            /* INICIO ENTITY */
            if (mapping.EntityCode != null && pmsData.Any(x => x.Key == EWSDataType.Entities))
            {
                // Entity codes are compared with Key, so the cloud's key must carry the same value
                // the mapping stores.
                var pmsEntities = pmsData.Where(x => x.Key == EWSDataType.Entities).FirstOrDefault().Value.Cast<WSCloudSupport.WSAlmeVoCloud.KeyValueResponseOfNomenclatureID>();

                if (!pmsEntities.Any(x => x.Key == mapping.EntityCode))
                    result.Add("Entity code does not exist on PMS [" + mapping.EntityCode + "]");
            }
            /* FIN ENTITY */

            /* INICIO PACKAGE */
            if (mapping.PackageCode != null && pmsData.Any(x => x.Key == EWSDataType.Packages))
            {
                // The cloud fetch returns no package list, so the guard on this block is false for
                // cloud data.
                var pmsPackages = pmsData.Where(x => x.Key == EWSDataType.Packages).FirstOrDefault().Value.Cast<WSCloudSupport.WSAlmeVoCloud.KeyValueResponseOfNomenclatureID>();

                if (!pmsPackages.Any(x => x.Key == mapping.PackageCode))
                    result.Add("Package code does not exist on PMS [" + mapping.PackageCode + "]");
            }
            /* FIN PACKAGE */

            /* INICIO PRICERATE */
            if (mapping.PriceRateCode != null && pmsData.Any(x => x.Key == EWSDataType.PriceRates))
            {
                // Compared with Key, as in the other cloud blocks.
                var pmsPriceRates = pmsData.Where(x => x.Key == EWSDataType.PriceRates).FirstOrDefault().Value.Cast<WSCloudSupport.WSAlmeVoCloud.KeyValueResponseOfNomenclatureID>();

                if (!pmsPriceRates.Any(x => x.Key == mapping.PriceRateCode))
                    result.Add("Price rate code does not exist on PMS [" + mapping.PriceRateCode + "]");
            }
            /* FIN PRICERATE */

            /* INICIO RATEPLAN */
            if (mapping.RatePlanCode != null && pmsData.Any(x => x.Key == EWSDataType.RatePlans))
            {
                // Skipped for cloud data, which carries no RatePlans entry.
                var pmsRatePlans = pmsData.Where(x => x.Key == EWSDataType.RatePlans).FirstOrDefault().Value.Cast<WSCloudSupport.WSAlmeVoCloud.KeyValueResponseOfNomenclatureID>();

                if (!pmsRatePlans.Any(x => x.Key == mapping.RatePlanCode))
                    result.Add("RatePlan code does not exist on PMS [" + mapping.RatePlanCode + "]");
            }
            /* FIN RATEPLAN */

            /* INICIO ROOMTYPE */
            if (mapping.RoomTypeCode != null && pmsData.Any(x => x.Key == EWSDataType.RoomTypes))
            {
                // Room types are one of the four lists the cloud fetch returns, so this check does
                // run.
                var pmsRatePlans = pmsData.Where(x => x.Key == EWSDataType.RoomTypes).FirstOrDefault().Value.Cast<WSCloudSupport.WSAlmeVoCloud.KeyValueResponseOfNomenclatureID>();

                if (!pmsRatePlans.Any(x => x.Key == mapping.RoomTypeCode))
                    result.Add("Room type code does not exist on PMS [" + mapping.RoomTypeCode + "]");
            }
            /* FIN ROOMTYPE */

            /* INICIO VIRTUALAVAILABILITYPROJECTION */
            if (mapping.VirtualAvailabilityProjectionCode != null && pmsData.Any(x => x.Key == EWSDataType.VirtualAvailabilityProjections))
            {
                // Skipped for cloud data, since no projection list is fetched.
                var pmsVirtualAvailabilityProjections = pmsData.Where(x => x.Key == EWSDataType.VirtualAvailabilityProjections).FirstOrDefault().Value.Cast<WSCloudSupport.WSAlmeVoCloud.KeyValueResponseOfNomenclatureID>();

                if (!pmsVirtualAvailabilityProjections.Any(x => x.Key == mapping.VirtualAvailabilityProjectionCode))
                    result.Add("Virtual availability projection code does not exist on PMS [" + mapping.VirtualAvailabilityProjectionCode + "]");
            }
            /* FIN VIRTUALAVAILABILITYPROJECTION */

            return result;
        }
        private List<string> CheckIfAllMappingsExistOnPMSHTML5(MappingElement mapping, Dictionary<EWSDataType, IEnumerable> pmsData)
        {
            // HTML5 version of the same checks. The items are cast to the HTML5 key/value model,
            // matching what GetHTML5PMSData stores.
            List<string> result = new List<string>();

            /* INICIO ALLOTMENT */
            if (mapping.AllotmentCode != null && pmsData.Any(x => x.Key == EWSDataType.Allotments))
            {
                // Throws on Cast if cloud items were passed in, which is why the hotel type
                // decides both the fetch and the check.
                var pmsAllotments = pmsData.Where(x => x.Key == EWSDataType.Allotments).FirstOrDefault().Value.Cast<WSHTML5Support.Models.KeyValueResponseOfNomenclatureID>();

                if (!pmsAllotments.Any(x => x.Key == mapping.AllotmentCode))
                    result.Add("Allotment code does not exist on PMS [" + mapping.AllotmentCode + "]");
            }
            /* FIN ALLOTMENT */

            /* INICIO ENTITY */
            if (mapping.EntityCode != null && pmsData.Any(x => x.Key == EWSDataType.Entities))
            {
                // Entity codes compared with the HTML5 item Key.
                var pmsEntities = pmsData.Where(x => x.Key == EWSDataType.Entities).FirstOrDefault().Value.Cast<WSHTML5Support.Models.KeyValueResponseOfNomenclatureID>();

                if (!pmsEntities.Any(x => x.Key == mapping.EntityCode))
                    result.Add("Entity code does not exist on PMS [" + mapping.EntityCode + "]");
            }
            /* FIN ENTITY */

            /* INICIO PACKAGE */
            if (mapping.PackageCode != null && pmsData.Any(x => x.Key == EWSDataType.Packages))
            {
                // No package list comes from the HTML5 fetch, so the guard fails for that data.
                var pmsPackages = pmsData.Where(x => x.Key == EWSDataType.Packages).FirstOrDefault().Value.Cast<WSHTML5Support.Models.KeyValueResponseOfNomenclatureID>();

                if (!pmsPackages.Any(x => x.Key == mapping.PackageCode))
                    result.Add("Package code does not exist on PMS [" + mapping.PackageCode + "]");
            }
            /* FIN PACKAGE */

            /* INICIO PRICERATE */
            if (mapping.PriceRateCode != null && pmsData.Any(x => x.Key == EWSDataType.PriceRates))
            {
                // Price rates are among the four HTML5 lists, so this check runs whenever the
                // mapping has a price rate code.
                var pmsPriceRates = pmsData.Where(x => x.Key == EWSDataType.PriceRates).FirstOrDefault().Value.Cast<WSHTML5Support.Models.KeyValueResponseOfNomenclatureID>();

                if (!pmsPriceRates.Any(x => x.Key == mapping.PriceRateCode))
                    result.Add("Price rate code does not exist on PMS [" + mapping.PriceRateCode + "]");
            }
            /* FIN PRICERATE */

            /* INICIO RATEPLAN */
            if (mapping.RatePlanCode != null && pmsData.Any(x => x.Key == EWSDataType.RatePlans))
            {
                // Skipped for HTML5 data, which holds no RatePlans entry.
                var pmsRatePlans = pmsData.Where(x => x.Key == EWSDataType.RatePlans).FirstOrDefault().Value.Cast<WSHTML5Support.Models.KeyValueResponseOfNomenclatureID>();

                if (!pmsRatePlans.Any(x => x.Key == mapping.RatePlanCode))
                    result.Add("RatePlan code does not exist on PMS [" + mapping.RatePlanCode + "]");
            }
            /* FIN RATEPLAN */

            /* INICIO ROOMTYPE */
            if (mapping.RoomTypeCode != null && pmsData.Any(x => x.Key == EWSDataType.RoomTypes))
            {
                // Room types are checked against the HTML5 list by Key.
                var pmsRatePlans = pmsData.Where(x => x.Key == EWSDataType.RoomTypes).FirstOrDefault().Value.Cast<WSHTML5Support.Models.KeyValueResponseOfNomenclatureID>();

                if (!pmsRatePlans.Any(x => x.Key == mapping.RoomTypeCode))
                    result.Add("Room type code does not exist on PMS [" + mapping.RoomTypeCode + "]");
            }
            /* FIN ROOMTYPE */

            /* INICIO VIRTUALAVAILABILITYPROJECTION */
            if (mapping.VirtualAvailabilityProjectionCode != null && pmsData.Any(x => x.Key == EWSDataType.VirtualAvailabilityProjections))
            {
                // Skipped for HTML5 data, since no projection list is fetched.
                var pmsVirtualAvailabilityProjections = pmsData.Where(x => x.Key == EWSDataType.VirtualAvailabilityProjections).FirstOrDefault().Value.Cast<WSHTML5Support.Models.KeyValueResponseOfNomenclatureID>();

                if (!pmsVirtualAvailabilityProjections.Any(x => x.Key == mapping.VirtualAvailabilityProjectionCode))
                    result.Add("Virtual availability projection code does not exist on PMS [" + mapping.VirtualAvailabilityProjectionCode + "]");
            }
            /* FIN VIRTUALAVAILABILITYPROJECTION */

            return result;
        }

        /// <summary>
        /// The branches must match those in VerifyIfMappingsAreCorrect: each checker casts the
        /// items to the type its own fetch stored. Any other hotel type reports no PMS problems.
        /// </summary>
        private List<string> CheckIfAllMappingsExistOnPMS(MappingElement mapping, Dictionary<EWSDataType, IEnumerable> pmsData)
        {
            if (_hotel.HotelType == EHotelType.AlmeVoPMS)
                return CheckIfAllMappingsExistOnPMSPrime(mapping, pmsData);
            else if (_hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                return CheckIfAllMappingsExistOnPMSCloud(mapping, pmsData);
            else if (_hotel.HotelType == EHotelType.AlmeVoHTML5)
                return CheckIfAllMappingsExistOnPMSHTML5(mapping, pmsData);
            else
                return new List<string>();
        }
        /// <summary>
        /// The result always starts with two label entries. An InvalidMappings entry holding every
        /// problem found, joined by ';', is added only when there is a problem. The final count
        /// test turns "labels only" into an empty dictionary. Example: ExportPrices on, no price
        /// rate or package, and MinAdults 3 with MaxAdults 2 gives "Invalid
        /// PriceRate/Package;Invalid min/max adults".
        /// </summary>
        protected virtual Dictionary<string, string> VerifyGeneralMappings(MappingElement mapping, Dictionary<EWSDataType, IEnumerable> pmsData)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            // Label written as "code - name". Null parts add nothing to the string, so a mapping
            // without channel codes shows " - ".
            result.Add("ChannelRoomType", mapping.ChannelRoomTypeCode + " - " + mapping.ChannelRoomTypeName);
            result.Add("ChannelPriceRate", mapping.ChannelPriceRateCode + " - " + mapping.ChannelPriceRateName);               

            List<string> invalidMappings = new List<string>();

            #region VERIFY PMS MAPPINGS ARE CORRECT
            // PMS existence problems come first in the message list, ahead of the completeness
            // problems below.
            invalidMappings.AddRange(CheckIfAllMappingsExistOnPMS(mapping, pmsData));
            #endregion

            #region VERIFY COMPLETE MAPPING
            // A mapping with no import or export flag set does nothing, so it is reported.
            if (!mapping.ImportReservations && !mapping.ExportAvailability && !mapping.ExportPrices && !mapping.ExportRestrictions)
                invalidMappings.Add("Invalid operation");

            // Null and empty room type codes are both reported.
            if (String.IsNullOrEmpty(mapping.RoomTypeCode))
                invalidMappings.Add("Invalid room type");

            // Both a room type and a rate plan code are required, whatever the flags are.
            if (String.IsNullOrEmpty(mapping.RatePlanCode))
                invalidMappings.Add("Invalid rate plan");

            // Price export needs a price rate or a package; either one is enough.
            if (mapping.ExportPrices && (String.IsNullOrEmpty(mapping.PriceRateCode) && (String.IsNullOrEmpty(mapping.PackageCode))))
                invalidMappings.Add("Invalid PriceRate/Package");

            // Checked only when exporting prices. Equal limits pass, so 2/2 is fine, while 3/2 or
            // a negative value fails.
            if (mapping.ExportPrices && (mapping.MinAdults < 0 || mapping.MaxAdults < 0 || mapping.MinAdults > mapping.MaxAdults))
            {
                invalidMappings.Add("Invalid min/max adults");
            }
            // Same rule for children. For example, MinChilds 0 with MaxChilds 0 is valid.
            if (mapping.ExportPrices && (mapping.MinChilds < 0 || mapping.MaxChilds < 0 || mapping.MinChilds > mapping.MaxChilds))
            {
                invalidMappings.Add("Invalid min/max children");
            }
            #endregion

            // NotifyStateProcess splits this ';'-joined text back into one email row per message.
            if(invalidMappings.Any())
                result.Add("InvalidMappings", string.Join(";", invalidMappings.ToArray()));            

            // More than two entries can only mean InvalidMappings was added, because the two
            // labels are always present.
            if (result.Count > 2)
                return result;
            else
                return new Dictionary<string, string>();
        }

        /// <summary>
        /// Hook for channel-specific checks. The base adds none, so its empty result leaves the
        /// general result unchanged.
        /// </summary>
        protected virtual Dictionary<string, string> VerifySpecificMappings(MappingElement mapping, Dictionary<EWSDataType, IEnumerable> pmsData)
        {
            return new Dictionary<string, string>();
        }
        #endregion

        /// <summary>
        /// Optimizes mapping list comparing all properties
        /// </summary>
        protected virtual void OptimizeMappingList()
        {
            // Removes duplicates by the element's Key, keeping the first element for each key. For
            // example, elements with keys K1, K2, K1 become two elements, the first K1 and K2. A
            // null or empty list is left as it is. Key must not be null, because a Dictionary
            // rejects null keys.
            Dictionary<string, MappingElement> dicMapping = new Dictionary<string, MappingElement>();
            MappingElement map = null;

            if (MappingList != null && MappingList.Any()) {
                foreach (MappingElement m in MappingList)
                {
                    // On a miss, TryGetValue sets map to null, so the null test picks out the
                    // first element of each key.
                    dicMapping.TryGetValue(m.Key, out map);
                    if (map == null)
                        dicMapping.Add(m.Key, m);
                }

                // Reassigns MappingList. Storing and sending later use this new list.
                MappingList = dicMapping.Values.ToList<MappingElement>() ;
            }
        }
        /// <summary>
        /// Optimizes mapping list comparing all properties
        /// </summary>
        protected virtual void OptimizeServiceMappingList()
        {
            // Service counterpart: it removes duplicates by ServiceMappingElement.Key, first one
            // kept, and leaves a null or empty list untouched.
            Dictionary<string, ServiceMappingElement> dicServiceMapping = new Dictionary<string, ServiceMappingElement>();
            ServiceMappingElement map = null;

            if (ServiceMappingList != null && ServiceMappingList.Any())
            {
                foreach (ServiceMappingElement m in ServiceMappingList)
                {
                    // On a miss, TryGetValue resets map, so the check never sees a value left over
                    // from an earlier key.
                    dicServiceMapping.TryGetValue(m.Key, out map);
                    if (map == null)
                        dicServiceMapping.Add(m.Key, m);
                }

                // Only reached for a non-empty list, so an empty list keeps its original instance.
                ServiceMappingList = dicServiceMapping.Values.ToList<ServiceMappingElement>();
            }
        }
     
        /// <summary>
        /// Sends one notification entry per distinct PmsDataKey among the mappings that export
        /// anything, to the cloud service's ExternalChannelNotification. The request and response
        /// are logged with the password masked. Logging failures are only logged, while any other
        /// failure sets ExportMappingsError and leads to Fail. MappingList must be non-null.
        /// </summary>
        protected virtual void SendPMSMappingsToCloud()
        {
            BaseResponse response = null;

            try
            {
                ExternalChannelNotificationRequest request = new ExternalChannelNotificationRequest();

                Dictionary<string, ExternalChannelNotificationData> dictionaryNotificationData = new Dictionary<string, ExternalChannelNotificationData>();
                ExternalChannelNotificationData notData = null;

                // Mappings that only import reservations are left out of the notification.
                foreach (MappingElement map in MappingList.Where(x => x.ExportAvailability || x.ExportPrices || x.ExportRestrictions))
                {
                    // Deduplicated by PmsDataKey with the first mapping winning. Unlike the
                    // AlmeVo request, no export flags are carried here.
                    dictionaryNotificationData.TryGetValue(map.PmsDataKey, out notData);
                    if (notData == null)
                    {
                        dictionaryNotificationData.Add(
                            map.PmsDataKey,
                            new ExternalChannelNotificationData()
                            {
                                EntityCode = map.EntityCode,
                                AgencyCode = map.AgencyCode,
                                OperatorCode = map.OperatorCode,
                                PriceRateCode = map.PriceRateCode,
                                RoomTypeCode = map.RoomTypeCode,
                                RatePlanCode = map.RatePlanCode,
                                AllotmentCode = map.AllotmentCode,
                                PackageCode = map.PackageCode
                            }
                        );
                    }
                }

                // The order of entries is the dictionary's enumeration order.
                request.NotificationData = dictionaryNotificationData.Values.ToArray();

                // The service client comes from the base class for the hotel's cloud endpoint.
                AlmeVoBookingService wsCloud = GetCloudService(_hotel.CloudEndPoint);

                // The header carries the hotel's cloud credentials, the configured public key and
                // the booking channel id.
                wsCloud.AuthHeaderValue = new AuthHeader
                {
                    Username = _hotel.CloudUser,
                    Password = _hotel.CloudPassword,
                    HotelId = _hotel.HotelCode,                    
                    PublicKey = GeneralConfiguration.CloudPublicKey,
                    BookingChannelId = _hotel.BookingChannelId
                };

                // Serialising only feeds the log. A failure here is logged and the service call
                // still goes ahead.
                try
                {
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ExternalChannelNotificationRequest));
                    MemoryStream memoryStream = new MemoryStream();
                    serializer.Serialize(memoryStream, request);
                    memoryStream.Position = 0;
                    StreamReader sr = new System.IO.StreamReader(memoryStream);
                    string requestSerialized = sr.ReadToEnd();
                    
                    // The password is written as "*****" in place of the real value.
                    GeneralLog.TraceInfo("Call to WSCloud method: ExternalChannelNotification, url: {0}, Timeout: {1}, Header.UserName: {2}, Header.Password: {3}, "
                                            + "Header.HotelId: {4}, Header.BookingChannelId: {5}, Header.PublicKey: {6}, Request: {7} "
                        , wsCloud.Url, wsCloud.Timeout.ToString(), wsCloud.AuthHeaderValue.Username, "*****", wsCloud.AuthHeaderValue.HotelId,
                        wsCloud.AuthHeaderValue.BookingChannelId.HasValue ? wsCloud.AuthHeaderValue.BookingChannelId.Value.ToHex() : "null", wsCloud.AuthHeaderValue.PublicKey,
                        requestSerialized);
                }
                catch (Exception exPMSM)
                {
                    GeneralLog.TraceError(exPMSM);
                }


                // The call sits outside the logging try blocks, so its exceptions reach the outer
                // catch and set the error and the Fail status.
                response = wsCloud.ExternalChannelNotification(request);

                try
                {
                    // Response logging has its own try block, so a serialisation error cannot turn
                    // a successful call into Fail.
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(BaseResponse));
                    MemoryStream memoryStream = new MemoryStream();
                    serializer.Serialize(memoryStream, response);
                    memoryStream.Position = 0;
                    StreamReader sr = new System.IO.StreamReader(memoryStream);
                    string responseSerialized = sr.ReadToEnd();

                    GeneralLog.TraceInfo("Call to WSCloud method: ExternalChannelNotification, Response: {0}", responseSerialized);
                }
                catch (Exception exPMSM)
                {
                    GeneralLog.TraceError("Serialization exception: ", exPMSM);
                }
            }
            catch (System.Exception ex)
            {
                // The response is cleared so that the status test below reports Fail.
                response = null;
                ExportMappingsError = EErrorGlobal.WSException;

                GeneralLog.TraceError(
                    "Error calling WSCloud method: ExternalChannelNotification, error:", ex);
            }

            // Success requires a response whose Errors array is null or empty. A response with
            // errors gives Fail but leaves ExportMappingsError unchanged.
            if ((response != null) &&
                ((response.Errors == null) || (response.Errors.Length == 0)))
            {
                ExportedMappingStatus = EExportRequestStatus.Exported;
            }
            else
            {
                ExportedMappingStatus = EExportRequestStatus.Fail;
            }
        }
        /// <summary>
        /// No service export to the cloud. ExportedServiceMappingStatus is not touched here.
        /// </summary>
        protected virtual void SendPMSServiceMappingsToCloud()
        {
        }
        /// <summary>
        /// No service export to HTML5 either, so the service status stays as it was.
        /// </summary>
        protected virtual void SendPMSServiceMappingsToHTML5()
        {
        }

        /// <summary>
        /// HTML5 version of SendPMSMappingsToCloud. It builds the same deduplicated notification
        /// list, but puts BookingChannelId in the request body and sends it through the HTML5
        /// client. Nothing is logged apart from errors.
        /// </summary>
        protected virtual void SendPMSMappingsToHTML5()
        {
            WSHTML5Support.Models.BaseResponse response = null;

            try
            {
                WSHTML5Support.Models.ExternalChannelNotificationRequest request = new WSHTML5Support.Models.ExternalChannelNotificationRequest();

                Dictionary<string, WSHTML5Support.Models.ExternalChannelNotificationData> dictionaryNotificationData = new Dictionary<string, WSHTML5Support.Models.ExternalChannelNotificationData>();
                WSHTML5Support.Models.ExternalChannelNotificationData notData = null;

                // The booking channel goes in the request itself, since there is no auth header
                // here.
                request.BookingChannelId = _hotel.BookingChannelId;

                foreach (MappingElement map in MappingList.Where(x => x.ExportAvailability || x.ExportPrices || x.ExportRestrictions))
                {
                    // First mapping per PmsDataKey wins. Export flags are not carried.
                    dictionaryNotificationData.TryGetValue(map.PmsDataKey, out notData);
                    if (notData == null)
                    {
                        dictionaryNotificationData.Add(
                            map.PmsDataKey,
                            new WSHTML5Support.Models.ExternalChannelNotificationData()
                            {
                                EntityCode = map.EntityCode,
                                AgencyCode = map.AgencyCode,
                                OperatorCode = map.OperatorCode,
                                PriceRateCode = map.PriceRateCode,
                                RoomTypeCode = map.RoomTypeCode,
                                RatePlanCode = map.RatePlanCode,
                                AllotmentCode = map.AllotmentCode,
                                PackageCode = map.PackageCode
                            }
                        );
                    }
                }

                request.NotificationData = dictionaryNotificationData.Values.ToArray();
                
                // The client is built from the hotel's cloud endpoint and credentials.
                WSHTML5Support.HTML5 html5 = new WSHTML5Support.HTML5(_hotel.CloudEndPoint, _hotel.CloudUser, _hotel.CloudPassword, _hotel.HotelCode);

                // Any exception goes to the catch below, which sets the error and Fail.
                response = html5.SendPMSMappings(request);

            }
            catch (System.Exception ex)
            {
                response = null;
                ExportMappingsError = EErrorGlobal.WSException;

                GeneralLog.TraceError(
                    "Error calling HTML5 method: ExternalChannelNotification, error:", ex);
            }

            // Same success rule as the cloud send: a non-null response with no errors.
            if ((response != null) &&
                ((response.Errors == null) || (response.Errors.Length == 0)))
            {
                ExportedMappingStatus = EExportRequestStatus.Exported;
            }
            else
            {
                ExportedMappingStatus = EExportRequestStatus.Fail;
            }
        }

        /// <summary>
        /// Turns a rate plan code string into the enum the WSAlmeVoSrv request expects. "2" to "5"
        /// map to BedBreakfast, HalfBoard, FullBoard and AllInclusive. Any other value, including
        /// null, "1" or "X", becomes RoomOnly. For example, "3" gives HalfBoard.
        /// </summary>
        private DralaTec.PMSRatePlans GetNHRatePlanCode(string rateplanCode)
        {
            DralaTec.PMSRatePlans ratePlan = DralaTec.PMSRatePlans.RoomOnly;
            if (rateplanCode == "2")
                ratePlan = DralaTec.PMSRatePlans.BedBreakfast;
            else if (rateplanCode == "3")
                ratePlan = DralaTec.PMSRatePlans.HalfBoard;
            else if (rateplanCode == "4")
                ratePlan = DralaTec.PMSRatePlans.FullBoard;
            else if (rateplanCode == "5")
                ratePlan = DralaTec.PMSRatePlans.AllInclusive;

            return ratePlan;
        }
        /// <summary>
        /// Sends the room/rate mappings that export anything to the WSAlmeVoSrv
        /// UpdateChannelMappings method. Mappings that share a PmsDataKey are merged into one entry
        /// with their export flags OR-ed, unlike the cloud and HTML5 sends, which keep the first. A
        /// StatusCode of 0 means Exported. A non-zero code, a null response or an exception means
        /// Fail.
        /// </summary>
        protected virtual void SendPMSMappingsToAlmeVo()
        {
            WSResponseBase response = null;

            try
            {
                RqUpdateChannelMappings request = new RqUpdateChannelMappings();

                List<RqChannelMapping> mapping = new List<RqChannelMapping>();
                Dictionary<string, RqChannelMapping> dictionaryMapping = new Dictionary<string, RqChannelMapping>();
                RqChannelMapping map = null;
                foreach (MappingElement m in MappingList.Where(x => x.ExportAvailability || x.ExportPrices || x.ExportRestrictions))
                {
                    // On a miss, TryGetValue sets map to null, so the first mapping of each key
                    // creates the entry.
                    dictionaryMapping.TryGetValue(m.PmsDataKey, out map);
                    if (map == null)
                    {
                        map = new RqChannelMapping()
                        {
                            EntityCode = m.EntityCode,
                            OperatorCode = m.OperatorCode,
                            PriceRateCode = m.PriceRateCode,
                            RoomTypeCode = m.RoomTypeCode,
                            RatePlanCode = GetNHRatePlanCode(m.RatePlanCode),
                            AllotmentCode = m.AllotmentCode,
                            PackageCode = m.PackageCode,
                            VirtualAvailabilityProjectionCode = m.VirtualAvailabilityProjectionCode
                        };
                        // Flags are set from the first mapping and may be widened by later
                        // duplicates.
                        map.ExportAvailability = m.ExportAvailability;
                        map.ExportPrices = m.ExportPrices;
                        map.ExportRestrictions = m.ExportRestrictions;

                        dictionaryMapping.Add(m.PmsDataKey, map);
                    }
                    else
                    {
                        // Example: one mapping with only ExportPrices and another with the same
                        // key and only ExportAvailability end up as one entry with both set.
                        map.ExportAvailability= m.ExportAvailability || map.ExportAvailability;
                        map.ExportPrices = m.ExportPrices || map.ExportPrices;
                        map.ExportRestrictions = m.ExportRestrictions || map.ExportRestrictions;
                    }
                }

                // Only the merged entries are sent, one per distinct PmsDataKey.
                request.ChannelMappings = dictionaryMapping.Values.ToArray();

                // The integer value of ChannelType is lowered by one before it is turned into the
                // DralaTec enum, so a value of 4 is sent as 3.
                request.ChannelType = (DralaTec.EChannelType)Enum.ToObject(typeof(DralaTec.EChannelType), (int)_hotel.ChannelType - 1);
                // "N" formats the GUID as 32 hex digits without hyphens. The cast throws if
                // HotelChannelRelationCode is null.
                request.HotelChannelId = ((Guid)_hotel.HotelChannelRelationCode).ToString("N");
                request.HotelCode = _hotel.HotelCode;
                request.PublicKey = GeneralConfiguration.WSPublicKey;
                request.Username = WSNHUser;
                request.Password = WSNHUser;

                //SERIALIZE BEFORE CALL WS
                string requestSerialized = DataUtils.XMLSerialize<RqUpdateChannelMappings>(request);

                WSAlmeVoSrv wsAlmeVo = new WSAlmeVoSrv();
                // URL and timeout come from the general configuration, not from the hotel.
                wsAlmeVo.Url = GeneralConfiguration.URLWSServer;
                wsAlmeVo.Timeout = GeneralConfiguration.WSAlmeVoTimeOut;

                GeneralLog.TraceInfo(
                    "Call to WSAlmeVo method: UpdateChannelMappings, url: {0}, Timeout: {1}, Request: {2} ", wsAlmeVo.Url, wsAlmeVo.Timeout.ToString(), requestSerialized);

                // Serialising the response and logging it run inside the same try, so an exception
                // there also lands in the catch below.
                response = wsAlmeVo.UpdateChannelMappings(request);

                //SERIALIZE RESPONSE
                string responseSerialized = DataUtils.XMLSerialize<WSResponseBase>(response);
                GeneralLog.TraceInfo("WSAlmeVo method: UpdateChannelMappings, Response: {0}", responseSerialized);

            }
            catch (System.Exception ex)
            {
                response = null;
                ExportMappingsError = EErrorGlobal.WSException;

                GeneralLog.TraceError(
                    "Error calling WSAlmeVo method: UpdateChannelMappings, error:", ex);
            }

            // A StatusCode of 0 is the only success value. A null response, from an exception or
            // from the call itself, means Fail.
            if ((response != null) &&
                (response.StatusCode == 0))
            {
                ExportedMappingStatus = EExportRequestStatus.Exported;
            }
            else
            {
                ExportedMappingStatus = EExportRequestStatus.Fail;
            }
        }
       
        /// <summary>
        /// Sends every service mapping, already deduplicated by OptimizeServiceMappingList, to
        /// UpdateChannelServiceMappings with only the section and service codes. ServiceMappingList
        /// must be non-null. Failures set the service error and status, not the room/rate ones.
        /// </summary>
        protected virtual void SendPMSServiceMappingsToAlmeVo()
        {
            WSResponseBase response = null;

            try
            {
                RqUpdateChannelServiceMappings request = new RqUpdateChannelServiceMappings();

                List<RqChannelServiceMapping> serviceMapping = new List<RqChannelServiceMapping>();
                // Channel codes and names are not part of this request.
                foreach (ServiceMappingElement m in this.ServiceMappingList)
                {
                    serviceMapping.Add(new RqChannelServiceMapping()
                        {
                            SectionCode = m.SectionCode, 
                            ServiceCode = m.ServiceCode
                        });
                }

                request.ChannelServiceMappings = serviceMapping.ToArray();

                // Same one-lower conversion of the channel type as in the room/rate request.
                request.ChannelType = (DralaTec.EChannelType)Enum.ToObject(typeof(DralaTec.EChannelType), (int)_hotel.ChannelType - 1);
                request.HotelChannelId = ((Guid)_hotel.HotelChannelRelationCode).ToString("N");
                request.HotelCode = _hotel.HotelCode;
                request.PublicKey = GeneralConfiguration.WSPublicKey;
                request.Username = WSNHUser;
                request.Password = WSNHUser;

                //SERIALIZE BEFORE CALL WS
                string requestSerialized = DataUtils.XMLSerialize<RqUpdateChannelServiceMappings>(request);

                // Same web service endpoint and timeout as the room/rate send.
                WSAlmeVoSrv wsAlmeVo = new WSAlmeVoSrv();
                wsAlmeVo.Url = GeneralConfiguration.URLWSServer;
                wsAlmeVo.Timeout = GeneralConfiguration.WSAlmeVoTimeOut;

                GeneralLog.TraceInfo(
                    "Call to WSAlmeVo method: UpdateChannelServiceMappings, url: {0}, Timeout: {1}, Request: {2} ", wsAlmeVo.Url, wsAlmeVo.Timeout.ToString(), requestSerialized);

                // Exceptions from the call or from the logging after it reach the catch, which
                // sets the service error.
                response = wsAlmeVo.UpdateChannelServiceMappings(request);

                //SERIALIZE RESPONSE
                string responseSerialized = DataUtils.XMLSerialize<WSResponseBase>(response);
                GeneralLog.TraceInfo("WSAlmeVo method: UpdateChannelServiceMappings, Response: {0}", responseSerialized);
            }
            catch (System.Exception ex)
            {
                response = null;
                ExportServiceMappingsError = EErrorGlobal.WSException;

                GeneralLog.TraceError(
                    "Error calling WSAlmeVo method: UpdateChannelServiceMappings, error:", ex);
            }

            // StatusCode 0 is the only success value.
            if ((response != null) &&
                (response.StatusCode == 0))
            {
                ExportedServiceMappingStatus = EExportRequestStatus.Exported;
            }
            else
            {
                ExportedServiceMappingStatus = EExportRequestStatus.Fail;
            }
        }

        /// <summary>
        /// Sends mapping list to PMS
        /// Fills status and error if something fails
        /// </summary>
        protected virtual void SendPMSMappings()
        {
            // The base class only targets the AlmeVo server. Channels for cloud or HTML5 hotels
            // override this to call the matching send method.
            SendPMSMappingsToAlmeVo();            
        }
        /// <summary>
        /// Sends mapping list to PMS
        /// Fills status and error if something fails
        /// </summary>
        protected virtual void SendPMSServiceMappings()
        {
            // The base class only sends service mappings to the AlmeVo server.
            SendPMSServiceMappingsToAlmeVo();
        }

        /// <summary>
        /// The message that tells the channel how the mappings it sent were taken; channels that
        /// confirm their mappings build it. None by default.
        /// </summary>
        protected virtual object BuildMappingConfirmationObject()
        {
            // Null means there is no confirmation to send.
            return null;
        }

        /// <summary>
        /// Sends the confirmation built by BuildMappingConfirmationObject and tells whether the
        /// channel accepted it; by default there is no confirmation to send.
        /// </summary>
        protected virtual bool SendMappingConfirmation(object response)
        {
            // False is the default answer, meaning nothing was confirmed.
            return false;
        }

        /// <summary>
        /// Email with info, for ROOM/RATEPLAN RESERVATIONS PROCESS
        /// </summary>
        public virtual void NotifyStateProcess(bool sendEmailNotification)
        {
            // With the flag off nothing is emailed, but the export statuses set earlier keep their
            // values.
            if (sendEmailNotification)
            {
                // The email body is built as HTML table rows from the Html helper calls below.
                string Data = string.Empty;
                Data += Html.CreateRowTableInit();
                Data += Html.CreateRowTable1col("Synchronize " + _hotel.ChannelType.ToString() + " mappings to PMS");
                string inputFormatDate = _hotel.DateFormat;
                string date = string.Empty;
                try
                {
                    // A malformed hotel date format makes ToString throw, which sends the code to
                    // the fallback below.
                    date = DateTimeNow.ToString(inputFormatDate);
                }
                catch
                {
                    //Por si la cadena en ChannelParametersConfiguration no está bien formada usamos la del web.config
                    inputFormatDate = MailDateFormat;
                    // If the fallback format is malformed too, the exception leaves this method.
                    date = DateTimeNow.ToString(inputFormatDate);
                }

                // The '*' after the date refers to the footnote at the end, which names the format
                // used.
                Data += Html.CreateRowTable2col("Date", date + "*", "Id", MappingId);
                Data += Html.CreateRowTableEmpty();

                Data += Html.CreateRowTable1col("Hotel");
                Data += Html.CreateRowTable2col("Name", _hotel.HotelName, null, null);
                Data += Html.CreateRowTable2col("Code (WNH)", _hotel.HotelCode.ToString(), "Code (Channel)", _hotel.ChannelHotelCode);
                Data += Html.CreateRowTableEmpty();
                // Exported uses the plain row. Fail and any other value other than None use the
                // error row, shown as "Pending" for the others.
                if (ExportedMappingStatus != EExportRequestStatus.None)
                {
                    if (ExportedMappingStatus == EExportRequestStatus.Exported)
                        Data += Html.CreateRowTable2col("Room/Rates synchronize status", "Exported", null, null);
                    else if(ExportedMappingStatus == EExportRequestStatus.Fail)
                        Data += Html.CreateRowTable2colError("Room/Rates synchronize status", "Fail", null, null);
                    else
                        Data += Html.CreateRowTable2colError("Room/Rates synchronize status", "Pending", null, null);
                }
                // The service status is reported the same way. Only a status other than None
                // produces a row.
                if (ExportedServiceMappingStatus != EExportRequestStatus.None)
                {
                    if(ExportedServiceMappingStatus  == EExportRequestStatus.Exported)
                        Data += Html.CreateRowTable2col("Services synchronize status", "Exported", null, null);
                    else if(ExportedServiceMappingStatus == EExportRequestStatus.Fail)
                        Data += Html.CreateRowTable2col("Services synchronize status", "Fail", null, null);
                    else
                        Data += Html.CreateRowTable2colError("Services synchronize status", "Pending", null, null);
                }

                //VERIFY MAPPINGS ARE CORRECTS 
                List<Dictionary<string, string>> mappingsInvalids = null;

                // Mapping verification runs only for AirBnb and Rentalia, when a room/rate list was
                // produced. Otherwise the report has no mapping section.
                if (MappingList != null && (_hotel.ChannelType == ExternalChannelsCommon.EChannelType.Airbnb || _hotel.ChannelType == ExternalChannelsCommon.EChannelType.Rentalia))
                    mappingsInvalids = VerifyIfMappingsAreCorrect(MappingList);

                // Each invalid mapping adds one heading row with its channel codes, one row per
                // problem, and an empty row as a separator.
                if (mappingsInvalids != null && mappingsInvalids.Any())
                {
                    Data += Html.CreateRowTableEmpty();
                    foreach (var dicInvalid in mappingsInvalids)
                    {
                        // The lookups throw KeyNotFoundException unless the dictionary has these
                        // keys, which VerifyGeneralMappings always provides.
                        Data += Html.CreateRowTable2col("Channel Mapping", dicInvalid["ChannelRoomType"] + " / " + dicInvalid["ChannelPriceRate"], null, null);
                        // Splits the ';'-joined text from VerifyGeneralMappings back into single
                        // messages.
                        foreach (string invalidMapping in dicInvalid["InvalidMappings"].Split(';'))
                            Data += Html.CreateRowTable1colIte(invalidMapping);
                        Data += Html.CreateRowTableEmpty();
                    }
                }                

                Data += Html.CreateRowTableEmpty();
                // Shows the format actually used, after any fallback to MailDateFormat.
                Data += Html.CreateRowTable1colNote("* date format (" + inputFormatDate + ")");
                Data += Html.CreateRowTableEnd();

                // Send e-mail
                Email.SendMail(
                    _hotel.HotelMails,
                    GeneralConfiguration.GetEmailCopy(_hotel.ChannelType),
                    _hotel.HotelName + " - External Channel Synchronize Mappings Result",
                    Html.CreateMailHeader("External channel synchronize mappings"),
                    Data);

            }

        }
    }
}
