/*
 * Variant of SegmentsBookAssistGetData whose hotel-side market segments come from LoadHTML5Data;
 * channel-side loading is inherited as is.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    public class SegmentsBookAssistGetDataHTML5 : SegmentsBookAssistGetData
    {
        #region Constructors

        public SegmentsBookAssistGetDataHTML5()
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
