using System;
using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business.SynxisHTNG
{
    /// <summary>
    /// SynXis HTNG asynchronous reservations for cloud PMS hotels; the HTML5 variant derives from
    /// this class and overrides the method again.
    /// </summary>
    public class CHN_SynxisHTNGPushAsyncCloud : CHN_SynxisHTNGPushAsync
    {
        public CHN_SynxisHTNGPushAsyncCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }
    }
}
