/*
 * Generic price pax type loader whose PMS side is sent to the empty LoadCloudData, so no AlmeVo
 * call is made.
 */
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public class PricePaxTypesGetDataGenericGetDataCloud : PricePaxTypesGetDataGenericGetData
    {
        public PricePaxTypesGetDataGenericGetDataCloud()
            : base()
        { }

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
    }
}
