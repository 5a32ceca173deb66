/*
 * Loads Cubilis room types as the channel-side list for attention mapping. Two subclasses change
 * only where PMS data is read from. LoadChannelData builds an importer from the inherited channel
 * settings and copies its room type list into ChannelElementList when retrieval succeeds. The
 * Cloud and HTML5 variants inherit this and override only LoadPMSData.
 */
using ExternalChannelsCommon;
using NewCentralApiClient;

namespace ExternalChannel.Business
{
    public class AttentionCubilisGetData : AttentionsGetDataByChannelType
    {
        public AttentionCubilisGetData(): base() { }

        public override void LoadChannelData()
        {
            // Any other mapping type returns at once and leaves ChannelElementList untouched.
            if (this.AttentionMappingType == EAttentionMappingType.ChannelRoomType)
            {
                // Cubilis is the only loader here that passes GetServicesTimeout as well as
                // Timeout.
                var inputData = new CHN_CubilisImportClassifiers(this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode, this.ChannelEndPoint, this.SpecificUrls, this.DefaultConfigurations, this.Timeout, this.GetServicesTimeout);
                // If retrieval returns false, ChannelElementList keeps its earlier value rather
                // than being cleared.
                if (inputData.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    this.ChannelElementList = inputData.ChannelRoomTypeList;
            }
        }
    }

    public class AttentionCubilisGetDataCloud : AttentionCubilisGetData
    {
        public AttentionCubilisGetDataCloud(): base() { }

        public override void LoadPMSData() { this.LoadCloudData(); }
    }

    public class AttentionCubilisGetDataHTML5 : AttentionCubilisGetData
    {
        public AttentionCubilisGetDataHTML5() : base() { }

        public override void LoadPMSData() { this.LoadHTML5Data(); }
    }
}
