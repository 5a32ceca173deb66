/*
 * Builds and sends HTML notification mails for failures in external channel work: classifier
 * export, reservation retrieval, mapping and planning synchronization, and channel communication
 * problems. Each method follows the same pattern. It appends table rows from the Html helpers to a
 * string, starting with CreateRowTableInit and ending with CreateRowTableEnd, and then hands the
 * body to Email.SendMail with a header and subject. The methods share no state. They differ in
 * which rows they add, in the order of those rows, and in who receives the mail: either the
 * hotel's own addresses or only the configured copy address.
 */
namespace ExternalChannel.Business
{
    using System;
    using System.Collections.Generic;
    using ExternalChannel.Business.Emails;
    using ExternalChannel.DralaTec;
    using ExternalChannel.Data;
    using ExternalChannelsCommon;

    /// <summary>
    /// Every method is stateless and builds a fresh body string, so the methods can be called in
    /// any order. Every method except the classifier export reads members of hotel without a null
    /// check, so those methods need a non-null hotel.
    /// </summary>
    public static class BuildEmailNotification
    {
        #region Properties

        /// <summary>Format of dates in Mails</summary>
        private const string MailDateFormat = "dd-MM-yyyy";

        #endregion

        /// <summary>

        ///  Create Error mail exporting classifiers to external channel

        /// </summary>

        /// <param name="classifiersRequestExportPk">.</param>

        /// <param name="dateTimeNow">.</param>

        /// <param name="hotel">.</param>

        /// <param name="requestStatus"></param>

        /// <param name="e">.</param>

        public static void CreateEmailMessageErrorExportClassifiers(Guid classifiersRequestExportPk, DateTime dateTimeNow, Hotel hotel, EExportRequestStatus requestStatus, Exception e)
        {
            string body = string.Empty;
            body += Html.CreateRowTableInit();
            body += Html.CreateRowTable1col("Export classifiers");
            // The format is copied into a local so that the same value drives both the date cell
            // and the footnote at the end. The footnote then always describes the format actually
            // used. With dd-MM-yyyy, day and month are padded to two digits, so the fifth day of
            // the third month starts with "05-03-".
            string mailDateFormat = MailDateFormat;
            string date = dateTimeNow.ToString(mailDateFormat);
            // The default Guid string is 36 characters in the 8-4-4-4-12 hyphenated form.
            // Substring(24, 12) therefore takes exactly the last group of 12 hex digits as a short
            // request id. The asterisk after the date points to the format note added at the
            // bottom.
            body += Html.CreateRowTable2col("Date", date + "*", "Request Id", classifiersRequestExportPk.ToString().Substring(24, 12));
            body += Html.CreateRowTableEmpty();

            // In this method hotel may be null. In that case the hotel section is skipped, and the
            // subject at the send call falls back to a text without a hotel name.
            if (hotel != null)
            {
                body += Html.CreateRowTable1col("Hotel");
                body += Html.CreateRowTable2col("Name", hotel.HotelName, null, null);
                body += Html.CreateRowTableEmpty();
            }

            // Only the Fail status produces the "repeat on PMS" message. Any other status value is
            // reported as pending, with a promise to retry.
            if (requestStatus == EExportRequestStatus.Fail)
                body += Html.CreateRowTable2colError("Export failed! ", "Please repeat on PMS!", null, null);
            else
                body += Html.CreateRowTable2colError("Export pending", "An error ocurred, we will retry later", null, null);
            body += Html.CreateRowTableEmpty();

            // e.Message is read directly, so callers must pass a non-null exception.
            body += Html.CreateRowTable2colError("Error", e.Message, null, null);
            body += Html.CreateRowTableEmpty();
            body += Html.CreateRowTable1colNote("* date format (" + mailDateFormat + ")");
            body += Html.CreateRowTableEnd();

            // The first SendMail argument is empty, so the hotel receives nothing. Only the
            // general HotelEmailCopy address is supplied as the copy recipient.
            Email.SendMail(string.Empty, WNHCommon.GeneralConfiguration.HotelEmailCopy, hotel != null ? hotel.HotelName + " - External Channel classifiers export result" : " External Channel classifiers export result", Html.CreateMailHeader("External channel classifiers export"), body);
        }

