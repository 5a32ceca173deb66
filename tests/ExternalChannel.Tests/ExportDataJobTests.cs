/*
 * Drives ExternalChannelCommunication end to end against a ChannelListener that plays both the
 * hotel's PMS and the channel. Each test seeds a hotel channel, its mappings and its export lines
 * or synchronization through ExportSeed, and registers canned replies keyed by path or SOAP
 * action. It then runs one or more of ExportAllCloudData, ExportAllPendingCloudData,
 * CleanExportRequestInProcess and SynchronizationChannelNotification. Last, it inspects the
 * requests the listener recorded and the twnh_exhh and twnh_exsy rows. The static builders write
 * the PMS answers in cloud, SOAP-wrapped and JSON form and the channels' OTA answers. Each test
 * hands its seeded links to ExportSeed.Remove in a finally block.
 */
using System;
using System.Linq;
using ExternalChannel.Data;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using WebBusiness;
using WebBusiness.Bussines;
using WebBusiness.Objects;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// Availability and prices go from the hotel's PMS to its channel (ExportAllCloudData,
    /// ExportAllPendingCloudData, CleanExportRequestInProcess, SynchronizationChannelNotification).
    /// </summary>
    public class ExportDataJobTests
    {
        /// <summary>
        /// Truncates the clock to the whole minute, e.g. 14:37:52.8 becomes 14:37:00, so each test
        /// uses one second-free time for the seeded request times and for every pass it runs.
        /// </summary>
        static DateTime Minute()
        {
            DateTime n = DateTime.Now;
            return new DateTime(n.Year, n.Month, n.Day, n.Hour, n.Minute, 0);
        }

        static ExternalChannelCommunication Service(ChannelListener listener)
        {
            // Builds the service under test with the listener's base URL; the tests then find the
            // PMS and channel calls among the listener's recorded requests.
            return Echn.Create(listener.BaseUrl);
        }

        static string Stat(ExportSeed.Link link)
        {
            // Gives one "status:year" item per export line of the hotel channel, in exhh_type
            // order, with "-" for a line with no done date. Two lines both at status 7 and done
            // this year give "7:<year>,7:<year>".
            return string.Join(",", Echn.Column("select exhh_stat || ':' || coalesce(to_char(exhh_done, 'YYYY'), '-') from twnh_exhh where echh_id = :id order by exhh_type", ExportSeed.Param("id", link.HotelChannelId)));
        }

        /// <summary>The PMS's GetExternalChannelAvailability answer: the rooms left per day of each room type.</summary>
        static string CloudAvailability(string hotelCode, DateTime from, DateTime to, params (string Room, int Left)[] rooms)
        {
            // One AvailStatusMessage per room, all over the same from..to range, with BookingLimit
            // as the rooms left; ("DBL", 5), ("SGL", 3) gives two messages.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<OTA_HotelAvailGetRS xmlns=\"https://AlmeVo/Web/Services/\"><Success xmlns=\"http://www.opentravel.org/OTA/2003/05\"/>"
                + "<AvailStatusMessages xmlns=\"http://www.opentravel.org/OTA/2003/05\" HotelCode=\"" + hotelCode + "\">"
                + string.Concat(rooms.Select(r => "<AvailStatusMessage BookingLimit=\"" + r.Left + "\" BookingLimitMessageType=\"SetLimit\">"
                    + "<StatusApplicationControl Start=\"" + from.ToString("yyyy-MM-dd") + "\" End=\"" + to.ToString("yyyy-MM-dd") + "\" InvCode=\"" + r.Room + "\"/>"
                    + "<UniqueID ID=\"" + hotelCode + "\" Type=\"10\"/></AvailStatusMessage>"))
                + "</AvailStatusMessages></OTA_HotelAvailGetRS></soap:Body></soap:Envelope>";
        }

        /// <summary>The PMS's GetExternalChannelPrices answer: a rate's price for two adults per day.</summary>
        static string CloudPrices(string room, string rate, DateTime from, DateTime to, decimal beforeTax, decimal afterTax)
        {
            // One rate plan holding one two-adult amount; the invariant culture writes 100.5m as
            // "100.5" whatever the machine's culture.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<OTA_HotelRatePlanRQ xmlns=\"https://AlmeVo/Web/Services/\"><Success xmlns=\"http://www.opentravel.org/OTA/2003/05\"/>"
                + "<RatePlans xmlns=\"http://www.opentravel.org/OTA/2003/05\"><RatePlan RatePlanCode=\"" + rate + "\" Start=\"" + from.ToString("yyyy-MM-dd") + "\" End=\"" + to.ToString("yyyy-MM-dd") + "\">"
                + "<Rates><Rate InvCode=\"" + room + "\" CurrencyCode=\"EUR\"><BaseByGuestAmts>"
                + "<BaseByGuestAmt AgeQualifyingCode=\"10\" NumberOfGuests=\"2\" AmountBeforeTax=\"" + beforeTax.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\" AmountAfterTax=\"" + afterTax.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\"/>"
                + "</BaseByGuestAmts></Rate></Rates></RatePlan></RatePlans></OTA_HotelRatePlanRQ></soap:Body></soap:Envelope>";
        }

        /// <summary>
        /// A bare success reply for the posts to "expedia-ar"; in the claimed-line test, leaving it
        /// unregistered is what makes the channel not answer.
        /// </summary>
        const string ExpediaSuccess = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><AvailRateUpdateRS xmlns=\"http://www.expediaconnect.com/EQC/AR/2007/02\"><Success/></AvailRateUpdateRS>";

        static System.Xml.Linq.XElement Body(ChannelListener listener, string key)
        {
            // Takes the latest request whose path or SOAP action ends in "/" + key, so a repeated
            // call is judged by its last body; Last throws when no such request was made, which
            // fails the test.
            var request = listener.Requests.Last(r => r.Path.EndsWith("/" + key) || r.SoapAction.EndsWith("/" + key));
            return System.Xml.Linq.XElement.Parse(request.Body);
        }

        /// <summary>
        /// Builds names in the namespace the tests expect in the bodies posted to "expedia-ar"; Ota
        /// below builds names in the OTA namespace used by the PMS requests and the OTA channel
        /// messages.
        /// </summary>
        static System.Xml.Linq.XName Ex(string name) { return System.Xml.Linq.XName.Get(name, "http://www.expediaconnect.com/EQC/AR/2011/06"); }
        static System.Xml.Linq.XName Ota(string name) { return System.Xml.Linq.XName.Get(name, "http://www.opentravel.org/OTA/2003/05"); }

        [Fact]
        public void ExportAllCloudDataSendsTheCloudPMSAvailabilityAndPricesToExpediaAndMarksTheRequestExported()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                // to is midnight two days on, so the lines cover three calendar days.
                DateTime now = Minute(), to = now.Date.AddDays(2);
                var link = ExpediaOfCloudPMS(listener, now, to);
                try
                {
                    // One line for availability and one for prices, both for PMS room DBL and rate
                    // BAR, requested now for today through two days on.
                    var data = new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" };
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Availability, data), (EExportElementType.Prices, data));
                    // The availability answer was registered by ExpediaOfCloudPMS; only the prices
                    // answer is added here: 100 before tax, 110 after.
                    listener.Replies["GetExternalChannelPrices"] = CloudPrices("DBL", "BAR", now.Date, to, 100m, 110m);
                    listener.Replies["expedia-ar"] = ExpediaSuccess;

                    // One normal pass with the flag false: it must ask the PMS, post to the
                    // channel and set both lines' status.
                    echn.ExportAllCloudData(now, "", false);

                    // The PMS is asked about the mapped room only, although its canned answer also
                    // lists SGL.
                    var pms = Body(listener, "GetExternalChannelAvailability").Descendants(Ota("HotelAvailRequest")).Single();
                    Assert.Equal("DBL", pms.Descendants(Ota("RoomTypeCandidate")).Single().Attribute("RoomTypeCode").Value);
                    Assert.Equal(link.HotelCode, pms.Element(Ota("HotelRef")).Attribute("HotelCode").Value);
                    // The update may be spread over several posts, so every AvailRateUpdate of
                    // every post is gathered before the inventory and the rate plan are picked
                    // out.
                    var updates = listener.Requests.Where(r => r.Path.EndsWith("/expedia-ar")).SelectMany(r => System.Xml.Linq.XElement.Parse(r.Body).Elements(Ex("AvailRateUpdate"))).ToList();
                    // Every post names the channel's own hotel code, not the PMS hotel code.
                    Assert.All(listener.Requests.Where(r => r.Path.EndsWith("/expedia-ar")), r => Assert.Equal(link.ChannelHotelCode, System.Xml.Linq.XElement.Parse(r.Body).Element(Ex("Hotel")).Attribute("id").Value));
                    var inventory = updates.Single(u => u.Descendants(Ex("Inventory")).Any());
                    // The PMS room DBL goes out as channel room 2001 over the whole requested
                    // range, with the 5 rooms the PMS answered.
                    Assert.Equal(now.Date.ToString("yyyy-MM-dd") + ".." + to.ToString("yyyy-MM-dd") + " 2001 5",
                        inventory.Element(Ex("DateRange")).Attribute("from").Value + ".." + inventory.Element(Ex("DateRange")).Attribute("to").Value + " "
                        + inventory.Element(Ex("RoomType")).Attribute("id").Value + " " + inventory.Descendants(Ex("Inventory")).Single().Attribute("flexibleAllocation").Value);
                    var rate = updates.SelectMany(u => u.Descendants(Ex("RatePlan"))).Single();
                    // Rate BAR goes out as channel rate 3001 through the DBL/BAR mapping.
                    Assert.Equal("3001", rate.Attribute("id").Value);
                    var perOccupancy = rate.Descendants(Ex("PerOccupancy")).Single();
                    // the price before tax, as the PMS gave no tax extension
                    Assert.Equal("2 adults 100", perOccupancy.Attribute("occupancy").Value + " adults " + perOccupancy.Attribute("rate").Value);
                    // Both lines end at status 7 with a done date in the current year.
                    Assert.Equal("7:" + now.Year + ",7:" + now.Year, Stat(link));
                }
                finally
                {
                    // Runs even when an assertion fails, so ExportSeed.Remove always gets the link
                    // this test seeded.
                    ExportSeed.Remove(link);
                }
            }
        }

        [Fact]
        public void ACloudPMSPriceWithNoTaxExtensionGoesOutWithTaxesForAHotelChannelSetToTaxesIncluded()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                var link = ExpediaOfCloudPMS(listener, now, to);
                try
                {
                    // Sets the hotel channel's tax type in twnh_echh to TaxesIncluded. The rest of
                    // the setup matches the previous test, so only this switch turns the sent rate
                    // from 100 into 110.
                    Echn.Execute("update twnh_echh set echh_tax = :tax where echh_id = :id", DataObjects.ParameterCollection.Set("tax", (int)EHotelChannelTaxesType.TaxesIncluded).Add("id", link.HotelChannelId.ToByteArray()));
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Prices, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    listener.Replies["GetExternalChannelPrices"] = CloudPrices("DBL", "BAR", now.Date, to, 100m, 110m);
                    listener.Replies["expedia-ar"] = ExpediaSuccess;

                    echn.ExportAllCloudData(now, "", false);

                    var perOccupancy = Body(listener, "expedia-ar").Descendants(Ex("PerOccupancy")).Single();
                    // 110 is the PMS's after-tax amount, sent in place of the before-tax 100
                    // although the PMS gave no tax extension.
                    Assert.Equal("110", perOccupancy.Attribute("rate").Value);
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        /// <summary>An Expedia hotel channel of a cloud PMS with one room/rate mapping, its PMS answering 5 rooms left.</summary>
        static ExportSeed.Link ExpediaOfCloudPMS(ChannelListener listener, DateTime now, DateTime to)
        {
            // A cloud PMS at the listener's "cloud" path; PerGuest is the price type under which
            // the tests expect PerOccupancy rates.
            var link = ExportSeed.HotelChannel(EChannelType.Expedia, EHotelType.AlmeVoCloudPMS, listener.BaseUrl + "cloud", h => h.ExpediaExportPriceType = EExpediaExportPriceType.PerGuest);
            ExportSeed.ChannelDefaults(link, EChannelType.Expedia);
            // Only the send-availability URL is set, and the tests that export prices still expect
            // the rate update at this same "expedia-ar" path.
            ExportSeed.ChannelUrl(link, EUrlType.SendAvailability, listener.BaseUrl + "expedia-ar");
            ExportSeed.Mapping(link, "DBL", "BAR", "2001", "3001");
            // Registers only the availability answer (DBL 5, SGL 3 rooms left); callers add the
            // prices and channel answers they need.
            listener.Replies["GetExternalChannelAvailability"] = CloudAvailability(link.HotelCode, now.Date, to, ("DBL", 5), ("SGL", 3));
            return link;
        }

        static int ChannelCalls(ChannelListener listener)
        {
            // Counts every post to the channel's "expedia-ar" path, whether it succeeded or not.
            return listener.Requests.Count(r => r.Path.EndsWith("/expedia-ar"));
        }

        [Fact]
        public void ALineLeftClaimedIsFreedByCleanAndOneTheChannelDidNotTakeIsSentByThePendingPass()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                var link = ExpediaOfCloudPMS(listener, now, to);
                try
                {
                    // The line is requested ten minutes ago, and the update below stamps exhh_ding
                    // a minute later, as if a pass had claimed it.
                    ExportSeed.ExportRequest(link, now.AddMinutes(-10), now.Date, to, EExportRequestStatus.None,
                        (EExportElementType.Availability, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    // the pass that took it stopped before it ended
                    Echn.Execute("update twnh_exhh set exhh_ding = :ding where echh_id = :id", ExportSeed.Param("id", link.HotelChannelId).Add("ding", now.AddMinutes(-9)));

                    echn.ExportAllCloudData(now, "", false);
                    // A claimed line is skipped: no post reaches the channel while exhh_ding is
                    // set.
                    Assert.Equal(0, ChannelCalls(listener));

                    // the service starts again: the claim is released; the channel does not answer
                    echn.CleanExportRequestInProcess("");
                    // With the claim released the line is sent, but "expedia-ar" has no reply
                    // registered yet.
                    echn.ExportAllCloudData(now, "", false);
                    int tried = ChannelCalls(listener);
                    Assert.True(tried > 0);
                    // The unanswered line is left at status 8 with no done date, and its claim is
                    // cleared again.
                    Assert.Equal("8:-", Stat(link));
                    Assert.Empty(Echn.Column("select 1 from twnh_exhh where echh_id = :id and exhh_ding is not null", ExportSeed.Param("id", link.HotelChannelId)));

                    echn.ExportAllCloudData(now, "", false);
                    // A second normal pass sends nothing more: a line at status 8 is left to the
                    // pending pass.
                    Assert.Equal(tried, ChannelCalls(listener));

                    listener.Replies["expedia-ar"] = ExpediaSuccess;
                    // With the reply now registered, the pending pass resends the line in exactly
                    // one post.
                    echn.ExportAllPendingCloudData(now, "", false);

                    Assert.Equal(tried + 1, ChannelCalls(listener));
                    // The resent inventory carries the 5 rooms from the PMS answer.
                    Assert.Equal("5", Body(listener, "expedia-ar").Descendants(Ex("Inventory")).Single().Attribute("flexibleAllocation").Value);
                    // Only now does the line reach status 7 with a done date.
                    Assert.Equal("7:" + now.Year, Stat(link));
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        [Fact]
        public void AFinishedSynchronizationIsClosedAndTakesTheOlderPendingLinesOfItsWindowWithIt()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(3);
                var link = ExpediaOfCloudPMS(listener, now, to);
                try
                {
                    // A second mapping, SGL to channel room 2002, so the older pending line has a
                    // room the channel could take.
                    ExportSeed.Mapping(link, "SGL", "BAR", "2002", "3001");
                    listener.Replies["expedia-ar"] = ExpediaSuccess;
                    // a line a former pass could not send, for another room, inside the synchronization's window
                    ExportSeed.ExportRequest(link, now.AddMinutes(-30), now.Date.AddDays(1), to, EExportRequestStatus.Pending,
                        (EExportElementType.Availability, new PMSData { RoomTypeCode = "SGL", PriceRateCode = "BAR" }));
                    // The synchronization covers today through three days on. The pending SGL line
                    // (tomorrow onwards, requested 30 minutes ago) therefore lies inside its
                    // window and is older than it.
                    ExportSeed.Synchronization(link, now.AddMinutes(-1), now.Date, to, (EExportElementType.Availability, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    var id = ExportSeed.Param("id", link.HotelChannelId);
                    // The synchronization's id is read back from twnh_exsy so the test can check
                    // at the end which line records it.
                    Guid sync = new Guid((byte[])Echn.Column("select exsy_id from twnh_exsy where echh_id = :id", id).Single());

                    // one export pass of the service, in its order
                    echn.ExportAllCloudData(now, "", false);
                    echn.ExportAllCloudData(now, "", true);
                    echn.SynchronizationChannelNotification(now, "");
                    echn.ExportAllPendingCloudData(now, "", false);
                    echn.ExportAllPendingCloudData(now, "", true);

                    // Only the synchronization's DBL room reaches the channel, and in a single
                    // post; the pending SGL line is not sent.
                    Assert.Equal("2001", Body(listener, "expedia-ar").Descendants(Ex("RoomType")).Single().Attribute("id").Value);
                    Assert.Equal(1, ChannelCalls(listener));
                    // The synchronization ends at status 7 with exsy_done set.
                    Assert.Equal(new object[] { "7 done" }, Echn.Column("select exsy_stat || case when exsy_done is null then ' open' else ' done' end from twnh_exsy where exsy_id = :sync", ExportSeed.Param("sync", sync)).ToArray());
                    // Both export lines of the hotel channel end at status 7 with a done date this
                    // year.
                    Assert.Equal("7:" + now.Year + ",7:" + now.Year, Stat(link));
                    // Exactly one status-7 line records the synchronization's id in exsy_updt.
                    Assert.Equal(new[] { sync }, Echn.Column("select exsy_updt from twnh_exhh where echh_id = :id and exhh_stat = 7 and exsy_updt is not null", id).Select(v => new Guid((byte[])v)).ToArray());
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        [Fact]
        public void AFinishedSynchronizationOfAvailabilityAndPricesTakesThePendingLinesOfBothTypes()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(3);
                var link = ExpediaOfCloudPMS(listener, now, to);
                try
                {
                    var data = new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" };
                    // Prices are answered too, since here the synchronization and the pending
                    // lines hold both element types.
                    listener.Replies["GetExternalChannelPrices"] = CloudPrices("DBL", "BAR", now.Date, to, 100m, 110m);
                    listener.Replies["expedia-ar"] = ExpediaSuccess;
                    // lines a former pass could not send, for another room, inside the synchronization's window
                    var other = new PMSData { RoomTypeCode = "SGL", PriceRateCode = "BAR" };
                    ExportSeed.Mapping(link, "SGL", "BAR", "2002", "3001");
                    ExportSeed.ExportRequest(link, now.AddMinutes(-30), now.Date.AddDays(1), to, EExportRequestStatus.Pending, (EExportElementType.Availability, other), (EExportElementType.Prices, other));
                    // The synchronization has its own DBL availability and prices lines, which
                    // with the two pending ones makes four lines in all.
                    ExportSeed.Synchronization(link, now.AddMinutes(-1), now.Date, to, (EExportElementType.Availability, data), (EExportElementType.Prices, data));

                    // Only the flag-true export and the notification run here, not the full pass
                    // of the previous test.
                    echn.ExportAllCloudData(now, "", true);
                    echn.SynchronizationChannelNotification(now, "");

                    // All four lines, of both element types, end at status 7 with a done date this
                    // year.
                    Assert.Equal(string.Join(",", Enumerable.Repeat("7:" + now.Year, 4)), Stat(link));
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        [Fact]
        public void ASynchronizationWhoseLinesTheChannelDoesNotExportIsClosed()
        {
            // ExportPrices is off for this hotel channel, and no ChannelListener is started for
            // this test.
            var link = ExportSeed.HotelChannel(EChannelType.Expedia, EHotelType.AlmeVoCloudPMS, "http://127.0.0.1:9/", h => h.ExportPrices = false);
            try
            {
                DateTime now = Minute();
                // The synchronization holds a prices line only, an element type this hotel channel
                // does not export.
                ExportSeed.Synchronization(link, now.AddMinutes(-1), now.Date, now.Date.AddDays(3), (EExportElementType.Prices, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));

                // A service built on the same address runs just the notification, with no export
                // pass before it.
                Echn.Create("http://127.0.0.1:9/").SynchronizationChannelNotification(now, "");

                // The synchronization is closed anyway, at status 7 with exsy_done set.
                Assert.Equal(new object[] { "7 done" }, Echn.Column("select exsy_stat || case when exsy_done is null then ' open' else ' done' end from twnh_exsy where echh_id = :id", ExportSeed.Param("id", link.HotelChannelId)).ToArray());
            }
            finally
            {
                // Clears the twnh_exrq rows of the hotel before the link itself is removed.
                Echn.Execute("delete from twnh_exrq where hote_id = :id", ExportSeed.Param("id", link.HotelId));
                ExportSeed.Remove(link);
            }
        }

        [Fact]
        public void TheBackOfficeListsTheLinesTheServiceExportedWithTheirElements()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                var link = ExpediaOfCloudPMS(listener, now, to);
                try
                {
                    // A single availability line is exported first, so both back-office lists have
                    // one line to show.
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Availability, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    listener.Replies["expedia-ar"] = ExpediaSuccess;
                    echn.ExportAllCloudData(now, "", false);

                    var ctx = Echn.BackOffice();
                    string hotelName = (string)Echn.Column("select hote_name from twnh_hote where hote_id = :id", ExportSeed.Param("id", link.HotelId)).Single();
                    // A factory, so each LoadBySerchCriteria call gets its own FilterCriterias:
                    // page 1 of 10 records, filtered by the hotel's name under the descriptor
                    // HOTE_NAME-S-E.
                    Func<FilterCriterias> filter = () =>
                    {
                        var f = new FilterCriterias();
                        f.VInfo.RecordsByPage = 10;
                        f.VInfo.RequestingPage = 1;
                        f.lstFilters.Add(new BaseFilter { sDescriptor = "HOTE_NAME-S-E", sValue = hotelName });
                        return f;
                    };
                    // Single requires the filter by hotel name to match exactly one line in each
                    // list.
                    var request = ctx.PMSRequests.LoadBySerchCriteria(filter()).Single();
                    var export = ctx.ExportToChannel.LoadBySerchCriteria(filter()).Single();
                    // Both lines are compared on name, channel type, element type (Availability as
                    // a decimal), state 7 and export source 0. The sixth item, RequestLineId, is
                    // left out of the comparison and used below instead.
                    foreach (var line in new[] { (request.HotelName, request.ChannelType, request.RequestType, request.RequestState, request.ExportSource, request.RequestLineId),
                        (export.HotelName, export.ChannelType, export.RequestType, export.RequestState, export.ExportSource, export.RequestLineId) })
                        Assert.Equal((hotelName, EChannelType.Expedia, (decimal)EExportElementType.Availability, 7m, 0m), (line.Item1, line.Item2, line.Item3, line.Item4, line.Item5));
                    // The exported line's elements are loaded by its RequestLineId and must hold
                    // the PMS room DBL.
                    Assert.Equal("DBL", ctx.ExportToChannel.GetPMSRequestElementByRequestLineId(export.RequestLineId).Single().PMSRoomType);
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        /// <summary>The SOAP PMS's GetExternalChannelAvailability answer (document/wrapped).</summary>
        static string SoapPmsAvailability(string hotelCode, string room, DateTime from, DateTime to, int left)
        {
            // Unlike CloudAvailability, the OTA answer sits inside a
            // GetExternalChannelAvailabilityResponse wrapper and holds one message for one room.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<GetExternalChannelAvailabilityResponse xmlns=\"http://www.AlmeVo.com/\"><OTA_HotelAvailGetRS><Success xmlns=\"http://www.opentravel.org/OTA/2003/05\"/>"
                + "<AvailStatusMessages xmlns=\"http://www.opentravel.org/OTA/2003/05\" HotelCode=\"" + hotelCode + "\"><AvailStatusMessage BookingLimit=\"" + left + "\" BookingLimitMessageType=\"SetLimit\">"
                + "<StatusApplicationControl Start=\"" + from.ToString("yyyy-MM-dd") + "\" End=\"" + to.ToString("yyyy-MM-dd") + "\" InvCode=\"" + room + "\"/>"
                + "<UniqueID ID=\"" + hotelCode + "\" Type=\"10\"/></AvailStatusMessage></AvailStatusMessages></OTA_HotelAvailGetRS></GetExternalChannelAvailabilityResponse></soap:Body></soap:Envelope>";
        }

        /// <summary>The SOAP PMS's GetExternalChannelPrices answer (document/wrapped).</summary>
        static string SoapPmsPrices(string room, string rate, DateTime from, DateTime to, decimal beforeTax, decimal afterTax)
        {
            // Same amounts as CloudPrices, but an OTA_HotelRatePlanRS wrapped in
            // GetExternalChannelPricesResponse.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<GetExternalChannelPricesResponse xmlns=\"http://www.AlmeVo.com/\"><OTA_HotelRatePlanRS><Success xmlns=\"http://www.opentravel.org/OTA/2003/05\"/>"
                + "<RatePlans xmlns=\"http://www.opentravel.org/OTA/2003/05\"><RatePlan RatePlanCode=\"" + rate + "\" Start=\"" + from.ToString("yyyy-MM-dd") + "\" End=\"" + to.ToString("yyyy-MM-dd") + "\">"
                + "<Rates><Rate InvCode=\"" + room + "\" CurrencyCode=\"EUR\"><BaseByGuestAmts>"
                + "<BaseByGuestAmt AgeQualifyingCode=\"10\" NumberOfGuests=\"2\" AmountBeforeTax=\"" + beforeTax.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\" AmountAfterTax=\"" + afterTax.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\"/>"
                + "</BaseByGuestAmts></Rate></Rates></RatePlan></RatePlans></OTA_HotelRatePlanRS></GetExternalChannelPricesResponse></soap:Body></soap:Envelope>";
        }

        /// <summary>An OTA channel's answer: Success, or an Errors element; in a SOAP envelope (GenericOTA) or bare (Booking).</summary>
        static string OtaAnswer(string rs, string error = null, bool soap = true)
        {
            // With no error the root holds Success; with one, it holds an Errors element whose
            // ShortText is the error. For example, OtaAnswer("OTA_HotelAvailNotifRS", "Invalid
            // room type") is a failed availability answer.
            string answer = "<" + rs + " xmlns=\"http://www.opentravel.org/OTA/2003/05\">"
                + (error == null ? "<Success/>" : "<Errors><Error Type=\"3\" Code=\"367\" ShortText=\"" + error + "\"/></Errors>")
                + "</" + rs + ">";
            // With soap false the root stays bare after the XML declaration, which the tests use
            // for EChannelType.Booking.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + (soap ? "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + answer + "</soap:Body></soap:Envelope>" : answer);
        }

        /// <summary>An OTA hotel channel (GenericOTA by default) of a SOAP PMS with one room/rate mapping; the PMS answers 4 rooms left and 90/99 for two adults.</summary>
        static ExportSeed.Link OtaChannelOfSoapPMS(ChannelListener listener, DateTime now, DateTime to, EChannelType channel = EChannelType.GenericOTA, Action<WebBusiness.Objects.HotelChannel> configure = null)
        {
            // A SOAP PMS hotel is seeded with no PMS URL, unlike the cloud and HTML5 ones.
            var link = ExportSeed.HotelChannel(channel, EHotelType.AlmeVoPMS, null, configure);
            ExportSeed.ChannelDefaults(link, channel);
            ExportSeed.ChannelUrl(link, EUrlType.SendAvailability, listener.BaseUrl + "ota-avail");
            // Availability and prices go to two separate paths, ota-avail and ota-rates.
            ExportSeed.ChannelUrl(link, EUrlType.SendPrices, listener.BaseUrl + "ota-rates");
            ExportSeed.Mapping(link, "DBL", "BAR", "DBLOTA", "BAROTA");
            listener.Replies["GetExternalChannelAvailability"] = SoapPmsAvailability(link.HotelCode, "DBL", now.Date, to, 4);
            // 90 is the amount before tax and 99 after; the GenericOTA test expects 90 to be sent.
            listener.Replies["GetExternalChannelPrices"] = SoapPmsPrices("DBL", "BAR", now.Date, to, 90m, 99m);
            return link;
        }

        [Fact]
        public void ExportAllCloudDataSendsTheSoapPMSAvailabilityAndPricesToAGenericOTAChannel()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                var link = OtaChannelOfSoapPMS(listener, now, to);
                try
                {
                    var data = new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" };
                    // Two lines, availability and prices, for the mapped DBL/BAR pair.
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Availability, data), (EExportElementType.Prices, data));
                    listener.Replies["ota-avail"] = OtaAnswer("OTA_HotelAvailNotifRS");
                    listener.Replies["ota-rates"] = OtaAnswer("OTA_HotelRatePlanNotifRS");

                    echn.ExportAllCloudData(now, "", false);

                    // The PMS prices request names the PMS hotel code.
                    Assert.Equal(link.HotelCode, Body(listener, "GetExternalChannelPrices").Descendants(Ota("HotelRef")).Single().Attribute("HotelCode").Value);
                    var avail = Body(listener, "ota-avail");
                    // The test expects the user name "chuser" in the channel's availability
                    // message.
                    Assert.Equal("chuser", avail.Descendants(Ota("Username")).Single().Value);
                    var message = avail.Descendants(Ota("AvailStatusMessage")).Single();
                    // The message carries the channel hotel code, the channel room DBLOTA and the
                    // 4 rooms the PMS answered.
                    Assert.Equal(link.ChannelHotelCode + " DBLOTA 4", message.Parent.Attribute("HotelCode").Value + " " + message.Element(Ota("StatusApplicationControl")).Attribute("InvCode").Value + " " + message.Attribute("BookingLimit").Value);
                    var ratePlan = Body(listener, "ota-rates").Descendants(Ota("RatePlan")).Single();
                    var amount = ratePlan.Descendants(Ota("BaseByGuestAmt")).Single();
                    // The rate goes out as BAROTA for room DBLOTA, for 2 guests at the before-tax
                    // 90.
                    Assert.Equal("BAROTA DBLOTA 2 90", ratePlan.Attribute("RatePlanCode").Value + " " + ratePlan.Descendants(Ota("Rate")).Single().Attribute("InvCode").Value + " "
                        + amount.Attribute("NumberOfGuests").Value + " " + amount.Attribute("AmountBeforeTax").Value);
                    Assert.Equal("7:" + now.Year + ",7:" + now.Year, Stat(link));
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        [Fact]
        public void ExportAllCloudDataSendsThePricesOfAMealPlanMappingToSiteMinder()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                // This hotel channel later gets only a send-prices URL, since only a prices line
                // is exported.
                var link = ExportSeed.HotelChannel(EChannelType.SiteMinder, EHotelType.AlmeVoPMS, null);
                try
                {
                    ExportSeed.ChannelDefaults(link, EChannelType.SiteMinder);
                    ExportSeed.ChannelUrl(link, EUrlType.SendPrices, listener.BaseUrl + "ota-rates");
                    // With a meal plan code on the mapping, the sent message must still name the
                    // mapped room and rate.
                    ExportSeed.Mapping(link, "DBL", "BAR", "DBLSM", "BARSM", m => m.ChannelMealPlanCode = "BB");
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Prices, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    listener.Replies["GetExternalChannelPrices"] = SoapPmsPrices("DBL", "BAR", now.Date, to, 90m, 99m);
                    // This channel's reply uses the SOAP-ENV prefix and an
                    // OTA_HotelRateAmountNotifRS root.
                    listener.Replies["ota-rates"] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body>"
                        + "<OTA_HotelRateAmountNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Success/></OTA_HotelRateAmountNotifRS></SOAP-ENV:Body></SOAP-ENV:Envelope>";

                    echn.ExportAllCloudData(now, "", false);

                    var control = Body(listener, "ota-rates").Descendants(Ota("RateAmountMessage")).Single().Element(Ota("StatusApplicationControl"));
                    // InvTypeCode and RatePlanCode on the RateAmountMessage's
                    // StatusApplicationControl carry the mapped DBLSM and BARSM.
                    Assert.Equal("DBLSM BARSM", control.Attribute("InvTypeCode").Value + " " + control.Attribute("RatePlanCode").Value);
                    Assert.Equal("7:" + now.Year, Stat(link));
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        /// <summary>The channel answers the availability or the prices ("ota-avail", "ota-rates") with an error; its other answer is Success.</summary>
        [Theory]
        [InlineData(EChannelType.GenericOTA, "OTA_HotelRatePlanNotifRS", "ota-avail")]
        [InlineData(EChannelType.Booking, "OTA_HotelRateAmountNotifRS", "ota-avail")]
        [InlineData(EChannelType.Booking, "OTA_HotelRateAmountNotifRS", "ota-rates")]
        public void AnErrorTheChannelAnswersFailsTheLinesAndThePendingPassDoesNotSendThemAgain(EChannelType channel, string ratesAnswer, string failing)
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                var link = OtaChannelOfSoapPMS(listener, now, to, channel);
                try
                {
                    var data = new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" };
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Availability, data), (EExportElementType.Prices, data));
                    // EChannelType.Booking gets bare answers; the GenericOTA case gets SOAP
                    // envelopes.
                    bool soap = channel != EChannelType.Booking;
                    // Only the answer at the failing path carries an error; the other is Success.
                    // For example, the third case fails ota-rates with "Invalid rate".
                    listener.Replies["ota-avail"] = OtaAnswer("OTA_HotelAvailNotifRS", failing == "ota-avail" ? "Invalid room type" : null, soap);
                    listener.Replies["ota-rates"] = OtaAnswer(ratesAnswer, failing == "ota-rates" ? "Invalid rate" : null, soap);

                    echn.ExportAllCloudData(now, "", false);
                    // The pending pass runs right after the normal one, so the test can check that
                    // it leaves failed lines alone.
                    echn.ExportAllPendingCloudData(now, "", false);

                    // The failing path was posted to exactly once, so neither pass sent it again.
                    Assert.Single(listener.Requests, r => r.Path.EndsWith("/" + failing));
                    // Both lines end at status 17 with a done date in every case, including the
                    // line whose answer was Success.
                    Assert.Equal("17:" + now.Year + ",17:" + now.Year, Stat(link));
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        [Fact]
        public void OnePassExportsEachPegasusHotelToItsOwnEndpointOrElseToTheServiceUrl()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                // the oldest request goes first: the hotel with its own endpoint
                var own = OtaChannelOfSoapPMS(listener, now, to, EChannelType.Pegasus, h => h.ExternalTwoWayEndPoint = listener.BaseUrl + "pegasus-own");
                var other = OtaChannelOfSoapPMS(listener, now, to, EChannelType.Pegasus);
                try
                {
                    var data = new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" };
                    // Requested one minute earlier than the other line, so it is the older of the
                    // two.
                    ExportSeed.ExportRequest(own, now.AddMinutes(-1), now.Date, to, EExportRequestStatus.None, (EExportElementType.Availability, data));
                    ExportSeed.ExportRequest(other, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Availability, data));
                    // One Success reply serves both endpoints.
                    string answer = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body>"
                        + "<OTA_HotelAvailNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Success/></OTA_HotelAvailNotifRS></SOAP-ENV:Body></SOAP-ENV:Envelope>";
                    listener.Replies["pegasus-own"] = answer;
                    listener.Replies["urlPegasusSendExportData"] = answer;

                    // A single pass must post each hotel to its own destination.
                    echn.ExportAllCloudData(now, "", false);

                    // Each endpoint gets posts for exactly one hotel, read from the first element
                    // with a HotelCode attribute, and that code must be the link's channel hotel
                    // code.
                    foreach (var (link, path) in new[] { (own, "/pegasus-own"), (other, "/urlPegasusSendExportData") })
                        Assert.Equal(new[] { link.ChannelHotelCode }, listener.Requests.Where(r => r.Path.EndsWith(path))
                            .Select(r => System.Xml.Linq.XElement.Parse(r.Body).Descendants().First(e => e.Attribute("HotelCode") != null).Attribute("HotelCode").Value));
                    // Only the hotel without its own endpoint has its status checked.
                    Assert.Equal("7:" + now.Year, Stat(other));
                }
                finally
                {
                    ExportSeed.Remove(own);
                    ExportSeed.Remove(other);
                }
            }
        }

        /// <summary>The cloud PMS's GetExternalChannelAvailability answer of one room's length-of-stay limits: one message of the stay-based ones, one of the arrival-based ones.</summary>
        static string CloudLengthsOfStay(string hotelCode, string room, DateTime from, DateTime to, params (bool ArrivalBased, string Type, int Nights)[] limits)
        {
            // Limits are grouped by ArrivalBased, one AvailStatusMessage per group in first-seen
            // order; (false, "MinLOS", 2), (false, "MaxLOS", 7) gives one stay-based message with
            // two LengthOfStay entries. No BookingLimit is written.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<OTA_HotelAvailGetRS xmlns=\"https://AlmeVo/Web/Services/\"><Success xmlns=\"http://www.opentravel.org/OTA/2003/05\"/>"
                + "<AvailStatusMessages xmlns=\"http://www.opentravel.org/OTA/2003/05\" HotelCode=\"" + hotelCode + "\">"
                + string.Concat(limits.GroupBy(l => l.ArrivalBased).Select(g => "<AvailStatusMessage>"
                    + "<StatusApplicationControl Start=\"" + from.ToString("yyyy-MM-dd") + "\" End=\"" + to.ToString("yyyy-MM-dd") + "\" InvCode=\"" + room + "\"/>"
                    + "<LengthsOfStay ArrivalDateBased=\"" + (g.Key ? "true" : "false") + "\">" + string.Concat(g.Select(l => "<LengthOfStay MinMaxMessageType=\"" + l.Type + "\" Time=\"" + l.Nights + "\"/>")) + "</LengthsOfStay>"
                    + "<UniqueID ID=\"" + hotelCode + "\" Type=\"10\"/></AvailStatusMessage>"))
                + "</AvailStatusMessages></OTA_HotelAvailGetRS></soap:Body></soap:Envelope>";
        }

        [Fact]
        public void APegasusHotelsStayBasedMaximumLengthOfStayGoesToTheChannel()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                // ExportRestrictions is "1" here, as in every restrictions test of the file. No
                // channel URL is seeded; the post is expected at urlPegasusSendExportData.
                var link = ExportSeed.HotelChannel(EChannelType.Pegasus, EHotelType.AlmeVoCloudPMS, listener.BaseUrl + "cloud", h => h.ExportRestrictions = "1");
                try
                {
                    ExportSeed.ChannelDefaults(link, EChannelType.Pegasus);
                    ExportSeed.Mapping(link, "DBL", "BAR", "DBLOTA", "BAROTA");
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Restrictions, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    // Stay-based limits only: at least 2 nights and at most 7.
                    listener.Replies["GetExternalChannelAvailability"] = CloudLengthsOfStay(link.HotelCode, "DBL", now.Date, to, (false, "MinLOS", 2), (false, "MaxLOS", 7));
                    listener.Replies["urlPegasusSendExportData"] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body>"
                        + "<OTA_HotelAvailNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Success/></OTA_HotelAvailNotifRS></SOAP-ENV:Body></SOAP-ENV:Envelope>";

                    echn.ExportAllCloudData(now, "", false);

                    // Exactly one block of the sent message is stay-based, marked
                    // ArrivalDateBased="false".
                    var stay = Body(listener, "urlPegasusSendExportData").Descendants(Ota("LengthsOfStay")).Single(l => l.Attribute("ArrivalDateBased").Value == "false");
                    // The PMS types come back with a Set prefix, in the PMS's order: MinLOS 2
                    // becomes SetMinLOS 2.
                    Assert.Equal(new[] { "SetMinLOS 2", "SetMaxLOS 7" }, stay.Elements(Ota("LengthOfStay")).Select(l => l.Attribute("MinMaxMessageType").Value + " " + l.Attribute("Time").Value));
                    Assert.Equal("7:" + now.Year, Stat(link));
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        [Fact]
        public void APegasusRestrictionOfARateMappedWithoutChannelRoomGoesToTheChannel()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                var link = ExportSeed.HotelChannel(EChannelType.Pegasus, EHotelType.AlmeVoCloudPMS, listener.BaseUrl + "cloud", h => h.ExportRestrictions = "1");
                try
                {
                    ExportSeed.ChannelDefaults(link, EChannelType.Pegasus);
                    // The channel room code is null; only the rate BAROTA is mapped on the channel
                    // side.
                    ExportSeed.Mapping(link, "DBL", "BAR", null, "BAROTA");
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Restrictions, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    listener.Replies["GetExternalChannelAvailability"] = CloudLengthsOfStay(link.HotelCode, "DBL", now.Date, to, (false, "MinLOS", 2));
                    listener.Replies["urlPegasusSendExportData"] = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Body>"
                        + "<OTA_HotelAvailNotifRS xmlns=\"http://www.opentravel.org/OTA/2003/05\"><Success/></OTA_HotelAvailNotifRS></SOAP-ENV:Body></SOAP-ENV:Envelope>";

                    echn.ExportAllCloudData(now, "", false);

                    var control = Body(listener, "urlPegasusSendExportData").Descendants(Ota("StatusApplicationControl")).Single();
                    // The restriction is still sent, under the mapped rate code.
                    Assert.Equal("BAROTA", control.Attribute("RatePlanCode").Value);
                    Assert.Equal("7:" + now.Year, Stat(link));
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        [Fact]
        public void TravelClickGetsAHotelsStayThroughLengthsOfStayApartFromItsArrivalOnes()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                var link = ExportSeed.HotelChannel(EChannelType.TravelClick, EHotelType.AlmeVoCloudPMS, listener.BaseUrl + "cloud", h => h.ExportRestrictions = "1");
                try
                {
                    ExportSeed.ChannelDefaults(link, EChannelType.TravelClick);
                    ExportSeed.Mapping(link, "DBL", "BAR", "DBLTC", "BARTC");
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Restrictions, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    // Arrival-based limits of 3 to 10 nights and stay-based ones of 2 to 7, in one
                    // answer.
                    listener.Replies["GetExternalChannelAvailability"] = CloudLengthsOfStay(link.HotelCode, "DBL", now.Date, to, (true, "MinLOS", 3), (true, "MaxLOS", 10), (false, "MinLOS", 2), (false, "MaxLOS", 7));
                    // The reply is an empty SOAP 1.2 body.
                    listener.Replies["urlTravelClickSendExport"] = "<soapenv:Envelope xmlns:soapenv=\"http://www.w3.org/2003/05/soap-envelope\"><soapenv:Body/></soapenv:Envelope>";

                    echn.ExportAllCloudData(now, "", false);

                    // Each block becomes "stay:" when it has no ArrivalDateBased attribute and
                    // "arrival:" when it has one, followed by its entries in sent order.
                    var blocks = Body(listener, "urlTravelClickSendExport").Descendants(Ota("LengthsOfStay")).Select(l => (l.Attribute("ArrivalDateBased") == null ? "stay:" : "arrival:")
                        + string.Concat(l.Elements(Ota("LengthOfStay")).Select(e => " " + e.Attribute("MinMaxMessageType").Value + " " + e.Attribute("Time").Value)));
                    // Only the blocks are sorted, so within each block the service must send
                    // MaxLOS before MinLOS.
                    Assert.Equal(new[] { "arrival: SetMaxLOS 10 SetMinLOS 3", "stay: SetMaxLOS 7 SetMinLOS 2" }, blocks.OrderBy(b => b));
                    // sent; the channel answers later at the reply address
                    Assert.Equal((int)EExportRequestStatus.SendToChannel + ":" + now.Year, Stat(link));
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        [Fact]
        public void SynxisHTNGPricesAskForTheReplyAtTheHotelsOwnPricesReplyUrl()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                var link = ExportSeed.HotelChannel(EChannelType.SynxisHTNG, EHotelType.AlmeVoCloudPMS, listener.BaseUrl + "cloud");
                try
                {
                    ExportSeed.ChannelDefaults(link, EChannelType.SynxisHTNG);
                    // Send-prices plus two reply URLs; the ReplyTo header must pick the prices
                    // one, not the restrictions one.
                    ExportSeed.ChannelUrl(link, EUrlType.SendPrices, listener.BaseUrl + "htng-rates");
                    ExportSeed.ChannelUrl(link, EUrlType.ReplyRestrictions, "http://hotel.example/reply-restrictions");
                    ExportSeed.ChannelUrl(link, EUrlType.ReplyPrices, "http://hotel.example/reply-prices");
                    ExportSeed.Mapping(link, "DBL", "BAR", "DBLHT", "BARHT");
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None, (EExportElementType.Prices, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    listener.Replies["GetExternalChannelPrices"] = CloudPrices("DBL", "BAR", now.Date, to, 100m, 110m);
                    listener.Replies["htng-rates"] = "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\"><s:Body/></s:Envelope>";

                    // The PMS prices answer is fetched and the rates posted to htng-rates.
                    echn.ExportAllCloudData(now, "", false);

                    // The parsed body is the envelope, so its Header is a direct child.
                    var header = Body(listener, "htng-rates").Elements().First(e => e.Name.LocalName == "Header");
                    // ReplyTo is looked up in the asynchronous header namespace, and its single
                    // child holds the address.
                    Assert.Equal("http://hotel.example/reply-prices", header.Elements().Single(e => e.Name == System.Xml.Linq.XName.Get("ReplyTo", "http://htng.org/PWSWG/2007/02/AsyncHeaders")).Elements().Single().Value);
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        /// <summary>The HTML5 PMS's GetExternalChannelAvailability answer (JSON, Items typed by "$type").</summary>
        static string Html5Availability(string hotelCode, string room, DateTime from, DateTime to, int left)
        {
            // BookingLimit is a string and the dates carry T00:00:00; the $type of each item names
            // its model.
            return "{\"Items\":[{\"$type\":\"WSHTML5Support.Models.SuccessType\"},{\"$type\":\"WSHTML5Support.Models.OTA_HotelAvailGetRSAvailStatusMessages\",\"AvailStatusMessage\":[{"
                + "\"BookingLimit\":\"" + left + "\",\"BookingLimitMessageType\":0,\"BookingLimitMessageTypeSpecified\":true,\"UniqueID\":{\"ID\":\"" + hotelCode + "\"},"
                + "\"StatusApplicationControl\":{\"Start\":\"" + from.ToString("yyyy-MM-dd") + "T00:00:00\",\"End\":\"" + to.ToString("yyyy-MM-dd") + "T00:00:00\",\"InvCode\":\"" + room + "\"}}]}]}";
        }

        [Fact]
        public void ExportAllCloudDataSendsTheHtml5PMSAvailabilityToExpedia()
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                DateTime now = Minute(), to = now.Date.AddDays(2);
                // This PMS is reached under the listener's "html5" path.
                var link = ExportSeed.HotelChannel(EChannelType.Expedia, EHotelType.AlmeVoHTML5, listener.BaseUrl + "html5");
                try
                {
                    ExportSeed.ChannelDefaults(link, EChannelType.Expedia);
                    ExportSeed.ChannelUrl(link, EUrlType.SendAvailability, listener.BaseUrl + "expedia-ar");
                    ExportSeed.Mapping(link, "DBL", "BAR", "2001", "3001");
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None,
                        (EExportElementType.Availability, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    listener.Replies["GetExternalChannelAvailability"] = Html5Availability(link.HotelCode, "DBL", now.Date, to, 6);
                    listener.Replies["expedia-ar"] = ExpediaSuccess;

                    echn.ExportAllCloudData(now, "", false);

                    // The PMS call is a path under html5, not a SOAP action, with a JSON body
                    // naming room DBL.
                    var pms = listener.Requests.Single(r => r.Path.EndsWith("/html5/GetExternalChannelAvailability"));
                    Assert.Contains("\"RoomTypeCode\":\"DBL\"", pms.Body);
                    // Room DBL goes out as 2001 with the 6 rooms left.
                    Assert.Equal("2001 6", Body(listener, "expedia-ar").Descendants(Ex("RoomType")).Single().Attribute("id").Value + " "
                        + Body(listener, "expedia-ar").Descendants(Ex("Inventory")).Single().Attribute("flexibleAllocation").Value);
                    Assert.Equal("7:" + now.Year, Stat(link));
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }

        /// <summary>
        /// The PMS answers a week of rooms left that holds on today's weekday only (the message's
        /// weekday flags); the channel gets that count for today alone.
        /// </summary>
        [Theory]
        [InlineData(EHotelType.AlmeVoHTML5)]
        [InlineData(EHotelType.AlmeVoCloudPMS)]
        [InlineData(EHotelType.AlmeVoPMS)]
        public void AnAvailabilityThePMSLimitsToOneWeekdayGoesToTheChannelForThatWeekdayOnly(EHotelType pmsType)
        {
            using (var listener = new ChannelListener())
            {
                var echn = Service(listener);
                // Today plus six days is a seven-day range, so the one flagged weekday falls on
                // today only.
                DateTime now = Minute(), to = now.Date.AddDays(6);
                // Maps DayOfWeek (Sunday = 0) to the flag name the answers use; on a Wednesday
                // (int)DayOfWeek is 3 and day is "Weds".
                string day = new[] { "Sun", "Mon", "Tue", "Weds", "Thur", "Fri", "Sat" }[(int)now.DayOfWeek];
                // The SOAP PMS gets no URL; the others are reached under the listener's "pms"
                // path.
                var link = ExportSeed.HotelChannel(EChannelType.Expedia, pmsType, pmsType == EHotelType.AlmeVoPMS ? null : listener.BaseUrl + "pms");
                try
                {
                    ExportSeed.ChannelDefaults(link, EChannelType.Expedia);
                    ExportSeed.ChannelUrl(link, EUrlType.SendAvailability, listener.BaseUrl + "expedia-ar");
                    ExportSeed.Mapping(link, "DBL", "BAR", "2001", "3001");
                    ExportSeed.ExportRequest(link, now, now.Date, to, EExportRequestStatus.None,
                        (EExportElementType.Availability, new PMSData { RoomTypeCode = "DBL", PriceRateCode = "BAR" }));
                    // The flag is added right after the room's InvCode. For HTML5 it is a JSON
                    // property with its Specified twin; for the two XML answers it is an
                    // attribute.
                    listener.Replies["GetExternalChannelAvailability"] = pmsType == EHotelType.AlmeVoHTML5
                        ? Html5Availability(link.HotelCode, "DBL", now.Date, to, 6).Replace("\"InvCode\":\"DBL\"", "\"InvCode\":\"DBL\",\"" + day + "\":true,\"" + day + "Specified\":true")
                        : (pmsType == EHotelType.AlmeVoCloudPMS ? CloudAvailability(link.HotelCode, now.Date, to, ("DBL", 6)) : SoapPmsAvailability(link.HotelCode, "DBL", now.Date, to, 6))
                            .Replace("InvCode=\"DBL\"", "InvCode=\"DBL\" " + day + "=\"true\"");
                    listener.Replies["expedia-ar"] = ExpediaSuccess;

                    echn.ExportAllCloudData(now, "", false);

                    var range = Body(listener, "expedia-ar").Descendants(Ex("DateRange")).Single();
                    // The channel gets a single DateRange from today to today, not the whole week.
                    Assert.Equal(now.Date.ToString("yyyy-MM-dd") + ".." + now.Date.ToString("yyyy-MM-dd"), range.Attribute("from").Value + ".." + range.Attribute("to").Value);
                    // It carries the count 6 the PMS answered.
                    Assert.Equal("6", Body(listener, "expedia-ar").Descendants(Ex("Inventory")).Single().Attribute("flexibleAllocation").Value);
                }
                finally
                {
                    ExportSeed.Remove(link);
                }
            }
        }
    }
}
