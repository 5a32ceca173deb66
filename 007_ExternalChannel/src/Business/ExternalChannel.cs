/*
 * Supplies two SweetInn export variants and a handler for asynchronous Synxis HTNG inventory-count
 * responses. The export variants pass every constructor argument to the base class and differ only
 * in which data lookup they run and which web-service guest-count type they return. The handler
 * reads the response's Items list and derives success from a SuccessType entry. It joins warning
 * and error codes into one message and records it against the response's correlation ID.
 */
using NewCentralApiClient;
using System;
using System.Collections.Generic;
using System.Linq;
using SynxisHTNGMessages;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business {
    public class CHN_SweetInnExportPMSDataCloud : CHN_SweetInnExportPMSData {

        public CHN_SweetInnExportPMSDataCloud(Data.HotelChannel hotel, DateTime dateTimeNow, Data.ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version) { }

        protected override void FindPMSDataToExport() {
            FindCloudDataToExport();
        }

        /// <summary>
        /// The guest count is always flagged per room, and pmsData is not read.
        /// </summary>
        protected override object ParticularGetGuestCount(Data.PMSData pmsData) {
            return new WSCloud.GuestCountType { IsPerRoomSpecified = true, IsPerRoom = true };
        }
    }

    public class CHN_SweetInnExportPMSDataHTML5 : CHN_SweetInnExportPMSData {
        public CHN_SweetInnExportPMSDataHTML5(Data.HotelChannel hotel, DateTime dateTimeNow, Data.ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version) { }

        protected override void FindPMSDataToExport() {
            FindHTML5DataToExport();
        }

        /// <summary>
        /// Mirrors the cloud variant but builds the HTML5 model's GuestCountType.
        /// </summary>
        protected override object ParticularGetGuestCount(Data.PMSData pmsData) {
            return new WSHTML5Support.Models.GuestCountType { IsPerRoomSpecified = true, IsPerRoom = true };
        }
    }

    public class CHN_SynxisHTNGAsyncExportNotification : ChannelAsyncExportNotification {
        public CHN_SynxisHTNGAsyncExportNotification(object channelNotification) {
            ChannelNotification = channelNotification;
        }

        protected object ChannelNotification { get; set; }

        /// <summary>
        /// Starts from Fail with an empty ID, so input that is not a SynxisHTNGRequest carrying
        /// OTA_HotelInvCountNotifRS records nothing.
        /// </summary>
        public override void ProcessChannelNotification() {
            string reservationID = String.Empty;
            Data.EChannelResponse channelResponse = Data.EChannelResponse.Fail;
            string erros = String.Empty;
            string warnings = String.Empty;
            List<string> msg = new List<string>();

            SynxisHTNGRequest request = ChannelNotification as SynxisHTNGRequest;

            if (request != null && request.OTA_HotelInvCountNotifRS != null) {
                // The correlation ID becomes the reservation key under which the notification is
                // stored.
                reservationID = request.RelatesToCorrelationID.Value;

                // mensage foi aceita
                channelResponse = request.OTA_HotelInvCountNotifRS.Items == null || !request.OTA_HotelInvCountNotifRS.Items.Any(x => x is SuccessType) ? Data.EChannelResponse.Fail : Data.EChannelResponse.Success;

                // Only the first ErrorsType and the first WarningsType entry are read, and any
                // later ones are ignored.
                ErrorsType err = (request.OTA_HotelInvCountNotifRS.Items == null || !request.OTA_HotelInvCountNotifRS.Items.Any(x => x is ErrorsType)) ? null : (ErrorsType)request.OTA_HotelInvCountNotifRS.Items.FirstOrDefault(x => x is ErrorsType);
                WarningsType warn = (request.OTA_HotelInvCountNotifRS.Items == null || !request.OTA_HotelInvCountNotifRS.Items.Any(x => x is WarningsType)) ? null : (WarningsType)request.OTA_HotelInvCountNotifRS.Items.FirstOrDefault(x => x is WarningsType);

                // Warnings use ShortText while errors use Value; for example, warnings coded 5 "A"
                // and 7 "B" join to "5: A; 7: B".
                warnings = warn != null && warn.Warning != null && warn.Warning.Any() ? String.Join("; ", warn.Warning.Distinct().Select(x => x.Code + ": " + x.ShortText)) : String.Empty;

                erros = err != null && err.Error != null && err.Error.Any() ? String.Join("; ", err.Error.Distinct().Select(x => x.Code + ": " + x.Value)) : String.Empty;

                if (!String.IsNullOrEmpty(warnings))
                    msg.Add("Warnings: " + warnings);

                if (!String.IsNullOrEmpty(erros))
                    msg.Add("Errors: " + erros);
            }

            if (!String.IsNullOrEmpty(reservationID)) {
                Data.ManagePMSExportedData manager = new Data.ManagePMSExportedData();

                // With warning "5: A" and no errors the stored text is "Warnings: 5: A"; when
                // there are neither, null is passed.
                manager.InsertChannelNotification(reservationID, channelResponse, msg.Any() ? String.Join(" ", msg.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim())) : null);
            }

            // SyncResponse is set to null on every path, even when nothing was recorded.
            SyncResponse = null;
        }
    }
}
