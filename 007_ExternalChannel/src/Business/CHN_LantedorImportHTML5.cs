/*
 * Sets the reservation step of the cloud import to the HTML5 routine, and keeps the cloud class's
 * extra special-request check.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;
using EUT = ExternalChannelsCommon.EUrlType;


namespace ExternalChannel.Business
{
    public class CHN_LantedorImportHTML5 : CHN_LantedorImportCloud
    {
        public CHN_LantedorImportHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow,
            string lblVersion, string version)
            :
            base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {

        }

        #region Overrides

        /// <summary>
        /// Replaces the cloud routine; this is the only behavior that differs from
        /// CHN_LantedorImportCloud.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            this.MakeIndividualReservationsInHTML5(index);
        }
        #endregion
    }
}
