/*
 * Routes the individual reservations of SynXis HTNG asynchronous pushes for HTML5 PMS hotels to
 * MakeIndividualReservationsInHTML5; the constructor only passes its arguments on.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business.SynxisHTNG
{
    /// <summary>
    /// SynXis HTNG asynchronous reservations for HTML5 PMS hotels.
    /// </summary>
    public class CHN_SynxisHTNGPushAsyncHTML5 : CHN_SynxisHTNGPushAsyncCloud
    {
        public CHN_SynxisHTNGPushAsyncHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }

        /// <summary>
        /// Replaces the cloud class's override, so this path does not reach
        /// MakeIndividualReservationsInCloud.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInHTML5(index);
        }
    }
}
