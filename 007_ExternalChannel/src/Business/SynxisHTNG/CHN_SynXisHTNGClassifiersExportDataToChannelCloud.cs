/*
 * Adds no behaviour of its own, so all export work is inherited from the base class.
 */
using System;

namespace ExternalChannel.Business.SynxisHTNG
{
    public class CHN_SynXisHTNGClassifiersExportDataToChannelCloud : CHN_SynXisHTNGClassifiersExportDataToChannel
    {
        /// <summary>
        /// Passes all five arguments to the base constructor unchanged and in order.
        /// </summary>
        public CHN_SynXisHTNGClassifiersExportDataToChannelCloud(Data.HotelChannel hotel, Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, String lblVersion, String version)
            : base(hotel,  defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
    }
}
