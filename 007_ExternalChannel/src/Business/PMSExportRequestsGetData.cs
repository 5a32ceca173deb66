/*
 * Loads PMS lookup lists (room types, entities, price rates and, in one source, packages) into
 * IEnumerable properties as DropDownElement key/description pairs. LoadData calls LoadPMSData and
 * then LoadChannelData. The base LoadPMSData reads through the web-service helper. The Cloud and
 * HTML5 subclasses override it to fetch nomenclatures from their own clients, and
 * AddPMSNomenclature routes each one to a list by name. Credentials, HotelCode, UrlCloud and the
 * filters must be set before loading. Lists are only ever appended to, never cleared, so loading
 * twice duplicates their items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ExternalChannelsCommon;
using System.Collections;
using ExternalChannel.Data;
using CommonTraceLog;



namespace ExternalChannel.Business
{
    public abstract partial class PMSExportRequestsGetData : ChannelComunicationBase
    {
        /// <summary>
        /// Every loader reads these credentials and HotelCode, so they must be set before LoadData.
        /// </summary>
        public string PMSUserCommunication { get; set; }
        public string PMSPasswordCommunication { get; set; }
        public string HotelCode { get; set; }
        /// <summary>
        /// Base address for both the cloud and the HTML5 clients; LoadNHData does not use it.
        /// </summary>
        public string UrlCloud { get; set; }
        /// <summary>
        /// Passed unchanged to the PMS calls: entity filters go to all three loaders, agency
        /// filters only to the cloud and HTML5 ones.
        /// </summary>
        public Dictionary<EEntityFilterType, List<string>> EntityFilters { get; set; }
        public Dictionary<EAgencyFilterType, List<string>> AgencyFilters { get; set; }

        public bool GetChannelData { get; set; } //Channel Entidades y Agencias
        /// <summary>
        /// Set to 0 in the constructor; no code here changes it.
        /// </summary>
        public int GettingChannelDataStatus { get; set; }

        /// <summary>
        /// Typed as IEnumerable but created as List&lt;DropDownElement&gt;. The loaders cast
        /// RoomTypeList, EntityList, PriceRateList and PackageList back to that type to append, so
        /// assigning any other collection to them makes a later load throw InvalidCastException.
        /// </summary>
        public IEnumerable EntityList { get; set; }
        public IEnumerable AgencyList { get; set; }
        /// <summary>
        /// No loader here fills this list or the ones after it, so they stay empty unless a
        /// subclass or caller fills them.
        /// </summary>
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
        /// Guards the whole body of LoadNHData; it starts true and no code here changes it.
        /// </summary>
        private bool _updateWSAlmeVoData = true;

        /// <summary>
        /// Each list starts as an empty List&lt;DropDownElement&gt; and each filter as an empty
        /// dictionary, so loaders can append and callers can read without null checks.
        /// </summary>
        public PMSExportRequestsGetData()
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

            GettingChannelDataStatus = 0;
        }

        protected override string SerializeObject(object requestObj, EPostType postType)
        {
            return null;
        }

        protected override object DeserializeObject(string responseObj, EPostType postType)
        {
            return null;
        }

        /// <summary>
        /// Passes only if the response passes Assert and HotelsSuccessfully holds at least one
        /// hotel. Otherwise it throws ServicesException with the first HotelsError code and
        /// message, or with -1 and "Generic Exception" when no error is listed either.
        /// </summary>
        protected void AssertHotel(DralaTec.ResponseHotelsCompleteData response)
        {
            Assert(response);
            if (response.HotelsSuccessfully == null || response.HotelsSuccessfully.Length < 1)
            {
                if (response.HotelsError == null || response.HotelsError.Length < 1)
                    throw new ExternalChannelsCommon.ServicesException(-1, "Generic Exception");
                else
                    throw new ExternalChannelsCommon.ServicesException(response.HotelsError[0].ErrorCode, response.HotelsError[0].Error);
            }
        }
        /// <summary>
        /// A null response throws ArgumentNullException, and any StatusCode other than 0 throws
        /// ServicesException carrying that code and the status message; StatusCode 0 passes.
        /// </summary>
        protected void Assert(DralaTec.WSResponseBase response)
        {
            if (response == null)
                throw new ArgumentNullException("No answer from the webservice");
            if (response.StatusCode != 0)
                throw new ExternalChannelsCommon.ServicesException(response.StatusCode, response.StatusMessage);
        }


        /// <summary>
        /// Makes one GetPMSData call for four kinds of data and appends each kind to its list,
        /// mapping code to Key and description to Value.
        /// </summary>
        protected void LoadNHData()
        {
            if (_updateWSAlmeVoData)
            {
                var ws = WSAlmeVoUtils.GetAlmeVoService();

                Dictionary<EWSDataType, IEnumerable> htngsrvdata = null;

                //Room Types, Entities, Price Rates 
                htngsrvdata = WSAlmeVoUtils.GetPMSData(this.PMSUserCommunication, this.PMSPasswordCommunication, HotelCode, false, this.EntityFilters,
                    new EWSDataType[] { EWSDataType.RoomTypes, EWSDataType.Entities, EWSDataType.PriceRates, EWSDataType.Packages });

                // Each kind is checked both for presence and for null, so a kind that is absent
                // from the result leaves its list as it was.
                if (htngsrvdata.ContainsKey(EWSDataType.RoomTypes) && htngsrvdata[EWSDataType.RoomTypes] != null)
                {
                    // The foreach casts every element to the DTO type of its kind; an element of
                    // any other type throws InvalidCastException.
                    foreach (DralaTec.DtoRoomType roomType in htngsrvdata[EWSDataType.RoomTypes])
                        ((List<DropDownElement>)RoomTypeList).Add(new DropDownElement { Key = roomType.RoomTypeCode, Value = roomType.RoomTypeDescription });
                }
                if (htngsrvdata.ContainsKey(EWSDataType.Entities) && htngsrvdata[EWSDataType.Entities] != null)
                {
                    foreach (DralaTec.ResponseEntity entity in htngsrvdata[EWSDataType.Entities])
                        ((List<DropDownElement>)EntityList).Add(new DropDownElement { Key = entity.EntityCode, Value = entity.EntityDescription });
                }
                if (htngsrvdata.ContainsKey(EWSDataType.PriceRates) && htngsrvdata[EWSDataType.PriceRates] != null)
                {
                    foreach (DralaTec.DtoPriceRate priceRate in htngsrvdata[EWSDataType.PriceRates])
                        ((List<DropDownElement>)PriceRateList).Add(new DropDownElement { Key = priceRate.PriceRateCode, Value = priceRate.PriceRateDescription });
                }

                if (htngsrvdata.ContainsKey(EWSDataType.Packages) && htngsrvdata[EWSDataType.Packages] != null)
                {
                    foreach (DralaTec.DtoPackage package in htngsrvdata[EWSDataType.Packages])
                        ((List<DropDownElement>)PackageList).Add(new DropDownElement { Key = package.PackageCode, Value = package.PackageDescription });
                }
            }
        }

        /// <summary>
        /// Cloud twin of LoadNHData: room types, entities and price rates from the cloud PMS
        /// nomenclatures (it has none for packages).
        /// </summary>
        protected void LoadCloudData()
        {
            // One call requests all three nomenclatures, using the cloud timeout and public key
            // from GeneralConfiguration.
            WSCloudSupport.WSAlmeVoCloud.NomenclatureResponse response = WSCloudSupport.Cloud.GetCloudData(UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey,
                this.PMSUserCommunication, this.PMSPasswordCommunication, HotelCode, this.EntityFilters, this.AgencyFilters,
                WSCloudSupport.WSAlmeVoCloud.NomenclatureID.RoomTypes, WSCloudSupport.WSAlmeVoCloud.NomenclatureID.Entities, WSCloudSupport.WSAlmeVoCloud.NomenclatureID.PriceRate);

            // A null response or a null Nomenclatures collection adds nothing, and nomenclatures
            // whose Items are null are skipped instead of failing.
            if (response != null && response.Nomenclatures != null)
                foreach (WSCloudSupport.WSAlmeVoCloud.KeyValueIDCollectionResponseOfNomenclatureID nomenclature in response.Nomenclatures.Where(x => x.Items != null))
                    AddPMSNomenclature(nomenclature.ID.ToString(), nomenclature.Items.Select(x => new DropDownElement { Key = x.Key, Value = x.Value }));
        }

        /// <summary>
        /// HTML5 twin of LoadCloudData, through the HTML5 PMS client.
        /// </summary>
        protected void LoadHTML5Data()
        {
            // A new client is built on every call from the same address, credentials and hotel
            // code.
            WSHTML5Support.HTML5 html5 = new WSHTML5Support.HTML5(UrlCloud, this.PMSUserCommunication, this.PMSPasswordCommunication, HotelCode);
            WSHTML5Support.Models.NomenclatureResponse response = html5.GetPMSData(this.EntityFilters, this.AgencyFilters,
                WSHTML5Support.Models.NomenclatureID.RoomTypes, WSHTML5Support.Models.NomenclatureID.Entities, WSHTML5Support.Models.NomenclatureID.PriceRate);

            // Null handling here is the same as in the cloud loader.
            if (response != null && response.Nomenclatures != null)
                foreach (WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID nomenclature in response.Nomenclatures.Where(x => x.Items != null))
                    AddPMSNomenclature(nomenclature.ID.ToString(), nomenclature.Items.Select(x => new DropDownElement { Key = x.Key, Value = x.Value }));
        }

        /// <summary>
        /// Appends the items of one nomenclature (named as in both PMS enumerations) to its list;
        /// other nomenclatures are ignored.
        /// </summary>
        private void AddPMSNomenclature(string nomenclature, IEnumerable<DropDownElement> items)
        {
            IEnumerable list = null;
            // The name is the ToString of the enum ID. For example, ID PriceRate gives
            // "PriceRate", which selects PriceRateList. Any name not matched by a case leaves list
            // null.
            switch (nomenclature)
            {
                case "RoomTypes": list = RoomTypeList; break;
                case "Entities": list = EntityList; break;
                case "PriceRate": list = PriceRateList; break;
            }
            if (list != null)
                ((List<DropDownElement>)list).AddRange(items);
        }

        //virtual para que lo puedan sobreobjetar los hijos
        public virtual void LoadPMSData()
        {
            //NH DATA
            LoadNHData();
        }

        public virtual void LoadChannelData()
        {
        }

        /// <summary>
        /// PMS data loads before channel data, so an override of LoadChannelData runs with the PMS
        /// lists already filled.
        /// </summary>
        public virtual void LoadData()
        {

            LoadPMSData();
            LoadChannelData();
        }

    }


    /// <summary>
    /// Turns off channel data through GetChannelData = false and otherwise keeps the base loading
    /// through LoadNHData.
    /// </summary>
    public class PMSExportRequestsGenericGetData : PMSExportRequestsGetData
    {
        public PMSExportRequestsGenericGetData()
            : base()
        {
            // Only this flag is set here; LoadChannelData stays the empty base method.
            this.GetChannelData = false;
        }
    }


    /// <summary>
    /// Keeps GetChannelData = false from the generic class and replaces only the PMS source, which
    /// becomes the cloud nomenclature service.
    /// </summary>
    public class PMSExportRequestsGenericGetDataCloud : PMSExportRequestsGenericGetData
    {
        public PMSExportRequestsGenericGetDataCloud()
            : base()
        {
        }

        /// <summary>
        /// Replaces LoadNHData entirely, so packages are not loaded and PackageList stays empty.
        /// </summary>
        public override void LoadPMSData()
        {

            //NH DATA
            LoadCloudData();

        }

    }


    /// <summary>
    /// Keeps GetChannelData = false from the generic class and replaces only the PMS source, which
    /// becomes the HTML5 client.
    /// </summary>
    public class PMSExportRequestsGenericGetDataHTML5 : PMSExportRequestsGenericGetData
    {
        public PMSExportRequestsGenericGetDataHTML5()
            : base()
        {
        }

        /// <summary>
        /// Replaces LoadNHData entirely, so packages are not loaded and PackageList stays empty.
        /// </summary>
        public override void LoadPMSData()
        {

            //NH DATA
            LoadHTML5Data();
        }

    }


}
