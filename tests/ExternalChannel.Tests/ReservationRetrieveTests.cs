/*
 * Tests three pull-side calls. ReservationRetrieve loads a channel booking handed in as XML,
 * BookingSummaryRetrieve asks the channel for its reservations summary, and GetCalendarByRoomType
 * turns PMS availability into a calendar. Each test stores a hotel channel with PublicCallHotel
 * and points the channel or PMS URLs at a local listener primed with canned replies. It then
 * checks the requests sent, the return value or output, and the rows written to the reservation
 * tables. Helpers build the channel booking, the PMS and confirmation replies, and the cloud PMS
 * availability answer.
 */
using System;
using System.Linq;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// Retrieve one reservation, a booking summary, a room type's calendar (ReservationRetrieve,
    /// BookingSummaryRetrieve, GetCalendarByRoomType).
    /// </summary>
    public class ReservationRetrieveTests
    {
        /// <summary>
        /// Reservation code the fake PMS returns; the test expects it both in the confirmation sent
        /// to the channel and in the stored row.
        /// </summary>
        const string PmsCode = "PMS-5150";

        /// <summary>A channel's booking (Expedia BR 2014/01), as the back office hands it in to load again.</summary>
        static string Booking(string bookingId)
        {
            return @"<?xml version=""1.0"" encoding=""UTF-8""?>
<BookingRetrievalRS xmlns=""http://www.expediaconnect.com/EQC/BR/2014/01"">
  <Bookings>
    <Booking id=""" + bookingId + @""" type=""HotelReservation"" createDateTime=""2026-03-01T10:00:00Z"" source=""Expedia"">
      <RoomStay roomTypeID=""RT1"" ratePlanID=""RP1"">
        <StayDate arrival=""2026-04-10"" departure=""2026-04-12""/>
        <GuestCount adult=""2""/>
        <PerDayRates>
          <PerDayRate stayDate=""2026-04-10"" baseRate=""100.00""/>
          <PerDayRate stayDate=""2026-04-11"" baseRate=""100.00""/>
        </PerDayRates>
        <Total amountAfterTaxes=""200.00"" currency=""EUR""/>
      </RoomStay>
      <PrimaryGuest>
        <Name givenName=""Ana"" surname=""Lopez""/>
      </PrimaryGuest>
    </Booking>
  </Bookings>
</BookingRetrievalRS>";
        }

        /// <summary>
        /// Minimal PMS success reply: status zero and one reservation carrying PmsCode, with no
        /// stay dates.
        /// </summary>
        const string PmsBooked = @"<?xml version=""1.0"" encoding=""utf-8""?>
<soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"">
  <soap:Body>
    <ManageReservationsResponse xmlns=""http://www.AlmeVo.com/"">
      <ManageReservationsResult>
        <StatusCode>0</StatusCode>
        <IndividualReservations>
          <ResponseIndividualReservation>
            <Order>1</Order>
            <RoomReservation><ReservationCode>" + PmsCode + @"</ReservationCode></RoomReservation>
          </ResponseIndividualReservation>
        </IndividualReservations>
      </ManageReservationsResult>
    </ManageReservationsResponse>
  </soap:Body>
</soap:Envelope>";

        /// <summary>
        /// The channel's confirmation answer, a bare Success.
        /// </summary>
        const string Confirmed = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<BookingConfirmRS xmlns=""http://www.expediaconnect.com/EQC/BC/2007/08""><Success/></BookingConfirmRS>";

        [Fact]
        public void AReservationHandedInAsXmlIsLoadedIntoThePmsConfirmedAndLoggedAsManual()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ReservationPull = true))
            {
                hotel.MapRoom("RT1", "RP1", "DBL", "BAR");
                // A channel-specific confirmation URL, so the confirmation goes to the listener.
                hotel.Url(EUrlType.ConfirmNewReservationsPull, listener.BaseUrl + "ConfirmNewReservationsPull");
                listener.Replies["ManageReservations"] = PmsBooked;
                listener.Replies["ConfirmNewReservationsPull"] = Confirmed;
                string bookingId = "EXP-" + hotel.Hotel.HotelCode;

                // Zero is the success result; the next test shows a non-zero error code for input
                // that fails to parse.
                int result = Echn.Create(listener.BaseUrl).ReservationRetrieve(hotel.Id, Booking(bookingId));

                Assert.Equal(0, result);
                var requests = listener.Requests.ToArray();
                string pms = Assert.Single(requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Body;
                Assert.Contains("<ExternalReservationCode>" + bookingId + "</ExternalReservationCode>", pms);
                Assert.Contains("<RoomType>DBL</RoomType>", pms);
                // The confirmation sent to the channel carries the PMS code as confirmNumber.
                Assert.Contains("confirmNumber=\"" + PmsCode + "\"", Assert.Single(requests, r => r.Path.EndsWith("ConfirmNewReservationsPull")).Body);
                // The stored row has the PMS code, the mapped room and eres_mnly set to 1, which
                // the test's name reads as a manual load.
                Assert.Equal(new object[] { PmsCode + "|DBL|1" }, Echn.Column("select rese_cdnh || '|' || roty_nhcd || '|' || eres_mnly from twnh_eres where echh_id = :id", hotel.IdParameter()).ToArray());
            }
        }
            [Fact]
        public void AReservationThatIsNotTheChannelsXmlIsAnErrorAndAHotelThatDoesNotPullIsLeftAlone()
        {
            using (var listener = new ChannelListener())
            using (var pulling = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ReservationPull = true))
            using (var notPulling = new PublicCallHotel(EChannelType.Expedia, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ReservationPull = false))
            {
                var echn = Echn.Create(listener.BaseUrl);

                // A cut-off document that cannot be parsed gives the UnexpectedError code as the
                // int result rather than an exception.
                Assert.Equal((int)ExternalChannel.Data.EErrorGlobal.UnexpectedError, echn.ReservationRetrieve(pulling.Id, "<BookingRetrievalRS"));
                // For a hotel with ReservationPull off, the call returns 0 without calling out or
                // storing anything, as the checks below confirm.
                Assert.Equal(0, echn.ReservationRetrieve(notPulling.Id, Booking("EXP-" + notPulling.Hotel.HotelCode)));

                Assert.Empty(listener.Requests);
                // Both ids are bound as byte arrays, the first through P and the second chained
                // with Add.
                Assert.Empty(Echn.Column("select 1 from twnh_erch where echh_id in (:a, :b)", PublicCallHotel.P("a", pulling.Id).Add("b", notPulling.Id.ToByteArray())));
            }
        }

        [Fact]
        public void ABookingSummaryIsAskedForTheChannelHotelAndEachRoomOfItsBookingsIsLogged()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Booking, EHotelType.AlmeVoPMS, listener.BaseUrl, c => c.ReservationPull = true))
            {
                // Points the summary request at the listener; the reply below holds one
                // reservation with two rooms.
                hotel.Url(EUrlType.GetReservationsSummary, listener.BaseUrl + "reservationssummary");
                string bookingId = "BKG-" + hotel.Hotel.HotelCode;
                listener.Replies["reservationssummary"] = @"<reservations><reservation>
  <customer><first_name>Ana</first_name><last_name>Lopez</last_name></customer>
  <date>2026-03-01</date><id>" + bookingId + @"</id><time>10:00:00</time>
  <room><arrival_date>2026-04-10</arrival_date><currencycode>EUR</currencycode><departure_date>2026-04-12</departure_date><id>RT1</id>
    <numberofguests>2</numberofguests><price date=""2026-04-10"" rate_id=""RP1"">100</price><price date=""2026-04-11"" rate_id=""RP1"">100</price>
    <roomreservation_id>R1</roomreservation_id><totalprice>200</totalprice></room>
  <room><arrival_date>2026-04-10</arrival_date><currencycode>EUR</currencycode><departure_date>2026-04-11</departure_date><id>RT1</id>
    <numberofguests>1</numberofguests><price date=""2026-04-10"" rate_id=""RP1"">90</price>
    <roomreservation_id>R2</roomreservation_id><totalprice>90</totalprice></room>
</reservation></reservations>";

                // Nothing is returned, so the outcome is read from the request sent and the rows
                // written.
                Echn.Create(listener.BaseUrl).BookingSummaryRetrieve(hotel.Id);

                var asked = Assert.Single(listener.Requests, r => r.Path.EndsWith("reservationssummary"));
                // The summary is asked for the channel's hotel code, not the hotel's own.
                Assert.Contains("<hotel_id>" + hotel.Channel.ChannelHotelCode + "</hotel_id>", asked.Body);
                // With distinct, the test expects a single booking id however many twnh_erch rows
                // the booking produced.
                Assert.Equal(new object[] { bookingId }, Echn.Column("select distinct rese_cids from twnh_erch where echh_id = :id", hotel.IdParameter()).ToArray());
                // One twnh_eres row per room, numbered 1 and 2 in document order, each with its
                // own departure as check-out; the first room leaves a day after the second.
                Assert.Equal(new object[] { "1|2026-04-12", "2|2026-04-11" },
                    Echn.Column("select rese_rcid || '|' || to_char(eres_chko, 'YYYY-MM-DD') from twnh_eres where echh_id = :id order by rese_rcid", hotel.IdParameter()).ToArray());
            }
        }
            /// <summary>The cloud PMS's GetExternalChannelAvailability answer: rooms left of a room type per period.</summary>
        static string CloudAvailability(string hotelCode, params (string Room, DateTime From, DateTime To, int Left)[] periods)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<OTA_HotelAvailGetRS xmlns=\"https://AlmeVo/Web/Services/\"><Success xmlns=\"http://www.opentravel.org/OTA/2003/05\"/>"
                + "<AvailStatusMessages xmlns=\"http://www.opentravel.org/OTA/2003/05\" HotelCode=\"" + hotelCode + "\">"
                + string.Concat(periods.Select(p => "<AvailStatusMessage BookingLimit=\"" + p.Left + "\" BookingLimitMessageType=\"SetLimit\">"
                    + "<StatusApplicationControl Start=\"" + p.From.ToString("yyyy-MM-dd") + "\" End=\"" + p.To.ToString("yyyy-MM-dd") + "\" InvCode=\"" + p.Room + "\"/>"
                    + "<UniqueID ID=\"" + hotelCode + "\" Type=\"10\"/></AvailStatusMessage>"))
                + "</AvailStatusMessages></OTA_HotelAvailGetRS></soap:Body></soap:Envelope>";
        }

        [Fact]
        public void ARoomTypesCalendarShowsTheDaysThePmsHasNoRoomLeftAsNotAvailable()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Airbnb, EHotelType.AlmeVoCloudPMS, listener.BaseUrl + "cloud", c => c.ExportDaysCount = 10))
            {
                // The channel rate is left empty; only the room mapping matters for the calendar.
                Guid mapping = hotel.MapRoom("LISTING-1", "", "DBL", "BAR");
                DateTime today = DateTime.Now.Date;
                // Today has two rooms left, the next two days none, then four up to day ten, so
                // only days one and two should be blocked.
                listener.Replies["GetExternalChannelAvailability"] = CloudAvailability(hotel.Hotel.HotelCode,
                    ("DBL", today, today, 2), ("DBL", today.AddDays(1), today.AddDays(2), 0), ("DBL", today.AddDays(3), today.AddDays(10), 4));

                // Both ids are passed as hex strings made by GuidExt.ToHex.
                string calendar = Echn.Create(listener.BaseUrl).GetCalendarByRoomType(GalreNex.GuidExt.ToHex(hotel.Id), GalreNex.GuidExt.ToHex(mapping));

                // Every request to the PMS must name the mapped PMS room type DBL, not the
                // channel's listing code.
                Assert.All(listener.Requests, r => Assert.Contains("RoomTypeCode=\"DBL\"", r.Body));
                // Substring(19) drops the DTSTART;VALUE=DATE: prefix, leaving the yyyyMMdd day of
                // each blocked event.
                var blocked = calendar.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("DTSTART;VALUE=DATE:")).Select(l => l.Substring(19)).ToArray();
                Assert.Equal(new[] { today.AddDays(1).ToString("yyyyMMdd"), today.AddDays(2).ToString("yyyyMMdd") }, blocked);
                Assert.StartsWith("BEGIN:VCALENDAR", calendar);
                // One event per blocked day: the two zero-room days give two Not available entries
                // rather than a single spanning event.
                Assert.Equal(2, calendar.Split('\n').Count(l => l.Trim() == "SUMMARY:Not available"));
            }
        }
    }
}
