/*
 * Variant of SegmentsAvailProGetData whose hotel-side market segments come from LoadCloudData;
 * channel-side loading is inherited unchanged.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsAvailProGetDataCloud : SegmentsAvailProGetData
    {
        #region Constructors

        public SegmentsAvailProGetDataCloud()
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
