/*
 * Pull channel with no overrides of its own: the constructor forwards every argument, so it
 * behaves exactly like CHN_GenericOTAPull.
 */
using System;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public class CHN_GenericOTAPullPrime : CHN_GenericOTAPull
    {
        #region Constructor
        public CHN_GenericOTAPullPrime(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
        #endregion
    }
}
