/*
 * Pull variant identical to CHN_EGDSPull: the constructor only forwards its five arguments, so all
 * behaviour comes from CHN_EGDSPull and CHN_EGDS.
 */
using ExternalChannel.Data;
using OTA_EGDSMessages;
using System;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public class CHN_EGDSPullPrime : CHN_EGDSPull
    {
        public CHN_EGDSPullPrime(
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