        /// <summary>

        /// CreateEmailMessageErrorReservationChannelResponse

        /// </summary>

        /// <param name="hotel"> The hotel.</param>

        /// <param name="errorCode"> The errorCode.</param>

        /// <param name="dateTimeNow">.</param>

        /// <param name="errors"></param>

        public static void CreateEmailMessageErrorReservationChannelResponse(HotelChannel hotel, string errorCode, DateTime dateTimeNow, List<string> errors = null)
        {
            // The raw channel code is replaced by whatever GetErrorMsg returns for it. From here
            // on the mail shows that text rather than the original code.
            errorCode = ChannelReservationInformation.GetErrorMsg(errorCode);
            string body = string.Empty;
            body += Html.CreateRowTableInit();
            body += Html.CreateRowTable1col("Result getting reservations from " + hotel.ChannelType);
            // ToShortDateString and ToShortTimeString follow the current culture, unlike the fixed
            // dd-MM-yyyy format used for classifier exports.
            body += Html.CreateRowTable2col("Date", dateTimeNow.ToShortDateString(), "Time", dateTimeNow.ToShortTimeString());
            body += Html.CreateRowTableEmpty();

            // The channel section appears only when the hotel channel has a non-empty description.
            // A null or empty description leaves it out entirely.
            if (!string.IsNullOrEmpty(hotel.HotelChannelDescription))
            {
                body += Html.CreateRowTable1col("Channel");
                body += Html.CreateRowTable2col("Name", hotel.HotelChannelDescription, null, null);
                body += Html.CreateRowTableEmpty();
            }

            body += Html.CreateRowTable1col("Hotel");
            body += Html.CreateRowTable2col("Name", hotel.HotelName, null, null);
            // Both the internal hotel code and the channel's own code for the hotel are shown side
            // by side. This lets a reader match the two systems.
            body += Html.CreateRowTable2col("Code (WNH)", hotel.HotelCode.ToString(), "Code (Channel)", hotel.ChannelHotelCode);
            body += Html.CreateRowTableEmpty();

            body += Html.CreateRowTable2colError("Error! Code", errorCode, null, null);
            body += Html.CreateRowTableEmpty();

            // A null or empty errors list adds no section at all. Otherwise each entry gets its
            // own row followed by a spacer row. For example, three entries add six rows after the
            // heading.
            if (errors != null && errors.Count > 0)
            {
                body += Html.CreateRowTable1col("Errors and Warnings:");
                foreach (string str in errors)
                {
                    body += Html.CreateRowTable2col(" ", str, null, null);
                    body += Html.CreateRowTableEmpty();
                }
            }

            body += Html.CreateRowTableEnd();

            // This mail goes to the hotel's own addresses in HotelMails, with the copy address
            // chosen per channel type by GetEmailCopy.
            Email.SendMail(hotel.HotelMails, GeneralConfiguration.GetEmailCopy(hotel.ChannelType), hotel.HotelName + " - External Channel Retrieve Reservations Results", Html.CreateMailHeader("External Channel Retrieve Reservations"), body);
        }

        /// <summary>

        /// CreateEmailMessageErrorRetrieveMappings

        /// </summary>

        /// <param name="hotel">.</param>

        /// <param name="errorCode">.</param>

        /// <param name="dateTimeNow">.</param>

        /// <param name="errors"></param>

