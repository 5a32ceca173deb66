/*
 * Loads Expedia room types for attention mapping using the same pattern as the other channel
 * loaders. A room-rate request goes out only for the ChannelRoomType mapping. Its room type list
 * becomes ChannelElementList when the request succeeds. The Cloud and HTML5 subclasses override
 * only LoadPMSData, choosing the cloud or HTML5 loader.
 */
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class AttentionExpediaGetData : AttentionsGetDataByChannelType
    {
        public AttentionExpediaGetData() : base() { }

        public override void LoadChannelData()
        {
            // For every other mapping type, LoadChannelData does nothing.
            if (this.AttentionMappingType == EAttentionMappingType.ChannelRoomType)
            {
                // Built with the same settings as LanteDor, also without a separate services
                // timeout.
                var inputData = new CHN_ExpediaImportClassifiers(this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode, this.ChannelEndPoint, this.SpecificUrls, this.DefaultConfigurations, this.Timeout);
                // Failure leaves ChannelElementList unchanged.
                if (inputData.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    this.ChannelElementList = inputData.ChannelRoomTypeList;
            }
        }
    }

    public class AttentionExpediaGetDataCloud : AttentionExpediaGetData
    {
        public AttentionExpediaGetDataCloud() : base() { }

        public override void LoadPMSData() { this.LoadCloudData(); }
    }

    public class AttentionExpediaGetDataHTML5 : AttentionExpediaGetData
    {
        public AttentionExpediaGetDataHTML5() : base() { }

        public override void LoadPMSData() { this.LoadHTML5Data(); }
    }
}
