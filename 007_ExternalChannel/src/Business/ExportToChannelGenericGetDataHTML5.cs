/*
 * Generic export loader that takes its PMS lists from the HTML5 PMS by sending LoadPMSData to
 * LoadHTML5Data instead of LoadNHData.
 */
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class ExportToChannelGenericGetDataHTML5 : ExportToChannelGenericGetData
    {

        public ExportToChannelGenericGetDataHTML5()
            : base()
        {
        }

        public override void LoadPMSData()
        {
            this.LoadHTML5Data();
        }
    }
}
