/*
 * Supplies both sides of the price pax type mapping. PMS price pax types are loaded through the
 * AlmeVo service into PMSPricesPaxTypesList, and channel entries are copied from pricePaxTypesList
 * into ChannelElementList. Subclasses choose where pricePaxTypesList comes from before calling
 * LoadChannelData. The cloud and HTML5 PMS loaders are empty here.
 */
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using EChannelType = ExternalChannelsCommon.EChannelType;
using GalreNex;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    public abstract class PricePaxTypesGetData : MappingsGetData
    {
        private bool _updateWSAlmeVoData = true;

        /// <summary>
        /// Null until a subclass assigns it; LoadChannelData then reads it.
        /// </summary>
        protected List<GenericChannelPricePaxType> pricePaxTypesList = null;

        protected bool UpdateWSAlmeVoData { get { return _updateWSAlmeVoData; } set { _updateWSAlmeVoData = value; } }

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
        /// Lists start empty so the loaders can cast them to List&lt;DropDownElement&gt; and
        /// append.
        /// </summary>
        public PricePaxTypesGetData()
        {
            this.PMSPricesPaxTypesList = new List<DropDownElement>();
            this.ChannelElementList = new List<DropDownElement>();
        }

        public IEnumerable PMSPricesPaxTypesList { get; set; }
        public IEnumerable ChannelElementList { get; set; }

        /// <summary>
        /// Adds to PMSPricesPaxTypesList without clearing it. Nothing is loaded when
        /// UpdateWSAlmeVoData is false.
        /// </summary>
        protected override void LoadNHData()
        {
            if (_updateWSAlmeVoData)
            {
                WSAlmeVoSrv almeVoService = WSAlmeVoUtils.GetAlmeVoService();
                // The same value serves as both user and password: the channel type name, then
                // HotelCode, then the ToHex form of HotelChannelId. For example, type name Abc
                // with code H1 gives AbcH1 followed by the hex digits.
                string user = this.ChannelType.ToString() + this.HotelCode + this.HotelChannelId.ToHex();

                ResponseHotelsCompleteData responseHotels =
                            WSAlmeVoUtils.GetCompleteData(
                                almeVoService,
                                user,
                                user,
                                this.HotelCode,
                                EWSDataType.PricePaxTypes);
                // Throws unless a successful hotel is present, which makes the [0] index below
                // valid.
                this.AssertHotel(responseHotels);

                if (responseHotels.HotelsSuccessfully[0].PricePaxTypesList != null)
                {
                    foreach (var item in responseHotels.HotelsSuccessfully[0].PricePaxTypesList)
                    {
                        ((List<DropDownElement>)this.PMSPricesPaxTypesList).Add(new DropDownElement()
                        {
                            Key = item.PricePaxTypeCode.ToString(),
                            Value = item.PricePaxTypeDescription
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Loads nothing, so cloud subclasses leave PMSPricesPaxTypesList as it is.
        /// </summary>
        protected override void LoadCloudData()
        {
        }

        /// <summary>
        /// Loads nothing either, for HTML5 subclasses.
        /// </summary>
        protected override void LoadHTML5Data()
        {
        }

        public override void LoadChannelData()
        {
            // A null list adds nothing. Each entry maps GuarantyCode to Key and
            // GuarantyDescription to Value and is appended without clearing.
            if (pricePaxTypesList != null)
            {
                foreach (var priceType in pricePaxTypesList)
                {
                    ((List<DropDownElement>)this.ChannelElementList).Add(new DropDownElement()
                    {
                        Key = priceType.GuarantyCode,
                        Value = priceType.GuarantyDescription
                    });
                }
            }
        }
    }
}
