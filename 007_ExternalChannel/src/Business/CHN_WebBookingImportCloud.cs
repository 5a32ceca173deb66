/*
 * Web booking import that sends each individual reservation through
 * MakeIndividualReservationsInCloud and inherits everything else from CHN_WebBookingImport.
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
    public class CHN_WebBookingImportCloud : CHN_WebBookingImport
    {
        public CHN_WebBookingImportCloud(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) :
            base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        /// <summary>
        /// The index pair is passed on unchanged to the cloud reservation method.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }
    }
}
