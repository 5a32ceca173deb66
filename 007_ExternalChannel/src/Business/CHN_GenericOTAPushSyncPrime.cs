/*
 * Push channel with no overrides: the constructor forwards all arguments, so it behaves exactly
 * like CHN_GenericOTAPushSync.
 */
using System;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public class CHN_GenericOTAPushSyncPrime : CHN_GenericOTAPushSync
    {
        #region Constructor
        public CHN_GenericOTAPushSyncPrime(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
        #endregion
    }
}
