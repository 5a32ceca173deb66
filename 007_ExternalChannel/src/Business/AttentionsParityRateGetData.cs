/*
 * Loads parity-rate room types for attention mapping. It follows the same check, retrieve and copy
 * flow as the other channel loaders. Its importer is built from the channel key and
 * ParityRateChannelType rather than from URL, configuration and timeout settings. The Cloud and
 * HTML5 subclasses override only LoadPMSData.
 */
using ExternalChannelsCommon;
using NewCentralApiClient;

namespace ExternalChannel.Business
{
    public class AttentionsParityRateGetData : AttentionsGetDataByChannelType
    {
        public AttentionsParityRateGetData(): base() { }

        public override void LoadChannelData()
        {
            // Without the ChannelRoomType mapping, no importer is created.
            if (this.AttentionMappingType == EAttentionMappingType.ChannelRoomType)
            {
                // SpecificUrls, DefaultConfigurations and both timeouts are not passed here.
                var inputData = new CHN_ParityRateImportClassifiers(this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode, this.ChannelEndPoint, this.ChannelKey, this.ParityRateChannelType);
                // The list is copied only on success, and a failed retrieval keeps the previous
                // ChannelElementList.
                if (inputData.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    this.ChannelElementList = inputData.ChannelRoomTypeList;
            }
        }
    }

    public class AttentionsParityRateGetDataCloud : AttentionsParityRateGetData
    {
        public AttentionsParityRateGetDataCloud() : base() { }

        public override void LoadPMSData() { this.LoadCloudData(); }
    }

    public class AttentionsParityRateGetDataHTML5 : AttentionsParityRateGetData
    {
        public AttentionsParityRateGetDataHTML5() : base() { }

        public override void LoadPMSData() { this.LoadHTML5Data(); }
    }
}
