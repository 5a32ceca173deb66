/*
 * Push channel that keeps all of CHN_GenericOTAPushSync's parsing and response building, but
 * creates each indexed reservation group through the inherited MakeIndividualReservationsInCloud
 * routine instead of the base implementation.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public class CHN_GenericOTAPushSyncCloud : CHN_GenericOTAPushSync
    {
        #region Constructor
        public CHN_GenericOTAPushSyncCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
        #endregion

        #region Methods
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }
        #endregion
    }
}
