using System;
using System.Net.Mail;
using NHEmails;

namespace ExternalChannel.Business.Emails
{
    /// <summary>
    /// Sends the service's report mails: builds an EmailRequest from EmailConfiguration and hands
    /// it to the mail queue (EmailProcessor), which sends it on its own thread.
    /// </summary>
    public class Email
    {
        /// <summary>
        /// to and copy hold addresses separated by ";" (either may be empty); header and body are
        /// HTML fragments from Html, sent after Html's style block.
        /// </summary>
        public static void SendMail(string to, string copy, string subject, string header, string body)
        {
            EmailRequest request = new EmailRequest();
            request.EmailIdentifier = Guid.NewGuid();
            request.EmailFrom = EmailConfiguration.Account;
            request.EmailTo = Split(to);
            request.EmailCc = Split(copy);
            request.EmailSubject = subject;
            request.EmailBodyMsg = Html.CreateMailStyle() + header + body;
            request.EmailIsHtmlBodyFormat = true;
            request.EmailBodyEncoding = "utf-8";
            request.EmailAccountServer = EmailConfiguration.Server;
            request.EmailAccountSmtpPort = EmailConfiguration.SmtpPort;
            request.EmailAccountSmtpSSL = EmailConfiguration.SmtpSSL;
            request.EmailAccountConnTimeOut = EmailConfiguration.ConnTimeOut;
            if (EmailConfiguration.CdoBasic == 1)
            {
                request.EmailAccountUser = EmailConfiguration.User;
                request.EmailAccountPassword = EmailConfiguration.Password;
            }
            request.EmailDeliveryMethod = EmailConfiguration.CdoSendUsingPort == 1 ? SmtpDeliveryMethod.PickupDirectoryFromIis : SmtpDeliveryMethod.Network;

            EmailProcessor.Instance.QueueEmail(request);
        }

        private static string[] Split(string addresses)
        {
            return (addresses ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
