/*
 * Variant of RoomTypeIdisoGetData whose hotel-side data comes from LoadHTML5Data, while channel
 * meal plans still come from the inherited LoadChannelData.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion

    public class RoomTypeIdisoGetDataHTML5 : RoomTypeIdisoGetData
    {
        #region Constructors

        public RoomTypeIdisoGetDataHTML5()
            : base () 
        {
        }

        #endregion

        #region RoomTypeGetData

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }

        #endregion
    }
}
