/*
 * Runs ExternalChannelCommunication's TripAdvisor Review Express jobs against the test database
 * and a ChannelListener of each test's own. Each test builds the communication through Create and
 * seeds request rows, either through the check job (TWNH_TAREF) or through
 * CWNHExportedReviewExpress (TWNH_TARE). It then writes the reply file for the path the job will
 * call, runs the job, and checks the recorded request body and the row through Row. Hotel channels
 * come from the back office, and each test deletes its rows in finally; GUIDs in the emails keep
 * one test's rows apart from another's.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DataObjects;
using ExternalChannel.Data;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using Xunit;
using WB = WebBusiness.Objects;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// TripAdvisor Review Express, as ECHNService.ServiceWork runs it when
    /// OperationsTripAdvisor is on.
    /// </summary>
    public class TripAdvisorReviewExpressJobTests
    {
        /// <summary>
        /// Passed as the configured location, and expected as the location_id of the fictitious
        /// request.
        /// </summary>
        const string TestLocation = "TEST-LOCATION-1";

        /// <summary>
        /// The FTP address defaults to a bare host and the mappings file to null; only the mappings
        /// test passes the host:port of a running FTP server and a real file path.
        /// </summary>
        static ExternalChannelCommunication Create(ChannelListener channel, string email, string ftp = "127.0.0.1", string mappingsFile = null)
        {
            ExternalChannelCommunication echn = Echn.Create(channel.BaseUrl);
            // The two URLs end in the paths the listener records, /reviewexpress and /optin. The
            // tripadvisor pair matches the user the mappings test starts its FTP server with, and
            // mappings is the subfolder that test reads the upload from.
            echn.SetTripAdvisorReviewExpressConfiguration("api-key", channel.BaseUrl + "reviewexpress", channel.BaseUrl + "optin", TestLocation,
                mappingsFile, ftp, "tripadvisor", "tripadvisor", "mappings");
            // The email is the recipient the fictitious request carries, and the key the first two
            // tests look up in TWNH_TAREF.
            echn.SetTripAdvisorCheckReviewExpressConfiguration(1, 0, "PT", email, "pt");
            return echn;
        }

        [Fact]
        public void CheckQueuesAFictitiousRequestAndTheFictitiousExportSendsItToTheTestLocation()
        {
            string email = "fict-" + Guid.NewGuid().ToString("N") + "@example.test";
            // One now feeds both jobs and the expected checkin, so the check does not depend on
            // the clock moving between them.
            DateTime now = DateTime.Now;
            using (var channel = new ChannelListener())
            {
                ExternalChannelCommunication echn = Create(channel, email);
                try
                {
                    echn.CheckTripAdvisorReviewExpress(now);

                    // Single fails unless the check queued exactly one fictitious row for this
                    // email.
                    string requestId = (string)Echn.Column("select TARE_RQID from TWNH_TAREF where TARE_EMAIL = :email", ParameterCollection.Set("email", email)).Single();
                    Assert.StartsWith("FIXED", requestId);
                    // The reply is written before the export, because that is when the listener
                    // answers. It names the queued id as partner_request_id and TA-77 as
                    // TripAdvisor's id, which the row check then expects in TARE_CHRS.
                    channel.Replies["reviewexpress"] = "{\"elements\":[{\"request_id\":\"TA-77\",\"partner_request_id\":\"" + requestId + "\",\"status\":\"created\",\"error\":null}]}";

                    echn.ExportTripAdvisorReviewExpressFictitious(now);

                    var sent = channel.Requests.Single(r => r.Path == "/reviewexpress" && r.Body.Contains(requestId));
                    Assert.Contains("\"recipient\":\"" + email + "\"", sent.Body);
                    Assert.Contains("\"location_id\":\"" + TestLocation + "\"", sent.Body);
                    Assert.Contains("\"checkin\":\"" + now.ToString("yyyy-MM-dd") + "\"", sent.Body);
                    Assert.Equal(new object[] { "1", "TA-77", "1" }, Row("TWNH_TAREF", email));
                }
                finally
                {
                    Echn.Execute("delete from TWNH_TAREF where TARE_EMAIL = :email", ParameterCollection.Set("email", email));
                }
            }
        }

        /// <summary>
        /// A hotel request inserted at the very now the check then runs with is enough for the
        /// check to queue no fictitious row for the configured email.
        /// </summary>
        [Fact]
        public void CheckQueuesNoFictitiousRequestWhenAHotelRequestWasMadeWithinTheInterval()
        {
            string email = "fict-" + Guid.NewGuid().ToString("N") + "@example.test";
            DateTime now = DateTime.Now;
            using (var channel = new ChannelListener())
            {
                ExternalChannelCommunication echn = Create(channel, email);
                // fict- is five characters, so Substring(5, 8) takes the first eight hex digits of
                // the GUID. An email fict-0123abcd... gives the location TA-LOC-0123abcd, unique
                // to this run; later tests use guest- and Substring(6, 8) the same way.
                Guid hotelChannelId = SaveTripAdvisorHotelChannel("TA-LOC-" + email.Substring(5, 8));
                try
                {
                    // The guest email is guest- plus the configured one, so this row never lands
                    // under the address the assertion looks up; the TWNH_TARE delete below uses
                    // the same prefix.
                    new CWNHExportedReviewExpress().InsertReviewExpressRequest(new List<ReviewExpressRequest> { Request(hotelChannelId, "R1-" + email, "guest-" + email, 3) }, now);

                    echn.CheckTripAdvisorReviewExpress(now);

                    Assert.Empty(Echn.Column("select TARE_RQID from TWNH_TAREF where TARE_EMAIL = :email", ParameterCollection.Set("email", email)));
                }
                finally
                {
                    Echn.Execute("delete from TWNH_TAREF where TARE_EMAIL = :email", ParameterCollection.Set("email", email));
                    Echn.Execute("delete from TWNH_TARE where TARE_EMAIL = :email", ParameterCollection.Set("email", "guest-" + email));
                    DeleteHotelChannel(hotelChannelId);
                }
            }
        }

        [Fact]
        public void ExportSendsAHotelsPendingRequestToItsTripAdvisorLocationAndKeepsTripAdvisorsRequestId()
        {
            string email = "guest-" + Guid.NewGuid().ToString("N") + "@example.test";
            DateTime now = DateTime.Now;
            using (var channel = new ChannelListener())
            {
                ExternalChannelCommunication echn = Create(channel, "fict@example.test");
                Guid hotelChannelId = SaveTripAdvisorHotelChannel("TA-LOC-" + email.Substring(6, 8));
                try
                {
                    new CWNHExportedReviewExpress().InsertReviewExpressRequest(new List<ReviewExpressRequest> { Request(hotelChannelId, "R1-" + email, email, 3) }, now);
                    channel.Replies["reviewexpress"] = "{\"elements\":[{\"request_id\":\"TA-1\",\"partner_request_id\":\"R1-" + email + "\",\"status\":\"created\",\"error\":null}]}";

                    echn.ExportTripAdvisorReviewExpress(now);

                    var sent = channel.Requests.Single(r => r.Path == "/reviewexpress" && r.Body.Contains(email));
                    Assert.Contains("\"location_id\":\"TA-LOC-" + email.Substring(6, 8) + "\"", sent.Body);
                    Assert.Contains("\"checkin\":\"2026-05-01\",\"checkout\":\"2026-05-04\"", sent.Body);
                    Assert.Equal(new object[] { "1", "TA-1", "1" }, Row("TWNH_TARE", email));
                }
                finally
                {
                    Echn.Execute("delete from TWNH_TARE where TARE_EMAIL = :email", ParameterCollection.Set("email", email));
                    DeleteHotelChannel(hotelChannelId);
                }
            }
        }

        [Fact]
        public void ALaterRequestForASentReservationGoesAsAModificationOfTripAdvisorsRequestAndItsErrorFailsIt()
        {
            string email = "guest-" + Guid.NewGuid().ToString("N") + "@example.test";
            DateTime now = DateTime.Now;
            using (var channel = new ChannelListener())
            {
                ExternalChannelCommunication echn = Create(channel, "fict@example.test");
                Guid hotelChannelId = SaveTripAdvisorHotelChannel("TA-LOC-" + email.Substring(6, 8));
                try
                {
                    // One CWNHExportedReviewExpress inserts both requests, and both come from
                    // Request, so they carry the same reservation code and identifier.
                    var data = new CWNHExportedReviewExpress();
                    data.InsertReviewExpressRequest(new List<ReviewExpressRequest> { Request(hotelChannelId, "R1-" + email, email, 4) }, now);
                    // Unlike the other replies, this one has no status field; it gives R1 the
                    // TripAdvisor id TA-9 that the second export addresses.
                    channel.Replies["reviewexpress"] = "{\"elements\":[{\"request_id\":\"TA-9\",\"partner_request_id\":\"R1-" + email + "\",\"error\":null}]}";
                    echn.ExportTripAdvisorReviewExpress(now);

                    // R2 is built with EReviewExpressAction.Insert like R1 and has six nights, yet
                    // the assertion below expects its TARE_ACTION to read 1.
                    data.InsertReviewExpressRequest(new List<ReviewExpressRequest> { Request(hotelChannelId, "R2-" + email, email, 6) }, now.AddMinutes(1));
                    // The listener names a reply by the last path segment, so the reply keyed TA-9
                    // answers the request to /reviewexpress/TA-9; its error object holds code 409
                    // and a message.
                    channel.Replies["TA-9"] = "{\"elements\":[{\"partner_request_id\":\"R2-" + email + "\",\"error\":{\"code\":\"409\",\"message\":\"already sent\"}}]}";
                    echn.ExportTripAdvisorReviewExpress(now.AddMinutes(1));

                    var modification = channel.Requests.Single(r => r.Path == "/reviewexpress/TA-9");
                    Assert.Contains("\"partner_request_id\":\"R2-" + email + "\"", modification.Body);
                    Assert.Contains("\"checkout\":\"2026-05-07\"", modification.Body);
                    var p = ParameterCollection.Set("rqid", "R2-" + email);
                    Assert.Equal("1", Echn.Column("select TARE_ACTION from TWNH_TARE where TARE_RQID = :rqid", p).Single().ToString());
                    Assert.Equal("2", Echn.Column("select TARE_STATE from TWNH_TARE where TARE_RQID = :rqid", p).Single().ToString());
                    // The error's code and message are stored joined by a colon and a space; on
                    // success the same column holds TripAdvisor's id, as the other tests show.
                    Assert.Equal("409: already sent", Echn.Column("select TARE_CHRS from TWNH_TARE where TARE_RQID = :rqid", p).Single());
                }
                finally
                {
                    Echn.Execute("delete from TWNH_TARE where TARE_EMAIL = :email", ParameterCollection.Set("email", email));
                    DeleteHotelChannel(hotelChannelId);
                }
            }
        }

        [Fact]
        public void MappingsUpdateWritesTheOptInLocationsToTheMappingsFileOnTheFtp()
        {
            // The temp folder is the FTP root: its mappings subfolder is created before the
            // upload, and the local mappings file path sits at the root.
            string folder = Path.Combine(Path.GetTempPath(), "echn-ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "mappings"));
            string mappingsFile = Path.Combine(folder, "tripadvisor_mappings.csv");
            int port = LocalServers.FreePort();
            // pyftpdlib serves the folder on loopback with write access (-w) for the user that
            // Create's configuration logs in with.
            Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d " + folder + " -u tripadvisor -P tripadvisor") { UseShellExecute = false });
            try
            {
                using (var channel = new ChannelListener())
                {
                    LocalServers.WaitForPort(port);
                    ExternalChannelCommunication echn = Create(channel, "fict@example.test", "127.0.0.1:" + port, mappingsFile);
                    channel.Replies["optin"] = "{\"data\":{\"locations\":[{\"partner_id\":\"H1\",\"tripadvisor_id\":\"123\",\"review_express_opted_in\":\"true\"}," +
                        "{\"partner_id\":\"H2\",\"tripadvisor_id\":\"456\",\"review_express_opted_in\":\"false\"}]}}";

                    Assert.True(echn.UpdateTripAdvisorReviewExpressMappings(DateTime.Now));

                    Assert.Single(channel.Requests, r => r.Path == "/optin");
                    string uploaded = Path.Combine(folder, "mappings", "tripadvisor_mappings.csv");
                    Assert.True(File.Exists(uploaded));
                    // The file holds a header plus one line per location, with fields joined by
                    // semicolons in reply order. A BOM is trimmed from each line, so the
                    // comparison holds whether or not the upload starts with one.
                    Assert.Equal(new[] { "partner_id;tripadvisor_id;review_express_opted_in", "H1;123;true", "H2;456;false" },
                        File.ReadAllLines(uploaded).Select(l => l.Trim('\uFEFF')).ToArray());
                }
            }
            finally
            {
                if (!ftp.HasExited)
                    ftp.Kill();
                ftp.WaitForExit();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Every request shares ReservationCode and ReservationIdentifier R1, country ES and
        /// language es, and starts on one fixed day. EndDate adds nights, so nights 4 gives a stay
        /// four days long.
        /// </summary>
        static ReviewExpressRequest Request(Guid hotelChannelId, string requestId, string email, int nights)
        {
            return new ReviewExpressRequest { HotelChannelId = hotelChannelId, RequestId = requestId, ReservationCode = "R1", ReservationIdentifier = "R1",
                Action = EReviewExpressAction.Insert, ReservationType = EReviewExpressReservationType.PMS, GuestEmail = email,
                StardDate = new DateTime(2026, 5, 1), EndDate = new DateTime(2026, 5, 1).AddDays(nights), Country = "ES", Language = "es" };
        }

        /// <summary>A TripAdvisor channel of a new hotel of a new group, as the back office saves it.</summary>
        static Guid SaveTripAdvisorHotelChannel(string location)
        {
            // Group, hotel and channel are saved in that order because each next object takes the
            // previous one's Id. The location serves as both the channel's hotel code and its
            // short relation id.
            var ctx = Echn.BackOffice();
            var group = new WB.Group { Code = "G" + location, Name = "Group " + location };
            ctx.Groups.SaveObject(group);
            var hotel = new WB.Hotel { HotelCode = "H" + location, HotelName = "Hotel " + location, Active = true, HotelType = EHotelType.AlmeVoPMS, GroupId = group.Id };
            ctx.Hotels.SaveObject(hotel);
            var hotelChannel = new WB.HotelChannel { HotelId = hotel.Id, ChannelType = EChannelType.TripAdvisor, ChannelHotelCode = location, ChannelHotelName = "Hotel " + location,
                Active = true, ReviewExpress = true, ReviewExpressType = EReviewExpressType.PMS, HotelChannelRelationShortID = location };
            ctx.HotelsChannels.SaveObject(hotelChannel);
            return hotelChannel.Id;
        }

        static void DeleteHotelChannel(Guid hotelChannelId)
        {
            // The hotel is read before its channel is deleted, since only the channel holds
            // HotelId. Deletion then runs channel, hotel, group: the reverse of the save.
            var ctx = Echn.BackOffice();
            WB.HotelChannel hotelChannel = ctx.HotelsChannels.Get(hotelChannelId);
            WB.Hotel hotel = ctx.Hotels.Get(hotelChannel.HotelId);
            ctx.HotelsChannels.Delete(hotelChannelId);
            ctx.Hotels.Delete(hotel.Id);
            ctx.Groups.Delete(hotel.GroupId);
        }

        /// <summary>TARE_STATE, TARE_CHRS and whether TARE_DONE is set, of the one row for the mail.</summary>
        static object[] Row(string table, string email)
        {
            // Each column is its own query ending in Single, so the table must hold exactly one
            // row for the email. A null TARE_CHRS comes back as null through as string, and the
            // state and done flag come back as strings to compare with the expected arrays.
            var p = ParameterCollection.Set("email", email);
            string where = " from " + table + " where TARE_EMAIL = :email";
            return new object[]
            {
                Echn.Column("select TARE_STATE" + where, p).Single().ToString(),
                Echn.Column("select TARE_CHRS" + where, p).Single() as string,
                Echn.Column("select case when TARE_DONE is null then 0 else 1 end" + where, p).Single().ToString()
            };
        }
    }
}
