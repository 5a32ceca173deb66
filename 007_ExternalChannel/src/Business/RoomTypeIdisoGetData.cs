/*
 * Fills ChannelMealPlanList for room-type mapping from the generic regimen records stored for the
 * current ChannelType. Hotel-side loading stays with the base class and its Cloud and HTML5
 * subclasses.
 */
namespace ExternalChannel.Business
{
    #region using

    using ExternalChannelsCommon;
    using System.Collections.Generic;

    #endregion

    public class RoomTypeIdisoGetData : RoomTypeGetData
    {
        #region Constructors

        public RoomTypeIdisoGetData()
        {
        }

        #endregion

        #region RoomTypeGetData

        public override void LoadChannelData()
        {
            var mealPlanList = Data.GenericChannelRegimen.GetAllByChannelType(ChannelType);
            // A null result adds nothing. Each record is appended through a cast, so
            // ChannelMealPlanList must already hold a List<DropDownElement>.
            if (mealPlanList != null)
            {
                foreach (var item in mealPlanList)
                {
                    (this.ChannelMealPlanList as List<DropDownElement>).Add(new DropDownElement() { Key = item.ChannelMealPlanCode, Value = item.ChannelMealPlanDescription });
                }
            }
        }

        #endregion
    }
}
