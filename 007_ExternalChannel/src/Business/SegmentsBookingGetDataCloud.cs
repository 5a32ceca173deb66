namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    /// <summary>
    /// Variant of SegmentsBookingGetData whose hotel-side market segments come from LoadCloudData;
    /// channel-side loading is inherited unchanged.
    /// </summary>
    public class SegmentsBookingGetDataCloud : SegmentsBookingGetData
    {
        #region Constructors

        public SegmentsBookingGetDataCloud()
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
