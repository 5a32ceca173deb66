/*
 * Builds the two drop-down lists used to map origins between a PMS and a sales channel.
 * PMSMarketOriginsList receives the hotel's market origins from one of three PMS back ends, and
 * ChannelOriginList receives channel-side sources, market origins, room types or rates.
 * SourcesGetData holds the connection settings and the shared loaders. Each concrete class picks
 * the PMS back end by overriding LoadPMSData and the channel side by overriding LoadChannelData.
 * Channel subclasses ask the channel's import-classifiers object for live data, and otherwise fall
 * back to lists stored per channel type.
 */
using ExternalChannel.Business;
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using EChannelType = ExternalChannelsCommon.EChannelType;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WSCloudSupport;
using WSCloudSupport.WSAlmeVoCloud;
using EOriginMappingType = ExternalChannelsCommon.EOriginMappingType;
using WSHTML5Support;

namespace ExternalChannel.Business
{
    public abstract class SourcesGetData: MappingsGetData
    {
        #region Propiedades públicas
        /// <summary>
        /// When false, LoadNHData skips the WSAlmeVo call and leaves PMSMarketOriginsList
        /// untouched. It starts as true.
        /// </summary>
        protected bool UpdateWSAlmeVoData
        {
            get { return _updateWSAlmeVoData; }
            set { _updateWSAlmeVoData = value; }
        }
        private bool _updateWSAlmeVoData = true;

        /// <summary>
        /// Hex-encoded and joined with ChannelType and HotelCode to form the WSAlmeVo user name in
        /// LoadNHData.
        /// </summary>
        public Guid HotelChannelId { set; get; }
        public string PMSUserCommunication { set; get; }
        public string PMSPasswordCommunication { set; get; }
        public string ChannelUserCommunication { set; get; }
        public string ChannelPassCommunication { set; get; }
        public string HotelCode { set; get; }
        public string ChannelHotelCode { set; get; }
        public string UrlCloud { set; get; }
        public EChannelType ChannelType { set; get; }
        public string ChannelEndPoint { set; get; }
        public string ChannelKey { set; get; }
        public Dictionary<EUrlType, string> SpecificUrls { set; get; }
        public ChannelConfigurationDefault DefaultConfigurations { set; get; }
        public int? Timeout { set; get; }
        public int? GetServicesTimeout { set; get; }
        public EOriginMappingType OriginMappingType { set; get; }
        public bool IsPush { get; set; }
        public EParityRateChannelType ParityRateChannelType { get; set; }
        
        /// <summary>
        /// Filled by SourcesGetDataByChannelType.LoadChannelData for ChannelOrigin mappings. The
        /// base LoadChannelData reads it and skips it while it is null.
        /// </summary>
        protected List<GenericChannelSource> sourceList = null;
        /// <summary>
        /// Filled by SourcesGetDataByChannelType.LoadChannelData for ChannelMarketOrigin mappings,
        /// and likewise skipped while null.
        /// </summary>
        protected List<GenericChannelMarketOrigin> marketOriginList = null;
        #endregion

        /// <summary>
        /// Both lists start as empty List&lt;DropDownElement&gt;. The loaders below cast to that
        /// type and append, so assigning any other IEnumerable type before they run makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public SourcesGetData()
        {
            PMSMarketOriginsList = new List<DropDownElement>();
            ChannelOriginList = new List<DropDownElement>();
        }

        /// <summary>
        /// Typed as IEnumerable so channel subclasses can assign the lists an importer returns
        /// instead of appending to them.
        /// </summary>
        public IEnumerable PMSMarketOriginsList { set; get; }
        public IEnumerable ChannelOriginList { set; get; }

