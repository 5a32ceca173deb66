/*
 * A push sync variant whose individual reservations are made through
 * MakeIndividualReservationsInCloud; everything else is inherited unchanged.
 */
namespace ExternalChannel.Business
{
    using OmnibeesMessages2014B.com.omnibees.pmscert;
    using System;
    using System.Collections.Generic;

    public class CHN_Omnibees2014BPushSyncCloud : CHN_Omnibees2014BPushSync
    {
        public CHN_Omnibees2014BPushSyncCloud(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        { }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }
    }
}
