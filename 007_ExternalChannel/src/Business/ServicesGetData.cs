/*
 * Base for the service-mapping loaders: it holds connection settings and three drop-down lists,
 * fills the hotel-side section and service lists from one of three sources, and fills the
 * channel-side list from servicesList. LoadNHData reads sections from the WSAlmeVo service, while
 * LoadCloudData and LoadHTML5Data read the same shape of data from a nomenclature response;
 * subclasses choose one by overriding LoadPMSData. Services are kept in one flat list linked to
 * their section through ParentKey.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.DralaTec;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using EChannelType = ExternalChannelsCommon.EChannelType;
using WSCloudSupport;
using WSCloudSupport.WSAlmeVoCloud;
using WSHTML5Support;
using WSHTML5Support.Models;
using GalreNex;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Carga de datos para mapear un servicio
    /// </summary>
    public abstract class ServicesGetData : MappingsGetData
    {
        /// <summary>
        /// Defaults to true; when false, LoadNHData adds nothing and both hotel-side lists stay
        /// empty.
        /// </summary>
        private bool _updateWSAlmeVoData = true;
        /// <summary>
        /// Determina si los datos del Hotel de WSAlmeVo deben ser actualizados
        /// </summary>
        protected bool UpdateWSAlmeVoData
        {
            get { return _updateWSAlmeVoData; }
            set { _updateWSAlmeVoData = value; }
        }

        /// <summary>
        /// Set by the caller before loading: HotelCode and the PMS credentials feed the hotel-side
        /// loaders, the Channel values and URLs go to subclass importers, and HotelChannelId is
        /// used here only in the WSAlmeVo ticket.
        /// </summary>
        public Guid HotelChannelId { get; set; }
        public String PMSUserCommunication { get; set; }
        public String PMSPasswordCommunication { get; set; }
        public String ChannelUserCommunication { get; set; }
        public String ChannelPassCommunication { get; set; }
        public String HotelCode { get; set; }
        public String ChannelHotelCode { get; set; }
        public String UrlCloud { get; set; }
        public EChannelType ChannelType { get; set; }
        public String ChannelEndPoint { get; set; }
        public String ChannelKey { get; set; }
        public Dictionary<EUrlType, String> SpecificUrls { get; set; }
        public ChannelConfigurationDefault DefaultConfigurations { get; set; }

        /// <summary>
        /// Both timeouts are nullable and only handed on to subclass importers; nothing in this
        /// class reads them.
        /// </summary>
        public int? Timeout { get; set; }
        public int? GetServicesTimeout { get; set; }
        /// <summary>
        /// Stays null unless a subclass sets it, in which case LoadChannelData turns each entry
        /// into a drop-down element.
        /// </summary>
        protected List<GenericChannelService> servicesList = null;

        public ServicesGetData()
        {
            // The lists are created as concrete List types because the loaders cast them back with
            // as before adding; every loader appends, so calling one twice duplicates entries.
            this.PMSSectionsList = new List<DropDownElement>();
            this.PMSServicesBySectionList = new List<DropDownChild>();
            this.ChannelServicesList = new List<DropDownElement>();
        }

        public IEnumerable PMSSectionsList { get; set; }
        public IEnumerable PMSServicesBySectionList { get; set; }
        public IEnumerable ChannelServicesList { get; set; }

        protected override void LoadNHData()
        {
            if (_updateWSAlmeVoData)
            {
                WSAlmeVoSrv oWSAlmeVoSrv = WSAlmeVoUtils.GetAlmeVoService();
                // The ticket joins the channel type name, the hotel code and the hex form of
                // HotelChannelId with no separators, and is passed as both ticket arguments; only
                // sections are requested.
                string eTicket = ChannelType.ToString() + HotelCode + GuidExt.ToHex(HotelChannelId);
                ResponseHotelsCompleteData oResponseHotelsCompleteData = WSAlmeVoUtils.GetCompleteData(oWSAlmeVoSrv, eTicket, eTicket, HotelCode, new EWSDataType[] { EWSDataType.Sections });
                this.AssertHotel(oResponseHotelsCompleteData);

                // Only the first successful hotel is read, after the response has gone through
                // AssertHotel. A section is listed even when its Services is null; it then has no
                // child services.
                if (oResponseHotelsCompleteData.HotelsSuccessfully[0].SectionsList != null)
                {
                    foreach (DtoSection dtoSection in oResponseHotelsCompleteData.HotelsSuccessfully[0].SectionsList)
                    {
                        (this.PMSSectionsList as List<DropDownElement>).Add(new DropDownElement { Key = dtoSection.SectionCode, Value = dtoSection.SectionDescription });

                        if (dtoSection.Services != null)
                        {
                            foreach (DtoService oDtoService in dtoSection.Services)
                            {
                                (this.PMSServicesBySectionList as List<DropDownChild>).Add(new DropDownChild { ParentKey = dtoSection.SectionCode, Key = oDtoService.ServiceCode, Value = oDtoService.ServiceDescription });
                            }
                        }
                    }
                }
            }
        }

        protected override void LoadCloudData()
        {
            // Requests only nomenclature 9 with no entity or agency filters, using the cloud
            // timeout and public key from the general configuration; the response is filtered to
            // ID 9 again before use.
            WSCloudSupport.WSAlmeVoCloud.NomenclatureResponse response = Cloud.GetCloudData(UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey, this.PMSUserCommunication, this.PMSPasswordCommunication, HotelCode, (Dictionary<EEntityFilterType, List<string>>)null, (Dictionary<EAgencyFilterType, List<string>>)null, new WSCloudSupport.WSAlmeVoCloud.NomenclatureID[] { (WSCloudSupport.WSAlmeVoCloud.NomenclatureID)9 });
            foreach (WSCloudSupport.WSAlmeVoCloud.KeyValueIDCollectionResponseOfNomenclatureID nomenclature in response.Nomenclatures.Where(x => x.ID == (WSCloudSupport.WSAlmeVoCloud.NomenclatureID)9))
            {
                // Unlike LoadNHData, a section is listed only if it has at least one child
                // collection with ID 10 and non-null Items; a section whose matching Items are
                // empty is still listed, with no services.
                foreach (WSCloudSupport.WSAlmeVoCloud.KeyValueResponseOfNomenclatureID section in nomenclature.Items.Where(x => x.Children != null && x.Children.Where(y => y.ID == (WSCloudSupport.WSAlmeVoCloud.NomenclatureID)10 && y.Items != null).Any()))
                {
                    (this.PMSSectionsList as List<DropDownElement>).Add(new DropDownElement { Key = section.Key, Value = section.Value });
                    foreach (WSCloudSupport.WSAlmeVoCloud.KeyValueIDCollectionResponseOfNomenclatureID oChildren1 in section.Children.Where(x => x.ID == (WSCloudSupport.WSAlmeVoCloud.NomenclatureID)10 && x.Items != null))
                    {
                        foreach (WSCloudSupport.WSAlmeVoCloud.KeyValueResponseOfNomenclatureID oItems1 in oChildren1.Items)
                        {
                            (this.PMSServicesBySectionList as List<DropDownChild>).Add(new DropDownChild { ParentKey = section.Key, Key = oItems1.Key, Value = oItems1.Value });
                        }
                    }
                }
            }
        }

        protected override void LoadHTML5Data()
        {
            // Same walk as LoadCloudData, but the response comes from an HTML5 client built from
            // UrlCloud, the PMS credentials and the hotel code, using the HTML5 model types.
            HTML5 oHTML5 = new HTML5(UrlCloud, this.PMSUserCommunication, this.PMSPasswordCommunication, HotelCode);
            WSHTML5Support.Models.NomenclatureResponse response = oHTML5.GetPMSData((Dictionary<EEntityFilterType, List<string>>)null, (Dictionary<EAgencyFilterType, List<string>>)null, new WSHTML5Support.Models.NomenclatureID[] { (WSHTML5Support.Models.NomenclatureID)9 });
            foreach (WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID nomenclature in response.Nomenclatures.Where(x => x.ID == (WSHTML5Support.Models.NomenclatureID)9))
            {
                foreach (WSHTML5Support.Models.KeyValueResponseOfNomenclatureID section in nomenclature.Items.Where(x => x.Children != null && x.Children.Where(y => y.ID == (WSHTML5Support.Models.NomenclatureID)10 && y.Items != null).Any()))
                {
                    (this.PMSSectionsList as List<DropDownElement>).Add(new DropDownElement { Key = section.Key, Value = section.Value });
                    foreach (WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID oChildren1 in section.Children.Where(x => x.ID == (WSHTML5Support.Models.NomenclatureID)10 && x.Items != null))
                    {
                        foreach (WSHTML5Support.Models.KeyValueResponseOfNomenclatureID oItems1 in oChildren1.Items)
                        {
                            (this.PMSServicesBySectionList as List<DropDownChild>).Add(new DropDownChild { ParentKey = section.Key, Key = oItems1.Key, Value = oItems1.Value });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carga los datos del servicio del channel que se utilizaran en la pantalla
        /// </summary>
        public override void LoadChannelData()
        {
            // A null servicesList adds nothing; entries keep their code and description as given,
            // without the key-in-brackets label that some channel loaders add.
            if (servicesList != null)
            {
                foreach (GenericChannelService oGenericService in servicesList)
                {
                    (this.ChannelServicesList as List<DropDownElement>).Add(new DropDownElement
                    {
                        Key = oGenericService.ServiceCode,
                        Value = oGenericService.ServiceDescription
                    });
                }
            }
        }
    }
}
