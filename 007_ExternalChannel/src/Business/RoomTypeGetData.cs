/*
 * Builds drop-down lists of code and description pairs for one hotel, first from the PMS and then
 * from an external channel, so they can be read through the IEnumerable list properties. LoadData
 * runs LoadPMSData and then LoadChannelData. The PMS source is picked by the subclass: the NH web
 * service by default, or the cloud or HTML5 clients in the Cloud and HTML5 variants. Each channel
 * subclass builds its classifier client from the credential, endpoint and timeout properties and
 * calls ClassifiersRetrieve. On success it passes itself and the client to DataUtils.ShadowCopy,
 * and on failure it sets GettingChannelDataStatus to 1. Callers must set the properties before
 * LoadData, and the lists created in the constructor are only ever appended to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public abstract partial class RoomTypeGetData : ChannelComunicationBase
    {
        #region Protected methods

        /// <summary>
        /// Backing field for UpdateWSAlmeVoData. It starts true, so LoadNHData calls the web
        /// service unless a subclass clears it first.
        /// </summary>
        private bool _updateWSAlmeVoData = true;

        /// <summary>
        /// Protected switch that only LoadNHData reads. LoadCloudData and LoadHTML5Data ignore it
        /// and always fetch.
        /// </summary>
        protected bool UpdateWSAlmeVoData
        {
            get { return _updateWSAlmeVoData; }
            set { _updateWSAlmeVoData = value; }
        }

        #endregion

        #region Public Properties

        // Hotel id
        public Guid HotelChannelId { get; set; }

        // PMS Credentials
        public string PMSUserCommunication { get; set; }
        /// <summary>
        /// The PMS user and password go only to the cloud and HTML5 clients. The NH path identifies
        /// itself with a session string built from the channel type, hotel code and hotel channel
        /// id instead.
        /// </summary>
        public string PMSPasswordCommunication { get; set; }

        // channel Credentials
        public string ChannelUserCommunication { get; set; }
        /// <summary>
        /// These channel credentials are handed to every classifier client that a LoadChannelData
        /// override builds.
        /// </summary>
        public string ChannelPassCommunication { get; set; }

        // channel info
        public string HotelCode { get; set; }
        /// <summary>
        /// ChannelHotelCode goes to the channel classifier clients, while HotelCode is the one all
        /// three PMS loaders use.
        /// </summary>
        public string ChannelHotelCode { get; set; }
        /// <summary>
        /// Serves as the base address for both the cloud client and the HTML5 client.
        /// </summary>
        public string UrlCloud { get; set; }
        public EChannelType ChannelType { get; set; }
        /// <summary>
        /// EntityFilters is passed to all three PMS loaders, and AgencyFilters only to the cloud
        /// and HTML5 ones. The constructor sets both to empty dictionaries, so they are null only
        /// if a caller assigns null.
        /// </summary>
        public Dictionary<EEntityFilterType, List<String>> EntityFilters { get; set; }
        public Dictionary<EAgencyFilterType, List<String>> AgencyFilters { get; set; }

        // Service URL base
        public String ChannelEndPoint { get; set; }

        // Key to obtain the rates
        public String ChannelKey { get; set; }

        // Url specific for each channel
        public Dictionary<EUrlType, string> SpecificUrls { get; set; }

         // More default configurations
        public ExternalChannel.Data.ChannelConfigurationDefault DefaultConfigurations { get; set; }

        /// <summary>
        /// Passed unchanged, null included, to the Fastbooking, AvailPro, GuestCentric, Expedia,
        /// Booking, Lantedor, BookAssist and Cubilis clients. The parity rate client does not
        /// receive it.
        /// </summary>
        public int? Timeout { get; set; }

        /// <summary>
        /// Only the Cubilis classifier client receives this second timeout.
        /// </summary>
        public int? GetServicesTimeout { get; set; }

        // Channel type to manage on parity rate
        public EParityRateChannelType ParityRateChannelType { get; set; }

        // To get the data, or use ws data
        public Boolean GetChannelData { get; set; }

        // Status of getting channel data: 0->ok
        public int GettingChannelDataStatus { get; set; }

        #endregion

        /// <summary>
        /// Most lists are created as List&lt;DropDownElement&gt; because every loader casts them
        /// back to that type in order to append. Replacing one with another IEnumerable makes that
        /// loader throw InvalidCastException. ChannelPriceRateList and ChannelRoomTypeList are not
        /// created here and stay null until assigned.
        /// </summary>
        public RoomTypeGetData()
        {
            EntityList = new List<DropDownElement>();
            AgencyList = new List<DropDownElement>();
            VirtualAvailabilityProjectionList = new List<DropDownElement>();
            PriceRateList = new List<DropDownElement>();
            PackageList = new List<DropDownElement>();
            RoomTypeList = new List<DropDownElement>();
            AllotmentList = new List<DropDownElement>();
            RatePlanList = new List<DropDownElement>();
            CurrenciesList = new List<DropDownElement>();
            PMSServiceSupplementsList = new List<DropDownElement>();
            PMSFixedTaxesList = new List<DropDownElement>();
            PMSOtherServicesList = new List<DropDownElement>();
            ChannelMealPlanList = new List<DropDownElement>();

            EntityFilters = new Dictionary<EEntityFilterType, List<string>>();
            AgencyFilters = new Dictionary<EAgencyFilterType, List<string>>();

            // 0 means no channel retrieval has failed yet. A failing LoadChannelData sets it to 1,
            // and nothing in these classes sets it back, so an instance reused after a failure
            // keeps reporting 1.
            GettingChannelDataStatus = 0;
        }

        #region Protected methods

        /// <summary>
        /// Returns null for any input. The loading in these classes goes through the helper clients
        /// rather than through this hook.
        /// </summary>
        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            return null;
        }

        /// <summary>
        /// Returns null for any response text, for the same reason as SerializeObject.
        /// </summary>
        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            return null;
        }

        /// <summary>
        /// Runs the general Assert first, then requires at least one successfully returned hotel.
        /// For example, an empty HotelsSuccessfully with one HotelsError entry throws a
        /// ServicesException carrying that entry's code and message, while an empty or null
        /// HotelsError gives code -1 with "Generic Exception".
        /// </summary>
        protected void AssertHotel(DralaTec.ResponseHotelsCompleteData response)
        {
            Assert(response);
            if (response.HotelsSuccessfully == null || response.HotelsSuccessfully.Length < 1)
            {
                if (response.HotelsError != null && response.HotelsError.Length > 0)
                    throw new ServicesException(response.HotelsError[0].ErrorCode, response.HotelsError[0].Error);
                else
                    throw new ServicesException(-1, "Generic Exception");
            }
        }

        /// <summary>
        /// Fails on a missing response or on any nonzero StatusCode, and uses the service's own
        /// code and message for the ServicesException.
        /// </summary>
        protected void Assert(DralaTec.WSResponseBase response)
        {
            if (response == null) throw new ArgumentNullException("No answer from the webservice");
            if (response.StatusCode != 0) throw new ServicesException(response.StatusCode, response.StatusMessage);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Exposed as IEnumerable, but the loaders depend on the concrete
        /// List&lt;DropDownElement&gt; that the constructor creates.
        /// </summary>
        public IEnumerable EntityList { get; set; }

        public IEnumerable AgencyList { get; set; }

        public IEnumerable VirtualAvailabilityProjectionList { get; set; }

        public IEnumerable PriceRateList { get; set; }

        public IEnumerable RoomTypeList { get; set; }

        public IEnumerable AllotmentList { get; set; }

        public IEnumerable RatePlanList { get; set; }

        public IEnumerable PackageList { get; set; }

        public IEnumerable CurrenciesList { get; set; }

        public IEnumerable PMSServiceSupplementsList { get; set; }

        public IEnumerable PMSFixedTaxesList { get; set; }

        public IEnumerable PMSOtherServicesList { get; set; }

        /// <summary>
        /// No loader in this class fills these two channel lists, and the constructor does not
        /// create them.
        /// </summary>
        public IEnumerable ChannelPriceRateList { get; set; }

        public IEnumerable ChannelRoomTypeList { get; set; }

        public IEnumerable ChannelMealPlanList { get; set; }

        #endregion

        #region Protected methods

        /// <summary>
        /// Makes a single GetPMSData request for ten data types and appends each returned set to
        /// its list. Entries that are absent or null are skipped, so the matching lists simply stay
        /// as they were. Nothing is cleared first, which means a second call adds the same items
        /// again.
        /// </summary>
        protected void LoadNHData()
        {
            // Everything below is skipped when UpdateWSAlmeVoData is false. The lists then keep
            // whatever they already hold.
            if (_updateWSAlmeVoData == true)
            {
                DralaTec.WSAlmeVoSrv service = WSAlmeVoUtils.GetAlmeVoService();
                // Plain concatenation with no separator: the channel type's enum name, then
                // HotelCode, then the hex text of HotelChannelId. For example, a type named A with
                // hotel code H1 gives "AH1" followed by the hex digits. The same string is passed
                // as both of the first two arguments.
                String session = this.ChannelType.ToString() + HotelCode + GuidExt.ToHex(HotelChannelId);

                Dictionary<EWSDataType, IEnumerable> entitiesList = null;
                // Returns a dictionary keyed by the requested data types. Below, each item is cast
                // to the Dto type expected for its key, so an item of another type throws
                // InvalidCastException in the middle of a list.
                entitiesList = WSAlmeVoUtils.GetPMSData(
                    session,
                    session,
                    HotelCode,
                    false,
                    EntityFilters,
                    new EWSDataType[] {
                        EWSDataType.UserHotel,
                        EWSDataType.Entities,
                        EWSDataType.RoomTypes, 
                        EWSDataType.PriceRates, 
                        EWSDataType.Packages, 
                        EWSDataType.Allotments, 
                        EWSDataType.Currencies, 
                        EWSDataType.FixedTax,
                        EWSDataType.GeneralServices,
                        EWSDataType.VirtualAvailabilityProjections});

                // Room types are keyed by RoomTypeCode and shown with RoomTypeDescription. The
                // blocks below follow the same code and description pattern.
                if (entitiesList.ContainsKey(EWSDataType.RoomTypes) && entitiesList[EWSDataType.RoomTypes] != null)
                {
                    foreach (DralaTec.DtoRoomType item in entitiesList[EWSDataType.RoomTypes])
                        ((List<DropDownElement>)RoomTypeList).Add(new DropDownElement() { Key = item.RoomTypeCode, Value = item.RoomTypeDescription });
                }
                if (entitiesList.ContainsKey(EWSDataType.Allotments) && entitiesList[EWSDataType.Allotments] != null)
                {
                    foreach (DralaTec.DtoAllotment item in entitiesList[EWSDataType.Allotments])
                        ((List<DropDownElement>)AllotmentList).Add(new DropDownElement() { Key = item.AllotmentCode, Value = item.AllotmentDescription });
                }

                // Virtual availability projections come only from the NH service. The cloud and
                // HTML5 loaders leave this list empty.
                if (entitiesList.ContainsKey(EWSDataType.VirtualAvailabilityProjections) && entitiesList[EWSDataType.VirtualAvailabilityProjections] != null)
                {
                    foreach (DralaTec.DtoVirtualAvailabilityProjection item in entitiesList[EWSDataType.VirtualAvailabilityProjections])
                        ((List<DropDownElement>)VirtualAvailabilityProjectionList).Add(new DropDownElement() { Key = item.VirtualAvailabilityProjectionCode, Value = item.VirtualAvailabilityProjectionDescription });
                }
                
                if (entitiesList.ContainsKey(EWSDataType.PriceRates) && entitiesList[EWSDataType.PriceRates] != null)
                {
                    foreach (DralaTec.DtoPriceRate item in entitiesList[EWSDataType.PriceRates])
                    {
                        ((List<DropDownElement>)PriceRateList).Add(new DropDownElement() { Key = item.PriceRateCode, Value = item.PriceRateDescription });
                    }
                }
                if (entitiesList.ContainsKey(EWSDataType.Packages) && entitiesList[EWSDataType.Packages] != null)
                {
                    foreach (DralaTec.DtoPackage item in entitiesList[EWSDataType.Packages])
                    {
                        ((List<DropDownElement>)PackageList).Add(new DropDownElement() { Key = item.PackageCode, Value = item.PackageDescription });
                    }
                }
                // The UserHotel entry is read as rate plans, with items cast to DtoRatePlan, and
                // fills RatePlanList. The cloud and HTML5 loaders fill that list from the
                // PMSRatePlans enumeration instead.
                if (entitiesList.ContainsKey(EWSDataType.UserHotel) && entitiesList[EWSDataType.UserHotel] != null)
                {
                    foreach (DralaTec.DtoRatePlan item in entitiesList[EWSDataType.UserHotel])
                    {
                        ((List<DropDownElement>)RatePlanList).Add(new DropDownElement() { Key = item.RatePlanCode, Value = item.RatePlanDescription });
                    }
                }
                if (entitiesList.ContainsKey(EWSDataType.Entities) && entitiesList[EWSDataType.Entities] != null)
                {
                    foreach (DralaTec.ResponseEntity item in entitiesList[EWSDataType.Entities])
                    {
                        ((List<DropDownElement>)EntityList).Add(new DropDownElement() { Key = item.EntityCode, Value = item.EntityDescription });
                    }
                }
                if (entitiesList.ContainsKey(EWSDataType.Currencies) && entitiesList[EWSDataType.Currencies] != null)
                {
                    foreach (DralaTec.DtoCurrency item in entitiesList[EWSDataType.Currencies])
                        ((List<DropDownElement>)CurrenciesList).Add(new DropDownElement() { Key = item.CurrencyCode, Value = item.CurrencyDescription });
                }
                // Fixed taxes and general services are keyed by their identifier fields, not by
                // code fields like the other lists.
                if (entitiesList.ContainsKey(EWSDataType.FixedTax) && entitiesList[EWSDataType.FixedTax] != null)
                {
                    foreach (DralaTec.DtoFixedTax item in entitiesList[EWSDataType.FixedTax])
                    {
                        ((List<DropDownElement>)PMSFixedTaxesList).Add(new DropDownElement() { Key = item.FixedTaxIdentifier, Value = item.FixedTaxDescription });
                    }
                }
                // General services go into PMSOtherServicesList. No loader here fills
                // PMSServiceSupplementsList.
                if (entitiesList.ContainsKey(EWSDataType.GeneralServices) && entitiesList[EWSDataType.GeneralServices] != null)
                {
                    foreach (DralaTec.DtoGeneralService item in entitiesList[EWSDataType.GeneralServices])
                    {
                        ((List<DropDownElement>)PMSOtherServicesList).Add(new DropDownElement() { Key = item.GeneralServiceIdentifier, Value = item.GeneralServiceDescription });
                    }
                }
            }
        }

        /// <summary>
        /// Cloud twin of LoadNHData: room types, allotments, price rates, entities and currencies
        /// from the cloud PMS nomenclatures (it has none for packages, fixed taxes, general
        /// services or virtual projections), and the meal plans every cloud mapping uses.
        /// </summary>
        protected void LoadCloudData()
        {
            // Requests five nomenclatures. The timeout and public key come from
            // GeneralConfiguration, not from the Timeout property used by the channel clients.
            WSCloudSupport.WSAlmeVoCloud.NomenclatureResponse response = WSCloudSupport.Cloud.GetCloudData(UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey,
                PMSUserCommunication, PMSPasswordCommunication, HotelCode, EntityFilters, AgencyFilters,
                WSCloudSupport.WSAlmeVoCloud.NomenclatureID.RoomTypes, WSCloudSupport.WSAlmeVoCloud.NomenclatureID.Allotments,
                WSCloudSupport.WSAlmeVoCloud.NomenclatureID.PriceRate, WSCloudSupport.WSAlmeVoCloud.NomenclatureID.Entities,
                WSCloudSupport.WSAlmeVoCloud.NomenclatureID.Currencys);

            // A null response or a null Nomenclatures skips straight to the rate plans, and the
            // Where drops any nomenclature whose Items is null. ID.ToString() yields the enum
            // member name, such as "Currencys", which AddPMSNomenclature matches to a list.
            if (response != null && response.Nomenclatures != null)
                foreach (WSCloudSupport.WSAlmeVoCloud.KeyValueIDCollectionResponseOfNomenclatureID nomenclature in response.Nomenclatures.Where(x => x.Items != null))
                    AddPMSNomenclature(nomenclature.ID.ToString(), nomenclature.Items.Select(x => new DropDownElement() { Key = x.Key, Value = x.Value }));

            // Runs even when the PMS returned nothing, so RatePlanList always receives the fixed
            // meal plans.
            AddPMSRatePlans();
        }

        /// <summary>
        /// HTML5 twin of LoadCloudData, through the HTML5 PMS client.
        /// </summary>
        protected void LoadHTML5Data()
        {
            // The HTML5 client receives the URL, credentials and hotel code up front, and the
            // filters travel with the request.
            WSHTML5Support.HTML5 html5 = new WSHTML5Support.HTML5(UrlCloud, PMSUserCommunication, PMSPasswordCommunication, HotelCode);
            WSHTML5Support.Models.NomenclatureResponse response = html5.GetPMSData(EntityFilters, AgencyFilters,
                WSHTML5Support.Models.NomenclatureID.RoomTypes, WSHTML5Support.Models.NomenclatureID.Allotments,
                WSHTML5Support.Models.NomenclatureID.PriceRate, WSHTML5Support.Models.NomenclatureID.Entities,
                WSHTML5Support.Models.NomenclatureID.Currencys);

            // Same handling as the cloud response: null guards, the Items filter, and routing by
            // enum member name.
            if (response != null && response.Nomenclatures != null)
                foreach (WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID nomenclature in response.Nomenclatures.Where(x => x.Items != null))
                    AddPMSNomenclature(nomenclature.ID.ToString(), nomenclature.Items.Select(x => new DropDownElement() { Key = x.Key, Value = x.Value }));

            // Appended whether or not the HTML5 PMS answered.
            AddPMSRatePlans();
        }

        /// <summary>
        /// Appends the items of one nomenclature (named as in both PMS enumerations) to its list;
        /// other nomenclatures are ignored.
        /// </summary>
        private void AddPMSNomenclature(string nomenclature, IEnumerable<DropDownElement> items)
        {
            // Stays null for a name that matches no case, and that nomenclature's items are then
            // discarded.
            IEnumerable list = null;
            switch (nomenclature)
            {
                // The strings must equal the enum member names exactly, including the spelling
                // "Currencys". Renaming a member in either NomenclatureID enumeration makes its
                // items drop silently, with no error.
                case "RoomTypes": list = RoomTypeList; break;
                case "Allotments": list = AllotmentList; break;
                case "PriceRate": list = PriceRateList; break;
                case "Entities": list = EntityList; break;
                case "Currencys": list = CurrenciesList; break;
            }
            // AddRange enumerates the lazy Select at this point, so the DropDownElement objects
            // are created here, once per item.
            if (list != null)
                ((List<DropDownElement>)list).AddRange(items);
        }

        /// <summary>
        /// The meal plans of the cloud and HTML5 PMS: the rate plan code is the PMSRatePlans code
        /// ("1" room only ... "5" all inclusive), the one the exports read back.
        /// </summary>
        private void AddPMSRatePlans()
        {
            // Enum.GetValues returns the members in ascending order of their values. Casting a
            // member to char turns its value into one character, so a member whose value is '3'
            // gets Key "3", and its name becomes the Value.
            foreach (ExternalChannel.Data.PMSRatePlans ratePlan in Enum.GetValues(typeof(ExternalChannel.Data.PMSRatePlans)))
                ((List<DropDownElement>)RatePlanList).Add(new DropDownElement() { Key = ((char)ratePlan).ToString(), Value = ratePlan.ToString() });
        }

        /// <summary>
        /// By default the PMS data comes from NH. The Cloud and HTML5 subclasses override this,
        /// while the generic class and the channel base classes, BookAssist included, keep it.
        /// </summary>
        public virtual void LoadPMSData()
        {
            LoadNHData();
        }

        /// <summary>
        /// Empty here, so a generic instance loads only PMS data. The channel subclasses override
        /// it to fetch classifiers.
        /// </summary>
        public virtual void LoadChannelData()
        {
            
        }

        /// <summary>
        /// The PMS is always loaded first. An exception from the PMS loader propagates and skips
        /// the channel load. A false result from ClassifiersRetrieve does not throw: it only sets
        /// GettingChannelDataStatus to 1, so callers should check that value after this returns.
        /// </summary>
        public virtual void LoadData()
        {
            LoadPMSData();
            LoadChannelData();
        }

        #endregion
    }

    /// <summary>
    /// PMS-only variant with no channel override. It uses the NH source and sets GetChannelData to
    /// false.
    /// </summary>
    public class RoomTypeGenericGetData : RoomTypeGetData
    {
        #region Constructor

        public RoomTypeGenericGetData()
        {
            this.GetChannelData = false;
        }

        #endregion
    }

    /// <summary>
    /// Generic PMS-only variant that reads the cloud PMS, including the fixed meal plans.
    /// </summary>
    public class RoomTypeGenericGetDataCloud : RoomTypeGenericGetData
    {
        #region Constructor

        public RoomTypeGenericGetDataCloud()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

         #endregion
    }

    /// <summary>
    /// Generic PMS-only variant that reads the HTML5 PMS.
    /// </summary>
    public class RoomTypeGenericGetDataHTML5 : RoomTypeGenericGetData
    {
        #region Constructor

        public RoomTypeGenericGetDataHTML5()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }

        #endregion
    }

    /// <summary>
    /// Fastbooking variant, whose only extra state is the export type handed to its classifier
    /// client.
    /// </summary>
    public class RoomTypeFastbookingGetData : RoomTypeGetData
    {
        #region Private

        /// <summary>
        /// Starts as None and is replaced by the constructor argument.
        /// </summary>
        public EFastbookingExportType _fastbookingExportType = EFastbookingExportType.None;

        #endregion

        #region Public properties

        public EFastbookingExportType FastbookingExportType
        {
            get { return _fastbookingExportType; }
            set { _fastbookingExportType = value; }
        }

        #endregion

        #region Constructor
        
        /// <summary>
        /// The export type must be given at construction because LoadChannelData passes it to the
        /// Fastbooking client.
        /// </summary>
        public RoomTypeFastbookingGetData(EFastbookingExportType fastbookingExportType)
        {
            this.FastbookingExportType = fastbookingExportType;
            this.GetChannelData = true;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds the Fastbooking client from the channel credentials, channel hotel code,
        /// endpoint, export type, specific URLs, default configurations and timeout.
        /// </summary>
        public override void LoadChannelData()
        {
            CHN_FastbookingImportClassifiers fastbookingClassifiers = new CHN_FastbookingImportClassifiers(
                this.ChannelUserCommunication,
                this.ChannelPassCommunication,
                this.ChannelHotelCode,
                this.ChannelEndPoint,
                this.FastbookingExportType,
                this.SpecificUrls,
                this.DefaultConfigurations,
                this.Timeout);

            // Asks for the room and rate classifiers. A true result means the retrieval reported
            // no error.
            Boolean isNoError = fastbookingClassifiers.ClassifiersRetrieve(EPostType.ChannelRoomRateRQ);

            if (isNoError == true)
            {
                // Only on success are this object and the client handed to DataUtils.ShadowCopy.
                DataUtils.ShadowCopy(this, fastbookingClassifiers);
            }
            else
            {
                // A failure is reported through the status value and not by an exception, and the
                // lists loaded from the PMS are kept.
                this.GettingChannelDataStatus = 1;
            }
        }

        #endregion
    }

    /// <summary>
    /// Passes the export type up to the Fastbooking base class and takes its PMS data from the
    /// cloud.
    /// </summary>
    public class RoomTypeFastbookingGetDataCloud : RoomTypeFastbookingGetData
    {
        #region Constructor

        public RoomTypeFastbookingGetDataCloud(EFastbookingExportType fastbookingExportType)
            : base(fastbookingExportType)
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

        #endregion
    }

    /// <summary>
    /// Same as the cloud variant, but the PMS data comes through the HTML5 client.
    /// </summary>
    public class RoomTypeFastbookingGetDataHTML5 : RoomTypeFastbookingGetData
    {
        #region Constructor

        public RoomTypeFastbookingGetDataHTML5(EFastbookingExportType fastbookingExportType)
            : base(fastbookingExportType)
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }

        #endregion
    }

    /// <summary>
    /// AvailPro variant. Its classifier client takes DefaultConfigurations as the first argument,
    /// unlike the other channel clients.
    /// </summary>
    public class RoomTypeAvailProGetData : RoomTypeGetData
    {
        #region Constructor

        public RoomTypeAvailProGetData()
        {
            this.GetChannelData = true;
        }

        #endregion

        #region Public methods

        public override void LoadChannelData()
        {
            // Argument order matters here: default configurations, user, password, channel hotel
            // code, endpoint, specific URLs, timeout.
            CHN_AvailProImportClassifiers availProClassifiers = new CHN_AvailProImportClassifiers(
                this.DefaultConfigurations,
                this.ChannelUserCommunication,
                this.ChannelPassCommunication,
                this.ChannelHotelCode,
                this.ChannelEndPoint,
                this.SpecificUrls,
                this.Timeout);

            Boolean isNoError = availProClassifiers.ClassifiersRetrieve(EPostType.ChannelRoomRateRQ);

            if (isNoError == true)
            {
                DataUtils.ShadowCopy(this, availProClassifiers);
            }
            else
            {
                // The retrieval failed, so the status is set to 1 and no exception is thrown.
                this.GettingChannelDataStatus = 1;
            }
        }

        #endregion
    }

    /// <summary>
    /// AvailPro channel data with cloud PMS data.
    /// </summary>
    public class RoomTypeAvailProGetDataCloud : RoomTypeAvailProGetData
    {
        #region Constructor

        public RoomTypeAvailProGetDataCloud()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

        #endregion
    }

    /// <summary>
    /// AvailPro channel data with HTML5 PMS data.
    /// </summary>
    public class RoomTypeAvailProGetDataHTML5 : RoomTypeAvailProGetData
    {
        #region Constructor

        public RoomTypeAvailProGetDataHTML5()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }

        #endregion
    }

    /// <summary>
    /// GuestCentric variant. Its client also needs ChannelKey, placed between the endpoint and the
    /// specific URLs.
    /// </summary>
    public class RoomTypeGuestCentricGetData : RoomTypeGetData
    {
        #region Constructor

        public RoomTypeGuestCentricGetData()
        {
            this.GetChannelData = true;
        }

        #endregion

        #region Public methods

        public override void LoadChannelData()
        {
            // ChannelKey must be set before LoadData, because it is passed straight to the
            // GuestCentric client.
            CHN_GuestCentricImportClassifiers guestCentricClassifiers = new CHN_GuestCentricImportClassifiers(
                this.ChannelUserCommunication,
                this.ChannelPassCommunication,
                this.ChannelHotelCode,
                this.ChannelEndPoint,
                this.ChannelKey,
                this.SpecificUrls,
                this.DefaultConfigurations,
                this.Timeout);

            Boolean isNoError = guestCentricClassifiers.ClassifiersRetrieve(EPostType.ChannelRoomRateRQ);

            if (isNoError == true)
            {
                DataUtils.ShadowCopy(this, guestCentricClassifiers);
            }
            else
            {
                this.GettingChannelDataStatus = 1;
            }
        }

        #endregion
    }

    /// <summary>
    /// GuestCentric channel data with cloud PMS data.
    /// </summary>
    public class RoomTypeGuestCentricGetDataCloud : RoomTypeGuestCentricGetData
    {
        #region Constructor

        public RoomTypeGuestCentricGetDataCloud()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

        #endregion
    }

    /// <summary>
    /// GuestCentric channel data with HTML5 PMS data.
    /// </summary>
    public class RoomTypeGuestCentricGetDataHTML5 : RoomTypeGuestCentricGetData
    {
        #region Constructor

        public RoomTypeGuestCentricGetDataHTML5()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }

        #endregion
    }

    /// <summary>
    /// Parity rate variant, whose client is selected by ParityRateChannelType.
    /// </summary>
    public class RoomTypeParityRateGetData : RoomTypeGetData
    {
        public RoomTypeParityRateGetData()
        {
            this.GetChannelData = true;
        }

        public override void LoadChannelData()
        {
            // Takes only credentials, channel hotel code, endpoint, key and parity channel type.
            // Timeout, specific URLs and default configurations are not passed.
            CHN_ParityRateImportClassifiers classifiers = new CHN_ParityRateImportClassifiers(
                this.ChannelUserCommunication,
                this.ChannelPassCommunication,
                this.ChannelHotelCode,
                this.ChannelEndPoint,
                this.ChannelKey,
                this.ParityRateChannelType);

            Boolean isNoError = classifiers.ClassifiersRetrieve(EPostType.ChannelRoomRateRQ);

            if (isNoError == true)
            {
                DataUtils.ShadowCopy(this, classifiers);
            }
            else
            {
                this.GettingChannelDataStatus = 1;
            }
        }
    }

    /// <summary>
    /// Parity rate channel data with cloud PMS data.
    /// </summary>
    public class RoomTypeParityRateGetDataCloud : RoomTypeParityRateGetData
    {
        #region Constructor

        public RoomTypeParityRateGetDataCloud()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

        #endregion
    }

    /// <summary>
    /// Parity rate channel data with HTML5 PMS data.
    /// </summary>
    public class RoomTypeParityRateGetDataHTML5 : RoomTypeParityRateGetData
    {
        #region Constructor

        public RoomTypeParityRateGetDataHTML5()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }

        #endregion
    }

    /// <summary>
    /// Expedia variant. Its client takes the common argument set without a key.
    /// </summary>
    public class RoomTypeExpediaGetData : RoomTypeGetData
    {
        #region Constructor

        public RoomTypeExpediaGetData()
        {
            this.GetChannelData = true;
        }

        #endregion

        #region Public methods

        public override void LoadChannelData()
        {
            CHN_ExpediaImportClassifiers expediaClassifiers = new CHN_ExpediaImportClassifiers(
                this.ChannelUserCommunication,
                this.ChannelPassCommunication,
                this.ChannelHotelCode,
                this.ChannelEndPoint,
                this.SpecificUrls,
                this.DefaultConfigurations,
                this.Timeout);

            // Same request type as the other channels, and a false result again only sets the
            // status.
            Boolean isNoError = expediaClassifiers.ClassifiersRetrieve(EPostType.ChannelRoomRateRQ);

            if (isNoError == true)
            {
                DataUtils.ShadowCopy(this, expediaClassifiers);
            }
            else
            {
                this.GettingChannelDataStatus = 1;
            }
        }

        #endregion
    }

    /// <summary>
    /// Expedia channel data with cloud PMS data.
    /// </summary>
    public class RoomTypeExpediaGetDataCloud : RoomTypeExpediaGetData
    {
        #region Constructor

        public RoomTypeExpediaGetDataCloud()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

        #endregion
    }

    /// <summary>
    /// Expedia channel data with HTML5 PMS data.
    /// </summary>
    public class RoomTypeExpediaGetDataHTML5 : RoomTypeExpediaGetData
    {
        #region Constructor

        public RoomTypeExpediaGetDataHTML5()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }

        #endregion
    }

    /// <summary>
    /// Booking variant, using the same argument set as Expedia.
    /// </summary>
    public class RoomTypeBookingGetData : RoomTypeGetData
    {
        #region Constructor

        public RoomTypeBookingGetData()
        {
            this.GetChannelData = true;
        }

        #endregion

        #region Public methods

        public override void LoadChannelData()
        {
            CHN_BookingImportClassifiers bookingClassifiers = new CHN_BookingImportClassifiers(
            this.ChannelUserCommunication,
            this.ChannelPassCommunication,
            this.ChannelHotelCode,
            this.ChannelEndPoint,
            this.SpecificUrls,
            this.DefaultConfigurations,
            this.Timeout);

            // Nothing is copied unless this returns true.
            Boolean isNoError = bookingClassifiers.ClassifiersRetrieve(EPostType.ChannelRoomRateRQ);

            if (isNoError == true)
            {
                DataUtils.ShadowCopy(this, bookingClassifiers);
            }
            else
            {
                this.GettingChannelDataStatus = 1;
            }
        }

        #endregion
    }

    /// <summary>
    /// Booking channel data with cloud PMS data.
    /// </summary>
    public class RoomTypeBookingGetDataCloud : RoomTypeBookingGetData
    {
        #region Constructor

        public RoomTypeBookingGetDataCloud()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

        #endregion
    }

    /// <summary>
    /// Booking channel data with HTML5 PMS data.
    /// </summary>
    public class RoomTypeBookingGetDataHTML5 : RoomTypeBookingGetData
    {
        #region Constructor

        public RoomTypeBookingGetDataHTML5()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }

        #endregion
    }

    /// <summary>
    /// Lantedor variant, using the common argument set.
    /// </summary>
    public class RoomTypeLanteDorGetData : RoomTypeGetData
    {
        #region Constructor

        public RoomTypeLanteDorGetData()
        {
            this.GetChannelData = true;
        }

        #endregion

        #region Public methods

        public override void LoadChannelData()
        {
            CHN_LantedorImportClassifiers lanteDorClassifiers = new CHN_LantedorImportClassifiers(
                this.ChannelUserCommunication,
                this.ChannelPassCommunication,
                this.ChannelHotelCode,
                this.ChannelEndPoint,
                this.SpecificUrls,
                this.DefaultConfigurations,
                this.Timeout);

            Boolean isNoError = lanteDorClassifiers.ClassifiersRetrieve(EPostType.ChannelRoomRateRQ);

            if (isNoError == true)
            {
                DataUtils.ShadowCopy(this, lanteDorClassifiers);
            }
            else
            {
                this.GettingChannelDataStatus = 1;
            }
        }

        #endregion
    }

    /// <summary>
    /// Lantedor channel data with cloud PMS data.
    /// </summary>
    public class RoomTypeLanteDorGetDataCloud : RoomTypeLanteDorGetData
    {
        #region Constructor

        public RoomTypeLanteDorGetDataCloud()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

        #endregion
    }

    /// <summary>
    /// Lantedor channel data with HTML5 PMS data.
    /// </summary>
    public class RoomTypeLanteDorGetDataHTML5 : RoomTypeLanteDorGetData
    {
        #region Constructor

        public RoomTypeLanteDorGetDataHTML5()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }

        #endregion
    }

    /// <summary>
    /// BookAssist variant. It does not override LoadPMSData, so its PMS data always comes from NH.
    /// </summary>
    public class RoomTypeBookAssistGetData : RoomTypeGetData
    {
        #region Constructor

        public RoomTypeBookAssistGetData()
        {
            this.GetChannelData = true;
        }

        #endregion

        #region Public methods

        public override void LoadChannelData()
        {
            // Like GuestCentric, this client needs ChannelKey between the endpoint and the
            // specific URLs.
            CHN_BookAssistImportClassifiers bookAssistClassifiers = new CHN_BookAssistImportClassifiers(
                this.ChannelUserCommunication,
                this.ChannelPassCommunication,
                this.ChannelHotelCode,
                this.ChannelEndPoint,
                this.ChannelKey,
                this.SpecificUrls,
                this.DefaultConfigurations,
                this.Timeout);

            Boolean isNoError = bookAssistClassifiers.ClassifiersRetrieve(EPostType.ChannelRoomRateRQ);

            if (isNoError == true)
            {
                DataUtils.ShadowCopy(this, bookAssistClassifiers);
            }
            else
            {
                this.GettingChannelDataStatus = 1;
            }
        }

        #endregion
    }

    /// <summary>
    /// Cubilis variant. Its client is the only one given both Timeout and GetServicesTimeout.
    /// </summary>
    public class RoomTypeCubilisGetData : RoomTypeGetData
    {
        #region Constructor

        public RoomTypeCubilisGetData()
        {
            this.GetChannelData = true;
        }

        #endregion

        #region Public methods

        public override void LoadChannelData()
        {
            // The two timeouts are passed as the last two arguments, and either may be null.
            CHN_CubilisImportClassifiers cubilisClassifiers = new CHN_CubilisImportClassifiers(
                this.ChannelUserCommunication,
                this.ChannelPassCommunication,
                this.ChannelHotelCode,
                this.ChannelEndPoint,
                this.SpecificUrls,
                this.DefaultConfigurations,
                this.Timeout,
                this.GetServicesTimeout);

            Boolean isNoError = cubilisClassifiers.ClassifiersRetrieve(EPostType.ChannelRoomRateRQ);

            if (isNoError == true)
            {
                DataUtils.ShadowCopy(this, cubilisClassifiers);
            }
            else
            {
                this.GettingChannelDataStatus = 1;
            }
        }

        #endregion
    }

    /// <summary>
    /// Cubilis channel data with cloud PMS data.
    /// </summary>
    public class RoomTypeCubilisGetDataCloud : RoomTypeCubilisGetData
    {
        #region Constructor

        public RoomTypeCubilisGetDataCloud()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

        #endregion
    }

    /// <summary>
    /// Cubilis channel data with HTML5 PMS data.
    /// </summary>
    public class RoomTypeCubilisGetDataHTML5 : RoomTypeCubilisGetData
    {
        #region Constructor

        public RoomTypeCubilisGetDataHTML5()
        {
        }

        #endregion

        #region Public methods

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }

        #endregion
    }
}
