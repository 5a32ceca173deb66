namespace ExternalChannel.Business
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Classe responsável pela exportação de reservas via push
    /// </summary>
    public class CHN_Omnibees2014BPushSyncHTML5 : CHN_Omnibees2014BPushSyncCloud
    {
        public CHN_Omnibees2014BPushSyncHTML5(ExternalChannel.Data.HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        { }

        /// <summary>
        /// Operação de reserva individual HTLM5
        /// </summary>
        /// <param name="index"></param>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            // Overrides the cloud behaviour again, so this class writes individual reservations
            // through the HTML5 path instead of the cloud one.
            MakeIndividualReservationsInHTML5(index);
        }
    }
}
