/*
 * Channel-type price pax loader whose PMS side is sent to LoadHTML5Data, an empty override, so no
 * PMS list is fetched from any service.
 */
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public class PricePaxTypesGetDataByChannelTypeHTML5 : PricePaxTypesGetDataByChannelType
    {
        public PricePaxTypesGetDataByChannelTypeHTML5()
            : base()
        { }

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }
    }
}
