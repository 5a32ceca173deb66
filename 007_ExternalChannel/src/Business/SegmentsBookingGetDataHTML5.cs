namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    /// <summary>
    /// Variant of SegmentsBookingGetData whose hotel-side market segments come from LoadHTML5Data;
    /// channel-side loading is inherited unchanged.
    /// </summary>
    public class SegmentsBookingGetDataHTML5 : SegmentsBookingGetData
    {
        #region Constructors

        public SegmentsBookingGetDataHTML5()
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
