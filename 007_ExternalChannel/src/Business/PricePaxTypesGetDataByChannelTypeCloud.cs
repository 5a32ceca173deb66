/*
 * Channel-type price pax loader whose PMS side is sent to LoadCloudData, an empty override, so no
 * PMS list is fetched from any service.
 */
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public class PricePaxTypesGetDataByChannelTypeCloud : PricePaxTypesGetDataByChannelType
    {
        public PricePaxTypesGetDataByChannelTypeCloud()
            : base()
        { }

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
    }
}
