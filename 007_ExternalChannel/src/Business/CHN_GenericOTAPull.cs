/*
 * Pull-mode generic OTA channel that adds no behaviour to CHN_GenericOTAReservations; its
 * constructor forwards the hotel, default configurations, current time and version labels
 * unchanged.
 */
using System;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public class CHN_GenericOTAPull : CHN_GenericOTAReservations
    {
        #region Constructor
        public CHN_GenericOTAPull(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
        #endregion
    }
}
