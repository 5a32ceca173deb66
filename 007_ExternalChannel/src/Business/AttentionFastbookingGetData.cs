/*
 * Loads Fastbooking room types for attention mapping in the same way as the other channel loaders.
 * It also carries a Fastbooking export type that is fixed at construction and passed to the
 * importer. The Cloud and HTML5 subclasses forward that export type to the base constructor. They
 * override only LoadPMSData, choosing the cloud or HTML5 loader.
 */
using ExternalChannelsCommon;
using NewCentralApiClient;

namespace ExternalChannel.Business
{
    public class AttentionFastbookingGetData : AttentionsGetDataByChannelType
    {
        /// <summary>
        /// Starts as None and is read and written directly by FastbookingExportType. Because it is
        /// public, callers can also change it without going through the property.
        /// </summary>
        public EFastbookingExportType _fastbookingExportType = EFastbookingExportType.None;

        /// <summary>
        /// The value is stored before any load runs, so LoadChannelData always sees the type given
        /// here unless it is set again later.
        /// </summary>
        public AttentionFastbookingGetData(EFastbookingExportType fastbookingExportType) : base() { this.FastbookingExportType = fastbookingExportType; }

        public EFastbookingExportType FastbookingExportType
        {
            get { return _fastbookingExportType; }
            set { _fastbookingExportType = value; }
        }

        public override void LoadChannelData()
        {
            if (this.AttentionMappingType == EAttentionMappingType.ChannelRoomType)
            {
                // The export type is inserted between the endpoint and SpecificUrls. No separate
                // services timeout is passed.
                var inputData = new CHN_FastbookingImportClassifiers(this.ChannelUserCommunication, this.ChannelPassCommunication, this.ChannelHotelCode, this.ChannelEndPoint, this.FastbookingExportType, this.SpecificUrls, this.DefaultConfigurations, this.Timeout);
                // On a false result the previous ChannelElementList is kept.
                if (inputData.ClassifiersRetrieve(ChannelComunicationBase.EPostType.ChannelRoomRateRQ))
                    this.ChannelElementList = inputData.ChannelRoomTypeList;
            }
        }
    }

    public class AttentionFastbookingGetDataCloud : AttentionFastbookingGetData
    {
        public AttentionFastbookingGetDataCloud(EFastbookingExportType fastbookingExportType) : base(fastbookingExportType) { }

        public override void LoadPMSData() { this.LoadCloudData(); }
    }

    public class AttentionFastbookingGetDataHTML5 : AttentionFastbookingGetData
    {
        public AttentionFastbookingGetDataHTML5(EFastbookingExportType fastbookingExportType) : base(fastbookingExportType) { }

        public override void LoadPMSData() { this.LoadHTML5Data(); }
    }
}
