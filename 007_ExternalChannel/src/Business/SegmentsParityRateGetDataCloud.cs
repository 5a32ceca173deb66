/*
 * Variant of SegmentsParityRateGetData whose hotel-side market segments come from LoadCloudData;
 * channel-side loading is inherited as is.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsParityRateGetDataCloud : SegmentsParityRateGetData
    {
        #region Constructors

        public SegmentsParityRateGetDataCloud()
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
