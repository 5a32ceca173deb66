/*
 * Loads the drop-down lists used to map sub-channels, meaning origins and sub-origins, between a
 * hotel's PMS and an external channel. The abstract SubChannelsGetData fills the PMS lists:
 * specials, fixed taxes and general services from WSAlmeVo, or specials and extra services from
 * the Cloud or HTML5 nomenclature services. Subclasses pick the PMS source by overriding
 * LoadPMSData. Each subclass fills the channel lists in its LoadChannelData, either from the
 * generic source tables by channel type or live from AvailPro or Omnibees. Live origins are also
 * saved with SaveChannelOrigins. Every list starts empty in the constructor.
 */
namespace ExternalChannel.Business
{
    using ExternalChannel.Data;
    using ExternalChannel.DralaTec;
    using ExternalChannelsCommon;
    using EChannelType = ExternalChannelsCommon.EChannelType;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using GalreNex;

    using WSCloudSupport;
    using ExternalChannel;
    
    public abstract class SubChannelsGetData : MappingsGetData
    {
        /// <summary>
        /// Se utiliza para indicar si al actualizar los combos
        /// se debe cargar data del PMS o no.
        /// Util cuando se hace append
        /// de distintos canales para evitar volver a cargar el
        /// mismo combo de origenes más de 1 vez 
        /// </summary>
        protected bool UpdateWSAlmeVoData
        {
            get { return this._updateWSAlmeVoData; }
            set { this._updateWSAlmeVoData = value; }
        }

        public Guid HotelChannelId { get; set; }
        public string PMSUserCommunication { get; set; }
        public string PMSPasswordCommunication { get; set; }
        public string ChannelUserCommunication { get; set; }
        public string ChannelPassCommunication { get; set; }
        public string HotelCode { get; set; }
        public string ChannelHotelCode { get; set; }
        public string UrlCloud { get; set; }
        public EChannelType ChannelType { get; set; }
        public string ChannelEndPoint { get; set; }
        public string ChannelKey { get; set; }
        /// <summary>
        /// Passed to the Omnibees classifier together with the channel credentials.
        /// </summary>
        public bool IsPush { get; set; }
        public Dictionary<EUrlType, string> SpecificUrls { get; set; } // SE USA EN AVAILPROGET PARA CONSIGUIR URL DESDE HOTELDATAMAPPING
        public EParityRateChannelType ParityRateChannelType { get; set; } // TIPO PARA PARITYRATE

        /// <summary>
        /// Defaults to true, so LoadNHData calls WSAlmeVo unless a subclass switches it off through
        /// UpdateWSAlmeVoData.
        /// </summary>
        private bool _updateWSAlmeVoData = true;

        #region Constructors ============================================
        public SubChannelsGetData() : base() 
        {
            // The loaders cast these properties back to the concrete list types created here
            // before appending. ChannelSubOriginList is a List<DropDownChild> so each sub-origin
            // can carry its parent key. Assigning another collection type makes those casts throw
            // InvalidCastException.
            this.PMSServiceSupplementsList = new List<DropDownElement>();
            this.PMSFixedTaxesList = new List<DropDownElement>();
            this.PMSOtherServicesList = new List<DropDownElement>();
            this.PMSSpecialsList = new List<DropDownElement>();
            this.ChannelOriginList = new List<DropDownElement>();
            this.ChannelSubOriginList = new List<DropDownChild>();
        }
        #endregion

        #region Public properties ==================================================
        public IEnumerable PMSSpecialsList { get; set; }
        public IEnumerable PMSServiceSupplementsList { get; set; }
        public IEnumerable PMSFixedTaxesList { get; set; }
        public IEnumerable PMSOtherServicesList { get; set; }
        public IEnumerable ChannelOriginList { get; set; }
        public IEnumerable ChannelSubOriginList { get; set; }
        #endregion

