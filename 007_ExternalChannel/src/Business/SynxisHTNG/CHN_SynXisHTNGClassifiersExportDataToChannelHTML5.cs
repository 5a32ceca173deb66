/*
 * Like the Cloud variant, declares only a constructor, so all behaviour comes from the base class.
 */
using System;

namespace ExternalChannel.Business.SynxisHTNG
{
    public class CHN_SynXisHTNGClassifiersExportDataToChannelHTML5 : CHN_SynXisHTNGClassifiersExportDataToChannel
    {
        /// <summary>
        /// Hands hotel, defaults, time, label and version to the base constructor unchanged.
        /// </summary>
        public CHN_SynXisHTNGClassifiersExportDataToChannelHTML5(Data.HotelChannel hotel, Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, String lblVersion, String version)
            : base(hotel,  defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
    }
}
