/*
 * Variant of SegmentsCubilisGetData whose hotel-side market segments come from LoadHTML5Data;
 * channel-side loading is inherited unchanged.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsCubilisGetDataHTML5 : SegmentsCubilisGetData
    {
        #region Constructors

        public SegmentsCubilisGetDataHTML5()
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
