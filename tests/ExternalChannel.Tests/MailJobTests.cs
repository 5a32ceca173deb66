/*
 * Runs the reservation pull of a hotel channel saved through the back office and checks the mails
 * it queues. The test starts python3's aiosmtpd on a free loopback port, with its Mailbox handler
 * storing mails in a temporary folder, and points the program's mail settings at it. It then
 * starts the mail queue and calls GetAndExportIdsReservations four times, while the
 * ChannelListener's replies decide whether each pull fails or succeeds. Mails are read back as
 * files from the folder's "new" subfolder, with LocalServers supplying the port, the waits and the
 * body decoding. The finally block stops the queue, ends the catcher, deletes the folder and
 * removes the saved group, hotel and channel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using NHEmails;
using Xunit;
using WB = WebBusiness.Objects;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// The mails the reservation pull sends when a channel fails (BuildEmailNotification,
    /// NotifyClientBookingRetrieveError), through the mail queue to an SMTP catcher (Debian's
    /// python3-aiosmtpd).
    /// </summary>
    public class MailJobTests
    {
        [Fact]
        public void AFailingReservationPullMailsTheHotelOnceUntilAPullSucceedsAgain()
        {
            // The first eight hex digits of a new Guid keep this run's codes, folder, service name
            // and addresses apart from other runs.
            string code = Guid.NewGuid().ToString("N").Substring(0, 8);
            string folder = Path.Combine(Path.GetTempPath(), "echn-mail-" + code);
            int port = LocalServers.FreePort();
            Process catcher = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + folder) { UseShellExecute = false });
            // Stays Guid.Empty until the channel is saved, so the finally block deletes a channel
            // only if one was made.
            Guid hotelChannelId = Guid.Empty;
            try
            {
                using (var channel = new ChannelListener())
                {
                    // The catcher takes a moment to start listening; waiting here keeps the first
                    // mail from failing to connect.
                    LocalServers.WaitForPort(port);
                    ExternalChannelCommunication echn = Echn.Create(channel.BaseUrl);
                    // The SMTP host and port are the catcher's; the two addresses later expected
                    // in the Cc header are among those passed here.
                    echn.SetEmailConfigurations("echn@localhost", "echn", "echn", "127.0.0.1", false, 100, port, 2, 1, channel.BaseUrl,
                        "hotels@example.test", "expedia@example.test", "booking@example.test", "synxis@example.test", "bookassist@example.test",
                        "webbooking@example.test", "egds@example.test", "guestcentric@example.test", "pegasus@example.test", "cubilis@example.test");
                    // Starts the queue that sends stored mails; StopProcessingEmail in the finally
                    // block ends it.
                    EmailProcessor.Instance.ProcessMailQueue();
                    // The pull and confirm URLs point at the listener, so pulls arrive at
                    // "/bookassist-pull".
                    hotelChannelId = SaveBookAssistHotelChannel(code, channel.BaseUrl + "bookassist");
                    DateTime now = DateTime.Now;
                    string service = "mail-" + code;

                    // no answer from the channel twice: one mail to the hotel
                    echn.GetAndExportIdsReservations(now, service);
                    echn.GetAndExportIdsReservations(now.AddSeconds(1), service);
                    // WaitForFiles returns as soon as one file exists.
                    string[] mails = LocalServers.WaitForFiles(Path.Combine(folder, "new"), 1);
                    Assert.Single(mails);
                    // a pull that succeeds, then a failing one: the hotel is mailed again
                    channel.Replies["bookassist-pull"] = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" +
                        "<ns:OTA_HotelResRS xmlns:ns=\"http://www.opentravel.org/OTA/2003/05\"><ns:Success/></ns:OTA_HotelResRS></soapenv:Body></soapenv:Envelope>";
                    echn.GetAndExportIdsReservations(now.AddSeconds(2), service);
                    // Removing the reply makes the fourth pull fail, as the first two did.
                    channel.Replies.Clear();
                    echn.GetAndExportIdsReservations(now.AddSeconds(3), service);

                    // All four pulls must have reached the listener, each carrying the channel's
                    // hotel code "BA-" + code.
                    Assert.Equal(4, channel.Requests.Count(r => r.Path == "/bookassist-pull" && r.Body.Contains("HotelCode=\"BA-" + code + "\"")));
                    // the successful pull mails its (empty) results report as well
                    mails = LocalServers.WaitForFiles(Path.Combine(folder, "new"), 3);
                    // WaitForFiles returns once at least three files exist, so the test waits
                    // another second and then demands exactly three, catching a late extra mail.
                    Thread.Sleep(1000);
                    Assert.Equal(3, Directory.GetFiles(Path.Combine(folder, "new")).Length);
                    // Failure reports and the success report share the subject, the hotel's
                    // confirmation address and the Cc list.
                    foreach (string file in mails)
                    {
                        string mail = File.ReadAllText(file);
                        Assert.Contains("Subject: Hotel " + code + " - External Channel Retrieve Reservations Results", mail);
                        Assert.Contains("To: hotel-" + code + "@example.test", mail);
                        Assert.Contains("Cc: bookassist@example.test, hotels@example.test", mail);
                    }
                    // Bodies may be base64, so they are decoded before the text search; the two
                    // failure reports come from the first and fourth pulls.
                    string[] failures = mails.Select(f => LocalServers.MailBody(File.ReadAllText(f))).Where(b => b.Contains("Result getting reservations from BookAssist")).ToArray();
                    Assert.Equal(2, failures.Length);
                    Assert.All(failures, b => Assert.Contains("Right now we have comunication problems with External channel", b));
                }
            }
            finally
            {
                EmailProcessor.Instance.StopProcessingEmail();
                // WaitForExit makes sure the catcher has ended before its folder is deleted.
                if (!catcher.HasExited)
                    catcher.Kill();
                catcher.WaitForExit();
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
                if (hotelChannelId != Guid.Empty)
                    DeleteHotelChannel(hotelChannelId);
            }
        }

        /// <summary>
        /// A BookAssist channel that pulls reservations from url-pull (and confirms them at url-confirm), of a new hotel of a new group,
        /// assigned to the reservation service "mail-" + code, as the back office saves it.
        /// </summary>
        static Guid SaveBookAssistHotelChannel(string code, string url)
        {
            // Group, hotel and hotel channel are saved in that order because each needs the Id the
            // previous one holds after its save.
            var ctx = Echn.BackOffice();
            var group = new WB.Group { Code = "G" + code, Name = "Group " + code };
            ctx.Groups.SaveObject(group);
            var hotel = new WB.Hotel { HotelCode = "H" + code, HotelName = "Hotel " + code, Active = true, HotelType = EHotelType.AlmeVoPMS, GroupId = group.Id };
            ctx.Hotels.SaveObject(hotel);
            var hotelChannel = new WB.HotelChannel { HotelId = hotel.Id, ChannelType = EChannelType.BookAssist, ChannelHotelCode = "BA-" + code, ChannelHotelName = "Hotel " + code,
                Active = true, ReservationPull = true, EmailConfirmation = "hotel-" + code + "@example.test", HotelChannelRelationShortID = "BA-" + code,
                PullReservationsTimeOut = 30000, TimeOutConfirmationReservations = 30000, CallerID = "caller" };
            ctx.HotelsChannels.SaveObject(hotelChannel);
            var urls = new WB.ChannelSpecificUrlCollection(ctx.Session);
            urls.SaveObject(new WB.ChannelSpecificUrl { HotelChannelId = hotelChannel.Id, UrlType = EUrlType.GetPullReservations, Url = url + "-pull" });
            urls.SaveObject(new WB.ChannelSpecificUrl { HotelChannelId = hotelChannel.Id, UrlType = EUrlType.ConfirmNewReservationsPull, Url = url + "-confirm" });
            // This activity row ties the channel to the service "mail-" + code, the name the test
            // passes to GetAndExportIdsReservations.
            ctx.ServicesHotelsActivity.SaveObject(new WB.ServiceHotelActivity { ChannelId = hotelChannel.Id, Operation = EServiceOperation.EXPORT_RESERVATION, ServiceIdentifier = "mail-" + code });
            return hotelChannel.Id;
        }

        static void DeleteHotelChannel(Guid hotelChannelId)
        {
            var ctx = Echn.BackOffice();
            // The hotel is read first because its Id and GroupId are still needed after the
            // channel is deleted.
            WB.HotelChannel hotelChannel = ctx.HotelsChannels.Get(hotelChannelId);
            WB.Hotel hotel = ctx.Hotels.Get(hotelChannel.HotelId);
            // The activity is saved again without a service identifier. Deletion then runs
            // channel, hotel, group, the reverse of creation.
            ctx.ServicesHotelsActivity.SaveObject(new WB.ServiceHotelActivity { ChannelId = hotelChannelId, Operation = EServiceOperation.EXPORT_RESERVATION });
            ctx.HotelsChannels.Delete(hotelChannelId);
            ctx.Hotels.Delete(hotel.Id);
            ctx.Groups.Delete(hotel.GroupId);
        }
    }

    /// <summary>Free ports and waits for the local servers (SMTP, FTP) that the mail and Review Express tests start.</summary>
    static class LocalServers
    {
        public static int FreePort()
        {
            // Binding to port 0 lets the system pick an unused loopback port. The listener is
            // stopped at once so the catcher can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static void WaitForPort(int port)
        {
            // Tries to connect up to 100 times, 100 ms apart, about 10 s in all. The first
            // connection returns, and a refused one waits and retries.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("No server on port " + port);
        }

        /// <summary>The body of a mail as the SMTP catcher stored it, decoded from base64 where it is.</summary>
        public static string MailBody(string mail)
        {
            // With CRLF turned into LF, the headers end at the first "\n\n" and the body starts
            // two characters after it.
            mail = mail.Replace("\r\n", "\n");
            int start = mail.IndexOf("\n\n", StringComparison.Ordinal);
            string body = mail.Substring(start + 2);
            // Only the header part is searched for the base64 encoding. The body's line breaks are
            // removed before decoding and the bytes are read as UTF-8.
            return mail.Substring(0, start).Contains("Content-Transfer-Encoding: base64")
                ? System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(body.Replace("\n", ""))) : body;
        }

        /// <summary>The files in folder once there are count of them (at most 20 s).</summary>
        public static string[] WaitForFiles(string folder, int count)
        {
            string[] files = new string[0];
            // Sleeps before each look, up to 200 times 100 ms. A missing folder counts as empty,
            // and the method may return fewer than count files when time runs out.
            for (int i = 0; i < 200 && files.Length < count; i++)
            {
                Thread.Sleep(100);
                files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            }
            return files;
        }
    }
}
