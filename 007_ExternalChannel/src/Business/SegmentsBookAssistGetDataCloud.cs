/*
 * Variant of SegmentsBookAssistGetData whose hotel-side market segments come from LoadCloudData;
 * channel-side loading is inherited as is.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsBookAssistGetDataCloud : SegmentsBookAssistGetData
    {
        #region Constructors

        public SegmentsBookAssistGetDataCloud()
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
