/*
 * Variant of SegmentsGetDataGenericGetData whose hotel-side market segments come from
 * LoadCloudData; channel-side loading is inherited unchanged.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsGetDataGenericGetDataCloud : SegmentsGetDataGenericGetData
    {
        #region Constructors

        public SegmentsGetDataGenericGetDataCloud()
            : base()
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
