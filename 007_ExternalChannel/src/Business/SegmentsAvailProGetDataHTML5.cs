/*
 * Variant of SegmentsAvailProGetData whose hotel-side market segments come from LoadHTML5Data;
 * channel-side loading is inherited unchanged.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsAvailProGetDataHTML5 : SegmentsAvailProGetData
    {
        #region Constructors

        public SegmentsAvailProGetDataHTML5()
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
