/*
 * Variant of SegmentsGuestCentricGetData whose hotel-side market segments come from LoadCloudData;
 * channel-side loading is inherited as is.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsGuestCentricGetDataCloud : SegmentsGuestCentricGetData
    {
        #region Constructors

        public SegmentsGuestCentricGetDataCloud()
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
