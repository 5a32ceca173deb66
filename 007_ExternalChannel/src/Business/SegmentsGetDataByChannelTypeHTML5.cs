/*
 * Variant of SegmentsGetDataByChannelType whose hotel-side market segments come from
 * LoadHTML5Data, while channel segments and sources come from stored records.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsGetDataByChannelTypeHTML5 : SegmentsGetDataByChannelType
    {
        #region Constructors

        public SegmentsGetDataByChannelTypeHTML5()
            : base () 
        {
        }

        #endregion

        #region SegmentsGetData

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }

        #endregion
    }
}