        /// <summary>
        /// Appends the hotel's market origins from the WSAlmeVo service as code/description pairs.
        /// </summary>
        protected override void LoadNHData()
        {
            if (_updateWSAlmeVoData)
            {
                WSAlmeVoSrv service = WSAlmeVoUtils.GetAlmeVoService();
                // The same string is passed as both user and password. For example, channel type
                // AvailPro and hotel code H01 give AvailProH01 followed by the hex text of
                // HotelChannelId.
                string user = ChannelType.ToString() + HotelCode + GalreNex.GuidExt.ToHex(HotelChannelId);

                ResponseHotelsCompleteData rhcd = WSAlmeVoUtils.GetCompleteData(service, user, user, HotelCode, new EWSDataType[] { EWSDataType.MarketOrigins });
                // Called before HotelsSuccessfully[0] is read; only the first successful hotel in
                // the response is used.
                AssertHotel(rhcd);

                // A null origin list adds nothing instead of failing the loop.
                if (rhcd.HotelsSuccessfully[0].MarketOriginsList != null)
                    foreach (DtoMarketOrigin dmo in rhcd.HotelsSuccessfully[0].MarketOriginsList)
                        ((List<DropDownElement>)this.PMSMarketOriginsList).Add(new DropDownElement() { Key = dmo.MarketOriginCode, Value = dmo.MarketOriginDescription });
            }
        }

        /// <summary>
        /// Requests only the MarketOrigins nomenclature from the cloud PMS, with no entity or
        /// agency filters, and appends every key/value item.
        /// </summary>
        protected override void LoadCloudData()
        {
            NomenclatureResponse nomenclatureResponse = Cloud.GetCloudData(UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey, PMSUserCommunication, PMSPasswordCommunication, HotelCode, 
                                                                           entityFilters: null, agencyFilters: null, data: NomenclatureID.MarketOrigins); ;
            // The response is filtered again by ID, so any other nomenclature it carries is
            // ignored. If several MarketOrigins collections come back, all of them are appended.
            foreach (KeyValueIDCollectionResponseOfNomenclatureID kvidc in nomenclatureResponse.Nomenclatures.Where(x => x.ID == NomenclatureID.MarketOrigins))
            {
                foreach (KeyValueResponseOfNomenclatureID item in kvidc.Items)
                {
                    ((List<DropDownElement>)this.PMSMarketOriginsList).Add(new DropDownElement() { Key=item.Key, Value=item.Value });
                }
            }
        }

        /// <summary>
        /// Same flow as LoadCloudData, but through the HTML5 client and its own model types.
        /// </summary>
        protected override void LoadHTML5Data()
        {
            HTML5 html5 = new HTML5(UrlCloud, PMSUserCommunication, PMSPasswordCommunication, HotelCode);
            WSHTML5Support.Models.NomenclatureResponse nomenclatureResponse = html5.GetPMSData(filteredEntities: null, agencyFilters: null, getData: WSHTML5Support.Models.NomenclatureID.MarketOrigins);
            foreach (WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID kvidc in nomenclatureResponse.Nomenclatures.Where(x => x.ID == WSHTML5Support.Models.NomenclatureID.MarketOrigins))
            {
                foreach (WSHTML5Support.Models.KeyValueResponseOfNomenclatureID item in kvidc.Items)
                {
                    ((List<DropDownElement>)this.PMSMarketOriginsList).Add(new DropDownElement() { Key = item.Key, Value = item.Value });
                }
            }
        }

        /// <summary>
        /// Turns the stored sources or market origins into entries, chosen by OriginMappingType.
        /// Any other mapping type, or a null list, adds nothing, and entries are appended to what
        /// the list already holds.
        /// </summary>
        public override void LoadChannelData()
        {
            if (OriginMappingType == EOriginMappingType.ChannelOrigin && sourceList != null)
            {
                foreach (GenericChannelSource gcs in sourceList)
                    ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement() { Key = gcs.SourceCode, Value = gcs.SourceDescription });
            }

