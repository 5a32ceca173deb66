/*
 * Parity-rate loader for HTML5: channel origins load as in the parent, while PMS data comes from
 * the inherited HTML5 loader.
 */
using ExternalChannel.Business;
using ExternalChannel.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class SubChannelsParityRateGetDataHTML5 : SubChannelsParityRateGetData
    {
        public SubChannelsParityRateGetDataHTML5()
            : base()
        {
        }

        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
