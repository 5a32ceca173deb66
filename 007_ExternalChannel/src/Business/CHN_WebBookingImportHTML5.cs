/*
 * Derives from the cloud import but overrides the same hook again. As a result, individual
 * reservations go to MakeIndividualReservationsInHTML5, and the cloud path is never used by this
 * class.
 */
using System;
using System.Collections.Generic;
using CommonTraceLog;
using ExternalChannel.Data;
using ExternalChannel.CHNExceptions;

using OTA_EGDSMessages.OTA_2012A;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class CHN_WebBookingImportHTML5 : CHN_WebBookingImportCloud
    {
        public CHN_WebBookingImportHTML5(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) :
            base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInHTML5(index);
        }
    }
}
