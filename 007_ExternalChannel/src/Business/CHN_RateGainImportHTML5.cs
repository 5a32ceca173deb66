/*
 * A RateGain reservation importer that reuses the cloud importer's construction and flow, but
 * sends each individual reservation step to MakeIndividualReservationsInHTML5 instead.
 */
using ExternalChannel.Data;
using System;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    ///----------------------------------------------
    /// <summary>
    /// Este es un componente que permite recibir reservas
    /// enviadas por el operador RateGain
    /// </summary>
    ///----------------------------------------------
    public class CHN_RateGainImportHTML5 : CHN_RateGainImportCloud
    {
        //------------------------------------------------------
        public CHN_RateGainImportHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
           
        }//CHN_RateGainImportHTML5
        //---------------------------------------------------
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            // Because base.MakeIndividualReservations is not called, the
            // MakeIndividualReservationsInCloud path inherited from CHN_RateGainImportCloud is
            // skipped, and the index pair goes unchanged to the HTML5 routine.
            this.MakeIndividualReservationsInHTML5(index);
        }//MakeIndividualReservations
        //---------------------------------------------------
    }
}
