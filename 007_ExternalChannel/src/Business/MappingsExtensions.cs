using System;
using System.Collections;
using System.Collections.Generic;
using ExternalChannel.DralaTec;
using GalreNex;
using ExternalChannelsCommon;
using EChannelType = ExternalChannelsCommon.EChannelType;
using ExternalChannel.Data;
using System.Linq;
using WSCloudSupport.WSAlmeVoCloud;
using WSCloudSupport;
using WSHTML5Support;

namespace ExternalChannel.Business
{
    public abstract class CreditCardsGetData : MappingsGetData
    {
        #region Properties
        /// <summary>
        /// Para indicar si la calidad de la INFORMACIÓN que ESTA EN WSALMEVO está CADUCADA o NO / PARA CONTROLAR EL REFRESCO DE LOS DATOS DE WSALMEVO.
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
        #endregion

        /// <summary>
        /// Id for identifying for PMS Generic.
        /// </summary>
        public Guid HotelChannelId { get; set; }
        /// <summary>
        /// User PMS to use when sending a request. Only for when get Data is called from BackOffice.
        /// </summary>
        public string PMSUserCommunication { get; set; }
        /// <summary>
        /// Password PMS to use when sending a request. Only for when get Data is called from BackOffice.
        /// </summary>
        public string PMSPasswordCommunication { get; set; }
        /// <summary>
        /// User Channel to use when sending a request. Only for when get Data is called from BackOffice.
        /// </summary>
        public string ChannelUserCommunication { get; set; }
        /// <summary>
        /// Password Channel to use when sending a request. Only for when get Data is called from BackOffice.
        /// </summary>
        public string ChannelPassCommunication { get; set; }
        /// <summary>
        /// Pms Hotel Code. Only for when get Data is called from BackOffice
        /// </summary>
        public string HotelCode { get; set; }
        /// <summary>
        /// Channel Hotel Code. Only for when get Data is called from BackOffice
        /// </summary>
        public string ChannelHotelCode { get; set; }
        /// <summary>
        /// Only For Cloud.
        /// </summary>
        public string UrlCloud { get; set; }
        /// <summary>
        /// Channel Type: BookingCom, GoogleHotel, etc.
        /// </summary>
        public EChannelType ChannelType { get; set; }
        /// <summary>
        /// Channel Communication EndPoint.
        /// </summary>
        public string ChannelEndPoint { get; set; }
        /// <summary>
        /// Channel Communication Specific EndPoints, if we need.
        /// </summary>
        public Dictionary<EUrlType, string> SpecificUrls { get; set; }
        /// <summary>
        /// Channel Default Configurations.
        /// </summary>
        public ChannelConfigurationDefault DefaultConfigurations { get; set; }
        /// <summary>
        /// Timeout.
        /// </summary>
        public int? Timeout { get; set; }

        /// <summary>
        /// Para indicar si la calidad de la INFORMACIÓN que ESTA EN WSALMEVO está CADUCADA o NO / PARA CONTROLAR EL REFRESCO DE LOS DATOS DE WSALMEVO.
        /// </summary>
        private bool _updateWSAlmeVoData = true;

        /// <summary>
        /// List of creditcards per channel.
        /// </summary>
        protected List<GenericChannelCreditCard> creditCardList = null;

        /// <summary>
        /// Both lists start as List&lt;DropDownElement&gt;; the Load methods cast to that type, so
        /// assigning any other IEnumerable to these properties makes them throw.
        /// </summary>
        public CreditCardsGetData()
        {
            PMSCreditCardsList = new List<DropDownElement>();
            ChannelCreditCardsList = new List<DropDownElement>();
        }

        public IEnumerable PMSCreditCardsList { get; set; }
        public IEnumerable ChannelCreditCardsList { get; set; }

        /// <summary>
        /// Get PMS generic for WS.
        /// </summary>
        protected override void LoadNHData()
        {
            // When the flag is false the WS data is not refreshed and PMSCreditCardsList keeps
            // whatever it already holds.
            if (_updateWSAlmeVoData)
            {
                // Create a new WSAlmeVo to resolve the conversation.
                var wsNH = WSAlmeVoUtils.GetAlmeVoService();
                // The conversation id joins channel type, hotel code and hotel channel id, so each
                // hotel and channel pair gets its own conversation.
                string conversationId = ChannelType.ToString() + HotelCode + HotelChannelId.ToHex();
                ResponseHotelsCompleteData response = WSAlmeVoUtils.GetCompleteData(wsNH, conversationId, conversationId, HotelCode, EWSDataType.CreditCardTypes);
                // Reads HotelsSuccessfully[0] right after this check, so it relies on AssertHotel
                // failing whenever no hotel came back.
                AssertHotel(response);
                if (response.HotelsSuccessfully[0].CreditCardTypesList != null)
                {
                    foreach (DralaTec.DtoCreditCardType creditCard in response.HotelsSuccessfully[0].CreditCardTypesList)
                        ((List<DropDownElement>)PMSCreditCardsList).Add(new DropDownElement() { Key = creditCard.CreditCardTypeCode, Value = creditCard.CreditCardTypeDescription });
                }
            }
        }

