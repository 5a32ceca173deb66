namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    /// <summary>
    /// The Lantedor mapping, with hotel-side segments from the cloud service.
    /// </summary>
    public class SegmentsLanteDorGetDataCloud : SegmentsLanteDorGetData
    {
        #region Constructors

        public SegmentsLanteDorGetDataCloud()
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
