/*
 * Mails the results of pending PMS synchronization requests for one service. Process fetches the
 * pending PMSSynchronizeRequest items for the service identifier given at construction and
 * processes each through ManagePMSExportedData, keeping every ChannelSynchronizationMessage that
 * comes back; each kept message then becomes one HTML mail. SendExportResultMail assembles that
 * mail from the status text, the per-section date ranges built by GetExportParticularResultMail
 * and CreateElementTable, and the included request ids. The mail time is the DateTime given to the
 * constructor, and the ChannelDataObject serializer overrides throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Business.Emails;
using ExternalChannel.Data;
using GalreNex;

namespace ExternalChannel.Business
{
    public class SynchronizationChannelNotification : ChannelDataObject
    {
        private DateTime _dateTimeNow;
        /// <summary>
        /// Selects which service's pending synchronize requests are fetched; it is passed unchanged
        /// to GetPendingChannelSynchronizeRequest.
        /// </summary>
        private string _serviceIdentifier;
        /// <summary>
        /// Fallback date format, used when the hotel's DateFormat makes DateTime.ToString throw.
        /// </summary>
        protected const string MailDateFormat = "dd-MM-yyyy";
        protected const string MailTimeFormat = "HH:mm";
        protected const string TPAMAPPINGID = "AlmeVo";

        #region Implementation of abstract methods
        /// <summary>
        /// Serialization is not supported by this class; both overrides throw
        /// NotImplementedException.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            throw new NotImplementedException();
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Properties

        protected DateTime DateTimeNow
        {
            get
            {
                return _dateTimeNow;
            }
        }
        
        #endregion

        public SynchronizationChannelNotification(DateTime dateTimeNow, string serviceIdentifier)
        {
            _dateTimeNow = dateTimeNow;
            _serviceIdentifier = serviceIdentifier;
        }

        /// <summary>
        /// Every pending request is processed first and the mails are sent afterwards, so a mailing
        /// failure cannot stop the processing step.
        /// </summary>
        public void Process()
        {
            // The empty catch swallows every exception, so one failure ends the run silently and
            // leaves the remaining requests or mails for a later call.
            try
            {
                ManagePMSExportedData managePMSExportedData = new ManagePMSExportedData();
                List<PMSSynchronizeRequest> pendingChannelSynchronizeRequests = managePMSExportedData.GetPendingChannelSynchronizeRequest(_serviceIdentifier);
                List<ChannelSynchronizationMessage> errorChannelNotification = new List<ChannelSynchronizationMessage>();
                ChannelSynchronizationMessage tempChannelNotification = null;
                foreach (PMSSynchronizeRequest item in pendingChannelSynchronizeRequests)
                {
                    // Only non-null results are mailed; a null return means there is nothing to
                    // report for that request.
                    tempChannelNotification = managePMSExportedData.ProcessPendingChannelSynchronizationRequest(item);
                    if (tempChannelNotification != null)
                        errorChannelNotification.Add(tempChannelNotification);
                }

                foreach (ChannelSynchronizationMessage item in errorChannelNotification)
                {
                    SendExportResultMail(item);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Exported, Fail, Cancel and NotConfigured each have their own text. Any other state
        /// prints an empty status.
        /// </summary>
        protected virtual string GetExportStatusMessage(EChannelsynchronizationState state)
        {
            switch (state)
            {
                case EChannelsynchronizationState.Exported:
                    return "Processed/Exported";
                case EChannelsynchronizationState.Fail:
                    return "Fail";
                case EChannelsynchronizationState.Cancel:
                    return "Cancel";
                case EChannelsynchronizationState.NotConfigured:
                    return "Not configured";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Writes "title from* to to*" as one row. If the hotel format fails on the start date,
        /// MailDateFormat is used for both ends, so the two dates never mix formats.
        /// </summary>
        protected virtual string CreateElementTable(string elementTitle, DateTime from, DateTime to, string strDateFormat)
        {
            string res = string.Empty;

            string strFrom = string.Empty;
            try
            {
                strFrom = from.ToString(strDateFormat);
            }
            catch
            {
                strDateFormat = MailDateFormat;
                strFrom = from.ToString(strDateFormat);
            }

            string strTo = to.ToString(strDateFormat);
            res += Html.CreateRowTable2col(elementTitle, strFrom + "*", " to ", strTo + "*");
            return res;
        }

        /// <summary>
        /// Each section needs its Export flag to appear at all. It shows a range only when both
        /// ends have values; otherwise it shows a "(No message sended)" row. For example,
        /// ExportAvailability true with both availability dates set gives one "Availability" row
        /// with both dates in the hotel's format.
        /// </summary>
        protected virtual string GetExportParticularResultMail(ChannelSynchronizationMessage channelExportMessage, HotelChannel hotel)
        {
            string exportResult = Html.CreateRowTable2col("Export details", " ", null, null);

            if (channelExportMessage.ExportAvailability)
            {
                if (channelExportMessage.AvailabilityFrom.HasValue && channelExportMessage.AvailabilityTo.HasValue)
                    exportResult += CreateElementTable("Availability", channelExportMessage.AvailabilityFrom.Value,  channelExportMessage.AvailabilityTo.Value, hotel.DateFormat);
                else
                    exportResult += Html.CreateRowTable2col("Availability", " (No message sended)", null, null);
            }

            if(channelExportMessage.ExportPrices)
            {
                if (channelExportMessage.PricesFrom.HasValue && channelExportMessage.PricesTo.HasValue)
                    exportResult += CreateElementTable("Prices", channelExportMessage.PricesFrom.Value, channelExportMessage.PricesTo.Value, hotel.DateFormat);
                else
                    exportResult += Html.CreateRowTable2col("Prices", " (No message sended)", null, null);
            }

            if (channelExportMessage.ExportRestrictions)
            {
                if (channelExportMessage.RestrictionsFrom.HasValue && channelExportMessage.RestrictionsTo.HasValue)
                    exportResult += CreateElementTable("Restrictions", channelExportMessage.RestrictionsFrom.Value, channelExportMessage.RestrictionsTo.Value, hotel.DateFormat);
                else
                    exportResult += Html.CreateRowTable2col("Restrictions", " (No message sended)", null, null);
            }

            return exportResult;
        }

        /// <summary>
        /// Lays out the mail in a fixed order: title, date and synchronize id, channel, hotel,
        /// status, export details, date-format note and included request ids. It then closes the
        /// table and sends the mail.
        /// </summary>
        protected virtual void SendExportResultMail(ChannelSynchronizationMessage channelExportMessage)
        {
            //Find the channel to send the email
            HotelChannel hotel = HotelChannel.GetByHotelChannelCode(channelExportMessage.HotelChannelRelationCode);
            bool showRequestIdField = true;

            String mailBody = String.Empty;
            mailBody += Html.CreateRowTableInit();

            mailBody += Html.CreateRowTable1col("Export PMS data to " + hotel.ChannelType.ToString());

            // The hotel's DateFormat plus " HH:mm" is tried first. On failure, MailDateFormat
            // takes its place, and strDateFormat keeps it so the footnote matches the dates shown.
            var strDateFormat = hotel.DateFormat;
            string strDate = string.Empty;
            try
            {
                strDate = DateTimeNow.ToString(strDateFormat + " HH:mm");
            }
            catch
            {
                strDateFormat = MailDateFormat;
                strDate = DateTimeNow.ToString(strDateFormat + " HH:mm");
            }

            // SynchronizeId is read through Value, so every message mailed here is expected to
            // carry one. It is the only id in this row and is printed in hex.
            mailBody += Html.CreateRowTable2col("Date", strDate + "*", "Synchronize Id", channelExportMessage.SynchronizeId.Value.ToHex());
            mailBody += Html.CreateRowTableEmpty();

            #region Channel
            // The channel block is written only when the hotel channel has a description.
            if (!String.IsNullOrEmpty(hotel.HotelChannelDescription))
            {
                mailBody += Html.CreateRowTable1col("Channel");
                mailBody += Html.CreateRowTable2col("Name", hotel.HotelChannelDescription, null,null);
                mailBody += Html.CreateRowTableEmpty();
            }
            #endregion

            #region Hotel
            mailBody += Html.CreateRowTable1col("Hotel");
            mailBody += Html.CreateRowTable2col("Name", hotel.HotelName, null,null);
            mailBody += Html.CreateRowTable2col("Code (WNH)", hotel.HotelCode.ToString(), "Code (Channel)", hotel.ChannelHotelCode);
            mailBody += Html.CreateRowTableEmpty();
            #endregion
            // The status text comes from GetExportStatusMessage, which prints an empty string for
            // unmapped states.
            mailBody += Html.CreateRowTable2col("Export status", GetExportStatusMessage(channelExportMessage.ExportState), null, null);
            mailBody += Html.CreateRowTableEmpty();

            mailBody += GetExportParticularResultMail(channelExportMessage, hotel);

            mailBody += Html.CreateRowTable1colNote("* date format (" + strDateFormat + ")");
                       
            #region Data required
            //show Request id
            if (channelExportMessage.DataRequestIncluded != null && channelExportMessage.DataRequestIncluded.Any())
            {
                // The header and the hex request ids are added only when DataRequestIncluded is
                // non-null and has at least one item.
                mailBody += Html.CreateRowTable1colNoteHeader("Data request included:");
                foreach (var item in channelExportMessage.DataRequestIncluded)
                    mailBody += Html.CreateRowTable1colNote(item.ToHex());
            }
            #endregion

            mailBody += Html.CreateRowTableEnd();

            // The mail goes to the hotel's mail list, with copies from GeneralConfiguration for
            // the channel type, under a "synchronize export" subject and header.
            ExternalChannel.Business.Emails.Email.SendMail(hotel.HotelMails, GeneralConfiguration.GetEmailCopy(hotel.ChannelType), hotel.HotelName + " - External Channel synchronize export", Html.CreateMailHeader("External channel synchronize export"), mailBody);
            
        }
    }
}
