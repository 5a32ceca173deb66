/*
 * Runs the Pegasus reservation import with two changes: individual reservations are created
 * through the cloud path, and a special-requests conversion check is added after the inherited
 * conversion checks.
 */
using System;
using System.Collections.Generic;

using ExternalChannel.Data;
using NewCentralApiClient.Models;


namespace ExternalChannel.Business
{
    public class CHN_PegasusImportCloud : CHN_PegasusImport
    {
        public CHN_PegasusImportCloud(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version) { }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }

        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);
            //Special requests

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) CheckSpecialRequestsConversion(reseObj);
        }
    }
}
