/*
 * Changes only how individual reservations are made in the CHN_OmnibeesPull flow, sending each
 * call to the inherited cloud variant.
 */
using System;
using System.Collections.Generic;
using NewCentralApiClient;
using ExternalChannel.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
    public class CHN_OmnibeesPullCloud : CHN_OmnibeesPull
    {
        public CHN_OmnibeesPullCloud(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version) { }
        /// <summary>
        /// The index pair goes unchanged to MakeIndividualReservationsInCloud, and this override
        /// does not call base.MakeIndividualReservations.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }
    }
}
