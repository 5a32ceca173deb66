/*
 * Two variants of the SiteMinder import that reuse its whole flow and change only how each
 * reservation is created. The cloud variant also adds a special-requests conversion check. The
 * HTML5 variant inherits that check and sends reservation creation down the HTML5 path instead.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;

namespace ExternalChannel.Business {

    public class CHN_SiteMinderImportCloud : CHN_SiteMinderImport {

        public CHN_SiteMinderImportCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version) {
        }

        protected override void MakeIndividualReservations(KeyValuePair<int, int> index) {
            MakeIndividualReservationsInCloud(index);
        }

        protected override void CheckReservationConversions(ChannelReservationInformation reseObj) {
            base.CheckReservationConversions(reseObj);
            // Special requests are converted only when the base conversion checks left no error on
            // the reservation.
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None) {
                CheckSpecialRequestsConversion(reseObj);
            }
        }
    }

    public class CHN_SiteMinderImportHTML5 : CHN_SiteMinderImportCloud {
        public CHN_SiteMinderImportHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version) {
        }

        /// <summary>
        /// Only the creation path changes; the special-requests check inherited from the cloud
        /// class still runs.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index) {
            MakeIndividualReservationsInHTML5(index);
        }
    }
}
