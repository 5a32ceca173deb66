/*
 * Push channel derived from the cloud variant that overrides the creation step again, so each
 * indexed reservation group is created by the inherited MakeIndividualReservationsInHTML5 routine
 * and the cloud routine is bypassed.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public class CHN_GenericOTAPushSyncHTML5 : CHN_GenericOTAPushSyncCloud
    {
        #region Constructor
        public CHN_GenericOTAPushSyncHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
        #endregion

        #region Methods
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInHTML5(index);
        }
        #endregion
    }
}
