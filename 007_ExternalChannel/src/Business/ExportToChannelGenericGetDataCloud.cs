/*
 * Generic export loader that takes its PMS lists from the cloud PMS by sending LoadPMSData to
 * LoadCloudData instead of LoadNHData.
 */
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class ExportToChannelGenericGetDataCloud : ExportToChannelGenericGetData
    {

        public ExportToChannelGenericGetDataCloud()
            : base()
        {
        }

        public override void LoadPMSData()
        {
            this.LoadCloudData();
        }
    }
}