        public static void CreateEmailMessageErrorRetrieveMappings(HotelChannel hotel, string errorCode, DateTime dateTimeNow, List<string> errors)
        {
            // Same translation of the error code as in the reservation mail. Here, though, the
            // error row is placed first, directly under the "Result" heading, before the channel
            // and hotel details.
            errorCode = ChannelReservationInformation.GetErrorMsg(errorCode);
            string body = string.Empty;
            body += Html.CreateRowTableInit();
            body += Html.CreateRowTable1col("Result");
            body += Html.CreateRowTable2colError("Error! Code", errorCode, null, null);
            body += Html.CreateRowTableEmpty();

            body += Html.CreateRowTable1col("Retrieving mappings from '" + hotel.ChannelType);
            body += Html.CreateRowTable2col("Date", dateTimeNow.ToShortDateString(), "Time", dateTimeNow.ToShortTimeString());
            body += Html.CreateRowTableEmpty();

            if (!string.IsNullOrEmpty(hotel.HotelChannelDescription))
            {
                body += Html.CreateRowTable1col("Channel");
                body += Html.CreateRowTable2col("Name", hotel.HotelChannelDescription, null, null);
                body += Html.CreateRowTableEmpty();
            }

            body += Html.CreateRowTable1col("Hotel");
            body += Html.CreateRowTable2col("Name", hotel.HotelName, null, null);
            body += Html.CreateRowTable2col("Code (WNH)", hotel.HotelCode.ToString(), "Code (Channel)", hotel.ChannelHotelCode);
            body += Html.CreateRowTableEmpty();

            if (errors != null && errors.Count > 0)
            {
                body += Html.CreateRowTable1col("Errors and Warnings:");
                foreach (string str in errors)
                {
                    body += Html.CreateRowTable2col(" ", str, null, null);
                    body += Html.CreateRowTableEmpty();
                }
            }

            body += Html.CreateRowTableEnd();

            // The primary recipient is empty, so only the per-channel copy address is passed. This
            // mirrors the classifier export mail rather than the reservation mail.
            Email.SendMail(string.Empty, GeneralConfiguration.GetEmailCopy(hotel.ChannelType), hotel.HotelName + " - External Channel Synchronize Mappings Result", Html.CreateMailHeader("External channel synchronize mappings"), body);
        }

        /// <summary>error sincronizando planning</summary>
        /// <param name="hotel">hotel</param>
        /// <param name="identifier">id enviado al canal</param>
        /// <param name="errorCode">error devuelto por el canal</param>
        /// <param name="dateTimeNow">DateTime.Now</param>
        /// <param name="errors">detalles del error</param>
        public static void CreateEmailMessageErrorRetrievePlanningSynchronization(HotelChannel hotel, string identifier, string errorCode, DateTime dateTimeNow, List<string> errors)
        {
            errorCode = ChannelReservationInformation.GetErrorMsg(errorCode);
            string body = string.Empty;
            body += Html.CreateRowTableInit();
            body += Html.CreateRowTable1col("Result");
            body += Html.CreateRowTable2colError("Error! Code", errorCode, null, null);
            body += Html.CreateRowTableEmpty();

            body += Html.CreateRowTable1col("Retrieving planning synchronization from '" + hotel.ChannelType);
            // Date and time share one cell so that the second column can hold the identifier sent
            // to the channel. That identifier lets the failed request be traced.
            body += Html.CreateRowTable2col("Date", dateTimeNow.ToShortDateString() + " " + dateTimeNow.ToShortTimeString(), "Id", identifier);
            body += Html.CreateRowTableEmpty();

            if (!string.IsNullOrEmpty(hotel.HotelChannelDescription))
            {
                body += Html.CreateRowTable1col("Channel");
                body += Html.CreateRowTable2col("Name", hotel.HotelChannelDescription, null, null);
                body += Html.CreateRowTableEmpty();
            }

            body += Html.CreateRowTable1col("Hotel");
            body += Html.CreateRowTable2col("Name", hotel.HotelName, null, null);
            body += Html.CreateRowTable2col("Code (WNH)", hotel.HotelCode.ToString(), "Code (Channel)", hotel.ChannelHotelCode);
            body += Html.CreateRowTableEmpty();

            if (errors != null && errors.Count > 0)
            {
                body += Html.CreateRowTable1col("Errors and Warnings:");
                foreach (string str in errors)
                {
                    body += Html.CreateRowTable2col(" ", str, null, null);
                    body += Html.CreateRowTableEmpty();
                }
            }

            body += Html.CreateRowTableEnd();

            Email.SendMail(string.Empty, GeneralConfiguration.GetEmailCopy(hotel.ChannelType), hotel.HotelName + " - External Channel Synchronize Request", Html.CreateMailHeader("External channel synchronize request"), body);
        }

