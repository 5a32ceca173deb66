/*
 * Tests the upkeep jobs of the channel program against the test database and a local
 * ChannelListener. Each test writes its rows through the program's own writers: LoggedReservation,
 * ExportRequest or InsertReservationRequest. It then sets the twnh_para or back-office state the
 * job reads, runs one job for one hotel channel, and reads the twnh_* tables back with SQL. The
 * listener and hotel fixtures are disposed by using blocks, and finally blocks put back any rows
 * and parameters a test itself changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// Delete old reservations, move one hotel channel's export to history, process one export or
    /// async request (DeleteOldReservations, MoveExportToHistory, ExportCloudData, ProccessAsyncReservation).
    /// </summary>
    public class HistoryAndCleanupTests
    {
        /// <summary>
        /// A booking of the hotel channel whose guest has phone, e-mail and address, logged by the
        /// program's own writer as a pushed booking is (InsertIndividualLog, then
        /// UpdateExportNHRCToIdsResult once the channel is answered), at the given time.
        /// </summary>
        static void LoggedReservation(PublicCallHotel hotel, string code, DateTime logged, DateTime checkOut, List<ReservationPayment> payments = null)
        {
            // The reservation belongs to the hotel channel found by the fixture's Id, and check-in
            // falls two days before checkOut; for example, a check-out 390 days ago gives a
            // check-in 392 days ago.
            var reservation = new ChannelReservationInformation(HotelChannel.GetByHotelChannelCode(hotel.Id))
            {
                ChannelReseCode = code, ChannelRoomReseCode = code + "-1", DateUpdate = logged, CheckIn = checkOut.AddDays(-2), CheckOut = checkOut, NumAdults = 2, ReservationPayments = payments,
                Customers = new List<CustomerInformation> { new CustomerInformation { GuestName = "Ana", GuestLastName = "Lopez", Telephone = "+34 911 222 333", Email = "ana.lopez@example.com", Address = "Calle Mayor 1", Company = "Acme" } }
            };
            // InsertIndividualLog takes the list by ref, so the list is held in a local.
            var list = new List<ChannelReservationInformation> { reservation };
            var log = new CEReservations();
            // Logging first and then calling UpdateExportNHRCToIdsResult with the same list and
            // time leaves rows in both twnh_eres and twnh_erch, which the cleanup test reads back.
            log.InsertIndividualLog(ref list, new KeyValuePair<int, int>(0, 1), logged, false);
            log.UpdateExportNHRCToIdsResult(list, logged);
        }

        /// <summary>
        /// With rese_delt at 365, OLD (logged 400 days ago, check-out 390 days ago) lies past the
        /// retention and NEW (logged now, check-out in three days) inside it. Only OLD must leave
        /// twnh_eres and twnh_erch and reach twnh_leres, with its guest's name, phone, e-mail,
        /// address and company copied.
        /// </summary>
        [Fact]
        public void DeleteOldReservationsArchivesAndRemovesOnlyReservationsPastTheHotelsRetention()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Booking, EHotelType.AlmeVoPMS, listener.BaseUrl, c => { }))
            {
                var echn = Echn.Create(listener.BaseUrl);
                LoggedReservation(hotel, "OLD", DateTime.Now.AddDays(-400), DateTime.Now.AddDays(-390));
                LoggedReservation(hotel, "NEW", DateTime.Now, DateTime.Now.AddDays(3));
                // twnh_para holds settings shared by every hotel, so the retention days and row
                // count are set only for this run and reset to null in the finally block.
                Echn.Execute("update twnh_para set rese_delt = :d, delt_rowc = :c", DataObjects.ParameterCollection.Set("d", 365).Add("c", 1000));
                try
                {
                    echn.DeleteOldReservations();

                    var left = Echn.Column("select rese_cids from twnh_eres where echh_id = :echh", PublicCallHotel.P("echh", hotel.Id)).Select(x => x.ToString()).ToArray();
                    Assert.Equal(new[] { "NEW" }, left);
                    Assert.Equal(new[] { "NEW" }, Echn.Column("select rese_cids from twnh_erch where echh_id = :echh", PublicCallHotel.P("echh", hotel.Id)).Select(x => x.ToString()).ToArray());
                    // The SQL joins the archived columns with '|' into one string, so a single
                    // comparison checks every copied field, echn_nots included.
                    Assert.Equal(new object[] { "OLD|Ana Lopez|+34 911 222 333|ana.lopez@example.com|Calle Mayor 1|Acme|1" },
                        Echn.Column("select rese_cids || '|' || eres_nome || ' ' || eres_apel || '|' || eres_tele || '|' || eres_mail || '|' || eres_addr || '|' || eres_comp || '|' || echn_nots from twnh_leres where echh_id = :echh", PublicCallHotel.P("echh", hotel.Id)).ToArray());
                }
                finally
                {
                    Echn.Execute("update twnh_para set rese_delt = null, delt_rowc = null");
                    // Rows are deleted from all three tables for this channel whether or not the
                    // job moved them, so a failed assertion leaves no OLD or NEW rows behind.
                    foreach (string t in new[] { "twnh_eres", "twnh_erch", "twnh_leres" })
                        Echn.Execute("delete from " + t + " where echh_id = :echh", PublicCallHotel.P("echh", hotel.Id));
                }
            }
        }
        /// <summary>
        /// One old reservation with two payments is logged and delt_rowc is set to 1. twnh_eres
        /// must end with nothing for the channel, and twnh_leres must hold both payment references,
        /// one row each.
        /// </summary>
        [Fact]
        public void DeleteOldReservationsArchivesEveryPaymentOfAReservationItDeletes()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Booking, EHotelType.AlmeVoPMS, listener.BaseUrl, c => { }))
            {
                var echn = Echn.Create(listener.BaseUrl);
                // The references carry the hotel code, so the finally block can delete exactly
                // this test's twnh_erep1 rows with the pattern "PAY-<hotel code>-%".
                string pay = "PAY-" + hotel.Hotel.HotelCode;
                LoggedReservation(hotel, "PAID", DateTime.Now.AddDays(-400), DateTime.Now.AddDays(-390), new List<ReservationPayment>
                {
                    new ReservationPayment { ChannelPaymentReference = pay + "-1", PaymentValue = 10 },
                    new ReservationPayment { ChannelPaymentReference = pay + "-2", PaymentValue = 20 }
                });
                Echn.Execute("update twnh_para set rese_delt = :d, delt_rowc = :c", DataObjects.ParameterCollection.Set("d", 365).Add("c", 1));
                try
                {
                    echn.DeleteOldReservations();

                    Assert.Empty(Echn.Column("select rese_cids from twnh_eres where echh_id = :echh", PublicCallHotel.P("echh", hotel.Id)));
                    Assert.Equal(new[] { pay + "-1", pay + "-2" }, Echn.Column("select paym_refe from twnh_leres where echh_id = :echh order by paym_refe", PublicCallHotel.P("echh", hotel.Id)).Select(x => x.ToString()).ToArray());
                }
                finally
                {
                    Echn.Execute("update twnh_para set rese_delt = null, delt_rowc = null");
                    Echn.Execute("delete from twnh_erep1 where paym_refe like :pay", DataObjects.ParameterCollection.Set("pay", pay + "-%"));
                    foreach (string t in new[] { "twnh_eres", "twnh_erch", "twnh_leres" })
                        Echn.Execute("delete from " + t + " where echh_id = :echh", PublicCallHotel.P("echh", hotel.Id));
                }
            }
        }

            /// <summary>An availability request of the PMS for the hotel channel in the given state, written by the program's own writer.</summary>
        static void ExportRequest(PublicCallHotel hotel, DateTime call, EExportRequestStatus status)
        {
            // One availability line for room type DBL, in the given state, inside a single channel
            // request for this hotel channel covering call's date and the three days after it.
            var line = new PMSDataRequest { PMSDataType = EExportElementType.Availability, PMSExportRequestStatus = status, PMSDataList = new List<PMSData> { new PMSData { RoomTypeCode = "DBL" } } };
            var request = new PMSExportRequest { PMSRequestId = "RQ-" + hotel.Hotel.HotelCode, DateFrom = call.Date, DateTo = call.Date.AddDays(3),
                PMSChannelRequests = new List<PMSChannelRequest> { new PMSChannelRequest { HotelChannelId = hotel.Id, PMSDataRequests = new List<PMSDataRequest> { line } } } };
            // InsertExportRequest1 takes a list of generic requests, each holding atomic requests,
            // so the single request is wrapped twice; call is passed as the request's time.
            new ManagePMSExportedData().InsertExportRequest1(new List<ExportRequestGeneric> { new ExportRequestGeneric { AtomicExportRequestList = new List<PMSExportRequest> { request } } }, call);
        }

        static void RemoveExportRequests(PublicCallHotel hotel)
        {
            // twnh_exdd rows are found through twnh_exhh, so they must go first; once the
            // twnh_exhh rows are deleted, the subquery would match nothing and the details would
            // stay.
            Echn.Execute("delete from twnh_exdd where exhh_id in (select exhh_id from twnh_exhh where echh_id = :id)", hotel.IdParameter());
            // twnh_exrq is keyed by the hotel's Id rather than the hotel channel's, so it takes
            // its own parameter.
            Echn.Execute("delete from twnh_exrq where hote_id = :id", PublicCallHotel.P("id", hotel.Hotel.Id));
            foreach (string table in new[] { "twnh_exhh", "twnh_lexrq", "twnh_eclg" })
                Echn.Execute("delete from " + table + " where echh_id = :id", hotel.IdParameter());
        }

        /// <summary>An exported availability request of the PMS for the hotel channel, written by the program's own writer.</summary>
        static void ExportedRequest(PublicCallHotel hotel, DateTime call)
        {
            ExportRequest(hotel, call, EExportRequestStatus.Exported);
        }

        /// <summary>
        /// Both channels hold one exported request an hour old. Moving the logged channel removes
        /// its twnh_exhh row and writes status and room into twnh_lexrq, while the other channel's
        /// row stays. Moving the channel whose LogExportDays is 0 clears its twnh_exhh and
        /// twnh_exrq rows and writes no history.
        /// </summary>
        [Fact]
        public void MoveExportToHistoryMovesOnlyThatChannelsRequestAndKeepsNoHistoryWhenItsLogDaysAreZero()
        {
            using (var listener = new ChannelListener())
            using (var logged = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ExportAvailability = EExportAvailabilityType.Availability))
            using (var unlogged = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ExportAvailability = EExportAvailabilityType.Availability))
            {
                var echn = Echn.Create(listener.BaseUrl);
                // Takes the seconds off the current time, so 10:42:37.4 becomes 10:42:00.4; every
                // request time and the move derive from this one value.
                DateTime now = DateTime.Now.AddSeconds(-DateTime.Now.Second);
                // Only the second channel gets a log configuration, with zero export log days; the
                // first keeps the fixture's own.
                Echn.BackOffice().HotelsChannels.ChannelSpecificLogsConfigurations.SaveObject(new WebBusiness.Objects.ChannelLogsConfiguration { Id = unlogged.Id, LogExportDays = 0 });
                ExportedRequest(logged, now.AddHours(-1));
                ExportedRequest(unlogged, now.AddHours(-1));
                try
                {
                    echn.MoveExportToHistory(now, logged.Id);

                    Assert.Empty(Echn.Column("select 1 from twnh_exhh where echh_id = :id", logged.IdParameter()));
                    Assert.Equal(new object[] { "7|DBL" }, Echn.Column("select exhh_stat || '|' || pms_room from twnh_lexrq where echh_id = :id", logged.IdParameter()).ToArray());
                    Assert.Single(Echn.Column("select 1 from twnh_exhh where echh_id = :id", unlogged.IdParameter()));

                    echn.MoveExportToHistory(now, unlogged.Id);

                    Assert.Empty(Echn.Column("select 1 from twnh_exhh where echh_id = :id", unlogged.IdParameter()));
                    Assert.Empty(Echn.Column("select 1 from twnh_exrq where hote_id = :id", PublicCallHotel.P("id", unlogged.Hotel.Id)));
                    Assert.Empty(Echn.Column("select 1 from twnh_lexrq where echh_id = :id", unlogged.IdParameter()));
                }
                finally
                {
                    RemoveExportRequests(logged);
                    RemoveExportRequests(unlogged);
                }
            }
        }
            /// <summary>
            /// The request is written with status None while the channel is active, and the channel
            /// is then switched off through the back office. ExportCloudData must mark the request
            /// NotConfigured, set its done time and send nothing to the listener.
            /// </summary>
            [Fact]
        public void ExportCloudDataClosesAsNotConfiguredARequestOfAChannelTheBackOfficeSwitchedOff()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ExportAvailability = EExportAvailabilityType.Availability))
            {
                var echn = Echn.Create(listener.BaseUrl);
                DateTime now = DateTime.Now.AddSeconds(-DateTime.Now.Second);
                ExportRequest(hotel, now.AddMinutes(-5), EExportRequestStatus.None);
                hotel.Channel.Active = false;
                Echn.BackOffice().HotelsChannels.SaveObject(hotel.Channel);
                try
                {
                    echn.ExportCloudData(now, hotel.Id, EExportRequestStatus.None, false);

                    // The SQL yields "<status>|done" when exhh_done is set and "<status>|" when it
                    // is not, so one comparison checks both.
                    Assert.Equal(new object[] { (int)EExportRequestStatus.NotConfigured + "|done" },
                        Echn.Column("select exhh_stat || '|' || case when exhh_done is null then '' else 'done' end from twnh_exhh where echh_id = :id", hotel.IdParameter()).ToArray());
                    Assert.Empty(listener.Requests);
                }
                finally
                {
                    RemoveExportRequests(hotel);
                }
            }
        }

        /// <summary>
        /// The hotel channel has ReservationAsyncPush off. Its pending request must be closed as
        /// NotConfigured with arrq_done set and arrq_ding left null, and nothing may be sent to the
        /// listener.
        /// </summary>
        [Fact]
        public void ProccessAsyncReservationClosesAsNotConfiguredARequestOfAHotelThatNoLongerTakesAsyncPushes()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.TravelClick, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ReservationAsyncPush = false))
            {
                var echn = Echn.Create(listener.BaseUrl);
                // The reply URL points at the listener, so any reply the job sent would show up in
                // listener.Requests.
                new ManageAsyncReservationRequest().InsertReservationRequest(hotel.Id, "E-" + hotel.Hotel.HotelCode, listener.BaseUrl + "reply", "<OTA_HotelResNotifRQ xmlns=\"http://www.opentravel.org/OTA/2003/05\"/>");

                echn.ProccessAsyncReservation(DateTime.Now, hotel.Id, EAsyncReservationRequestState.Pending);

                // Status, whether arrq_done is set, and whether arrq_ding is null ("free") or not
                // ("taken") are packed into one string.
                Assert.Equal(new object[] { (int)EAsyncReservationRequestState.NotConfigured + "|done|free" },
                    Echn.Column("select arrq_stat || '|' || case when arrq_done is null then '' else 'done' end || '|' || case when arrq_ding is null then 'free' else 'taken' end from twnh_arrq where echh_id = :id", hotel.IdParameter()).ToArray());
                Assert.Empty(listener.Requests);
            }
        }
    }
}
