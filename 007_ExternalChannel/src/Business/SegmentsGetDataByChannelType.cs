/*
 * Chosen by SegmentMappingType, reads the stored generic segments or sources for the current
 * ChannelType into segmentList or sourceList. It then lets SegmentsGetData.LoadChannelData append
 * that list to ChannelSegmentList. Other mapping types load nothing and add nothing.
 */
namespace ExternalChannel.Business
{
    #region using

    using ExternalChannelsCommon;

    #endregion

    public class SegmentsGetDataByChannelType : SegmentsGetData
    {
        #region Constructors

        public SegmentsGetDataByChannelType()
        {
        }

        #endregion

        #region SegmentsGetData

        public override void LoadChannelData()
        {
            // get mapping
            if (this.SegmentMappingType == ESegmentMappingType.ChannelSegment)
                this.segmentList = Data.GenericChannelSegment.GetAllByChannelType(this.ChannelType);
            else if (this.SegmentMappingType == ESegmentMappingType.ChannelOrigin)
                this.sourceList = Data.GenericChannelSource.GetAllByChannelType(this.ChannelType);


            base.LoadChannelData();
        }

        #endregion
    }
}