        #region Protected Methods ====================================================
        protected override void LoadNHData()
        {
            // When the flag is false, none of the PMS lists are touched.
            if (this._updateWSAlmeVoData)
            {
                var wsAlmeVoService = WSAlmeVoUtils.GetAlmeVoService();
                // The cache key joins the channel type name, the hotel code and the hex form of
                // HotelChannelId, e.g. "Omnibees" + "H1" + that hex text. It is passed as both id
                // arguments.
                string cacheId = this.ChannelType.ToString() + this.HotelCode + this.HotelChannelId.ToHex();
                // Specials, fixed taxes and general services are fetched in one call, and
                // everything below reads only the first entry of HotelsSuccessfully.
                ResponseHotelsCompleteData result = WSAlmeVoUtils.GetCompleteData(wsAlmeVoService, cacheId, cacheId, this.HotelCode, EWSDataType.Specials, EWSDataType.FixedTax, EWSDataType.GeneralServices);
                AssertHotel(result);

                // Fixed taxes and general services are collected in local lists and then assigned,
                // replacing whatever PMSFixedTaxesList and PMSOtherServicesList held. Specials, by
                // contrast, are appended to the existing PMSSpecialsList.
                List<DropDownElement> fixedTaxesList = new List<DropDownElement>();
                List<DropDownElement> otherServiceElementList = new List<DropDownElement>();

                if(result.HotelsSuccessfully[0].SpecialsList != null)
                {
                    // SpecialCode is turned into text with ToString to serve as the key.
                    foreach (var item in result.HotelsSuccessfully[0].SpecialsList)
                        ((List<DropDownElement>)this.PMSSpecialsList).Add(new DropDownElement { Key = item.SpecialCode.ToString(), Value = item.SpecialDescription });
                }
                // A null or empty list leaves the local list empty, so the property is still
                // replaced, with an empty list.
                if (result.HotelsSuccessfully[0].FixedTaxesList != null && result.HotelsSuccessfully[0].FixedTaxesList.Any())
                {
                    foreach (var item in result.HotelsSuccessfully[0].FixedTaxesList)
                    {
                        fixedTaxesList.Add(new DropDownElement { Key = item.FixedTaxIdentifier, Value = item.FixedTaxDescription });
                    }
                }
                if (result.HotelsSuccessfully[0].GeneralServicesList != null && result.HotelsSuccessfully[0].GeneralServicesList.Any())
                {
                    foreach (var item in result.HotelsSuccessfully[0].GeneralServicesList)
                    {
                        otherServiceElementList.Add(new DropDownElement { Key = item.GeneralServiceIdentifier, Value = item.GeneralServiceDescription });
                    }
                }

                // Both lists are ordered with List<T>.Sort using DropDownElement's default
                // comparison; specials keep the order the service returned.
                fixedTaxesList.Sort();
                this.PMSFixedTaxesList = fixedTaxesList;

                otherServiceElementList.Sort();
                this.PMSOtherServicesList = otherServiceElementList;
            }
        }

        protected override void LoadCloudData()
        {
            // The Cloud path asks for Specials and ExtraService. ExtraService items go to
            // PMSServiceSupplementsList, which the WSAlmeVo path never fills, and on this path
            // fixed taxes and other services stay empty.
            var cloudResult = Cloud.GetCloudData(this.UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey,
                this.PMSUserCommunication, this.PMSPasswordCommunication, this.HotelCode, null, null, WSCloudSupport.WSAlmeVoCloud.NomenclatureID.Specials , WSCloudSupport.WSAlmeVoCloud.NomenclatureID.ExtraService);

            // Filtering by ID routes each nomenclature to its own list even though both arrive in
            // one response.
            foreach (var nomenclature in cloudResult.Nomenclatures.Where(x => x.ID == WSCloudSupport.WSAlmeVoCloud.NomenclatureID.Specials))
            {
                foreach (var item in nomenclature.Items)
                {
                    ((List<DropDownElement>)this.PMSSpecialsList).Add(new DropDownElement { Key = item.Key, Value = item.Value });
                }
            }

            foreach (var nomenclature in cloudResult.Nomenclatures.Where(x => x.ID == WSCloudSupport.WSAlmeVoCloud.NomenclatureID.ExtraService))
            {
                foreach (var item in nomenclature.Items)
                {
                    ((List<DropDownElement>)this.PMSServiceSupplementsList).Add(new DropDownElement { Key = item.Key, Value = item.Value });
                }
            }
        }

        protected override void LoadHTML5Data()
        {
            var html5 = new WSHTML5Support.HTML5(this.UrlCloud, PMSUserCommunication, PMSPasswordCommunication, HotelCode);
            // The HTML5 service is asked for the same two nomenclatures, which are split into the
            // same two lists as on the Cloud path.
            var result = html5.GetPMSData(null, null, WSHTML5Support.Models.NomenclatureID.Specials, WSHTML5Support.Models.NomenclatureID.ExtraService);

            foreach (var nomenclature in result.Nomenclatures.Where(x => x.ID == WSHTML5Support.Models.NomenclatureID.Specials))
            {
                foreach (var item in nomenclature.Items)
                {
                    ((List<DropDownElement>)this.PMSSpecialsList).Add(new DropDownElement { Key = item.Key, Value = item.Value });
                }
            }

            foreach (var nomenclature in result.Nomenclatures.Where(x => x.ID == WSHTML5Support.Models.NomenclatureID.ExtraService))
            {
                foreach (var item in nomenclature.Items)
                {
                    ((List<DropDownElement>)this.PMSServiceSupplementsList).Add(new DropDownElement { Key = item.Key, Value = item.Value });
                }
            }
        }
        #endregion
    }

