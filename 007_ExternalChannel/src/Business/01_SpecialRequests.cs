/*
 * Builds two drop-down lists for mapping special requests: PMSSpecialRequestsList from the hotel's
 * PMS and ChannelSpecialRequestsList from the channel. PMS entries come from one of three sources:
 * WSAlmeVo room requirements, or the RoomBedding nomenclature from either the Cloud or the HTML5
 * service. Concrete subclasses choose the source by overriding LoadPMSData. Channel entries are
 * copied from the protected specailRequestsList, which the by-channel-type subclasses fill from
 * GenericChannelSpecialRequest just before the copy. Both lists start empty in the constructor and
 * the loaders only append to them.
 */
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using GalreNex;
    using WSCloudSupport;
    using ExternalChannelsCommon;

    public abstract class SpecialRequestsGetData : MappingsGetData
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

        /// <summary>
        /// Defaults to true, so LoadNHData queries WSAlmeVo unless a subclass turns it off through
        /// UpdateWSAlmeVoData.
        /// </summary>
        private bool _updateWSAlmeVoData = true;

        /// <summary>
        /// Stays null unless a subclass assigns it; while null, LoadChannelData adds no channel
        /// entries.
        /// </summary>
        protected List<GenericChannelSpecialRequest> specailRequestsList = null;

        #region Constructors ============================================
        public SpecialRequestsGetData() : base() 
        {
            // Both lists are created as List<DropDownElement> because every loader casts them back
            // to that type before appending. Assigning any other collection type to these
            // properties makes those casts throw.
            this.PMSSpecialRequestsList = new List<DropDownElement>();
            this.ChannelSpecialRequestsList = new List<DropDownElement>();
        }
        #endregion

        #region Public properties ==================================================
        public IEnumerable PMSSpecialRequestsList { get; set; }
        public IEnumerable ChannelSpecialRequestsList { get; set; }
        #endregion

        #region Protected Methods ====================================================
        protected override void LoadNHData()
        {
            // When the flag is false, PMSSpecialRequestsList is left exactly as it is.
            if (this._updateWSAlmeVoData)
            {
                var wsAlmeVoService = WSAlmeVoUtils.GetAlmeVoService();
                // The cache key joins the channel type name, the hotel code and the hex form of
                // HotelChannelId, e.g. "Omnibees" + "H1" + that hex text. The same key is passed
                // as both id arguments of GetCompleteData.
                string cacheId = this.ChannelType.ToString() + this.HotelCode + this.HotelChannelId.ToHex();
                var result = WSAlmeVoUtils.GetCompleteData(wsAlmeVoService, cacheId, cacheId, this.HotelCode, EWSDataType.RoomRequirements);
                AssertHotel(result);

                // Only the first entry of HotelsSuccessfully is read. A null RoomRequirementsList
                // adds nothing. Each requirement code becomes a key and its description the shown
                // text.
                if (result.HotelsSuccessfully[0].RoomRequirementsList != null)
                    foreach (var item in result.HotelsSuccessfully[0].RoomRequirementsList)
                        ((List<DropDownElement>)this.PMSSpecialRequestsList).Add(new DropDownElement { Key = item.RequirementCode, Value = item.Description });
            }
        }

        protected override void LoadCloudData()
        {
            // Only RoomBedding is requested, and the loop below filters on the same ID, so any
            // other nomenclature in the response is ignored.
            var cloudResult = Cloud.GetCloudData(this.UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey,
                this.PMSUserCommunication, this.PMSPasswordCommunication, this.HotelCode, null, null, WSCloudSupport.WSAlmeVoCloud.NomenclatureID.RoomBedding);

            foreach (var nomenclature in cloudResult.Nomenclatures.Where(x => x.ID == WSCloudSupport.WSAlmeVoCloud.NomenclatureID.RoomBedding))
            {
                foreach (var item in nomenclature.Items)
                {
                    ((List<DropDownElement>)this.PMSSpecialRequestsList).Add(new DropDownElement { Key = item.Key, Value = item.Value });
                }
            }
        }

        protected override void LoadHTML5Data()
        {
            var html5 = new WSHTML5Support.HTML5(this.UrlCloud, PMSUserCommunication, PMSPasswordCommunication, HotelCode);
            // Follows the Cloud path but uses the HTML5 client, again requesting and filtering
            // only RoomBedding.
            var result = html5.GetPMSData(null, null, WSHTML5Support.Models.NomenclatureID.RoomBedding);

            foreach (var nomenclature in result.Nomenclatures.Where(x => x.ID == WSHTML5Support.Models.NomenclatureID.RoomBedding))
            {
                foreach (var item in nomenclature.Items)
                {
                    ((List<DropDownElement>)this.PMSSpecialRequestsList).Add(new DropDownElement { Key = item.Key, Value = item.Value });
                }
            }
        }
        #endregion

        #region Public Methods =======================================================
        /// <summary>
        /// Load All channels data
        /// </summary>
        public override void LoadChannelData()
        {
            // Each call appends and nothing clears the list first, so calling it twice adds every
            // entry twice.
            if (this.specailRequestsList != null)
            {
                foreach (GenericChannelSpecialRequest room in this.specailRequestsList)
                {
                    ((List<DropDownElement>)this.ChannelSpecialRequestsList).Add(new DropDownElement { Key = room.SpecialRequestCode, Value = room.SpecialRequestDescription });
                }
            }
        }
        #endregion
    }

    public class SpecialRequestsGetDataGenericGetData : SpecialRequestsGetData
    {
        public SpecialRequestsGetDataGenericGetData() : base()
        {

        }
    }

    public class SpecialRequestsGetDataGenericGetDataCloud : SpecialRequestsGetDataGenericGetData
    {
        public SpecialRequestsGetDataGenericGetDataCloud() : base() 
        {

        }

        #region Public Methods =======================================================
        /// <summary>
        /// Sends PMS loading to the Cloud service; channel loading stays with the base class.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }

        #endregion
    }

    public class SpecialRequestsGetDataByChannelType : SpecialRequestsGetData
    {
        public SpecialRequestsGetDataByChannelType() : base()
        {
        }

        #region Public Methods =======================================================
        /// <summary>
        /// Load All channels data
        /// </summary>
        public override void LoadChannelData()
        {
            // The list has to be assigned before base.LoadChannelData runs, because the base
            // copies from specailRequestsList. Swapping the two lines would copy the previous
            // list, which is null on the first call.
            this.specailRequestsList = GenericChannelSpecialRequest.GetAllByChannelType(this.ChannelType);
            base.LoadChannelData();
        }
        #endregion
    }

    public class SpecialRequestsGetDataByChannelTypeCloud : SpecialRequestsGetDataByChannelType
    {
        public SpecialRequestsGetDataByChannelTypeCloud() : base()
        {

        }

        #region Public Methods =======================================================
        /// <summary>
        /// Only the PMS source changes; channel requests still come from
        /// GenericChannelSpecialRequest by channel type.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
        #endregion
    }

    public class SpecialRequestsGetDataByChannelTypeHTML5 : SpecialRequestsGetDataByChannelType
    {
        public SpecialRequestsGetDataByChannelTypeHTML5() : base()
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
}
