/*
 * Variant of RoomTypeIdisoGetData whose hotel-side data comes from LoadCloudData, while channel
 * meal plans still come from the inherited LoadChannelData.
 */
namespace ExternalChannel.Business
{ 
    #region using


    #endregion

    public class RoomTypeIdisoGetDataCloud : RoomTypeIdisoGetData
    {
        #region Constructors

        public RoomTypeIdisoGetDataCloud()
            : base () 
        {
        }

        #endregion

        #region RoomTypeGetData

        public override void LoadPMSData()
        {
            LoadCloudData();
        }

        #endregion
    }
}
