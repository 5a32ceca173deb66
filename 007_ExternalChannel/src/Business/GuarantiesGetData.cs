using System.Collections.Generic;
using ExternalChannel.DralaTec;
using Newtonsoft.Json;
using System.Linq;

namespace ExternalChannel.Business
{

	using System;
	using System.Linq;
	
	using ExternalChannel.Data;
	using ExternalChannelsCommon;
	using CommonTraceLog;
	using GalreNex;
	using System.Collections.Generic;
	using System.Web.Services;
	using WSCloudSupport;
	using WSCloudSupport.WSAlmeVoCloud;
	using WSHTML5Support;
	using WSHTML5Support.Models;
	
	/// <summary>
	/// The guaranties get data base
	/// </summary>
	public abstract class GuarantiesGetData :  MappingsGetData
	{
			/// <summary>
		/// The update ws almevo data.
		/// </summary>
		bool _updateWSAlmeVoData = true;

		/// <summary>
		/// Gets or sets a value indicating whether update ws almevo data.
		/// </summary>
		protected bool UpdateWSAlmeVoData
		{
			get
			{
				return this._updateWSAlmeVoData;
			}

			set
			{
				this._updateWSAlmeVoData = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the hotel channel id.
		/// </summary>
		public Guid HotelChannelId
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the pms user communication.
		/// </summary>
		public string PMSUserCommunication
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the pms password communication.
		/// </summary>
		public string PMSPasswordCommunication
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the channel user communication.
		/// </summary>
		public string ChannelUserCommunication
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the channel pass communication.
		/// </summary>
		public string ChannelPassCommunication
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the hotel code.
		/// </summary>
		public string HotelCode
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the channel hotel code.
		/// </summary>
		public string ChannelHotelCode
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the url cloud.
		/// </summary>
		public string UrlCloud
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the channel type.
		/// </summary>
		public EChannelType ChannelType
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the channel end point.
		/// </summary>
		public string ChannelEndPoint
		{
			get;
			set;
		}		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GuarantiesGetData"/> class.
		/// </summary>
		public GuarantiesGetData() : base()
		{
			this.PMSGuarantiesList = new List<DropDownElement>();

			this.ChannelGuarantiesList = new List<DropDownElement>();
		}

		/// <summary>
		/// The guaranties list.
		/// </summary>
		protected List<GenericChannelGuaranty> guarantiesList = null;

		/// <summary>
		/// Gets or sets the pms guaranties list.
		/// </summary>
		public System.Collections.IEnumerable PMSGuarantiesList
		{
			get;
			set;
		}
	
		/// <summary>
		/// Gets or sets the channel guaranties list.
		/// </summary>
		public System.Collections.IEnumerable ChannelGuarantiesList
		{
			get;
			set;
		}
		
		/// <summary>
		/// Method for load nh data
		/// </summary>
		protected override void LoadNHData()
		{
			if (this._updateWSAlmeVoData) {
				WSAlmeVoSrv almeVoSrv = WSAlmeVoUtils.GetAlmeVoService();
				
				// The session id joins channel type, hotel code and channel id in hex, so each
				// hotel channel pair gets its own session.
				string sessionId = this.ChannelType.ToString() + this.HotelCode + this.HotelChannelId.ToHex();

				ResponseHotelsCompleteData completeData = WSAlmeVoUtils.GetCompleteData(almeVoSrv, sessionId, sessionId, this.HotelCode, new EWSDataType[] {EWSDataType.GuaranteeTypes });

				// Must run before index 0 is read, since that read assumes at least one successful
				// hotel.
				this.AssertHotel(completeData);

				if (completeData.HotelsSuccessfully[0].GuaranteeTypesList != null) {
					// The numeric guarantee code is turned into a string key so keys match the
					// cloud and channel lists.
					foreach (DtoGuaranteeType gType in completeData.HotelsSuccessfully[0].GuaranteeTypesList)
						((List<DropDownElement>)this.PMSGuarantiesList).Add(new DropDownElement() { Key = gType.GuaranteeTypeCode.ToString(), Value = gType.GuaranteeTypeDescription });
				}
			}
		}

        /// <summary>
        ///     The load cloud data.
        /// </summary>
        protected override void LoadCloudData()
        {
            // Only guarantee types are asked for; the two null arguments leave the other filters
            // unset.
            WSCloudSupport.WSAlmeVoCloud.NomenclatureResponse response = Cloud.GetCloudData(
                this.UrlCloud,
                GeneralConfiguration.CloudTimeout,
                GeneralConfiguration.CloudPublicKey,
                this.PMSUserCommunication,
                this.PMSPasswordCommunication,
                this.HotelCode,
                null,
                null,
                new[] { WSCloudSupport.WSAlmeVoCloud.NomenclatureID.GuaranteeTypes });


            // Items from every guarantee type nomenclature are appended, so repeated nomenclatures
            // can give duplicate keys.
            foreach (
                var types in
                    response.Nomenclatures.Where(x => x.ID == WSCloudSupport.WSAlmeVoCloud.NomenclatureID.GuaranteeTypes))
            {
                foreach (WSCloudSupport.WSAlmeVoCloud.KeyValueResponseOfNomenclatureID guaranteeTypes in types.Items)
                {
                    ((List<DropDownElement>)this.PMSGuarantiesList).Add(
                        new DropDownElement() {Key = guaranteeTypes.Key, Value = guaranteeTypes.Value});
                }
            }
        }

        /// <summary>
        /// Method for load html 5 data
        /// </summary>
        protected override void LoadHTML5Data()
        {
            // The web edition reuses UrlCloud as its base address.
            var response = new HTML5(this.UrlCloud, this.PMSUserCommunication, this.PMSPasswordCommunication, this.HotelCode);

            var nomenclatures = response.GetPMSData(
                null,
                null,
                new[] { WSHTML5Support.Models.NomenclatureID.GuaranteeTypes });


            foreach (
                var types in
                    nomenclatures.Nomenclatures.Where(x => x.ID == WSHTML5Support.Models.NomenclatureID.GuaranteeTypes))
            {
                foreach (var guaranteeTypes in types.Items)
                {
                    ((List<DropDownElement>)this.PMSGuarantiesList).Add(
                        new DropDownElement() { Key = guaranteeTypes.Key, Value = guaranteeTypes.Value });
                }
            }
        }
		
        /// <summary>
        /// Method for load channel data
        /// </summary>
        public override void LoadChannelData() {
            // Leaves the channel list empty when no subclass loaded guaranties first.
            if (this.guarantiesList != null) {
                foreach (GenericChannelGuaranty guaranty in this.guarantiesList) {
                    ((List<DropDownElement>)this.ChannelGuarantiesList).Add(new DropDownElement() { Key = guaranty.GuarantyCode, Value = guaranty.GuarantyDescription });
                }
            }
        }
    }

}