        /// <summary>
        /// Get PMS generic for Cloud.
        /// </summary>
        protected override void LoadCloudData()
        {
            // Entity and agency filters are passed as null and only credit card types are
            // requested; the casts pick the overload for the null arguments.
            var response = Cloud.GetCloudData(UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey, PMSUserCommunication, PMSPasswordCommunication, HotelCode, (Dictionary<EEntityFilterType, List<string>>)null, (Dictionary<EAgencyFilterType, List<string>>)null, NomenclatureID.CreditCardTypes);
            // Filters on the nomenclature id again, so any other nomenclature in the response is
            // ignored.
            foreach (KeyValueIDCollectionResponseOfNomenclatureID creditCardTypeElement in response.Nomenclatures.Where(x => x.ID == NomenclatureID.CreditCardTypes))
            {
                foreach (KeyValueResponseOfNomenclatureID creditCardType in creditCardTypeElement.Items)
                {
                    ((List<DropDownElement>)PMSCreditCardsList).Add(new DropDownElement() { Key = creditCardType.Key, Value = creditCardType.Value });
                }
            }
        }

        /// <summary>
        /// Get PMS generic for HTML5.
        /// </summary>
        protected override void LoadHTML5Data()
        {
            // UrlCloud is used as the HTML5 address as well, together with the PMS user, password
            // and hotel code set by the caller.
            var HTML5 = new HTML5(UrlCloud, PMSUserCommunication, PMSPasswordCommunication, HotelCode);
            var response = HTML5.GetPMSData((Dictionary<EEntityFilterType, List<string>>)null, (Dictionary<EAgencyFilterType, List<string>>)null, WSHTML5Support.Models.NomenclatureID.CreditCardTypes);
            foreach (WSHTML5Support.Models.KeyValueIDCollectionResponseOfNomenclatureID creditCardTypeElement in response.Nomenclatures.Where(x => x.ID == WSHTML5Support.Models.NomenclatureID.CreditCardTypes))
            {
                foreach (WSHTML5Support.Models.KeyValueResponseOfNomenclatureID creditCardType in creditCardTypeElement.Items)
                {
                    ((List<DropDownElement>)PMSCreditCardsList).Add(new DropDownElement() { Key = creditCardType.Key, Value = creditCardType.Value });
                }
            }
        }

        /// <summary>
        /// Get Channel generic for WS.
        /// </summary>
        public override void LoadChannelData()
        {
            // Base classes never fill creditCardList, so the channel list stays empty unless a
            // subclass loads it first.
            if (creditCardList != null)
            {
                // Items are appended without clearing, so calling this twice duplicates every
                // entry.
                foreach (GenericChannelCreditCard creditCard in creditCardList)
                {
                    ((List<DropDownElement>)ChannelCreditCardsList).Add(new DropDownElement() { Key = creditCard.CreditCardCode, Value = creditCard.CreditCardDescription });
                }
            }
        }
    }

    public class CreditCardsGetDataGenericGetData : CreditCardsGetData
    {
        public CreditCardsGetDataGenericGetData()
        {

        }
    }

    public class CreditCardsGetDataGenericGetDataCloud : CreditCardsGetDataGenericGetData
    {
        public CreditCardsGetDataGenericGetDataCloud()
        {

        }

        #region LoadPMSData
        /// <summary>
        /// The Cloud variant reads its PMS card types from the cloud service rather than the WS
        /// path.
        /// </summary>
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
        #endregion
    }

    public class CreditCardsGetDataByChannelType : CreditCardsGetData
    {
        public CreditCardsGetDataByChannelType()
        {

        }

        #region LoadChannelData
        public override void LoadChannelData()
        {
            // The list must be loaded before the base call, which only copies whatever is in
            // creditCardList.
            creditCardList = ExternalChannel.Data.GenericChannelCreditCard.GetAllByChannelType(ChannelType);
            base.LoadChannelData();
        }
        #endregion
    }


    public class CreditCardsGetDataByChannelTypeCloud : CreditCardsGetDataByChannelType
    {
        public CreditCardsGetDataByChannelTypeCloud()
        {

        }

        #region LoadPMSData
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
        #endregion
    }

    public class CreditCardsGetDataByChannelTypeHTML5 : CreditCardsGetDataByChannelType
    {
        public CreditCardsGetDataByChannelTypeHTML5()
        {
            
        }

        #region LoadPMSData
        /// <summary>
        /// The HTML5 variant reads its PMS card types through the HTML5 client.
        /// </summary>
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
        #endregion
    }

    public class CreditCardsBookingGetData : CreditCardsGetData
    {
        public CreditCardsBookingGetData()
        {

        }

        #region LoadChannelData
        public override void LoadChannelData()
        {
            var chnBookingImportClassifiers = new CHN_BookingImportClassifiers(ChannelUserCommunication, ChannelPassCommunication, ChannelHotelCode, ChannelEndPoint, SpecificUrls, DefaultConfigurations, Timeout);
            // The results are copied over to this object only when retrieval succeeds; on failure
            // the channel list is left as it was.
            if (chnBookingImportClassifiers.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelCreditCardsRQ))
                DataUtils.ShadowCopy(this, chnBookingImportClassifiers);
        }
        #endregion
    }

    public class CreditCardsBookingGetDataCloud : CreditCardsBookingGetData
    {
        public CreditCardsBookingGetDataCloud()
        {

        }

        #region LoadPMSData
        public override void LoadPMSData()
        {
            LoadCloudData();
        }
        #endregion
    }

    public class CreditCardsBookingGetDataHTML5 : CreditCardsBookingGetData
    {
        public CreditCardsBookingGetDataHTML5()
        {

        }

        #region LoadPMSData
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
        #endregion
    }
}
