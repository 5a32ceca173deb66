/*
 * Reports the results of PMS export notifications by email. Process asks ManagePMSExportedData for
 * the pending channel confirmations and processes each one, keeping every ChannelExportMessage
 * that comes back; each kept message then becomes one HTML mail to the hotel's addresses.
 * SendExportResultMail lays out that mail, calling GetExportStatusMessage for the status row and
 * GetExportParticularResultMail for the exported sections, which uses CreateElementTable for each
 * date range. The time printed in the mail is the one passed to the constructor, not the sending
 * time. The ChannelDataObject serializer overrides throw NotImplementedException, so this class
 * does no channel messaging of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Business.Emails;
using ExternalChannel.Data;
using GalreNex;
using CommonTraceLog;

namespace ExternalChannel.Business
{
    public class ProcessChannelNotification : ChannelDataObject
    {
        /// <summary>
        /// Set once by the constructor and read through DateTimeNow for the "Date" row of every
        /// mail built in one run.
        /// </summary>
        private DateTime _dateTimeNow;

        /// <summary>
        /// Fallback date format, used when the hotel's own DateFormat makes DateTime.ToString
        /// throw.
        /// </summary>
        protected const string MailDateFormat = "dd-MM-yyyy";
        protected const string MailTimeFormat = "HH:mm";
        protected const string TPAMAPPINGID = "AlmeVo";

        #region Implementation of abstract methods
        /// <summary>
        /// Neither serializer override is supported here; calling either one throws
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

        public ProcessChannelNotification(DateTime dateTimeNow)
        {
            _dateTimeNow = dateTimeNow;
        }

        /// <summary>
        /// All pending notifications are processed before any mail is sent, so a failure while
        /// mailing cannot stop the processing step.
        /// </summary>
        public void Process()
        {
            // The empty catch swallows every exception from fetching, processing or mailing. One
            // failure therefore ends the whole run silently and leaves the remaining items for a
            // later call.
            try
            {
                ManagePMSExportedData managePMSExportedData = new ManagePMSExportedData();
                List<ChannelConfirmation> pendingChannelNotification = managePMSExportedData.GetPendingChannelNotifications();
                List<ChannelExportMessage> errorChannelNotification = new List<ChannelExportMessage>();
                ChannelExportMessage tempChannelNotification = null;
                foreach (ChannelConfirmation item in pendingChannelNotification)
                {
                    // Only non-null results are collected for mailing; a null return sends
                    // nothing.
                    tempChannelNotification = managePMSExportedData.ProcessPendingChannelNotification(item);
                    if (tempChannelNotification != null)
                        errorChannelNotification.Add(tempChannelNotification);
                }

                foreach (ChannelExportMessage item in errorChannelNotification)
                {
                    SendExportResultMail(item);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps the export state to the text of the status row. Any state other than Confirmed or
        /// Fail gives an empty string.
        /// </summary>
        protected virtual string GetExportStatusMessage(EChannelExportState state)
        {
            switch (state)
            {
                case EChannelExportState.Confirmed:
                    return "Processed/Exported";
                case EChannelExportState.Fail:
                    return "Fail";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Builds one two-column row of the form "title from* to to*". If strDateFormat is rejected
        /// for the start date, MailDateFormat replaces it and is also used for the end date, so
        /// both ends always share one format. The asterisks refer to the date-format note that
        /// SendExportResultMail adds.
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
        /// Availability, prices and restrictions each add a row only when their Export flag is set.
        /// The range is printed only when both From and To have values; otherwise a "(No message
        /// sended)" row takes its place. For example, ExportPrices true with PricesTo null gives
        /// the header row plus one "Prices (No message sended)" row.
        /// </summary>
        protected virtual string GetExportParticularResultMail(ChannelExportMessage channelExportMessage, HotelChannel hotel)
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
        /// Builds the mail as one HTML table in a fixed order: title, date and ids, channel, hotel,
        /// status, export details, date-format note, included request ids and any informed error.
        /// It then closes the table and sends the mail.
        /// </summary>
        protected virtual void SendExportResultMail(ChannelExportMessage channelExportMessage)
        {
            //Find the channel to send the email
            HotelChannel hotel = HotelChannel.GetByHotelChannelCode(channelExportMessage.HotelChannelRelationCode);
            bool showRequestIdField = true;

            String mailBody = String.Empty;
            mailBody += Html.CreateRowTableInit();

            mailBody += Html.CreateRowTable1col("Export PMS data to " + hotel.ChannelType.ToString());

            // The hotel's DateFormat with " HH:mm" appended is tried first. If ToString throws,
            // MailDateFormat is used instead, and strDateFormat keeps that value so the footnote
            // names the format actually shown.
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

            // ExportProcessID is printed in hex as the request id. SynchronizeId gets its own row
            // only when it has a value.
            mailBody += Html.CreateRowTable2col("Date", strDate + "*", "Request id", channelExportMessage.ExportProcessID.ToHex());
            if (channelExportMessage.SynchronizeId.HasValue)
                mailBody += Html.CreateRowTable2col("Synchronize Id", channelExportMessage.SynchronizeId.Value.ToHex(), null,null);
            mailBody += Html.CreateRowTableEmpty();

            #region Channel
            // The whole channel block is left out when the hotel channel has no description.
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
            mailBody += Html.CreateRowTable2col("Export status", GetExportStatusMessage(channelExportMessage.ExportState), null, null);
            mailBody += Html.CreateRowTableEmpty();

            mailBody += GetExportParticularResultMail(channelExportMessage, hotel);

            mailBody += Html.CreateRowTable1colNote("* date format (" + strDateFormat + ")");
           
            #region Data required
            // This header is written even when DataRequestIncluded has no items. Each included
            // request id follows on its own note row in hex.
            mailBody += Html.CreateRowTable1colNoteHeader("Data request included:");
            //show Request id
            foreach (var item in channelExportMessage.DataRequestIncluded)
                mailBody += Html.CreateRowTable1colNote(item.ToHex());
            #endregion

            #region Informed errors
            // The informed error is added as an error note only when it is non-empty.
            if (!String.IsNullOrEmpty(channelExportMessage.InformedError))
                mailBody += Html.CreateRowTable1colErrorNote(channelExportMessage.InformedError);
            #endregion
            
            mailBody += Html.CreateRowTableEnd();

            // The mail goes to the hotel's mail list, with the copy recipients that
            // GeneralConfiguration returns for this channel type.
            ExternalChannel.Business.Emails.Email.SendMail(hotel.HotelMails, GeneralConfiguration.GetEmailCopy(hotel.ChannelType), hotel.HotelName + " - External Channel export", Html.CreateMailHeader("External channel export"), mailBody);
            
        }
    }
}
