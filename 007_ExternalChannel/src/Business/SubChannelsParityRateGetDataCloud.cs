/*
 * Parity-rate loader for cloud: channel origins load as in the parent, while PMS data comes from
 * the inherited cloud loader.
 */
using ExternalChannel.Business;
using ExternalChannel.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class SubChannelsParityRateGetDataCloud : SubChannelsParityRateGetData
    {
        public SubChannelsParityRateGetDataCloud()
            : base()
        {
        }

        public override void LoadPMSData()
        {
            LoadCloudData();
        }
    }
}
