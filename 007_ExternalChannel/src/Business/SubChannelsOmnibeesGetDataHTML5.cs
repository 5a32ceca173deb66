/*
 * Omnibees sub-channel loader that sends its PMS-data step to the inherited HTML5 loader and keeps
 * everything else from the base.
 */
using ExternalChannel.Business;

namespace ExternalChannel.Business
{
    public class SubChannelsOmnibeesGetDataHTML5 : SubChannelsOmnibeesGetData
    {
        public SubChannelsOmnibeesGetDataHTML5()
            : base()
        {
        }
  
        public override void LoadPMSData()
        {
            LoadHTML5Data();
        }
    }
}
