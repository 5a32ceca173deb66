/*
 * Fills dropdown key/value lists of currencies, and for BookAssist also payment methods, for
 * mapping PMS codes to channel codes. Each loader pulls the PMS side from one of three backends:
 * the NH web service, the Cloud API, or the HTML5 API. The channel side comes from the channel
 * itself or from stored generic currency records. LoadData runs LoadPMSData and then
 * LoadChannelData, and concrete subclasses choose both sources by overriding these two methods.
 * Every loader appends to lists created in the constructor and never clears them, so repeated
 * loads accumulate entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Web.Services.Protocols;
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using EChannelType = ExternalChannelsCommon.EChannelType;
using GalreNex;
using WSCloudSupport;
using WSHTML5Support;
using CloudModels = WSCloudSupport.WSAlmeVoCloud;
using HTML5Models = WSHTML5Support.Models;

namespace ExternalChannel.Business
{
    #region Mapping Classes
    /// <summary>
    /// Base for mapping loaders. LoadPMSData defaults to the NH source, and LoadChannelData does
    /// nothing unless a subclass overrides it.
    /// </summary>
    public abstract class MappingsGetData : ChannelComunicationBase
    {
        protected abstract void LoadNHData();
        protected abstract void LoadCloudData();
        protected abstract void LoadHTML5Data();

        public MappingsGetData()
        {
        }

        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            return null;
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            return null;
        }

        /// <summary>
        /// Used only on NH responses. On success it guarantees at least one entry in
        /// HotelsSuccessfully, which is why callers can index [0] right after it.
        /// </summary>
        protected void AssertHotel(ResponseHotelsCompleteData response)
        {
            Assert(response);
            // A null or empty success array counts as failure even when the overall status code is
            // 0.
            if (response.HotelsSuccessfully == null || response.HotelsSuccessfully.Length < 1)
            {
                // Only the first hotel error is surfaced; any others are dropped.
                if (response.HotelsError != null && response.HotelsError.Length != 0)
                    throw new ServicesException(response.HotelsError[0].ErrorCode, response.HotelsError[0].Error);
                // Reached when nothing succeeded and no specific error came back, so the code -1
                // is used.
                throw new ServicesException(-1, "Generic Exception");
            }
        }

        /// <summary>
        /// Any non-zero StatusCode is treated as failure and carried into the ServicesException
        /// together with the service's message.
        /// </summary>
        protected void Assert(WSResponseBase response)
        {
            if (response == null) throw new ArgumentNullException("No answer from the webservice");
            if (response.StatusCode != 0)
                throw new ServicesException(response.StatusCode, response.StatusMessage);
        }
        /// <summary>
        /// Loads the Hotel data from the PMS
        /// </summary>
        public virtual void LoadPMSData()
        {
            // Default PMS source is the NH web service; Cloud and HTML5 subclasses override this
            // method to call their own loader instead.
            LoadNHData();
        }
        /// <summary>
        /// Loads the Hotel Data from the Channel
        /// </summary>
        public virtual void LoadChannelData()
        {
        }

        /// <summary>
        /// Loads the hotel data: PMSData and ChannelData
        /// </summary>
        public virtual void LoadData()
        {
            // PMS data loads first; if it throws, for example from AssertHotel, channel data is
            // never loaded.
            LoadPMSData();
            LoadChannelData();
        }
    }

    /// <summary>
    /// Holds the connection settings shared by all currency loaders. The PMS-side loaders for the
    /// NH, Cloud and HTML5 backends live here. Subclasses decide which one LoadPMSData uses and
    /// where channel currencies come from.
    /// </summary>
    public abstract class CurrenciesGetData : MappingsGetData
    {
        /// <summary>
        /// When false, the NH loader skips its web service call entirely and leaves the PMS lists
        /// empty. The Cloud and HTML5 loaders ignore this flag.
        /// </summary>
        private bool _updateWSAlmeVoData = true;

        protected bool UpdateWSAlmeVoData
        {
            get { return _updateWSAlmeVoData; }
            set { _updateWSAlmeVoData = value; }
        }

        public Guid HotelChannelId { get; set; }
        public string PMSUserCommunication { get; set; }
        public string PMSPasswordCommunication { get; set; }
        /// <summary>
        /// Used when the channel authentication is made with userName and password information
        /// </summary>
        public string ChannelUserCommunication { get; set; }
        public string ChannelPassCommunication { get; set; }
        public string HotelCode { get; set; }
        public string ChannelHotelCode { get; set; }
        public string UrlCloud { get; set; }
        public EChannelType ChannelType { get; set; }
        public string ChannelEndPoint { get; set; }
        public Dictionary<EUrlType, string> SpecificUrls { get; set; }
        public ChannelConfigurationDefault DefaultConfigurations { get; set; }
        public int? Timeout { get; set; }

        /// <summary>
        /// The three lists are exposed as IEnumerable but created as List&lt;DropDownElement&gt;.
        /// Every loader casts them back, so assigning any other type through a setter makes the
        /// next load throw InvalidCastException.
        /// </summary>
        public CurrenciesGetData()
        {
            PMSCurrenciesList = new List<DropDownElement>();
            ChannelCurrenciesList = new List<DropDownElement>();
            PMSPaymentMethodList = new List<DropDownElement>();
        }

        /// <summary>
        ///Gets the Pms Currencies List 
        /// </summary>
        public IEnumerable PMSCurrenciesList { get; set; }
        /// <summary>
        ///Gets the Pms Payment Method List 
        /// </summary>
        public IEnumerable PMSPaymentMethodList { get; set; }
        /// <summary>
        ///Gets the Channel Currencies List 
        /// </summary>
        public IEnumerable ChannelCurrenciesList { get; set; }

        /// <summary>
        /// Asks the NH web service for currencies only; payment methods are left empty here.
        /// </summary>
        protected override void LoadNHData()
        {
            if (_updateWSAlmeVoData)
            {
                WSAlmeVoSrv wss = WSAlmeVoUtils.GetAlmeVoService();
                // The token joins channel type, hotel code and the hex form of HotelChannelId; for
                // example AvailPro with hotel H01 gives "AvailProH01" followed by that hex. The
                // same value is passed for both token arguments.
                string token = ChannelType.ToString() + HotelCode + GuidExt.ToHex(HotelChannelId);
                ResponseHotelsCompleteData completeData = WSAlmeVoUtils.GetCompleteData(wss, token, token, HotelCode,
                                                                                           EWSDataType.Currencies);
                // Must run before the [0] index below, because it throws when the success array is
                // null or empty.
                AssertHotel(completeData);
                // A null currency list is simply skipped, leaving no PMS currencies without
                // raising an error.
                if (completeData.HotelsSuccessfully[0].CurrencysList != null)
                    foreach (DtoCurrency dc in completeData.HotelsSuccessfully[0].CurrencysList)
                        ((List<DropDownElement>)PMSCurrenciesList).Add(new DropDownElement() { Key = dc.CurrencyCode, Value = dc.CurrencyDescription });
            }            
        }

        /// <summary>
        /// Requests only the currency nomenclature from the Cloud API, authenticated with the PMS
        /// credentials and hotel code. It then flattens each matching nomenclature's items into
        /// key/value dropdown entries.
        /// </summary>
        protected override void LoadCloudData()
        {
            CloudModels.NomenclatureResponse numResponse = Cloud.GetCloudData(UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey, PMSUserCommunication, PMSPasswordCommunication, HotelCode, null, null, new CloudModels.NomenclatureID[] { CloudModels.NomenclatureID.Currencys });

            // The response is filtered by ID, so nomenclatures of any other type in the response
            // are ignored.
            foreach (var kvNomenclatureID in numResponse.Nomenclatures.Where(x => x.ID == CloudModels.NomenclatureID.Currencys))
                foreach (var kvResponse in kvNomenclatureID.Items)
                    ((List<DropDownElement>)PMSCurrenciesList).Add(new DropDownElement() { Key = kvResponse.Key, Value = kvResponse.Value });
        }

        /// <summary>
        /// HTML5 counterpart of LoadCloudData. It builds a client from UrlCloud and the PMS
        /// credentials, then reads only currencies.
        /// </summary>
        protected override void LoadHTML5Data()
        {
            HTML5 html_5 = new HTML5(UrlCloud, PMSUserCommunication, PMSPasswordCommunication, HotelCode);

            var result = html_5.GetPMSData(null, null, new HTML5Models.NomenclatureID[] { HTML5Models.NomenclatureID.Currencys });

            foreach (var kvNomenclatureID in result.Nomenclatures.Where(x => x.ID == HTML5Models.NomenclatureID.Currencys))
                foreach (var kvResponse in kvNomenclatureID.Items)
                    ((List<DropDownElement>)PMSCurrenciesList).Add(new DropDownElement() { Key = kvResponse.Key, Value = kvResponse.Value });
        }

        /// <summary>
        /// Reads channel currencies from stored generic records for the given channel type. A null
        /// result leaves the channel list empty.
        /// </summary>
        protected virtual void LoadChannelDataByType(EChannelType channelType)
        {
            var dataList = GenericChannelCurrency.GetAllByChannelType(channelType);
            if (dataList != null)
                foreach (GenericChannelCurrency gcc in dataList)
                    ((List<DropDownElement>)ChannelCurrenciesList).Add(new DropDownElement() { Key = gcc.CurrencyCode, Value = gcc.CurrencyDescription });
        }
    }

    /// <summary>
    /// Booking variant: channel currencies are fetched live from the channel, and PMS currencies
    /// come from NH by default.
    /// </summary>
    public class CurrenciesBookingGetData : CurrenciesGetData
    {
        public CurrenciesBookingGetData()
        {
        }

        /// <summary>
        /// Builds a classifier retriever from the channel credentials, endpoint, URLs, defaults and
        /// timeout, then asks it for channel currencies.
        /// </summary>
        public override void LoadChannelData()
        {
            CHN_BookingImportClassifiers bic = new CHN_BookingImportClassifiers(ChannelUserCommunication,
                                                                                ChannelPassCommunication, ChannelHotelCode,
                                                                                ChannelEndPoint, SpecificUrls, DefaultConfigurations,
                                                                                Timeout);
            // DataUtils.ShadowCopy is called with this instance and the retriever only when
            // retrieval returns true. On false it is skipped and the channel list stays as it was.
            if (bic.ClassifiersRetrieve(EPostType.ChannelCurrenciesRQ))
                DataUtils.ShadowCopy(this, bic);
        }
    }

    /// <summary>
    /// Booking channel currencies combined with Cloud PMS currencies.
    /// </summary>
    public class CurrenciesBookingGetDataCloud : CurrenciesBookingGetData
    {
        public CurrenciesBookingGetDataCloud()
        {
        }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    /// <summary>
    /// Booking channel currencies combined with HTML5 PMS currencies.
    /// </summary>
    public class CurrenciesBookingGetDataHTML5 : CurrenciesBookingGetData
    {
        public CurrenciesBookingGetDataHTML5()
        {
        }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }

    /// <summary>
    /// Generic variant: channel currencies come from stored records matching the ChannelType
    /// property.
    /// </summary>
    public class CurrenciesGenericGetData : CurrenciesGetData
    {
        public CurrenciesGenericGetData()
        {
        }

        public override void LoadChannelData()
        {
            LoadChannelDataByType(ChannelType);
        }
    }

    /// <summary>
    /// Generic channel currencies combined with Cloud PMS currencies.
    /// </summary>
    public class CurrenciesGenericGetDataCloud : CurrenciesGenericGetData
    {
        public CurrenciesGenericGetDataCloud()
        {
        }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    /// <summary>
    /// Generic channel currencies combined with HTML5 PMS currencies.
    /// </summary>
    public class CurrenciesGenericGetDataHTML5 : CurrenciesGenericGetData
    {
        public CurrenciesGenericGetDataHTML5()
        {
        }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }

    /// <summary>
    /// BookAssist variant, which also loads PMS payment methods. It does not override
    /// LoadChannelData, so the inherited no-op leaves ChannelCurrenciesList empty.
    /// </summary>
    public class CurrenciesBookAssistGetData : CurrenciesGetData
    {
        public CurrenciesBookAssistGetData()
        {
        }

        /// <summary>
        /// Same NH call as the base, except both Currencies and PaymentTypes are requested in a
        /// single round trip.
        /// </summary>
        protected override void LoadNHData()
        {
            if (UpdateWSAlmeVoData)
            {
                WSAlmeVoSrv wss = WSAlmeVoUtils.GetAlmeVoService();
                string token = ChannelType.ToString() + HotelCode + GuidExt.ToHex(HotelChannelId);
                ResponseHotelsCompleteData completeData = WSAlmeVoUtils.GetCompleteData(wss, token, token, HotelCode,
                                                                                           EWSDataType.Currencies, EWSDataType.PaymentTypes);
                // Guards both [0] reads below; each list is then null-checked on its own.
                AssertHotel(completeData);
                if (completeData.HotelsSuccessfully[0].CurrencysList != null)
                    foreach (DtoCurrency dc in completeData.HotelsSuccessfully[0].CurrencysList)
                        ((List<DropDownElement>)PMSCurrenciesList).Add(new DropDownElement() { Key = dc.CurrencyCode, Value = dc.CurrencyDescription });

                // Payment types go into PMSPaymentMethodList, which only BookAssist loaders fill.
                if (completeData.HotelsSuccessfully[0].PaymentTypesList != null)
                    foreach (DtoPaymentType id in completeData.HotelsSuccessfully[0].PaymentTypesList)
                        ((List<DropDownElement>)PMSPaymentMethodList).Add(new DropDownElement() { Key = id.PaymentTypeCode, Value = id.PaymentTypeDescription });
            }
        }
    }

    /// <summary>
    /// BookAssist on Cloud. It overrides LoadCloudData to fetch currencies and payment methods
    /// together, and routes LoadPMSData to it.
    /// </summary>
    public class CurrenciesBookAssistGetDataCloud : CurrenciesBookAssistGetData
    {
        public CurrenciesBookAssistGetDataCloud()
        {
        }

        protected override void LoadCloudData()
        {
            CloudModels.NomenclatureResponse numResponse = Cloud.GetCloudData(UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey, PMSUserCommunication, PMSPasswordCommunication, HotelCode, null, null, new CloudModels.NomenclatureID[] { CloudModels.NomenclatureID.Currencys, CloudModels.NomenclatureID.PaymentMethods });

            foreach (var kvNomenclatureID in numResponse.Nomenclatures.Where(x => x.ID == CloudModels.NomenclatureID.Currencys))
                foreach (var kvResponse in kvNomenclatureID.Items)
                    ((List<DropDownElement>)PMSCurrenciesList).Add(new DropDownElement() { Key = kvResponse.Key, Value = kvResponse.Value });

            // The second pass over the same response picks out payment methods, so one request
            // serves both lists.
            foreach (var kvNomenclatureID in numResponse.Nomenclatures.Where(x => x.ID == CloudModels.NomenclatureID.PaymentMethods))
                foreach (var kvResponse in kvNomenclatureID.Items)
                    ((List<DropDownElement>)PMSPaymentMethodList).Add(new DropDownElement() { Key = kvResponse.Key, Value = kvResponse.Value });
        }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    /// <summary>
    /// BookAssist on HTML5. It mirrors the Cloud variant, with one HTML5 request returning both
    /// nomenclatures.
    /// </summary>
    public class CurrenciesBookAssistGetDataHTML5 : CurrenciesBookAssistGetData
    {
        public CurrenciesBookAssistGetDataHTML5()
        {
        }

        protected override void LoadHTML5Data()
        {
            HTML5 html_5 = new HTML5(UrlCloud, PMSUserCommunication, PMSPasswordCommunication, HotelCode);

            var result = html_5.GetPMSData(null, null, new HTML5Models.NomenclatureID[] { HTML5Models.NomenclatureID.Currencys, HTML5Models.NomenclatureID.PaymentMethods });

            foreach (var kvNomenclatureID in result.Nomenclatures.Where(x => x.ID == HTML5Models.NomenclatureID.Currencys))
                foreach (var kvResponse in kvNomenclatureID.Items)
                    ((List<DropDownElement>)PMSCurrenciesList).Add(new DropDownElement() { Key = kvResponse.Key, Value = kvResponse.Value });

            foreach (var kvNomenclatureID in result.Nomenclatures.Where(x => x.ID == HTML5Models.NomenclatureID.PaymentMethods))
                foreach (var kvResponse in kvNomenclatureID.Items)
                    ((List<DropDownElement>)PMSPaymentMethodList).Add(new DropDownElement() { Key = kvResponse.Key, Value = kvResponse.Value });
        }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }

    /// <summary>
    /// AvailPro variant; its channel currencies come from stored generic records.
    /// </summary>
    public class CurrenciesAvailProGetData : CurrenciesGetData
    {
        public CurrenciesAvailProGetData()
        {
        }

        public override void LoadChannelData()
        {
            // The channel type is fixed to AvailPro here, regardless of the ChannelType property.
            var dataList = GenericChannelCurrency.GetAllByChannelType(EChannelType.AvailPro);
            if (dataList != null)
                foreach (GenericChannelCurrency gcc in dataList)
                    ((List<DropDownElement>)ChannelCurrenciesList).Add(new DropDownElement() { Key = gcc.CurrencyCode, Value = gcc.CurrencyDescription });
        }
    }

    /// <summary>
    /// AvailPro stored channel currencies combined with Cloud PMS currencies.
    /// </summary>
    public class CurrenciesAvailProGetDataCloud : CurrenciesAvailProGetData
    {
        public CurrenciesAvailProGetDataCloud()
        {
        }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }

    /// <summary>
    /// AvailPro stored channel currencies combined with HTML5 PMS currencies.
    /// </summary>
    public class CurrenciesAvailProGetDataHTML5 : CurrenciesAvailProGetData
    {
        public CurrenciesAvailProGetDataHTML5()
        {
        }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }


    #endregion
}
