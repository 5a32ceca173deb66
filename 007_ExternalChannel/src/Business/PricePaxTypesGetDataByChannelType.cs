/*
 * Fills pricePaxTypesList with every price pax type stored for ChannelType before the base copies
 * them into ChannelElementList.
 */
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannel.DralaTec;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public class PricePaxTypesGetDataByChannelType : PricePaxTypesGetData
    {
        public PricePaxTypesGetDataByChannelType()
            : base()
        { }

        public override void LoadChannelData()
        {
            this.pricePaxTypesList = GenericChannelPricePaxType.GetAllByChannelType(this.ChannelType);

            // Must follow the assignment, because the base reads pricePaxTypesList.
            base.LoadChannelData();
        }
    }
}
