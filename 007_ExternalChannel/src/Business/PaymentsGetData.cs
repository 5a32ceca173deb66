namespace ExternalChannel.Business
{
    #region using

    using ExternalChannelsCommon;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// Base for payment mappings. It fills PMSPaymentsList with the hotel system's payment types
    /// and ChannelPaymentsList with what the channel pays with. Subclasses pick the hotel source by
    /// overriding LoadPMSData and fill paymentsList (or the channel list itself) in
    /// LoadChannelData.
    /// </summary>
    public abstract class PaymentsGetData : MappingsGetData
    {
        #region Fields

        private bool _updateWSAlmeVoData = true;

        /// <summary>
        /// Stays null unless a subclass fills it before calling the base LoadChannelData, and then
        /// the base adds nothing.
        /// </summary>
        protected List<Data.GenericChannelPayment> paymentsList = null;

        #endregion

        #region Constructors

        public PaymentsGetData()
        {
            // Both lists must be List<DropDownElement>: the loaders cast to that type before Add.
            this.PMSPaymentsList = new List<DropDownElement>();
            this.ChannelPaymentsList = new List<DropDownElement>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// When false, LoadNHData adds no payment types.
        /// </summary>
        protected bool UpdateWSAlmeVoData
        {
            get { return _updateWSAlmeVoData; }
            set { _updateWSAlmeVoData = value; }
        }

        public System.Guid HotelChannelId { get; set; }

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

        public EParityRateChannelType ParityRateChannelType { get; set; }
        public bool IsPush { get; set; }

        /// <summary>
        /// Decides what the channel side lists: its room types, its rate codes, or its payments.
        /// </summary>
        public ESpecificPaymentMappingType SpecificPaymentMappingType { get; set; }

        public Dictionary<EUrlType, string> SpecificUrls { get; set; }

        public Data.ChannelConfigurationDefault DefaultConfigurations { get; set; }

        public int? Timeout { get; set; }

        public IEnumerable PMSPaymentsList { get; set; }

        public IEnumerable ChannelPaymentsList { get; set; }

        #endregion

        #region MappingsGetData

        protected override void LoadNHData()
        {
            if (_updateWSAlmeVoData)
            {
                DralaTec.WSAlmeVoSrv service = WSAlmeVoUtils.GetAlmeVoService();
                // One session id per hotel/channel pair: channel type, hotel code and the hex
                // form of the hotel-channel id.
                string sessionId = ChannelType.ToString() + this.HotelCode + GalreNex.GuidExt.ToHex(this.HotelChannelId);
                DralaTec.ResponseHotelsCompleteData completeData = WSAlmeVoUtils.GetCompleteData(service, sessionId, sessionId, this.HotelCode, new EWSDataType[] { EWSDataType.PaymentTypes });
                // Checked before the first successful hotel is read.
                AssertHotel(completeData);
                if (completeData.HotelsSuccessfully[0].PaymentTypesList != null)
                {
                    foreach (DralaTec.DtoPaymentType elem in completeData.HotelsSuccessfully[0].PaymentTypesList)
                        (this.PMSPaymentsList as List<DropDownElement>).Add(new DropDownElement() { Key = elem.PaymentTypeCode, Value = elem.PaymentTypeDescription });
                }
            }
        }

        protected override void LoadCloudData()
        {
            // The cloud edition keeps the payment types under the withdraw types nomenclature,
            // the same one the classifiers export sends as payment types.
            var cloudPayments = WSCloudSupport.Cloud.GetCloudData(UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey, this.PMSUserCommunication, this.PMSPasswordCommunication, this.HotelCode, null, null, new WSCloudSupport.WSAlmeVoCloud.NomenclatureID[] { WSCloudSupport.WSAlmeVoCloud.NomenclatureID.WithdrawTypes });

            foreach (var payments in cloudPayments.Nomenclatures.Where(x => x.ID == WSCloudSupport.WSAlmeVoCloud.NomenclatureID.WithdrawTypes))
            {
                foreach (var item in payments.Items)
                    (this.PMSPaymentsList as List<DropDownElement>).Add(new DropDownElement() { Key = item.Key, Value = item.Value });
            }
        }

        protected override void LoadHTML5Data()
        {
            // The HTML5 edition reuses UrlCloud as its base address.
            var html5 = new WSHTML5Support.HTML5(this.UrlCloud, this.PMSUserCommunication, this.PMSPasswordCommunication, this.HotelCode);
            var result = html5.GetPMSData(null, null, new WSHTML5Support.Models.NomenclatureID[] { WSHTML5Support.Models.NomenclatureID.WithdrawTypes });

            foreach (var payments in result.Nomenclatures.Where(x => x.ID == WSHTML5Support.Models.NomenclatureID.WithdrawTypes))
            {
                foreach (var item in payments.Items)
                    (this.PMSPaymentsList as List<DropDownElement>).Add(new DropDownElement() { Key = item.Key, Value = item.Value });
            }
        }

        /// <summary>
        /// Lists the stored payments a subclass put in paymentsList; with none, the channel list
        /// stays as it is.
        /// </summary>
        public override void LoadChannelData()
        {
            if (this.paymentsList != null)
            {
                foreach (Data.GenericChannelPayment payment in this.paymentsList)
                    (this.ChannelPaymentsList as List<DropDownElement>).Add(new DropDownElement() { Key = payment.PaymentCode, Value = payment.PaymentDescription });
            }
        }

        #endregion
    }
}
