using ExternalChannelsCommon;
using ExternalChannel.Data;
using ExternalChannel.CHNExceptions;
using System;
using System.Collections.Generic;
using System.Web;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel Cubilis - Import Class HTML5
    /// </summary>
    public class CHN_CubilisImportHTML5 : CHN_CubilisImportCloud
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hotel"></param>
        /// <param name="defaultConfigurations"></param>
        /// <param name="dateTimeNow"></param>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="OverflowException"></exception>
        public CHN_CubilisImportHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// Cubilis import Individual messages creation for HTML5 reservations
        /// </summary>
        /// <param name="index">Pair where Key = Number of the package, Value = Number of reservation inside the package</param>
        /// <exception cref="ChannelAutomaticProcessException"></exception>
        /// <exception cref="CryptographicException"></exception>
        /// <exception cref="ChannelConfigurationException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="OverflowException"></exception>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            // This replaces the Cloud builder that would otherwise be inherited from
            // CHN_CubilisImportCloud. HTML5 reservations therefore take their own path, but they
            // still get the Cloud special-request conversion, because CheckReservationConversions
            // is not overridden here.
            MakeIndividualReservationsInHTML5(index);
        }
        #endregion Protected methods
    }
}
