/*
 * Drives the history jobs over exports seeded with ExportSeed. ExportedRequest writes one finished
 * request line, a confirmed channel process carrying it and a success notification for its one
 * message. The tests run MoveAllExportToHistory, CleanExportRequestToHistoryInProcess and
 * ClearAllExportToHistoryByDate with a minute-truncated clock. They then compare the live tables
 * with the history tables twnh_lexrq and twnh_lexch. ExportSeed.Remove runs in finally, so each
 * hotel channel's rows go even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using WebBusiness;
using WebBusiness.Objects;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// The general service moves finished export requests into the history tables
    /// (CleanExportRequestToHistoryInProcess, MoveAllExportToHistory) and purges history older than
    /// each channel's log days (ClearAllExportToHistoryByDate).
    /// </summary>
    public class ExportHistoryJobTests
    {
        static ExternalChannelCommunication Service()
        {
            return Echn.Create("http://127.0.0.1:9/");
        }

        /// <summary>
        /// Drops seconds and fractions, so a call time derived from it can be matched by equality
        /// against exhh_done.
        /// </summary>
        static DateTime Minute()
        {
            DateTime n = DateTime.Now;
            return new DateTime(n.Year, n.Month, n.Day, n.Hour, n.Minute, 0);
        }

        /// <summary>A finished request with the channel process that carried it and the channel's answer.</summary>
        static Guid ExportedRequest(ExportSeed.Link link, DateTime call, string room)
        {
            // Written in state Exported, with one availability line for the given room over three
            // days from the call date.
            ExportSeed.ExportRequest(link, call, call.Date, call.Date.AddDays(3), EExportRequestStatus.Exported,
                (EExportElementType.Availability, new PMSData { RoomTypeCode = room, RoomTypeName = "Room " + room }));
            // The line is found by its call time stored as exhh_done, which is why the time must
            // round-trip exactly. Single fails if two lines of the link share that time.
            Guid line = new Guid((byte[])Echn.Column("select exhh_id from twnh_exhh where echh_id = :id and exhh_done = :call", ExportSeed.Param("id", link.HotelChannelId).Add("call", call)).Single());
            // A fresh identifier keeps this message's twnh_exco row apart from other tests' rows.
            string messageId = "MSG" + Guid.NewGuid().ToString("N");
            var process = new ChannelExportMessage { HotelChannelRelationCode = link.HotelChannelId, ExportState = EChannelExportState.Confirmed, ExportDateUtc = call, ExportAvailability = true, AvailabilityFrom = call.Date, AvailabilityTo = call.Date.AddDays(3) };
            process.DataRequestIncluded.Add(line);
            // Recorded on the link so Remove also deletes this process's messages by process id.
            link.ExportProcesses.Add(process.ExportProcessID);
            process.MessagesIncluded.Add(new ChannelMessage { ChannelMessageId = Guid.NewGuid(), ExportProcessID = process.ExportProcessID, MessageIdentifier = messageId, ExportDateUtc = call, ExportState = EChannelExportState.Confirmed });
            var data = new ManagePMSExportedData();
            data.UpdateChannelMessageExportedData(process);
            // A success with no error text, archived with exco_chst 0 in twnh_lexch.
            data.InsertChannelNotification(messageId, EChannelResponse.Success, null);
            return line;
        }

        [Fact]
        public void MoveAllExportToHistoryArchivesAFinishedRequestWithItsChannelProcessAndDeletesThem()
        {
            var echn = Service();
            var link = ExportSeed.HotelChannel(EChannelType.Expedia, EHotelType.AlmeVoCloudPMS, "http://127.0.0.1:9/");
            try
            {
                DateTime now = Minute();
                Guid line = ExportedRequest(link, now.AddHours(-1), "DBL");
                var id = ExportSeed.Param("id", link.HotelChannelId);
                // a pass that crashed left the line claimed for history
                Echn.Execute("update twnh_exhh set lexrq_ding = :ding where exhh_id = :exhh", ExportSeed.Param("exhh", line).Add("ding", now.AddMinutes(-30)));

                // The claimed line is skipped, so it is still in twnh_exhh after this pass.
                echn.MoveAllExportToHistory(now);
                Assert.Single(Echn.Column("select 1 from twnh_exhh where echh_id = :id", id));

                // Frees the claim, so the second pass archives the line and deletes it with its
                // details, process and request.
                echn.CleanExportRequestToHistoryInProcess();
                echn.MoveAllExportToHistory(now);

                Assert.Empty(Echn.Column("select 1 from twnh_exhh where echh_id = :id", id));
                Assert.Empty(Echn.Column("select 1 from twnh_exdd where exhh_id = :exhh", ExportSeed.Param("exhh", line)));
                Assert.Empty(Echn.Column("select 1 from twnh_exch where echh_id = :id", id));
                Assert.Empty(Echn.Column("select 1 from twnh_exrq where hote_id = :hote", ExportSeed.Param("hote", link.HotelId)));
                var archived = Echn.Column("select exhh_stat || '/' || pms_room || '/' || exrq_pmsi from twnh_lexrq where echh_id = :id and exhh_id = :exhh", id.Add("exhh", line.ToByteArray()));
                // Only the first eight characters are compared: line state 7, room DBL and the
                // 'RQ' prefix that ExportSeed puts before a random request id.
                Assert.Equal("7/DBL/RQ", Assert.Single(archived).ToString().Substring(0, 8));
                Assert.Single(Echn.Column("select 1 from twnh_lexch where echh_id = :id and exhh_id = :exhh and exco_chst = 0", ExportSeed.Param("id", link.HotelChannelId).Add("exhh", line.ToByteArray())));
            }
            finally
            {
                ExportSeed.Remove(link);
            }
        }

        [Fact]
        public void ClearAllExportToHistoryByDatePurgesOnlyHistoryOlderThanTheChannelsLogDays()
        {
            var echn = Service();
            var link = ExportSeed.HotelChannel(EChannelType.Expedia, EHotelType.AlmeVoCloudPMS, "http://127.0.0.1:9/");
            try
            {
                DateTime now = Minute();
                Guid old = ExportedRequest(link, now.AddDays(-5), "OLD");
                Guid recent = ExportedRequest(link, now.AddHours(-1), "NEW");
                // Both lines must be in twnh_lexrq after these passes.
                echn.MoveAllExportToHistory(now);
                echn.MoveAllExportToHistory(now);
                var id = ExportSeed.Param("id", link.HotelChannelId);
                Assert.Equal(2, Echn.Column("select 1 from twnh_lexrq where echh_id = :id", id).Count);
                // the back office sets the channel's log days afterwards
                new Context().HotelsChannels.ChannelSpecificLogsConfigurations.SaveObject(new ChannelLogsConfiguration { Id = link.HotelChannelId, LogExportDays = 2 });

                // With LogExportDays set to 2, the history of the five-day-old request is purged
                // from both tables and the one-hour-old one stays.
                echn.ClearAllExportToHistoryByDate(now);

                Assert.Equal(new object[] { "NEW" }, Echn.Column("select pms_room from twnh_lexrq where echh_id = :id", id).ToArray());
                // exhh_id comes back as bytes and is turned into a Guid to compare with the kept
                // line id.
                Assert.Equal(new[] { recent }, Echn.Column("select exhh_id from twnh_lexch where echh_id = :id", id).Select(v => new Guid((byte[])v)).ToArray());
            }
            finally
            {
                ExportSeed.Remove(link);
            }
        }
    }
}
