namespace ExternalChannel.Business
{ 
    #region using


    #endregion
        
    /// <summary>
    /// The Lantedor mapping, with hotel-side segments from the HTML5 client.
    /// </summary>
    public class SegmentsLanteDorGetDataHTML5 : SegmentsLanteDorGetData
    {
        #region Constructors

        public SegmentsLanteDorGetDataHTML5()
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
