/*
 * Pull variant that keeps the Cloud special-request check but sends each reservation group through
 * MakeIndividualReservationsInHTML5 instead of the Cloud path.
 */
using System.Collections.Generic;
using ExternalChannel.Data;
using OTA_EGDSMessages;
using System;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public class CHN_EGDSPullHTML5 : CHN_EGDSPullCloud
    {
        public CHN_EGDSPullHTML5(
            HotelChannel hotel
            , ChannelConfigurationDefault defaultConfigurations
            , DateTime dateTimeNow
            , string lblVersion
            , string version
            )
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {

        }

        /// <summary>
        /// This replaces the Cloud override, so the Cloud path is not used by this class.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInHTML5(index);
        }
    }
}
