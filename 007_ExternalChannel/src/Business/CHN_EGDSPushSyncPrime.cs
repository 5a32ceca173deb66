/*
 * Push-sync variant with no behaviour of its own: the constructor forwards its five arguments, so
 * parsing, reservation handling and responses all come from CHN_EGDSPushSync.
 */
using ExternalChannel.Data;
using OTA_EGDSMessages;
using System;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public class CHN_EGDSPushSyncPrime : CHN_EGDSPushSync
    {
        public CHN_EGDSPushSyncPrime(
            HotelChannel hotel
            , ChannelConfigurationDefault defaultConfigurations
            , DateTime dateTimeNow
            , string lblVersion
            , string version
            )
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
    }
}
