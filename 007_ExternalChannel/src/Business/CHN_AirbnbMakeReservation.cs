/*
 * Two Airbnb reservation variants that only change where individual reservations are written.
 * CHN_AirbnbCloud uses MakeIndividualReservationsInCloud. CHN_AirbnbHTML5 derives from the Cloud
 * class but overrides again to use MakeIndividualReservationsInHTML5.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;

using GalreNex;
using CommonTraceLog;
using ExternalChannelsCommon;
using AirbnbMessages;
using System.Net.Sockets;
using System.Net.Http;
using System.Security.Authentication;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
    public class CHN_AirbnbCloud : CHN_Airbnb
    {
        public CHN_AirbnbCloud(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        /// <summary>
        /// The index pair is passed through unchanged.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }
    }

    public class CHN_AirbnbHTML5 : CHN_AirbnbCloud
    {
        public CHN_AirbnbHTML5(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInHTML5(index);
        }
    }

}