            if (OriginMappingType == EOriginMappingType.ChannelMarketOrigin && marketOriginList != null)
            {
                foreach (GenericChannelMarketOrigin gcmo in marketOriginList)
                    ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement() { Key = gcmo.MarketOriginCode, Value = gcmo.MarketOriginDescription });
            }
        }
    }

    /// <summary>
    /// Declares no members, so both the PMS and channel loading come from the inherited
    /// implementations.
    /// </summary>
    public class SourcesGetDataGenericGetData : SourcesGetData
    {
    }
    /// <summary>
    /// Generic variant that reads PMS market origins from the cloud PMS.
    /// </summary>
    public class SourcesGetDataGenericGetDataCloud : SourcesGetDataGenericGetData
    {
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    /// <summary>
    /// Loads the stored list for ChannelType first, then lets the base method turn it into
    /// drop-down entries.
    /// </summary>
    public class SourcesGetDataByChannelType : SourcesGetData
    {
        public override void LoadChannelData()
        {
            // The list must be assigned before base.LoadChannelData runs, because that method only
            // reads sourceList or marketOriginList. Other mapping types leave both fields as they
            // are.
            if (OriginMappingType == EOriginMappingType.ChannelOrigin)
                sourceList = GenericChannelSource.GetAllByChannelType(ChannelType);
            else if (OriginMappingType == EOriginMappingType.ChannelMarketOrigin)
                marketOriginList = GenericChannelMarketOrigin.GetAllByChannelType(ChannelType);

            base.LoadChannelData();
        }
    }
    /// <summary>
    /// Channel-type lookup paired with cloud PMS market origins.
    /// </summary>
    public class SourcesGetDataByChannelTypeCloud : SourcesGetDataByChannelType
    {
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
    /// <summary>
    /// Channel-type lookup paired with HTML5 PMS market origins.
    /// </summary>
    public class SourcesGetDataByChannelTypeHTML5 : SourcesGetDataByChannelType
    {
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }

    #region Availpro
    /// <summary>
    /// For AvailPro, sources, room types and rates come live from the channel. Other mapping types
    /// use the stored channel-type lists.
    /// </summary>
    public class SourcesAvailProGetData : SourcesGetDataByChannelType
    {
        public override void LoadChannelData()
        {
            if (OriginMappingType == EOriginMappingType.ChannelOrigin || OriginMappingType == EOriginMappingType.ChannelRoomType
                                                               || OriginMappingType == EOriginMappingType.ChannelRate)
            {
                // One importer serves all three live mapping types. It carries the channel
                // credentials, endpoint, specific URLs and timeout.
                CHN_AvailProImportClassifiers importer = new CHN_AvailProImportClassifiers(DefaultConfigurations, ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, Timeout);
                if (OriginMappingType == EOriginMappingType.ChannelOrigin)
                {
                    // If the retrieval returns false, nothing is added and no origins are saved.
                    if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelSourcesRQ))
                    {
                        List<ChannelOrigin> lstChannelOrigin = new List<ChannelOrigin>();
                        foreach (DropDownElement dde in importer.ChannelOriginList)
                        {
                            // Each source becomes both a stored ChannelOrigin and a drop-down
                            // entry labelled with its code. For example, key WEB with value
                            // Website gives the label Website (WEB).
                            lstChannelOrigin.Add(new ChannelOrigin() { ChannelType = EChannelType.AvailPro, ChannelOriginCode = dde.Key.ToString(), ChannelOriginName = dde.Value + " (" + dde.Key.ToString() + ")" });
                            ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement() { Key = dde.Key.ToString(), Value = dde.Value + " (" + dde.Key.ToString() + ")" });
                        }
                        CWNHHotelChannelSubChannels criterias = new CWNHHotelChannelSubChannels();
                        // The retrieved AvailPro origins are persisted only after the whole list
                        // is built.
                        criterias.SaveChannelOrigins(lstChannelOrigin);
                    }
                }

                if (OriginMappingType == EOriginMappingType.ChannelRoomType)
                {
                    if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    {
                        // Replaces ChannelOriginList with the importer's room type list instead of
                        // appending, so the constructor's list is dropped.
                        ChannelOriginList = importer.ChannelRoomTypeList;
                    }
                }
                else if (OriginMappingType == EOriginMappingType.ChannelRate)
                {
                    if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    {
                        List<DropDownElement> lstChannelOrigin = new List<DropDownElement>();
                        // The cast requires ChannelPriceRateList to be a List<DropDownChild>.
                        // Entries are reduced with DropDownChildEqualComparer.ByKey, and each one
                        // kept is copied to a DropDownElement holding only its key and value.
                        foreach (DropDownElement dde in ((List<DropDownChild>)importer.ChannelPriceRateList).Distinct(DropDownChildEqualComparer.ByKey))
                        {
                            lstChannelOrigin.Add(new DropDownElement() { Key = dde.Key, Value = dde.Value });
                        }
                        // A new list is assigned, so anything already in ChannelOriginList is
                        // discarded.
                        ChannelOriginList = lstChannelOrigin;
                    }
                }
            }
            else
                base.LoadChannelData();
        }
    }
    /// <summary>
    /// AvailPro channel data with cloud PMS market origins.
    /// </summary>
    public class SourcesAvailProGetDataCloud : SourcesAvailProGetData
    {
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
    /// <summary>
    /// AvailPro channel data with HTML5 PMS market origins.
    /// </summary>
    public class SourcesAvailProGetDataHTML5 : SourcesAvailProGetData
    {
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
    #endregion

    #region BookAssist
    /// <summary>
    /// BookAssist reads room types and rates live from the channel; other mapping types use the
    /// stored lists. Its importer is the only one here that also takes ChannelKey.
    /// </summary>
    public class SourcesBookAssistGetData : SourcesGetDataByChannelType
    {
        public override void LoadChannelData()
        {
            if (OriginMappingType == EOriginMappingType.ChannelRoomType)
            {
                CHN_BookAssistImportClassifiers importer = new CHN_BookAssistImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, ChannelKey, SpecificUrls, DefaultConfigurations, Timeout);
                // On a false retrieval, ChannelOriginList keeps its previous contents.
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelOriginList = importer.ChannelRoomTypeList;
            }
            else if (OriginMappingType == EOriginMappingType.ChannelRate)
            {
                CHN_BookAssistImportClassifiers importer = new CHN_BookAssistImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, ChannelKey, SpecificUrls, DefaultConfigurations, Timeout);
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> lstChannelOrigin = new List<DropDownElement>();
                    // Rates are reduced with the ByKey comparer and copied to plain key/value
                    // entries before they replace the list.
                    foreach (DropDownElement dde in ((List<DropDownChild>)importer.ChannelPriceRateList).Distinct(DropDownChildEqualComparer.ByKey))
                    {
                        lstChannelOrigin.Add(new DropDownElement() { Key = dde.Key, Value = dde.Value });
                    }
                    ChannelOriginList = lstChannelOrigin;
                }
            }
            else
                base.LoadChannelData();
        }
    }
    public class SourcesBookAssistGetDataCloud : SourcesBookAssistGetData
    {
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
    public class SourcesBookAssistGetDataHTML5 : SourcesBookAssistGetData
    {
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
    #endregion

    #region Booking
    /// <summary>
    /// Booking follows the BookAssist pattern, with an importer built from credentials, hotel code,
    /// endpoint, URLs, defaults and timeout.
    /// </summary>
    public class SourcesBookingGetData : SourcesGetDataByChannelType
    {
        public override void LoadChannelData()
        {
            if (OriginMappingType == EOriginMappingType.ChannelRoomType)
            {
                CHN_BookingImportClassifiers importer = new CHN_BookingImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout);
                // Room types replace ChannelOriginList only when the retrieval succeeds.
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelOriginList = importer.ChannelRoomTypeList;
            }
            else if (OriginMappingType == EOriginMappingType.ChannelRate)
            {
                CHN_BookingImportClassifiers importer = new CHN_BookingImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout);
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> lstChannelOrigin = new List<DropDownElement>();
                    // Rate entries are reduced with the ByKey comparer, then copied to key/value
                    // entries that replace the list.
                    foreach (DropDownElement dde in ((List<DropDownChild>)importer.ChannelPriceRateList).Distinct(DropDownChildEqualComparer.ByKey))
                    {
                        lstChannelOrigin.Add(new DropDownElement() { Key = dde.Key, Value = dde.Value });
                    }
                    ChannelOriginList = lstChannelOrigin;
                }
            }
            else
                base.LoadChannelData();
        }
    }
    public class SourcesBookingGetDataCloud : SourcesBookingGetData
    {
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
    public class SourcesBookingGetDataHTML5 : SourcesBookingGetData
    {
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
    #endregion

    #region Cubilis
    /// <summary>
    /// Cubilis works like Booking, but its importer also receives GetServicesTimeout alongside
    /// Timeout.
    /// </summary>
    public class SourcesCubilisGetData : SourcesGetDataByChannelType
    {
        public override void LoadChannelData()
        {
            if (OriginMappingType == EOriginMappingType.ChannelRoomType)
            {
                CHN_CubilisImportClassifiers importer = new CHN_CubilisImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout,GetServicesTimeout);
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelOriginList = importer.ChannelRoomTypeList;
            }
            else if (OriginMappingType == EOriginMappingType.ChannelRate)
            {
                CHN_CubilisImportClassifiers importer = new CHN_CubilisImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout,GetServicesTimeout);
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> lstChannelOrigin = new List<DropDownElement>();
                    // Reduced rates become the new ChannelOriginList only after a successful
                    // retrieval.
                    foreach (DropDownElement dde in ((List<DropDownChild>)importer.ChannelPriceRateList).Distinct(DropDownChildEqualComparer.ByKey))
                    {
                        lstChannelOrigin.Add(new DropDownElement() { Key = dde.Key, Value = dde.Value });
                    }
                    ChannelOriginList = lstChannelOrigin;
                }
            }
            else
                base.LoadChannelData();
        }
    }
    public class SourcesCubilisGetDataCloud : SourcesCubilisGetData
    {
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
    public class SourcesCubilisGetDataHTML5 : SourcesCubilisGetData
    {
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
    #endregion

    #region Expedia
    /// <summary>
    /// Expedia takes room types and rates from its importer. Channel origins and market origins
    /// fall back to the stored lists.
    /// </summary>
    public class SourcesExpediaGetData : SourcesGetDataByChannelType
    {
        public override void LoadChannelData()
        {
            if (OriginMappingType == EOriginMappingType.ChannelRoomType)
            {
                CHN_ExpediaImportClassifiers importer = new CHN_ExpediaImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout);
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelOriginList = importer.ChannelRoomTypeList;
            }
            else if (OriginMappingType == EOriginMappingType.ChannelRate)
            {
                CHN_ExpediaImportClassifiers importer = new CHN_ExpediaImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout);
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> lstChannelOrigin = new List<DropDownElement>();
                    // Rates are reduced with the ByKey comparer and copied before they replace
                    // ChannelOriginList.
                    foreach (DropDownElement dde in ((List<DropDownChild>)importer.ChannelPriceRateList).Distinct(DropDownChildEqualComparer.ByKey))
                    {
                        lstChannelOrigin.Add(new DropDownElement() { Key = dde.Key, Value = dde.Value });
                    }
                    ChannelOriginList = lstChannelOrigin;
                }
            }
            else
                base.LoadChannelData();
        }
    }
    public class SourcesExpediaGetDataCloud : SourcesExpediaGetData
    {
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
    public class SourcesExpediaGetDataHTML5 : SourcesExpediaGetData
    {
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
    #endregion

    #region FastBooking
    /// <summary>
    /// FastBooking also needs an export type, which its importer receives for both room types and
    /// rates.
    /// </summary>
    public class SourcesFastBookingGetData : SourcesGetDataByChannelType
    {
        public EFastbookingExportType FastbookingExportType { get { return _fastbookingExportType; } set { _fastbookingExportType = value; } }
        /// <summary>
        /// Defaults to FBExportHotelDescription, but the only constructor overwrites it with the
        /// value passed in.
        /// </summary>
        public EFastbookingExportType _fastbookingExportType = EFastbookingExportType.FBExportHotelDescription;

        /// <summary>
        /// There is no parameterless constructor, so subclasses must pass the export type through,
        /// as the Cloud and HTML5 variants do.
        /// </summary>
        public SourcesFastBookingGetData(EFastbookingExportType fastbookingExportType)
        {
            FastbookingExportType = fastbookingExportType;
        }

        public override void LoadChannelData()
        {
            if (OriginMappingType == EOriginMappingType.ChannelRoomType)
            {
                CHN_FastbookingImportClassifiers importer = new CHN_FastbookingImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, FastbookingExportType, SpecificUrls, DefaultConfigurations, Timeout);
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelOriginList = importer.ChannelRoomTypeList;
            }
            else if (OriginMappingType == EOriginMappingType.ChannelRate)
            {
                CHN_FastbookingImportClassifiers importer = new CHN_FastbookingImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, FastbookingExportType, SpecificUrls, DefaultConfigurations, Timeout);
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> lstChannelOrigin = new List<DropDownElement>();
                    // Reduced rates are copied into a new list that replaces ChannelOriginList.
                    foreach (DropDownElement dde in ((List<DropDownChild>)importer.ChannelPriceRateList).Distinct(DropDownChildEqualComparer.ByKey))
                    {
                        lstChannelOrigin.Add(new DropDownElement() { Key = dde.Key, Value = dde.Value });
                    }
                    ChannelOriginList = lstChannelOrigin;
                }
            }
            else
                base.LoadChannelData();
        }
    }
    public class SourcesFastBookingGetDataCloud : SourcesFastBookingGetData
    {
        public SourcesFastBookingGetDataCloud(EFastbookingExportType fastbookingExportType) : base(fastbookingExportType) { }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
    public class SourcesFastBookingGetDataHTML5 : SourcesFastBookingGetData
    {
        public SourcesFastBookingGetDataHTML5(EFastbookingExportType fastbookingExportType) : base(fastbookingExportType) { }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
    #endregion

    #region Lantedor
    /// <summary>
    /// Lantedor reads room types and rates from its importer; other mapping types use the stored
    /// lists.
    /// </summary>
    public class SourcesLanteDorGetData : SourcesGetDataByChannelType
    {
        public override void LoadChannelData()
        {
            if (OriginMappingType == EOriginMappingType.ChannelRoomType)
            {
                CHN_LantedorImportClassifiers importer = new CHN_LantedorImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout);
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    ChannelOriginList = importer.ChannelRoomTypeList;
            }
            else if (OriginMappingType == EOriginMappingType.ChannelRate)
            {
                CHN_LantedorImportClassifiers importer = new CHN_LantedorImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout);
                if (importer.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    List<DropDownElement> lstChannelOrigin = new List<DropDownElement>();
                    // Rates are reduced with the ByKey comparer and copied to key/value entries; a
                    // failed retrieval leaves the list as it was.
                    foreach (DropDownElement dde in ((List<DropDownChild>)importer.ChannelPriceRateList).Distinct(DropDownChildEqualComparer.ByKey))
                    {
                        lstChannelOrigin.Add(new DropDownElement() { Key = dde.Key, Value = dde.Value });
                    }
                    ChannelOriginList = lstChannelOrigin;
                }
            }
            else
                base.LoadChannelData();
        }
    }
    /// <summary>
    /// Lantedor channel data with cloud PMS market origins.
    /// </summary>
    public class SourcesLanteDorGetDataCloud : SourcesLanteDorGetData
    {
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
    /// <summary>
    /// Lantedor channel data with HTML5 PMS market origins.
    /// </summary>
    public class SourcesLanteDorGetDataHTML5 : SourcesLanteDorGetData
    {
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
    #endregion
}
