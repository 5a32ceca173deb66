/*
 * Pull channel that keeps all of CHN_GenericOTAPull's behaviour except one step: each reservation
 * group selected by the index pair is created through the inherited
 * MakeIndividualReservationsInCloud routine rather than the base implementation.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public class CHN_GenericOTAPullCloud : CHN_GenericOTAPull
    {
        #region Constructor
        public CHN_GenericOTAPullCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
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
