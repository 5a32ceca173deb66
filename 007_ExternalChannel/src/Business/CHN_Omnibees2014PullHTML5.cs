/*
 * Routes individual reservation creation to MakeIndividualReservationsInHTML5 instead of the
 * parent's cloud variant, while all pull, parsing and confirmation steps come unchanged from the
 * base classes.
 */
using System;
using ExternalChannel.Data;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    public class CHN_Omnibees2014PullHTML5 : CHN_Omnibees2014PullCloud
    {
        public CHN_Omnibees2014PullHTML5(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
        }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            this.MakeIndividualReservationsInHTML5(index);
        }
    }
}
