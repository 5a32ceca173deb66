/*
 * Two tests send mail through EmailProcessor's queue to an aiosmtpd process, which stores each
 * message it receives as a file under its folder's new directory; the tests read the messages back
 * from there. Both point the static EmailConfiguration at the catcher and start queue processing;
 * in finally they stop it, kill the catcher and delete its folder. The second test also swaps
 * GeneralLog.ErrorNotification and the database connection, and puts both back afterwards.
 * FreePort and WaitForPort start the catcher, WaitForMails polls for its files, and Decode undoes
 * the body's transfer encoding.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CommonTraceLog;
using ExternalChannel;
using ExternalChannel.Business;
using ExternalChannel.Business.Emails;
using ExternalChannel.Data;
using NHEmails;
using Xunit;

namespace ExternalChannelsService.Tests
{
    public class MailTests
    {
        // A report mail sent through Email.SendMail goes through EmailProcessor's queue to the
        // SMTP server; here the SMTP catcher (Debian's python3-aiosmtpd) on a free port.
        [Fact]
        public void MailSentThroughTheQueueLandsInTheCatchersFolder()
        {
            // A fresh temp folder per run; the Mailbox handler writes it as a Maildir, so finished
            // messages show up in its new subfolder.
            string folder = Path.Combine(Path.GetTempPath(), "echn-mail-" + Guid.NewGuid().ToString("N"));
            int port = FreePort();
            Process catcher = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + folder) { UseShellExecute = false });
            try
            {
                WaitForPort(port);
                EmailConfiguration.Account = "echn@localhost";
                EmailConfiguration.User = "echn";
                EmailConfiguration.Password = "echn";
                EmailConfiguration.Server = "127.0.0.1";
                EmailConfiguration.SmtpPort = port;
                EmailConfiguration.ConnTimeOut = 100;
                EmailConfiguration.CdoSendUsingPort = 2;
                EmailConfiguration.CdoBasic = 1;
                // Processing starts before SendMail so the queued mail gets sent;
                // StopProcessingEmail in finally ends it.
                EmailProcessor.Instance.ProcessMailQueue();

                // The copy addresses go as one semicolon-separated string; the test checks that
                // the second one reached the message.
                Email.SendMail("hotel@example.test", "copy1@example.test;copy2@example.test", "Hotel - External Channel Retrieve Reservations Results",
                    Html.CreateMailHeader("External Channel Retrieve Reservations"), "<p>reservation 123</p>");

                string newFolder = Path.Combine(folder, "new");
                string file = null;
                // Polls every 100 ms, at most 200 times (20 s), and stops at the first file.
                for (int i = 0; i < 200 && file == null; i++)
                {
                    Thread.Sleep(100);
                    file = Directory.Exists(newFolder) ? Directory.GetFiles(newFolder).FirstOrDefault() : null;
                }
                Assert.NotNull(file);
                string mail = File.ReadAllText(file);
                Assert.Contains("Subject: Hotel - External Channel Retrieve Reservations Results", mail);
                Assert.Contains("From: echn@localhost", mail);
                Assert.Contains("To: hotel@example.test", mail);
                Assert.Contains("copy2@example.test", mail);
                Assert.Contains("text/html", mail);
            }
            finally
            {
                EmailProcessor.Instance.StopProcessingEmail();
                if (!catcher.HasExited)
                    catcher.Kill();
                catcher.WaitForExit();
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        // The service's CriticalErrorNotification receives, through GeneralLog.TraceError, the
        // Oracle error of a job whose database refuses the connection (ORA-01017, one of the
        // disconnect codes) and mails it to CriticalNotifications once per code, service and pass.
        [Fact]
        public void ADatabaseDisconnectTracedByAJobMailsTheCriticalNotificationOncePerPass()
        {
            string folder = Path.Combine(Path.GetTempPath(), "echn-mail-" + Guid.NewGuid().ToString("N"));
            int port = FreePort();
            Process catcher = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + folder) { UseShellExecute = false });
            // The notification and the connection string are saved first, because the test changes
            // both static values and restores them in finally.
            ErrorNotificationBase previous = GeneralLog.ErrorNotification;
            string connectionString = ExternalChannel.GeneralConfiguration.WNHOracleConnectionString;
            try
            {
                WaitForPort(port);
                UseCatcher(port);
                EmailProcessor.Instance.ProcessMailQueue();
                // Eight GUID digits make the service name, and so the subject, unique to this run.
                string serviceName = "ECHN-" + Guid.NewGuid().ToString("N").Substring(0, 8);
                GeneralLog.ErrorNotification = new CriticalErrorNotification(new WindowsService { ServiceName = serviceName });
                var echn = new ExternalChannelCommunication();
                // The right source and user with the wrong password make the database refuse the
                // connection; SessionFactory.Initialize runs after the new setting.
                echn.SetDatabaseConfigurations("Data Source=ECHN;User ID=WECN;Password=not-the-password");
                SessionFactory.Initialize();

                // Two failing calls inside one tracing pass and one in a second pass: three errors
                // of the same code and service across two passes should give two mails.
                using (GeneralLog.Tracing("NHGENERAL", Guid.NewGuid()))
                {
                    echn.GetAndExportIdsReservations(DateTime.Now, "service");
                    echn.GetAndExportIdsReservations(DateTime.Now, "service");
                }
                using (GeneralLog.Tracing("NHGENERAL", Guid.NewGuid()))
                    echn.GetAndExportIdsReservations(DateTime.Now, "service");

                // WaitForMails returns as soon as two files exist; the one-second sleep and the
                // recount then catch a third, late mail.
                string[] mails = WaitForMails(folder, 2);
                Assert.Equal(2, mails.Length);
                Thread.Sleep(1000);
                Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "new")).Length);
                string mail = File.ReadAllText(mails[0]);
                Assert.Contains("Subject: CHANNELS CRITICAL ERROR (" + serviceName + ") - NEED INMEDIATE ACTION", mail);
                Assert.Contains("To: critical@localhost", mail);
                // The subject and recipients are plain in the headers, but the body may be
                // transfer-encoded, so it is decoded first.
                string body = Decode(mail);
                Assert.Contains("Critical database error ORA-01017", body);
                Assert.Contains(serviceName, body);
                // The connection string must not leak into the mail, so its Password key has to
                // stay out of the body.
                Assert.DoesNotContain("Password", body);
            }
            finally
            {
                // Restoring the saved connection string and running SessionFactory.Initialize
                // again puts the database back for the tests that follow in this process.
                GeneralLog.ErrorNotification = previous;
                ExternalChannel.GeneralConfiguration.WNHOracleConnectionString = connectionString;
                SessionFactory.Initialize();
                EmailProcessor.Instance.StopProcessingEmail();
                if (!catcher.HasExited)
                    catcher.Kill();
                catcher.WaitForExit();
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        private static void UseCatcher(int port)
        {
            EmailConfiguration.Account = "echn@localhost";
            EmailConfiguration.User = "echn";
            EmailConfiguration.Password = "echn";
            EmailConfiguration.Server = "127.0.0.1";
            EmailConfiguration.SmtpPort = port;
            EmailConfiguration.ConnTimeOut = 100;
            EmailConfiguration.CdoSendUsingPort = 2;
            EmailConfiguration.CdoBasic = 1;
        }

        /// <summary>The mail files in the catcher's folder once there are count of them (at most 20 s).</summary>
        private static string[] WaitForMails(string folder, int count)
        {
            string newFolder = Path.Combine(folder, "new");
            string[] files = new string[0];
            // On timeout it returns whatever files it found, so the caller's count assertion
            // reports the shortfall.
            for (int i = 0; i < 200 && files.Length < count; i++)
            {
                Thread.Sleep(100);
                files = Directory.Exists(newFolder) ? Directory.GetFiles(newFolder) : new string[0];
            }
            return files;
        }

        /// <summary>The mail's body, decoded from base64 or quoted-printable as its header says.</summary>
        private static string Decode(string mail)
        {
            // Line ends are normalized first, so the blank line between headers and body is always
            // \n\n.
            mail = mail.Replace("\r\n", "\n");
            int start = mail.IndexOf("\n\n", StringComparison.Ordinal);
            string headers = mail.Substring(0, start), body = mail.Substring(start + 2);
            if (headers.IndexOf("Content-Transfer-Encoding: base64", StringComparison.OrdinalIgnoreCase) >= 0)
                return Encoding.UTF8.GetString(Convert.FromBase64String(body.Replace("\n", "")));
            if (headers.IndexOf("Content-Transfer-Encoding: quoted-printable", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                var bytes = new List<byte>();
                // Soft line breaks (= at the end of a line) are dropped before the escapes are
                // read.
                body = body.Replace("=\n", "");
                // Each =XX becomes the byte with that hex value and any other character becomes
                // its own byte. For example, =C3=A9 gives bytes C3 A9, which UTF-8 reads as é.
                for (int i = 0; i < body.Length; i++)
                    if (body[i] == '=' && i + 2 < body.Length) { bytes.Add(Convert.ToByte(body.Substring(i + 1, 2), 16)); i += 2; }
                    else bytes.Add((byte)body[i]);
                return Encoding.UTF8.GetString(bytes.ToArray());
            }
            // Bodies with any other transfer encoding, or none, come back unchanged.
            return body;
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port; the listener is stopped at once
            // so the catcher can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void WaitForPort(int port)
        {
            // Up to 100 tries 100 ms apart, about 10 s in all, before the TimeoutException.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("SMTP catcher did not start on port " + port);
        }
    }
}
