/*
 * Variant of SegmentsParityRateGetData whose hotel-side market segments come from LoadHTML5Data;
 * channel-side loading is inherited as is.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsParityRateGetDataHTML5 : SegmentsParityRateGetData
    {
        #region Constructors

        public SegmentsParityRateGetDataHTML5()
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
