using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using System;
using System.Collections.Generic;
using System.Web;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel Cubilis - Import Class Cloud
    /// </summary>
    public class CHN_CubilisImportCloud : CHN_CubilisImport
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
        public CHN_CubilisImportCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }

        #endregion Constructors

        #region Protected methods

        /// <summary>
        /// Cubilis import Individual messages creation for Cloud reservations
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
            // Cloud reservations are built by the Cloud-specific routine from the base class
            // rather than the base import's own message builder. The index pair identifies the
            // package and the reservation inside it, and is passed on unchanged.
            MakeIndividualReservationsInCloud(index);
        }

        /// <summary>
        /// Checks for reservation conversions needed for Cloud reservations
        /// </summary>
        /// <param name="reseObj"></param>
        /// <exception cref="ChannelReservationException"></exception>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            // The base conversions run first and may set an error code on the reservation.
            // Everything after this depends on that result, so this call must stay first.
            base.CheckReservationConversions(reseObj);

            // Special requests are converted only when the base checks left no error. A
            // reservation that already failed is not processed further.
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                //Special requests
                this.CheckSpecialRequestsConversion(reseObj);
        }

        #endregion Protected methods
    }
}
