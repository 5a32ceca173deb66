using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExternalChannel.Business;
using ExternalChannel.Business.Emails;
using NHEmails;
using Xunit;

namespace ExternalChannelsService.Tests
{
    public class MailTests
    {
        // S12: a report mail sent through Email.SendMail goes through EmailProcessor's queue to the
        // SMTP server; here the SMTP catcher (Debian's python3-aiosmtpd) on a free port.
        [Fact]
        public void MailSentThroughTheQueueLandsInTheCatchersFolder()
        {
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
                EmailProcessor.Instance.ProcessMailQueue();

                Email.SendMail("hotel@example.test", "copy1@example.test;copy2@example.test", "Hotel - External Channel Retrieve Reservations Results",
                    Html.CreateMailHeader("External Channel Retrieve Reservations"), "<p>reservation 123</p>");

                string newFolder = Path.Combine(folder, "new");
                string file = null;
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

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void WaitForPort(int port)
        {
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
