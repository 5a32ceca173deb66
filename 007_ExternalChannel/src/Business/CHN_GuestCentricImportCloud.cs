/*
 * Variant of the GuestCentric import that changes only how individual reservations are made,
 * sending each one through the base class's cloud reservation path.
 */
namespace ExternalChannel.Business
{
    using System;
    using System.Collections.Generic;

    using ExternalChannel.Data;

    public class CHN_GuestCentricImportCloud : CHN_GuestCentricImport
    {
        #region Constructor

        public CHN_GuestCentricImportCloud(ExternalChannel.Data.HotelChannel hotel, ExternalChannel.Data.ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
        #endregion
        #region Métodos privados
        /// <summary>
        /// The index pair is passed on unchanged.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            this.MakeIndividualReservationsInCloud(index);
        }
        #endregion
    }
}
