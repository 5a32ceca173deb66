/*
 * Pull variant of CHN_EGDS with no behaviour of its own: the constructor passes the hotel, default
 * configuration, current time and version labels straight to the base.
 */
using ExternalChannel.Data;
using OTA_EGDSMessages;
using System;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public class CHN_EGDSPull : CHN_EGDS
    {
        public CHN_EGDSPull(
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
