/*
 * Collects two lists of cancellation reasons, one from the hotel's PMS and one from the external
 * channel, as key/value DropDownElement pairs for comparison. The abstract class holds the
 * connection settings and offers three PMS loaders: the AlmeVo web service, the Cloud service and
 * the HTML5 proxy. Subclasses choose a PMS source by overriding LoadPMSData. They choose the
 * channel source by filling cancelReasonsList before the base LoadChannelData converts it. Both
 * public lists are exposed as IEnumerable, but the loaders cast them to List<DropDownElement> and
 * append to them. Each loader call therefore adds entries and never clears the list.
 */
namespace ExternalChannel.Business
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ExternalChannel.Data;
    using ExternalChannel.DralaTec;
    using ExternalChannelsCommon;
    using EChannelType = ExternalChannelsCommon.EChannelType;
    using GalreNex;
    using System.Linq;

    public abstract class CancelReasonsGetData : MappingsGetData
    {
        /// <summary>Gets or sets HotelChannelId.</summary>
        public Guid HotelChannelId { get; set; }

        /// <summary>Gets or sets PMSUserCommunication.</summary>
        public string PMSUserCommunication { get; set; }

        /// <summary>Gets or sets PMSPasswordCommunication.</summary>
        public string PMSPasswordCommunication { get; set; }

        /// <summary>Gets or sets ChannelUserCommunication.</summary>
        public string ChannelUserCommunication { get; set; }

        /// <summary>Gets or sets ChannelPassCommunication.</summary>
        public string ChannelPassCommunication { get; set; }

        /// <summary>Gets or sets HotelCode.</summary>
        public string HotelCode { get; set; }

        /// <summary>Gets or sets ChannelHotelCode.</summary>
        public string ChannelHotelCode { get; set; }

        /// <summary>Gets or sets UrlCloud.</summary>
        public string UrlCloud { get; set; }

        /// <summary>Gets or sets ChannelType.</summary>
        public EChannelType ChannelType { get; set; }

        /// <summary>Gets or sets ChannelEndPoint.</summary>
        public string ChannelEndPoint { get; set; }

        /// <summary>Gets or sets a value indicating whether UpdateWSAlmeVoData.</summary>
        protected bool UpdateWSAlmeVoData
        {
            // This wraps the private flag, which starts as true. A subclass can set it to false so
            // that LoadNHData adds nothing.
            get { return this._updateWSAlmeVoData; }
            set { this._updateWSAlmeVoData = value; }
        }

        /// <summary>value indicating whether UpdateWSAlmeVoData.</summary>
        private bool _updateWSAlmeVoData = true;

        /// <summary>channel Reason List: we will use it to compare hotel with channel</summary>
        protected List<GenericChannelCancelReason> cancelReasonsList = null;

        /// <summary>Initializes a new instance of the <see cref="CancelReasonsGetData"/> class.</summary>
        public CancelReasonsGetData()
        {
            // The lists must stay List<DropDownElement> instances, because every loader casts them
            // to that type before adding. Assigning another IEnumerable through the public setters
            // would make those casts throw.
            this.PMSCancelReasonsList = new List<DropDownElement>();
            this.ChannelCancelReasonsList = new List<DropDownElement>();
        }

        /// <summary>Gets or sets PMSCancelReasonsList.</summary>
        public IEnumerable PMSCancelReasonsList { get; set; }

        /// <summary>Gets or sets ChannelCancelReasonsList.</summary>
        public IEnumerable ChannelCancelReasonsList { get; set; }

        /// <summary>load info from NH</summary>
        protected override void LoadNHData()
        {
            if (this._updateWSAlmeVoData)
            {
                WSAlmeVoSrv protocol = WSAlmeVoUtils.GetAlmeVoService();
                // One process id is built by concatenating the channel type name, the hotel code
                // and the hex form of HotelChannelId. That id is passed as both identifier
                // arguments of GetCompleteData.
                string sPId = this.ChannelType.ToString() + this.HotelCode + this.HotelChannelId.ToHex();

                // Only the CancelationType data type is requested, so the response carries just
                // the cancellation types for this hotel code.
                var resultHotelCData = WSAlmeVoUtils.GetCompleteData(
                    protocol,
                    sPId,
                    sPId,
                    this.HotelCode,
                    new EWSDataType[] { EWSDataType.CancelationType });

                // AssertHotel runs before the first element of HotelsSuccessfully is read. The
                // loop below takes only that first hotel.
                this.AssertHotel(resultHotelCData);

                // A null cancellation type list leaves the PMS list unchanged. Each type code
                // becomes the Key as a string, and its description becomes the Value.
                if (resultHotelCData.HotelsSuccessfully[0].CancelationTypesList != null)
                {
                    foreach (var cT in resultHotelCData.HotelsSuccessfully[0].CancelationTypesList)
                        ((List<DropDownElement>)this.PMSCancelReasonsList).Add(new DropDownElement() { Key = cT.CancelationTypeCode.ToString(), Value = cT.CancelationTypeDescription });
                }
            }
        }

        /// <summary>load info from Cloud</summary>
        protected override void LoadCloudData()
        {
            // Entity and agency filters are passed as null, and only the CancelationTypes
            // nomenclature is requested. The timeout and public key come from the general
            // configuration.
            var response = WSCloudSupport.Cloud.GetCloudData(
                this.UrlCloud,
                GeneralConfiguration.CloudTimeout,
                GeneralConfiguration.CloudPublicKey,
                this.PMSUserCommunication,
                this.PMSPasswordCommunication,
                this.HotelCode,
                (Dictionary<EEntityFilterType, List<string>>)null,
                (Dictionary<EAgencyFilterType, List<string>>)null,
                new WSCloudSupport.WSAlmeVoCloud.NomenclatureID[] { WSCloudSupport.WSAlmeVoCloud.NomenclatureID.CancelationTypes });

            // Nomenclatures are filtered again by ID, so only cancellation type items reach the
            // list even if the response carries others.
            foreach (var nomenclature in response.Nomenclatures
                .Where(x => x.ID == WSCloudSupport.WSAlmeVoCloud.NomenclatureID.CancelationTypes))
            {
                foreach (var cT in nomenclature.Items)
                {
                    ((List<DropDownElement>)this.PMSCancelReasonsList).Add(new DropDownElement() { Key = cT.Key, Value = cT.Value });
                }
            }
        }

        /// <summary>load info from HTML5</summary>
        protected override void LoadHTML5Data()
        {
            // A new HTML5 proxy is built on every call from the same cloud URL and PMS credentials
            // used by the Cloud loader. Only the client differs.
            WSHTML5Support.HTML5 proxy = new WSHTML5Support.HTML5(this.UrlCloud, this.PMSUserCommunication, this.PMSPasswordCommunication, this.HotelCode);
            var response = proxy.GetPMSData((Dictionary<EEntityFilterType, List<string>>)null, (Dictionary<EAgencyFilterType, List<string>>)null, new WSHTML5Support.Models.NomenclatureID[] { WSHTML5Support.Models.NomenclatureID.CancelationTypes });

            foreach (var nomenclature in response.Nomenclatures
                .Where(x => x.ID == WSHTML5Support.Models.NomenclatureID.CancelationTypes))
            {
                foreach (var cT in nomenclature.Items)
                {
                    ((List<DropDownElement>)this.PMSCancelReasonsList).Add(new DropDownElement() { Key = cT.Key, Value = cT.Value });
                }
            }
        }

        /// <summary>load info from Channel</summary>
        public override void LoadChannelData()
        {
            // A null cancelReasonsList leaves the channel list empty. The base class never fills
            // that field; in this code CancelReasonsGetDataByChannelType does so before calling
            // this method.
            if (this.cancelReasonsList != null)
            {
                foreach (var cT in this.cancelReasonsList)
                    ((List<DropDownElement>)this.ChannelCancelReasonsList).Add(new DropDownElement() { Key = cT.CancelReasonCode, Value = cT.CancelReasonDescription });
            }
        }
    }

    /// <summary>
    /// This class adds no overrides, so PMS and channel loading use whatever the base classes
    /// define.
    /// </summary>
    public class CancelReasonsGetDataGenericGetData : CancelReasonsGetData
    {
    }

    public class CancelReasonsGetDataGenericGetDataCloud : CancelReasonsGetDataGenericGetData
    {
        /// <summary>
        /// Routes PMS loading to the Cloud service while keeping the channel behaviour of the
        /// generic class.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
    }

    public class CancelReasonsGetDataByChannelType : CancelReasonsGetData
    {
        #region Channel Data

        public override void LoadChannelData()
        {
            // The field is replaced with all cancel reasons stored for this channel type before
            // the base method converts them into DropDownElement entries. Calling base first would
            // find a null or stale list.
            this.cancelReasonsList = GenericChannelCancelReason.GetAllByChannelType(this.ChannelType);

            base.LoadChannelData();
        }

        #endregion
    }

    public class CancelReasonsGetDataByChannelTypeCloud : CancelReasonsGetDataByChannelType
    {
        /// <summary>
        /// Combines channel-type cancel reasons with PMS cancel reasons read from the Cloud
        /// service.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
    }

    public class CancelReasonsGetDataByChannelTypeHTML5 : CancelReasonsGetDataByChannelType
    {
        /// <summary>
        /// Same channel side as its parent, but PMS cancel reasons come from the HTML5 proxy
        /// instead.
        /// </summary>
        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }
    }
}