    public class SubChannelsGetDataGenericGetData : SubChannelsGetData
    {
        public SubChannelsGetDataGenericGetData() : base() { }
    }

    public class SubChannelsGetDataGenericGetDataCloud : SubChannelsGetDataGenericGetData
    {
        public SubChannelsGetDataGenericGetDataCloud() : base() 
        {

        }

        #region Public Methods =======================================================
        /// <summary>
        /// Only the PMS source changes; this class declares no channel loading of its own.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

        #endregion
    }

    public class SubChannelsGetDataByChannelType : SubChannelsGetData
    {
        public SubChannelsGetDataByChannelType() : base() { }

        #region Public Methods =======================================================
        /// <summary>
        /// En este tipo de cargar datos, 
        /// los orígenes y suborígenes los tomaremos
        /// de la tabla NHGenericChannelSources
        /// </summary>
        public override void LoadChannelData()
        {
            // Origins come from GenericChannelSource for ChannelType, and a null result adds
            // nothing. Entries use SourceDescription as it is, without the " (code)" suffix the
            // live-channel loaders add.
            List<GenericChannelSource> channelSourceList = GenericChannelSource.GetAllByChannelType(ChannelType);  // SourceMappings
            if(channelSourceList != null)
            {
                foreach (GenericChannelSource room in channelSourceList)
                {
                    ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement { Key = room.SourceCode, Value = room.SourceDescription });
                }
            }

