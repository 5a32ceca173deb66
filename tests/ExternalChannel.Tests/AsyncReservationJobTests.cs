/*
 * Runs the asynchronous reservation job end to end against a local ChannelListener, which records
 * every request it receives and answers with the bodies set in its Replies map. Each test seeds a
 * hotel and stores a pushed request with ManageAsyncReservationRequest.InsertReservationRequest.
 * It then runs the job for that hotel's service identifier and checks two things: what reached the
 * PMS and the channel, and what was left in TWNH_ARRQ and TWNH_ERES. Replies and the request must
 * be in place before the job runs, because the job reads pending rows and calls out during that
 * run.
 */
using System;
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
    /// ProccessAsyncReservations takes the reservation requests a channel pushed (TWNH_ARRQ),
    /// loads them into the SOAP PMS and answers the channel; CleanAsyncReservationsInProcess frees
    /// the requests a stopped service left taken.
    /// </summary>
    public class AsyncReservationJobTests
    {
        /// <summary>
        /// Fixed clock handed to the jobs and to GetReservationRequestToProcess; the cleaning test
        /// expects a still-taken row to carry the year of this value, 2026.
        /// </summary>
        static readonly DateTime Now = new DateTime(2026, 3, 1, 12, 0, 0);

        /// <summary>A TravelClick (HTNG 2011B) reservation notification: one room, two nights.</summary>
        static string ReservationNotification(string echoToken, string bookingId)
        {
            // Both the Rate (EffectiveDate/ExpireDate) and the TimeSpan use 2026-04-10 to
            // 2026-04-12. Replacing "2026-04-12" with "2026-04-13" therefore lengthens the rate
            // and the stay together, from two nights to three. The echoToken becomes EchoToken,
            // which the channel answer must echo in wsa:RelatesTo. The bookingId becomes the
            // UniqueID that reaches the PMS as ExternalReservationCode.
            return @"<?xml version=""1.0"" encoding=""UTF-8""?>
<OTA_HotelResNotifRQ xmlns=""http://www.opentravel.org/OTA/2003/05"" EchoToken=""" + echoToken + @""" ResStatus=""Commit"" Version=""1.003"">
  <HotelReservations>
    <HotelReservation CreateDateTime=""2026-03-01T10:00:00"">
      <UniqueID Type=""14"" ID=""" + bookingId + @"""/>
      <RoomStays>
        <RoomStay>
          <RoomRates>
            <RoomRate RoomTypeCode=""RT1"" RatePlanCode=""RP1"" NumberOfUnits=""1"">
              <Rates>
                <Rate EffectiveDate=""2026-04-10"" ExpireDate=""2026-04-12"">
                  <Base AmountAfterTax=""100.00"" CurrencyCode=""EUR""/>
                </Rate>
              </Rates>
            </RoomRate>
          </RoomRates>
          <GuestCounts><GuestCount AgeQualifyingCode=""10"" Count=""2""/></GuestCounts>
          <TimeSpan Start=""2026-04-10"" End=""2026-04-12""/>
          <Total AmountBeforeTax=""200.00"" CurrencyCode=""EUR""/>
        </RoomStay>
      </RoomStays>
      <ResGuests>
        <ResGuest>
          <Profiles><ProfileInfo><Profile ProfileType=""1""><Customer><PersonName><GivenName>Ana</GivenName><Surname>Lopez</Surname></PersonName></Customer></Profile></ProfileInfo></Profiles>
        </ResGuest>
      </ResGuests>
    </HotelReservation>
  </HotelReservations>
</OTA_HotelResNotifRQ>";
        }

        /// <summary>
        /// Canned PMS answer with StatusCode 0 and reservation code PMS-5150. The tests then look
        /// for that code in the channel answer's ResID_Value and in TWNH_ERES.rese_cdnh.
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
            <RoomReservation><ReservationCode>PMS-5150</ReservationCode><CheckIn>2026-04-10T00:00:00</CheckIn><CheckOut>2026-04-12T00:00:00</CheckOut></RoomReservation>
          </ResponseIndividualReservation>
        </IndividualReservations>
      </ManageReservationsResult>
    </ManageReservationsResponse>
  </soap:Body>
</soap:Envelope>";

        /// <summary>
        /// Empty SOAP 1.2 body returned as the channel's acceptance of the answer.
        /// </summary>
        const string ChannelAccepted = @"<soapenv:Envelope xmlns:soapenv=""http://www.w3.org/2003/05/soap-envelope""><soapenv:Body/></soapenv:Envelope>";

        static SeededHotel TravelClickHotel()
        {
            // TravelClick channel on an AlmeVoPMS hotel, with ReservationAsyncPush set on the
            // channel.
            return SeededHotel.Create(EChannelType.TravelClick, EHotelType.AlmeVoPMS, null, channel => channel.ReservationAsyncPush = true);
        }

        static object[] Rows(string sql, SeededHotel hotel)
        {
            // Reads one column filtered by :id, the hotel's channel id as bytes. Returns an array
            // so that Assert.Equal compares element by element, in the order the query returns
            // rows.
            return Echn.Column(sql, ParameterCollection.Set("id", hotel.ChannelId.ToByteArray())).ToArray();
        }

        [Fact]
        public void APushedTravelClickReservationIsLoadedIntoThePmsAndAnswered()
        {
            using (var listener = new ChannelListener())
            using (var hotel = TravelClickHotel())
            {
                string bookingId = "TC-" + hotel.Code;
                // Registered before the job runs, because the job makes both calls during that one
                // run.
                listener.Replies["ManageReservations"] = PmsBooked;
                listener.Replies["urlTravelClickResponseReservationDefault"] = ChannelAccepted;
                var echn = Echn.Create(listener.BaseUrl);
                // The stored reply URL is not where the TravelClick answer is expected. It is
                // asserted at the listener's urlTravelClickResponseReservationDefault path, as the
                // wsa:Action check shows.
                new ManageAsyncReservationRequest().InsertReservationRequest(hotel.ChannelId, "MSG-" + hotel.Code, "http://127.0.0.1/reply", ReservationNotification("ECHO-" + hotel.Code, bookingId));

                echn.ProccessAsyncReservations(Now, hotel.ServiceIdentifier);

                var requests = listener.Requests.ToArray();
                // Assert.Single also proves the PMS was called exactly once for one pushed
                // request.
                string pms = Assert.Single(requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Body;
                Assert.Contains("<ExternalReservationCode>" + bookingId + "</ExternalReservationCode>", pms);
                // The notification says RT1, so DBL here means the job translated the room type
                // before building the PMS call.
                Assert.Contains("<RoomType>DBL</RoomType>", pms);
                string answer = Assert.Single(requests, r => r.Path.EndsWith("urlTravelClickResponseReservationDefault")).Body;
                // The answer ties itself to the pushed message through its EchoToken. Its
                // wsa:Action is the answer URL followed by /HTNG2011B_SubmitRequest.
                Assert.Contains("<wsa:RelatesTo>ECHO-" + hotel.Code + "</wsa:RelatesTo>", answer);
                Assert.Contains("<wsa:Action>" + listener.BaseUrl + "urlTravelClickResponseReservationDefault/HTNG2011B_SubmitRequest</wsa:Action>", answer);
                Assert.Contains("ResID_Value=\"PMS-5150\"", answer);
                Assert.Contains("<Success", answer);

                // Packs the request row into one string: state, then 'free' when arrq_ding is
                // null, then the done time, then arrq_rres.
                object[] request = Echn.Column("select arrq_stat || '|' || coalesce(to_char(arrq_ding, 'YYYY'), 'free') || '|' || to_char(arrq_done, 'YYYY-MM-DD HH24:MI') || '|' || arrq_rres from twnh_arrq where echh_id = :id",
                    ParameterCollection.Set("id", hotel.ChannelId.ToByteArray())).ToArray();
                string row = Assert.Single(request).ToString();
                // The row must be Proccessed and no longer taken, since 'free' means arrq_ding was
                // cleared.
                Assert.StartsWith((int)EAsyncReservationRequestState.Proccessed + "|free|", row);
                Assert.Contains("PMS-5150", row);
                // One TWNH_ERES row holding the PMS code with error code 0.
                Assert.Equal(new object[] { "PMS-5150|0" }, Rows("select rese_cdnh || '|' || eres_errc from twnh_eres where echh_id = :id", hotel));
            }
        }

        [Fact]
        public void APushedTravelClickModificationModifiesThePmsReservation()
        {
            using (var listener = new ChannelListener())
            using (var hotel = TravelClickHotel())
            {
                string bookingId = "TC-" + hotel.Code;
                listener.Replies["ManageReservations"] = PmsBooked;
                listener.Replies["urlTravelClickResponseReservationDefault"] = ChannelAccepted;
                var echn = Echn.Create(listener.BaseUrl);
                new ManageAsyncReservationRequest().InsertReservationRequest(hotel.ChannelId, "MSG-" + hotel.Code, "http://127.0.0.1/reply", ReservationNotification("ECHO-" + hotel.Code, bookingId));
                // First run books the stay, so the next notification modifies an existing
                // reservation.
                echn.ProccessAsyncReservations(Now, hotel.ServiceIdentifier);

                // the same booking, now for three nights
                string modification = ReservationNotification("ECHO-M-" + hotel.Code, bookingId).Replace("ResStatus=\"Commit\"", "ResStatus=\"Modify\"").Replace("2026-04-12", "2026-04-13").Replace("200.00", "300.00");
                new ManageAsyncReservationRequest().InsertReservationRequest(hotel.ChannelId, "MSG-M-" + hotel.Code, "http://127.0.0.1/reply", modification);
                // Second run with a later clock. The listener still holds the first
                // ManageReservations call, which is why the modification is taken with
                // ElementAt(1).
                echn.ProccessAsyncReservations(Now.AddHours(1), hotel.ServiceIdentifier);

                string modify = listener.Requests.Where(r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Select(r => r.Body).ElementAt(1);
                Assert.Contains("<ExternalReservationCode>" + bookingId + "</ExternalReservationCode>", modify);
                Assert.Contains("<CheckOut>2026-04-13", modify);
                // The change goes to the PMS as a modification of the same external code, not with
                // a cancellation list.
                Assert.DoesNotContain("<IndividualCancelationList>", modify);
                // Two TWNH_ERES rows, New followed by Modified, both with error code 0. Ordering
                // by date_upda and then rese_type keeps the comparison stable.
                Assert.Equal(new object[] { (int)EReseType.New + "|0", (int)EReseType.Modified + "|0" },
                    Rows("select rese_type || '|' || eres_errc from twnh_eres where echh_id = :id order by date_upda, rese_type", hotel));
            }
        }

        [Fact]
        public void APushedTravelClickReservationWithStatusBookIsLoadedAsANewBooking()
        {
            using (var listener = new ChannelListener())
            using (var hotel = TravelClickHotel())
            {
                string bookingId = "TC-" + hotel.Code;
                listener.Replies["ManageReservations"] = PmsBooked;
                listener.Replies["urlTravelClickResponseReservationDefault"] = ChannelAccepted;
                // Same notification with ResStatus Book instead of Commit.
                string booking = ReservationNotification("ECHO-" + hotel.Code, bookingId).Replace("ResStatus=\"Commit\"", "ResStatus=\"Book\"");
                new ManageAsyncReservationRequest().InsertReservationRequest(hotel.ChannelId, "MSG-" + hotel.Code, "http://127.0.0.1/reply", booking);

                Echn.Create(listener.BaseUrl).ProccessAsyncReservations(Now, hotel.ServiceIdentifier);

                string pms = Assert.Single(listener.Requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Body;
                Assert.Contains("<ExternalReservationCode>" + bookingId + "</ExternalReservationCode>", pms);
                // Book is stored like a new booking: type New, PMS code PMS-5150, error code 0.
                Assert.Equal(new object[] { (int)EReseType.New + "|PMS-5150|0" }, Rows("select rese_type || '|' || rese_cdnh || '|' || eres_errc from twnh_eres where echh_id = :id", hotel));
            }
        }

        [Fact]
        public void APushedSynxisReservationWhoseTotalHasNoTaxesIsLoadedIntoThePms()
        {
            using (var listener = new ChannelListener())
            using (var hotel = SeededHotel.Create(EChannelType.SynxisHTNG, EHotelType.AlmeVoPMS, null, channel => channel.ReservationAsyncPush = true))
            {
                listener.Replies["ManageReservations"] = PmsBooked;
                // For SynXis the answer is expected at the reply URL stored with the request, so
                // that URL is pointed at this listener path.
                listener.Replies["synxis-reply"] = "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\"><s:Body/></s:Envelope>";
                var echn = Echn.Create(listener.BaseUrl);
                // two nights of 100 and a room stay total of 200 before tax, without a taxes element
                new ManageAsyncReservationRequest().InsertReservationRequest(hotel.ChannelId, "MSG-" + hotel.Code, listener.BaseUrl + "synxis-reply", ReservationNotification("ECHO-" + hotel.Code, "SX-" + hotel.Code));

                echn.ProccessAsyncReservations(Now, hotel.ServiceIdentifier);

                Assert.Contains("<ExternalReservationCode>SX-" + hotel.Code + "</ExternalReservationCode>", Assert.Single(listener.Requests, r => r.SoapAction == "http://www.AlmeVo.com/ManageReservations").Body);
                // The channel answer reports Success even though the total carries no taxes.
                Assert.Contains("<Success", Assert.Single(listener.Requests, r => r.Path.EndsWith("synxis-reply")).Body);
            }
        }

        [Fact]
        public void CleaningFreesOnlyTheRequestsTakenUnderThisService()
        {
            using (var mine = TravelClickHotel())
            using (var others = TravelClickHotel())
            {
                Echn.Create("http://127.0.0.1:9/");
                foreach (var hotel in new[] { mine, others })
                {
                    // Minimal body and no reply URL; these rows are only taken and freed here,
                    // never processed.
                    new ManageAsyncReservationRequest().InsertReservationRequest(hotel.ChannelId, "MSG-" + hotel.Code, null, "<OTA_HotelResNotifRQ/>");
                    // Taking a Pending row for each hotel sets its arrq_ding. NotNull proves both
                    // rows were taken before the cleaning runs.
                    Assert.NotNull(new ManageAsyncReservationRequest().GetReservationRequestToProcess(Now, EAsyncReservationRequestState.Pending, hotel.ChannelId));
                }

                // Cleans only under mine's service identifier; others belongs to a different
                // identifier.
                Echn.Create("http://127.0.0.1:9/").CleanAsyncReservationsInProcess(mine.ServiceIdentifier);

                // mine's row is free again, while others' row still shows the year of the taking
                // time, so the cleaning did not touch it.
                Assert.Equal(new object[] { "free" }, Rows("select coalesce(to_char(arrq_ding, 'YYYY'), 'free') from twnh_arrq where echh_id = :id", mine));
                Assert.Equal(new object[] { "2026" }, Rows("select coalesce(to_char(arrq_ding, 'YYYY'), 'free') from twnh_arrq where echh_id = :id", others));
            }
        }
    }
}
