/*
 * Concrete price pax type loader with no overrides. Nothing here assigns pricePaxTypesList, so
 * LoadChannelData adds nothing unless it is set.
 */
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public class PricePaxTypesGetDataGenericGetData : PricePaxTypesGetData
    {
        public PricePaxTypesGetDataGenericGetData()
            : base()
        { }
    }
}