        /// <summary>

        /// CreateEmailMessageErrorReservationChannelComunication

        /// </summary>

        /// <param name="hotel"> The hotel.</param>

        /// <param name="notificationType">.</param>

        /// <param name="errorCode"> The errorCode.</param>

        /// <param name="dateTimeNow">.</param>

        /// <param name="errors"></param>

        public static void CreateEmailMessageErrorReservationChannelComunication(HotelChannel hotel, ENotificationType notificationType, string errorCode, DateTime dateTimeNow, List<string> errors = null)
        {
            // The translated error code is checked for emptiness further down. Only in this method
            // can the error row be left out.
            errorCode = ChannelReservationInformation.GetErrorMsg(errorCode);
            string body = string.Empty;
            body += Html.CreateRowTableInit();
            body += Html.CreateRowTable1col("Result getting reservations from " + hotel.ChannelType);
            body += Html.CreateRowTable2col("Date", dateTimeNow.ToShortDateString(), "Time", dateTimeNow.ToShortTimeString());
            body += Html.CreateRowTableEmpty();

            if (!string.IsNullOrEmpty(hotel.HotelChannelDescription))
            {
                body += Html.CreateRowTable1col("Channel");
                body += Html.CreateRowTable2col("Name", hotel.HotelChannelDescription, null, null);
                body += Html.CreateRowTableEmpty();
            }

            body += Html.CreateRowTable1col("Hotel");
            body += Html.CreateRowTable2col("Name", hotel.HotelName, null, null);
            body += Html.CreateRowTable2col("Code (WNH)", hotel.HotelCode.ToString(), "Code (Channel)", hotel.ChannelHotelCode);

            // For client notifications an extra row tells the hotel that reservations will be
            // integrated once communication works again.
            if (notificationType == ENotificationType.ToClient)
            {
                body += Html.CreateRowTableEmpty();
                body += Html.CreateRowTable1colError("Right now we have comunication problems with External channel, the problem will be fixed asap, and reservations will be integrated");
            }

            // If GetErrorMsg yields null or an empty string, no error-code row is written. Each
            // optional block adds its spacer before itself, so no trailing gap is left when a
            // block is skipped.
            if (!string.IsNullOrEmpty(errorCode))
            {
                body += Html.CreateRowTableEmpty();
                body += Html.CreateRowTable2colError("Error! Code", errorCode, null, null);
            }

            if (errors != null && errors.Count > 0)
            {
                body += Html.CreateRowTableEmpty();
                body += Html.CreateRowTable1col("Errors and Warnings:");
                foreach (string str in errors)
                {
                    body += Html.CreateRowTable2col(null, str, null, null);
                    body += Html.CreateRowTableEmpty();
                }
            }

            body += Html.CreateRowTableEnd();

            // Only ToClient notifications are addressed to the hotel's mails. Every other
            // notification type passes an empty recipient, so only the copy address is given.
            string mailTo = notificationType == ENotificationType.ToClient ? hotel.HotelMails : string.Empty;
            Email.SendMail(mailTo, GeneralConfiguration.GetEmailCopy(hotel.ChannelType), hotel.HotelName + " - External Channel Retrieve Reservations Results", Html.CreateMailHeader("External Channel Retrieve Reservations"), body);
        }
    }
}
