/*
 * Variant of SegmentsGuestCentricGetData whose hotel-side market segments come from LoadHTML5Data;
 * channel-side loading is inherited as is.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsGuestCentricGetDataHTML5 : SegmentsGuestCentricGetData
    {
        #region Constructors

        public SegmentsGuestCentricGetDataHTML5()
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
