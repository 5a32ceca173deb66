/*
 * Variant of SegmentsGetDataByChannelType whose hotel-side market segments come from
 * LoadCloudData, while channel segments and sources come from stored records.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsGetDataByChannelTypeCloud : SegmentsGetDataByChannelType
    {
        #region Constructors

        public SegmentsGetDataByChannelTypeCloud()
            : base () 
        {
        }

        #endregion

        #region SegmentsGetData

        public override void LoadPMSData()
        {
            LoadCloudData();
        }

        #endregion
    }
}