            // Each sub-origin becomes a DropDownChild whose ParentKey is its SourceCode, which
            // links it to the origin with that Key. For example, sub-source "B" under source "A"
            // gets ParentKey "A" and Key "B".
            List<GenericChannelSubSource> channelSubSourceList = GenericChannelSubSource.GetAllByChannelType(ChannelType);
            if (channelSubSourceList != null)
            {
                foreach (GenericChannelSubSource room in channelSubSourceList)
                {
                    ((List<DropDownChild>)this.ChannelSubOriginList).Add(new DropDownChild { ParentKey = room.SourceCode, Key = room.SubSourceCode, Value = room.SubSourceDescription });
                }
            }

        }
        #endregion
    }

    public class SubChannelsGetDataByChannelTypeCloud : SubChannelsGetDataByChannelType
    {
        public SubChannelsGetDataByChannelTypeCloud() : base()
        {

        }

        #region Public Methods =======================================================
        /// <summary>
        /// PMS data comes from the Cloud service; origins and sub-origins still come from the
        /// generic tables.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
        #endregion
    }

    public class SubChannelsGetDataByChannelTypeHTML5 : SubChannelsGetDataByChannelType
    {
        public SubChannelsGetDataByChannelTypeHTML5() : base()
        {

        }

        #region Public Methods =======================================================
        /// <summary>
        /// PMS data comes from the HTML5 service; origins and sub-origins still come from the
        /// generic tables.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }
        #endregion
    }


    #region AvailPro ####################################################

    /// <summary>
    /// Get the channel sub channels of this hotel 
    /// </summary>
    public class SubChannelsAvailProGetData : SubChannelsGetData
    {
        public SubChannelsAvailProGetData() : base()
        {

        }

        #region Public Methods =======================================================

        /// <summary>
        /// Load All channels data
        /// </summary>
        public override void LoadChannelData()
        {
            // ----------------------------------
            // OBTENER ORIGENES DIRECTAMENTE DEL CANAL
            // ----------------------------------
            var configuration = ChannelConfigurationDefault.GetConfigurationByChannelType(this.ChannelType);
            // The classifier takes the default configuration for the channel type, and its
            // TimeOutGetClassifiers is passed as the timeout for this request. SpecificUrls is
            // passed alongside the endpoint.
            CHN_AvailProImportClassifiers objclassifIER = new CHN_AvailProImportClassifiers(configuration, this.ChannelUserCommunication, 
                this.ChannelPassCommunication, this.ChannelHotelCode, this.ChannelEndPoint, 
                this.SpecificUrls, configuration.TimeOutGetClassifiers) ;
            // On success, origins are appended with the "Value (Key)" display name and the whole
            // batch is saved in one SaveChannelOrigins call. On failure, nothing is added or
            // saved. This loader never fills ChannelSubOriginList.
            if (objclassifIER.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelSourcesRQ))
            {
                List<ChannelOrigin> ChannelOriginsList = new List<ChannelOrigin>();
                foreach (DropDownElement element in objclassifIER.ChannelOriginList)
                {
                    ChannelOriginsList.Add(new ChannelOrigin() { ChannelType = EChannelType.Omnibees, ChannelOriginCode = element.Key.ToString(), ChannelOriginName = element.Value + " (" + element.Key.ToString() + ")" });
                    ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement() { Key = element.Key.ToString(), Value = element.Value + " (" + element.Key.ToString() + ")" });
                }
                CWNHHotelChannelSubChannels objSubChannels = new CWNHHotelChannelSubChannels();
                objSubChannels.SaveChannelOrigins(ChannelOriginsList);
            }
        }

        #endregion
    }

    public class SubChannelsAvailProGetDataCloud : SubChannelsAvailProGetData
    {
        public SubChannelsAvailProGetDataCloud() : base()
        {

        }

        #region Public Methods =======================================================
        /// <summary>
        /// Only the PMS source changes; origins are still fetched live from AvailPro.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
        #endregion
    }

    public class SubChannelsAvailProGetDataHTML5 : SubChannelsAvailProGetData
    {
        public SubChannelsAvailProGetDataHTML5() : base()
        {

        }

        #region Public Methods =======================================================
        /// <summary>
        /// Same as the Cloud variant, but PMS data comes from the HTML5 service.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }
        #endregion
    }
    #endregion

    #region Omnibees ####################################################

    /// <summary>
    /// Get the channel sub channels of this hotel 
    /// </summary>
    public class SubChannelsOmnibeesGetData : SubChannelsGetData
    {
        public SubChannelsOmnibeesGetData() : base() { }

        #region Public Methods =======================================================
        /// <summary>
        /// Origins come from two places, appended in order: first the live Omnibees response, if
        /// retrieval succeeds, then the generic table rows. Only the live ones are saved. A code
        /// present in both appears twice, once as "Value (Key)" and once with the table
        /// description. ChannelSubOriginList is not filled.
        /// </summary>
        public override void LoadChannelData()
        {
            // ----------------------------------
            // OBTENER ORIGENES DIRECTAMENTE DEL CANAL
            // ----------------------------------
            CHN_OmnibeesImportClassifiers1 objclassifIER = new CHN_OmnibeesImportClassifiers1(this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode, this.ChannelEndPoint, this.IsPush);
            // When this returns false, the table rows below are still added, so the list may hold
            // only table origins.
            if (objclassifIER.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelSourcesRQ))
            {
                List<ChannelOrigin> ChannelOriginsList = new List<ChannelOrigin>();
                foreach (DropDownElement element in objclassifIER.ChannelOriginList)
                {
                    ChannelOriginsList.Add(new ChannelOrigin() { ChannelType = EChannelType.Omnibees, ChannelOriginCode = element.Key.ToString(), ChannelOriginName = element.Value + " (" + element.Key.ToString() + ")" });
                    ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement() { Key = element.Key.ToString(), Value = element.Value + " (" + element.Key.ToString() + ")" });
                }
                CWNHHotelChannelSubChannels objSubChannels = new CWNHHotelChannelSubChannels();
                objSubChannels.SaveChannelOrigins(ChannelOriginsList);
            }

            // ----------------------------------
            // OBTENER ORIGENES DE LA TABLA
            // ----------------------------------
            List<GenericChannelSource> channelSourceList = GenericChannelSource.GetAllByChannelType(ChannelType);  // SourceMappings
            // Table rows are appended whatever the live call returned, and a null result adds
            // nothing.
            if (channelSourceList != null)
            {
                foreach (GenericChannelSource room in channelSourceList)
                {
                    ((List<DropDownElement>)this.ChannelOriginList).Add(new DropDownElement { Key = room.SourceCode, Value = room.SourceDescription });
                }
            }
        }
        #endregion
    }

    public class SubChannelsOmnibeesGetDataCloud : SubChannelsOmnibeesGetData
    {
        public SubChannelsOmnibeesGetDataCloud() : base()
        {

        }

        #region Public Methods =======================================================
        /// <summary>
        /// PMS data comes from the Cloud service; the live-plus-table origin loading is unchanged.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
        #endregion
    }
    #endregion
}
