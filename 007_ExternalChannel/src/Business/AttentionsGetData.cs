/*
 * Fills two drop-down lists used for attention mappings: PMSSpecialsList with the hotel's specials
 * from the PMS side, and ChannelElementList with the channel's elements. The abstract base has
 * three PMS loaders: an AlmeVo web-service call, a cloud nomenclature call and an HTML5
 * nomenclature call. Each appends Key/Value pairs for specials to PMSSpecialsList. Its
 * LoadChannelData copies attentionList into ChannelElementList. The Cloud and HTML5 subclasses
 * override LoadPMSData to route to the matching loader, and AttentionsGetDataByChannelType fills
 * attentionList from stored channel attentions before running the base copy. The Booking,
 * GuestCentric, AvailPro and BookAssist subclasses instead replace ChannelElementList with room
 * types fetched from the channel, but only for the ChannelRoomType mapping type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.DralaTec;
using CloudModels = WSCloudSupport.WSAlmeVoCloud;
using CommonTraceLog;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using EChannelType = ExternalChannelsCommon.EChannelType;
using GalreNex;
using WSHTML5Support;
using HTML5Models = WSHTML5Support.Models;

namespace ExternalChannel.Business
{
    public abstract class AttentionsGetData : MappingsGetData
    {
        /// <summary>
        /// Wraps _updateWSAlmeVoData; when it is false, LoadNHData makes no service call and
        /// PMSSpecialsList keeps whatever it already holds.
        /// </summary>
        protected bool UpdateWSAlmeVoData
        {
            get
            {
                return _updateWSAlmeVoData;
            }
            set
            {
                _updateWSAlmeVoData = value;
            }
        }
        /// <summary>
        /// Its hex form is the last part of the version label that LoadNHData sends to AlmeVo.
        /// </summary>
        public Guid HotelChannelId { get; set; }
        /// <summary>
        /// The PMS credentials feed the cloud and HTML5 loaders, while the channel credentials
        /// below feed the channel classifier clients.
        /// </summary>
        public string PMSUserCommunication { get; set; }
        public string PMSPasswordCommunication { get; set; }
        public string ChannelUserCommunication { get; set; }
        public string ChannelPassCommunication { get; set; }
        /// <summary>
        /// Used by all three PMS loaders and in the AlmeVo version label.
        /// </summary>
        public string HotelCode { get; set; }
        public string ChannelHotelCode { get; set; }
        public string UrlCloud { get; set; }
        public EChannelType ChannelType { get; set; }
        public string ChannelEndPoint { get; set; }
        public string ChannelKey { get; set; }
        /// <summary>
        /// Selects which stored attentions AttentionsGetDataByChannelType loads, and in the
        /// channel-specific subclasses it gates room-type retrieval to ChannelRoomType only.
        /// </summary>
        public EAttentionMappingType AttentionMappingType { get; set; }
        public Dictionary<EUrlType, string> SpecificUrls { get; set; }
        public EParityRateChannelType ParityRateChannelType { get; set; }
        public int? Timeout { get; set; }
        public int? GetServicesTimeout { get; set; }
        public ChannelConfigurationDefault DefaultConfigurations { get; set; }
        /// <summary>
        /// Defaults to true, so specials are loaded from AlmeVo unless a caller turns this off.
        /// </summary>
        private bool _updateWSAlmeVoData = true;

        /// <summary>
        /// Stays null until a subclass fills it; the base LoadChannelData then adds nothing.
        /// </summary>
        protected List<GenericChannelAttention> attentionList = null;

        /// <summary>
        /// Both lists start as empty List&lt;DropDownElement&gt; because the loaders cast them back
        /// to that type to append; assigning another IEnumerable type before a loader runs would
        /// make that cast throw InvalidCastException.
        /// </summary>
        public AttentionsGetData()
        {
            PMSSpecialsList = new List<DropDownElement>();
            ChannelElementList = new List<DropDownElement>();
        }

        /// <summary>
        /// Typed as IEnumerable so the channel subclasses can assign a classifier's room-type list
        /// directly.
        /// </summary>
        public IEnumerable PMSSpecialsList { get; set; }
        public IEnumerable ChannelElementList { get; set; }

        protected override void LoadNHData()
        {
            if (_updateWSAlmeVoData)
            {
                WSAlmeVoSrv wsNHSrv = WSAlmeVoUtils.GetAlmeVoService();
                // Example: ChannelType BookAssist and HotelCode "123" give "BookAssist123"
                // followed by the hex of HotelChannelId; the same label is passed for both label
                // arguments.
                string lblVersion = this.ChannelType.ToString() + this.HotelCode + HotelChannelId.ToHex();
                ResponseHotelsCompleteData responseData = WSAlmeVoUtils.GetCompleteData(wsNHSrv, lblVersion, lblVersion, this.HotelCode, new EWSDataType[] { EWSDataType.Specials });
                // Only the first entry of HotelsSuccessfully is read afterwards.
                this.AssertHotel(responseData);

                if (responseData.HotelsSuccessfully[0].SpecialsList != null)
                {
                    // The numeric SpecialCode becomes the string Key and the description becomes
                    // the Value.
                    foreach (DtoSpecial special in responseData.HotelsSuccessfully[0].SpecialsList)
                        ((List<DropDownElement>)PMSSpecialsList).Add(new DropDownElement() { Key = special.SpecialCode.ToString(), Value = special.SpecialDescription });
                }
            }

        }

        protected override void LoadCloudData()
        {
            // Requests only the Specials nomenclature, using the global cloud timeout and public
            // key from GeneralConfiguration.
            CloudModels.NomenclatureResponse response = WSCloudSupport.Cloud.GetCloudData(
                this.UrlCloud,
                GeneralConfiguration.CloudTimeout,
                GeneralConfiguration.CloudPublicKey,
                this.PMSUserCommunication,
                this.PMSPasswordCommunication,
                this.HotelCode,
                null,
                null, CloudModels.NomenclatureID.Specials);

            // Keeps only the Specials collections and appends their items in response order;
            // duplicates are not removed.
            foreach (CloudModels.KeyValueIDCollectionResponseOfNomenclatureID specialPMS in response.Nomenclatures.Where(x => x.ID == CloudModels.NomenclatureID.Specials))
            {
                foreach (CloudModels.KeyValueResponseOfNomenclatureID nomenclature in specialPMS.Items)
                {
                    ((List<DropDownElement>)PMSSpecialsList).Add(new DropDownElement() { Key = nomenclature.Key, Value = nomenclature.Value });
                }
            }
        }

        protected override void LoadHTML5Data()
        {
            // Uses the same cloud URL and PMS credentials as LoadCloudData, through the HTML5
            // client.
            HTML5 html5 = new HTML5(this.UrlCloud, this.PMSUserCommunication, this.PMSPasswordCommunication, this.HotelCode);
            HTML5Models.NomenclatureResponse response = html5.GetPMSData(null,null, HTML5Models.NomenclatureID.Specials);

            foreach (HTML5Models.KeyValueIDCollectionResponseOfNomenclatureID specialPMS in response.Nomenclatures.Where(x => x.ID == HTML5Models.NomenclatureID.Specials))
            {
                foreach (HTML5Models.KeyValueResponseOfNomenclatureID nomenclature in specialPMS.Items)
                {
                    ((List<DropDownElement>)PMSSpecialsList).Add(new DropDownElement() { Key = nomenclature.Key, Value = nomenclature.Value });
                }
            }
        }



        /// <summary>
        /// Appends without clearing, so a second call repeats every element.
        /// </summary>
        public override void LoadChannelData()
        {
            if (this.attentionList != null)
            {
                foreach (GenericChannelAttention genericAttention in this.attentionList)
                {
                    ((List<DropDownElement>)ChannelElementList).Add(new DropDownElement() { Key = genericAttention.ChannelElementCode, Value = genericAttention.ChannelElementName });
                }
            }
        }
    }

    /// <summary>
    /// Adds nothing to the base; attentionList is never set here, so LoadChannelData yields no
    /// channel elements.
    /// </summary>
    public class AttentionsGetDataGenericGetData : AttentionsGetData
    {
        public AttentionsGetDataGenericGetData()
        {
        }
    }

    public class AttentionsGetDataGenericGetDataCloud : AttentionsGetDataGenericGetData
    {
        public AttentionsGetDataGenericGetDataCloud()
        {
        }

        /// <summary>
        /// Routes PMS loading to the cloud nomenclature call.
        /// </summary>
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    public class AttentionsGetDataByChannelType : AttentionsGetData
    {
        public AttentionsGetDataByChannelType()
        {
        }

        public override void LoadChannelData()
        {
            // Loads stored attentions for this channel and mapping type; the base call then copies
            // them into ChannelElementList.
            this.attentionList = GenericChannelAttention.GetAllByChannelType(this.ChannelType, this.AttentionMappingType);
            base.LoadChannelData();
        }
    }

    public class AttentionsGetDataByChannelTypeCloud : AttentionsGetDataByChannelType
    {
        public AttentionsGetDataByChannelTypeCloud()
        {
        }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    public class AttentionsGetDataByChannelTypeHTML5 : AttentionsGetDataByChannelType
    {
        public AttentionsGetDataByChannelTypeHTML5()
        {
        }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }


    public class AttentionsBookingGetData : AttentionsGetDataByChannelType
    {
        public AttentionsBookingGetData()
        {
        }

        /// <summary>
        /// Replaces ChannelElementList rather than appending, and does not call the base. For any
        /// other mapping type, or if retrieval fails, the list stays as it was.
        /// </summary>
        public override void LoadChannelData()
        {
            if (this.AttentionMappingType == EAttentionMappingType.ChannelRoomType)
            {
                CHN_BookingImportClassifiers chClassifiers = new CHN_BookingImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, this.SpecificUrls, this.DefaultConfigurations, this.Timeout);
                // The room-type list is taken only when retrieval reports true.
                if (chClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    ChannelElementList = chClassifiers.ChannelRoomTypeList;
                }
            }
        }
    }

    public class AttentionsBookingGetDataCloud : AttentionsBookingGetData
    {
        public AttentionsBookingGetDataCloud()
        {
        }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    /// <summary>
    /// Derives from the Cloud variant, but this override makes the HTML5 loader the one used.
    /// </summary>
    public class AttentionsBookingGetDataHTML5 : AttentionsBookingGetDataCloud
    {
        public AttentionsBookingGetDataHTML5()
        {
        }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }

    public class AttentionGuestCentricGetData : AttentionsGetDataByChannelType
    {
        public AttentionGuestCentricGetData()
        {
        }

        public override void LoadChannelData()
        {
            if (this.AttentionMappingType == EAttentionMappingType.ChannelRoomType )
            {
                // Unlike the Booking client, the GuestCentric client also receives ChannelKey.
                CHN_GuestCentricImportClassifiers chClassifiers = new CHN_GuestCentricImportClassifiers(this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode, this.ChannelEndPoint, this.ChannelKey, this.SpecificUrls, this.DefaultConfigurations, this.Timeout);
                if (chClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    ChannelElementList = chClassifiers.ChannelRoomTypeList;
                }
            }
        }
    }

    public class AttentionGuestCentricGetDataCloud : AttentionGuestCentricGetData
    {
        public AttentionGuestCentricGetDataCloud()
        {
        }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    public class AttentionGuestCentricGetDataHTML5 : AttentionGuestCentricGetData
    {
        public AttentionGuestCentricGetDataHTML5()
        {
        }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }

    public class AttentionAvailProGetData : AttentionsGetDataByChannelType
    {
        public AttentionAvailProGetData()
        {
        }

        public override void LoadChannelData()
        {

            if (this.AttentionMappingType == EAttentionMappingType.ChannelRoomType)
            {
                // This client takes DefaultConfigurations as its first argument.
                CHN_AvailProImportClassifiers chClassifiers = new CHN_AvailProImportClassifiers(this.DefaultConfigurations,this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode,this.ChannelEndPoint, this.SpecificUrls, this.Timeout);
                if (chClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    ChannelElementList = chClassifiers.ChannelRoomTypeList;
                }

            }
        }
    }

    public class AttentionAvailProGetDataCloud : AttentionAvailProGetData
    {
        public AttentionAvailProGetDataCloud()
        {
        }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    public class AttentionAvailProGetDataHTML5 : AttentionAvailProGetData
    {
        public AttentionAvailProGetDataHTML5()
        {
        }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }

    public class AttentionBookAssistGetData : AttentionsGetDataByChannelType
    {
        public AttentionBookAssistGetData()
        {
        }

        public override void LoadChannelData()
        {
            if (this.AttentionMappingType == EAttentionMappingType.ChannelRoomType)
            {
                ChannelConfigurationDefault defaultConfig = ChannelConfigurationDefault.GetConfigurationByChannelType(EChannelType.BookAssist);

                // Like GuestCentric, this client receives ChannelKey, and it is given the
                // DefaultConfigurations property.
                CHN_BookAssistImportClassifiers chClassifiers = new CHN_BookAssistImportClassifiers(this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode,
                    this.ChannelEndPoint, this.ChannelKey, this.SpecificUrls, this.DefaultConfigurations, this.Timeout);
                if (chClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                {
                    ChannelElementList = chClassifiers.ChannelRoomTypeList;
                }
            }
        }
    }

    public class AttentionBookAssistGetDataCloud : AttentionBookAssistGetData
    {
        public AttentionBookAssistGetDataCloud()
        {
        }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    public class AttentionBookAssistGetDataHTML5 : AttentionBookAssistGetData
    {
        public AttentionBookAssistGetDataHTML5()
        {
        }

        /// <summary>
        /// Routes PMS loading to the HTML5 nomenclature call.
        /// </summary>
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
