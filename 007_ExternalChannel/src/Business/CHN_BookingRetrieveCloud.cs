using System;
using System.Collections.Generic;
using WebBookingMessages;
using ExternalChannel.Data;
using OmnibeesMessages;
using ExternalChannelsCommon;
using CommonTraceLog = CommonTraceLog.CommonTraceLog;
using BookingMessages;


namespace ExternalChannel.Business
{
    /// <summary>
    /// This class provides a negotiation with BOOKING Channel for retrieval reservations
    /// </summary>
    public class CHN_BookingRetrieveCloud : CHN_BookingRetrievePrime 
    {
        /// <summary>
        /// Uses the same retrieval and parsing as Prime; only storing the reservations differs.
        /// </summary>
        public CHN_BookingRetrieveCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow,string lblVersion, string version)
            :base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            // The room records are stored through the Cloud path.
            MakeIndividualReservationsInCloud(index);
        }
    }
}
