/*
 * Variant of SegmentsCubilisGetData whose hotel-side market segments come from LoadCloudData;
 * channel-side loading is inherited unchanged.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsCubilisGetDataCloud : SegmentsCubilisGetData
    {
        #region Constructors

        public SegmentsCubilisGetDataCloud()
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
