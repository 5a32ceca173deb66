/*
 * Keeps the cloud import's behaviour, including its special-requests check, but creates individual
 * reservations through the HTML5 path.
 */
using System;
using System.Collections.Generic;

using ExternalChannel.Data;
using NewCentralApiClient.Models;


namespace ExternalChannel.Business
{
    public class CHN_PegasusImportHTML5 : CHN_PegasusImportCloud
    {

        public CHN_PegasusImportHTML5(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version) { }

    
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            // This replaces the cloud routing from the parent class.
            MakeIndividualReservationsInHTML5(index);
        }

    }
}
