/*
 * Gathers the PMS and channel lists that fill export setup drop-downs, each held as a
 * List<DropDownElement> behind an IEnumerable property. LoadData runs LoadPMSData and then
 * LoadChannelData. By default LoadPMSData reads room types, entities, price rates and packages
 * through the AlmeVo service; subclasses redirect it to LoadCloudData or LoadHTML5Data, which pass
 * the entity and agency filters and route each returned nomenclature into its list. Loaders append
 * without clearing, so a second call repeats entries. AssertHotel and Assert turn failed responses
 * into exceptions.
 */
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business
{
    public abstract partial class ExportToChannelGetData : ChannelComunicationBase
    {
        /// <summary>
        /// Gate for LoadNHData: it starts true, and when it is false the AlmeVo lists are left
        /// untouched.
        /// </summary>
        private bool _updateWSAlmeVoData = true;

        /// <summary>
        /// Credentials and hotel code are passed to every PMS source, whether AlmeVo, cloud or
        /// HTML5.
        /// </summary>
        public string PMSUserCommunication { get; set; }
        public string PMSPasswordCommunication { get; set; }

        public string HotelCode { get; set; }

        /// <summary>
        /// Service address used by both the cloud and HTML5 loaders.
        /// </summary>
        public string UrlCloud { get; set; }

        //Lista de filtros por entidad
        public Dictionary<EEntityFilterType, List<string>> EntityFilters { get; set; }
        //Lista de filtros por agencia
        public Dictionary<EAgencyFilterType, List<string>> AgencyFilters { get; set; }

        /// <summary>
        /// Set to false by the generic loaders' constructor.
        /// </summary>
        public bool GetChannelData { get; set; }
        public int GettingChannelDataStatus { get; set; }

        /// <summary>
        /// These are declared as IEnumerable, but the loaders cast them to
        /// List&lt;DropDownElement&gt;. A replacement of any other type makes the next load throw
        /// InvalidCastException.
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
        public IEnumerable ChannelMealPlanList { get; set; }

        /// <summary>
        /// Every list starts empty so the loaders can cast and append at once. The filter
        /// dictionaries start empty, so service calls always receive non-null filters.
        /// </summary>
        public ExportToChannelGetData()
        {
            this.EntityList = new List<DropDownElement>();
            this.AgencyList = new List<DropDownElement>();
            this.VirtualAvailabilityProjectionList = new List<DropDownElement>();
            this.PriceRateList = new List<DropDownElement>();
            this.PackageList = new List<DropDownElement>();
            this.RoomTypeList = new List<DropDownElement>();
            this.AllotmentList = new List<DropDownElement>();
            this.RatePlanList = new List<DropDownElement>();
            this.CurrenciesList = new List<DropDownElement>();
            this.PMSServiceSupplementsList = new List<DropDownElement>();
            this.PMSFixedTaxesList = new List<DropDownElement>();
            this.PMSOtherServicesList = new List<DropDownElement>();
            this.ChannelMealPlanList = new List<DropDownElement>();

            this.EntityFilters = new Dictionary<EEntityFilterType, List<string>>();
            this.AgencyFilters = new Dictionary<EAgencyFilterType, List<string>>();

            GettingChannelDataStatus = 0;
        }

        /// <summary>
        /// Both methods return null for every post type.
        /// </summary>
        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            return null;
        }
        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            return null;
        }

        /// <summary>
        /// Succeeds only when the response passes Assert and lists at least one successful hotel,
        /// so callers may read HotelsSuccessfully[0] afterwards.
        /// </summary>
        protected void AssertHotel(ResponseHotelsCompleteData response)
        {
            Assert(response);

            if (response.HotelsSuccessfully == null || response.HotelsSuccessfully.Length < 1)
            {
                // Uses the first reported hotel error's code and message. When there is none, it
                // throws with code -1.
                if (response.HotelsError != null && response.HotelsError.Length > 0)
                    throw new ServicesException(response.HotelsError[0].ErrorCode, response.HotelsError[0].Error);
                throw new ServicesException(-1, "Generic Exception");
            }
        }
        protected void Assert(WSResponseBase response)
        {
            // A null response is reported as ArgumentNullException. A nonzero StatusCode becomes a
            // ServicesException carrying the service's own code and message.
            if (response == null)
                throw new ArgumentNullException("No answer from the webservice");

            if (response.StatusCode != 0)
                throw new ServicesException(response.StatusCode, response.StatusMessage);
        }

        protected void LoadNHData()
        {
            if (_updateWSAlmeVoData)
            {
                WSAlmeVoSrv almeVoService = WSAlmeVoUtils.GetAlmeVoService();
                Dictionary<EWSDataType, IEnumerable> baseData = null;

                // One call fetches all four data types with the entity filters. Each type is read
                // only when the dictionary holds a non-null entry for it.
                baseData = WSAlmeVoUtils.GetPMSData(PMSUserCommunication, PMSPasswordCommunication, HotelCode, false, this.EntityFilters, EWSDataType.RoomTypes, EWSDataType.Entities, EWSDataType.PriceRates, EWSDataType.Packages);

                if (baseData.ContainsKey(EWSDataType.RoomTypes) && baseData[EWSDataType.RoomTypes] != null)
                {
                    // The typed foreach casts each element, so an element of another type throws
                    // InvalidCastException.
                    foreach (DtoRoomType roomType in baseData[EWSDataType.RoomTypes])
                        ((List<DropDownElement>)this.RoomTypeList).Add(new DropDownElement() { Key = roomType.RoomTypeCode, Value = roomType.RoomTypeDescription });
                }

                if (baseData.ContainsKey(EWSDataType.Entities) && baseData[EWSDataType.Entities] != null)
                {
                    foreach (ResponseEntity entity in baseData[EWSDataType.Entities])
                        ((List<DropDownElement>)this.EntityList).Add(new DropDownElement() { Key = entity.EntityCode, Value = entity.EntityDescription });
                }

                if (baseData.ContainsKey(EWSDataType.PriceRates) && baseData[EWSDataType.PriceRates] != null)
                {
                    foreach (DtoPriceRate priceRate in baseData[EWSDataType.PriceRates])
                        ((List<DropDownElement>)this.PriceRateList).Add(new DropDownElement() { Key = priceRate.PriceRateCode, Value = priceRate.PriceRateDescription });
                }

                if (baseData.ContainsKey(EWSDataType.Packages) && baseData[EWSDataType.Packages] != null)
                {
                    foreach (DtoPackage package in baseData[EWSDataType.Packages])
                        ((List<DropDownElement>)this.PackageList).Add(new DropDownElement() { Key = package.PackageCode, Value = package.PackageDescription });
                }
            }


        }

        /// <summary>
        /// Cloud twin of LoadNHData: room types, entities and price rates from the cloud PMS
        /// nomenclatures (it has none for packages).
        /// </summary>
        protected void LoadCloudData()
        {
            // Timeout and public key come from GeneralConfiguration. The filters and the three
            // nomenclatures requested are the same as in the HTML5 variant.
            NomenclatureResponse response = WSCloudSupport.Cloud.GetCloudData(UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey,
                PMSUserCommunication, PMSPasswordCommunication, HotelCode, this.EntityFilters, this.AgencyFilters,
                NomenclatureID.RoomTypes, NomenclatureID.Entities, NomenclatureID.PriceRate);

            // A null response or nomenclature set leaves the lists unchanged, and nomenclatures
            // without items are skipped. The name of the enum ID selects the target list.
            if (response != null && response.Nomenclatures != null)
                foreach (KeyValueIDCollectionResponseOfNomenclatureID nomenclature in response.Nomenclatures.Where(x => x.Items != null))
                    AddPMSNomenclature(nomenclature.ID.ToString(), nomenclature.Items.Select(x => new DropDownElement() { Key = x.Key, Value = x.Value }));
        }

        /// <summary>
        /// HTML5 twin of LoadCloudData, through the HTML5 PMS client.
        /// </summary>
        protected void LoadHTML5Data()
        {
            // The client is built on each call from the service address, credentials and hotel
            // code.
            WSHTML5Support.HTML5 html5 = new WSHTML5Support.HTML5(UrlCloud, PMSUserCommunication, PMSPasswordCommunication, HotelCode);
            WSHTML5Support.Models.NomenclatureResponse response = html5.GetPMSData(this.EntityFilters, this.AgencyFilters,
                WSHTML5Support.Models.NomenclatureID.RoomTypes, WSHTML5Support.Models.NomenclatureID.Entities, WSHTML5Support.Models.NomenclatureID.PriceRate);

            if (response != null && response.Nomenclatures != null)
                foreach (WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID nomenclature in response.Nomenclatures.Where(x => x.Items != null))
                    AddPMSNomenclature(nomenclature.ID.ToString(), nomenclature.Items.Select(x => new DropDownElement() { Key = x.Key, Value = x.Value }));
        }

        /// <summary>
        /// Appends the items of one nomenclature (named as in both PMS enumerations) to its list;
        /// other nomenclatures are ignored.
        /// </summary>
        private void AddPMSNomenclature(string nomenclature, IEnumerable<DropDownElement> items)
        {
            IEnumerable list = null;
            // The labels match the enum names RoomTypes, Entities and PriceRate, which lets
            // ID.ToString() pick the list.
            switch (nomenclature)
            {
                case "RoomTypes": list = this.RoomTypeList; break;
                case "Entities": list = this.EntityList; break;
                case "PriceRate": list = this.PriceRateList; break;
            }
            // The projection passed in is deferred, so its DropDownElement objects are created
            // only as AddRange enumerates it.
            if (list != null)
                ((List<DropDownElement>)list).AddRange(items);
        }

        /// <summary>
        /// The default PMS source is AlmeVo; the cloud and HTML5 subclasses override this.
        /// </summary>
        public virtual void LoadPMSData()
        {
            LoadNHData();
        }
        /// <summary>
        /// Does nothing in this class.
        /// </summary>
        public virtual void LoadChannelData()
        {
        }

        public virtual void LoadData()
        {
            // PMS lists are loaded before channel lists, so an override of LoadChannelData can
            // already read them.
            this.LoadPMSData();
            this.LoadChannelData();
        }
    }
}
