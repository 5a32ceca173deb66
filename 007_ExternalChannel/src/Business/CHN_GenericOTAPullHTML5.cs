/*
 * Pull channel built on the cloud variant that overrides the same creation step again, so each
 * indexed reservation group is created by the inherited MakeIndividualReservationsInHTML5 routine
 * and the cloud routine is never called.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public class CHN_GenericOTAPullHTML5 : CHN_GenericOTAPullCloud
    {
        #region Constructor
        public CHN_GenericOTAPullHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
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
