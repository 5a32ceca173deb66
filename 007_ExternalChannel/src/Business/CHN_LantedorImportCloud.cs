/*
 * Changes how the Lantedor import handles reservations. Individual reservations are created
 * through the cloud routine, and a special-request conversion check is added after the base
 * conversion checks.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;
using System.Xml.Serialization;
using CommonTraceLog;
using ExternalChannelsCommon;
using ElriRio;

namespace ExternalChannel.Business
{
    public class CHN_LantedorImportCloud : CHN_LantedorImport
    {
        public CHN_LantedorImportCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow,
            string lblVersion, string version)
            :
                base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
            
        }

        #region Overrides

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            this.MakeIndividualReservationsInCloud(index);
        }

        /// <summary>
        /// The special-request check runs only when the base checks left ErrorCode at None, so any
        /// error the base set is kept.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckSpecialRequestsConversion(reseObj);
        }

        #endregion
    }
}
