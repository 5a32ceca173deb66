/*
 * Generic export loader that matches its base except that it sets GetChannelData to false on
 * construction.
 */
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class ExportToChannelGenericGetData : ExportToChannelGetData
    {

        public ExportToChannelGenericGetData()
            : base()
        {
            this.GetChannelData = false;
        }
    }
}
