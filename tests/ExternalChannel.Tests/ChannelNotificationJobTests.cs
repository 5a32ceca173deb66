/*
 * Tests the notification pass on one seeded export: one line carried by one process in two channel
 * messages. SentExport writes the request and the line by SQL, and writes the process and its
 * messages through UpdateChannelMessageExportedData. Answer records the channel's answer for one
 * message, and States reads the outcome back as one pipe-joined string. Each test answers
 * messages, runs CheckChannelNotification with a fixed clock and compares States. Dispose deletes
 * the rows child first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataObjects;
using ExternalChannel.Data;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using Xunit;
using SeededHotel = ExternalChannel.Tests.ReservationJobTests.SeededHotel;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// CheckChannelNotification applies the confirmations a channel sent for exported
    /// messages (TWNH_EXCO) to the messages (TWNH_EXMG), their export process (TWNH_EXCH) and the
    /// export lines it carried (TWNH_EXHH); CleanChannelNotificationInProcess frees the
    /// confirmations a stopped pass left taken.
    /// </summary>
    public class ChannelNotificationJobTests
    {
        /// <summary>
        /// A fixed clock, used both as the request's call time and as the time given to each pass,
        /// so the results do not depend on the current time.
        /// </summary>
        static readonly DateTime Now = new DateTime(2026, 3, 1, 12, 0, 0);

        /// <summary>
        /// An export to the hotel's channel as the export job stores it: one export line of a PMS
        /// export request, one process that carried it in two channel messages.
        /// </summary>
        sealed class SentExport : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so the seeded hotel already
            /// exists when the rows below use its ids.
            /// </summary>
            public readonly SeededHotel Hotel = SeededHotel.Create(EChannelType.TravelClick, EHotelType.AlmeVoPMS, null, channel => channel.ExportPrices = true);
            /// <summary>
            /// Fresh ids per instance keep repeated runs from touching each other's rows.
            /// </summary>
            public readonly Guid ProcessId = Guid.NewGuid(), LineId = Guid.NewGuid(), RequestId = Guid.NewGuid();
            public readonly string[] Messages;

            public SentExport()
            {
                Echn.Create("http://127.0.0.1:9/");
                // Including the hotel code keeps these identifiers unique, so twnh_exco rows,
                // keyed by chmg_iden, belong to this export alone.
                Messages = new[] { "A-" + Hotel.Code, "B-" + Hotel.Code };
                Echn.Execute("insert into twnh_exrq (exrq_id, hote_id, exrq_call, exrq_pmsi, exrq_mhis) values (:id, :hote, :call, :pmsi, '1')",
                    ParameterCollection.Set("id", RequestId.ToByteArray()).Add("hote", Hotel.HotelId.ToByteArray()).Add("call", Now).Add("pmsi", "PMS-RQ-" + Hotel.Code));
                // The line starts at state 21 and stays there while any message still waits for an
                // answer, as the second test reads back.
                Echn.Execute("insert into twnh_exhh (exhh_id, exrq_id, echh_id, exhh_type, exhh_stat) values (:id, :rq, :echh, 1, 21)",
                    ParameterCollection.Set("id", LineId.ToByteArray()).Add("rq", RequestId.ToByteArray()).Add("echh", Hotel.ChannelId.ToByteArray()));
                var export = new ChannelExportMessage
                {
                    ExportProcessID = ProcessId, HotelChannelRelationCode = Hotel.ChannelId, ExportState = EChannelExportState.SendToChannel,
                    ExportPrices = true, PricesFrom = new DateTime(2026, 4, 1), PricesTo = new DateTime(2026, 4, 30)
                };
                // Listing the line under the process lets the pass update twnh_exhh when the
                // process settles: 7 when all messages are confirmed, 17 when one fails.
                export.DataRequestIncluded.Add(LineId);
                foreach (string message in Messages)
                    export.MessagesIncluded.Add(new ChannelMessage { ChannelMessageId = Guid.NewGuid(), ExportProcessID = ProcessId, MessageIdentifier = message, ExportDateUtc = Now, ExportState = EChannelExportState.SendToChannel });
                new ManagePMSExportedData().UpdateChannelMessageExportedData(export);
            }

            public void Answer(string message, EChannelResponse response)
            {
                // A confirmation carries no error text; any other response is stored with 'Rate
                // closed'.
                new ManagePMSExportedData().InsertChannelNotification(message, response, response == EChannelResponse.Confirmation ? null : "Rate closed");
            }

            /// <summary>Process state | line state | each message's state | each confirmation's state and whether it is taken.</summary>
            public string States()
            {
                // Values are gathered in a fixed order: the process, the line, the messages sorted
                // by chmg_iden (A- before B-), then each message's confirmations in Messages
                // order. A message with no confirmation adds nothing, so after one answer the
                // string is the shorter '0|21|1|0|1'.
                var id = ParameterCollection.Set("id", ProcessId.ToByteArray());
                var parts = new List<object>();
                parts.AddRange(Echn.Column("select exch_stat from twnh_exch where exch_id = :id", id));
                parts.AddRange(Echn.Column("select exhh_stat from twnh_exhh where exhh_id = :id", ParameterCollection.Set("id", LineId.ToByteArray())));
                parts.AddRange(Echn.Column("select exmg_stat from twnh_exmg where exch_id = :id order by chmg_iden", id));
                foreach (string message in Messages)
                    parts.AddRange(Echn.Column("select exco_stat || case when exco_ding is null then '' else 'taken' end from twnh_exco where chmg_iden = :m", ParameterCollection.Set("m", message)));
                return string.Join("|", parts);
            }

            public void Dispose()
            {
                // Children are deleted before parents: confirmations, messages, twnh_exsh rows,
                // the process, the line, the request, then the seeded hotel.
                var id = ParameterCollection.Set("id", ProcessId.ToByteArray());
                foreach (string message in Messages)
                    Echn.Execute("delete from twnh_exco where chmg_iden = :m", ParameterCollection.Set("m", message));
                Echn.Execute("delete from twnh_exmg where exch_id = :id", id);
                Echn.Execute("delete from twnh_exsh where exch_id = :id", id);
                Echn.Execute("delete from twnh_exch where exch_id = :id", id);
                Echn.Execute("delete from twnh_exhh where exhh_id = :id", ParameterCollection.Set("id", LineId.ToByteArray()));
                Echn.Execute("delete from twnh_exrq where exrq_id = :id", ParameterCollection.Set("id", RequestId.ToByteArray()));
                Hotel.Dispose();
            }
        }

        [Fact]
        public void ConfirmationsOfEveryMessageConfirmTheExportAndItsLine()
        {
            using (var export = new SentExport())
            {
                export.Answer(export.Messages[0], EChannelResponse.Confirmation);
                export.Answer(export.Messages[1], EChannelResponse.Confirmation);

                Echn.Create("http://127.0.0.1:9/").CheckChannelNotification(Now);

                Assert.Equal("1|7|1|1|1|1", export.States());
            }
        }

        [Fact]
        public void TheExportWaitsForEveryMessageAndFailsWhenOneFails()
        {
            using (var export = new SentExport())
            {
                var echn = Echn.Create("http://127.0.0.1:9/");
                export.Answer(export.Messages[0], EChannelResponse.Confirmation);
                echn.CheckChannelNotification(Now);
                Assert.Equal("0|21|1|0|1", export.States());

                export.Answer(export.Messages[1], EChannelResponse.Fail);
                echn.CheckChannelNotification(Now.AddMinutes(1));
                Assert.Equal("2|17|1|2|1|1", export.States());
            }
        }

        [Fact]
        public void AConfirmationLeftTakenIsFreedAndThenApplied()
        {
            using (var export = new SentExport())
            {
                export.Answer(export.Messages[0], EChannelResponse.Confirmation);
                export.Answer(export.Messages[1], EChannelResponse.Confirmation);
                // Claims the pending confirmations the way a stopped pass would, setting
                // exco_ding; the returned list is ignored.
                new ManagePMSExportedData().GetPendingChannelNotifications();
                var echn = Echn.Create("http://127.0.0.1:9/");
                echn.CheckChannelNotification(Now);
                // The pass skips confirmations that are already taken, so no state moves.
                Assert.Equal("0|21|0|0|0taken|0taken", export.States());

                // Frees the taken confirmations, so the next pass applies both and reaches the
                // fully confirmed state.
                echn.CleanChannelNotificationInProcess();
                echn.CheckChannelNotification(Now.AddMinutes(1));

                Assert.Equal("1|7|1|1|1|1", export.States());
            }
        }
    }
}
