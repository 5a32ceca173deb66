/*
 * Cloud variant of the GuestCentric import that makes individual reservations through the HTML5
 * path instead of the cloud one; all other behaviour is inherited.
 */
namespace ExternalChannel.Business
{
    using System;
    using System.Collections.Generic;
    using ExternalChannel.Data;

    public class CHN_GuestCentricImportHTML5 : CHN_GuestCentricImportCloud
    {
        #region Constructor

        public CHN_GuestCentricImportHTML5(ExternalChannel.Data.HotelChannel hotel, ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {   
        }
        #endregion

        /// <summary>
        /// The index pair is passed on unchanged.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            this.MakeIndividualReservationsInHTML5(index);
        }
    }
}
