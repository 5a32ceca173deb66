/*
 * Loads LanteDor room types for attention mapping. Only the ChannelRoomType mapping triggers a
 * request. A successful retrieval replaces ChannelElementList with the importer's room type list.
 * The Cloud and HTML5 subclasses keep that behaviour and override only LoadPMSData.
 */
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class AttentionLanteDorGetData : AttentionsGetDataByChannelType
    {
        public AttentionLanteDorGetData() : base() { }

        public override void LoadChannelData()
        {
            // Other mapping types fall through with no request made.
            if (this.AttentionMappingType == EAttentionMappingType.ChannelRoomType)
            {
                var inputData = new CHN_LantedorImportClassifiers(this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode, this.ChannelEndPoint, this.SpecificUrls, this.DefaultConfigurations, this.Timeout);
                // ChannelElementList is assigned only when ClassifiersRetrieve reports success, so
                // a failed call keeps whatever list was there.
                if (inputData.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    this.ChannelElementList = inputData.ChannelRoomTypeList;
            }
        }
    }

    public class AttentionLanteDorGetDataCloud : AttentionLanteDorGetData
    {
        public AttentionLanteDorGetDataCloud() : base() { }

        public override void LoadPMSData() { this.LoadCloudData(); }
    }

    public class AttentionLanteDorGetDataHTML5 : AttentionLanteDorGetData
    {
        public AttentionLanteDorGetDataHTML5() : base() { }

        public override void LoadPMSData() { this.LoadHTML5Data(); }
    }
}
