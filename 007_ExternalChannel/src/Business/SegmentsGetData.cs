/*
 * Holds the shared state and loaders for one segment mapping: hotel-side and channel-side
 * connection settings, the mapping type, and two IEnumerable lists that start as empty
 * List<DropDownElement> instances. Hotel-side market segments come from WSAlmeVo through
 * LoadNHData, from the cloud service through LoadCloudData or from the HTML5 client through
 * LoadHTML5Data, and each loader appends to PMSMarketSegmentsList. LoadChannelData turns
 * segmentList or sourceList, which subclasses fill first, into ChannelSegmentList entries.
 */
namespace ExternalChannel.Business
{
    #region using

    using ExternalChannelsCommon;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    public abstract class SegmentsGetData : MappingsGetData
    {
        #region Fields

        /// <summary>
        /// When false, LoadNHData adds nothing; it starts as true.
        /// </summary>
        private bool _updateWSAlmeVoData = true;

        /// <summary>
        /// Both lists are set by subclasses before the base LoadChannelData runs; while a list is
        /// null, its branch adds nothing.
        /// </summary>
        protected List<Data.GenericChannelSegment> segmentList = null;
        protected List<Data.GenericChannelSource> sourceList = null;

        #endregion

        #region Constructors

        public SegmentsGetData()
        {
            // Both lists start empty as List<DropDownElement> because every loader appends through
            // an as-cast to that type instead of creating its own list.
            this.PMSMarketSegmentsList = new List<DropDownElement>();
            this.ChannelSegmentList = new List<DropDownElement>();
        }

        #endregion

        #region Properties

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

        public ESegmentMappingType SegmentMappingType { get; set; }

        public Dictionary<EUrlType, string> SpecificUrls { get; set; }

        public Data.ChannelConfigurationDefault DefaultConfigurations { get; set; }

        public int? Timeout { get; set; }
        public int? GetServicesTimeout { get; set;}

        #endregion

        #region MappingsGetData

        public IEnumerable PMSMarketSegmentsList
        {
            get;
            set;
        }

        public IEnumerable ChannelSegmentList
        {
            get;
            set;
        }

        protected override void LoadNHData()
        {
            if (_updateWSAlmeVoData)
            {
                DralaTec.WSAlmeVoSrv service = WSAlmeVoUtils.GetAlmeVoService();
                // One string, made of the ChannelType name, then HotelCode, then GuidExt.ToHex of
                // HotelChannelId, fills both timestamp arguments; for example AvailPro with hotel
                // 123 starts "AvailPro123".
                string timeStamp = ChannelType.ToString() + this.HotelCode + GalreNex.GuidExt.ToHex(this.HotelChannelId);
                // Only the MarketSegments data type is requested, for this single hotel.
                DralaTec.ResponseHotelsCompleteData completeData = WSAlmeVoUtils.GetCompleteData(service, timeStamp, timeStamp, this.HotelCode, new EWSDataType[] { EWSDataType.MarketSegments });
                AssertHotel(completeData);
                // Only the first entry of HotelsSuccessfully is read, after AssertHotel has been
                // called; a null MarketSegmentsList adds nothing.
                if (completeData.HotelsSuccessfully[0].MarketSegmentsList != null)
                {
                    foreach (DralaTec.DtoMarketSegment elem in completeData.HotelsSuccessfully[0].MarketSegmentsList)
                        (this.PMSMarketSegmentsList as List<DropDownElement>).Add(new DropDownElement() { Key = elem.MarketSegmentCode, Value = elem.MarketSegmentDescription });
                }
            }
        }

        protected override void LoadCloudData()
        {
            // The two null arguments and the single MarketSegment nomenclature ID limit the
            // request to market segments, with timeout and public key taken from
            // GeneralConfiguration.
            var cloudMS = WSCloudSupport.Cloud.GetCloudData(UrlCloud, GeneralConfiguration.CloudTimeout, GeneralConfiguration.CloudPublicKey, this.PMSUserCommunication, this.PMSPasswordCommunication, this.HotelCode, null, null, new WSCloudSupport.WSAlmeVoCloud.NomenclatureID[] { WSCloudSupport.WSAlmeVoCloud.NomenclatureID.MarketSegment });

            // The result is filtered again by nomenclature ID, and each item's Key and Value are
            // appended in returned order.
            foreach (var segment in cloudMS.Nomenclatures.Where(x => x.ID == WSCloudSupport.WSAlmeVoCloud.NomenclatureID.MarketSegment))
            {
                foreach (var item in segment.Items)
                {
                    (this.PMSMarketSegmentsList as List<DropDownElement>).Add(new DropDownElement() { Key = item.Key, Value = item.Value });
                }
            }
        }

        protected override void LoadHTML5Data()
        {
            // A new HTML5 client is built on each call from UrlCloud and the hotel-side
            // credentials, so UrlCloud serves both the cloud and HTML5 paths.
            WSHTML5Support.HTML5 HTML5 = new WSHTML5Support.HTML5(UrlCloud, this.PMSUserCommunication, this.PMSPasswordCommunication, this.HotelCode);

            var cloudMS = HTML5.GetPMSData(null, null, new WSHTML5Support.Models.NomenclatureID[] { WSHTML5Support.Models.NomenclatureID.MarketSegment });

            foreach (var segment in cloudMS.Nomenclatures.Where(x => x.ID == WSHTML5Support.Models.NomenclatureID.MarketSegment))
            {
                foreach (var item in segment.Items)
                {
                    (this.PMSMarketSegmentsList as List<DropDownElement>).Add(new DropDownElement() { Key = item.Key, Value = item.Value });
                }
            }
        }

        public override void LoadChannelData()
        {
            // Only the list matching SegmentMappingType is read: segments for ChannelSegment and
            // sources for ChannelOrigin. Any other type, or a null list, leaves ChannelSegmentList
            // unchanged.
            if (SegmentMappingType == ESegmentMappingType.ChannelSegment && segmentList != null)
            {
                foreach (var item in segmentList)
                {
                    (this.ChannelSegmentList as List<DropDownElement>).Add(new DropDownElement() { Key = item.SegmentCode, Value = item.SegmentDescription });
                }
            }
            if (SegmentMappingType == ESegmentMappingType.ChannelOrigin && sourceList != null)
            {
                foreach (var item in sourceList)
                {
                    (this.ChannelSegmentList as List<DropDownElement>).Add(new DropDownElement() { Key = item.SourceCode, Value = item.SourceDescription });
                }
            }
        }

        #endregion
    }
}
